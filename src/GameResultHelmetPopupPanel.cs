/*
 * Fills the new-helmet popup from values[0], a helmet id that selects the helmet data, its name
 * text, its effect description and its icon, then plays the open sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResultHelmetPopupPanel : BasePopup
{
    public Image helmetImage;
    public Text helmatNameText;
    public Text helmatDescriptionText;
    public AudioClip openClip;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
    {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        string helmetId = values[0];
        HelmetInfo helmetInfo = GameData.Instance.helmets[helmetId];
        helmatNameText.text = GameData.Instance.text[helmetInfo.displayNameTextId];
        helmatDescriptionText.text = Utils.GetHelmetEffectString(helmetInfo); ;
        // The sprite is looked up by the helmet id itself, so icon names must match helmet ids.
        helmetImage.sprite = SceneSingleton<GameResultLoadManager>.Instance.GetSprite("Ui/HelmetIcons", helmetId);

        SoundManager.Instance.PlayEffect(openClip);
    }
}
