/*
 * Simulates a thrown grenade that slides along a direction while its child sprite bounces in
 * height, then sets off a burst of circle explosions. Init arms it and sets m_IsFire. Update then
 * moves and bounces it until explosionTime elapses, and a trigger contact can end the flight early
 * through HitToTarget. HitToTarget switches to the exploding state and starts the StartExplosion
 * coroutine, which ends by calling OnDisable to clear both flags and call OnDeactive. The m_IsFire
 * and m_IsExplosion flags stop an instance from being re-armed while it is in flight or exploding.
 */
using System.Collections;
using UnityEngine;

public class JetSkiGrenade : SecondaryWeaponObject
{
    public GameObject projectile;
    public float explosionRadius = 0.3f;
    public float explosionInterval = 0.1f;
    public int explosionCount = 4;
    public float explosionTime = 1.0f;
    public float speed = 8.0f;
    public float heightSpeed = 1.1f;

    private const float k_LinearDrag = 3.0f;
    private const float k_HeightBounciness = 0.4f;
    private const float k_HeightMaxBounceCount = 3.0f;
    private const float k_HeightGravity = 9.8f;
    private const float k_StartHeight = 0.3f;

    private int m_Damage;
    private bool m_IsFire;
    private bool m_IsExplosion;
    private float m_ExplosionTimer;
    private float m_Speed;
    private float m_HeightSpeed;
    private int m_HeightBoundCount;
    private Vector3 m_Direction;

    /// <summary>
    /// Ignored while the grenade is flying or exploding, so an instance can be re-armed only after
    /// OnDisable has cleared both flags. angle is in degrees, with 0 pointing along +x.
    /// </summary>
    public void Init(int damage, string weaponId, float angle = 0.0f)
    {
        if (m_IsFire || m_IsExplosion)
            return;

        Init(weaponId);
        StopAllCoroutines();

        m_IsFire = true;
        m_IsExplosion = false;
        m_Damage = damage;
        m_ExplosionTimer = 0.0f;
        m_HeightBoundCount = 0;
        m_HeightSpeed = heightSpeed;
        m_Speed = speed;
        // Unit direction from the angle: for example, 90 degrees gives (cos 90°, sin 90°) = (0,
        // 1), and the sprite is rotated 90 about z to match.
        m_Direction = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        projectile.gameObject.SetActive(true);
        projectile.transform.rotation = Quaternion.Euler(Vector3.forward * angle);
        // The sprite's local y is the simulated height above ground, while the parent transform
        // carries the ground position.
        projectile.transform.localPosition = Vector3.up * k_StartHeight;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_IsFire)
            return;
            
		if (other.isActiveAndEnabled)
		{
			if (other.CompareTag("ProjectileBoundary"))
			{
				// Touching a boundary collider removes the grenade without exploding.
				OnDisable();
			}
			else
			{
                // Any other active collider detonates it at once.
                HitToTarget();
            }
		}
    }

    private void HitToTarget()
    {
        m_IsFire = false;
        m_IsExplosion = true;

        // The shake arguments reuse the height constants (0.3 and 0.4), so changing those
        // constants also changes the shake.
        SceneSingleton<CameraManager>.Instance.Shake(k_StartHeight, k_HeightBounciness, 0.017f, true);
        // A new shared bomb id is taken for each detonation and passed to every blast in this
        // burst.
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
            // The angle is drawn only from 0 to π, so offsets lie in the upper half-circle of
            // radius explosionRadius; for example, radian π/2 with distance 0.15 puts a blast 0.15
            // directly above the centre.
            var radian = Random.value * Mathf.PI;
            var distance = Random.value * explosionRadius;
            position.x = Mathf.Cos(radian) * distance;
            position.y = Mathf.Sin(radian) * distance;

            SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(position + parentPositon, m_Damage, bombId, m_WeaponId);
            yield return new WaitForSeconds(explosionInterval);
        }

        // Runs after the last blast and its wait; with explosionCount 0 it runs right after the
        // central blast.
        OnDisable();
    }

    private void Update()
    {
        if (!m_IsFire || m_IsExplosion)
            return;

        m_ExplosionTimer += Time.deltaTime;
        // Fuse: the grenade detonates after explosionTime seconds of flight even if it touched
        // nothing.
        if (m_ExplosionTimer >= explosionTime)
        {
            HitToTarget();
        }
        else
        {
            if (m_Speed > 0.05f)
            {
                transform.Translate(m_Direction * m_Speed * Time.deltaTime);
                // Drag scales with frame time: at 60 fps the speed shrinks by 5% per frame (1 - 3
                // × 1/60), and ground movement stops once the speed is 0.05 or less.
                m_Speed *= 1.0f - k_LinearDrag * Time.deltaTime;
            }

            // Height simulation stops after three ground contacts, leaving the sprite resting at
            // zero.
            if (m_HeightBoundCount < k_HeightMaxBounceCount)
            {
                projectile.transform.localPosition += Vector3.up * m_HeightSpeed * Time.deltaTime;
                m_HeightSpeed -= k_HeightGravity * Time.deltaTime;

                if (projectile.transform.localPosition.y <= 0.0f)
                {
                    m_HeightBoundCount++;
                    projectile.transform.localPosition = Vector3.zero;
                    var reflection = Mathf.Abs(m_HeightSpeed);
                    // The height speed is negative here, so adding |v| × 1.4 gives +0.4|v|; for
                    // example, -2 becomes 0.8, so each bounce keeps 40% of the impact speed.
                    m_HeightSpeed += reflection * (1.0f + k_HeightBounciness);
                }
            }
        }
    }

    /// <summary>
    /// Also runs when Unity disables the object; it stops the explosion coroutine so no late blasts
    /// fire, and clears both flags so Init accepts the instance again.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        m_IsFire = false;
        m_IsExplosion = false;
        OnDeactive();
    }
}
