/*
 * Swaps the attached SpriteRenderer between two sprites assigned in the inspector, one for the
 * damaged state and one for the normal state.
 */
using UnityEngine;

public class DamagedSpriteChanger : MonoBehaviour, IDamagedSpriteChanger
{
	public Sprite originalSprite;

	public Sprite damagedSprite;

	private SpriteRenderer m_SpriteRenderer;

	/// <summary>
	/// Fetches the renderer on first use and caches it, so either setter works on its first call.
	/// </summary>
	private void GetSpriteRenderer()
	{
		if (this.m_SpriteRenderer == null)
		{
			this.m_SpriteRenderer = base.GetComponent<SpriteRenderer>();
		}
	}

	public void SetDamagedImage()
	{
		this.GetSpriteRenderer();
		this.m_SpriteRenderer.sprite = this.damagedSprite;
	}

	public void SetOriginalImage()
	{
		this.GetSpriteRenderer();
		this.m_SpriteRenderer.sprite = this.originalSprite;
	}
}
