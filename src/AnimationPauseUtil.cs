/*
 * Freezes the animator by setting its speed to zero. Enabling the component again restores speed
 * one, and pause calls are ignored while it is disabled.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationPauseUtil : MonoBehaviour 
{
	private Animator m_Animator;

	void Awake()
	{
		m_Animator = GetComponent<Animator>();
		if(m_Animator == null)
		{
			Debug.LogError("m_Animator is Null");
		}
	}

	public void AnimationPause()
	{
		if (!enabled)
		{
			return;
		}
		m_Animator.speed = 0;
	}

	void OnEnable()
	{
		if(m_Animator != null)
		{
			m_Animator.speed = 1;
		}
	}
}
