/*
 * Fills the cartridge reward popup with the item's display name and a large thumbnail chosen from
 * the item id.
 */
using UnityEngine;
using UnityEngine.UI;

public class CartridgePopupPanel : BasePopup
{
    public Image cartridgeIcon;
    public Text nameText;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
    {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);
        // Thumbnails are loaded before GetSprite below looks one up.
        SceneSingleton<GameResultLoadManager>.Instance.LoadBonusStageThumbnails();

        string itemId = values[0];
        // An id like "Cartridge_3" gives "3" and the sprite "CartridgeLarge_3"; the id needs at
        // least one underscore.
        string number = itemId.Split('_')[1];
        nameText.text = GameData.Instance.text[GameData.Instance.items[itemId].displayNameTextId];
        cartridgeIcon.sprite = SceneSingleton<GameResultLoadManager>.Instance.GetSprite("Ui/BonusStageThumbnail", "CartridgeLarge_" + number);
    }
}
