using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupController : MonoBehaviour
{
	/// <summary>
	/// When true, each open waits for a short timer in Update instead of running inside the
	/// caller's frame.
	/// </summary>
	public bool usePopupDelay = true;

	private Queue<PopupInfo> m_Popup;
	private Image m_Image;
	private Animator m_Animator;
	/// <summary>
	/// True only while nothing is shown; AddPopup starts an open only in that state, and later
	/// entries wait for CheckNextPopup.
	/// </summary>
	private bool m_CanPopup;
	private bool m_IsInDelay;
	private float m_RemainDelayTime;

	void Awake ()
	{
		m_Popup = new Queue<PopupInfo> ();
		m_Image = GetComponent<Image> ();
		m_Animator = GetComponent<Animator> ();
	}

	public void Init ()
	{
		m_CanPopup = true;
		ClearAllPopup ();
	}

	public void ClearAllPopup ()
	{
		// A pending open means nothing is on screen; the gate it closed opens again. Clearing the
		// delay flag stops Update from opening an entry after the queue is emptied.
		if (m_IsInDelay)
			m_CanPopup = true;
		m_IsInDelay = false;
		StopTimerPopups ();
		if (m_Popup != null)
			m_Popup.Clear ();
	}

	public void StopTimerPopups ()
	{
		StopAllCoroutines ();
	}

	public int GetPopupCount ()
	{
		return m_Popup.Count;
	}

	public void AddPopup (PopupInfo popupInfo)
	{
		m_Popup.Enqueue (popupInfo);

		if (m_CanPopup)
			DelayOpenPopup ();
	}

	/// <summary>
	/// The popup joins the queue only after remainTime seconds; StopTimerPopups cancels it if it is
	/// still waiting.
	/// </summary>
	public void AddTimerPopup (PopupInfo popupInfo, float remainTime)
	{
		StartCoroutine (DisplayTimerPopup (popupInfo, remainTime));
	}

	IEnumerator DisplayTimerPopup (PopupInfo popupInfo, float remainTime)
	{
		yield return new WaitForSeconds (remainTime);

		AddPopup (popupInfo);
	}

	// 다음 팝업을 팝업하는 루틴에서는 이미 팝업을 실행할 수 없기 때문에(연속으로 실행됨) 1프레임 쉰다
	private void DelayOpenPopup ()
	{
		m_CanPopup = false;
		if (usePopupDelay) {
			// Counted with unscaled time, so the delay also ends while the game is paused with
			// timeScale set to 0.
			m_RemainDelayTime = 0.02f;
			m_IsInDelay = true;
		} else {
			OpenPopup ();
		}
	}

	void Update ()
	{
		if (m_IsInDelay) {
			m_RemainDelayTime -= Time.unscaledDeltaTime;

			// With the 0.02 second delay this usually takes two or more frames, depending on frame
			// time.
			if (m_RemainDelayTime < 0f) {
				m_IsInDelay = false;
				OpenPopup ();
			}
		}
	}

	private void OpenPopup ()
	{
		if (m_Popup.Count > 0) {
			if (!m_Animator.enabled) {
				m_Image.enabled = true;
				m_Animator.enabled = true;
			}

			// 열려있는 팝업이 없으면 팝업을 표시하고 있으면 큐에서 제거함
			PopupInfo popupInfo = m_Popup.Dequeue ();
			popupInfo.popup.gameObject.SetActive (true);
			popupInfo.popup.Init (popupInfo.confirmCallback, popupInfo.cancelCallback, popupInfo.paramArray);
			m_Animator.SetTrigger (MetaData.k_Hash_Idle);
		}
		else {
			// With an empty queue, this only resets the animator and opens the gate, so the next
			// AddPopup shows at once.
			m_Animator.SetTrigger (MetaData.k_Hash_Active);
			m_CanPopup = true;
		}
	}

	// 이 팝업을 끌 때 다음 팝업이 있는지 체크하여 팝업하는 루틴 호출
	public void CheckNextPopup ()
	{
		DelayOpenPopup ();
	}

	// 로딩할 때 CPU부하를 없애기 위해 Init에서 강제로 끈다
	public void DeactiveAnimator ()
	{
		m_Image.enabled = false;
		m_Animator.enabled = false;
	}
}
