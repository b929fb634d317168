/*
 * Takes a thrown projectile from the object pool by throwProjectileObject's name and wires that
 * object's ThrowProjectileExplosion.StartExplosion in as the landing callback, so the object needs
 * both components. The six-argument overload also rewrites the arc settings, and they stay on that
 * pooled object for later short-overload throws.
 */
using UnityEngine;

public class ThrowProjectileController : ObjectPoolController
{
	public GameObject throwProjectileObject;

	public ThrowProjectile StartThrow(float speedRate, Vector3 startPosition, Vector3 targetPosition, float startHeight, float heightPerDistance, float minDistance)
	{
		var result = GetObject(throwProjectileObject.name);
		var throwProjectile = result.GetComponent<ThrowProjectile>();
		System.Action callback = result.GetComponent<ThrowProjectileExplosion>().StartExplosion;
		throwProjectile.Init(callback, speedRate, startPosition, targetPosition, startHeight, heightPerDistance, minDistance);
		return throwProjectile;
	}

	public ThrowProjectile StartThrow(float speedRate, Vector3 startPosition, Vector3 targetPosition)
	{
		var result = GetObject(throwProjectileObject.name);
		var throwProjectile = result.GetComponent<ThrowProjectile>();
		System.Action callback = result.GetComponent<ThrowProjectileExplosion>().StartExplosion;
		throwProjectile.Init(callback, speedRate, startPosition, targetPosition);
		return throwProjectile;
	}
}
