/*
 * Moves a damaging trigger in a straight line for a set lifetime, hits any BaseObject it touches,
 * and leaves trail explosions behind it. Init turns the angle into a direction through
 * Utils.AngleToDirection and resets both timers. Update moves the trigger, ages it and spawns
 * trail effects, and StartExplosion is the hook that subclasses override.
 */
using UnityEngine;

public class MovingExplosion : MonoBehaviour
{
    private const float k_TrailExplosionTime = 0.1f;

    protected int m_Damage;
    protected float m_Speed;
    protected float m_LifeTime;
    protected Vector3 m_Direction;
    protected int m_BombId;
    protected string m_WeaponId;

    protected float m_LifeTimer;
    protected float m_TrailTimer;

    public void Init(float angle, float speed, float lifeTime, int damage, int bombId, string weaponId)
    {
        m_Damage = damage;
        m_WeaponId = weaponId;
        m_Speed = speed;
        m_LifeTime = lifeTime;
        m_BombId = bombId;
        m_Direction = (Vector3)Utils.AngleToDirection(angle);

        m_LifeTimer = 0f;
        // Because the timer starts at the interval, the first trail spawns on the second frame,
        // once the timer has passed 0.1.
        m_TrailTimer = k_TrailExplosionTime;
    }

    public void OnDeactive()
    {
        gameObject.SetActive(false);
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (other.isActiveAndEnabled)
        {
            var baseObject = other.GetComponentInParent<BaseObject>();
            if (baseObject != null)
            {
                baseObject.OnHit(new HitInfo(m_Damage, transform.position, m_Direction, m_Speed, m_BombId, m_WeaponId));
            }
        }
    }

    protected void Update()
    {
        transform.Translate(m_Direction * m_Speed * Time.deltaTime);

        // Deactivates on the first frame after the accumulated time exceeds lifeTime; the rest of
        // this Update still runs.
        if (m_LifeTime < m_LifeTimer)
        {
            OnDeactive();
        }
        else
        {
            m_LifeTimer += Time.deltaTime;
        }

        if (k_TrailExplosionTime < m_TrailTimer)
        {
            m_TrailTimer = 0f;
            StartExplosion();
        }
        else
        {
            m_TrailTimer += Time.deltaTime;
        }
    }

    protected virtual void StartExplosion()
    {
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(transform.position, 1f, 0);
    }
}
