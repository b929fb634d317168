/*
 * Asks the buyer to confirm the birth year and month that Global holds, placing both into the
 * localized template.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmAgePopupPanel : BasePopup
{
	public Text descriptionText;

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

		int birthYear = Global.Instance.buyerBirthYear;
		int birthMonth = Global.Instance.buyerBirthMonth;
		descriptionText.text = string.Format(GameData.Instance.text["Popup_ConfirmAge_Description"], birthYear, birthMonth);
	}
}
