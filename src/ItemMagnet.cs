/*
 * Scales a circle trigger by the helmet magnet factor and passes each active Item it touches to
 * Obtain, with the parent transform and a fixed height.
 */
using UnityEngine;

public class ItemMagnet : MonoBehaviour {
    private const float k_ItemGainHeight = 0.3f;

    private float m_DefaultColliderRadius;

    void Awake()
    {
        // The radius is stored once, so repeated Init calls scale from the prefab value and do not
        // compound.
        m_DefaultColliderRadius = GetComponent<CircleCollider2D>().radius;
    }

    public void Init()
    {
        GetComponent<CircleCollider2D>().radius = m_DefaultColliderRadius * HelmetEffectManager.Instance.GetItemMagnetScale();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.isActiveAndEnabled)
        {
            Item item = other.GetComponent<Item>();
            item.Obtain(transform.parent, k_ItemGainHeight);
        }
    }
}
