/*
 * When enabled, checks the particle system every 0.3 seconds. Once neither it nor its children
 * have live particles, it deactivates or destroys the target, which defaults to this object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructParticleSystem : MonoBehaviour 
{
	public GameObject deactiveTarget;
	public bool onlyDeactivate = true;

	void OnEnable()
	{
		if(deactiveTarget == null)
		{
			deactiveTarget = gameObject;
		}
		StartCoroutine("CheckIfAlive");
	}


	IEnumerator CheckIfAlive()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();

		while (ps != null) 
		{
			yield return new WaitForSeconds(0.3f);
			if(!ps.IsAlive(true))
			{
				if(onlyDeactivate)
				{
					deactiveTarget.SetActive(false);
				}
				else
				{
					Destroy(deactiveTarget);
				}
				break;
			}
		}
	}
}
