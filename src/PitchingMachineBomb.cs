/*
 * Lobbed bomb: the parent body slides upward with drag while the child projectile's local height
 * rises and falls under gravity, and the bomb explodes when that height reaches zero or when it
 * touches a collider. Init arms it, and Update runs the flight. HitToTarget starts the
 * StartExplosion coroutine of circle explosions, and OnDisable then clears the flags and calls
 * OnDeactive.
 */
using System.Collections;
using UnityEngine;

public class PitchingMachineBomb : SecondaryWeaponObject
{
    public GameObject projectile;
    public float explosionRadius = 0.3f;
    public float explosionInterval = 0.1f;
    public int explosionCount = 4;
    public float heightSpeed = 1.1f;

    private float m_LinearDrag = 3f;
    private float m_HeightGravity = 9.8f;
    private float m_StartHeight = 0.3f;

    private int m_Damage;
    private bool m_IsFire;
    private bool m_IsExplosion;
    private float m_Speed;
    private float m_HeightSpeed;

    /// <summary>
    /// speed is the starting upward ground speed; the call is ignored while an earlier flight or
    /// explosion is still active.
    /// </summary>
    public void Init(float speed, int damage, string weaponId)
    {
        if (m_IsFire || m_IsExplosion)
            return;

        Init(weaponId);
        StopAllCoroutines();

        m_IsFire = true;
        m_IsExplosion = false;
        m_Damage = damage;
        m_HeightSpeed = heightSpeed;
        m_Speed = speed;
        projectile.gameObject.SetActive(true);
        projectile.transform.localPosition = Vector3.up * m_StartHeight;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_IsFire)
            return;
        
        if (other.isActiveAndEnabled)
        {
            if (other.CompareTag("ProjectileBoundary"))
            {
                // Touching a boundary collider removes the bomb without exploding.
                OnDisable();
            }
            else
            {
                HitToTarget();
            }
        }
    }

    private void HitToTarget()
    {
        m_IsFire = false;
        m_IsExplosion = true;

        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.4f, 0.017f, true);
        // A new shared id is taken for all blasts of this burst.
        WeaponManager.secondaryBombId++;
        projectile.gameObject.SetActive(false);
        StartCoroutine(StartExplosion(WeaponManager.secondaryBombId));
    }

    IEnumerator StartExplosion(int bombId)
    {
        PlayExplosionSound();
        Vector2 parentPositon = transform.position;
        SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(parentPositon, m_Damage, bombId, m_WeaponId);

        Vector2 position = new Vector2();
        for (int i = 0; i < explosionCount; ++i)
        {
            // Extra blasts land at random in the upper half-circle of radius explosionRadius
            // around the impact point.
            var radian = Random.value * Mathf.PI;
            var distance = Random.value * explosionRadius;
            position.x = Mathf.Cos(radian) * distance;
            position.y = Mathf.Sin(radian) * distance;

            SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(position + parentPositon, m_Damage, bombId, m_WeaponId);
            yield return new WaitForSeconds(explosionInterval);
        }

        OnDisable();
    }

    private void Update()
    {
        if (!m_IsFire || m_IsExplosion)
            return;

        // Drag at 60 fps shrinks the speed by 5% per frame; below 0.2 the body stops, but the
        // height keeps being simulated.
        if (m_Speed > 0.2f)
        {
            transform.Translate(Vector3.up * m_Speed * Time.deltaTime);
            m_Speed *= 1.0f - m_LinearDrag * Time.deltaTime;
        }

        projectile.transform.localPosition += Vector3.up * m_HeightSpeed * Time.deltaTime;
        // Flight time depends only on the height values: starting at 0.3 with an upward speed of
        // 1.1 and gravity of 9.8, the height reaches zero after roughly 0.38 s.
        m_HeightSpeed -= m_HeightGravity * Time.deltaTime;

        // There is no bounce; the first ground contact detonates the bomb.
        if (projectile.transform.localPosition.y <= 0.0f)
        {
            HitToTarget();
        }
    }

    /// <summary>
    /// Also runs when Unity disables the object, which cancels any pending blasts.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        m_IsFire = false;
        m_IsExplosion = false;
        OnDeactive();
    }
}
