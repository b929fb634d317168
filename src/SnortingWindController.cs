/*
 * Runs a timed snort. StartWinds shows the backdrop and area effector and places as many pooled
 * winds as GetObjectCount reports, each 1.5 units further down from the start point. Update then
 * counts elapsed time, and once the snorting time passes, it ends the winds and calls the callback
 * given to Init. Calling FinishWinds directly clears the active flag without calling the callback.
 */
using UnityEngine;

public class SnortingWindController : ObjectPoolController
{
    public delegate void OnFinishEvent();

    private const float k_WindInterval = 1.5f;

    public GameObject snortingWindObject;
    public GameObject snortingBack;
    public GameObject areaEffectorObject;

    public Transform windStartPositionTransform;

    private float m_SnortingTime = 3f;

    private float m_Timer;
    private bool m_IsActive;
    private OnFinishEvent m_CallbackFunction;

    private AreaEffector2D m_AreaEffector;
    private float m_OriginalForceMagnitude;

    public bool isActive
    {
        get
        {
            return m_IsActive;
        }
    }

    public float originalForceMagnitude
    {
        get
        {
            return m_OriginalForceMagnitude;
        }
    }

    public float forceMagnitude
    {
        get
        {
            return m_AreaEffector.forceMagnitude;
        }
        set
        {
            m_AreaEffector.forceMagnitude = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        m_AreaEffector = areaEffectorObject.GetComponent<AreaEffector2D>();
        // Saved once here so callers can set a capped force without building on earlier changes.
        m_OriginalForceMagnitude = m_AreaEffector.forceMagnitude;
    }

    public void Init(OnFinishEvent newCallbackFunction, float snortingTime)
    {
        base.Init();

        m_CallbackFunction = newCallbackFunction;
        m_SnortingTime = snortingTime;
        m_IsActive = false;
        snortingBack.SetActive(false);
        areaEffectorObject.SetActive(false);
    }

    public void StartWinds()
    {
        m_IsActive = true;
        m_Timer = 0f;
        snortingBack.SetActive(true);
        areaEffectorObject.SetActive(true);

        int count = GetObjectCount(snortingWindObject.name);
        for (int i = 0; i < count; i++)
        {
            GameObject gameObject = GetObject(snortingWindObject.name);
            SnortingWind snortingWind = gameObject.GetComponent<SnortingWind>();
            // Wind i starts 1.5 times i below the start point, so wind 2 starts 3 units down; all
            // of them wrap back to the same start.
            snortingWind.Init(windStartPositionTransform.position, new Vector3(windStartPositionTransform.position.x, windStartPositionTransform.position.y - i * k_WindInterval, windStartPositionTransform.position.z));
        }
    }

    public void FinishWinds()
    {
        m_Timer = 0f;
        m_IsActive = false;
        snortingBack.SetActive(false);
        areaEffectorObject.SetActive(false);
        Reset();
    }

    private void Update()
    {
        if (!m_IsActive)
        {
            return;
        }

        m_Timer += Time.deltaTime;
        // The callback runs after FinishWinds, so any state change it makes sees the winds already
        // off; with snortingTime 2, it fires on the first frame at or past 2 seconds.
        if (m_Timer >= m_SnortingTime)
        {
            FinishWinds();
            if (m_CallbackFunction != null)
            {
                m_CallbackFunction();
            }
        }
    }
}
