/*
 * Fires single straight projectiles through the ProjectileController on the same object, playing
 * fireClip through the SoundManager for every shot. Init or SetValue stores the default launch
 * transform, speed and life distance. The StartFire overloads differ only in where the launch
 * point or projectile name comes from, and each returns the fired Projectile, which converts to
 * the nested handle below.
 */
using UnityEngine;
[RequireComponent(typeof(ProjectileController))]
public class LinearProjectiles : MonoBehaviour
{
    public GameObject nameObject;
    public AudioClip fireClip;

    public bool lookDirectionAtStart = true;

    private ProjectileController m_ProjectileController;

    private Transform m_AttackPosTransform;
    private bool m_Invincible;
    private float m_Speed;

    private float m_LifeDistance;

    private void Awake()
    {
        m_ProjectileController = GetComponent<ProjectileController>();
    }

    public void Reset()
    {
        m_ProjectileController.Init();
    }
    public void Init( Transform attackTransform, float newSpeed, float lifeDistance = 0, bool invincible = false)
    {
        // Init differs from SetValue only by also setting invincibility, which SetValue leaves as
        // it was.
        SetValue(attackTransform, newSpeed, lifeDistance);
        m_Invincible = invincible;
    }

    public void SetValue(Transform attackTransform, float newSpeed, float lifeDistance = 0)
    {
        m_AttackPosTransform = attackTransform;
        m_Speed = newSpeed;
        // A life distance of 0 means no death by distance, since Projectile.Init only starts the
        // countdown for values above 0.
        m_LifeDistance = lifeDistance;
    }


    /// <summary>
    /// This overload changes only the life distance, leaving the launch transform and speed as they
    /// were.
    /// </summary>
    public void SetValue(float lifeDistance)
    {
        m_LifeDistance = lifeDistance;
    }
    public void SetSpeed(float newSpeed)
    {
        m_Speed = newSpeed;
    }

    /// <summary>
    /// The stored transform's position is read at fire time, so a moving launch point is followed;
    /// the angle is in degrees as Projectile.Init uses it.
    /// </summary>
    public Projectile StartFire(float angle, float rotationSpeed = 0)
    {
        SoundManager.Instance.PlayEffect(fireClip);
        Projectile newProjectile = m_ProjectileController.StartProjectile(
            nameObject.name,
            m_AttackPosTransform.position,
            angle,
            m_Speed,
            rotationSpeed,
            m_Invincible,
            m_LifeDistance,
            this.lookDirectionAtStart);

        return newProjectile;
    }

    /// <summary>
    /// The given transform is used for this shot only; the stored launch transform is not replaced.
    /// </summary>
    public Projectile StartFire(Transform attackTransform, float angle, float rotationSpeed = 0)
    {
        SoundManager.Instance.PlayEffect(fireClip);
        Projectile newProjectile = m_ProjectileController.StartProjectile(
            nameObject.name,
            attackTransform.position,
            angle,
            m_Speed,
            rotationSpeed,
            m_Invincible,
            m_LifeDistance,
            this.lookDirectionAtStart);

        return newProjectile;

    }

    /// <summary>
    /// Launches from a fixed world position instead of a transform.
    /// </summary>
    public Projectile StartFire(Vector3 attackPosition, float angle, float rotationSpeed = 0)
    {
        SoundManager.Instance.PlayEffect(fireClip);
        Projectile newProjectile = m_ProjectileController.StartProjectile(
            nameObject.name,
            attackPosition,
            angle,
            m_Speed,
            rotationSpeed,
            m_Invincible,
            m_LifeDistance,
            this.lookDirectionAtStart);
        return newProjectile;

    }


    /// <summary>
    /// Fires a different pooled projectile by name, still using the stored speed, life distance and
    /// invincibility.
    /// </summary>
    public Projectile StartFire(string projectileName,Transform attackTransform, float angle, float rotationSpeed = 0)
    {
        SoundManager.Instance.PlayEffect(fireClip);
        Projectile newProjectile = m_ProjectileController.StartProjectile(
            projectileName,
            attackTransform.position,
            angle,
            m_Speed,
            rotationSpeed,
            m_Invincible,
            m_LifeDistance,
            this.lookDirectionAtStart);

        return newProjectile;
        
    }


    public void StopFire()
    {
    }

    /// <summary>
    /// A handle on one fired projectile, for callers that react to its end: a StartFire result
    /// converts to it. Setting OnLifeDistanceDie sets the projectile's own callback, which runs when
    /// the projectile has covered its life distance.
    /// </summary>
    public class LinearProjectilesController
    {
        private readonly Projectile m_Projectile;

        public LinearProjectilesController(Projectile projectile)
        {
            m_Projectile = projectile;
        }

        /// <summary>
        /// Reads and writes the projectile's own delegate field, so the handle keeps no callback of
        /// its own and all handles for one projectile share it.
        /// </summary>
        public Projectile.LifeDistanceDieEvent OnLifeDistanceDie
        {
            get { return m_Projectile.OnLifeDistanceDie; }
            set { m_Projectile.OnLifeDistanceDie = value; }
        }

        /// <summary>
        /// Each conversion builds a new handle around the same projectile.
        /// </summary>
        public static implicit operator LinearProjectilesController(Projectile projectile)
        {
            return new LinearProjectilesController(projectile);
        }
    }


}
