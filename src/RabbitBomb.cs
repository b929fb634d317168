/*
 * Primary bomb that travels in hops along a fixed direction and explodes when its jumps run out or
 * it bumps into an object. Translation happens only between OnMoveStart and OnMoveStop, and each
 * stop counts a jump. StartDie fires one circle explosion plus two moving side explosions, then
 * deactivates the object and reports the leftover cool time to WeaponManager.
 */
using UnityEngine;

public class RabbitBomb : PrimaryWeaponObject
{
    public AudioClip moveClip;

    float m_ExplosionScale;
    float m_SmallExplosionDistance;

    int m_MaxJumpCount;
    int m_JumpCount;

    Animator m_Animator;

    bool m_IsFire;
    float m_Speed = 0.5f;

    Vector3 m_Direction;

    float m_ExplosionMoveSpeed = 1.5f;
    float m_ExplosionLifeTime = 1f;

    bool m_IsMoving;

    float m_MinCoolTime;

    protected override void Awake()
    {
        base.Awake();
        m_Animator = GetComponent<Animator>();
    }

    public void OnMoveStart()
    {
        m_IsMoving = true;
    }

    public void OnMoveStop()
    {
        m_IsMoving = false;

        // Example: maxJumpCount 3 dies on the third stop, since the count is pre-incremented from
        // 0.
        if (++m_JumpCount >= m_MaxJumpCount)
        {
            StartDie();
        }
    }

    void Update()
    {
        // Counts down from Init even while not moving; OnDeactive passes what is left, e.g. 1 s
        // minus a 0.4 s flight gives 0.6.
        m_MinCoolTime -= Time.deltaTime; 

        if (!m_IsFire || !m_IsMoving)
        {
            return;
        }

        transform.Translate(m_Direction * m_Speed * Time.deltaTime);
    }

    public void Init(
        Vector3 direction,
        int newDamage,
        float explosionMoveSpeed,
        float explosionLifeTime,
        int maxJumpCount,
        float speed, string weaponId,
        float explosionScale,
        float smallExplosionDistance,
        float minCoolTime)
    {
        m_JumpCount = 0;

        m_Damage = newDamage;
        m_ExplosionMoveSpeed = explosionMoveSpeed;
        m_ExplosionLifeTime = explosionLifeTime;
        m_Speed = speed;
        m_IsFire = true;
        m_MaxJumpCount = maxJumpCount;
        m_ExplosionScale = explosionScale;
        m_SmallExplosionDistance = smallExplosionDistance;
        m_Direction = direction;
        m_MinCoolTime = minCoolTime;

        // Feeds the travel direction into the animator so the facing matches m_Direction.
        if (m_Animator != null)
        {
            m_Animator.SetFloat(MetaData.k_Hash_MoveX, direction.x);
            m_Animator.SetFloat(MetaData.k_Hash_MoveY, direction.y);
        }

        SoundManager.Instance.PlayEffectLoop(moveClip);

        Init(weaponId);
    }

    protected override void StartDie()
    {
        base.StartDie();

        SoundManager.Instance.StopEffectLoop();

        StartExplosion();

        OnDeactive();
    }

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
        // Guards against a second explosion in the same life.
        if (m_IsDead)
        {
            return;
        }

        m_IsDead = true;

        // All three explosions below share this one incremented id.
        WeaponManager.primaryBombId++;

        PlayExplosionSound();

        SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(transform.position, m_Damage, WeaponManager.primaryBombId, m_WeaponId, m_ExplosionScale);

        Vector3 smallExplosionOffset = Vector3.zero;
        // Side blasts start smallExplosionDistance left and right of the centre, e.g. 1.5 gives
        // x-1.5 and x+1.5.
        smallExplosionOffset.x = m_SmallExplosionDistance;

        SceneSingleton<ExplosionManager>.Instance.StartMovingExplosion(transform.position + smallExplosionOffset, 90f, m_ExplosionMoveSpeed, m_ExplosionLifeTime, m_Damage,
            WeaponManager.primaryBombId, m_WeaponId);

        SceneSingleton<ExplosionManager>.Instance.StartMovingExplosion(transform.position - smallExplosionOffset, 90f, m_ExplosionMoveSpeed, m_ExplosionLifeTime, m_Damage,
            WeaponManager.primaryBombId, m_WeaponId);

        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.4f, 0.017f, true);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (!m_IsFire)
        {
            return;
        }

        var baseObject = coll.transform.GetComponentInParent<BaseObject>();

        if (baseObject != null)
        {
            if (!baseObject.isActiveAndEnabled)
            {
                return;
            }

            // The boundary tag is only checked on colliders that have an active BaseObject in a
            // parent; hitting it removes the bomb without exploding.
            if (coll.gameObject.CompareTag("ProjectileBoundary"))
            {
                OnDeactive();
                return;
            }

            // Any other such object detonates the bomb.
            StartDie();
        }
    }
}
