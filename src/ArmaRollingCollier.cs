/*
 * Trigger active during Arma's roll that sends each active Player- or Bomb-tagged collider's
 * parent BaseObject a hit of 1000.
 */
using UnityEngine;

public class ArmaRollingCollier : MonoBehaviour 
{
	public Arma arma;

	void OnTriggerEnter2D(Collider2D other)
	{
		if( other.isActiveAndEnabled && ( other.CompareTag("Player") || other.CompareTag("Bomb") ) )
		{
			BaseObject baseObject = other.GetComponentInParent<BaseObject>();
			if( baseObject != null ) baseObject.OnHit( new HitInfo( 1000, transform.position ) );
		}

	}
}
