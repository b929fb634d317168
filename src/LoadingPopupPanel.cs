/*
 * Shows a loading message and keeps the screen awake while enabled. It closes itself after
 * values[1] seconds; zero or a negative time leaves it open until something else closes it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPopupPanel : BasePopup
{
    public Text text;

    private float m_AutoCloseTime;

    private void OnEnable()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void OnDisable()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    public override void Init( OnConfirmCallbackEvent confirmCallbackFunction = null , OnCancelCallbackEvent cancelCallbackFunction = null , params string[] values )
    {
        base.Init( confirmCallbackFunction , cancelCallbackFunction , values );

        // Stops a timer left from an earlier Init, so a reused popup is not closed early.
        StopAllCoroutines();

        if ( text != null )
            text.text   = values[0];

        m_AutoCloseTime = float.Parse( values[1] );

        if( 0 < m_AutoCloseTime)
            StartCoroutine( AutoClose() );
    }

    // 자동 클로즈 - OnCloseEvent처럼
    private IEnumerator AutoClose()
    {
        yield return new WaitForSeconds( m_AutoCloseTime );
        OnConfirmEvent();
    }
}
