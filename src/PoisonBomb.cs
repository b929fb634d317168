/*
 * A poison bomb whose fuse ends in a timed string of poison explosions. Init resets the fuse, the
 * animator and the smoke callback. Update counts down while m_IsLive is set. StartDie clears
 * m_IsLive and starts the StartExplosion coroutine. The coroutine spawns four explosions at the
 * corners of a square around the bomb, then extraExplosionCount more at random points within 0.45
 * units. They are 0.05 s apart and all share one bomb id. OnActiveTrigger separately switches the
 * animator to Active and asks the callback for poison smoke at the bomb.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PoisonBomb : PrimaryWeaponObject {
	
	public AudioClip openClip;
    public Animator animator;
    public GameObject explosionObject;
    public float fuseTime = 3.5f;
    public int extraExplosionCount = 5;

    private const float k_ExplosionInterval = 0.05f;
    private const float k_InsideExplosionRange = 0.2f;
    private const float k_OutsideExplosionRange = 0.45f;

	private float m_ExplosionRange;
    private float m_FuseTimer;
    private int m_ExplosionCount;
    private bool m_IsLive;

    private Action<Vector3> m_MakePoisonSmokeCallBack;

    public void Init(int newDamge, string weaponId, Action<Vector3> makePoisonSmoke)
	{
        m_Damage = newDamge;
        m_FuseTimer = fuseTime;

        animator.SetTrigger(MetaData.k_Hash_Idle);
        m_IsLive = true;
        m_MakePoisonSmokeCallBack = makePoisonSmoke;

        Init(weaponId);
    }

    void Update()
    {
        if(!m_IsLive)
            return;

        if(m_FuseTimer <= 0)
        {
            StartDie();
            return;
        }

        m_FuseTimer -= Time.deltaTime;
    }

    /// <summary>
    /// This uses the callback given to Init. If Init has not stored one, the Invoke call throws.
    /// </summary>
    public void OnActiveTrigger()
    {
        animator.SetTrigger(MetaData.k_Hash_Active);
        m_MakePoisonSmokeCallBack.Invoke(transform.position);
		SoundManager.Instance.PlayEffect(openClip);

    }

    protected override void StartDie()
    {
        base.StartDie();

        StartCoroutine(StartExplosion());
        // Clearing m_IsLive stops Update from calling StartDie again on later frames.
        m_IsLive = false;
    }

    private IEnumerator StartExplosion()
    {
        if(m_IsDead)
            yield break;

        m_IsDead = true;

        SceneSingleton<CameraManager>.Instance.Shake(0.3f, k_InsideExplosionRange, 0.017f, true);

		PlayExplosionSound();

        // The pre-increment gives a fresh id that every explosion of this bomb shares.
        var bombId = ++WeaponManager.primaryBombId;
        
        var offset = Vector3.zero;

        // The corners come in this order: (-0.2, 0.2), (0.2, -0.2), (-0.2, -0.2), (0.2, 0.2). Each
        // is offset from the position read at spawn time.
        offset.x = -k_InsideExplosionRange;
        offset.y = k_InsideExplosionRange;
        SceneSingleton<ExplosionManager>.Instance
            .StartExplosion(explosionObject.name, transform.position + offset)
            .GetComponent<PoisonBombExplosion>().Init(m_Damage, bombId, m_WeaponId);
        yield return new WaitForSeconds(k_ExplosionInterval);

        offset.x = k_InsideExplosionRange;
        offset.y = -k_InsideExplosionRange;
        SceneSingleton<ExplosionManager>.Instance
            .StartExplosion(explosionObject.name, transform.position + offset)
            .GetComponent<PoisonBombExplosion>().Init(m_Damage, bombId, m_WeaponId);
        yield return new WaitForSeconds(k_ExplosionInterval);

        offset.x = -k_InsideExplosionRange;
        offset.y = -k_InsideExplosionRange;
        SceneSingleton<ExplosionManager>.Instance
            .StartExplosion(explosionObject.name, transform.position + offset)
            .GetComponent<PoisonBombExplosion>().Init(m_Damage, bombId, m_WeaponId);
        yield return new WaitForSeconds(k_ExplosionInterval);

        offset.x = k_InsideExplosionRange;
        offset.y = k_InsideExplosionRange;
        SceneSingleton<ExplosionManager>.Instance
            .StartExplosion(explosionObject.name, transform.position + offset)
            .GetComponent<PoisonBombExplosion>().Init(m_Damage, bombId, m_WeaponId);
        yield return new WaitForSeconds(k_ExplosionInterval);
        
        // With the default 5 extras there are 9 explosions and 9 waits, so the sequence lasts
        // about 0.45 s.
        for(int i = 0; i < extraExplosionCount; ++i)
        {
            var extraPosition = UnityEngine.Random.insideUnitCircle * k_OutsideExplosionRange;
            SceneSingleton<ExplosionManager>.Instance
                .StartExplosion(explosionObject.name, transform.position + (Vector3)extraPosition)
                .GetComponent<PoisonBombExplosion>().Init(m_Damage, bombId, m_WeaponId);
            yield return new WaitForSeconds(k_ExplosionInterval);
        }

        // Unity halts a MonoBehaviour's coroutines when its GameObject is deactivated, so
        // deactivation must come after the last explosion.
        OnDeactive();
    }

}
