/*
 * Slides a row of child tab panels sideways so the chosen child moves into the current one's
 * place. GotoTab activates the target child, blocks input on the old one and sets a target
 * position. Update eases toward that position and then calls FinishMove, which hides the old child
 * and switches the index. A static flag shared by all instances marks that some scroller is
 * moving.
 */
using UnityEngine;

public class HorizontalScroller : MonoBehaviour
{		
	const float k_SmoothTime = 0.05f;
	const float k_FinishVelocityThreshold = 5f;

	public AudioClip tapChangeClip;
	public NewMarkViewer[] newMarkViewerArray;

	RectTransform m_RectTransform;
	Vector3 m_OriginalPosition;

	int m_CurrentTabIndex;
	int m_TargetTabIndex;

	Vector3 m_TargetPosition;		
	Vector3 m_Velocity = Vector3.zero;
	bool m_IsMoving;

	/// <summary>
	/// Static, so shared by every scroller: while one moves, GotoTab(int) on any other returns
	/// false until FinishMove or Reset of the moving one clears it.
	/// </summary>
	static bool m_IsInMoveAnyTap = false;

	public int currentTabIndex	{ get { return m_CurrentTabIndex; } }

	public void Awake()
	{
		m_IsMoving = false;
		m_RectTransform = GetComponent<RectTransform>();
		m_OriginalPosition = m_RectTransform.anchoredPosition3D;

	}

	void OnEnable()
	{
		Reset();
		RefreshNewMarks();
	}

	public void Reset()
	{
		m_CurrentTabIndex = 0;
		m_RectTransform.anchoredPosition3D = m_OriginalPosition;
		// The shared flag is cleared only if this scroller was the one moving, so resetting an
		// idle scroller does not unblock another's move.
		if (m_IsMoving)
		{
			m_IsMoving = false;
			m_IsInMoveAnyTap = false;
		}
		m_Velocity = Vector3.zero;

			
		ApplicationManager.Instance.CancelBackKeyEvent(GotoFirstTab);

		// Only child 0 stays active and takes raycasts; every other child is hidden and its
		// Deactive component, if any, is notified.
		for(int i=0; i<transform.childCount; i++)
		{
			if (i == m_CurrentTabIndex)
			{
				transform.GetChild(m_CurrentTabIndex).gameObject.SetActive(true);					
				transform.GetChild(m_CurrentTabIndex).GetComponent<CanvasGroup>().blocksRaycasts = true;
			}
			else
			{			
				transform.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = false;

				transform.GetChild(i).gameObject.SetActive(false);

				Deactive childDeactive = transform.GetChild(i).GetComponent<Deactive>();
				if (childDeactive != null)
				{
					childDeactive.OnChildDeactive();
				}
			}
		}
	}

	/// <summary>
	/// Returns false without changing anything while this scroller is moving, and also returns
	/// false when the target equals the current tab, after still resetting a nested scroller and
	/// refreshing marks.
	/// </summary>
	public bool GotoTab(int tabIndex, bool withChangeSound)
	{
		if (m_IsMoving)
			return false;

		bool isMoveTab = false;

		m_TargetTabIndex = tabIndex;
		// A nested scroller inside the tab being left is reset to its first tab before switching.
		HorizontalScroller childScroller = transform.GetChild(m_CurrentTabIndex).GetComponent<HorizontalScroller>();

		if (childScroller != null)
		{
			childScroller.Reset();
		}

		if (m_TargetTabIndex != m_CurrentTabIndex)
		{
			m_IsMoving = true;
			m_IsInMoveAnyTap = true;
			transform.GetChild(m_CurrentTabIndex).GetComponent<CanvasGroup>().blocksRaycasts = false;

			transform.GetChild(m_TargetTabIndex).gameObject.SetActive(true);					

			// Example: current child at x=0 and target at x=800 give difference -800, so the
			// container slides 800 units left and the target lands where the current tab was.
			float targetTabPositionX = transform.GetChild(m_TargetTabIndex).GetComponent<RectTransform>().anchoredPosition3D.x;
			float currTabPositionX = transform.GetChild(m_CurrentTabIndex).GetComponent<RectTransform>().anchoredPosition3D.x;
			float difference = currTabPositionX - targetTabPositionX;

			m_TargetPosition = m_RectTransform.anchoredPosition3D + Vector3.right * difference;
			isMoveTab = true;

			// 슬라이드 체인지 효과음
			if (withChangeSound)
			{
				SoundManager.Instance.PlayEffect(tapChangeClip);
			}
		}

		RefreshNewMarks();
	
		return isMoveTab;
	}

	public bool GotoTab(int tabIndex)
	{
		if (m_IsInMoveAnyTap)
			return false;
			
		return GotoTab(tabIndex, true);
	}

	void RefreshNewMarks()
	{
		if (newMarkViewerArray != null)
		{
			for(int i=0; i< newMarkViewerArray.Length; i++)
			{
				newMarkViewerArray[i].Refresh();
			}
		}
	}

	void FinishMove()
	{
		transform.GetChild(m_TargetTabIndex).GetComponent<CanvasGroup>().blocksRaycasts = true;
		transform.GetChild(m_CurrentTabIndex).gameObject.SetActive(false);

		// 새 글자 여부를 갱신해준다.
		NewMarkViewer[] newMarkArray = transform.GetChild(m_TargetTabIndex).GetComponentsInChildren<NewMarkViewer>();
		for(int i = 0; i < newMarkArray.Length; i++)
		{
			newMarkArray[i].Refresh();
		}

		m_CurrentTabIndex = m_TargetTabIndex;
		m_IsMoving = false;
		m_IsInMoveAnyTap = false;

		// Away from tab 0 the back key is routed to GotoFirstTab; back on tab 0 that handler is
		// removed.
		if (m_CurrentTabIndex == 0)
		{
			ApplicationManager.Instance.CancelBackKeyEvent(GotoFirstTab);
		}
		else
		{
			ApplicationManager.Instance.SetBackKeyEvent(GotoFirstTab);
		}
	}

	void GotoFirstTab()
	{
		GotoTab(0);
	}

	void Update()
	{
		if (!m_IsMoving)
			return;

		m_RectTransform.anchoredPosition3D = Vector3.SmoothDamp(m_RectTransform.anchoredPosition3D, m_TargetPosition, ref m_Velocity, k_SmoothTime);

		// The move finishes only when horizontal speed is at most 5 and the remaining x distance
		// is under 10 units.
		if (Mathf.Abs(m_Velocity.x) <= k_FinishVelocityThreshold)
		{
			if (Mathf.Abs(m_RectTransform.anchoredPosition3D.x - m_TargetPosition.x) < 10f)
			{
				FinishMove();	
			}
		}
	}
}
