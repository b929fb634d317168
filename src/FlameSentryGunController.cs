/*
 * Deploys a stationary flame turret that burns fuel. StartWeapon begins an install phase in which
 * the turret follows the player and the timer panel fills; moving, a pull-back or an electric
 * event cancels it through StopWeapon. Once the install time is reached, Update switches to
 * firing, emitting pooled Flame objects upward at fixed intervals and spending fuel per flame
 * until canUse fails. The weapon then stays in FireComplete with its button disabled until
 * RevivePlayer or Init returns it to BeforeIntall. As IGroundFlameMaker, it also spawns the ground
 * flames its child flames request.
 */
using UnityEngine;

public class FlameSentryGunController : FuelSecondaryWeaponController, IGroundFlameMaker
{
    public GameObject       flameObject;
    public GameObject       groundFlameObject;

    [Header("Upgrade Range")]
    public float            flameSpeed = 1.7f;

    public float[]          upgradeFlameSpeedArray = new float[] { 1.87f, 2.04f, 2.04f };

    [Header("Upgrade Power")]
    public int[]                upgradeDamageArray = new int[] { 4, 5, 6 };

    [Header("Upgrade Install Speed")]
    public float                installSpeed = 3f;

    public float[]              upgradeInstallSpeed = new float[] { 2.7f, 2.4f, 2.1f };

    public AudioClip        flameThrowerFireClip;
    public AudioClip        finishClip;
    public AudioClip        plantClip;

    public Transform        explosionPosition;

    public Animator         machineAnimator;

    public GameObject       installMachine;

    public SortingOrderOnce[] sortingOrderArray;

    public float            fireInterval = 0.08f;
    /// <summary>
    /// With the default of 5, the counter runs from 0 to 5, so six consecutive flames share one
    /// bomb id.
    /// </summary>
    public int              flameDamageInterval = 5;
    public float            flameLifeTime = 0.7f;

    readonly Vector3        k_StartPosition = new Vector3(0f, 0.8f);

    float                   m_InstallPosition = 0.3f;

    private enum State
    {
        BeforeIntall,
        Install,
        Fire,
        FireComplete,
    }

    State                   m_State;
    float                   m_InstallTime;

    float                   m_FireTimer;
    int                     m_FlameIdCounter;

    /// <summary>
    /// Init reads these arrays with one shared index, so mismatched lengths are logged.
    /// </summary>
    void Validate()
    {
        if ( upgradeFlameSpeedArray.Length != upgradeInstallSpeed.Length ) Debug.LogWarning( "Must : upgradeFlameSpeedArray.Length == upgradeInstallSpeed.Length" );
        if ( upgradeFlameSpeedArray.Length != upgradeDamageArray.Length ) Debug.LogWarning( "Must : upgradeFlameSpeedArray.Length == upgradeDamageArray.Length" );
        if ( upgradeFlameSpeedArray.Length != upgradeDurationArray.Length ) Debug.LogWarning( "Must : upgradeFlameSpeedArray.Length == upgradeDurationArray.Length" );
    }

    public override void Init()
    {
        base.Init();
        // The level is the next-upgrade count minus one. For a count of 4, index 2 gives a flame
        // speed of 2.04, damage of 6, fuel of 8 and an install time of 2.1 seconds.
        int upgradeLevel = (int)Global.Instance.GetWeaponNextUpgradeCount( m_WeaponId ) - 1;
        if ( upgradeLevel > 0 )
        {
            flameSpeed = upgradeFlameSpeedArray[upgradeLevel-1];
            damage = upgradeDamageArray[upgradeLevel - 1];
            fuel = upgradeDurationArray[upgradeLevel - 1];
            installSpeed = upgradeInstallSpeed[upgradeLevel - 1];
        }
        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage( damage, m_WeaponId );
        // Helmet effects may change installSpeed in place, after the upgrade values are applied.
        HelmetEffectManager.Instance.CalSecondaryWeaponInstallTime( ref installSpeed );

        
        m_Fuel = fuel;
        m_IsFire = false;
        m_FireTimer = 0f;
        m_FlameIdCounter = 0;

        m_Player.SetSecondaryWeaponImage( playerWeaponImage, -1 );

        SetGageBar( m_Fuel, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountGage );

        m_State = State.BeforeIntall;

        // Both visuals start hidden: installMachine appears during install, and machineAnimator's
        // object appears while firing.
        machineAnimator.gameObject.SetActive( false );
        installMachine.SetActive( false );
        SetButtonInteractable();
    }

    public override void RevivePlayer()
    {
        base.RevivePlayer();

        // Acts only if the turret is firing; the state reset below then lets the weapon be
        // deployed again.
        StopFlameSentryGun();

        m_State = State.BeforeIntall;
        SetButtonInteractable();
    }

    public override void StartWeapon( Vector3 position )
    {
        // Presses are ignored during install, while firing and after completion.
        if ( m_State != State.BeforeIntall )
        {
            return;
        }

        m_State = State.Install;
        m_InstallTime = 0f;

        installMachine.SetActive( true );
        m_Player.SetAttackState();

        // Update keeps re-placing the turret here every frame until the install finishes.
        transform.position = m_Player.transform.position + m_Player.direction * m_InstallPosition;

        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Active();
        SceneSingleton<WeaponManager>.Instance.SetAttackMode( WeaponManager.AttackMode.Secondary );

        for (var i = 0; i < sortingOrderArray.Length; ++i)
        {
            sortingOrderArray[i].Reset();
        }

        PlayStartWeaponSound();
    }

    public override void StopWeapon()
    {
        // Only an install in progress can be cancelled. Once firing starts, player moves and
        // events no longer stop the turret.
        if ( m_State == State.Install )
        {
            m_State = State.BeforeIntall;
            m_Player.OnFinishAttack();
            installMachine.SetActive( false );
            SetButtonInteractable();

            SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();
            SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare( WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle );

            SoundManager.Instance.StopEffect2();
            SoundManager.Instance.StopEffect2Loop();
        }
    }

    GameObject StartFlame( Vector3 position, float angle, float speed, float lifeTime, int damage, int flameId )
    {
        GameObject obj = GetObject( flameObject.name );
        obj.transform.position = position;
        Flame flame = obj.GetComponent<Flame>();
        flame.Init( angle, speed, lifeTime, damage, flameId, m_WeaponId );
        return obj;
    }

    public GameObject StartGroundFlame( Vector3 position )
    {
        GameObject obj = GetObject( groundFlameObject.name );
        obj.transform.position = position;
        GroundFlame flame = obj.GetComponent<GroundFlame>();
        flame.Init( position );
        return obj;
    }

    protected override void Update()
    {
        base.Update();

        if ( m_State == State.Install )
        {
            // The install completes on the first frame that the elapsed time reaches installSpeed.
            if ( m_InstallTime >= installSpeed )
            {
                StartFlameSentryGun();
            }
            else
            {
                m_InstallTime += Time.deltaTime;

                SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue( m_InstallTime / installSpeed );
                transform.position = m_Player.transform.position + m_Player.direction * m_InstallPosition;
            }
        }
        else if ( m_State == State.Fire )
        {
            // Spawns at most one flame per frame and keeps the leftover time. Each flame costs
            // 0.08 fuel, so without refills 5 fuel runs out after 63 flames.
            if ( m_FireTimer > fireInterval )
            {   
                m_FireTimer -= fireInterval;
                // An angle of 90 points flames upward. Every flame carries the current
                // secondaryBombId until the counter rolls over.
                StartFlame( transform.position + k_StartPosition, 90f, flameSpeed, flameLifeTime, damage, WeaponManager.secondaryBombId );
                if ( m_FlameIdCounter >= flameDamageInterval )
                {
                    m_FlameIdCounter = 0;
                    WeaponManager.secondaryBombId++;
                }
                else
                {
                    m_FlameIdCounter++;
                }

                DecreaseFuel( fireInterval );

                // Running out of fuel ends firing. The state change inside StopFlameSentryGun
                // means this branch takes effect once.
                if ( !canUse )
                {
                    StopFlameSentryGun();
                }
            }
            else
            {
                m_FireTimer+=Time.deltaTime;
            }
        }
    }

    void StartFlameSentryGun()
    {
        m_State = State.Fire;
        machineAnimator.gameObject.SetActive( true );
        installMachine.SetActive( false );

        OnGageBar();
        SetButtonInteractable();

        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();

        // The Secondary attack mode is released when firing begins, so it is held only during the
        // install phase.
        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare( WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle );

        SoundManager.Instance.PlayEffect2Loop( flameThrowerFireClip );
        SoundManager.Instance.PlayEffect2( plantClip );
    }

    void StopFlameSentryGun()
    {
        // Stops the finish sound and explosion from playing unless the turret is currently firing.
        if ( m_State != State.Fire ) 
            return;

        m_State = State.FireComplete;
        OffGageBar();
        SoundManager.Instance.PlayEffect2( finishClip );
        SoundManager.Instance.StopEffect2Loop();

        SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(explosionPosition.position);
        machineAnimator.gameObject.SetActive(false);
    }

    public override void SetButtonInteractable()
    {
        // The button is enabled only before an install has started.
        SceneSingleton<WeaponManager>.Instance.secondaryButtonInteractable = m_State == State.BeforeIntall;
    }

    public override void OnPlayerMove()
    {
        StopWeapon();
    }

    public override void PullBackEvent()
    {
        StopWeapon();
    }

    public override void ElecEvent()
    {
        StopWeapon();
    }

    public override bool IsAttackMoiton() { return m_State == State.Install; }

    /// <summary>
    /// Left empty: the deployed turret ignores the movement reported here.
    /// </summary>
    public override void SetPlayerMoveState( bool isMoving, ref Vector3 moveDistance ) { }
}
