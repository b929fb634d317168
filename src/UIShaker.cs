/*
 * Jiggles target's anchoredPosition around its resting point for duration seconds. It jumps to a
 * random offset every shakeInterval, and the offset shrinks to zero as time runs out.
 */
using UnityEngine;

public class UiShaker : MonoBehaviour
{
	public RectTransform target;
	float intensity = 10;
	public float duration = 0.5f;
	public float shakeInterval = 0.03f;

	bool m_IsInShake = false;
	float m_ElapsedTime;
	float m_ShakeInterval;
	Vector2 m_OriginalPosition;
	
	public void Shake()
	{
		// Calling during a shake restarts the timer but keeps the first resting point, so the
		// displaced position never becomes the new base.
		if(!m_IsInShake)
			m_OriginalPosition = target.anchoredPosition;
		m_IsInShake = true;
		m_ElapsedTime = 0;
		m_ShakeInterval = shakeInterval;
	}

	// Update is called once per frame
	void Update ()
	{
		if(!m_IsInShake)
			return;

		m_ShakeInterval -= Time.deltaTime;
		m_ElapsedTime += Time.deltaTime;

		if(m_ShakeInterval > 0)
			return;

		m_ShakeInterval = shakeInterval;

		// Radius falls linearly from 10 to 0; at or past duration it is 0.
		var fadeInOut = Mathf.Lerp(intensity, 0, m_ElapsedTime / duration);
		target.anchoredPosition = m_OriginalPosition + Random.insideUnitCircle * fadeInOut;

		// The last step has radius 0, so the target ends exactly at its original position.
		if(m_ElapsedTime >= duration)
			m_IsInShake = false;
	}
}
