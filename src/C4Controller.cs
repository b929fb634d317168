/*
 * Controls the C4 weapon with a single bomb in play. The first press offsets the spawn point
 * toward the player's facing, takes a pooled C4 and initialises it with upgraded damage, extra
 * blast count and install delay. A later press while that bomb is armed hits it with damage equal
 * to its hp. Player movement, pull-back and electric events cancel a bomb that is still
 * installing. The bomb calls back ReadyToExplosion when armed and C4Deactived when gone, and these
 * drive the cooldown flags and the button icon.
 */
using UnityEngine;

public class C4Controller : PrimaryWeaponController
{
    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = new int[] { 16, 17, 18, 18 };

    [Header("Upgrade Range")]
    public int extraExplosionCount;
    public int[] upgradeExtraExplosionCountArray = new int[] { 1, 2, 2, 2 };

    [Header("Upgrade InstallSpeed")]
    public float installDelay = 1.5f;
    public float[] upgradeInstallDelayArray = new float[] { 1.35f, 1.2f, 1.05f, 0.9f };

    public Sprite activeButtonIconSprite;

    C4 m_CurrentBomb;

    float m_ElapsedCoolTime;
    bool m_IsInCoolTime;
    bool m_HasCoolTime;
    /// <summary>
    /// With a cooldown of 0, Update finishes the cooldown on its first check (0 &gt;= 0), so the
    /// division by k_CoolTime below is never reached.
    /// </summary>
    readonly float k_CoolTime = 0f;

    float m_StartPosition = 0.1f;

    /// <summary>
    /// Usable to place when no active bomb exists, or to detonate when the bomb is armed. It is
    /// blocked during cooldown and while a bomb is still installing.
    /// </summary>
    public override bool canUse
    {
        get
        {
            if (m_IsInCoolTime)
                return false;

            if (isBombInstalled == false)
                return true;

            if (m_CurrentBomb.state == C4.State.WaitExplosion)
                return true;

            return false;
        }
    }

    /// <summary>
    /// A pooled bomb that was deactivated counts as not installed even though m_CurrentBomb still
    /// points at it.
    /// </summary>
    bool isBombInstalled
    {
        get
        {
            if (m_CurrentBomb == null || m_CurrentBomb.gameObject.activeSelf == false)
                return false;

            return true;
        }
    }

    void Validate()
    {
        if (upgradeDamageArray.Length != upgradeExtraExplosionCountArray.Length)
        {
            Debug.LogError("Must : upgradeDamageArray.Length == upgradeExtraExplosionCountArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeInstallDelayArray.Length)
        {
            Debug.LogError("Must : upgradeDamageArray.Length == upgradeInstallDelayArray.Length");
        }
    }

    public override void Init()
    {
        base.Init();

        // For example, if the next upgrade count is 3, upgradeCount is 2 and index 1 gives damage
        // 17, 2 extra blasts and a 1.2 s delay. At 1 or below, the inspector values stay.
        int upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
        if (upgradeCount > 0)
        {
            damage = upgradeDamageArray[upgradeCount - 1];
            extraExplosionCount = upgradeExtraExplosionCountArray[upgradeCount - 1];
            installDelay = upgradeInstallDelayArray[upgradeCount - 1];
        }

        // The helmet adjustment is applied after the upgrade choice, so it scales the upgraded
        // delay.
        HelmetEffectManager.Instance.CalPrimaryWeaponInstallTime(ref installDelay);

        // Forced to one bomb whatever the inspector holds.
        maxBombCount = 1;
        m_IsInCoolTime = false;

        m_BombList = m_ObjectPool.GetObjectPoolList(m_WeaponId);
        SceneSingleton<WeaponManager>.Instance.bombCounterPanel.Init(maxBombCount);
    }

    public override int GetUpgradeCount()
    {
        return upgradeDamageArray.Length;
    }

    public override void StartWeapon(Vector3 position)
    {
        position += m_Player.direction * m_StartPosition;

        if (isBombInstalled == false)
        {
            // A fresh placement clears the cooldown flag, so a bomb cancelled before arming is
            // usable again at once.
            m_HasCoolTime = false;

            DecreaseRemainCount();

            var go = GetObject(m_WeaponId);
            go.transform.position = position;

            m_CurrentBomb = go.GetComponent<C4>();
            m_CurrentBomb.Init(damage, installDelay, extraExplosionCount, m_WeaponId);

            SceneSingleton<WeaponManager>.Instance.SetPrimaryButtonIcon(activeButtonIconSprite);
            SceneSingleton<WeaponManager>.Instance.SetAttackMode(WeaponManager.AttackMode.Primary);

            m_Player.SetAttackState();
        }
        else
        {
            // Detonates the armed bomb. canUse only allows this branch when the bomb is in
            // WaitExplosion.
            m_CurrentBomb.OnHit(new HitInfo(m_CurrentBomb.hp));
        }
    }

    public override void StopWeapon()
    {
        if (isBombInstalled)
        {
            // The collision flag is cleared only when an install was actually cancelled.
            if (m_CurrentBomb.CancelInstall())
            {
                SceneSingleton<WeaponManager>.Instance.SetPlayerAndBombCollided(false);
            }
        }
    }

    public override Color GetDisableButtonColor()
    {
        if (m_IsInCoolTime)
            return Color.white;

        return Color.red;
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
        if (isBombInstalled == false)
            return false;

        if (m_CurrentBomb.state == C4.State.Install)
            return true;

        return false;
    }

    public void C4Deactived()
    {
        SceneSingleton<WeaponManager>.Instance.SetPrimaryButtonIcon(buttonIconSprite);
        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Primary, WeaponManager.AttackMode.Idle);

        StartCoolTime();
    }

    /// <summary>
    /// Marks that the coming deactivation should enter cooldown and releases the player from the
    /// attack pose.
    /// </summary>
    public void ReadyToExplosion()
    {
        m_HasCoolTime = true;
        m_Player.SetIdleState();
    }

    void Update()
    {
        if (m_IsInCoolTime == false)
            return;

        if (m_ElapsedCoolTime >= k_CoolTime)
        {
            FinishCoolTime();
            return;
        }

        m_ElapsedCoolTime += Time.deltaTime;
        SceneSingleton<WeaponManager>.Instance.SetPrimaryButtonIconCoolAmount(m_ElapsedCoolTime / k_CoolTime);
    }

    /// <summary>
    /// Does nothing if the player is dead. A bomb that never armed skips straight to
    /// FinishCoolTime.
    /// </summary>
    void StartCoolTime()
    {
        if (m_Player.IsDead())
            return;

        if (m_HasCoolTime)
        {
            m_IsInCoolTime = true;
            m_ElapsedCoolTime = 0f;
        }
        else
        {
            FinishCoolTime();
        }
    }

    void FinishCoolTime()
    {
        m_HasCoolTime = false;
        m_IsInCoolTime = false;

        SceneSingleton<WeaponManager>.Instance.SetPrimaryButtonInteractable();
    }
}
