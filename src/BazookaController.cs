/*
 * Charges and fires one bazooka rocket per activation. StartWeapon starts a timer, and Update
 * fills the timer panel as it runs. Once fireDelay has passed, Update stops the charge, launches a
 * pooled Bazooka rocket with blast and muzzle effects, pushes the player down by pullbackForce and
 * spends one shot. Init applies the upgrade tier for count, delay, move speed, pull-back and
 * damage, then the helmet modifiers, before first use.
 */
using UnityEngine;

public class BazookaController : CountSecondaryWeaponController
{
    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = {6, 7, 8};
    [Header("Upgrade ReloadSpeed")]
    public float fireDelay = 4f;
    public float[] upgradeFireDelay = {3.5f, 3f, 2.5f};

    [Header("Upgrade PlayerSpeed")]
    public float weaponMoveSpeed = 0.27f;
    public float[] upgradeWeaponMoveSpeed = {0.32f, 0.37f, 0.40f};

    [Header("Upgrade PlayerPullBack")]
    public float pullbackForce = 550f;
    public float[] upgradePullbackForce = {495, 450, 400};

    [Space(15)]
    public GameObject projectileObject;
    public GameObject blastObject;
    public GameObject fireObject;

    /// <summary>
    /// The player-relative offset where the rocket and the muzzle flash spawn.
    /// </summary>
    readonly Vector3 k_StartPosition = new Vector3(0.2f, 0.8f, 0);
    /// <summary>
    /// The offset the blast effect keeps from the player while it follows them.
    /// </summary>
    readonly Vector3 k_BackPosition = new Vector3(0.2f, 0.2f, 0);

    /// <summary>
    /// Seconds of charge so far; StartWeapon resets it to 0.
    /// </summary>
    float m_FireDelay = 0;

    bool m_IsCharging = false;


    /// <summary>
    /// Logs one warning for each upgrade array whose length differs from upgradeFireCount, since
    /// Init reads them all with one tier index.
    /// </summary>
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

        if (upgradeFireCount.Length != upgradePullbackForce.Length)
        {
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradePullbackForce.Length");
        }

        if (upgradeFireCount.Length != upgradeDamageArray.Length)
        {
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradeDamageArray.Length");
        }
    }

    public override void Init()
    {
        base.Init();
        // For example, a next upgrade count of 2 gives tier 1 and index 0: 2 shots, fireDelay 3.5,
        // move speed 0.32, pull-back 495 and damage 6.
        int upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
        if (upgradeCount > 0)
        {
            maxFireCount = upgradeFireCount[upgradeCount - 1];
            m_RemainedFireCount = maxFireCount;
            fireDelay = upgradeFireDelay[upgradeCount - 1];
            weaponMoveSpeed = upgradeWeaponMoveSpeed[upgradeCount - 1];
            pullbackForce = upgradePullbackForce[upgradeCount - 1];
            damage = upgradeDamageArray[upgradeCount - 1];
        }

        // The helmet boost applies on top of the tier damage, so the tier value must be set first.
        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage((int)damage, m_WeaponId);
        // fireDelay is adjusted in place through ref after the tier value is chosen.
        HelmetEffectManager.Instance.CalSecondaryWeaponInstallTime(ref fireDelay);

        m_IsCharging = false;
        m_WeaponMoveSpeed = weaponMoveSpeed;
        m_Player.SetSecondaryWeaponImage(playerWeaponImage, SecondaryWeaponType.Bazooka);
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
        // Silences the second effect channel before the charge state and the attack mode are
        // cleared.
        SoundManager.Instance.StopEffect2();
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
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue(m_FireDelay / fireDelay);
        // Unlike the repeating launcher, the timer is not reset here; only a new StartWeapon
        // restarts the charge.
        if (m_FireDelay >= fireDelay)
        {
            // StopWeapon runs first, clearing m_IsCharging so later frames return early. The
            // rocket is then fired, and DecreaseFireCount spends the shot and updates the gauge
            // and button.
            StopWeapon();
            ShotProjectile();
            DecreaseFireCount();
        }
        else
        {
            m_FireDelay += Time.deltaTime;
        }
    }

    void ShotProjectile()
    {
        // Recoil pushes downward, and at 550 by default it is far stronger than the grenade
        // launcher's 30.
        m_Player.AddForce(new Vector3(0f, -pullbackForce));

        GameObject effect = GetObject(projectileObject.name);
        effect.transform.position = m_Player.transform.position + k_StartPosition;
        Bazooka bazooka = effect.GetComponent<Bazooka>();
        bazooka.Init((int)damage, m_WeaponId);

        effect = GetObject(blastObject.name);
        // The blast effect is handed to FollowObject with the player's transform and
        // k_BackPosition.
        effect.GetComponent<FollowObject>().Init(m_Player.transform, k_BackPosition);

        effect = GetObject(fireObject.name);
        effect.transform.position = m_Player.transform.position + k_StartPosition;

    }
}
