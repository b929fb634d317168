/*
 * Popup announcing a weapon that was just developed or upgraded. Init fills the title, gain text,
 * inventory hint and icon from the weapon's current level, then plays a finish sound. Confirming
 * switches straight to that weapon, while cancelling runs the base confirm handling without the
 * switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponObtainPopupPanel : BasePopup {
    public Text titleText;
    public Text gainText;
    public Image weaponIconImage;
    public Text descriptionText;

    public AudioClip finishDevelopClip;

    private string m_WeaponId;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values) {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        // values[0] : string weaponId
        m_WeaponId = values[0];
        var info = GameData.Instance.weapons[m_WeaponId];
        var data = Global.Instance.GetWeapon(m_WeaponId);

        // nextUpgradeCount already points past the level just reached, so the name comes from the
        // previous index. E.g. a count of 1 means level index 0 was just gained, which also picks
        // the gain text over the upgrade text.
        titleText.text = GameData.Instance.text[info.upgradeInfoArray[data.nextUpgradeCount - 1].nameTextId];

        if (data.nextUpgradeCount == 1) {
            gainText.text = GameData.Instance.text["WeaponPopup_GainWeapon"];
        } else {
            gainText.text = GameData.Instance.text["WeaponPopup_UpgradeWeapon"];
        }

        string itemTypeName;
        // Any weapon type other than "Primary" is shown as secondary.
        if (GameData.Instance.weapons[m_WeaponId].weaponType == "Primary") {
            itemTypeName = GameData.Instance.text["PrimaryWeapon"];
        } else {
            itemTypeName = GameData.Instance.text["SecondaryWeapon"];
        }

        string itemsText = GameData.Instance.text["MainUI_ItemsButton"];
        descriptionText.text = string.Format(GameData.Instance.text["Popup_CheckInventory"], itemsText, itemTypeName);
        weaponIconImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", m_WeaponId);
        // The pivot helper is initialized after the sprite is swapped.
        weaponIconImage.GetComponent<AtlasPivotToPositionOnce>().Init();

        SoundManager.Instance.PlayEffect(finishDevelopClip);
    }

    public override void OnConfirmEvent() {
        base.OnConfirmEvent();

        SceneSingleton<MainMenuManager>.Instance.ChangeWeaponDirectly(m_WeaponId);
    }

    public override void OnCancelEvent() {
        // Cancel goes through the base confirm handling but skips ChangeWeaponDirectly, so the
        // menu does not switch to the weapon.
        base.OnConfirmEvent();
    }
}
