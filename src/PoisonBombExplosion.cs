/*
 * Damages any BaseObject that enters its trigger. When the hit is accepted, it also registers that
 * object as a poison target with the primary weapon controller.
 */
using UnityEngine;

public class PoisonBombExplosion : MonoBehaviour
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
                if (baseObject.OnHit(new HitInfo(m_Damage, transform.position, Vector3.zero, 2f, m_BombId, m_WeaponId)))
                {
                    // Targets are registered only when the current primary weapon controller is a
                    // PoisonBombController; otherwise the hit stays but no poison target is added.
                    var poisonWeaponController = SceneSingleton<WeaponManager>.Instance.primaryWeaponController as PoisonBombController;
                    if (poisonWeaponController == null)
                        return;
                    poisonWeaponController.AddPoisonTarget(baseObject);
                }
            }
        }
    }
}
