/*
 * Toggles a spike trap through animator triggers, with m_IsOpend keeping repeated calls from
 * re-triggering. While open, any Player- or Bomb-tagged parent BaseObject in its trigger receives
 * a downward hit of 1000.
 */
using UnityEngine;

public class SpikeController : MonoBehaviour 
{
	private Animator m_Animator;
	private bool m_IsOpend;

	private void Awake() {
		m_Animator = GetComponent<Animator>();
	}


	public void OnSpike()
	{
		if( m_IsOpend ) return;

		m_Animator.SetTrigger( MetaData.k_Hash_Active );
		m_IsOpend = true;
	}

	public void OffSpike()
	{
		if( !m_IsOpend ) return;

		m_Animator.SetTrigger( MetaData.k_Hash_Idle );
		m_IsOpend = false;
	}

	public void OnTriggerEnter2D( Collider2D other )
	{
		if( !m_IsOpend ) return;

		BaseObject baseObject = other.GetComponentInParent<BaseObject>();
		if( baseObject == null ) return;

		if( baseObject.CompareTag("Player") || baseObject.CompareTag("Bomb") )
		{
			baseObject.OnHit( new HitInfo(1000, transform.position, Vector3.down, 0f) );
		}
	}

	void OnTriggerStay2D( Collider2D other ) 
	{
		// Re-runs the enter logic every physics step, so objects already inside when the spikes
		// open are hit too.
		OnTriggerEnter2D( other );
	}
}
