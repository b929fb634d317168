/*
 * Drives a one-shot firing device through animator triggers. StartFire fires once until Reset;
 * when the fire animation finishes, OnFinishFire reports a hit to angero if the attach trigger
 * registered an entry, or else plays the fail animation and miss clip, after which
 * OnFinishFireFail resets it for another shot.
 */
using UnityEngine;

public class GigController : MonoBehaviour
{
	public AttachToObjectTrigger attackToEnemyTrigger;
	
	public Angero angero;
	
	public GigLightController gigLightController;
	
	private Animator m_Animator;
	/// <summary>
	/// Blocks repeated StartFire calls until Reset clears it.
	/// </summary>
	private bool isFired;

	private void Awake() {
		m_Animator = GetComponent<Animator>();
	}

	public void Init()
	{
		// Resets the animator and the fired flag before reinitializing the attach trigger.
		Reset();
		attackToEnemyTrigger.Init();
	}
	
	public void StartFire()
	{
		if( isFired ) return;
		isFired = true;
		SoundManager.Instance.PlayEffect(angero.gigFireClip);
		m_Animator.SetTrigger( MetaData.k_Hash_Fire );
		gigLightController.GigFired();
	}
	
	public void Reset()
	{
		m_Animator.SetTrigger( MetaData.k_Hash_Idle );
		isFired = false;
	}
	
	public void OnFinishFire()
	{
		if( attackToEnemyTrigger.GetIsTriggerEnter() )
		{
			angero.HitToGig();
		}
		else
		{
			m_Animator.SetTrigger( MetaData.k_Hash_FireFail );
			SoundManager.Instance.PlayEffect(angero.gigMissClip);
		}
	}
	
	public void OnFinishFireFail()
	{
		Reset();
	}
	
	public void StartFireSuccess()
	{
		m_Animator.SetTrigger( MetaData.k_Hash_FireSuccess );
	}
	
	public void StartTwitch()
	{
		m_Animator.SetTrigger( MetaData.k_Hash_Twitch );
	}
	
	public void StartEscape()
	{
		m_Animator.SetTrigger( MetaData.k_Hash_Escape );
	}
	
	public void StartTwitchSuccess()
	{
		m_Animator.SetTrigger( MetaData.k_Hash_TwitchSuccess );
	}
	
	public void StartEscapeSuccess()
	{
		m_Animator.SetTrigger( MetaData.k_Hash_EscapeSuccess );
	}
}
