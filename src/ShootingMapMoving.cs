/*
 * Scrolls this object vertically by the stage's shootingMapSpeed each frame and, if isAutoDeactive
 * is set, deactivates it once it falls below y -7.6.
 */
using UnityEngine;

public class ShootingMapMoving : MonoBehaviour
{
	public bool isAutoDeactive = true;

	private void Update()
	{
		base.transform.Translate(0f, SceneSingleton<StageManager>.Instance.shootingMapSpeed * Time.deltaTime, 0f);
		if (isAutoDeactive && base.transform.position.y < -7.6f)
		{
			base.gameObject.SetActive(false);
		}
	}
}
