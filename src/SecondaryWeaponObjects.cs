/*
 * Base class for pooled secondary-weapon objects, plus AutoGrenade. The base stores the weapon id
 * and plays a random fire or explosion clip. AutoGrenade fakes a thrown arc: the root slides
 * forward under drag while its projectile child bounces in local height, and after the first
 * bounce a life timer runs. When that timer ends or the grenade touches a trigger, it hides the
 * child and a coroutine lays down a burst of circle explosions before the object deactivates.
 */
using UnityEngine;
using System.Collections;

public class SecondaryWeaponObject : MonoBehaviour
{
    public AudioClip[] fireClips;
    public AudioClip[] explosionClips;

    protected string m_WeaponId;

    protected void Init(string weaponId)
    {
        m_WeaponId = weaponId;

        // An empty clip array skips the sound rather than indexing into it.
        if (fireClips.Length == 0)
        {
            return;
        }

        SoundManager.Instance.PlayEffect2NoOverlap(fireClips[Random.Range(0, fireClips.Length)], 0.5f);
    }

    protected virtual void PlayExplosionSound()
    {
        if (explosionClips.Length == 0)
        {
            return;
        }

        SoundManager.Instance.PlayEffect2NoOverlap(explosionClips[Random.Range(0, explosionClips.Length)], 0.5f);
    }

    public void OnDeactive()
    {
        gameObject.SetActive(false);
    }
}

////////////////////////////////////////////////////////////////////
public class AutoGrenade : SecondaryWeaponObject
{
    public GameObject projectile;
    public float explosionRadius = 0.3f;
    public float explosionInterval = 0.1f;
    public int explosionCount = 4;
    public float speed = 8f;                     // Start speed
    public float heightSpeed = 1.1f;
    public float rotateSpeed = 720f;
    public float lifeTime = 0.5f;
    const float k_LinearDrag = 3f;
    const float k_AngularDrag = 0.6f;
    const float k_HeightBounciness = 0.4f;
    const float k_HeightMaxBounceCount = 4f;
    const float k_HeightGravity = 9.8f;
    const float k_StartHeight = 0.3f;

    int m_Damage;

    bool m_IsFire;
    bool m_IsExplosion;

    float m_Speed;
    float m_HeightSpeed;
    float m_RotateSpeed;
    float m_LifeTime;
    int m_HeightBoundCount;
    public bool useSmallExplosion;

    public void Init(int damage, string weaponId)
    {
        // Ignores re-initialisation while flying or exploding; OnDisable clears both flags so a
        // pooled instance can be reused.
        if (m_IsFire || m_IsExplosion)
        {
            return;
        }

        Init(weaponId);

        StopAllCoroutines();

        m_IsFire = true;
        m_IsExplosion = false;

        m_Damage = damage;

        m_LifeTime = lifeTime;
        m_HeightBoundCount = 0;
        m_HeightSpeed = heightSpeed;

        // Spin is random in direction and size, anywhere from -rotateSpeed to +rotateSpeed.
        m_RotateSpeed = rotateSpeed * Random.Range(-1f, 1f);

        m_Speed = speed;

        projectile.gameObject.SetActive(true);
        projectile.transform.rotation = Quaternion.Euler(Vector3.zero);
        projectile.transform.localPosition = Vector3.up * k_StartHeight;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_IsFire)
        {
            return;
        }

        if (other.isActiveAndEnabled)
        {
            // Touching a boundary removes the grenade without exploding; any other active trigger
            // sets it off.
            if (other.CompareTag("ProjectileBoundary"))
            {
                OnDisable();
                return;
            }

            HitToTarget();
        }
    }

    void HitToTarget()
    {
        m_IsFire = false;
        m_IsExplosion = true;

        if (useSmallExplosion)
        {
            SceneSingleton<CameraManager>.Instance.Shake(0.2f, k_StartHeight, 0.017f, true);
        }
        else
        {
            SceneSingleton<CameraManager>.Instance.Shake(k_StartHeight, k_HeightBounciness, 0.017f, true);
        }

        // The incremented id is shared by every explosion of this grenade's coroutine.
        WeaponManager.secondaryBombId++;

        projectile.gameObject.SetActive(false);

        StartCoroutine(StartExplosion(WeaponManager.secondaryBombId));
    }

    IEnumerator StartExplosion(int bombId)
    {
        PlayExplosionSound();
        Vector2 parentPositon = (Vector2)transform.position;

        if (useSmallExplosion)
        {
            SceneSingleton<ExplosionManager>.Instance.StartSmallCircleExplosion(parentPositon, m_Damage, bombId, m_WeaponId, 1f);
        }
        else
        {
            SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(parentPositon, m_Damage, bombId, m_WeaponId, 1f);
        }

        Vector2 position;
        position = new Vector2(0f, 0f);

        for (int i = 0; i < explosionCount; ++i)
        {
            // Angles span 0 to π, so offsets have y ≥ 0: e.g. π/2 at distance 0.3 puts a blast 0.3
            // straight above the centre.
            float radian = Random.value * Mathf.PI;
            float distance = Random.value * explosionRadius;
            position.x = Mathf.Cos(radian) * distance;
            position.y = Mathf.Sin(radian) * distance;

            if (useSmallExplosion)
            {
                SceneSingleton<ExplosionManager>.Instance.StartSmallCircleExplosion((position + parentPositon), m_Damage, bombId, m_WeaponId, 1f);
            }
            else
            {
                SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(position + parentPositon, m_Damage, bombId, m_WeaponId, 1f);
            }
            // Also waits after the last blast, so with 4 explosions at 0.1 s the object lives 0.4
            // s more before OnDisable.
            yield return new WaitForSeconds(explosionInterval);
        }

        OnDisable();
    }

    void Update()
    {
        if (!m_IsFire || m_IsExplosion)
        {
            return;
        }

        // Linear movement
        if (m_Speed > 0.2f)
        {
            transform.Translate(Vector3.up * m_Speed * Time.deltaTime);
            // Exponential drag: at 60 fps each frame multiplies speed by about 0.95; below 0.2 the
            // forward motion stops.
            m_Speed *= 1f - k_LinearDrag * Time.deltaTime;
        }

        // Height movement
        if (m_HeightBoundCount < k_HeightMaxBounceCount)
        {
            projectile.transform.localPosition += Vector3.up * m_HeightSpeed * Time.deltaTime;
            m_HeightSpeed -= k_HeightGravity * Time.deltaTime;

            if (projectile.transform.localPosition.y <= 0f)
            {
                m_HeightBoundCount++;
                projectile.transform.localPosition = Vector3.zero;

                float upSpeed = Mathf.Abs(m_HeightSpeed);
                // Reflects the landing speed at 40% of its size: landing at -2 gives +0.8 upward.
                m_HeightSpeed += upSpeed + upSpeed * 0.4f;
            }
        }

        // Rotate movement
        if (m_HeightBoundCount > 0)
        {
            // Spin and the life countdown start only after the first bounce, so lifeTime measures
            // time since first landing; when it expires the grenade explodes where it lies.
            m_RotateSpeed *= 1f - k_AngularDrag * Time.deltaTime;
            projectile.transform.Rotate(Vector3.forward, m_RotateSpeed * Time.deltaTime);
            m_LifeTime -= Time.deltaTime;
            if (m_LifeTime <= 0f)
            {
                HitToTarget();
            }
        }
    }

    /// <summary>
    /// Unity also calls this when the object is disabled, so coroutines stop and flags reset
    /// however the grenade ends.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        m_IsFire = false;
        m_IsExplosion = false;
        OnDeactive();
    }
}
