/*
 * Moves the image from its first-recorded local position by the gap between its sprite's rect
 * centre and its pivot, scaled by local scale, then sets native size. Init can run again after the
 * sprite changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AtlasPivotToPositionOnce : MonoBehaviour 
{
	Image m_Image;
	
	Vector3 m_OriginalLocalPosition;

	void Start()
	{
		Init();
	}
	
	public void Init()
	{
		if(m_Image == null)
		{
			m_Image = GetComponent<Image>();
			m_OriginalLocalPosition = transform.localPosition;
		}
		Vector2 newPos = m_OriginalLocalPosition;
		
		// Example: a 100-wide sprite with pivot x 20 at scale 1 moves right by 30.
		float x = (-m_Image.sprite.pivot.x + (m_Image.sprite.rect.size.x * 0.5f)) * transform.localScale.x;
		float y = (-m_Image.sprite.pivot.y + (m_Image.sprite.rect.size.y * 0.5f)) * transform.localScale.y;
		newPos += new Vector2(x, y);
		transform.localPosition = newPos;
		m_Image.SetNativeSize();
	}
}
