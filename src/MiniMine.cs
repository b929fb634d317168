/*
 * A dynamite variant that is laid as a mine and also blows up on contact. Its Rigidbody2D stays
 * unsimulated from Init until the player leaves the mine's trigger, so collisions cannot set it
 * off before then. After that, any active BaseObject that touches it calls StartDie.
 */
using UnityEngine;

public class MiniMine : Dynamite 
{
	public AudioClip dangerClip;
	public AudioClip redClip;

    Rigidbody2D m_Rigidbody;

	protected override void Awake()
    {
        base.Awake();
        m_Rigidbody = GetComponent<Rigidbody2D>();
    }
    
    public void Init(int newDamge, string weaponId)
	{
        m_Damage = newDamge;
        m_BlinkPhase = 0;
		m_FuseTimer = fuseTime;
        // With simulation off, the body takes part in no collisions until OnPlayerExitTrigger
        // turns it back on.
        m_Rigidbody.simulated = false;

        SetNormalColor();
        SoundManager.Instance.PlayEffectLoop(bombFuseClip);
        Init(weaponId);
	}

    protected override void StartExplosion()
    {
        if(m_IsDead)
            return;
        m_IsDead = true;

        // A fresh bomb id is taken for the small circle explosion that deals the damage.
        WeaponManager.primaryBombId++;

        SceneSingleton<ExplosionManager>.Instance
            .StartSmallCircleExplosion(transform.position, m_Damage, WeaponManager.primaryBombId,
                                        m_WeaponId, 0.7f);

        SceneSingleton<CameraManager>.Instance.Shake(0.3f, k_BlinkPhase2Delay, 0.017f, true);

        PlayExplosionSound();
    }

    /// <summary>
    /// The blink overrides add a sound to each base color change.
    /// </summary>
    protected override void BlinkDangerColor()
	{
		base.BlinkDangerColor();

		SoundManager.Instance.PlayEffect(dangerClip);
	}

	protected override void StopBlinkAndSetRedColor()
	{
		base.StopBlinkAndSetRedColor();

		SoundManager.Instance.PlayEffect(redClip);
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		var baseObject = coll.transform.GetComponentInParent<BaseObject>();
		if(baseObject != null && baseObject.isActiveAndEnabled)
			StartDie();
	}

	public void OnPlayerExitTrigger()
    {
        m_Rigidbody.simulated = true;
    }

}
