/*
 * Resets a pooled object's child sprites to their starting colors, can give its body a random
 * half-turn, and can fade it out after a random delay. Awake caches each child SpriteRenderer's
 * color, and Init restores those colors and schedules StartDisappear. Update then fades every
 * sprite and deactivates the object, and deactivation cancels pending invokes through OnDisable.
 */
using UnityEngine;

public class DisappearObject : MonoBehaviour
{
    protected const float k_FlipRandomRate = 0.5f;

    public Transform bodyTransform;
    public bool isRandomFlipHorizontally;
    public bool isRandomFlipVertically;
    public bool isDisappear;
    public float minDisappearStartTime = 2f;
    public float maxDisappearStartTime = 4f;
    public float disappearTime = 2f;

    protected SpriteRenderer[] m_SpriteRendererArray;
    protected Color[] m_SpriteColorArray;

    protected bool m_IsDisappear;
    protected float m_DisappearTimer;

    protected virtual void Awake()
    {
        m_SpriteRendererArray = transform.GetComponentsInChildren<SpriteRenderer>();
        m_SpriteColorArray = new Color[m_SpriteRendererArray.Length];
        for (int i = 0; i < m_SpriteRendererArray.Length; i++)
        {
            m_SpriteColorArray[i] = m_SpriteRendererArray[i].color;
        }
    }

    protected void OnDisable()
    {
        CancelInvoke();
    }

    public void Init()
    {
        CancelInvoke();

        m_IsDisappear = false;
        for (int i = 0; i < m_SpriteRendererArray.Length; i++)
        {
            m_SpriteRendererArray[i].color = m_SpriteColorArray[i];
        }
        // Each turn has a 50% chance. Rotate adds to the current rotation, so repeated Init calls
        // on a reused object add up their turns.
        if (isRandomFlipHorizontally && Random.value < k_FlipRandomRate)
        {
            bodyTransform.Rotate(Vector3.forward * 180f);
        }
        if (isRandomFlipVertically && Random.value < k_FlipRandomRate)
        {
            bodyTransform.Rotate(Vector3.up * 180f);
        }
        if (isDisappear)
        {
            Invoke("StartDisappear", Random.Range(minDisappearStartTime, maxDisappearStartTime));
        }
    }

    public void OnDeactive()
    {
        gameObject.SetActive(false);
    }

    protected void StartDisappear()
    {
        m_IsDisappear = true;
        m_DisappearTimer = 0f;
    }

    protected virtual void UpdateDisappear()
    {
        if (m_IsDisappear)
        {
            if (m_DisappearTimer <= disappearTime)
            {
                for (int i = 0; i < m_SpriteRendererArray.Length; i++)
                {
                    // Lerping to Color.clear lowers RGB as well as alpha: with disappearTime 2 and
                    // the timer at 1, each channel is halfway to zero.
                    m_SpriteRendererArray[i].color = Color.Lerp(m_SpriteColorArray[i], Color.clear, m_DisappearTimer / disappearTime);
                }
                m_DisappearTimer += Time.deltaTime;
            }
            else
            {
                OnDeactive();
            }
        }
    }

    protected virtual void Update()
    {
        UpdateDisappear();
    }
}
