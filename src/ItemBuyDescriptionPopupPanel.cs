/*
 * Fills in an item's name (values[0]) and description (values[1]) before the shared popup setup
 * runs; fewer than two values throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemBuyDescriptionPopupPanel : BasePopup
{
    public Text        descriptionText;
    public Text        itemNameText;

    public override void Init( OnConfirmCallbackEvent confirmCallbackFunction = null , OnCancelCallbackEvent cancelCallbackFunction = null ,
                               params string[] values )
    {
        itemNameText.text   = values[0];
        descriptionText.text  = values[1];

        base.Init( confirmCallbackFunction , cancelCallbackFunction , values );
    }
}
