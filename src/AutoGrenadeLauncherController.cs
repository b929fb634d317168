/*
 * Fires a repeating stream of grenades while the secondary weapon is active. StartWeapon starts a
 * charge timer, and Update advances it each frame and feeds its progress to the timer panel. Each
 * time the timer reaches fireDelay, ShotProjectile launches a pooled grenade, pushes the player
 * down and spends one shot. When no shots remain and none are refilled, ShotProjectile calls
 * StopWeapon, which ends the charge and returns the attack mode from Secondary to Idle. Init picks
 * the upgrade-tier values and applies helmet modifiers before first use.
 */
using UnityEngine;

public class AutoGrenadeLauncherController : CountSecondaryWeaponController
{
    [Header("Upgrade ReloadSpeed")]
    public float fireDelay = 1.5f;
    /// <summary>
    /// Init indexes this array with upgradeCount - 1, in step with upgradeFireCount and
    /// upgradeWeaponMoveSpeed, so tier 1 reads element 0.
    /// </summary>
    public float[] upgradeFireDelay = {1.25f, 1f, 0.75f, 0.75f};

    [Header("Upgrade PlayerSpeed")]
    public float weaponMoveSpeed = 0.35f;
    public float[] upgradeWeaponMoveSpeed = {0.39f, 0.44f, 0.48f, 0.55f};

    [Space(15)]
    public float pullBackForce = 30f;
    public GameObject projectileObject;
    public GameObject fireObject;

    readonly Vector3 k_StartPosition = new Vector3(0.11f, 0.5f);
    /// <summary>
    /// Seconds gathered since StartWeapon or the last shot; Update compares this against fireDelay.
    /// </summary>
    float m_FireDelay = 0;

    /// <summary>
    /// True from StartWeapon until StopWeapon. It gates Update and makes a second StopWeapon call
    /// do nothing.
    /// </summary>
    bool m_IsCharging = false;


    void Validate()
    {
        if (upgradeFireCount.Length != upgradeFireDelay.Length)
        {
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradeFireDelay.Length");
        }

        if (upgradeFireCount.Length != upgradeWeaponMoveSpeed.Length)
        {
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradeWeaponMoveSpeed.Length");
        }
    }

    public override void Init()
    {
        base.Init();
        // The next upgrade count minus one is the current tier; tier 0 or below keeps the
        // inspector defaults. For example, a next count of 3 gives upgradeCount 2 and index 1, so
        // fireDelay becomes 1f and weaponMoveSpeed becomes 0.44f.
        int upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
        if (upgradeCount > 0)
        {
            maxFireCount = upgradeFireCount[upgradeCount - 1];
            // base.Init already filled the remaining count from the old maxFireCount, so it is set
            // again from the tier value.
            m_RemainedFireCount = maxFireCount;
            fireDelay = upgradeFireDelay[upgradeCount - 1];
            weaponMoveSpeed = upgradeWeaponMoveSpeed[upgradeCount - 1];
        }

        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage((int)damage, m_WeaponId);
        // The helmet adjustment changes fireDelay in place through ref, so it must come after the
        // tier value is chosen.
        HelmetEffectManager.Instance.CalSecondaryWeaponInstallTime(ref fireDelay);

        m_IsCharging = false;
        m_WeaponMoveSpeed = weaponMoveSpeed;
        m_Player.SetSecondaryWeaponImage(playerWeaponImage, SecondaryWeaponType.None);
        SetButtonInteractable();
        SetGageBar((int)m_RemainedFireCount, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountSlot);
        OnGageBar();
    }

    public override void StartWeapon(Vector3 position)
    {
        PlayStartWeaponSound();
        m_IsCharging = true;
        m_Player.LookUp();
        m_FireDelay = 0;
        m_Player.secondaryWeaponObject.SetActive(true);
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Active();
        SceneSingleton<WeaponManager>.Instance.SetAttackMode(WeaponManager.AttackMode.Secondary);
    }

    public override void StopWeapon()
    {
        if (!m_IsCharging)
        {
            return;
        }
        m_IsCharging = false;
        m_Player.secondaryWeaponObject.SetActive(false);
        m_Player.OnFinishAttack();
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();
        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle);
    }

    protected override void Update()
    {
        base.Update();
        if (!m_IsCharging)
        {
            return;
        }
        // The panel gets a 0..1 fraction; for example, 0.5 s into a 1.5 s delay gives 0.333.
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue(m_FireDelay / fireDelay);

        if (m_FireDelay >= fireDelay)
        {
            // The timer restarts only when shots remain. On the last shot ShotProjectile has
            // already stopped the weapon, so Update returns early from the next frame on.
            if(ShotProjectile())
            {
                m_FireDelay = 0;
                PlayStartWeaponSound();
            }
        }
        else
        {
            // The frame that fires adds no time, and resetting to 0 drops any overshoot past
            // fireDelay.
            m_FireDelay += Time.deltaTime;
        }
    }

    bool ShotProjectile()
    {
        // A negative Y force pushes the player downward as recoil for every grenade.
        m_Player.AddForce(new Vector3(0f, -pullBackForce));

        GameObject effect = GetObject(projectileObject.name);
        effect.transform.position = m_Player.transform.position + k_StartPosition;
        AutoGrenade projectile = effect.GetComponent<AutoGrenade>();
        projectile.Init((int)damage, m_WeaponId);

        effect = GetObject(fireObject.name);
        effect.transform.position = m_Player.transform.position + k_StartPosition;

        DecreaseFireCount();
        // This check runs after DecreaseFireCount, which may refill or recharge the count, so
        // firing continues if either of those succeeded.
        if (!canUse)
        {
            StopWeapon();
            return false;
        }
        return true;
    }

}
