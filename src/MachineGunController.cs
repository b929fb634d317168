/*
 * Fuel-based machine gun controller: while firing, Update builds up time and spawns one
 * MachineGunBullet per fireInterval, taking fireInterval worth of fuel for each shot. Init picks
 * damage and fuel from the upgrade arrays, applies the helmet damage bonus and fills the gauge.
 * StartWeapon and StopWeapon switch the fire state, effect object, player pose, attack mode and
 * looping sound on and off.
 */
using UnityEngine;

public class MachineGunController : FuelSecondaryWeaponController
{
    public AudioClip fireLoopClip;
    public AudioClip fireFinishClip;
    public GameObject bulletObject;
    public GameObject fireEffectObject;

    [Header("Upgrade Power")]
    public float bulletSpeed = 10.0f;
    public int[] upgradeDamageArray = new int[] { 2, 3, 3 };

    public float fireInterval = 0.15f;
    public float weaponMoveSpeed = 1.5f;

    [Space(15.0f)]
    private Vector3 m_StartPosition = new Vector3(0.095f, 0.87f, 0f);
    private Vector3 m_FireEffectPosition = new Vector3(0.095f, 0.83f, 0f);

    private float m_FireTimer;


    /// <summary>
    /// Init reads both upgrade arrays with the same index, so their lengths must match.
    /// </summary>
    private void Validate()
    {
        if (upgradeDamageArray.Length != upgradeDurationArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeDurationArray.Length");
        }
    }

    public override void Init()
    {
        base.Init();

        // idx is the upgrade count minus one, and the arrays are read at idx - 1; for example, a
        // next-upgrade count of 3 gives idx 2 and element 1. A count of 2 or less keeps the
        // inspector damage and fuel.
        var idx = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
        if (idx > 0)
        {
            damage = upgradeDamageArray[idx - 1];
            fuel = upgradeDurationArray[idx - 1];
        }

        // The helmet bonus is applied after the upgrade damage is chosen.
        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage(damage, m_WeaponId);

        fireEffectObject.SetActive(false);
        m_Fuel = fuel;
        m_IsFire = false;
        m_FireTimer = 0f;

        m_WeaponMoveSpeed = weaponMoveSpeed;

        m_Player.SetSecondaryWeaponImage(playerWeaponImage, -1);
        SetButtonInteractable();
        SetGageBar(m_Fuel, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountGage);
    }

    public override void StartWeapon(Vector3 position)
    {
        m_IsFire = true;
        OnGageBar();
        m_Player.LookUp();

        // The comparison is strictly greater, so starting at fireInterval puts the first bullet
        // one frame after start rather than a full interval later.
        m_FireTimer = fireInterval;

        m_Player.secondaryWeaponObject.SetActive(true);

        fireEffectObject.SetActive(true);

        SceneSingleton<WeaponManager>.Instance.SetAttackMode(WeaponManager.AttackMode.Secondary);

        SoundManager.Instance.PlayEffect2Loop(fireLoopClip);
    }

    public override void StopWeapon()
    {
        // The guard makes repeated calls harmless; only the first call plays the finish clip.
        if (!m_IsFire)
            return;

        m_IsFire = false;

        OffGageBar();
        SetButtonInteractable();

        fireEffectObject.SetActive(false);
        m_Player.LookUp();

        m_Player.secondaryWeaponObject.SetActive(false);
        m_Player.OnFinishAttack();

        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle);

        SoundManager.Instance.StopEffect2();
        SoundManager.Instance.PlayEffect2(fireFinishClip);
    }

    private void StartFire()
    {
        // Each bullet gets its own bomb id.
        WeaponManager.secondaryBombId++;

        var newObject = GetObject(bulletObject.name);
        newObject.transform.position = m_Player.transform.position + m_StartPosition;

        var bullet = newObject.GetComponent<MachineGunBullet>();
        bullet.Init(damage, bulletSpeed, WeaponManager.secondaryBombId, m_WeaponId);
    }

    protected override void Update()
    {
        base.Update();

        if (!m_IsFire)
            return;

        // At most one bullet per frame; the timer keeps the remainder (0.16 - 0.15 leaves 0.01),
        // but a long frame still yields a single shot.
        if (m_FireTimer > fireInterval)
        {
            m_FireTimer -= fireInterval;
            StartFire();
            // Fuel drops by fireInterval per bullet, so fuel is measured in seconds of firing.
            DecreaseFuel(fireInterval);
            if (!canUse)
            {
                // Out of fuel: the stop is routed through m_Player.StartSecondaryWeapon rather
                // than calling StopWeapon directly.
                m_Player.StartSecondaryWeapon();
            }
        }
        else
        {
            m_FireTimer += Time.deltaTime;
        }

        // The muzzle effect follows the player at a fixed offset every frame while firing.
        fireEffectObject.transform.position = m_Player.transform.position + m_FireEffectPosition;
    }
}
