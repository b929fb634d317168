/*
 * Base class for secondary weapons limited by an amount of fuel rather than a shot count. m_Fuel
 * holds the remaining amount as an ObscuredFloat from the anti-cheat library. Subclasses spend it
 * through DecreaseFuel, which refreshes the gauge, button state, usage logs and stage score on
 * each call.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class FuelSecondaryWeaponController : SecondaryWeaponController
{
    public float fuel = 5f;
    public float[]  upgradeDurationArray = new float[] { 6f, 7f, 8f };

    protected ObscuredFloat m_Fuel;

    protected bool m_IsFire;

    /// <summary>
    /// The weapon stays usable while any fuel remains.
    /// </summary>
    public override bool canUse { get { return m_Fuel > 0f; } }

    public override float GetRemainedFireCount() { return m_Fuel; }
    public override int GetUpgradeCount() { return upgradeDurationArray.Length; }

    /// <summary>
    /// Subclasses must override both methods; the defaults only log an error.
    /// </summary>
    public override void StartWeapon( Vector3 position ) { Debug.LogError( this.gameObject.name + " is not Implement StartWeapon" ); }
    public override void StopWeapon() { Debug.LogError( this.gameObject.name + " is not Implement StopWeapon" ); }

    public override float GetMaxFireCount() { return fuel; }

    public override void RefillFireCount()
    {
        m_Fuel = fuel;

        m_UseCountGage.gage = m_Fuel;
        m_UseCountGage.SetGageBar();
        SetButtonInteractable();
    }

    public override void SetFireCount( float value )
    {
        if (isInfinity)
            return;

        m_Fuel = value;

        // Caps the value at a full tank.
        if ( m_Fuel > fuel )
        {
            m_Fuel = fuel;
        }

        m_UseCountGage.gage = m_Fuel;
        m_UseCountGage.SetGageBar();
    }

    protected void DecreaseFuel( float value )
    {
        if ( !isInfinity )
        {
            m_Fuel -= value;

            // Clamps the fuel at zero, then tries a refill, falling back to a recharge when the
            // weapon is rechargeable.
            if ( m_Fuel < 0f )
            {
                m_Fuel = 0f;
                if ( !TryRefillFireCount() && rechargeable )
                {
                    RechargeFireCount();
                }
            }

            Global.Instance.IncreaseLog( "UseAllSecondary", 1, string.Empty );
            Global.Instance.IncreaseLog( "UseWeapon", 1, m_WeaponId );
        }
        
        m_UseCountGage.gage = m_Fuel;
        m_UseCountGage.SetGageBar();
        SetButtonInteractable();

        Singleton<StageScoreManager>.Instance.AddSecondaryWeaponUseCount();
    }
}
