/*
 * Builds popup requests for the scene and hands them to a PopupController. Each Show method pairs
 * one of the assigned panel instances with a string argument array and optional confirm and cancel
 * callbacks in a PopupInfo, then passes it to AddPopup. Init and GetPopupCount forward straight to
 * the controller.
 */
using UnityEngine;

public class StagePopupManager : SceneSingleton<StagePopupManager>
{
	[Space]
	[Header("Popup Controllers")]
	public PopupController popupController;

	[Space]
	[Header("Popups")]

	public NormalPopupPanel normalPopupPanel;
	public TutorialMoviePanel tutorialMoviePanel;
	public TutorialHandSelectPopup tutorialHansSelectPanel;
	public SocialSharePopupPanel socialSharePopupPanel;
	public ChargeFuelPopupPanel chargeFuelPopupPanel;

	public void Init()
	{
		popupController.Init();
	}

	public int GetPopupCount()
	{
		return popupController.GetPopupCount();
	}

	/// <summary>
	/// The description becomes the single entry of the argument array, and the cancel callback
	/// defaults to null when omitted.
	/// </summary>
	public void ShowNormalPopup(string description, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
	{
		PopupInfo popupInfo = new PopupInfo(normalPopupPanel, new string[] {description}, confirmCallbackFunction, cancelCallbackFunction);
		popupController.AddPopup(popupInfo);
	}

	public void ShowTutorialMoviePopup(string playType, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		PopupInfo popupInfo = new PopupInfo(tutorialMoviePanel, new string[] {playType}, callbackFunction);
		popupController.AddPopup(popupInfo);
	}

	public void ShowTutorialHandSelectPopup(BasePopup.OnConfirmCallbackEvent callbackFunction)
	{
		// An empty argument array is passed, so this panel receives no text from the call.
		PopupInfo popupInfo = new PopupInfo(tutorialHansSelectPanel, new string[] {}, callbackFunction);
		popupController.AddPopup(popupInfo);
	}

	public void ShowSocialSharePopup()
	{
		PopupInfo popupInfo = new PopupInfo(socialSharePopupPanel, new string[]{});
		popupController.AddPopup(popupInfo);
	}

	public void ShowChargeFuelPopup
	(bool showAdGroup, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
	 BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null, BasePopup.OnConfirmCallbackEvent watchAdsCallbackEvent = null)
	{
		PopupInfo popupInfo = new PopupInfo(chargeFuelPopupPanel, new string[] {}, confirmCallbackFunction, cancelCallbackFunction);
		// The ad flag and ad callback are not carried in the PopupInfo; they are set on the shared
		// panel instance before queuing, so the panel holds whatever the most recent call
		// supplied.
		chargeFuelPopupPanel.SetWatchedAdsCallbackEvent(showAdGroup, watchAdsCallbackEvent);
		popupController.AddPopup(popupInfo);
	}

}
