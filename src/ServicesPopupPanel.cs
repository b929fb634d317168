/*
 * Builds the services menu: a login or logout button by game-service state, a country-specific
 * legal or age-notice entry, and links to rating, FAQ, terms and privacy. ResetLoginoutButton runs
 * on Init and again on each connect or disconnect event, subscribed only while the panel is
 * enabled. For countries other than JP and KR, the extra entry is hidden and the window is
 * shortened by one layout spacing.
 */
using UnityEngine;
using UnityEngine.UI;


public class ServicesPopupPanel : BasePopup
{
	public RectTransform popupWindow;
	public VerticalLayoutGroup optionListLayoutGroup;

	public GameObject loginGroup;
	public GameObject loginButtonObject;
	public GameObject logoutButtonObject;

	// 일본 商取法構成物表示語ボタン、한국 사용연령안내버튼
	public GameObject commercialLawOrUseAgeObject;
	public Text CommercialLawOrUseAgeText;


	/// <summary>
	/// Window height as laid out in the scene, captured in Awake so later resizes start from it.
	/// </summary>
	private float m_PopupWindowHeight								= 0f;


	protected override void Awake()
	{
		base.Awake();
		if( popupWindow != null )
		{
			m_PopupWindowHeight = popupWindow.sizeDelta.y;
		}
	}


	void OnEnable()
	{
		NativeManager.ActionGameServiceConnected += ActionGameServiceConnected;
		NativeManager.ActionGameServiceDisconnected += ActionGameServiceDisconnected;
	}

	void OnDisable()
	{
		if( NativeManager.hasIntance )
		{
			NativeManager.ActionGameServiceConnected -= ActionGameServiceConnected;
			NativeManager.ActionGameServiceDisconnected -= ActionGameServiceDisconnected;
		}
	}


	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);
		ResetLoginoutButton();
	}


	private void ResetLoginoutButton()
	{
		if(NativeManager.Instance.IsGameServiceConnected())
		{
			loginButtonObject.SetActive(false);
			logoutButtonObject.SetActive(true);
		}
		else
		{
			loginButtonObject.SetActive(true);
			logoutButtonObject.SetActive(false);
		}

		string country_code = Utils.GetCountryCode();

		if(country_code == "JP")
		{	// 商取法構成物表示語ボタン
			commercialLawOrUseAgeObject.SetActive( true );
			CommercialLawOrUseAgeText.text = GameData.Instance.text["ServiceCommercialLaw"];
		}
		else if(country_code == "KR")
		{	// 사용연령안내버튼
			commercialLawOrUseAgeObject.SetActive( true );
			CommercialLawOrUseAgeText.text = GameData.Instance.text["ServiceUseAge"];
		}
		else
		{
			// The height is derived from the stored value, not the current one, so repeated calls
			// do not keep shrinking it: with 600 and spacing 20 it stays 580.
			popupWindow.sizeDelta = new Vector2(popupWindow.sizeDelta.x, m_PopupWindowHeight - optionListLayoutGroup.spacing);
			commercialLawOrUseAgeObject.SetActive( false );
		}
	}

	public void OnServiceCommercialLawOrUseAge()
	{	// 商取法構成物表示語ボタン
		if(Utils.GetCountryCode() == "JP")
		{	// 商取法構成物表示語ボタン
			if(Application.platform == RuntimePlatform.Android)
			{
				Application.OpenURL(GameData.Instance.etc.cyletixCommercialLawUrl_Japan_Android);
			}
			else
			{
				Application.OpenURL(GameData.Instance.etc.cyletixCommercialLawUrl_Japan_iOS);
			}
		}
		else
		{	// 사용연령안내버튼			
			SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperUseAgePopup();
		}
	}

	public void OnRateUs()
	{
		NativeManager.Instance.OpenRatingPage();
	}

	public void OnGotoFAQ()
	{
		// Korean and Japanese get their own FAQ address; every other language uses the default
		// one.
		switch(Utils.GetLanguage())
		{
		case SystemLanguage.Korean:
				Application.OpenURL(GameData.Instance.etc.cyletixFAQUrl_Korea);
			break;
		case SystemLanguage.Japanese:
			Application.OpenURL(GameData.Instance.etc.cyletixFAQUrl_Japan);
			break;
		default:
			Application.OpenURL(GameData.Instance.etc.cyletixFAQUrl);
			break;
		}
	}

	public void OnGotoTerm()
	{
		Utils.GotoTermsOfService();
	}

	public void OnGotoPrivacy()
	{
		Utils.GotoPrivacyPolicy();
	}

	public void OnLogin()
	{
		// No completion callback is passed; the buttons refresh through the connect and disconnect
		// handlers below.
		NativeManager.Instance.ConnectGameService(null);		
	}

	public void OnLogout()
	{
		NativeManager.Instance.DisconnectGameService(null);
	}

	private void ActionGameServiceConnected ()
	{
		ResetLoginoutButton();
	}

	private void ActionGameServiceDisconnected ()
	{
		ResetLoginoutButton();
	}
}
