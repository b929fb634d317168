/*
 * Shows a 21-second countdown in real time and starts the win result when it runs out. Re-enabling
 * the object restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class FinishTimer : MonoBehaviour {

	public Text timerText;
	private float m_Timer;
	private bool m_IsTimerEnded;
	private const float k_MaxTime = 21f;
	private const float k_MaxDeltaTime = 0.5f;
	private StringBuilder m_StringBuilder;

	void Awake()
	{
		m_StringBuilder = new StringBuilder();
	}

	void OnEnable()
	{
		m_Timer = 0f;
		m_IsTimerEnded = false;
	}
	
	void Update ()
	{
		if (m_IsTimerEnded) return;

		if (m_Timer >= k_MaxTime)
		{
			OnStartGameResult();
		}
		else
		{
			// Each frame counts for at most 0.5 seconds, so one long frame cannot use up a large
			// part of the countdown.
			m_Timer += Mathf.Min(k_MaxDeltaTime, Time.unscaledDeltaTime);
		}

		SetTimerText();
	}

	private void SetTimerText()
	{
		// The cast truncates toward zero. After 0.016 s the display reads "0:20", and overshooting
		// past 21 still shows "0:00".
		int leftSeconds = (int)(k_MaxTime - m_Timer);

		m_StringBuilder.Length = 0;
		m_StringBuilder.Append("0:");
		m_StringBuilder.Append(leftSeconds.ToString("00"));

		timerText.text = m_StringBuilder.ToString();
	}

	public void OnStartGameResult()
	{
		// Set first, so Update never starts the win result a second time.
		m_IsTimerEnded = true;
		SceneSingleton<StageManager>.Instance.StartWinResult();
	}

}
