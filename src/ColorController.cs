/*
 * Changes only the alpha of the SpriteRenderer on the same object and keeps its RGB; Init makes
 * the sprite fully transparent.
 */
using UnityEngine;

public class ColorController : MonoBehaviour
{
    private SpriteRenderer m_SpriteRenderer;

    private void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Init()
    {
        SetAlpha(0f);
    }

    public void SetAlpha(float value)
    {
        var color = m_SpriteRenderer.color;
        m_SpriteRenderer.color = new Color(color.r, color.g, color.b, value);
    }
}
