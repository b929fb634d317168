/*
 * Absorbs hits for Arma: each hit that IsHit accepts is recorded, spawns a pooled feedback object
 * and flashes Arma's shield color, and false is always returned.
 */
using UnityEngine;

public class ArmaShieldObject : BaseObject 
{
	public Arma arma;
	public GameObject shieldNameObject;
	
	public ObjectPool objectPool;
	
	
	protected override void Start()
	{
		Init();
	}

	public override bool OnHit( HitInfo info )
	{
		if( IsHit( info ) )
		{
			SaveHitId( info );

			Vector3 hitFeedbackPosition = info.position;
			// Feedback appears halfway between the hit point and the shield's center.
			hitFeedbackPosition = hitFeedbackPosition - (info.position - transform.position)*0.5f;
			
			objectPool.GetObjectForType( shieldNameObject.name ).transform.position = hitFeedbackPosition;

			arma.StartShieldColor();
		}

		return false;
	}
}
