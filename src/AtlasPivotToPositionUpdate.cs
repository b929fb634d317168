/*
 * After each frame's updates, places the image at its Awake-time local position plus the sprite's
 * centre-minus-pivot offset, scaled by local scale, and resizes it to the sprite. Frames with no
 * sprite are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class AtlasPivotToPositionUpdate : MonoBehaviour 
{
	protected Image m_Image;
	
	public Vector3 m_OriginalLocalPosition;
	
	protected virtual void Awake()
	{
		m_Image = GetComponent<Image>();
		m_OriginalLocalPosition = transform.localPosition;
	}

	protected virtual void LateUpdate()
	{
		if(m_Image.sprite == null)
		{
			return;
		}
		Vector2 newPos = m_OriginalLocalPosition;
		newPos += new Vector2((-m_Image.sprite.pivot.x + (m_Image.sprite.rect.size.x * 0.5f)) * transform.localScale.x, (-m_Image.sprite.pivot.y + (m_Image.sprite.rect.size.y * 0.5f)) * transform.localScale.y);
		transform.localPosition = newPos;
		m_Image.SetNativeSize();
	}
}
