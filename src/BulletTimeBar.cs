/*
 * Tracks a bullet-time amount, kept between zero and its maximum, and shows it by scaling a bar's
 * width. Alpha is set through the CanvasGroup found in Awake.
 */
using UnityEngine;

public class BulletTimeBar : MonoBehaviour
{
    public RectTransform bulletTimeRectTransform;
    CanvasGroup m_CanvasGroup;

    float m_MaxBulletTime = 10.0f;
    float m_BulletTime = 10.0f;

    public float maxBulletTime
    {
        get { return m_MaxBulletTime; }
        set { m_MaxBulletTime = value; }
    }

    public float bulletTime
    {
        get { return m_BulletTime; }
        set { m_BulletTime = value; }
    }

    void Awake()
    {
        m_CanvasGroup = GetComponent<CanvasGroup>();
    }

    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        // Refills to the maximum each time the object is enabled, but the bar keeps its old scale
        // until SetBulletTimeBar runs.
        m_BulletTime = m_MaxBulletTime;
    }

    public void DecreaseBulletTime(float value)
    {
        m_BulletTime -= value;
        if (m_BulletTime < 0.0f)
        {
            m_BulletTime = 0.0f;
        }
        SetBulletTimeBar();
    }

    public void IncreaseBulletTime(float value)
    {
        m_BulletTime += value;
        if (m_BulletTime > m_MaxBulletTime)
        {
            m_BulletTime = m_MaxBulletTime;
        }
        SetBulletTimeBar();
    }

    public void SetBulletTimeBar()
    {
        Vector3 scale = bulletTimeRectTransform.localScale;
        // The width fraction is the current amount over the maximum, so 2.5 of 10 gives an x scale
        // of 0.25; the y and z scale keep their values.
        scale.x = m_BulletTime / m_MaxBulletTime;
        bulletTimeRectTransform.localScale = scale;
    }

    public void SetAlpha(float value)
    {
        m_CanvasGroup.alpha = value;
    }
}
