/*
 * Runs a count-limited secondary weapon that launches drones. Init applies upgrade and helmet
 * modifiers. StartWeapon either fires at once or begins a charge, which Update advances against
 * fireDelay while filling the weapon timer panel; StopWeapon cancels the charge. FireDrone takes a
 * drone from the pool, spends one use and counts it as live. DeactivedDron, called by each drone
 * when it is disabled, stops the shared flight loop sound once no drones remain.
 */
using UnityEngine;

public class DroneController : CountSecondaryWeaponController
{
    [Header("Upgrade Reload Speed")]
    public float                bombReloadSpeed = 0.4f;

    public float[]              upgradeReloadSpeedArray = new float[] { 0.56f, 0.52f, 0.48f };

    [Header("Upgrade Power")]
    public int[]                upgradeDamageArray = new int[] { 6, 7, 8 };

    public AudioClip            flyLoopClip;
    public float                fireDelay = 2f;

    [Space(15)]
    public GameObject           droneObject;

    public float                weaponMoveSpeed = 0.3f;

    float                       installPosition = 0.2f;

    float                       m_FireDelay;
    bool                        m_IsCharging;
    int                         m_LiveDronCount;

    /// <summary>
    /// Init indexes all three upgrade arrays with the same level, so a length mismatch is logged as
    /// a warning.
    /// </summary>
    void Validate()
    {
        if (upgradeFireCount.Length != upgradeReloadSpeedArray.Length ) Debug.LogWarning( "Must : upgradeFireCount.Length == upgradeReloadSpeedArray.Length" );
        if (upgradeFireCount.Length != upgradeDamageArray.Length) Debug.LogWarning( "Must : upgradeFireCount.Length == upgradeDamageArray.Length" );
    }

    public override void Init()
    {
        base.Init();
        // The current level is the next-upgrade count minus one, and level 0 keeps the inspector
        // values. For a count of 3 the level is 2, and index 1 gives a reload of 0.52 and damage
        // of 7.
        int upgradeLevel = (int)Global.Instance.GetWeaponNextUpgradeCount( m_WeaponId ) - 1;
        if ( upgradeLevel > 0 )
        {
            maxFireCount = upgradeFireCount[upgradeLevel-1];
            m_RemainedFireCount = maxFireCount;
            bombReloadSpeed = upgradeReloadSpeedArray[upgradeLevel - 1];
            damage = upgradeDamageArray[upgradeLevel - 1];
        }
        // Helmet modifiers apply after the upgrade values, so they scale the upgraded damage.
        // fireDelay is adjusted in place.
        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage( damage, m_WeaponId );
        HelmetEffectManager.Instance.CalSecondaryWeaponInstallTime( ref fireDelay );

        m_IsCharging = false;
        m_WeaponMoveSpeed = weaponMoveSpeed;
        m_LiveDronCount = 0;
        SetButtonInteractable();

        SetGageBar( (int)m_RemainedFireCount, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountSlot );
        OnGageBar();
    }

    public override void StartWeapon( Vector3 position )
    {
        PlayStartWeaponSound();
        m_Player.LookUp();
        // A zero or negative delay skips charging and launches immediately.
        if ( fireDelay > 0f )
        {
            m_IsCharging = true;
            m_FireDelay = 0f;
            SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Active();

            SceneSingleton<WeaponManager>.Instance.SetAttackMode( WeaponManager.AttackMode.Secondary );            
        }
        else
        {
            m_Player.SetAttackState();
            FireDrone();
        }
    }

    public override void StopWeapon()
    {
        // Only an active charge is cancelled; calls made outside a charge do nothing.
        if ( m_IsCharging == false )
        {
            return;
        }

        SoundManager.Instance.StopEffect2();
        m_IsCharging = false;
        m_Player.OnFinishAttack();
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();

        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle);
    }

    protected override void Update()
    {
        base.Update();

        if ( m_IsCharging == false )
        {
            return;
        }

        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue( m_FireDelay / fireDelay );
        if ( m_FireDelay >= fireDelay )
        {
            // StopWeapon must run while m_IsCharging is still true. Otherwise it returns early and
            // leaves the timer panel and the Secondary attack mode in place.
            StopWeapon();
            FireDrone();
        }
        else
        {            
            m_FireDelay += Time.deltaTime;
        }
    }

    void FireDrone()
    {

        SoundManager.Instance.PlayEffect2Loop( flyLoopClip );
        GameObject droneObj = GetObject( droneObject.name );
        // Spawns a short distance ahead of the player, along the facing direction.
        droneObj.transform.position = m_Player.transform.position + m_Player.direction * installPosition;
        Drone drone = droneObj.GetComponent<Drone>();
        drone.Init( (int)damage, bombReloadSpeed, m_WeaponId, this );

        // Each launch restarts the loop clip and adds one live drone, and DeactivedDron later
        // removes it from the count.
        m_LiveDronCount++;
        DecreaseFireCount();
    }

    public override bool IsAttackMoiton() { return m_IsCharging; }

    public void DeactivedDron()
    {
        m_LiveDronCount--;
        
        // All drones share one loop sound, so it stops only when the last live drone goes.
        if( m_LiveDronCount <= 0 )
            SoundManager.Instance.StopEffect2Loop();
    }
}
