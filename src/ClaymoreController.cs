/*
 * Plants claymores after a standing charge. StartWeapon shows an install marker in front of the
 * player and starts a timer, and Update advances it and fills the timer panel. When the timer
 * reaches installDelay, StopWeapon ends the charge and StartClaymore spends one bomb and places a
 * pooled Claymore at the marker. Moving, pull-back and electric events all call StopWeapon, which
 * cancels a charge in progress. Init applies the upgrade tier and the helmet install-time
 * modifier, then preloads the mine and explosion pools.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ClaymoreController : PrimaryWeaponController
{
    public AudioClip plantClip;
    public GameObject installMachine;
    public GameObject claymoreExplosionPrefab;
    /// <summary>
    /// This array is read with the same tier index as the delay and damage arrays, while
    /// GetUpgradeCount reports the damage array's length.
    /// </summary>
    public int[] upgradeMaxBombCount = {2, 2, 3};

    [Header("Upgrade Install Speed")]
    public float installDelay = 3f;
    public float[] upgradeInstallDelayArray = {2.7f, 2.4f, 2.1f};

    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = {16, 17, 18};
    /// <summary>
    /// How far along the player's facing direction the install marker is placed.
    /// </summary>
    float m_InstallPosition = 0.3f;

    bool m_IsCharging = false;
    float m_InstallDelay = 0;

    void Validate()
    {
        if (upgradeMaxBombCount.Length != upgradeInstallDelayArray.Length)
        {
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradeInstallSpeed.Length");
        }

        if (upgradeMaxBombCount.Length != upgradeDamageArray.Length)
        {
            Debug.LogWarning("Must : upgradeFireCount.Length == upgradeDamageArray.Length");
        }
    }

    public override void Init()
    {
        base.Init();
        // For example, a next upgrade count of 4 gives tier 3 and index 2: installDelay 2.1,
        // damage 18 and 3 bombs.
        int upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
        if (upgradeCount > 0)
        {
            installDelay = upgradeInstallDelayArray[upgradeCount - 1];
            damage = upgradeDamageArray[upgradeCount - 1];
            maxBombCount = upgradeMaxBombCount[upgradeCount - 1];
            m_RemainBombCount = maxBombCount;
        }

        HelmetEffectManager.Instance.CalPrimaryWeaponInstallTime(ref installDelay);

        // Both pools are sized to maxBombCount, one for the mines and one for their explosions.
        Load(weaponObject, (int)maxBombCount);
        SceneSingleton<ExplosionManager>.Instance.Load(claymoreExplosionPrefab, (int)maxBombCount);

        m_BombList = m_ObjectPool.GetObjectPoolList(m_WeaponId);

        SceneSingleton<WeaponManager>.Instance.bombCounterPanel.Init((int)maxBombCount);

        m_IsCharging = false;
        installMachine.SetActive(false);
    }

    public override int GetUpgradeCount()
    {
        return upgradeDamageArray.Length;
    }

    public override void StartWeapon(Vector3 position)
    {
        if (m_IsCharging)
        {
            return;
        }
        PlayStartWeaponSound();
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Active();
        SceneSingleton<WeaponManager>.Instance.SetAttackMode(WeaponManager.AttackMode.Primary);
            m_Player.SetAttackState();
        installMachine.SetActive(true);
        installMachine.transform.position = m_Player.transform.position + m_Player.direction * m_InstallPosition;
        // Only a positive installDelay starts the charge; otherwise m_IsCharging stays false and
        // the guard in StopWeapon returns at once.
        if (installDelay > 0)
        {
            m_IsCharging = true;
            m_InstallDelay = 0;
        }
        else
        {
            StopWeapon();
        }
    }

    public override void StopWeapon()
    {
        if (!m_IsCharging)
        {
            return;
        }
        m_IsCharging = false;
        installMachine.SetActive(false);
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();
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
        if (!m_IsCharging)
        {
            return;
        }
        // The panel shows a 0..1 fraction; for example, 1.2 s of a 2.4 s delay shows 0.5.
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue(m_InstallDelay / installDelay);

        if (m_InstallDelay >= installDelay)
        {
            // StopWeapon only deactivates the marker, so StartClaymore can still read its position
            // to place the mine.
            StopWeapon();
            StartClaymore();
        }
        else
        {
            m_InstallDelay += Time.deltaTime;
        }
    }

    void StartClaymore()
    {
        m_Player.OnFinishAttack();
        DecreaseRemainCount();
        installMachine.SetActive(false);
        SoundManager.Instance.PlayEffect2(plantClip);
        // The pool key is the weapon id, the same pool that Init filled through Load.
        GameObject go = GetObject(m_WeaponId);
        go.transform.position = installMachine.transform.position;
        Claymore claymore = go.GetComponent<Claymore>();
        claymore.Init((int)damage, m_WeaponId);
    }
}
