/*
 * A ChickenBomb variant that travels along a direction, leaves trail marks and ends in a big
 * circle explosion. Init and Update place trails through the parent MoleMineController: one at the
 * start, then one per 0.4 units travelled. When the remaining life distance runs out, StartDie
 * leads to the explosion.
 */
using UnityEngine;

public class MoleMine : ChickenBomb {

	public GameObject moleMineExplosionObject;

	private const float k_TrailInterval = 0.4f;

	private MoleMineController m_MoleMineController;
	private float m_TrailTimer;

	protected override void Awake()
	{
		base.Awake();

		SceneSingleton<ExplosionManager>.Instance.Load(moleMineExplosionObject, 1);
	}

	public override void Init(Vector3 direction, int newDamage, float explosionMoveSpeed, float explosionLifeTime, float lifeDistance, float speed, string weaponId, float minCoolTime)
	{
		base.Init(direction, newDamage, explosionMoveSpeed, explosionLifeTime, lifeDistance, speed, weaponId, minCoolTime);

		m_TrailTimer = 0f;

		// The controller is cached on the first Init, so the mine must sit under a
		// MoleMineController.
		if(m_MoleMineController == null)
			m_MoleMineController = GetComponentInParent<MoleMineController>();

		m_MoleMineController.StartMoleTrail(transform.position);
	}

	protected override void Update()
    {
        m_MinCoolTime -= Time.deltaTime;

        if(!m_IsFire)
            return;

		transform.Translate(m_Direction * m_Speed * Time.deltaTime);
		
		m_LifeDistance -= m_Speed * Time.deltaTime;
		if(m_LifeDistance <= 0)
		{
			StartDie();
			return;
		}

		// Trails are spaced by distance, not time. At speed 2 with 0.05 s frames, the timer grows
		// by 0.1 per frame and passes 0.4 on the fifth frame. It then restarts at zero, dropping
		// the overshoot.
		m_TrailTimer += m_Speed * Time.deltaTime;
		if(m_TrailTimer > k_TrailInterval)
		{
			m_TrailTimer = 0f;
			m_MoleMineController.StartMoleTrail(transform.position);
		}
    }

	protected override void StartExplosion()
    {
        if(m_IsDead)
            return;
        m_IsDead = true;

        WeaponManager.primaryBombId++;

		PlayExplosionSound();

        var explosion
            = SceneSingleton<ExplosionManager>.Instance.StartExplosion(moleMineExplosionObject.name, transform.position)
                .GetComponent<BigCircleExplosion>();

        explosion.Init(m_Damage, WeaponManager.primaryBombId, m_WeaponId);

		SceneSingleton<CameraManager>.Instance.Shake(0.3f, k_TrailInterval, 0.017f, true);
    }
}
