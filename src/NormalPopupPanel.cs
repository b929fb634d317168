using UnityEngine;
using UnityEngine.UI;

public class NormalPopupPanel : BasePopup
{
	public Text descriptionText;

	/// <summary>
	/// values[0] is required; values[1] is optional and, when absent, the button states are left as
	/// they were.
	/// </summary>
	public override void Init (OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		descriptionText.text = values [0];

		// 확인 또는 취소 버튼 선택 기능 지원
		if (values.Length > 1) {
			// Any value other than exactly "Single" is treated as the two-button layout.
			if (values [1] == "Single") {
				// Single일 때 확인 콜백이 있으면 확인 버튼만 표시, 확인 콜백이 없으면 취소 버튼만 표시
				if (confirmCallbackFunction != null) {
					confirmButton.gameObject.SetActive (true);
					cancelButton.gameObject.SetActive (false);
				}
				else {
					confirmButton.gameObject.SetActive (false);
					cancelButton.gameObject.SetActive (true);
				}
			}
			else {
				// Single이 아닐 때 확인/취소 콜백 둘 중 하나라도 있으면 확인,취소 버튼 모두 표시, 둘 다 없으면 취소 버튼만 표시
				if (confirmCallbackFunction != null || cancelCallbackFunction != null) {
					confirmButton.gameObject.SetActive (true);
					cancelButton.gameObject.SetActive (true);
				}
				else {
					confirmButton.gameObject.SetActive (false);
					cancelButton.gameObject.SetActive (true);
				}
			}
		}

		// Called after the buttons are set, so the base class gets the callbacks once the
		// visibility is already decided.
		base.Init (confirmCallbackFunction, cancelCallbackFunction, values);
	}
}
