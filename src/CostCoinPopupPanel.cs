/*
 * Shows caller-supplied text: values[0] becomes the description and values[1] the coin cost, so
 * values needs at least two entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostCoinPopupPanel : BasePopup
{
	public Text descriptionText;
	public Text costCoinText;

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

		descriptionText.text = values[0];
		costCoinText.text = values[1];
	}
}
