/*
 * A pooled flame projectile. When it dies it resets its rotation, plays its end animation and
 * passes its position to an optional callback. The collider is enabled only while such a callback
 * is set, so flames without one do not collide.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

public class AlfonzoFlame : SimpleLifeTimeProjectile, ITriggerReceiver {
	public Animator animator;

	private Action<Vector3> m_StartDieCallback;

	private CircleCollider2D m_Collider;

    void Awake() {
        m_Collider = gameObject.GetComponentInChildren<CircleCollider2D>();
    }

	public void SetStartDieCallback( Action<Vector3> startDieCallback ) {
		m_StartDieCallback = startDieCallback;
		m_Collider.enabled = ( startDieCallback != null );
	}

	protected override void StartDie() {
		m_IsDead = true;

		transform.rotation = Quaternion.AngleAxis( 0f, Vector3.forward );
		animator.SetTrigger( MetaData.k_Hash_End );
		
		if ( m_StartDieCallback != null ) {
			m_StartDieCallback( transform.position );
		}
	}

	void ITriggerReceiver.OnTriggerEnter2D( Collider2D other ) {
		OnTriggerEnter2D( other );
	}
}
