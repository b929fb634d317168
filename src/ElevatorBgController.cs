/*
 * Scrolls an endless vertical background by moving this object up each frame and recycling pooled
 * tiles. A tile that rises past a fixed line above the start is hidden and reused below the lowest
 * tile. Tile kinds follow a repeating boolean pattern, false for the first prefab and true for the
 * second, with a separate boss pattern used when one is set. Start builds the first column of
 * maxShowCount tiles, which sets the top and bottom references that Update relies on.
 */
using UnityEngine;

public class ElevatorBgController : MonoBehaviour
{
    const float k_TopOffsetY = 20f;

    public GameObject type1Object;
    public GameObject type2Object;
    public float speed = 10;
    public int maxShowCount = 14;
    public bool[] patternArray;
    public bool[] bossAppearPatternArray;

    ObjectPool m_ObjectPool;
    float m_SpriteHeight;
    Transform m_TopChildTransform;
    Transform m_BottomChildTransform;
    Vector3 m_TopPosition;

    int m_CurrentPatternIndex;
    bool m_IsBossAppearPattern;

    void Awake()
    {
        m_ObjectPool = GetComponentInChildren<ObjectPool>();
    }

    void Start()
    {
        m_ObjectPool.AddEntry(type1Object, maxShowCount, true);
        m_ObjectPool.AddEntry(type2Object, maxShowCount, true);

        var renderer = m_ObjectPool.transform.GetChild(0).GetComponent<SpriteRenderer>();
        if (renderer == null)
            renderer = m_ObjectPool.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
        var temp = renderer.sprite.bounds.extents.y;
        // Extents are half the bounds, so tiles are spaced one and a half sprite heights apart;
        // e.g. extents of 2 give a step of 6.
        m_SpriteHeight = temp * 3;
        m_TopPosition = this.transform.position + Vector3.up * k_TopOffsetY;

        Init();

        for (int i = 0; i < maxShowCount; i++)
        {
            AddObjectToBottom();
        }
    }

    public void Init()
    {
        m_IsBossAppearPattern = false;
        m_CurrentPatternIndex = 0;
    }

    public void SetPattern(bool isBossAppear)
    {
        m_IsBossAppearPattern = isBossAppear;
        m_CurrentPatternIndex = 0;
    }

    /// <summary>
    /// Both pattern getters fall back to the normal pattern when the boss pattern is empty, so the
    /// index and the length always come from the same array.
    /// </summary>
    bool GetPattern()
    {
        if (m_IsBossAppearPattern && bossAppearPatternArray.Length > 0)
        {
            return bossAppearPatternArray[m_CurrentPatternIndex];
        }
        else
        {
            return patternArray[m_CurrentPatternIndex];
        }
    }

    int GetPatternLength()
    {
        if (m_IsBossAppearPattern && bossAppearPatternArray.Length > 0)
        {
            return bossAppearPatternArray.Length;
        }
        else
        {
            return patternArray.Length;
        }
    }

    void AddObjectToBottom()
    {
        var type = (GetPattern() == false) ? type1Object.name : type2Object.name;
        var objectForType = m_ObjectPool.GetObjectForType(type);

        // The index wraps after advancing, e.g. with a 4-entry pattern it goes 0, 1, 2, 3, 0.
        m_CurrentPatternIndex += 1;
        if (m_CurrentPatternIndex >= GetPatternLength())
        {
            m_CurrentPatternIndex = 0;
        }

        // The first tile placed anchors the column at the top line and becomes the top tile; each
        // later tile stacks one step below the current bottom.
        if (m_BottomChildTransform == null)
        {
            m_TopChildTransform = objectForType.transform;
            objectForType.transform.position = this.transform.position + Vector3.up * k_TopOffsetY;
        }
        else
        {
            objectForType.transform.position = m_BottomChildTransform.position + Vector3.down * m_SpriteHeight;
        }

        m_BottomChildTransform = objectForType.transform;
        m_BottomChildTransform.SetAsLastSibling();
    }

    void Update()
    {
        transform.Translate(0, speed * Time.deltaTime, 0);

        // Because the whole object moves upward, tiles only leave past the top line.
        if (m_TopChildTransform.position.y > m_TopPosition.y)
        {
            m_TopChildTransform.gameObject.SetActive(false);
            m_TopChildTransform.position = m_BottomChildTransform.position + Vector3.down * m_SpriteHeight;

            // After the old top tile is hidden, the first active child in sibling order becomes
            // the new top; this depends on new tiles being moved to the last sibling.
            for (int i = 0; i < m_ObjectPool.transform.childCount; i++)
            {
                if (m_ObjectPool.transform.GetChild(i).gameObject.activeSelf == true)
                {
                    m_TopChildTransform = m_ObjectPool.transform.GetChild(i);
                    break;
                }
            }

            AddObjectToBottom();
        }
    }
}
