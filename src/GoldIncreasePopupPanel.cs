/*
 * Shows the message in values[0] and closes itself through the confirm path after values[1]
 * seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GoldIncreasePopupPanel : BasePopup
{
    public Text text;

    private float m_AutoCloseTime   = 2f;

    public override void Init( OnConfirmCallbackEvent confirmCallbackFunction = null , OnCancelCallbackEvent cancelCallbackFunction = null , params string[] values )
    {
        base.Init( confirmCallbackFunction , cancelCallbackFunction , values );

        text.text           = values[0];
        // A non-numeric values[1] makes float.Parse throw before the timer starts.
        m_AutoCloseTime     = float.Parse( values[1] );

        StartCoroutine( AutoClose() );
    }

    // 자동 클로즈 - OnCloseEvent처럼
    private IEnumerator AutoClose()
    {
        yield return new WaitForSeconds( m_AutoCloseTime );
        OnConfirmEvent();
    }
}
