/*
 * Applies one damage hit, with speed 2 and no direction, to each BaseObject whose collider enters
 * this trigger, using the bomb id and weapon id given to Init.
 */
using UnityEngine;

public class SimpleExplosion : MonoBehaviour
{
    protected int m_Damage;
    protected string m_WeaponId;

    private int m_BombId;
    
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
            var baseObject = other.GetComponentInParent<BaseObject>();
            if (baseObject != null)
            {
                baseObject.OnHit(new HitInfo(m_Damage, transform.position, Vector3.zero, 2f, m_BombId, m_WeaponId));
            }
        }
    }
}
