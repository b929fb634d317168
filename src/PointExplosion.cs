/*
 * Plays a list of explosions one after another, each after its own delay, with an optional camera
 * shake each, and plays one sound when the sequence starts. Each step is a coroutine that starts
 * the next, so Init or disabling the object stops the whole chain.
 */
using System;
using System.Collections;
using UnityEngine;

public class PointExplosion : MonoBehaviour
{
	[Serializable]
	public struct ExplosionInfo
	{
		public Transform positionTransform;

		public float delay;

		public float scale;

		public bool isShake;

		public float shakeTime;

		public float shakeIntensity;
	}

	public AudioClip explosionsClip;

	public ExplosionInfo[] explosionInfo;

	public void OnValidate()
	{
		for (int i = 0; i < explosionInfo.Length; i++)
		{
		}
	}

	public void Init()
	{
		// Stops a running chain so a restart does not run two sequences at once.
		StopAllCoroutines();
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	public void StartExplosion()
	{
		StartCoroutine(Explosion(0));
		if (explosionsClip != null)
		{
			SoundManager.Instance.PlayEffect3(explosionsClip);
		}
	}

	private IEnumerator Explosion(int index)
	{
		// Each delay counts from the previous explosion, so delays of 0.2 and 0.5 put the second
		// blast 0.7 seconds after the start.
		yield return new WaitForSeconds(explosionInfo[index].delay);
		// The blast is placed at the transform's position at the moment it fires, not when the
		// sequence started.
		SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(explosionInfo[index].positionTransform.position, explosionInfo[index].scale, 0);
		if (explosionInfo[index].isShake)
		{
			SceneSingleton<CameraManager>.Instance.Shake(explosionInfo[index].shakeTime, explosionInfo[index].shakeIntensity, 0.017f, true);
		}

		index++;
		if (index < explosionInfo.Length)
		{
			StartCoroutine(Explosion(index));
		}
	}
}
