/*
 * Runs the game's rewarded-video flow on top of the Fyber SDK. Init starts the SDK once, on
 * handheld devices only. ShowVideo stores a finish callback, asks for a rewarded video tied to the
 * fuel currency, and shows a loading popup guarded by a 60-second CheckTimeout coroutine. The SDK
 * answers through static FyberCallback events that OnEnable subscribes: an available ad is started
 * at once, its start mutes the music and its close restores it. The stored callback runs only when
 * the currency service reports a fuel reward; failures, unavailability and the timeout close the
 * loading popup and show a message popup instead.
 */
using FyberPlugin;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FyberSDK : MonoBehaviour
{
	private const string k_AppSecurityToken_iOS_Test = "YOUR_IOS_TEST_SECURITY_TOKEN";
	private const string k_AppId_iOS_Test = "YOUR_IOS_TEST_APP_ID";
	private const string k_AppSecurityToken_iOS = "YOUR_IOS_SECURITY_TOKEN";
	private const string k_AppId_iOS = "YOUR_IOS_APP_ID";
	private const string k_AppSecurityToken_Android_Test = "YOUR_ANDROID_TEST_SECURITY_TOKEN";
	private const string k_AppId_Android_Test = "YOUR_ANDROID_TEST_APP_ID";
	private const string k_AppSecurityToken_Android = "YOUR_ANDROID_SECURITY_TOKEN";
	private const string k_AppId_Android = "YOUR_ANDROID_APP_ID";

	/// <summary>
	/// Currency id sent with the currency request in ShowVideo and compared in OnCurrencyResponse;
	/// only a response with this id runs the stored callback.
	/// </summary>
	private const string k_CurrencyId_Fuel = "fuel";
	/// <summary>
	/// Set by Init before the SDK start call, so later Init calls return early even if that start
	/// fails.
	/// </summary>
	private bool m_IsInitialized;
	private Ad m_RewardedVideoAd;
	/// <summary>
	/// Held from ShowVideo until a fuel reward arrives; a second ShowVideo call before then
	/// replaces the earlier callback.
	/// </summary>
	private AdsFinishCallback m_AdsFinishCallback;
	/// <summary>
	/// Saved when a rewarded video starts and written back when it ends; m_IsMusicMuted records
	/// whether that restore is still pending.
	/// </summary>
	private float m_PreviousMusicVolume;
	private bool m_IsMusicMuted;

	public delegate void AdsFinishCallback();

	private bool CanTracking()
	{
		// Only DeviceType.Handheld passes, so desktop, console and editor runs skip SDK
		// initialization.
		if (SystemInfo.deviceType != DeviceType.Handheld)
			return false;

		return true;
	}

	public void Init()
	{
		// 트래킹이 가능한 OS에서만 초기화한다.
		if (m_IsInitialized == true || CanTracking() == false)
			return;

		m_IsInitialized = true;

		// Every platform other than IPhonePlayer gets the Android id and token.
		string appId = (Application.platform == RuntimePlatform.IPhonePlayer) ? k_AppId_iOS : k_AppId_Android;
		string securityToken = (Application.platform == RuntimePlatform.IPhonePlayer) ? k_AppSecurityToken_iOS : k_AppSecurityToken_Android;

		Fyber.With(appId).WithSecurityToken(securityToken).Start();
	}

	private void OnEnable()
	{
		// These are static events, so they are attached while enabled and detached in OnDisable;
		// without the detach, a disabled or destroyed component would still receive SDK callbacks.
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdStarted += OnAdStarted;
		FyberCallback.AdFinished += OnAdFinished;
		FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
		FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;
	}

	private void OnDisable()
	{
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdStarted -= OnAdStarted;
		FyberCallback.AdFinished -= OnAdFinished;
		FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
		FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
	}

	public void OnNativeExceptionReceivedFromSDK(string message)
	{
		Debug.Log("[Fyber] Native Exception message: " + message);
	}

	public void ShowVideo(AdsFinishCallback adsFinishCallback)
	{
		m_AdsFinishCallback = adsFinishCallback;

		// The reward is confirmed by a currency request for fuel rather than by the video result,
		// and NotifyUserOnReward(false) leaves any reward message to the game.
		VirtualCurrencyRequester currencyRequester = VirtualCurrencyRequester.Create().ForCurrencyId(k_CurrencyId_Fuel).NotifyUserOnReward(false);

		RewardedVideoRequester.Create().NotifyUserOnCompletion(false).WithVirtualCurrencyRequester(currencyRequester).Request();

		GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Loading"], 0f);
		// Started by name so that each handler can stop it with StopCoroutine("CheckTimeout"); a
		// coroutine started from an IEnumerator value is not stopped by the string overload.
		StartCoroutine("CheckTimeout");
	}

	private void OnAdAvailable(Ad ad)
	{
		var adFormat = ad.AdFormat;

		if (adFormat == AdFormat.REWARDED_VIDEO)
		{
			// The ad is played as soon as it is offered, and the field is cleared right after, so
			// no ad is kept between requests.
			m_RewardedVideoAd = ad;
			m_RewardedVideoAd.Start();

			GlobalUi.Instance.spectrum.ActivityEvent(string.Empty, "nx_ad_impression", string.Empty);
			m_RewardedVideoAd = null;
		}
	}

	private void OnAdNotAvailable(AdFormat adFormat)
	{
		StopCoroutine("CheckTimeout");
		GlobalUi.Instance.globalPopup.CloseLoadingPopup();
		GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_AdIsNotReady"], false, null, null);

		if (adFormat == AdFormat.REWARDED_VIDEO)
			m_RewardedVideoAd = null;
	}

	private void OnRequestFail(RequestError error)
	{
		StopCoroutine("CheckTimeout");
		GlobalUi.Instance.globalPopup.CloseLoadingPopup();

		Debug.Log("[Fyber] OnRequestError: " + error.Description);
		GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NetworkError"], false, null, null);
	}

	private void OnAdStarted(Ad ad)
	{
		var adFormat = ad.AdFormat;

		if (adFormat == AdFormat.REWARDED_VIDEO)
		{
			// Playback has begun, so the timeout no longer applies; the loading popup stays open
			// until a currency or finish callback closes it.
			StopCoroutine("CheckTimeout");
			m_PreviousMusicVolume = SoundManager.Instance.musicVolume;
			SoundManager.Instance.SetMusicVolume(0f);
			m_IsMusicMuted = true;
			m_RewardedVideoAd = null;
		}
	}

	private void OnAdFinished(AdResult result)
	{
		// A close after playback only restores music; any other message ends the waiting state,
		// restores music muted by a start, and only "ERROR" shows the network popup.
		if (result.Message == "CLOSE_FINISHED")
		{
			var adFormat = result.AdFormat;

			if (adFormat == AdFormat.REWARDED_VIDEO)
			{
				SoundManager.Instance.SetMusicVolume(m_PreviousMusicVolume);
				m_IsMusicMuted = false;
				Debug.Log("[Fyber] rewarded video closed with result: " + result.Status + "and message: " + result.Message);
			}
		}
		else
		{
			// Handles any message other than CLOSE_FINISHED, including cases where playback never
			// started; the mute flag keeps music from being set to a volume that was never saved.
			StopCoroutine("CheckTimeout");
			GlobalUi.Instance.globalPopup.CloseLoadingPopup();

			if (m_IsMusicMuted)
			{
				SoundManager.Instance.SetMusicVolume(m_PreviousMusicVolume);
				m_IsMusicMuted = false;
			}

			if (result.Message == "ERROR")
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NetworkError"], false, null, null);
		}
	}

	private IEnumerator CheckTimeout()
	{
		// If no callback stops it within 60 seconds, the loading popup is swapped for the network
		// error popup; the stored finish callback is not cleared, so a later fuel reward still
		// runs it.
		yield return new WaitForSeconds(60.0f);

		GlobalUi.Instance.globalPopup.CloseLoadingPopup();
		GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NetworkError"], false, null, null);
	}

	public void OnCurrencyResponse(VirtualCurrencyResponse response)
	{
		StopCoroutine("CheckTimeout");
		GlobalUi.Instance.globalPopup.CloseLoadingPopup();

		Debug.Log("[Fyber] Delta of coins: " + response.DeltaOfCoins + ". Transaction ID: " + response.LatestTransactionId + ".\nCurreny ID: " + response.CurrencyId + ". Currency Name: " + response.CurrencyName);

		if (response.CurrencyId == k_CurrencyId_Fuel)
		{
			// Cleared after one call, so it runs at most once per ShowVideo; a response for
			// another currency closes the popup but leaves the callback pending.
			if (m_AdsFinishCallback != null)
			{
				m_AdsFinishCallback();
				m_AdsFinishCallback = null;
			}

			GlobalUi.Instance.spectrum.ActivityEvent(string.Empty, "nx_ad_engagement", string.Empty);
		}
	}

	public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
	{
		StopCoroutine("CheckTimeout");
		GlobalUi.Instance.globalPopup.CloseLoadingPopup();

		Debug.Log(string.Format("[Fyber] Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}", vcsError.Type, vcsError.Code, vcsError.Message));
		GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NetworkError"], false, null, null);
	}
}
