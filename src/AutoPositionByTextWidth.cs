/*
 * Shifts this RectTransform horizontally as its text gets wider or narrower than a baseline width.
 * The baseline is measured once in Awake or set by hand. Each enable or ResetPosition call waits
 * until the end of the frame before moving.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class AutoPositionByTextWidth : MonoBehaviour 
{
	public Text targetText;
	public float manualTargetTextWidth;
	public float moveRate = 0.5f;
	public bool getTextWithAuto = true;

    private Vector2 m_OriginalPosition;
    private RectTransform m_RectTransform;
    private float m_OriginalTextWidth;

	[ContextMenu("Awake")]
	void Awake () 
	{
		if(targetText == null)
		{
			targetText = gameObject.GetComponentInChildren<Text>();	
		}

		m_RectTransform = gameObject.GetComponent<RectTransform>();
        m_OriginalPosition = m_RectTransform.anchoredPosition;

        if (getTextWithAuto)
		{
			m_OriginalTextWidth = targetText.preferredWidth;
		}
		else
		{
			m_OriginalTextWidth = manualTargetTextWidth;
		}
	}
	
	void OnEnable () 
	{
		ResetPosition();
	}

	[ContextMenu("ResetPosition")]
	public void ResetPosition()
	{
		StartCoroutine(ResetPositionDelay());
	}
	
	private IEnumerator ResetPositionDelay()
	{
		yield return new WaitForEndOfFrame();
		ResetPositionNow();
	}

	public void ResetPositionNow()
	{
		// Example: a baseline of 100, a current width of 140 and a rate of 0.5 move x by -20 from
		// the original position.
		m_RectTransform.anchoredPosition = new Vector2(m_OriginalPosition.x + ((m_OriginalTextWidth - targetText.preferredWidth) * moveRate), m_OriginalPosition.y);
	}
}
