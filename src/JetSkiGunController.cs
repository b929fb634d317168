/*
 * Runs a continuous gun that fires pooled bullets from 0.85 units above the player while active.
 * StartWeapon and StopWeapon switch m_IsFire and the looped fire sound on and off. Update counts
 * frame time and spawns a bullet each time the timer passes fireInterval. Each bullet gets a new
 * id from WeaponManager.primaryBombId.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class JetSkiGunController : ObjectPoolController {
	public AudioClip fireLoopClip;
	public AudioClip fireFinishClip;

    public GameObject bulletObject;
    public GameObject shootingHitDustPrefab;
    public GameObject shootingHitEffectPrefab;

    public ObscuredInt damage = 1000;
    public float fireInterval = 0.15f;
    public float bulletSpeed = 10f;

    private Vector3 m_StartPosition = new Vector3(0f, 0.85f, 0f);
    


    private Player m_Player = null;
	private bool m_IsFire = false;
	private float m_FireTimer;
	
    protected override void Awake()
    {
        base.Awake();

        // Preloads 10 dust and 4 hit-effect explosions for the bullets' impacts.
        SceneSingleton<ExplosionManager>.Instance.Load(shootingHitDustPrefab, 10, true);
		SceneSingleton<ExplosionManager>.Instance.Load(shootingHitEffectPrefab, 4, true);
    }

    public override void Init()
	{
		base.Init();

		if(m_Player == null)
			m_Player = SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>();

		m_IsFire = false;
		m_FireTimer = 0f;
	}

	public void StartWeapon()
	{
		m_IsFire = true;

		SoundManager.Instance.PlayEffectLoop(fireLoopClip);
	}

    public void StopWeapon()
	{
		// This guard stops a second StopWeapon call from ending the player's attack again or
		// replaying the finish clip.
		if(!m_IsFire)
			return;

		m_IsFire = false;

        m_Player.OnFinishAttack();

        SoundManager.Instance.StopEffectLoop();
		SoundManager.Instance.PlayEffect(fireFinishClip);
	}

	private void StartFire()
	{
        WeaponManager.primaryBombId++;
        var go = GetObject(bulletObject.name);
        go.transform.position = m_Player.transform.position + m_StartPosition;
        
        var bullet = go.GetComponent<JetSkiGunBullet>();
        bullet.Init(damage, bulletSpeed, WeaponManager.primaryBombId, "JetSkiGun");
	}

	void Update()
	{
        if(!m_IsFire)
            return;

		// The firing frame adds no time. At 60 fps the timer passes 0.15 after 9 frames, so a
		// bullet leaves every 10th frame, about every 0.167 s. StartWeapon does not reset the
		// timer.
		if(m_FireTimer > fireInterval)
		{
			m_FireTimer = 0;
			StartFire();
		}
		else
		{
			m_FireTimer += Time.deltaTime;
		}
	}
	
}
