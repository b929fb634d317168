/*
 * Hand-held flamethrower that fires from StartWeapon until StopWeapon. While m_IsFire is set,
 * Update emits pooled Flame objects upward from just above the player at fixed intervals, groups
 * runs of flames under one bomb id and burns fuel per flame. StopWeapon reverses the weapon
 * sprite, sounds, gauge and attack mode that StartWeapon set up. As IGroundFlameMaker, it also
 * spawns the ground flames its child flames request.
 */
using UnityEngine;

public class FlameThrowerController : FuelSecondaryWeaponController, IGroundFlameMaker
{
    public GameObject       flameObject;
    public GameObject       groundFlameObject;

    [Header("Upgrade Range")]
    public float                flameSpeed = 1.7f;

    public float[]              upgradeFlameSpeedArray = new float[] { 2.2f, 2.5f, 3f, 3.5f };

    [Header("Upgrade Power")]
    public int[]                upgradeDamageArray = new int[] { 5, 6, 6, 6 };

    [Space(15)]
    public AudioClip        flameThrowerFireClip;

    public float            fireInterval = 0.08f;
    public int              flameDamageInterval = 5;
    public float            flameLifeTime = 0.7f;

    /// <summary>
    /// Copied into m_WeaponMoveSpeed in Init.
    /// </summary>
    public float weaponMoveSpeed = 0.8f;

    float                   m_FireTimer;
    int                     m_FlameIdCounter;

    readonly Vector3 k_StartPosition = new Vector3(0.1f, 0.9f);

    /// <summary>
    /// Init reads the upgrade arrays with one shared index, so length mismatches are logged.
    /// </summary>
    void Validate()
    {
        if ( upgradeFlameSpeedArray.Length != upgradeDamageArray.Length ) Debug.LogWarning( "Must : upgradeFlameSpeedArray.Length == upgradeDamageArray.Length" );
        if ( upgradeFlameSpeedArray.Length != upgradeDurationArray.Length ) Debug.LogWarning( "Must : upgradeFlameSpeedArray.Length == upgradeDurationArray.Length" );
    }

    public override void Init()
    {
        base.Init();
        // The level is the next-upgrade count minus one. For a count of 3, index 1 gives a flame
        // speed of 2.5, damage of 6 and fuel of 7.
        int upgradeLevel = (int)Global.Instance.GetWeaponNextUpgradeCount( m_WeaponId ) - 1;
        if ( upgradeLevel > 0 )
        {
            flameSpeed = upgradeFlameSpeedArray[upgradeLevel-1];
            damage = upgradeDamageArray[upgradeLevel - 1];
            fuel = upgradeDurationArray[upgradeLevel - 1];
        }
        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage( damage, m_WeaponId );

        m_Fuel = fuel;
        m_IsFire = false;
        m_FireTimer = 0f;
        m_FlameIdCounter = 0;

        m_WeaponMoveSpeed = weaponMoveSpeed;
        m_Player.SetSecondaryWeaponImage( playerWeaponImage, -1 );
        SetButtonInteractable();

        SetGageBar( m_Fuel, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountGage );
    }

    public override void StartWeapon( Vector3 position )
    {
        m_IsFire = true;

        OnGageBar();

        m_Player.LookUp();
        m_Player.secondaryWeaponObject.SetActive(true);
        SoundManager.Instance.PlayEffect2Loop( flameThrowerFireClip );

        SceneSingleton<WeaponManager>.Instance.SetAttackMode( WeaponManager.AttackMode.Secondary );
    }

    public override void StopWeapon()
    {
        // Repeated stop calls do nothing once firing has ended.
        if ( m_IsFire == false )
        {
            return;
        }

        m_IsFire = false;
        OffGageBar();
        SetButtonInteractable();

        m_Player.LookUp();
        m_Player.secondaryWeaponObject.SetActive( false );
        m_Player.OnFinishAttack();

        SoundManager.Instance.StopEffect2Loop();
        SoundManager.Instance.StopEffect2();

        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle);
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

        if ( m_IsFire == false )
        {
            return;
        }

        // Emits at most one flame per frame and keeps the remainder. The spawn point is recomputed
        // from the player's position each time, so flames follow the player.
        if ( m_FireTimer > fireInterval )
        {   
            m_FireTimer -= fireInterval;
            StartFlame( m_Player.transform.position + k_StartPosition, 90f, flameSpeed, flameLifeTime, damage, WeaponManager.secondaryBombId );
            // With the default interval of 5, six consecutive flames (counter 0 through 5) share
            // one secondaryBombId before it advances.
            if ( m_FlameIdCounter >= flameDamageInterval )
            {
                m_FlameIdCounter = 0;
                WeaponManager.secondaryBombId++;
            }
            else
            {
                m_FlameIdCounter++;
            }

            // Each flame burns fireInterval worth of fuel, so fuel measures seconds of firing.
            DecreaseFuel( fireInterval );

            if ( !canUse )
            {
                // When the fuel is spent, control passes to the player's StartSecondaryWeapon;
                // m_IsFire is not cleared here.
                m_Player.StartSecondaryWeapon();
            }
        }
        else
        {
            m_FireTimer+=Time.deltaTime;
        }
    }
}
