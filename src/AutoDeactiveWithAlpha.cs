/*
 * Each enable resets the timers and the sprite to full alpha. While isLive, it waits lifeTime
 * seconds, fades alpha linearly to zero over alphaDurationTime, and then deactivates the target,
 * or this object if no target is set.
 */
using UnityEngine;

public class AutoDeactiveWithAlpha : MonoBehaviour 
{
	public SpriteRenderer spriteRenderer;
	public GameObject deactiveTarget;
	public bool isLive = true;
	public float lifeTime = 5;
	public float alphaDurationTime = 0.5f;
	public bool setDefaultColorOnEnable = true;

	private Color m_DefaultColor;
	private float m_LifeTime;
	private float m_alphaDurationTime;

	void Awake()
	{
		m_DefaultColor = spriteRenderer.color;
	}

	public void OnEnable()
	{
		m_LifeTime = lifeTime;
		m_alphaDurationTime = alphaDurationTime;
		m_DefaultColor.a = 1;
		if(setDefaultColorOnEnable)
		{
			spriteRenderer.color = m_DefaultColor;
		}
	}
	
	// Unity methods
	void Update()
	{
		if(!isLive)
		{
			return;
		}
		if(m_LifeTime <= 0)
		{
			m_alphaDurationTime -= Time.deltaTime;
			// Example: with a duration of 0.5, after 0.2 seconds of fading 0.3 remains, so alpha
			// is 0.6.
			m_DefaultColor.a = m_alphaDurationTime / alphaDurationTime;
			spriteRenderer.color = m_DefaultColor;

			if(m_alphaDurationTime <= 0)
			{
				if(deactiveTarget == null)
				{
					deactiveTarget = gameObject;
				}
				deactiveTarget.SetActive(false);
			}
		}
		else
		{
			m_LifeTime -= Time.deltaTime;
		}
	}
}
