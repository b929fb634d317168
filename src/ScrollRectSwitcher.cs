/*
 * Lets one ScrollRect handle both vertical scrolling of its content and a horizontal swipe that
 * switches tabs. At the start of each drag, the drag direction decides which axis the ScrollRect
 * drives and which content it moves. A horizontal drag that moves the horizontal target by
 * horizontalDragThreshold calls GotoTab on the HorizontalScroller. Every horizontal drag ends with
 * Update easing the target back to its start x. When horizontalRectTransform differs from the
 * ScrollRect's content, Awake adds a horizontal-only ScrollRect and switcher to it, which share
 * the threshold, index and scroller.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollRectSwitcher : UnityEngine.EventSystems.EventTrigger
{
    public HorizontalScroller horizontalScrollbar;

    public UnityEngine.UI.ScrollRect scrollRect;
    public RectTransform horizontalRectTransform;

    public float horizontalDragThreshold = 100;
    public int myIndex;

    public bool onlyHorizontal = false;

    private Vector2 m_DragDelta;
    private bool m_IsVerticalScrolling;
    private bool m_IsRepositioning;

    private float m_HorizontalOriginPosition;
    private bool m_IsStarted;

    private RectTransform m_OriginRectTransform;
    private Vector3 m_MovingPosition;

    /// <summary>
    /// A drag counts as vertical when its horizontal distance is less than twice its vertical
    /// distance. For example, 150 x with 100 y is vertical (150 &lt; 200), while 250 x with 100 y
    /// is horizontal.
    /// </summary>
    private float k_DragVerticalRate = 2;
    
	private void Awake()
    {
	    if(scrollRect == null)
	    {
	        scrollRect = GetComponent<UnityEngine.UI.ScrollRect>();
        }

        // The original content is remembered so each drag can swap scrollRect.content between it
        // and the horizontal target.
        m_OriginRectTransform = scrollRect.content;

	    if(horizontalRectTransform == null)
	    {
	        horizontalRectTransform = m_OriginRectTransform;
        }

        if(m_OriginRectTransform != horizontalRectTransform)
        {
            AddHorizontalScrollView();
        }
    }

    private void AddHorizontalScrollView()
    {
        // Skipped if the target already has a ScrollRect. The switcher added below runs its own
        // Awake, finds that ScrollRect with its own RectTransform as content, and so adds nothing
        // further.
        if (horizontalRectTransform.GetComponent<UnityEngine.UI.ScrollRect>() != null)
        {
            return;
        }

        UnityEngine.UI.ScrollRect horizontalScrollRect = horizontalRectTransform.gameObject.AddComponent<UnityEngine.UI.ScrollRect>();
        horizontalScrollRect.vertical = false;
        horizontalScrollRect.horizontal = true;
        horizontalScrollRect.content = horizontalScrollRect.gameObject.GetComponent<RectTransform>();

        ScrollRectSwitcher scrollRectSwitcher = horizontalScrollRect.gameObject.AddComponent<ScrollRectSwitcher>();
        scrollRectSwitcher.onlyHorizontal = true;
        scrollRectSwitcher.horizontalDragThreshold = this.horizontalDragThreshold;
        scrollRectSwitcher.myIndex = myIndex;
        scrollRectSwitcher.horizontalScrollbar = horizontalScrollbar;
    }
	
	private void Start ()
    {
	    // The rest x: OnDrag measures the threshold from it and Update eases back to it.
	    m_HorizontalOriginPosition = horizontalRectTransform.anchoredPosition.x;
        m_IsRepositioning = false;
	    m_MovingPosition = horizontalRectTransform.anchoredPosition;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // While the target is easing back, new drags are ignored until OnEnable clears the flag.
        if (m_IsRepositioning)
        {
            return;
        }

        m_IsStarted = true;

        // Here we determine if the user is intended to scroll vertically and cancel the current process
        // This is implemented to ignore the sudden diagonal drag
        m_DragDelta = eventData.pressPosition - eventData.position;
        m_IsVerticalScrolling = !(onlyHorizontal) && (Mathf.Abs(m_DragDelta.x) < Mathf.Abs(m_DragDelta.y) * k_DragVerticalRate);

        // The ScrollRect moves only along the chosen axis, and its content is switched to match
        // before its drag starts.
        scrollRect.vertical = m_IsVerticalScrolling;
        scrollRect.horizontal = !m_IsVerticalScrolling;

        if (m_IsVerticalScrolling)
        {
            scrollRect.content = m_OriginRectTransform;
        }
        else
        {
            m_IsRepositioning = false;
            scrollRect.content = horizontalRectTransform;
        }

        scrollRect.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (m_IsVerticalScrolling || m_IsRepositioning)
        {
            return;
        }

        // Once the target has moved horizontalDragThreshold from its start (for example 100 units
        // either way), the scroller goes to myIndex and the ScrollRect is disabled while the
        // target eases back.
        if (horizontalDragThreshold <= Mathf.Abs(horizontalRectTransform.anchoredPosition.x - m_HorizontalOriginPosition))
        {
            horizontalScrollbar.GotoTab(myIndex);
            m_IsRepositioning = true;
            scrollRect.enabled = false;
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (m_IsRepositioning)
        {
            return;
        }

        if (m_IsVerticalScrolling)
        {
            scrollRect.OnEndDrag(eventData);
            return;
        }

        // A horizontal drag that ends short of the threshold also eases back; scrollRect.OnEndDrag
        // is not forwarded on this path.
        m_IsRepositioning = true;
        scrollRect.enabled = false;
    }

    private void OnEnable()
    {
        // There is nothing to restore until a drag has begun.
        if (!m_IsStarted)
        {
            return;
        }

        // Snaps the target exactly to its start x and re-enables the ScrollRect. Update also calls
        // this when the easing finishes.
        m_IsRepositioning = false;
        m_MovingPosition.x = m_HorizontalOriginPosition;
        horizontalRectTransform.anchoredPosition = m_MovingPosition;
        scrollRect.enabled = true;
    }

    private void Update()
    {
        if (m_IsRepositioning == false)
        {
            return;
        }

        m_MovingPosition = horizontalRectTransform.anchoredPosition;
        // Each frame closes deltaTime*20 of the remaining gap. At 60 fps that is a third, so a
        // 90-unit gap shrinks by 30. A proportional step never reaches zero on its own, hence the
        // 1-unit cut-off below.
        m_MovingPosition.x += (m_HorizontalOriginPosition - m_MovingPosition.x) * Time.deltaTime * 20;
        horizontalRectTransform.anchoredPosition = m_MovingPosition;

        if (Mathf.Abs(m_MovingPosition.x - m_HorizontalOriginPosition) < 1)
        {
            OnEnable();
            return;
        }
    }
}
