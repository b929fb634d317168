/*
 * Opens a pooled text balloon over the player or the enemy, plays speech sounds and an optional
 * voice clip, can move the camera to the speaker, and enables the screen button. FinishTextBalloon
 * hides the most recent balloon and disables the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectTextBalloonController : ObjectPoolController
{
    private const int m_LongClipTextHeight = 50;

    public GameObject textBalloonObject;

    public Button screenButton;

    public AudioClip speakShortClip;

    public AudioClip speakLongClip;

    private GameObject m_LastTextBalloonObject;

    public void StartTextBalloon(string objectType, string message, string clipName, bool isCameraFocus, bool isSkipMode)
	{
		m_LastTextBalloonObject = GetObject(textBalloonObject.name);
		ObjectTextBalloon component = m_LastTextBalloonObject.GetComponent<ObjectTextBalloon>();
		// Any objectType other than "Player" targets the enemy. The speaker's text balloon anchor
		// is used when set, and its own transform otherwise.
		GameObject gameObject = (!(objectType == "Player")) ? SceneSingleton<StageManager>.Instance.enemyObject : SceneSingleton<StageManager>.Instance.playerObject;
		Transform textBalloonTransform = gameObject.GetComponent<MovingObject>().textBalloonTransform;
		Transform textBalloonObjectTransform = (!(textBalloonTransform == null)) ? textBalloonTransform : gameObject.transform;
		component.Init(textBalloonObjectTransform, message);
		if (objectType == "Player")
		{
			// The longer speech sound plays for text taller than 50 units, and only for the
			// player.
			if (component.balloonText.preferredHeight > 50f)
			{
				SoundManager.Instance.PlayEffect(speakLongClip);
			}
			else
			{
				SoundManager.Instance.PlayEffect(speakShortClip);
			}
		}
		if (!string.IsNullOrEmpty(clipName))
		{
			// The voice clip is loaded by name from Resources under Sounds/Voices, after stopping
			// any voice still playing.
			SoundManager.Instance.StopEffect2();
			SoundManager.Instance.PlayEffect2((AudioClip)Resources.Load("Sounds/Voices/" + clipName));
		}
		if (isCameraFocus)
		{
			// Skip mode uses the shorter 0.1 camera change time instead of 0.3.
			if (isSkipMode)
			{
				SceneSingleton<CameraManager>.Instance.ChangeTarget(textBalloonObjectTransform, 0.1f);
			}
			else
			{
				SceneSingleton<CameraManager>.Instance.ChangeTarget(textBalloonObjectTransform, 0.3f);
			}
		}
		screenButton.interactable = true;
	}

	public void FinishTextBalloon()
	{
		if (m_LastTextBalloonObject != null)
		{
			m_LastTextBalloonObject.SetActive(false);
		}
		screenButton.interactable = false;
	}
}
