/*
 * When destroyed, it plays its clip on effect channel 3, starts a trail explosion at its position
 * and deactivates itself.
 */
using UnityEngine;

public class AlleyGatorDropObject : BaseObject {

	public AudioClip dieClip;

	public Vector3 speed = Vector3.zero;

	protected override void StartDie() {
		base.StartDie();

		SoundManager.Instance.PlayEffect3( dieClip );
		SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion( transform.position , 1f , 0 );
		gameObject.SetActive( false);
	}
}
