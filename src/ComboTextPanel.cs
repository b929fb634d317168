/*
 * Shows combo counts of 2 or more as pooled ComboText objects, at most one per 0.15 seconds.
 * Counts that arrive during the delay wait in a queue, which Update drains one per delay. A
 * running count of visible ComboTexts keeps the shared comboText label shown while any remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComboTextPanel : SceneSingleton<ComboTextPanel>
{
	private const int k_StartCount = 2;

	public ObjectPool objectPool;
   
	public GameObject comboTextObject;

	public UnityEngine.UI.Text comboText;

	Queue<int> m_ComboQueue;
	float m_MinDelay;
	int m_ComboShowingCount;

	public void Init()
	{
		if (m_ComboQueue == null)
		{
			m_ComboQueue = new Queue<int>();
		}
		else
		{
			m_ComboQueue.Clear();
		}

		m_MinDelay = 0;
		m_ComboShowingCount = 0;

		comboText.gameObject.SetActive(false);
	}

	public void ShowComboText(int comboCount)
	{
		if (comboCount < k_StartCount)
		{
			return;
		}

		if (m_MinDelay > 0.0f)
		{
			m_ComboQueue.Enqueue(comboCount);
		}
		else
		{
			m_MinDelay = 0.15f;

			GameObject comboTextObjectInstance = objectPool.GetObjectForType(comboTextObject.name);
			comboTextObjectInstance.GetComponent<ComboText>().Init(comboCount, this);

			++m_ComboShowingCount;
			if (m_ComboShowingCount == 1)
			{
				comboText.gameObject.SetActive(true);
			}
		}
	}

	private void Update()
	{
		if (m_MinDelay > 0.0f)
		{
			m_MinDelay -= Time.deltaTime;
			if (m_MinDelay < 0.0f)
			{
				m_MinDelay = 0.0f;
				// Only one queued count leaves per expired delay, and showing it restarts the 0.15
				// s delay.
				if (m_ComboQueue.Count > 0)
				{
					ShowComboText(m_ComboQueue.Dequeue());
				}
			}
		}
	}

	public void ComboTextDeactived()
	{
		--m_ComboShowingCount;
		// The label hides only when the last visible ComboText reports back.
		if (m_ComboShowingCount <= 0)
		{
			comboText.gameObject.SetActive(false);
		}
	}
}
