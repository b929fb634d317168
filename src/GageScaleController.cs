/*
 * Draws a gauge by setting an Image's RectTransform width between minWidth and maxWidth from a 0–1
 * fill. SetValue clamps the target and either jumps to it, or, when showAnimation and the call
 * both allow it, lets Update step the fill toward it each frame. SetGageScale applies the width
 * and hides the image at zero. When the goal is reached it ends the animation and invokes
 * OnAniComplete. Animation only rises: a goal below the current fill is applied at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class GageScaleController : MonoBehaviour
{
    public System.Action OnAniComplete;

    public int minWidth;
    public int maxWidth;
    public float animationSpeed = 0.02f;
    public bool showAnimation;

    public bool UseAccelAnimation = true;

    private Image m_GageImage;
    private RectTransform m_RectTransform;

    private Vector2 m_DefaultSize;

    private float m_GoalValue;
    private float m_CurrentPercent;

    private bool m_DuringAnimation = false;

    void Awake()
    {
        m_GageImage = GetComponent<Image>();
        m_RectTransform = GetComponent<RectTransform>();
        // Only the x of this size is changed later, so the height set up in the layout is kept.
        m_DefaultSize = m_RectTransform.sizeDelta;
    }

    public void Reset()
    {
        m_DuringAnimation = false;
        m_CurrentPercent = 0;
        m_GoalValue = 0;
        m_DefaultSize.x = minWidth;
        m_RectTransform.sizeDelta = m_DefaultSize;
    }

    public void SetValue(float value, float maxValue, bool showAni = true)
    {
        // A zero maximum is treated as an empty gauge rather than dividing by zero.
        if(maxValue == 0)
        {
            SetValue(0, showAni);
            return;
        }

        SetValue(value / maxValue, showAni);
    }

    public void SetValue(float setPercent, bool showAni = true)
    {
        // For example, 150 of 100 gives 1.5, which is clamped to 1.
        if(setPercent > 1f)
        {
            setPercent = 1f;
        }
        else if(setPercent <= 0.0001f)  // float형이라 오차 범위 설정. 완전히 0이 아니면서
        {
            setPercent = 0;
        }

        if (this.showAnimation && showAni)
        {
            m_DuringAnimation = true;
        }
        else
        {
            m_CurrentPercent = setPercent;
        }
        m_GoalValue = setPercent;
        m_GageImage.enabled = true;
        // Non-animated calls pass false here, so they never raise OnAniComplete.
        SetGageScale(m_CurrentPercent, showAni);
    }

    private void SetGageScale(float newPercent, bool callBack = true)
    {
        if (newPercent >= m_GoalValue)
        {
            newPercent = m_GoalValue;
            m_DuringAnimation = false;
        }

        m_CurrentPercent = newPercent;
        // For example, with minWidth 10, maxWidth 210 and a fill of 0.25, the width is 200 * 0.25
        // + 10 = 60.
        m_DefaultSize.x = (maxWidth - minWidth) * (newPercent) + minWidth;
        m_RectTransform.sizeDelta = m_DefaultSize;
        m_GageImage.enabled = newPercent > 0;

        if (newPercent >= m_GoalValue && callBack)
        {
            RunOnAniCompleteAction();
        }
    }

    void Update()
    {
        if (showAnimation && m_DuringAnimation)
        {
            if (UseAccelAnimation)
            {
                // Each step is proportional to the remaining distance, with a floor of 0.0002 so
                // the fill reaches its goal. With 0.5 left, speed 0.02 and a delta of 0.016, the
                // step is 0.00016, so the floor applies.
                m_CurrentPercent += Mathf.Max(0.0002f, (m_GoalValue - m_CurrentPercent) * (animationSpeed * Time.deltaTime));
            }
            else
            {
                // Linear mode adds animationSpeed of fill per second.
                m_CurrentPercent += animationSpeed * Time.deltaTime;
            }

            this.SetGageScale(m_CurrentPercent);
        }
    }

    private void RunOnAniCompleteAction()
    {
        if (OnAniComplete == null)
        {
            return;
        }

        OnAniComplete.Invoke();
    }
}
