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

	/// <summary>
	/// Restores the original position first, then measures the rectangle within the parent and
	/// pushes it back inside the display area on each axis. Example: a left edge at -20 against a
	/// limit of 0 moves right by 20.
	/// </summary>
	private void LateUpdate()
	{
		m_RectTransform.anchoredPosition = m_OriginalPosition;
		float num = 0f;
		float num2 = 0f;
		Vector2 vector = m_ParentRectTransform.anchoredPosition + m_RectTransform.offsetMin;
		Vector2 vector2 = m_ParentRectTransform.anchoredPosition + m_RectTransform.offsetMax;
		if (vector.x < displayAreaRectTransform.offsetMin.x)
		{
			num = displayAreaRectTransform.offsetMin.x - vector.x;
		}
		else if (displayAreaRectTransform.offsetMax.x < vector2.x)
		{
			num = displayAreaRectTransform.offsetMax.x - vector2.x;
		}
		if (vector.y < displayAreaRectTransform.offsetMin.y)
		{
			num2 = displayAreaRectTransform.offsetMin.y - vector.y;
		}
		else if (displayAreaRectTransform.offsetMax.y < vector2.y)
		{
			num2 = displayAreaRectTransform.offsetMax.y - vector2.y;
		}
		m_RectTransform.anchoredPosition += new Vector2(num, num2);
	}
}
