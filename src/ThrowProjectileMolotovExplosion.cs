/*
 * On landing, spawns one big flare and explosionCount small flares around it through
 * ExplosionManager, and links each small flare to the big one.
 */
using UnityEngine;

public class ThrowProjectileMolotovExplosion : ThrowProjectileExplosion
{
	public int explosionCount = 5;
	public float explosionRadius = 0.7f;
	public float explosionDurationTime = 3.0f;

	public AudioClip explosionClip;

	public GameObject flareBigExplosionObject;
	public GameObject flareSmallExplosionObject;

	private void Awake()
	{
		// Preloads the pool with one big flare and twice explosionCount small ones.
		SceneSingleton<ExplosionManager>.Instance.Load(flareBigExplosionObject, 1, true);
		SceneSingleton<ExplosionManager>.Instance.Load(flareSmallExplosionObject, explosionCount * 2, true);
	}

	public override void StartExplosion()
	{
		var position = (Vector2)transform.position;
		var flare = SceneSingleton<ExplosionManager>.Instance.StartExplosion(flareBigExplosionObject.name, position).GetComponent<MolotovFlareExplosion>();
		flare.InitAsBig(1000, 1000, -1, string.Empty, explosionCount, explosionDurationTime, 0.1f);
		float angle;
		float distance;
		Vector2 addedPosition = new Vector2();
		SoundManager.Instance.PlayEffect(explosionClip);
		for (int i = 0; i < explosionCount; ++i)
		{
			// Angles cover 0 to π only, so small flares fall in the upper half-disc. Distance is
			// 0.2 to 1 of explosionRadius, which is 0.14 to 0.7 with the default.
			angle = Random.value * Mathf.PI;
			distance = Random.Range(0.2f, 1) * explosionRadius;
			addedPosition.x = Mathf.Cos(angle) * distance;
			addedPosition.y = Mathf.Sin(angle) * distance;

			var smallFlare = SceneSingleton<ExplosionManager>.Instance.StartExplosion(flareSmallExplosionObject.name, addedPosition + position).GetComponent<MolotovFlareExplosion>();
			smallFlare.Init(1000, -1, string.Empty);
			flare.AddFlareFriend(smallFlare);
		}
	}
}
