/*
 * Runs a share popup that hides the finish timer while open. It asks the social manager for a
 * combined screenshot, fills the preview when that arrives, and shows the video section only when
 * a recording exists. Cancelling restores the finish timer and fires the Active animation trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialSharePopupPanel : BasePopup
{
    public RawImage recordingThumbnailImage;

    public RawImage screenShotImage;

    public GameObject videoGroup;

    /// <summary>
    /// Set only in Awake, so the Share log counts at most one share per panel instance across both
    /// buttons.
    /// </summary>
    private bool m_CanIncreaseShareCount;

    protected override void Awake()
	{
		base.Awake();
		m_CanIncreaseShareCount = true;
	}

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);
		SceneSingleton<StageManager>.Instance.finishTimerPanel.SetActive(false);
		SceneSingleton<SocialManager>.Instance.SaveCombineScreenShot(SaveCombineScreenShotComplete);
        videoGroup.SetActive(SceneSingleton<SocialManager>.Instance.hasRecord);
    }
	
	public void OnDisable()
	{
		StopAllCoroutines();
	}

    private void SaveCombineScreenShotComplete()
	{
		screenShotImage.texture = SceneSingleton<SocialManager>.Instance.GetCombineTexture();
		// The recording thumbnail is filled only when the video section is shown.
		if (videoGroup.activeSelf)
		{
			recordingThumbnailImage.texture = SceneSingleton<SocialManager>.Instance.GetRecordingThumbnail();
			recordingThumbnailImage.SetNativeSize();
		}
	}

	public override void OnCancelEvent()
	{
		base.OnCancelEvent();
		SceneSingleton<StageManager>.Instance.finishTimerPanel.SetActive(true);
		m_Animator.SetTrigger(MetaData.k_Hash_Active);
	}

	public void OnShareScreenShotClick()
	{
		SceneSingleton<SocialManager>.Instance.ShareScreenShot();
		if (m_CanIncreaseShareCount)
		{
			Global.Instance.IncreaseLog("Share", 1);
			m_CanIncreaseShareCount = false;
		}
	}

	public void OnShareVideoClick()
	{
		// Video sharing plays the last Everyplay recording and does nothing when there is no
		// recording.
		if (videoGroup.activeSelf)
		{
			Everyplay.PlayLastRecording();
			if (m_CanIncreaseShareCount)
			{
				Global.Instance.IncreaseLog("Share", 1);
				m_CanIncreaseShareCount = false;
			}
		}
	}
}
