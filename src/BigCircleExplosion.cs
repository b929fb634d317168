/*
 * Applies area damage. Init stores the damage and the two ids. Every active collider that enters
 * the trigger then sends a HitInfo built from those values to the BaseObject on the collider or on
 * one of its parents.
 */
using UnityEngine;

public class BigCircleExplosion : MonoBehaviour
{
    int m_Damage;
    int m_BombId;
    string m_WeaponId;

    public void Init(int damage, int bombId, string weaponId)
    {
        m_Damage = damage;
        m_BombId = bombId;
        m_WeaponId = weaponId;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.isActiveAndEnabled)
        {
            BaseObject baseObject = other.GetComponentInParent<BaseObject>();

            if (baseObject != null)
                baseObject.OnHit(new HitInfo(m_Damage, other.transform.position, Vector3.zero, 3f, m_BombId, m_WeaponId));
        }
    }

    public void OnDeactive()
    {
        gameObject.SetActive(false);
    }
}
