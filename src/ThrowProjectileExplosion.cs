/*
 * Base for what a ThrowProjectile does when it lands; subclasses implement StartExplosion.
 */
using UnityEngine;

[RequireComponent(typeof(ThrowProjectile))]
public abstract class ThrowProjectileExplosion : MonoBehaviour
{
	public abstract void StartExplosion();
}
