/*
 * Shows a popup whose text comes from the first string value, plays an open sound, and confirms
 * itself after the number of seconds parsed from the second value. Confirming by the timer or by
 * the player takes effect at most once per Init: the close trigger, confirm callback and close
 * sound fire only on the first call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementClearPopupPanel : BasePopup
{
    public AudioClip openClip = null;

    public Text text = null;

    private bool m_IsClosing = false;

    private float m_AutoCloseTime = 2f;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
    {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        text.text = values[0];
        // values needs at least two entries, and the second must parse as a float, e.g. "2.5";
        // otherwise Init throws before the timer starts.
        m_AutoCloseTime = float.Parse(values[1]);

        m_IsClosing = false;
        StartCoroutine(AutoClose());

        SoundManager.Instance.PlayEffect(openClip);
    }

    private IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(m_AutoCloseTime);

        OnConfirmEvent();
    }

    public override void OnConfirmEvent()
    {
        // m_IsClosing guards against a second confirm, such as the timer firing after a button
        // press.
        if (m_IsClosing)
            return;

        m_IsClosing = true;

        // Stops the auto-close coroutine so it cannot confirm again after a manual confirm.
        StopAllCoroutines();

        m_Animator.SetTrigger(MetaData.k_Hash_Active);

        if (m_ConfirmCallbackFunciton != null)
            m_ConfirmCallbackFunciton();

        if (cancelButton != null &&  cancelButton.gameObject.activeSelf)
        {
            ApplicationManager.Instance.CancelBackKeyEvent(OnCancelEvent);
        }

        SoundManager.Instance.PlayEffect(closeClip);
    }
}
