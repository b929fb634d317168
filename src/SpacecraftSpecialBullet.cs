/*
 * Drives an upward-moving bullet that can hit a target repeatedly. After its first accepted hit it
 * slows to a fraction of its speed for stayTime, then moves on at full speed. Hits are blocked for
 * attackInterval after each accepted hit. It deactivates on touching a "ProjectileBoundary"
 * collider or rising above the stage's map bounds.
 */
using UnityEngine;

public class SpacecraftSpecialBullet : SecondaryWeaponObject
{
    int m_Damage;
    float m_AttackInterval;
    Vector3 m_Speed = Vector3.zero;
    int m_BombId;

    bool m_IsHitted;
    bool m_IsStartHit;
    float m_StaySpeedRate;
    float m_StayTime;
    float m_AttackTimer;
    float m_StayTimer;

    public void Init(int damage, float attackInterval, float speed, float staySpeedRate, float stayTime, string weaponId)
    {
        Init(weaponId);
        this.m_Damage = damage;
        this.m_Speed.y = speed;
        this.m_StaySpeedRate = staySpeedRate;
        m_AttackInterval = attackInterval;
        m_AttackTimer = 0;
        m_StayTimer = 0;
        m_StayTime = stayTime;
        m_IsHitted = false;
        m_IsStartHit = false;
        // Takes the next value of the shared static counter so this bullet's hits carry a fresh
        // id.
        WeaponManager.primaryBombId += 1;
        this.m_BombId = WeaponManager.primaryBombId;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.isActiveAndEnabled)
        {
            if (other.CompareTag("ProjectileBoundary"))
            {
                OnDeactive();
            }
            else
            {
                // The boundary check comes before this guard, so a bullet waiting out its hit
                // interval still deactivates at the boundary.
                if (m_IsHitted) return;

                BaseObject baseObject = other.GetComponentInParent<BaseObject>();
                if (baseObject != null)
                {
                    var isAttacked = baseObject.OnHit(new HitInfo(m_Damage, transform.position, Vector3.up, m_Speed.y * 0.1f, m_BombId, m_WeaponId));
                    // Only hits the target accepts trigger the sound, the camera shake and the
                    // slowdown.
                    if(isAttacked)
                    {
                        PlayExplosionSound();
                        m_IsHitted = true;
                        m_IsStartHit = true;
                        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.15f, 0.017f);
                    }
                }
            }
        }
    }

    void Update()
    {
        if (transform.position.y > SceneSingleton<StageManager>.Instance.mapBounds.max.y)
        {
            OnDeactive();
        }

        // m_IsStartHit is never cleared after Init. Once the stay time passes, the bullet keeps
        // full speed for good. With speed 3 and rate 0.3 it moves at 0.9 units per second for 3 s.
        if (m_IsStartHit)
        {
            m_StayTimer += Time.deltaTime;
            if (m_StayTimer > m_StayTime)
            {
                transform.Translate(m_Speed * Time.deltaTime);
            }
            else
            {
                transform.Translate(m_Speed * Time.deltaTime * m_StaySpeedRate);
            }
        }
        else
        {
            transform.Translate(m_Speed * Time.deltaTime);
        }

        if (m_IsHitted)
        {
            m_AttackTimer += Time.deltaTime;
            // Reopens hits with a new id after the interval. Because this uses OnTriggerStay2D, a
            // target still overlapping can be hit again.
            if (m_AttackTimer > m_AttackInterval)
            {
                m_AttackTimer = 0;
                m_IsHitted = false;
                WeaponManager.primaryBombId += 1;
                this.m_BombId = WeaponManager.primaryBombId;
            }
        }
    }
}
