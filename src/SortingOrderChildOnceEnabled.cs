/*
 * Recomputes the inherited one-time sorting each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SortingOrderChildOnceEnabled : SortingOrderChildOnce
{
	public void OnEnable()
	{
		Reset();
	}
}
