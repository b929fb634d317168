using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when a schematic (a weapon's upgrade piece) is gained: in the main menu (auto gains, the
/// daily box) and on the result screen. values[0] is the schematic item id, which is also the id of
/// the weapon it upgrades.
/// </summary>
public class SchematicPopupPanel : BasePopup
{
    public Image schematicImage;
    public Text nameText;
    public Text descriptionText;
    public Text countText;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
    {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        string itemId = values[0];
        ItemInfo itemInfo = GameData.Instance.items[itemId];

        nameText.text = GameData.Instance.text[itemInfo.displayNameTextId];
        descriptionText.text = GameData.Instance.text[itemInfo.descriptionTextId];
        countText.text = GetCountString(itemId);

        SetSchematicSprite(itemId);
    }

    /// <summary>
    /// Owned pieces against the pieces the weapon's next upgrade needs, e.g. "3/10". A weapon not
    /// owned yet counts from its first development; one with every upgrade done shows the max level
    /// text.
    /// </summary>
    private string GetCountString(string itemId)
    {
        int count = Global.Instance.GetItemCount(itemId);

        if (!GameData.Instance.weapons.ContainsKey(itemId))
        {
            return count.ToString();
        }

        WeaponInfo weaponInfo = GameData.Instance.weapons[itemId];
        int nextUpgradeCount = 0;
        if (Global.Instance.ContainsWeapon(itemId))
        {
            nextUpgradeCount = Global.Instance.GetWeapon(itemId).nextUpgradeCount;
        }

        if (nextUpgradeCount >= weaponInfo.upgradeInfoArray.Length)
        {
            return GameData.Instance.text["MainUI_MaxLevel"];
        }

        return count + "/" + weaponInfo.upgradeInfoArray[nextUpgradeCount].schematicCount;
    }

    /// <summary>
    /// The main menu has the weapon icon atlas with each weapon's own schematic sprite; the result
    /// scene has only the item icon atlas and its one schematic sprite.
    /// </summary>
    private void SetSchematicSprite(string itemId)
    {
        if (SceneSingleton<MainMenuLoadManager>.hasInstance)
        {
            schematicImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", itemId + "_Schematic");
        }
        else if (SceneSingleton<GameResultLoadManager>.hasInstance)
        {
            schematicImage.sprite = SceneSingleton<GameResultLoadManager>.Instance.GetSprite("Items/ItemIcons", "Schematic");
        }
    }
}
