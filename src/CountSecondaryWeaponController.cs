/*
 * Serves as the base for secondary weapons limited by a shot count. It tracks the remaining shots
 * against maxFireCount and reports canUse from them. Every change to the count also updates the
 * use-count gauge, and most changes also refresh the button. Subclasses call DecreaseFireCount
 * once for each shot.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public abstract class CountSecondaryWeaponController : SecondaryWeaponController
{
    [Header("(Upgrade) Count")]
    public ObscuredInt maxFireCount = 1;
    /// <summary>
    /// The length of this array is the number of upgrade tiers reported by GetUpgradeCount.
    /// </summary>
    public ObscuredInt[] upgradeFireCount = {2, 3};
    public override bool canUse
    {
        get
        {
            return m_RemainedFireCount > 0;
        }
    }

    public override void Init()
    {
        base.Init();
        m_RemainedFireCount = maxFireCount;
    }

    public override int GetUpgradeCount()
    {
        return upgradeFireCount.Length;
    }

    public override float GetRemainedFireCount()
    {
        return m_RemainedFireCount;
    }

    public override float GetMaxFireCount()
    {
        return maxFireCount;
    }

    public override void SetFireCount(float value)
    {
        if (isInfinity)
        {
            return;
        }
        // The value is truncated and capped at maxFireCount; for example, 5.7 with a max of 3
        // gives 3. In infinity mode the call is ignored.
        m_RemainedFireCount = (int)value;
        if (m_RemainedFireCount > maxFireCount)
        {
            m_RemainedFireCount = maxFireCount;
        }
        m_UseCountGage.gage = m_RemainedFireCount;
        m_UseCountGage.SetGageBar();
    }

    public override void RefillFireCount()
    {
        m_RemainedFireCount = maxFireCount;
        m_UseCountGage.gage = m_RemainedFireCount;
        m_UseCountGage.SetGageBar();
        SetButtonInteractable();
    }

    protected void DecreaseFireCount()
    {
        if (!isInfinity)
        {
            m_RemainedFireCount--;
            // Short-circuit order: a refill is tried only once the count reaches zero, and a
            // recharge only if that refill fails and the weapon is rechargeable.
            if (m_RemainedFireCount <= 0 && !TryRefillFireCount() && rechargeable)
            {
                RechargeFireCount();
            }

            // Usage is logged only when the count is actually spent, not in infinity mode.
            Global.Instance.IncreaseLog("UseAllSecondary", 1, string.Empty);
            Global.Instance.IncreaseLog("UseWeapon", 1, m_WeaponId);
        }

        m_UseCountGage.gage = m_RemainedFireCount;
        m_UseCountGage.SetGageBar();
        SetButtonInteractable();
        // The stage score counts the use even in infinity mode.
        Singleton<StageScoreManager>.Instance.AddSecondaryWeaponUseCount();
    }
}
