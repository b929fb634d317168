/*
 * Drives one pooled flame particle. It travels in a jittered direction, damages the first
 * BaseObject it touches, and slows into its end animation after its lifetime runs out or when it
 * touches a boundary. Init resets the per-use state and starts a sorting-order countdown. It
 * sometimes also schedules a ground flame, requested from the IGroundFlameMaker found on the
 * object or its parents.
 */
using UnityEngine;

public class Flame : SecondaryWeaponObject, ITriggerReceiver
{
    public SpriteRenderer spriteRenderer;

    const float k_MinLifeTimeRate = 0.7f;
    const float k_DisappearSpeedRate = 0.2f;
    const float k_HalfAngleRange = 10f;
    const float k_GroundFlameRate = 0.2f;

    IGroundFlameMaker m_GroundFlameMaker;
    
    Animator m_Animator;
    int m_Damage;
    float m_Speed;
    float m_LifeTime;
    Vector3 m_Direction;

    int m_BombId;

    float m_LifeTimer;

    bool m_IsDisappear;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    void Start()
    {
        m_GroundFlameMaker = GetComponentInParent<IGroundFlameMaker>();
    }

    public void Init( float angle, float speed, float lifeTime, int damage, int bombId, string weaponId )
    {
        Init( weaponId );
        // Pooled reuse: clears timers scheduled during the previous life.
        CancelInvoke();

        m_Damage = damage;
        m_Speed = speed;
        // Lifetime is randomised between 70 and 100 percent of the given value, so 0.7 seconds
        // becomes 0.49 to 0.7.
        m_LifeTime = Random.Range( lifeTime * k_MinLifeTimeRate, lifeTime );
        m_BombId = bombId;
        m_IsDisappear = false;

        // Adds up to 10 degrees either way, so an angle of 90 becomes 80 to 100.
        angle += Random.Range( -k_HalfAngleRange, k_HalfAngleRange );
        m_Direction = Utils.AngleToDirection( angle );
        m_LifeTimer = 0f;

        spriteRenderer.sortingOrder = 0;
        // Sorting order drops by one every 0.1 seconds, so older flames draw behind newer ones.
        InvokeRepeating( "DecreaseSortingOrder", 0.1f, 0.1f );

        // About one flame in five schedules a ground flame at a random moment within its lifetime.
        if ( Random.value < k_GroundFlameRate )
        {
            Invoke( "StartGroundFlame", Random.Range( 0f, m_LifeTime ) );
        }
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void DecreaseSortingOrder()
    {
        spriteRenderer.sortingOrder--;
    }

    void Disappear()
    {
        // This guard makes the end trigger fire only once per life, even if a lifetime expiry and
        // a hit both occur.
        if ( m_IsDisappear )
        {
            return;
        }

        m_IsDisappear = true;

        m_Animator.SetTrigger( MetaData.k_Hash_End );
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if ( other.isActiveAndEnabled )
        {
            if ( other.CompareTag( "ProjectileBoundary" ) )
            {
                Disappear();
            }
            else
            {
                BaseObject baseObject = other.GetComponentInParent<BaseObject>();
                if ( baseObject != null )
                {
                    // isContinuous skips the hit effects because a shared bomb id makes a run of
                    // flames count as a single hit source.
                    var isCrit = baseObject.OnHit( new HitInfo( m_Damage, transform.position, m_Direction, m_Speed, m_BombId, m_WeaponId, isContinuous:true ) );
                    if ( isCrit )
                    {
                        PlayExplosionSound();
                    }
                    Disappear();
                }
            }
        }
    }

    void Update()
    {
        float speedRate = 1f;
        if ( m_IsDisappear )
        {
            // After Disappear, the flame keeps drifting at 20 percent of its speed rather than
            // stopping.
            speedRate = k_DisappearSpeedRate;
        }
        else if ( m_LifeTime < m_LifeTimer )
        {
            Disappear();
        }

        transform.Translate( m_Direction * m_Speed * speedRate * Time.deltaTime );
        m_LifeTimer += Time.deltaTime;
    }

    void StartGroundFlame()
    {
        m_GroundFlameMaker.StartGroundFlame( transform.position );
    }
}
