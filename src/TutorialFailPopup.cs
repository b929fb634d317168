/*
 * Shows the tutorial failure popup. It picks a line of text for how the player failed, then
 * reveals the canvas after a staged delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialFailPopup : MonoBehaviour
{
	public Text yuiComunicateText;

	public AudioClip stageFailClip;

	public GameObject canvasGroup;

	public void StartPopup()
	{
		// 자살 여부
		bool isSuicide = SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>().IsSuicide();
		var phraseIds = GameData.Instance.stages[Global.Instance.stageId].stageFailTextIdArray;
		// Index 0 is kept for suicide. Other failures pick uniformly from index 1 to the last,
		// because the integer Random.Range excludes its upper bound.
		string id = phraseIds[isSuicide ? 0 : Random.Range(1, phraseIds.Length)];
		yuiComunicateText.text = GameData.Instance.text[id];

		gameObject.SetActive(true);
		// The canvas stays hidden until the coroutine shows it 1.7 s later, after the death effect
		// at 1 s.
		canvasGroup.SetActive(false);

		StartCoroutine(ShowPopupAnimation());
	}

	private IEnumerator ShowPopupAnimation()
	{
		yield return new WaitForSeconds(1);
		SceneSingleton<CameraManager>.Instance.SetDieEffectActive();

		yield return new WaitForSeconds(0.7f);
		SoundManager.Instance.PlaySteadyEffect(stageFailClip);

		SoundManager.Instance.SetLowPassFilter(true);
		canvasGroup.SetActive(true);
	}

	public void OnRetry()
	{
		SceneSingleton<StageManager>.Instance.OnRetryTutorial();
	}

	public void OnDeactive()
	{
		gameObject.SetActive(false);
	}
}
