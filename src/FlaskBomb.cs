/*
 * A thrown flask bomb that counts down a fuse and then explodes. Update lowers the timer each
 * frame. When it reaches zero, StartDie stops the fuse loop sound and spawns a FlaskExplosion
 * through ExplosionManager, set up with the small follow-up explosions. It then shakes the camera
 * and deactivates the bomb.
 */
using UnityEngine;

public class FlaskBomb : PrimaryWeaponObject 
{
	public AudioClip bombFuseClip;
    public GameObject explosionObject;
    public float fuseTime = 2.5f;

    private float m_ExplosionRange = 0f;
    private float m_SecondExplosionDamageRate = 0.0f;
    private float m_FuseTimer;
    private int m_ExplosionCount = 0;
    
    public void Init(int newDamge, float secondExplosionDamageRate, float explosionRange, int explosionCount, string weaponId)
    {
        m_Damage = newDamge;
        m_ExplosionRange = explosionRange;
        m_ExplosionCount = explosionCount;
        m_FuseTimer = fuseTime;
        m_SecondExplosionDamageRate = secondExplosionDamageRate;

        SoundManager.Instance.PlayEffectLoop(bombFuseClip);

        Init(weaponId);
	}

    private void Update()
    {
        if(m_FuseTimer <= 0)
        {
            StartDie();
            return;
        }

        m_FuseTimer -= Time.deltaTime;
    }

    protected override void StartDie()
    {
        base.StartDie();

        SoundManager.Instance.StopEffectLoop();
        StartExplosion();
        OnDeactive();
    }

    protected virtual void StartExplosion()
    {
        // The m_IsDead guard means repeated StartDie calls produce at most one explosion per Init.
        if(m_IsDead)
            return;

        m_IsDead = true;

        var go
            = SceneSingleton<ExplosionManager>.Instance.StartExplosion(explosionObject.name, transform.position);
        var explosion = go.GetComponent<FlaskExplosion>();

        // The shared counter is incremented first, so this explosion gets an id that no earlier
        // bomb used.
        WeaponManager.primaryBombId++;
        explosion.Init(m_Damage, WeaponManager.primaryBombId, m_WeaponId);
        // The follow-up explosions get the damage rate, count and range that FlaskBombController
        // passed to Init.
        explosion.SetSmallExplosion(m_SecondExplosionDamageRate, m_ExplosionCount, m_ExplosionRange);

        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.4f, 0.017f, true);

        PlayExplosionSound();
    }
}
