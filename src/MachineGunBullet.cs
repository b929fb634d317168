/*
 * Bullet that moves along its local up axis at a fixed speed, hits the first BaseObject it
 * touches, and deactivates on a hit, on a boundary collider, or once it rises above the stage's
 * top bound.
 */
using UnityEngine;

public class MachineGunBullet : SecondaryWeaponObject
{
    private int m_Damage;
    private Vector3 m_Speed = Vector3.zero;
    private int m_BombId;

    public void Init(int damage, float speed, int bombId, string weaponId)
    {
        Init(weaponId);
        m_Damage = damage;
        // Only y is set, so Translate moves the bullet along its own up axis.
        m_Speed.y = speed;
        m_BombId = bombId;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.isActiveAndEnabled)
        {
            if (other.CompareTag("ProjectileBoundary"))
            {
                OnDeactive();
            }
            else
            {
                // Colliders with no BaseObject in their parents are passed through and the bullet
                // stays active.
                var target = other.GetComponentInParent<BaseObject>();
                if (target != null)
                {
                    // The force argument is a tenth of the speed, for example 1.0 at speed 10; the
                    // explosion sound plays only when OnHit returns true.
                    bool isPlayEffect = target.OnHit(new HitInfo(m_Damage, transform.position, Vector3.up, m_Speed.y * 0.1f, m_BombId, m_WeaponId, true));
                    if (isPlayEffect)
                    {
                        PlayExplosionSound();
                    }

                    OnDeactive();
                }
            }
        }
    }

    private void Update()
    {
        if (transform.position.y > SceneSingleton<StageManager>.Instance.mapBounds.max.y)
        {
            OnDeactive();
        }

        transform.Translate(m_Speed * Time.deltaTime);
    }
}
