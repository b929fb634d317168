/*
 * Cycles a canvas group through a list of alpha values and holds each one for its matching
 * interval. It plays the clip at that index if there is one. Each enable restarts the cycle at
 * index zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGroupAlphaLooper : MonoBehaviour 
{
	public float[] loopAlphaArray;
	public float[] loopIntervalArray;
	public AudioClip[] clipArray;
	public CanvasGroup targetCanvasGroup;
	
	private int m_CurrentIndex;
	private float m_CurrentInterval;
	
	public void OnValidate()
	{
		if(loopAlphaArray.Length == 0)
		{
			Debug.LogError("Muset Be loopAlphaArray.Length > 0");
		}
		if(loopAlphaArray.Length != loopIntervalArray.Length)
		{
			Debug.LogError("Muset Be loopAlphaArray.Length == loopIntervalArray.Length");
		}
	}
	
	void OnEnable()
	{
		if(targetCanvasGroup == null)
		{
			targetCanvasGroup = GetComponent<CanvasGroup>();
		}
		m_CurrentIndex = 0;
		m_CurrentInterval = loopIntervalArray[m_CurrentIndex];
		targetCanvasGroup.alpha = loopAlphaArray[m_CurrentIndex];
	}
	
	void Update()
	{
		m_CurrentInterval -= Time.deltaTime;
		// Example: intervals 0.5 and 1 with alphas 1 and 0 show alpha 1 for half a second, then 0
		// for a second, then repeat; the wrap uses the interval array's length.
		if(m_CurrentInterval < 0)
		{
			m_CurrentIndex++;
			if(m_CurrentIndex >= loopIntervalArray.Length)
			{
				m_CurrentIndex = 0;
			}
			m_CurrentInterval = loopIntervalArray[m_CurrentIndex];
			targetCanvasGroup.alpha = loopAlphaArray[m_CurrentIndex];
			if(clipArray.Length > m_CurrentIndex)
			{
				SoundManager.Instance.PlayEffect(clipArray[m_CurrentIndex]);
			}
		}			
    }
}
