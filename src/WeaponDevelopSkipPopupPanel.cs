/*
 * Popup that finishes a weapon's development or upgrade early, either by paying platinum coins or
 * by watching an ad. Init reads the weapon's next upgrade level, its build time and the coin cost.
 * Confirming pays and skips the full build time, while the ad path skips a fixed amount for free.
 * After a successful paid skip, OnDeactive plays the skip animation once before the popup closes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class WeaponDevelopSkipPopupPanel : BasePopup {
    public AudioClip skipClip;
    public Text descriptionText;
    public Text skipTimeText;

    /// <summary>
    /// Optional callback set through SetWatchedAdsCallbackEvent and run after the ad reward is
    /// applied.
    /// </summary>
    public delegate void OnWatchAdsCallbackEvent();
    protected OnWatchAdsCallbackEvent m_WatchAdsCallbackEvent = null;

    private string m_WeaponId = string.Empty;
    private int m_CoinCount = 0;
    private int m_TotalDevelopTime = 0;
    private bool m_ShowSkipAnimation;
    /// <summary>
    /// Held as an ObscuredInt from the anti-cheat library, which keeps the value masked in memory.
    /// </summary>
    ObscuredInt m_NextUpgradeCount;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values) {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        // values[0] : string weaponId
        m_WeaponId = values[0];
        m_NextUpgradeCount = Global.Instance.GetWeapon(m_WeaponId).nextUpgradeCount;
        m_TotalDevelopTime = GameData.Instance.weapons[m_WeaponId].
            upgradeInfoArray[m_NextUpgradeCount].time;
        // E.g. a build time of 7200 s with a skip time of 3600 costs 2 coins. Integer division
        // rounds down and the minimum is 1, so 1800 s also costs 1.
        m_CoinCount = Mathf.Max(1, m_TotalDevelopTime / GameData.Instance.etc.platinumCoinSkipTime);

        // Level 0 means first development and higher means an upgrade; the same test picks the
        // analytics label.
        if (m_NextUpgradeCount == 0) {
            // 개발
            descriptionText.text = string.Format(GameData.Instance.text["Popup_DevelopTimeShort"], m_CoinCount);
        } else {
            // 강화
            descriptionText.text = string.Format(GameData.Instance.text["Popup_UpgradeTimeShort"], m_CoinCount);
        }

        // Converts the ad skip time from seconds to whole minutes, e.g. 600 shows "+10" followed
        // by the minute text.
        skipTimeText.text = "+" + (GameData.Instance.etc.watchingAdDevelopSkipTime / 60) + GameData.Instance.text["Minute"];

        m_ShowSkipAnimation = false;
    }

    public override void OnConfirmEvent() {
        if (Global.Instance.platinumCoin < m_CoinCount) {
            // 재화 부족 창 표시
            GlobalUi.Instance.globalPopup.ShowCashShopPopupPanel();
            return;
        }

        // Coins are taken only when the skip call succeeds; otherwise the popup closes with
        // nothing spent.
        if (Global.Instance.SkipDevelopingWeapon(m_WeaponId, m_TotalDevelopTime)) {
            m_ShowSkipAnimation = true;

            int previousCoin = Global.Instance.DecreasePlatinumCoin(m_CoinCount);

            // 저장
            Global.Instance.SaveResources();
            Global.Instance.SaveWeapons();
            NativeManager.Instance.SaveDataToCloud_Auto();

            GlobalUi.Instance.spectrum.EconomySinkEvent_FreeAndPaidCoin(
                "items",
                m_NextUpgradeCount == 0 ? "rush_development" : "rush_upgrade",
                m_WeaponId,
                m_CoinCount,
                previousCoin);
            base.OnConfirmEvent();
        } else {
            base.OnConfirmEvent();
        }
    }

    /// <summary>
    /// After a paid skip, the first call fires the Animate trigger and returns, leaving the popup
    /// open. The flag is cleared, so the next call hides the popup and asks the parent
    /// PopupController for the next one.
    /// </summary>
    public override void OnDeactive() {
        if (m_ShowSkipAnimation) {
            m_ShowSkipAnimation = false;
            m_Animator.SetTrigger(MetaData.k_Hash_Animate);
            return;

        } else {
            gameObject.SetActive(false);
            transform.GetComponentInParent<PopupController>().CheckNextPopup();
        }
    }

    public void OnPlaySkipSound() {
        SoundManager.Instance.PlayEffect(skipClip);
    }

    public void SetWatchedAdsCallbackEvent(OnWatchAdsCallbackEvent watchAdsCallbackEvent = null) {
        m_WatchAdsCallbackEvent = watchAdsCallbackEvent;
    }

    /// <summary>
    /// Shows a rewarded video with RewardAds as its completion callback.
    /// </summary>
    public void OnWatchedAd() {
        GlobalUi.Instance.fyberSdk.ShowVideo(RewardAds);
    }

    /// <summary>
    /// Applies the free skip and saves weapons only, with no resource or cloud save. It then closes
    /// through the cancel path and runs the optional callback last.
    /// </summary>
    private void RewardAds() {
        Global.Instance.SkipDevelopingWeapon(m_WeaponId, GameData.Instance.etc.watchingAdDevelopSkipTime);
        Global.Instance.SaveWeapons();

        OnCancelEvent();

        if (m_WatchAdsCallbackEvent != null) {
            m_WatchAdsCallbackEvent();
        }
    }
}
