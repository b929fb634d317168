/*
 * Locks this horizontal button until the stage named in k_SachikeCouponOpenStage has been cleared
 * at least once. The lock is re-evaluated every time the button is enabled. While locked, a click
 * shows a popup instead of running the base click.
 */
using UnityEngine;

public class SachikaCouponButton : HorizontalButton {
    const string k_SachikeCouponOpenStage = "ElectricSoldiers_V2";
    public GameObject lockImage;
    private bool m_IsLocked;

    private void OnEnable() {
        m_IsLocked = Global.Instance.GetStageTotalClearCount(k_SachikeCouponOpenStage) <= 0;
        lockImage.SetActive(m_IsLocked);
    }

    public override void OnButtonClick() {
        if (m_IsLocked) {
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperNormalPopup(GameData.Instance.text["Popup_CanOpenAfterNormalMode"]);
            return;
        }

        base.OnButtonClick();
    }
}
