/*
 * Holds the scene's popup controller and its popup panels, and sends popups to that controller.
 * Init has to run before ShowUpperNormalPopup so the controller is ready. Each show call wraps the
 * text and the optional callbacks in a PopupInfo bound to the normal popup panel, then hands it to
 * the controller.
 */
using UnityEngine;

public class BonusGamePopupManager : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////////////////////////
    // public ///////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////

    [Space]
    [Header("Popup Controllers")]
    
    public PopupController popupController;

    [Space]
    [Header("Popups")]

    public GameResultHelmetPopupPanel gameResultHelmetPopup;
    public GameResultLevelUpPopupPanel gameResultLevelUpPopup;
    public NormalPopupPanel normalPopup;
    
    //////////////////////////////////////////////////////////////////////////////////////
    // public functions  ////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////
    public void Init()
    {
        popupController.Init();
    }

    public void ShowUpperNormalPopup(string text, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        // The text goes in as a one-element array. Null callbacks are passed through as they are.
        PopupInfo popupInfo = new PopupInfo(normalPopup, new string[] { text}, confirmCallbackFunction, cancelCallbackFunction);
        popupController.AddPopup(popupInfo);
    }
}
