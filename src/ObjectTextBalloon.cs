/*
 * Pins a text balloon to a target transform each frame. In one mode it copies the target's world
 * position; in the other-camera mode it converts that position to a screen point through the main
 * camera. Each Init method clears the other mode's target, so only one mode is active at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectTextBalloon : MonoBehaviour
{
    public Text balloonText;

    private Transform m_TargetTransform;

    private Transform m_TargetTransformOtherCamera;

    public void Init(Transform textBalloonObjectTransform, string message)
    {
        m_TargetTransform = textBalloonObjectTransform;
        m_TargetTransformOtherCamera = null;
        balloonText.text = message;
    }

    public void InitOtherCamera(Transform textBalloonObjectTransform, string message)
    {
        m_TargetTransformOtherCamera = textBalloonObjectTransform;
        m_TargetTransform = null;
        balloonText.text = message;
    }

	private void LateUpdate()
	{
		if (m_TargetTransform != null)
		{
			base.transform.position = m_TargetTransform.position;
		}
		else if (m_TargetTransformOtherCamera != null)
		{
			base.transform.position = RectTransformUtility.WorldToScreenPoint(SceneSingleton<CameraManager>.Instance.mainCamera, m_TargetTransformOtherCamera.position);
		}
	}
}
