/*
 * Keeps a UI element inside a display area each frame. It restores the element's authored
 * position, then shifts it back by however far its edges cross the area's edges.
 */
using UnityEngine;

public class InnerPositionCinematicScreen : MonoBehaviour
{
    public RectTransform displayAreaRectTransform;

    private RectTransform m_RectTransform;

    private RectTransform m_ParentRectTransform;

	private Vector2 m_OriginalPosition = Vector2.zero;

	private void Awake()
	{
		m_RectTransform = base.GetComponent<RectTransform>();
		m_ParentRectTransform = base.transform.parent.GetComponent<RectTransform>();
		m_OriginalPosition = m_RectTransform.anchoredPosition;
	}

	private void LateUpdate()
	{
		// Starting each frame from the authored position keeps the previous frame's correction
		// from adding up.
		m_RectTransform.anchoredPosition = m_OriginalPosition;
		float offsetX = 0f;
		float offsetY = 0f;
		Vector2 minCorner = m_ParentRectTransform.anchoredPosition + m_RectTransform.offsetMin;
		Vector2 maxCorner = m_ParentRectTransform.anchoredPosition + m_RectTransform.offsetMax;
		// Left and bottom overflow take precedence over right and top when both occur. Example: a
		// left edge at -50 with the area's left edge at 0 shifts the element right by 50.
		if (minCorner.x < displayAreaRectTransform.offsetMin.x)
		{
			offsetX = displayAreaRectTransform.offsetMin.x - minCorner.x;
		}
		else if (displayAreaRectTransform.offsetMax.x < maxCorner.x)
		{
			offsetX = displayAreaRectTransform.offsetMax.x - maxCorner.x;
		}
		if (minCorner.y < displayAreaRectTransform.offsetMin.y)
		{
			offsetY = displayAreaRectTransform.offsetMin.y - minCorner.y;
		}
		else if (displayAreaRectTransform.offsetMax.y < maxCorner.y)
		{
			offsetY = displayAreaRectTransform.offsetMax.y - maxCorner.y;
		}
		m_RectTransform.anchoredPosition += new Vector2(offsetX, offsetY);
	}
}
