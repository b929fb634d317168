/*
 * After ResetDelay, counts down lifeTime seconds and then sets the animator speed to one.
 * Disabling the component cancels a countdown that is still running.
 */
using UnityEngine;

public class AutoAnimationDelayedPlay : MonoBehaviour 
{
	public Animator animator;
	public float lifeTime = 5;

	private bool m_IsLive;
	private float m_LifeTime;

	void Awake()
	{
		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}
	}

	public void OnDisable()
	{
		m_IsLive = false;
	}
	public void ResetDelay()
	{
		m_LifeTime = lifeTime;
		m_IsLive = true;
	}
	void Update()
	{
		if(!m_IsLive)
		{
			return;
		}

		if(m_LifeTime <= 0)
		{
			animator.speed = 1;
			m_IsLive = false;
		}
		else
		{
			m_LifeTime -= Time.deltaTime;
		}
	}
}
