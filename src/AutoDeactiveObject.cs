/*
 * Deactivates its game object once deactiveDelay seconds have passed since the last enable,
 * because every enable restarts the timer.
 */
using UnityEngine;

public class AutoDeactiveObject : MonoBehaviour 
{
    public float deactiveDelay = 2f;
    private float m_RemainTime = 0;

    void OnEnable()
    {
        m_RemainTime = deactiveDelay;
    }
    void Update()
    {
        m_RemainTime -= Time.deltaTime;
        if (m_RemainTime < 0)
        {
            gameObject.SetActive(false);
        }
    }
}
