/*
 * Shows a sliding achievement banner that eases in from the left, stays for a set time, eases back
 * out, then shows any names queued meanwhile. ShowAlarm either starts a show at once or, if a
 * banner is already in motion or on screen, queues the name. StartShow puts the panel at the
 * hidden position and enters Opening. Update then steps the states Opening, Open, Closeing and
 * back to Idle. All timing uses unscaled time, so the banner still moves while Time.timeScale is
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementAlarmPanel : MonoBehaviour {
    enum AlarmAnimtionState {
        Idle = 0,
        Opening,
        Open,
        Closeing
    }

    public float animationSpeed = 0.1f;
    public float alarmShowTime = 2f;
    public Text achievementTitleText;
    public float animationThreshold = 0.5f;

    /// <summary>
    /// Cached in Awake; the methods below use it with no null check, so Awake must run first.
    /// </summary>
    RectTransform m_RectTransform;
    Vector2 m_OriginalAnchoredPosition;

    AlarmAnimtionState m_CurrentState;
    Vector2 m_HideAnchoredPosition;
    Vector2 m_MovingAnchoredPosition;
    float m_ElapsedShowTime;

    Queue<string> m_AchievementQueue = new Queue<string>();

	void Awake() {
        m_RectTransform = GetComponent<RectTransform>();

        m_OriginalAnchoredPosition = m_RectTransform.anchoredPosition;
        // Hidden spot is one panel width to the left of the placed position: a panel at x=0 with
        // width 400 hides at x=-400.
        m_HideAnchoredPosition = new Vector2(m_OriginalAnchoredPosition.x - m_RectTransform.sizeDelta.x, m_OriginalAnchoredPosition.y);
	}

	/// <summary>
	/// Drops queued names and ends any banner in progress, leaving the panel inactive and Idle.
	/// </summary>
	public void Reset() {
        m_AchievementQueue.Clear();

        m_CurrentState = AlarmAnimtionState.Idle;
        m_ElapsedShowTime = 0f;
        gameObject.SetActive(false);
    }

    public void ShowAlarm(string achievementId) {
        gameObject.SetActive(true);

        // The name is looked up now, not when the queued banner is shown.
        if (m_CurrentState != AlarmAnimtionState.Idle) {
            m_AchievementQueue.Enqueue(AchievementManager.Instance.GetName(achievementId));
            return;
        }
        
        StartShow(AchievementManager.Instance.GetName(achievementId));
    }

    void StartShow(string achievementName) {
        achievementTitleText.text = achievementName;

        // Every show starts from the hidden spot, including one started straight after a close.
        m_RectTransform.anchoredPosition = m_HideAnchoredPosition;
        m_MovingAnchoredPosition = m_RectTransform.anchoredPosition;
		m_CurrentState = AlarmAnimtionState.Opening;
    }

	void Update() {
        if (m_CurrentState == AlarmAnimtionState.Opening) {
            // Snaps to the exact target once within animationThreshold, because the easing below
            // only ever closes a fraction of the gap.
            if (Mathf.Abs(m_MovingAnchoredPosition.x - m_OriginalAnchoredPosition.x) < this.animationThreshold) {
                m_RectTransform.anchoredPosition = m_OriginalAnchoredPosition;
                m_ElapsedShowTime = 0f;
                m_CurrentState = AlarmAnimtionState.Open;
            }
            else {
                // Moves by a share of the remaining gap: gap 400, speed 0.1, frame 0.016 s gives
                // 400*0.1*0.016 = 0.64 units this frame.
                m_MovingAnchoredPosition.x -= (m_MovingAnchoredPosition.x - m_OriginalAnchoredPosition.x) * this.animationSpeed * Time.unscaledDeltaTime;
                m_RectTransform.anchoredPosition = m_MovingAnchoredPosition;
            }
        }
        else if (m_CurrentState == AlarmAnimtionState.Closeing) {
            if (Mathf.Abs(m_MovingAnchoredPosition.x - m_HideAnchoredPosition.x) < this.animationThreshold) {
                m_RectTransform.anchoredPosition = m_HideAnchoredPosition;
				// A queued name reopens the banner without passing through Idle, so the panel
				// stays active.
				if (m_AchievementQueue.Count > 0) {
					StartShow(m_AchievementQueue.Dequeue());
				}
				else {
		            m_CurrentState = AlarmAnimtionState.Idle;
	                gameObject.SetActive(false);
	            }
            }
            else {
                m_MovingAnchoredPosition.x -= (m_MovingAnchoredPosition.x - m_HideAnchoredPosition.x) * this.animationSpeed * Time.unscaledDeltaTime;
                m_RectTransform.anchoredPosition = m_MovingAnchoredPosition;
            }
        }
        else if (m_CurrentState == AlarmAnimtionState.Open) {
            m_ElapsedShowTime += Time.unscaledDeltaTime;
            if (m_ElapsedShowTime > this.alarmShowTime) {
                m_CurrentState = AlarmAnimtionState.Closeing;
            }
        }
    }
}
