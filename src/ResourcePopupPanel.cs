/*
 * Shows a received reward, with values[0] as the type and values[1] as a preformatted count. Gold
 * and platinum coin set their text and sprites and play a sound. Any other type is handled as an
 * item id whose part after the first underscore names a bonus stage, and that stage supplies the
 * title and cartridge sprites.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ResourcePopupPanel : BasePopup
{
	public Text resourceNameText;
	public Text gainText;
	public Text countText;
	public Image resourceImage;
	public Image resourceImage_Small;

	public Sprite goldSprite;
	public Sprite goldSprite_Small;
	public Sprite platiumCoinSprite;
	public Sprite platiumCoinSprite_Small;

	public AudioClip goldClip;
	public AudioClip platinumCoinClip;

	public override void Init (OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init (confirmCallbackFunction, cancelCallbackFunction, values);

		string resourceType = values [0];
		string count = values [1];

		if (resourceType == "Gold") {
			resourceNameText.text = GameData.Instance.text ["Gold"];
			gainText.text = GameData.Instance.text ["ResourcePopup_GainResource_Gold"];
			resourceImage.sprite = goldSprite;
			// SetNativeSize resizes the image to each sprite's own size, since the gold, coin and
			// cartridge sprites may differ.
			resourceImage.SetNativeSize ();
			resourceImage_Small.sprite = goldSprite_Small;
			resourceImage_Small.SetNativeSize ();
			SoundManager.Instance.PlayEffect (goldClip);
		}
		else if (resourceType == "PlatinumCoin") {
			resourceNameText.text = GameData.Instance.text ["BlueCoin"];
			gainText.text = GameData.Instance.text ["ResourcePopup_GainResource_Coin"];
			resourceImage.sprite = platiumCoinSprite;
			resourceImage.SetNativeSize ();
			resourceImage_Small.sprite = platiumCoinSprite_Small;
			resourceImage_Small.SetNativeSize ();
			SoundManager.Instance.PlayEffect (platinumCoinClip);
		}
		else {
			// Takes the second piece: "A_B" gives "B" and "A_B_C" also gives "B"; an id with no
			// underscore has no second piece and throws IndexOutOfRangeException.
			string BonusStageId = resourceType.Split ('_') [1];

			// These checks only log; execution continues, so a missing key then throws at the
			// dictionary lookups below.
			if (!GameData.Instance.items.ContainsKey (resourceType)) {
				Debug.LogError (resourceType + " is not Items.");
			}
			if (!GameData.Instance.bonusStages.ContainsKey (BonusStageId)) {
				Debug.LogError (BonusStageId + " is not BonusStageId.");
			}

			resourceNameText.text = GameData.Instance.text [GameData.Instance.bonusStages [BonusStageId].titleTextId];
			gainText.text = string.Format (GameData.Instance.text ["ResourcePopup_GainResource_Cartridge"], GameData.Instance.text [GameData.Instance.items [resourceType].displayNameTextId]);
			// The large and small cartridge sprites are loaded by name from the same folder, using
			// the prefixes "CartridgeLarge_" and "Cartridge_" plus the stage id.
			resourceImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite ("Ui/BonusStageThumbnail", "CartridgeLarge_" + BonusStageId);
			resourceImage.SetNativeSize ();
			resourceImage_Small.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite ("Ui/BonusStageThumbnail", "Cartridge_" + BonusStageId);
			resourceImage_Small.SetNativeSize ();
		}

		// The count string is shown exactly as the caller formatted it.
		countText.text = count;
	}
}
