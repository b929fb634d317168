/*
 * A molotov that bursts into one big flare and a set of small flares when the inherited fuse runs
 * out. The big flare carries the impact damage, continuous damage, count, duration and gap time.
 * Each small flare deals continuous damage and is registered with the big one through
 * AddFlareFriend. All flares share one bomb id.
 */
using UnityEngine;

public class Molotov : Dynamite {
	
    public GameObject flareBigExplosionObject;
	public GameObject flareSmallExplosionObject;
    public float damageGapTime = 0.5f;

	public AudioClip explosionClip;
	
    private int m_DamageContinuous;
	private float m_ExplosionRadius;
	private int m_ExplosionCount;
    private float m_DruationTime;

	public void Init(int newDamge, int damageContinuous, float explosionRadius,
                    int explosionCount, float durationTime, string weaponId)
	{
		m_Damage = newDamge;
        m_DamageContinuous = damageContinuous;
		m_ExplosionRadius = explosionRadius;
		m_ExplosionCount = explosionCount;
        m_DruationTime = durationTime;
        m_WeaponId = weaponId;

        // Resetting the blink phase and fuse lets a pooled molotov count down again from the
        // start.
        m_BlinkPhase = 0;
		m_FuseTimer = fuseTime;

        Init(weaponId);
	}

    protected override void StartExplosion()
    {
        if(m_IsDead)
            return;
        m_IsDead = true;

        WeaponManager.primaryBombId++;
        var bombId = WeaponManager.primaryBombId;

        var pos = (Vector2)transform.position;
        
        var flareBigExplosion 
            = SceneSingleton<ExplosionManager>.Instance.StartExplosion(flareBigExplosionObject.name, pos)
                .GetComponent<MolotovFlareExplosion>();
		flareBigExplosion.InitAsBig(m_Damage, m_DamageContinuous, bombId, m_WeaponId, m_ExplosionCount, m_DruationTime, damageGapTime);

		float angle, r;
        Vector2 offset = new Vector2();
        SoundManager.Instance.PlayEffect(explosionClip);

		for(int i = 0; i < m_ExplosionCount; ++i)
		{
			// The angle spans 0 to π, so small flares land level with or above the centre. The
			// distance lies between k_BlinkPhase2Delay and 1 times the radius. For example, radius
			// 0.8, angle π/2 and full distance give the offset (0, 0.8).
			angle = Random.value * Mathf.PI;
			r = Random.Range(k_BlinkPhase2Delay, 1f) * m_ExplosionRadius;
			offset.x = Mathf.Cos(angle) * r;
			offset.y = Mathf.Sin(angle) * r;

			var flareSmallExplosion
                = SceneSingleton<ExplosionManager>.Instance.StartExplosion(flareSmallExplosionObject.name, offset + pos)
                    .GetComponent<MolotovFlareExplosion>();
			flareSmallExplosion.Init(m_DamageContinuous, bombId, m_WeaponId);

			flareBigExplosion.AddFlareFriend(flareSmallExplosion);
		}
    }
}
