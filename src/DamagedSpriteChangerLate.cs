/*
 * Replaces the sprite after all other updates in the frame while damaged mode is on. LateUpdate
 * looks up the renderer's current sprite name in spriteNameArray and shows the spriteArray entry
 * at the same index. SetOriginalImage ends the mode.
 */
using UnityEngine;

public class DamagedSpriteChangerLate : MonoBehaviour, IDamagedSpriteChanger
{
	public string[] spriteNameArray;

	public Sprite[] spriteArray;

	private SpriteRenderer m_SpriteRenderer;

	private Sprite m_OriginalSprite;

	private Sprite m_LastSprite;

	private string m_CurrentSpriteName = string.Empty;

	private bool m_IsDamagedMode;

	private void GetSpriteRenderer()
	{
		if (this.m_SpriteRenderer == null)
		{
			this.m_SpriteRenderer = base.GetComponent<SpriteRenderer>();
			// The original sprite is captured only on the first lookup, so restoring always
			// returns to the sprite shown at that moment.
			this.m_OriginalSprite = this.m_SpriteRenderer.sprite;
		}
	}

	public void SetDamagedImage()
	{
		this.GetSpriteRenderer();
		// Clearing the remembered name forces the next LateUpdate to look the sprite up again.
		this.m_CurrentSpriteName = string.Empty;
		this.m_IsDamagedMode = true;
	}

	public void SetOriginalImage()
	{
		this.GetSpriteRenderer();
		this.m_SpriteRenderer.sprite = this.m_OriginalSprite;
		this.m_IsDamagedMode = false;
	}

	private void LateUpdate()
	{
		if (!this.m_IsDamagedMode)
		{
			return;
		}
		// A changed name triggers a new lookup. A name with no match keeps the sprite as it is,
		// and an unchanged name reapplies the cached choice.
		if (!this.m_SpriteRenderer.sprite.name.Equals(this.m_CurrentSpriteName))
		{
			this.m_CurrentSpriteName = this.m_SpriteRenderer.sprite.name;
			for (int i = 0; i < this.spriteNameArray.Length; i++)
			{
				if (this.spriteNameArray[i] == this.m_CurrentSpriteName)
				{
					this.m_LastSprite = this.spriteArray[i];
					this.m_SpriteRenderer.sprite = this.m_LastSprite;
					return;
				}
			}
			this.m_LastSprite = this.m_SpriteRenderer.sprite;
			return;
		}
		this.m_SpriteRenderer.sprite = this.m_LastSprite;
	}
}
