/*
 * Each LateUpdate swaps this renderer's sprite for a same-named sprite from an atlas loaded with
 * Load. A reskinned copy therefore follows whatever sprite the target renderer, or this renderer
 * itself, is showing. Nothing changes until Load has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteLateUpdater : MonoBehaviour
{
    public SpriteRenderer targetSpriteRenderer;

    private SpriteRenderer m_SpriteRenderer;
    private string m_SpriteName;
    private string m_OriginalSpriteName;

    private Dictionary<string, Sprite> m_Sprites;

    private bool m_IsLoaded;

    void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        // The starting sprite's name is the fallback key, so the loaded atlas must contain it or
        // the fallback lookup throws.
        m_OriginalSpriteName = m_SpriteRenderer.sprite.name;
        m_Sprites = new Dictionary<string, Sprite>();
    }

    public void Load(string atlasSpritePath)
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>(atlasSpritePath);
        for (int i = 0; i < sprites.Length; ++i)
        {
            // Sprites with a name that is already present overwrite the earlier entry rather than
            // failing, including across several Load calls.
            m_Sprites[sprites[i].name] = sprites[i];
        }

        m_IsLoaded = true;
    }

    public Sprite GetSprite(string spriteName)
    {
        if (!m_Sprites.ContainsKey(spriteName))
        {
            return null;
        }

        return m_Sprites[spriteName];
    }

    void LateUpdate()
    {
        if (!m_IsLoaded)
        {
            return;
        }

        if (targetSpriteRenderer != null)
        {
            // The target's visibility is mirrored along with its sprite name.
            m_SpriteName = targetSpriteRenderer.sprite.name;
            m_SpriteRenderer.enabled = targetSpriteRenderer.enabled;
        }
        else
        {
            m_SpriteName = m_SpriteRenderer.sprite.name;
        }

        if (m_Sprites.ContainsKey(m_SpriteName))
        {
            m_SpriteRenderer.sprite = m_Sprites[m_SpriteName];
        }
        else
        {
            m_SpriteRenderer.sprite = m_Sprites[m_OriginalSpriteName];
        }
    }
}
