/*
 * Reports a tagged object that stays inside this trigger for a set time, with a set chance,
 * through a callback given to Init. Enter and exit set the in-trigger flag and Update counts stay
 * time only while canNotice is true. A repeating notice restarts the count after each report,
 * otherwise one report clears the flag until the object enters again.
 */
using UnityEngine;

public class NoticeTrigger : MonoBehaviour
{
	public delegate void OnNoticeEvent(GameObject targetObject);

	public string targetTagName;

	public bool isRepeatNotice;

	private OnNoticeEvent m_CallbackFunction;

	private bool m_IsInNoticeTrigger;

	private float m_StayTime;

	/// <summary>
	/// Seconds the target must stay before a notice, and the chance in 0 to 1 that a notice calls
	/// back; Init overwrites both.
	/// </summary>
	private float m_NoticeTime = 1f;

	private float m_NoticeRate = 1f;

	private GameObject m_TargetObject;

	public bool canNotice { get; set; }

	public bool isInTrigger
	{
		get
		{
			return m_IsInNoticeTrigger;
		}
	}

	public void Init(OnNoticeEvent newCallbackFunction, bool canNotice, float time, float rate)
	{
		m_CallbackFunction = newCallbackFunction;
		this.canNotice = canNotice;
		m_IsInNoticeTrigger = false;
		m_StayTime = 0f;
		m_NoticeTime = time;
		m_NoticeRate = rate;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag(targetTagName) && other.isActiveAndEnabled)
		{
			m_IsInNoticeTrigger = true;
			m_StayTime = 0f;
			// The last tagged object to enter becomes the callback argument; leaving does not
			// clear it.
			m_TargetObject = other.gameObject;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag(targetTagName) && other.isActiveAndEnabled)
		{
			m_IsInNoticeTrigger = false;
		}
	}

	public void OffNoticeAndResetStayTime()
	{
		canNotice = false;
		m_StayTime = 0f;
	}

	private void Update()
	{
		if (!canNotice)
		{
			// Resetting every frame while off means time spent inside before turning on again does
			// not count.
			m_StayTime = 0f;
		}
		else if (m_IsInNoticeTrigger)
		{
			m_StayTime += Time.deltaTime;
			if (m_StayTime >= m_NoticeTime)
			{
				// A failed roll still counts as a notice, so the timer resets or the flag clears
				// the same as after a callback.
				if (Random.value < m_NoticeRate && m_CallbackFunction != null)
				{
					m_CallbackFunction(m_TargetObject);
				}
				if (isRepeatNotice)
				{
					m_StayTime = 0f;
				}
				else
				{
					m_IsInNoticeTrigger = false;
				}
			}
		}
	}
}
