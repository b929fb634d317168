/*
 * Spawns queued critical-hit texts from a pool one at a time, at least k_ShowInterval apart.
 */
using UnityEngine;

public class CriticalTextPanel : SceneSingleton<CriticalTextPanel> {

	private float m_ShowTimer;
	private int   m_CriticalQueueCount;
	public ObjectPool   objectPool;
	public GameObject   criticalTextObject;

	readonly float      k_ShowInterval = 0.3f;

	public void Init()
	{
		objectPool.Init();

		m_ShowTimer = k_ShowInterval;
		m_CriticalQueueCount = 0;
	}

	public void ShowCriticalText()
	{
		m_CriticalQueueCount++;
	}

	void Update()
	{
		// The timer only runs while requests are waiting. Three requests right after Init appear
		// at about 0.3, 0.6 and 0.9 seconds.
		if (m_CriticalQueueCount <= 0) return;

		if (m_ShowTimer > 0f)
			m_ShowTimer -= Time.deltaTime;
		else
		{
			m_ShowTimer = k_ShowInterval;
			m_CriticalQueueCount--;

			objectPool.GetObjectForType(criticalTextObject.name);
		}
	}
}
