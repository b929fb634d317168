/*
 * Holds the base pooled projectile. Init places and aims it, and each Update spins it and moves it
 * along its direction. When a life distance was given, Update also counts that distance down and
 * ends the projectile at zero after calling OnLifeDistanceDie. A trigger with the target tag sends
 * a hit to the nearest BaseObject above that collider, and one tagged ProjectileBoundary ends it.
 * Subclasses extend Init through PostInit, which runs last.
 */
using UnityEngine;

public class Projectile : BaseObject, ITriggerReceiver
{
    protected const float k_FlipRandomRate = 0.5f;
    public string targetTagName = "PlayerHit";
    public string skipTagName = "Player";

    public Transform bodyTransform;

    public delegate void LifeDistanceDieEvent(Projectile projectile);
    public LifeDistanceDieEvent OnLifeDistanceDie;
    protected float m_Speed;
    protected float m_RotationSpeed;
    protected Vector3 m_Direction;

    protected bool m_UseLifeDistance;
    protected float m_LifeDistance;
    protected bool m_IsLive;

    protected bool m_IsMoveRotateDirection;


    public bool isRandomFlipHorizontally;
    public bool isRandomFlipVertically;

    private Vector3 m_DefaultScale;

    protected override void Awake()
    {
        base.Awake();
        // The prefab scale is kept so SetDefauleScale can restore it on a pooled instance that was
        // rescaled.
        m_DefaultScale = transform.localScale;
    }


    public void SetDefauleScale()
    {
        transform.localScale = m_DefaultScale;
    }

    public virtual void Init(Vector3 position, float angle, float speed, float rotationSpeed, bool invincible, float lifeDistance = 0.0f, bool isLookDirectionAtStart = false, bool isMoveRotateDirection = false)
    {
        base.Init();
        transform.position = position;
        m_RotationSpeed = rotationSpeed;
        ResetValue(speed, angle);

        this.invincible = invincible;
        // Resetting the root rotation makes the stored direction start in world terms, because
        // Update translates in local space.
        transform.rotation = Quaternion.identity;

        if (bodyTransform != null)
        {

            if (isLookDirectionAtStart)
            {
                // Only the body turns, to the angle plus 90 degrees; the move direction is
                // unaffected.
                bodyTransform.rotation = Quaternion.AngleAxis(90 + angle, Vector3.forward);
            }
            else
            {
                bodyTransform.rotation = Quaternion.identity;
            }

            if (isRandomFlipHorizontally)
            {
                if (Random.value < k_FlipRandomRate)
                {
                    // A half turn about y mirrors the body; each flip has a 50% chance.
                    bodyTransform.Rotate(Vector3.up * 180);
                }
            }

            if (isRandomFlipVertically)
            {
                if (Random.value < k_FlipRandomRate)
                {
                    // A half turn about z turns the body upside down.
                    bodyTransform.Rotate(Vector3.forward * 180);
                }
            }
        }

        // Only a positive life distance starts the countdown; 0 or less leaves the projectile
        // alive until a boundary or another StartDie.
        m_UseLifeDistance = lifeDistance > 0 ? true : false;
        m_LifeDistance = lifeDistance;

        m_IsLive = true;

        m_IsMoveRotateDirection = isMoveRotateDirection;
        PostInit();
    }

    public virtual void PostInit()
    {
    }
    public void ResetValue(float speed)
    {
        m_Speed = speed;
    }

    public void ResetValue(float speed, float angle)
    {
        m_Speed = speed;
        m_Direction = Utils.AngleToDirection(angle);
    }

 

    public void AddRotationSpeed(float addValue)
    {
        m_RotationSpeed += addValue;
    }
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.isActiveAndEnabled)
        {
            // An empty tag name disables that check; after a target hit, control falls through to
            // the boundary test, so the hit alone does not end the projectile.
            if ((targetTagName != string.Empty && other.CompareTag(targetTagName)))
            {
                BaseObject target = other.GetComponentInParent<BaseObject>();
                if (target != null)
                {
                    target.OnHit(new HitInfo(1000, transform.position, m_Direction, m_Speed));
                }
            }
            else if (skipTagName != string.Empty && other.CompareTag(skipTagName))
            {
                // A collider with the skip tag returns here, so it is never tested as a boundary.
                return;
            }
        }

        // Inactive colliders reach this test too, since only the tag checks sit inside the active
        // check.
        if (other.CompareTag("ProjectileBoundary"))
        {
            StartDie();
            return;
        }
    }

    protected override void StartDie()
    {
        base.StartDie();
        m_IsLive = false;
        OnDeactive();
    }


    public void Stop()
    {
        // Stop freezes movement, spin and the life countdown without deactivating the object.
        m_IsLive = false;
    }

    protected virtual void Update()
    {
        if(!m_IsLive)
        {
            return;
        }
        if (m_RotationSpeed != 0)
        {
            if (m_IsMoveRotateDirection)
            {
                transform.Rotate(Vector3.forward, m_RotationSpeed * Time.deltaTime);
            }
            else if(bodyTransform != null)
            {

                bodyTransform.Rotate(Vector3.forward, m_RotationSpeed * Time.deltaTime);
            }
        }
        if (m_Speed != 0)
        {
            // Translate works in local space, so when m_IsMoveRotateDirection rotates the
            // transform, the path bends with it.
            transform.Translate(m_Direction * m_Speed * Time.deltaTime);
        }

        if (m_UseLifeDistance)
        {
            // The countdown subtracts distance moved, so speed 5 and life distance 10 end the
            // projectile after 2 seconds; at speed 0 it never ends by distance.
            m_LifeDistance -= m_Speed * Time.deltaTime;
            if (m_LifeDistance <= 0)
            {
                if (OnLifeDistanceDie != null)
                {
                    OnLifeDistanceDie(this);
                }
                StartDie();
            }
        }
    }
}
