/*
 * Runs after animation each frame and replaces the renderer's sprite with a variant whose name
 * adds a suffix taken from the group object's name. While the incoming sprite name stays the same,
 * it writes that variant back every frame. For example, in a group named "RotoersL2Group", sprite
 * "Arm_03" becomes the entry named "Arm_03L2".
 */
using UnityEngine;

public class LateAnimationSpriteChanger : MonoBehaviour
{
    public GameObject rotoersGroupObject;
    public SpriteRenderer spriteRenderer;

    public string[] spriteNameArray;
    public Sprite[] spriteArray;

    private Sprite m_OriginalSprite;
    private Sprite m_LastSprite;
    private string m_CurrentSpriteName = string.Empty;
    private string endfixString = string.Empty;
    private bool m_IsLive;


    void Awake()
    {
        // IndexOf must return above zero, so a group name that begins with the marker text does
        // not match.
        if (rotoersGroupObject.name.IndexOf("L1Group") > 0)
        {
            endfixString = string.Empty;
        }
        else if (rotoersGroupObject.name.IndexOf("L2Group") > 0)
        {
            endfixString = "L2";
        }
        else if (rotoersGroupObject.name.IndexOf("L3Group") > 0)
        {
            endfixString = "L3";
        }
        else
        {
            Debug.LogError("RotoersGroup Name Format Wrong");
        }

        // L1 groups and unmatched names leave the suffix empty, which switches LateUpdate off.
        m_IsLive = !string.IsNullOrEmpty(endfixString);
    }

    void LateUpdate()
    {
        if (!m_IsLive) return;

        // A new animator sprite name triggers a lookup for its suffixed version. If none is found,
        // the animator sprite stays and m_LastSprite holds it.
        if (spriteRenderer.sprite.name.Equals(m_CurrentSpriteName) == false)
        {
            m_CurrentSpriteName = spriteRenderer.sprite.name;
            m_LastSprite = spriteRenderer.sprite;

            string changingSpriteName = m_CurrentSpriteName + endfixString;

            // spriteArray is read at the same index as spriteNameArray, and the first matching
            // name wins.
            for (int i = 0; i < spriteNameArray.Length; i++)
            {
                if (spriteNameArray[i].Equals(changingSpriteName))
                {
                    m_LastSprite = spriteArray[i];
                    spriteRenderer.sprite = m_LastSprite;

                    return;
                }
            }
        }
        else
        {
            // The name is unchanged from the last frame, so the stored sprite is written back over
            // whatever set the renderer since then.
            spriteRenderer.sprite = m_LastSprite;
        }
    }
}
