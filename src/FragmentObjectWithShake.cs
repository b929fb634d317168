/*
 * Places a decorative fragment at a random spot each time it is enabled, with a random sprite,
 * animation speed and mirror, and can shake the camera and play a random clip. Placement reads the
 * player attack bounds from the scene's StageManager, capped at positionTopLimit, which the
 * selected-object gizmo draws as a horizontal line.
 */
using UnityEngine;

public class FragmentObjectWithShake : MonoBehaviour
{
	public AudioClip[] shakeClipArray;
	public Sprite[] spriteArray;
	public SpriteRenderer spriterenderer;
	public Animator animator;
	public bool shakeWhenReset;
	public float animationMinSpeed = 1f;
	public float animationMaxSpeed = 1f;
	public float shakeTime = 0.2f;
	public float shakeIntensity = 0.1f;
	public float positionTopLimit = 100f;

	public void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(new Vector3(-5f, positionTopLimit), new Vector3(5f, positionTopLimit));
	}

	public void OnEnable()
	{
		OnReset();
	}

	public void OnReset()
	{
		// Random.Range with int arguments excludes the maximum, so any index from 0 to Length-1
		// can be picked.
		spriterenderer.sprite = spriteArray[Random.Range(0, spriteArray.Length)];
		transform.position = new Vector3(
			Random.Range(SceneSingleton<StageManager>.Instance.playerAttackBounds.min.x, SceneSingleton<StageManager>.Instance.playerAttackBounds.max.x),
			Random.Range(SceneSingleton<StageManager>.Instance.playerAttackBounds.min.y, Mathf.Min(positionTopLimit, SceneSingleton<StageManager>.Instance.playerAttackBounds.max.y)),
			0f);
		animator.speed = Random.Range(animationMinSpeed, animationMaxSpeed);
		// This negates the current x scale rather than setting a sign, so flips add up over
		// resets: two flips in a row bring the original facing back.
		if (Random.value < 0.5f)
		{
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
		if (shakeWhenReset)
		{
			SceneSingleton<CameraManager>.Instance.Shake(shakeTime, shakeIntensity, 0.017f, true);
		}
		// A null or empty clip array is allowed and just means no sound.
		if (shakeClipArray != null && shakeClipArray.Length > 0)
		{
			SoundManager.Instance.PlayEffect(shakeClipArray[Random.Range(0, shakeClipArray.Length)]);
		}
	}
}
