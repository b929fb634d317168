/*
 * Animates a Text number toward a new value in steps, and shows a platinum coin counter that uses
 * it. NumberUiAnimation adds a fixed slice every animationSpeed seconds until the goal is passed
 * or 60 steps elapse, then snaps to the goal. PlatinumCoinViewer polls Global's coin count each
 * frame, starts the animation on change and, after the first change, shows the gained or lost
 * amount.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class NumberUiAnimation : MonoBehaviour
{
    public bool showAnimation = true;
    public bool showComma = true;
    public bool defaultValueIsZero = true;
    public int valueSlice = 15;
    public float animationSpeed = 0.05f;

    private const int k_AnimationMaxCount = 60;

    private Text m_Text;
    private bool isDurationAni;
    private int m_CurrentValue;
    private int m_GoalValue;
    private int m_SliceValue;
    private float m_AnimationSpeed;

    private int m_AnimateCount;

    private void Awake()
    {
        m_Text = GetComponent<Text>();
        if (defaultValueIsZero)
        {
            SetText(0);
        }
    }

    public void SetValue(int value)
    {
        if (!showAnimation)
        {
            // Clearing the flag cancels any animation still running so Update cannot overwrite
            // this value.
            isDurationAni = false;
            SetText(value);
            return;
        }

        m_AnimateCount = 0;
        m_GoalValue = value;
        m_AnimationSpeed = animationSpeed;
        isDurationAni = true;

        // The step is a fifteenth of the distance by default, e.g. 0 to 1000 gives 66 per step;
        // integer division gives 0 for small gaps, so a step of 1 toward the goal is used instead.
        m_SliceValue = (m_GoalValue - m_CurrentValue) / valueSlice;
        if (m_SliceValue == 0)
        {
            m_SliceValue = m_GoalValue > m_CurrentValue ? 1 : -1;
        }
    }

    private void SetText(int value)
    {
        // m_CurrentValue always matches the displayed number, so the next SetValue starts from
        // what is on screen.
        m_CurrentValue = value;

        if (showComma)
            m_Text.text = value.ToString("#,##0");
        else
            m_Text.text = value.ToString();
    }

    private void Update()
    {
        if (!isDurationAni)
            return;

        // Counts down in scaled time; adding animationSpeed back keeps leftover time instead of
        // resetting it.
        m_AnimationSpeed -= Time.deltaTime;
        if (m_AnimationSpeed <= 0)
        {
            m_AnimationSpeed += animationSpeed;
            SetText(m_CurrentValue + m_SliceValue);
            m_AnimateCount++;
            // With 1000 in steps of 66, the 16th step reaches 1056 and is replaced by 1000; the
            // 60-step cap bounds slow ±1 animations.
            if ((m_SliceValue > 0 && m_CurrentValue > m_GoalValue) ||
                ((m_SliceValue < 0 && m_CurrentValue < m_GoalValue) || m_AnimateCount > k_AnimationMaxCount))
                // <- 증가 중에 목표값 이상이 될경우, 감소 중에 목표값 이하가 될경우
            {
                SetText(m_GoalValue);
                isDurationAni = false;
            }
        }
    }
}

public class PlatinumCoinViewer : MonoBehaviour
{
    public GameObject coinUpObject;
    public Text coinUpText;
    public GameObject minusText;

    private NumberUiAnimation numberAnimation;
    private bool m_Started;
    private int m_OldCoin;

    private void Awake()
    {
        // Expects a NumberUiAnimation on the same object.
        numberAnimation = GetComponent<NumberUiAnimation>();
    }

    private void Update()
    {
        if (!Global.Instance.isInitialized)
            return;

        // Compares the integer-truncated balance to the last seen one; the first detected change,
        // including the initial load, only sets the baseline without showing a delta.
        if ((int)Global.Instance.platinumCoin != m_OldCoin)
        {
            if (m_Started)
            {
                int value = (int)Global.Instance.platinumCoin - m_OldCoin;
                if (value > 0)
                {
                    coinUpText.text = value.ToString("#,##0");
                    minusText.SetActive(false);
                    coinUpObject.SetActive(true);
                }
                else if (value < 0)
                {
                    // Losses show their absolute value with the minus object enabled.
                    coinUpText.text = Mathf.Abs(value).ToString("#,##0");
                    minusText.SetActive(true);
                    coinUpObject.SetActive(true);
                }
            }

            m_OldCoin = (int)Global.Instance.platinumCoin;
            numberAnimation.SetValue(m_OldCoin);

            m_Started = true;
        }
    }
}
