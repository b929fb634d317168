/*
 * Shows the cobra pack offer with a countdown refreshed every half second while enabled; a
 * purchase closes the parent popup and opens the cobra pack popup, whose cancel reopens the cash
 * shop.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CobraPackPanel : PurchaseCoinPanel
{
    public Text timerText;

    protected override void OnEnable()
    {
        base.OnEnable();

        RefreshTimerText();

        InvokeRepeating( "RefreshTimerText", 0.5f, 0.5f );
    }

    protected override void OnDisable()
    {
        CancelInvoke();
    }

    protected override void OnPurchaseEvent()
    {
        m_ParentPopup.OnConfirmEvent();

        GlobalUi.Instance.globalPopup.ShowCobraPackPopupPanel( false, null, OnCancelEvent );
    }

    private void OnCancelEvent()
    {
        GlobalUi.Instance.globalPopup.ShowCashShopPopupPanel( null, null );
    }

    private void RefreshTimerText()
    {
        TimeSpan remainTime = Utils.GetRemainTime( Global.Instance.cobraPackStartTime, GameData.Instance.etc.cobraPackTime );
        // Once the offer time has run out, the timer shows zeros instead of a negative span.
        if((int)remainTime.TotalSeconds <= 0)
        {
            timerText.text = "00:00:00";
        }
        else
        {
            timerText.text = Utils.TimeSpanToStringHHMMSS( remainTime );
        }
    }
}
