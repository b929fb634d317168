/*
 * Secondary weapon controller that, while charging, fires a fan of JetSkiGrenade projectiles each
 * time a delay fills. StartWeapon begins charging and resets the timer. Update fills the weapon
 * timer panel and calls ShotProjectile once m_FireDelay reaches fireDelay. ShotProjectile spawns
 * the fan, pushes the player back and uses up one fire count, stopping the weapon when no uses
 * remain. StopWeapon acts only while charging.
 */
using UnityEngine;

public class JetSkiMultiLauncherController : CountSecondaryWeaponController
{
    [Header("Upgrade ReloadSpeed")]
    public float fireDelay = 1.5f;
    [Header("Upgrade PlayerSpeed")]
    public float weaponMoveSpeed = 1f;
    [Space(15.0f)]
    public float pullBackForce = 30f;

    public GameObject projectileObject;
    public GameObject fireObject;

    public float projectileRange = 90f;
    public int projectileCount = 4;

    private float m_FireDelay;
    private bool m_IsCharging;

    private readonly Vector3 k_StartPosition = new Vector3(0f, 0.3f);
    
    /// <summary>
    /// Editor-time checks: the spread formula divides by projectileCount - 1, and a range above 180
    /// would start the fan below the horizontal.
    /// </summary>
    private void OnValidate() {
        if (projectileCount <= 1) {
            Debug.LogWarning("Must projectileCount > 1");
        }
        if (projectileRange > 180f) {
            Debug.LogWarning("Must projectileRange <= 180.0f");
        }
    }

    public override void Init()
    {
        base.Init();

        // Damage and fireDelay are adjusted by helmet effects; fireDelay is a public field and is
        // changed in place through ref.
        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage(damage, m_WeaponId);

        HelmetEffectManager.Instance.CalSecondaryWeaponInstallTime(ref fireDelay);

        m_IsCharging = false;

        m_WeaponMoveSpeed = weaponMoveSpeed;

        m_Player.SetSecondaryWeaponImage(playerWeaponImage, -1);
        SetButtonInteractable();
        SetGageBar(m_RemainedFireCount, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountSlot);
        OnGageBar();
    }

    public override void StartWeapon(Vector3 position)
    {
        PlayStartWeaponSound();

        m_IsCharging = true;
        m_Player.LookUp();

        // The timer starts at zero, so the first volley comes only after a full fireDelay.
        m_FireDelay = 0f;

        m_Player.secondaryWeaponObject.SetActive(true);

        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Active();
        SceneSingleton<WeaponManager>.Instance.SetAttackMode(WeaponManager.AttackMode.Secondary);
    }

    public override void StopWeapon()
    {
        if (!m_IsCharging)
            return;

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
            return;

        // The panel shows charge progress as a fraction from 0 to 1; for example, 0.75 s of a 1.5
        // s delay shows 0.5.
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue(m_FireDelay / fireDelay);

        if (m_FireDelay >= fireDelay)
        {
            // The timer resets only when uses remain; on the last shot ShotProjectile has already
            // stopped the weapon and returns false.
            if (ShotProjectile())
            {
                m_FireDelay = 0f;
                PlayStartWeaponSound();
            }
        }
        else
        {
            m_FireDelay += Time.deltaTime;
        }
    }

    bool ShotProjectile()
    {
        // Recoil pushes the player along -y by pullBackForce on every volley.
        m_Player.AddForce(new Vector3(0, -pullBackForce));
        GameObject newObject;
        JetSkiGrenade grenade;
        // Angles are spread evenly across projectileRange, centred on 90 degrees (up); for
        // example, a range of 90 with a count of 4 gives 45, 75, 105 and 135.
        var sIdx = 90f - projectileRange * 0.5f;
        for (int i = 0; i < projectileCount; ++i)
        {
            newObject = GetObject(projectileObject.name);
            newObject.transform.position = m_Player.transform.position + k_StartPosition;

            grenade = newObject.GetComponent<JetSkiGrenade>();
            grenade.Init(damage, m_WeaponId, sIdx + i * (projectileRange / (projectileCount - 1)));
        }

        // A fire effect object is placed at the same start offset as the grenades.
        newObject = GetObject(fireObject.name);
        newObject.transform.position = m_Player.transform.position + k_StartPosition;

        // One fire count is used per volley, however many grenades it contains.
        DecreaseFireCount();
        if (!canUse)
        {
            StopWeapon();
            return false;
        }

        return true;
    }
}
