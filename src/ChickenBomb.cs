/*
 * Runs a walking bomb that moves in a fixed direction with a looping move sound until it uses up
 * its travel distance or touches an active object. A normal end makes four moving explosions at 0,
 * 90, 180 and 270 degrees, then deactivates. Touching a ProjectileBoundary only deactivates. On
 * deactivation it hands WeaponManager the remaining part of its minimum cooldown as the delay
 * before a bomb charge comes back.
 */
using UnityEngine;

public class ChickenBomb : PrimaryWeaponObject
{
    protected Animator m_Animator;
    protected float m_LifeDistance;
    protected bool m_IsFire;
    protected Vector3 m_Direction;
    protected float m_MinCoolTime;
    protected float m_Speed = 0.5f;
    protected float m_ExplosionMoveSpeed = 1.5f;
    protected float m_ExplosionLifeTime = 1f;

    public AudioClip moveClip;

    protected override void Awake()
    {
        base.Awake();

        m_Animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Fields are set before Init(weaponId) so the helmet damage increase applies to the new
    /// damage. The animator receives the direction so the sprite faces its travel.
    /// </summary>
    public virtual void Init(Vector3 direction, int newDamage, float explosionMoveSpeed, float explosionLifeTime, float lifeDistance, float speed, string weaponId, float minCoolTime)
    {
        m_Damage = newDamage;
        m_ExplosionMoveSpeed = explosionMoveSpeed;
        m_ExplosionLifeTime = explosionLifeTime;
        m_Speed = speed;

        m_IsFire = true;

        m_Direction = direction;
        m_LifeDistance = lifeDistance;
        m_MinCoolTime = minCoolTime;

        if (m_Animator != null)
        {
            m_Animator.SetFloat(MetaData.k_Hash_MoveX, m_Direction.x);
            m_Animator.SetFloat(MetaData.k_Hash_MoveY, m_Direction.y);
        }

        SoundManager.Instance.PlayEffectLoop(moveClip);

        Init(weaponId);
    }

    protected virtual void Update()
    {
        // Counts down even when not firing. If minCoolTime is 1 and the bomb lives 0.4 s, 0.6 is
        // passed on deactivation; a bomb living past 1 s passes a negative value.
        m_MinCoolTime -= Time.deltaTime;

        if (m_IsFire == false)
            return;

        transform.Translate(m_Direction * m_Speed * Time.deltaTime);

        // Travel is measured by distance, not time: lifeDistance 0.6 at speed 0.5 ends after 1.2
        // s.
        m_LifeDistance -= m_Speed * Time.deltaTime;
        if (m_LifeDistance <= 0f)
        {
            StartDie();
        }
    }

    /// <summary>
    /// Explodes first, then deactivates.
    /// </summary>
    protected override void StartDie()
    {
        base.StartDie();

        SoundManager.Instance.StopEffectLoop();

        StartExplosion();
        OnDeactive();
    }

    /// <summary>
    /// Does not call base.OnDeactive, so the base's zero-delay count increase is replaced by the
    /// m_MinCoolTime delay below.
    /// </summary>
    public override void OnDeactive()
    {
        SceneSingleton<WeaponManager>.Instance.SetPlayerAndBombCollided(false);

        SoundManager.Instance.StopEffectLoop();

        m_IsFire = false;
        gameObject.SetActive(false);

        SceneSingleton<WeaponManager>.Instance.IncreaseBombRemainCount(m_MinCoolTime);
    }

    protected virtual void StartExplosion()
    {
        // The guard keeps a second StartDie from exploding twice.
        if (m_IsDead == true)
            return;

        m_IsDead = true;

        // All four explosions share the new id.
        WeaponManager.primaryBombId++;

        PlayExplosionSound();

        SceneSingleton<ExplosionManager>.Instance.StartMovingExplosion(transform.position, 0f, m_ExplosionMoveSpeed, m_ExplosionLifeTime, m_Damage, WeaponManager.primaryBombId, m_WeaponId);
        SceneSingleton<ExplosionManager>.Instance.StartMovingExplosion(transform.position, 90f, m_ExplosionMoveSpeed, m_ExplosionLifeTime, m_Damage, WeaponManager.primaryBombId, m_WeaponId);
        SceneSingleton<ExplosionManager>.Instance.StartMovingExplosion(transform.position, 180f, m_ExplosionMoveSpeed, m_ExplosionLifeTime, m_Damage, WeaponManager.primaryBombId, m_WeaponId);
        SceneSingleton<ExplosionManager>.Instance.StartMovingExplosion(transform.position, 270f, m_ExplosionMoveSpeed, m_ExplosionLifeTime, m_Damage, WeaponManager.primaryBombId, m_WeaponId);

        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.4f, 0.017f);
    }

    /// <summary>
    /// Ignored once firing stops, so a deactivated bomb cannot react again. Only an active
    /// BaseObject counts as a hit.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (m_IsFire == false)
            return;

        var hitObject = coll.transform.GetComponentInParent<BaseObject>();
        if (hitObject != null && hitObject.isActiveAndEnabled)
        {
            if (coll.gameObject.CompareTag("ProjectileBoundary"))
            {
                OnDeactive();
            }
            else
            {
                StartDie();
            }
        }
    }
}
