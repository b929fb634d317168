/*
 * Runs the cobra pack offer. Init picks a banner sprite for the current language, shows the
 * localized price and optionally shows a "don't show today" toggle. While the popup is enabled,
 * the remaining offer time refreshes every half second. Confirm first runs the base confirm and
 * then starts the purchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CobraPackPopupPanel : BasePopup
{
	public Sprite englishSprite;
	public Sprite koreanSprite;
	public Sprite japaneseSprite;
	public Sprite chineseSprite;
	public Sprite chineseTraditionalSprite;
	public Sprite frenchSprite;
	public Sprite italianSprite;
	public Sprite germanSprite;
	public Sprite spanishSprite;
	public Sprite portugueseSprite;

	public Image bannerImage;
	public Text priceText;
	public Text timerText; 

	public Toggle doNotShowTodayToggle;

	private ProductInfo m_ProductInfo;

	/// <summary>
	/// Logs one warning for each banner sprite that is not assigned; it changes nothing else.
	/// </summary>
	private void Validate()
	{
		if (englishSprite == null)
		{
			Debug.LogWarning("Must : englishSprite != null");
		}

		if (koreanSprite == null)
		{
			Debug.LogWarning("Must : koreanSprite != null");
		}

		if (japaneseSprite == null)
		{
			Debug.LogWarning("Must : japaneseSprite != null");
		}

		if (chineseSprite == null)
		{
			Debug.LogWarning("Must : chineseSprite != null");
		}

		if (chineseTraditionalSprite == null)
		{
			Debug.LogWarning("Must : chineseTraditionalSprite != null");
		}

		if (frenchSprite == null)
		{
			Debug.LogWarning("Must : frenchSprite != null");
		}

		if (italianSprite == null)
		{
			Debug.LogWarning("Must : italianSprite != null");
		}

		if (germanSprite == null)
		{
			Debug.LogWarning("Must : germanSprite != null");
		}

		if (spanishSprite == null)
		{
			Debug.LogWarning("Must : spanishSprite != null");
		}

		if (portugueseSprite == null)
		{
			Debug.LogWarning("Must : portugueseSprite != null");
		}
	}

	private void OnEnable()
	{
		// The toggle is kept in step with the stored setting: on means the popup should not show
		// today. It is written only when it differs, to avoid needless changes.
		bool canShow = Utils.CanShowPopupToday("CobraPackPopup");
		if (doNotShowTodayToggle != null && doNotShowTodayToggle.isOn == canShow)
		{
			doNotShowTodayToggle.isOn = !canShow;
		}

		RefreshTimerText();
		// The text is drawn at once, then refreshed every 0.5 seconds. InvokeRepeating finds the
		// method by its name, so renaming RefreshTimerText stops the refresh.
		InvokeRepeating("RefreshTimerText", 0.5f, 0.5f);
	}

	private void OnDisable()
	{
		// Stops the refresh while hidden, so enabling the popup again does not stack a second
		// repeat.
		CancelInvoke();
	}

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

		// values[0] must be present. The toggle is shown only when it equals "ShowToggle".
		doNotShowTodayToggle.gameObject.SetActive((values[0] == "ShowToggle") ? true : false);

		m_ProductInfo = GlobalUi.Instance.unityInAppPurchasing.GetProduct("IAP2Cobra");
		priceText.text = m_ProductInfo.localizedPriceString;

		SelectSprite();
	}

	private void SelectSprite()
	{
		// Any language not listed falls back to the English banner.
		switch (Global.Instance.language)
		{
			case SystemLanguage.English:
				bannerImage.sprite = englishSprite;
				break;
			case SystemLanguage.Korean:
				bannerImage.sprite = koreanSprite;
				break;
			case SystemLanguage.Japanese:
				bannerImage.sprite = japaneseSprite;
				break;
			case SystemLanguage.Chinese:
				bannerImage.sprite = chineseSprite;
				break;
			case SystemLanguage.ChineseTraditional:
				bannerImage.sprite = chineseTraditionalSprite;
				break;
			case SystemLanguage.French:
				bannerImage.sprite = frenchSprite;
				break;
			case SystemLanguage.Italian:
				bannerImage.sprite = italianSprite;
				break;
			case SystemLanguage.German:
				bannerImage.sprite = germanSprite;
				break;
			case SystemLanguage.Spanish:
				bannerImage.sprite = spanishSprite;
				break;
			case SystemLanguage.Portuguese:
				bannerImage.sprite = portugueseSprite;
				break;
			default:
				bannerImage.sprite = englishSprite;
				break;
		}
	}

	public void OnToogleDoNotShowToday()
	{
		// Saves the toggle state under the same key that OnEnable reads.
		Utils.SetDoNotShowPopupToday("CobraPackPopup", doNotShowTodayToggle.isOn);
	}

	private void RefreshTimerText()
	{
		TimeSpan timeSpan = Utils.GetRemainTime(Global.Instance.cobraPackStartTime, GameData.Instance.etc.cobraPackTime);

		// Seconds are truncated, so anything under one second left shows as zero. For example, 0.7
		// seconds remaining becomes 0 and shows "00:00:00".
		if ((int)timeSpan.TotalSeconds <= 0)
		{
			timerText.text = "00:00:00";
		}
		else
		{
			timerText.text = Utils.TimeSpanToStringHHMMSS(timeSpan);
		}
	}

	public override void OnConfirmEvent()
	{
		base.OnConfirmEvent();

		GlobalUi.Instance.unityInAppPurchasing.PurchaseProduct("IAP2Cobra", SuccessPurchase, null);
	}

	public void SuccessPurchase()
	{

	}
}
