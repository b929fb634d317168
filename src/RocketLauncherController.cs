/*
 * Drives a charged rocket volley. StartWeapon begins charging and shows an aim marker above the
 * player. Update advances the charge timer and, once it reaches fireDelay, starts ShotProjectiles
 * exactly once. That coroutine launches every rocket, pushes the player down, spawns the blast and
 * fire effects, then waits targetAimTime and calls StopWeapon. The charging and fired flags are
 * shared by all three and keep these steps in order.
 */
using UnityEngine;
using System.Collections;

public class RocketLauncherController : CountSecondaryWeaponController
{
    [Header("Upgrade ReloadSpeed")]
    public float fireDelay = 1.0f;
    public float[] upgradeFireDelay = { 0.8f, 0.6f, 0.4f };
    [Header("Upgrade PlayerSpeed")]
    public float weaponMoveSpeed = 0.4f;
    public float[] upgradeWeaponMoveSpeed = { 0.45f, 0.5f, 0.55f };
    [Header("Upgrade PlayerPullBack")]
    public float pullbackForce = 550f;
    public float[] upgradePullbackForce = { 495f, 450f, 400f };
    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = { 16, 17, 18 };

    [Space(15)]
    public float startAngleDegree = 0.0f;
    public float randomAngleGap = 15.0f;
    public float rocketSpeed = 12.0f;
    public float rotationSpeed = 0.05f;
    public float heightDistance = 0.5f;
    public float targetAimTime = 1.5f;

    private readonly Vector3 k_StartPosition = new Vector3(0.2f, 0.8f);
    private readonly Vector3 k_BackPosition = new Vector3(0.15f, 0.27f);
    private readonly Vector3 k_AimPosition = new Vector3(0, 5);
    private const float k_RocketSpeedInterval = 1f;

    public GameObject projectileObject;
    public GameObject blastObject;
    public GameObject fireObject;

    public GameObject rocketAimObject;

    public AudioClip fireClip;

    private float m_FireDelay = 0;
    private bool m_IsCharging = false;
    private bool m_IsFired = false;

    void Validate()
    {
        if (upgradeFireCount.Length != upgradeFireDelay.Length)
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradeFireDelay.Length");
        if (upgradeFireCount.Length != upgradeWeaponMoveSpeed.Length)
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradeWeaponMoveSpeed.Length");
        if (upgradeFireCount.Length != upgradePullbackForce.Length)
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradePullbackForce.Length");
        if (upgradeFireCount.Length != upgradeDamageArray.Length)
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradeDamageArray.Length");
    }

    /// <summary>
    /// Applies the upgrade tier first, then the helmet bonuses on top of it, so helmet effects
    /// scale the upgraded values.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Upgrade
        int level = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;

        // Tier 0 or below keeps the inspector values. For example, a next-upgrade count of 3 gives
        // level 2 and index 1: fireDelay 0.6, move speed 0.5, pullback 450 and damage 17. Each
        // upgrade array must have at least level entries.
        if (level > 0)
        {
            this.maxFireCount = upgradeFireCount[level - 1];
            this.m_RemainedFireCount = this.maxFireCount;
            this.fireDelay = upgradeFireDelay[level - 1];
            this.weaponMoveSpeed = upgradeWeaponMoveSpeed[level - 1];
            this.pullbackForce = upgradePullbackForce[level - 1];
            this.damage = upgradeDamageArray[level - 1];
        }
        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage(damage, m_WeaponId);
        // Passed by ref, so the helmet manager can overwrite the charge time used by Update.
        HelmetEffectManager.Instance.CalSecondaryWeaponInstallTime(ref fireDelay);
        m_IsCharging = false;
        m_IsFired = false;

        m_WeaponMoveSpeed = weaponMoveSpeed;

        m_Player.SetSecondaryWeaponImage(playerWeaponImage, 1);

        SetButtonInteractable();
        SetGageBar((int)m_RemainedFireCount, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountSlot);
        OnGageBar();

        this.rocketAimObject.SetActive(false);
    }

    /// <summary>
    /// Resets the charge timer and both flags so each activation charges from zero and can fire
    /// again.
    /// </summary>
    public override void StartWeapon(Vector3 position)
    {
        PlayStartWeaponSound();
        m_IsCharging = true;
        m_IsFired = false;
        m_Player.LookUp();
        m_FireDelay = 0;

        m_Player.secondaryWeaponObject.SetActive(true);
        this.rocketAimObject.SetActive(true);

        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Active();
        SceneSingleton<WeaponManager>.Instance.SetAttackMode(WeaponManager.AttackMode.Secondary);
    }

    public override void StopWeapon()
    {
        // Makes repeated calls harmless. This matters when the player stops the weapon early and
        // the coroutine later calls StopWeapon again after its wait.
        if (!m_IsCharging) return;

        SoundManager.Instance.StopEffect2();

        m_IsCharging = false;
        m_Player.secondaryWeaponObject.SetActive(false);
        this.rocketAimObject.SetActive(false);

        m_Player.OnFinishAttack();

        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();
        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle);
    }

    protected override void Update()
    {
        base.Update();

        if (!m_IsCharging) return;

        // The timer panel shows charge progress as a fraction. For example, 0.5 s charged of a 1.0
        // s fireDelay shows 0.5.
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue(m_FireDelay / fireDelay);
        
        // m_IsFired stays true until the next StartWeapon, so the coroutine cannot start twice
        // while the weapon is still charging.
        if (!m_IsFired)
        {
            if (m_FireDelay >= fireDelay)
            {
                SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();
                SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle);
                m_Player.secondaryWeaponObject.SetActive(false);
                m_IsFired = true;
                this.rocketAimObject.SetActive(false);
                StartCoroutine(ShotProjectiles());
            }
            else
            {
                m_FireDelay += Time.deltaTime;
            }

            // Moves the marker only while it is active, which means only before firing, keeping it
            // a fixed offset above the player.
            if (this.rocketAimObject.activeSelf)
            {
                this.rocketAimObject.transform.position = m_Player.transform.position + k_AimPosition;
            }
        }
    }

    /// <summary>
    /// The loop has no yield, so all maxFireCount rockets spawn in the same frame. Each rocket uses
    /// up one shot.
    /// </summary>
    IEnumerator ShotProjectiles()
    {
        for (int i = 0; i < maxFireCount;i++)
        {
            ShotProjectile();
            DecreaseFireCount();
        }

        SoundManager.Instance.PlayEffect3(fireClip);
        // Applies the recoil as a downward force on the y axis.
        m_Player.AddForce(new Vector3(0, -pullbackForce));
        PlayStartWeaponSound();

        GameObject blast = GetObject(blastObject.name);
        blast.GetComponent<FollowObject>().Init(m_Player.transform, k_BackPosition);

        GameObject fire = GetObject(fireObject.name);
        fire.transform.position = m_Player.transform.position + k_StartPosition;

        // StopWeapon is delayed until after the aim time, so charging stays true until then.
        yield return new WaitForSeconds(targetAimTime);

        StopWeapon();
    }

    void ShotProjectile()
    {
        GameObject projectile = GetObject(projectileObject.name);
        Rocket rocket = projectile.GetComponent<Rocket>();
        // Spreads rockets evenly around startAngleDegree. With the defaults, each angle falls
        // between -15 and 15 degrees.
        float angle = UnityEngine.Random.Range(startAngleDegree - randomAngleGap, startAngleDegree + randomAngleGap);
        // Speeds vary by half a unit either way, so a speed of 12 gives 11.5 to 12.5.
        float speed = rocketSpeed + UnityEngine.Random.Range(-0.5f, 0.5f);
        rocket.Init(damage, m_Player.transform.position + k_StartPosition, 
            rocketAimObject.transform, speed, angle, rotationSpeed, 
            heightDistance, m_WeaponId);
    }
}
