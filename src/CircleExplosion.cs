/*
 * A trail explosion that damages BaseObjects entering its trigger. Init must run on each reuse: it
 * sets the scale, the damage and the ids, and it re-arms triggering.
 */
using UnityEngine;

public class CircleExplosion : TrailExplosion
{
    public bool damageOnlyOneTime;

    int m_Damage;
    int m_BombId;
    string m_WeaponId;
    /// <summary>
    /// When damageOnlyOneTime is set, the first BaseObject hit clears this flag, and later
    /// colliders are ignored until the next Init.
    /// </summary>
    bool m_CanTrigger = true;

    public void Init(int damage, int bombId, string weaponId, float scale)
    {
        Init(scale);
        m_Damage = damage;
        m_BombId = bombId;
        m_WeaponId = weaponId;
        m_CanTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_CanTrigger)
            return;

        if (other.isActiveAndEnabled)
        {
            BaseObject baseObject = other.GetComponentInParent<BaseObject>();

            if (baseObject != null)
            {
                baseObject.OnHit(new HitInfo(m_Damage, transform.position, Vector3.zero, 2f, m_BombId, m_WeaponId));

                // The flag is cleared only after a real BaseObject was hit, so colliders without
                // one don't use up the single hit.
                if (damageOnlyOneTime)
                    m_CanTrigger = false;
            }
        }
    }
}
