using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Base for secondary weapons with a limited fire count, an optional timed recharge, and a
/// use-count gauge.
/// </summary>
public abstract class SecondaryWeaponController : WeaponController
{
    public Sprite playerWeaponImage;
    public bool rechargeable;
	public float rechargeTime = 1f;

    protected ISecondaryWeaponGagePanel m_UseCountGage;
    protected ObscuredInt m_RemainedFireCount;

    protected float m_WeaponMoveSpeed = 1f;

    /// <summary>
    /// Set only when rechargeable; while true, the disabled button shows blue instead of red.
    /// </summary>
    bool m_IsInRecharing;
    float m_ElapsedChargingTime;

    public bool isInfinity;

    /// <summary>
    /// This is used to check if we can use the weapon or not.
    /// </summary>
    public virtual bool canUse { get { return false; } }

    /// <summary>
    /// Refills fire count to default amount.
    /// </summary>
    public abstract void RefillFireCount();

    /// <summary>
    /// Getter of remained fire count
    /// </summary>
    /// <returns>remained fire count</returns>
    public abstract float GetRemainedFireCount();

    /// <summary>
    /// Getter of max fire count
    /// </summary>
    /// <returns>max possible fire count</returns>
    public abstract float GetMaxFireCount();

    /// <summary>
    /// Setter of fire count
    /// </summary>
    /// <param name="value">target fire count</param>
    public abstract void SetFireCount(float value);

    /// <summary>
    /// You can call this once; 
    /// </summary>
    public override void Init()
    {
        base.Init();

        // A gauge set earlier through SetGageBar is kept across calls to Init.
        if (m_UseCountGage == null)
        {
            m_UseCountGage = SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountGage;
        }

        ResetCharging();
    }

    public override Color GetDisableButtonColor()
    {
        if (m_IsInRecharing)
        {
            return Color.blue;
        }

        return Color.red;
    }

    public virtual void SetPlayerMoveState(bool isMoving, ref Vector3 moveDistance)
    {
        if (isMoving)
        {
            m_Player.SetAttack2MoveState();
        }
        else
        {
            m_Player.SetAttack2IdleState();
        }
    }

    public float GetWeaponMoveSpeed()
    {
        return m_WeaponMoveSpeed;
    }

    /// <summary>
    /// Tries to refill fire count with helmet stats
    /// </summary>
    protected bool TryRefillFireCount()
    {
        if (HelmetEffectManager.Instance.RefillSecondaryWeapon() == true)
        {
            m_Player.ShowHelmetEffect();
            SceneSingleton<StageManager>.Instance.AddNotice(GameData.Instance.text["HelmetEffRun_RefillSecondaryWeapon"]);
            RefillFireCount();
            return true;
        }

        return false;
    }

    protected void RechargeFireCount()
    {
        // Weapons that are not rechargeable never start the timer.
        if (!rechargeable)
            return;

        m_IsInRecharing = true;
        m_ElapsedChargingTime = 0f;
    }

    public void ResetCharging()
    {
        if (!rechargeable)
            return;

        m_IsInRecharing = false;
        SceneSingleton<WeaponManager>.Instance.SetSecondaryButtonIconCoolAmount(1f);
    }

    protected virtual void Update()
    {
        if (m_IsInRecharing)
        {
            // The refill happens one frame after the bar reaches full, since the time check runs
            // before the increment.
            if (m_ElapsedChargingTime >= rechargeTime)
            {
                RefillFireCount();
                ResetCharging();
            }
            else
            {
                m_ElapsedChargingTime += Time.deltaTime;
                // Fills the button icon from 0 to 1 over rechargeTime.
                SceneSingleton<WeaponManager>.Instance.SetSecondaryButtonIconCoolAmount(m_ElapsedChargingTime / rechargeTime);
            }
        }
    }

    /// <summary>
    /// Calls this method to set the button interatable or not by checking canUse property
    /// </summary>
    public virtual void SetButtonInteractable()
    {
        SceneSingleton<WeaponManager>.Instance.secondaryButtonInteractable = canUse;
    }

    protected override void PlayStartWeaponSound()
    {
        SoundManager.Instance.PlayEffect2(startWeaponClip);
    }

    protected void SetGageBar(float maxCount, ISecondaryWeaponGagePanel gagePanel)
    {
        // Hides the current gauge before switching to the new panel, so only one is shown.
        OffGageBar();
        m_UseCountGage = gagePanel;
        m_UseCountGage.gage = maxCount;
        m_UseCountGage.maxGage = maxCount;
        m_UseCountGage.Init();
        m_UseCountGage.SetGageBar();
    }

    protected void OffGageBar()
    {
        m_UseCountGage.Show(false);
    }

    protected void OnGageBar()
    {
        m_UseCountGage.Show(true);
    }
}
