/*
 * Swaps a sprite between two set images on request, also in edit mode. The SpriteRenderer is
 * fetched on first use rather than in Awake, so either call works before any setup has run.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShootingMapWaterWaveSpriteChanger : MonoBehaviour
{
	public Sprite originalSprite;

	public Sprite changedSprite;

	private SpriteRenderer m_SpriteRenderer;

	private void GetSpriteRenderer()
	{
		m_SpriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void SetChangedImage()
	{
		if (m_SpriteRenderer == null)
		{
			GetSpriteRenderer();
		}
		m_SpriteRenderer.sprite = changedSprite;
	}

	public void SetOriginalImage()
	{
		if (m_SpriteRenderer == null)
		{
			GetSpriteRenderer();
		}
		m_SpriteRenderer.sprite = originalSprite;
	}
}
