/*
 * Previews the helmet named by values[0] on the player model and shows its details. Owned helmets
 * get their name, effect text, a select title and a visible confirm button. Unowned ones show the
 * no-effect message, use the helmet name as the title and hide confirm, so they can't be selected
 * from here.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelmetChangePopupPanel : BasePopup
{
    public Text     nameText;
    public Text     descriptionText;
    public GameObject playerGroupObject;
    public Text     selectTitleText;


    public override void Init( OnConfirmCallbackEvent confirmCallbackFunction = null , OnCancelCallbackEvent cancelCallbackFunction = null , params string[] values )
    {
        base.Init( confirmCallbackFunction , cancelCallbackFunction , values );

        string      helmetId                = values[0];

        playerGroupObject.SetActive( true );

        HelmetInfo  info                    = GameData.Instance.helmets[helmetId];

        // The model preview loads for owned and unowned helmets alike.
        SceneSingleton<MainMenuLoadManager>.Instance.LoadPlayerHelmet( helmetId , true );

        if ( Global.Instance.ContainsHelmet( helmetId ) == true )
        {
            nameText.text               = GameData.Instance.text[info.displayNameTextId];
            descriptionText.text        = Utils.GetHelmetEffectString( info );
            selectTitleText.text        = GameData.Instance.text["Popup_Title_SelectHelmet"];
            confirmButton.gameObject.SetActive( true );
        }
        else
        {
            nameText.text               = string.Empty;
            descriptionText.text        = GameData.Instance.text["Popup_NoHaveHelmetEffect"];
            selectTitleText.text        = GameData.Instance.text[info.displayNameTextId];
            confirmButton.gameObject.SetActive( false );
        }
    }
}
