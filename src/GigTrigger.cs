/*
 * Fires the linked GigController on any non-continuous hit and always returns false.
 */
using UnityEngine;

public class GigTrigger : BaseObject 
{
	public GigController gigController;

	public override bool OnHit(HitInfo info)
	{
		if( info.isContinuous ) return false;

		gigController.StartFire();
		return false;
	}

}
