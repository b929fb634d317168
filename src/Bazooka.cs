/*
 * Handles a single rocket that speeds up after launch. On its first trigger contact with a
 * BaseObject, it deals a direct hit and then a chain of circle explosions around the impact point.
 * Init arms it, Update moves it, and OnTriggerEnter2D chooses between recycling and exploding.
 * StartExplosion runs the blast sequence as a coroutine, and OnDisable then clears the flags and
 * hands the object back through OnDeactive. While m_IsFire or m_IsExplosion is set, Init refuses
 * to re-arm the object.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Bazooka : SecondaryWeaponObject
{
    public float explosionRadius = 2f;
    public int explosionCount = 7;
    public float explosionInterval = 0.1f;
    public float accelation = 0.1f;
    public float pullBackForce = -0.5f;
    /// <summary>
    /// The current speed term. It starts at pullBackForce and grows by accelation each second.
    /// </summary>
    float m_AccForFrame;
    Vector3 m_Velocity;
    bool m_IsFire = false;
    bool m_IsExplosion = false;
    int m_Damage;
    public GameObject projectile;

    public void Init(int damage, string weaponId)
    {
        // An in-flight or exploding rocket ignores a new Init, so a pooled object is not re-armed
        // mid-sequence.
        if (m_IsFire || m_IsExplosion)
        {
            return;
        }
        Init(weaponId);
        // Stops any explosion coroutine left over from an earlier use before the object is armed
        // again.
        StopAllCoroutines();
        m_IsFire = true;
        m_IsExplosion = false;
        m_Damage = damage;
        projectile.gameObject.SetActive(true);
        m_Velocity = Vector3.zero;
        m_AccForFrame = pullBackForce;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_IsFire)
        {
            return;
        }

        if (other.isActiveAndEnabled)
        {
            if(other.CompareTag("ProjectileBoundary"))
            {
                // The boundary tag recycles the rocket without a hit, a bomb id or a camera shake.
                OnDisable();
                return;
            }
            m_IsFire = false;
            m_IsExplosion = true;
            SceneSingleton<CameraManager>.Instance.Shake(1.5f, 1.5f, 0.017f, true);
            // One fresh shared id is taken here, and the direct hit and every follow-up explosion
            // carry it.
            WeaponManager.secondaryBombId++;
            BaseObject baseObject = other.GetComponentInParent<BaseObject>();
            // A collider without a BaseObject uses up the rocket (m_IsFire is now false) but
            // starts no explosion; the rocket is recycled at once.
            if (baseObject == null)
            {
                OnDisable();
                return;
            }
            baseObject.OnHit(new HitInfo(m_Damage, transform.position, Vector3.up, 5f, WeaponManager.secondaryBombId, m_WeaponId));
            projectile.gameObject.SetActive(false);
            StartCoroutine(StartExplosion(WeaponManager.secondaryBombId));
        }
    }

    IEnumerator StartExplosion(int bombId)
    {
        PlayExplosionSound();
        // The impact point is captured once as the centre for every follow-up blast.
        Vector2 parentPositon = transform.position;
        SceneSingleton<ExplosionManager>.Instance.StartBigCircleExplosion(parentPositon, m_Damage, bombId, m_WeaponId);
        // The big explosion comes first, then after 0.5 s come explosionCount smaller ones spaced
        // explosionInterval apart; the defaults give 7 blasts over 0.7 s.
        yield return new WaitForSeconds(0.5f);
        Vector2 position = new Vector2();
        for (int i = 0; i < explosionCount; i++)
        {
            // The angle lies in [0, π) and the distance lies in [0, explosionRadius], so blasts
            // land in the upper half-disc. For example, values of 0.5 and 0.5 give π/2 and 1, an
            // offset of (0, 1).
            float radian = Random.value * 3.1415927f;
            float distance = Random.value * explosionRadius;
            position.x = Mathf.Cos(radian) * distance;
            position.y = Mathf.Sin(radian) * distance;
            SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(position + parentPositon, m_Damage, bombId, m_WeaponId);
            yield return new WaitForSeconds(explosionInterval);
        }
        OnDisable();
    }

    void Update()
    {
        if (!m_IsFire)
        {
            return;
        }

        m_AccForFrame += accelation * Time.deltaTime;
        // Speed times deltaTime gives this frame's step. With the inspector defaults the speed
        // starts at -0.5 and rises by 0.1 per second, so the rocket moves down until about five
        // seconds have passed.
        m_Velocity.y = m_AccForFrame * Time.deltaTime;
        transform.Translate(m_Velocity);
        // A rocket that flies above y = 50 without touching anything is recycled.
        if (transform.position.y > 50f)
        {
            OnDisable();
        }
    }

    /// <summary>
    /// Besides Unity's own disable callback, this runs as the shared reset for boundary hits,
    /// misses, hits on objects without a BaseObject and the end of the explosion.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        m_IsFire = false;
        m_IsExplosion = false;
        OnDeactive();
    }
}
