/*
 * A horizontal button locked until the global state contains the given menu dialogue id. The lock
 * is rechecked each time the object is enabled, and a locked click shows a notice popup instead of
 * the base action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ArcadeRoomButton : HorizontalButton
{
    public GameObject lockImage;
    public string lockDialogueId;

    bool m_IsLocked;

    void OnEnable()
    {
        m_IsLocked = !Global.Instance.ContainMenuDialogue(lockDialogueId);
        lockImage.SetActive(m_IsLocked);
    }

    public override void OnButtonClick()
    {
        if (m_IsLocked)
        {
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperNormalPopup(GameData.Instance.text["Popup_CanOpenAfterCartridge"], false, null);
        }
        else
        {
            base.OnButtonClick();
        }
    }
}
