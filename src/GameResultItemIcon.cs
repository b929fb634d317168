/*
 * Shows a result-screen item icon with an "x N" count. Every schematic item shares one Schematic
 * icon, and other items use their own id.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResultItemIcon : MonoBehaviour
{
    public Text countText;
    public Image iconImage;

    public void SetData(string itemId, int count)
    {
        if (GameData.Instance.items[itemId].itemType == "Schematic")
        {
            iconImage.sprite = SceneSingleton<GameResultLoadManager>.Instance.GetSprite("Items/ItemIcons", "Schematic");
        }
        else
        {
            iconImage.sprite = SceneSingleton<GameResultLoadManager>.Instance.GetSprite("Items/ItemIcons", itemId);
        }

        // Resizes the image to the chosen sprite's own pixel size.
        iconImage.SetNativeSize();
        countText.text = "x " + count;
    }
}
