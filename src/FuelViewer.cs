/*
 * Shows the fuel count, a fuel gauge and a countdown to the next fuel charge. During the start
 * delay it shows the values read on the first frame and keeps the countdown current. After the
 * delay, Update re-reads Global through SetFuelValue once per second. The static fields keep the
 * last values across instances, and OnEnable redraws from them without animation. When fuel is
 * unlimited, OnEnable goes straight to SetFuelValue, which turns the component off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GageScaleController))]
public class FuelViewer : MonoBehaviour
{
    private static int m_MaxFuel = 0;
    private static int m_Fuel = 0;
    /// <summary>
    /// The first OnEnable skips reading Global and draws the static defaults of zero, which the
    /// gauge treats as empty.
    /// </summary>
    private static bool isFirstRun = true;

    public Text fuelText;
    public Text fuelChargeTimeText;
    public Color unlimitedFuelTextColor;
    public float startDelay = 1f;

    private GageScaleController m_GageScaler;
    private float m_ElapseTime = 0f;
    private float m_StartDelay;

    void Awake()
    {
        m_GageScaler = GetComponent<GageScaleController>();
    }

    void Update()
    {
        if (!GameData.Instance.isInitialized)
        {
            return;
        }

        if (m_StartDelay < startDelay)
        {
            if (m_StartDelay == 0)
            {
                m_Fuel = (int)Global.Instance.GetFuel();
                m_MaxFuel = GameData.Instance.levels[(int)Global.Instance.level].maxFuel;
                this.fuelText.text = m_Fuel.ToString() + "/" + m_MaxFuel;
            }

            this.SetTimeText();

            m_StartDelay += Time.deltaTime;
        }
        else
        {
            // m_ElapseTime starts at 0, so the first refresh happens on the first frame after the
            // delay and then once every second.
            m_ElapseTime -= Time.deltaTime;
            if (m_ElapseTime <= 0)
            {
                SetFuelValue();
                m_ElapseTime = 1f;
            }
        }
    }

    void OnEnable()
    {
        if (GameData.Instance.isInitialized && Global.Instance.IsUnlimitedFuel())
        {
            // Unlimited fuel skips the start delay.
            m_StartDelay = startDelay;
            SetFuelValue();
        }
        else
        {
            if(isFirstRun)
            {
                isFirstRun = false;
            }
            else
            {
                m_Fuel = (int)Global.Instance.GetFuel();
                m_MaxFuel = GameData.Instance.levels[(int)Global.Instance.level].maxFuel;
            }
            this.m_GageScaler.SetValue(m_Fuel, m_MaxFuel, false);
            this.fuelText.text = m_Fuel.ToString() + "/" + m_MaxFuel;
        }
    }

    void SetFuelValue()
    {
        m_Fuel = (int)Global.Instance.GetFuel();
        m_MaxFuel = GameData.Instance.levels[(int)Global.Instance.level].maxFuel;
        this.m_GageScaler.SetValue(m_Fuel, m_MaxFuel);
        this.fuelText.text = m_Fuel.ToString() + "/" + m_MaxFuel;

        SetTimeText();

        if (Global.Instance.IsUnlimitedFuel())
        {
            // Disabling the component stops Update's polling, and the count is recolored to mark
            // unlimited fuel.
            enabled = false;
            fuelText.color = unlimitedFuelTextColor;
        }
    }

    void SetTimeText()
    {
        // The countdown is hidden only when fuel equals the maximum exactly.
        if(m_Fuel == m_MaxFuel)   // 풀일때
        {
            this.fuelChargeTimeText.enabled = false;
        }
        else
        {
            this.fuelChargeTimeText.enabled = true;

            TimeSpan elapsed = Utils.GetElapsedTime(Global.Instance.fuelChargeTime);
            int chargingTime = GameData.Instance.etc.fuelChargeTime ;
            // For example, with a charge time of 300 s and 1000 s elapsed: 1000 % 300 = 100, so
            // 200 s remain.
            int remainSecond = chargingTime - (int)(elapsed.TotalSeconds % chargingTime);

            this.fuelChargeTimeText.text = Utils.TimeToStringMMSS (remainSecond);
        }
    }
}
