using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The rookie pack's button in the cash shop, with the time left on the offer. Tapping it closes
/// the shop and opens the rookie pack popup, which does the buying; cancelling that popup reopens
/// the shop.
/// </summary>
public class RookiePackPanel : PurchaseCoinPanel
{
    public Text timerText;

    protected override void OnEnable()
    {
        base.OnEnable();

        RefreshTimerText();

        // Twice a second, so the seconds shown never skip.
        InvokeRepeating("RefreshTimerText", 0.5f, 0.5f);
    }

    protected override void OnDisable()
    {
        CancelInvoke();
    }

    protected override void OnPurchaseEvent()
    {
        m_ParentPopup.OnConfirmEvent();

        GlobalUi.Instance.globalPopup.ShowRookiePackPopupPanel(false, null, OnCancelEvent);
    }

    private void OnCancelEvent()
    {
        GlobalUi.Instance.globalPopup.ShowCashShopPopupPanel(null, null);
    }

    private void RefreshTimerText()
    {
        TimeSpan remainTime = Utils.GetRemainTime(Global.Instance.rookiePackStartTime, GameData.Instance.etc.rookiePackTime);
        // An expired offer shows zeros rather than a negative time.
        if ((int)remainTime.TotalSeconds <= 0)
        {
            timerText.text = "00:00:00";
        }
        else
        {
            timerText.text = Utils.TimeSpanToStringHHMMSS(remainTime);
        }
    }
}
