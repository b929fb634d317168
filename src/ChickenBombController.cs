/*
 * Controls a charged launcher. A press starts a charge timer that Update fills on the weapon timer
 * panel, or fires at once when installDelay is 0. A full charge fires a pooled ChickenBomb from in
 * front of the player along the 8-way snapped facing. Player movement, pull-back and electric
 * events drop an unfinished charge without spending a bomb. Init applies upgrade values, the
 * helmet delay change and the pool size before the counter panel is set up.
 */
using UnityEngine;

public class ChickenBombController : PrimaryWeaponController
{
    [Header("Upgrade Bomb Count")]
    public int[] upgradeMaxBombCount = new int[] { 1, 2, 2 };

    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = new int[] { 11, 12, 13, 14, 15 };

    [Header("Upgrade Range")]
    public float explosionMoveSpeed = 2f;
    public float[] upgradeRange_MoveSpeedArray = new float[] { 2.5f, 2.7f, 3f, 3f, 3f };

    [Space(15.0f)]
    public float explosionLifeTime = 0.3f;
    public float[] upgradeRange_LifeTimeArray = new float[] { 0.33f, 0.36f, 0.4f, 0.4f, 0.4f };

    [Header("Upgrade Move Distance(Ignore If RabbitBomb)")]
    public float lifeDistance = 0.6f;
    public float[] upgradeMove_LifeDistanceArray = new float[] { 0.8f, 1f, 1f, 1f, 1f };

    [Header("Upgrade Move Speed")]
    public float speed = 0.5f;
    public float[] upgradeMove_SpeedArray = new float[] { 0.8f, 1f, 1f, 1f, 1f };

    [Header("Upgrade InstallSpeed")]
    public float installDelay = 1f;
    public float[] upgradeInstallDelayArray = new float[] { 0.8f, 0.7f, 0.6f, 0.5f, 0.5f };

    public float bombStartPosition = 0.5f;
    public float minCoolTime = 1f;

    bool m_IsCharging;
    float m_InstallDelay;

    void Validate()
    {
        if (upgradeDamageArray.Length != upgradeRange_MoveSpeedArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeRange_MoveSpeedArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeRange_LifeTimeArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeRange_LifeTimeArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeMove_LifeDistanceArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeMove_LifeDistanceArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeMove_SpeedArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeMove_SpeedArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeInstallDelayArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeInstallDelayArray.Length");
        }
    }

    public override void Init()
    {
        base.Init();

        int upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
        if (upgradeCount > 0)
        {
            // SetUpgradeValue also resets m_RemainBombCount, because base.Init filled it from the
            // maxBombCount held before the upgrade.
            SetUpgradeValue(upgradeCount);
        }

        HelmetEffectManager.Instance.CalPrimaryWeaponInstallTime(ref installDelay);

        // Runs after the upgrade, so the pool uses the upgraded bomb count.
        Load(weaponObject, maxBombCount, true);
        m_BombList = m_ObjectPool.GetObjectPoolList(m_WeaponId);

        SceneSingleton<WeaponManager>.Instance.bombCounterPanel.Init(maxBombCount);

        m_IsCharging = false;
    }

    /// <summary>
    /// For example, upgradeCount 2 reads index 1: damage 12, blast speed 2.7, blast life 0.36,
    /// travel 1, speed 1, delay 0.7 and 2 bombs.
    /// </summary>
    protected virtual void SetUpgradeValue(int upgradeCount)
    {
        damage = upgradeDamageArray[upgradeCount - 1];
        explosionMoveSpeed = upgradeRange_MoveSpeedArray[upgradeCount - 1];
        explosionLifeTime = upgradeRange_LifeTimeArray[upgradeCount - 1];
        lifeDistance = upgradeMove_LifeDistanceArray[upgradeCount - 1];
        speed = upgradeMove_SpeedArray[upgradeCount - 1];
        installDelay = upgradeInstallDelayArray[upgradeCount - 1];
        maxBombCount = upgradeMaxBombCount[upgradeCount - 1];
        m_RemainBombCount = maxBombCount;
    }

    public override int GetUpgradeCount()
    {
        return upgradeDamageArray.Length;
    }

    public override void OnBulletTime()
    {
        // The aiming guide appears in bullet time unless the secondary weapon is the active mode.
        if (SceneSingleton<WeaponManager>.Instance.attackMode != WeaponManager.AttackMode.Secondary)
            m_Player.SetDirectionGuide(true);
    }

    public override void OnEndBulletTime()
    {
        m_Player.SetDirectionGuide(false);
    }

    public override void StartWeapon(Vector3 position)
    {
        // A press during a charge is ignored, so the timer is not restarted.
        if (m_IsCharging)
            return;

        PlayStartWeaponSound();

        SceneSingleton<WeaponManager>.Instance.SetAttackMode(WeaponManager.AttackMode.Primary);
        m_Player.SetAttackState();
        // A positive delay starts charging from 0. A delay of 0 or less skips the panel and fires
        // in the same call.
        if (installDelay > 0f)
        {
            SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Active();

            m_IsCharging = true;
            m_InstallDelay = 0f;
        }
        else
        {
            StopWeapon();
            ShotProjectile();
            m_Player.SetAttackState();
        }
    }

    /// <summary>
    /// Cancels only an active charge. The bomb count is untouched because it is spent only in
    /// ShotProjectile.
    /// </summary>
    public override void StopWeapon()
    {
        if (m_IsCharging == false)
            return;

        m_IsCharging = false;

        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();

        // Moves the attack mode to Idle only if it is still Primary.
        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Primary, WeaponManager.AttackMode.Idle);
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

    public override bool IsAttackMoiton()
    {
        return m_IsCharging;
    }

    void Update()
    {
        if (m_IsCharging == false)
            return;

        // The panel shows elapsed over delay, for example 0.35 / 0.7 = 0.5. The check runs before
        // adding time, so firing happens on the first frame the elapsed time reaches the delay.
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue(m_InstallDelay / installDelay);
        if (m_InstallDelay >= installDelay)
        {
            // StopWeapon clears charging first, so the next Update does not fire again.
            StopWeapon();
            ShotProjectile();
        }
        else
        {
            m_InstallDelay += Time.deltaTime;
        }
    }

    /// <summary>
    /// The spawn point comes from the player's current transform, not from the position given to
    /// StartWeapon.
    /// </summary>
    protected virtual void ShotProjectile()
    {
        m_Player.OnFinishAttack();

        DecreaseRemainCount();

        // The free facing is snapped to one of 8 directions, and the bomb starts bombStartPosition
        // ahead along it.
        var direction = Utils.FreeTo8Direction(m_Player.direction);
        var position = m_Player.transform.position;
        position += direction * bombStartPosition;

        var go = GetObject(m_WeaponId);
        go.transform.position = position;
        var bomb = go.GetComponent<ChickenBomb>();

        bomb.Init(direction, damage, explosionMoveSpeed, explosionLifeTime, lifeDistance, speed, m_WeaponId, minCoolTime);
    }
}
