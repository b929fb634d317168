/*
 * Calls the inherited Reset when enabled, and once more in the first LateUpdate after that.
 */
using UnityEngine;

public class SortingOrderOnceEnable : SortingOrderOnce
{
    /// <summary>
    /// Set on enable and cleared after the extra LateUpdate call.
    /// </summary>
    bool m_IsLive;
    public void OnEnable()
    {
        m_IsLive = true;
        Reset();
    }

    void LateUpdate()
    {
        if (m_IsLive)
        {
            m_IsLive = false;
            Reset();
        }
    }
}
