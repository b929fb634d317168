/*
 * Shows a purchase popup for one in-app product: a banner picked by game language, the product's
 * localized price, a countdown to the end of the offer, and an optional "do not show today"
 * toggle. Init reads the product, fills the price and picks the banner. OnEnable separately syncs
 * the toggle and refreshes the timer twice a second until OnDisable cancels it. Confirming
 * requests the purchase through the global purchasing object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class RookiePackPopupPanel : BasePopup
{
	/// <summary>
	/// One banner per supported language. SelectSprite copies one of these into bannerImage, and
	/// Validate only logs a warning for each one that is unassigned.
	/// </summary>
	public Sprite	englishSprite;
	public Sprite	koreanSprite;
	public Sprite	japaneseSprite;
	public Sprite	chineseSprite;
	public Sprite	chineseTraditionalSprite;
	public Sprite	frenchSprite;
	public Sprite	italianSprite;
	public Sprite	germanSprite;
	public Sprite	spanishSprite;
	public Sprite	portugueseSprite;

	public Image	bannerImage;
	public Text		priceText;
	public Text		timerText;
	public Toggle	doNotShowTodayToggle;

	private ProductInfo m_ProductInfo							= null;

	private void Validate()
	{
		if( englishSprite == null )
			Debug.LogWarning( "Must : englishSprite != null" );

		if( koreanSprite == null )
			Debug.LogWarning( "Must : koreanSprite != null" );

		if( japaneseSprite == null )
			Debug.LogWarning( "Must : japaneseSprite != null" );

		if( chineseSprite == null )
			Debug.LogWarning( "Must : chineseSprite != null" );

		if( chineseTraditionalSprite == null )
			Debug.LogWarning( "Must : chineseTraditionalSprite != null" );

		if( frenchSprite == null )
			Debug.LogWarning( "Must : frenchSprite != null" );

		if( italianSprite == null )
			Debug.LogWarning( "Must : italianSprite != null" );

		if( germanSprite == null )
			Debug.LogWarning( "Must : germanSprite != null" );

		if( spanishSprite == null )
			Debug.LogWarning( "Must : spanishSprite != null" );

		if( portugueseSprite == null )
			Debug.LogWarning( "Must : portugueseSprite != null" );
	}

	private void OnEnable ()
	{
		bool canOpenToday	= Utils.CanShowPopupToday( "RookiePackPopup" );
		// A checked toggle means the popup is suppressed, so isOn should be the negation of
		// canOpenToday. It is written only when it currently equals canOpenToday, that is, when it
		// is out of sync.
		if( doNotShowTodayToggle != null &&doNotShowTodayToggle.isOn == canOpenToday )
		{
			doNotShowTodayToggle.isOn 	= !canOpenToday;
		}

		// Called once right away so the label is correct before the first repeat, which runs 0.5 s
		// later and then every 0.5 s.
		RefreshTimerText();
		InvokeRepeating("RefreshTimerText", 0.5f, 0.5f);
	}
	
	private void OnDisable ()
	{
		CancelInvoke();
	}


	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);
		// values must hold at least one entry. Only the exact string "ShowToggle" makes the toggle
		// visible.
		doNotShowTodayToggle.gameObject.SetActive(values[0] == "ShowToggle" ? true : false );

		m_ProductInfo	= GlobalUi.Instance.unityInAppPurchasing.GetProduct("IAP5Starter");

		priceText.text	= m_ProductInfo.localizedPriceString;

		SelectSprite();
	}

	void SelectSprite()
	{
		switch(Global.Instance.language)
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
		// Any language without its own case falls back to the English banner.
		default:
			bannerImage.sprite = englishSprite;
			break;
		}
	}

	public void OnToogleDoNotShowToday()
	{
		Utils.SetDoNotShowPopupToday("RookiePackPopup", doNotShowTodayToggle.isOn);
	}

	void RefreshTimerText()
	{
		System.TimeSpan remainTimeSpan = Utils.GetRemainTime(Global.Instance.rookiePackStartTime , GameData.Instance.etc.rookiePackTime);
		// TotalSeconds is truncated toward zero, so 0.9 s left already shows 00:00:00.
		if((int)remainTimeSpan.TotalSeconds <= 0)
		{
			timerText.text = "00:00:00";
		}
		else
		{
			timerText.text = Utils.TimeSpanToStringHHMMSS(remainTimeSpan);
		}
	}

	public override void OnConfirmEvent ()
	{
		base.OnConfirmEvent ();
		// The base confirm handling runs first. The purchase then passes SuccessPurchase as the
		// success callback and no failure callback.
		GlobalUi.Instance.unityInAppPurchasing.PurchaseProduct("IAP5Starter", SuccessPurchase, null );
	}

	public void SuccessPurchase()
	{
	
	}
}
