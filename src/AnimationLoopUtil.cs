/*
 * Replays part of the animator's layer-0 state: LoopStart records that state and how far into its
 * cycle it is, and each LoopEnd jumps back to that point while the same state is still playing.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationLoopUtil : MonoBehaviour 
{
	private Animator m_Animator;

	public float loopStartTime
	{
		get { return m_LoopStartTime; }
	}
	private float m_LoopStartTime;
	private int m_AnimatorStateHash;

	void Awake()
	{
		m_Animator = GetComponent<Animator>();
		if(m_Animator == null)
		{
			Debug.LogError("m_Animator is Null");
		}
	}

	public void LoopStartWithReset()
	{
		m_LoopStartTime = 0;
		LoopStart();
	}
	public void StopLoop()
	{
		enabled = false;
	}
	public void LoopStart()
	{
		if (!enabled)
		{
			return;
		}

		enabled = true;
		// Only a call with no recorded time records one, so later calls keep the first point until
		// LoopStartWithReset zeroes it; a normalized time of 2.3 is stored as 0.3.
		if(m_LoopStartTime <= 0)
		{
			AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
			m_AnimatorStateHash = stateInfo.fullPathHash;
			m_LoopStartTime = stateInfo.normalizedTime % 1;
		}
	}
	public void LoopEnd()
	{
		AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
		if(enabled && m_AnimatorStateHash == stateInfo.fullPathHash)
		{
			m_Animator.Play(0, 0, m_LoopStartTime);
		}
	}
}
