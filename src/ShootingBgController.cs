/*
 * Moves this object vertically each frame by the stage's shooting map speed times speedRate, and
 * recycles pooled copies of one tile. Once the lowest tile drops below a bottom line, it is hidden
 * and reused above the top tile. New tiles go first among siblings, so a backward scan of the pool
 * finds the next lowest active tile.
 */
using UnityEngine;

public class ShootingBgController : MonoBehaviour
{
    const float k_BottomOffsetY = -15f;

    public GameObject type1Object;
    public float speedRate = 1;
    public int maxShowCount = 3;
    public float offsetY;

    ObjectPool m_ObjectPool;
    float m_SpriteHeight;
    Transform m_TopChildTransform;
    Transform m_BottomChildTransform;
    Vector3 m_BottomPosition;

    void Awake()
    {
        m_ObjectPool = GetComponentInChildren<ObjectPool>();
    }

    void Start()
    {
        m_ObjectPool.AddEntry(type1Object, maxShowCount, true);

        var renderer = m_ObjectPool.transform.GetChild(0).GetComponent<SpriteRenderer>();
        if (renderer == null)
            renderer = m_ObjectPool.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
        var temp = renderer.sprite.bounds.extents.y;
        // Extents are half the bounds, so tiles are spaced two sprite heights apart; e.g. extents
        // of 2 give a step of 8.
        m_SpriteHeight = temp * 4;
        // The bottom line sits 15 units below the start, shifted by offsetY; e.g. offsetY 5 puts
        // it 10 units below.
        m_BottomPosition = this.transform.position + Vector3.up * (k_BottomOffsetY + offsetY);

        for (int i = 0; i < maxShowCount; i++)
        {
            AddObjectToTop();
        }
    }

    void AddObjectToTop()
    {
        var objectForType = m_ObjectPool.GetObjectForType(type1Object.name);

        // The first tile placed sits on the bottom line and becomes the bottom tile; each later
        // tile stacks one step above the current top.
        if (m_TopChildTransform == null)
        {
            m_BottomChildTransform = objectForType.transform;
            objectForType.transform.position = m_BottomPosition;
        }
        else
        {
            objectForType.transform.position = m_TopChildTransform.position + Vector3.up * m_SpriteHeight;
        }

        m_TopChildTransform = objectForType.transform;
        m_TopChildTransform.SetAsFirstSibling();
    }

    void Update()
    {
        transform.Translate(0, SceneSingleton<StageManager>.Instance.shootingMapSpeed * speedRate * Time.deltaTime, 0);

        if (m_BottomChildTransform.position.y < m_BottomPosition.y)
        {
            m_BottomChildTransform.gameObject.SetActive(false);
            m_BottomChildTransform.position = m_TopChildTransform.position + Vector3.up * m_SpriteHeight;

            // The scan runs from the last child, which holds the oldest remaining tile, down to
            // the first, and stops at the first active one.
            for (int i = m_ObjectPool.transform.childCount - 1; i >= 0; i--)
            {
                if (m_ObjectPool.transform.GetChild(i).gameObject.activeSelf == true)
                {
                    m_BottomChildTransform = m_ObjectPool.transform.GetChild(i);
                    break;
                }
            }

            AddObjectToTop();
        }
    }
}
