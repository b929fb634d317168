/*
 * Moves the hook on the line: AddMove sets its depth within minLineSize to maxLineSize, and each
 * LateUpdate eases its x toward the rod's x scale at mass units per second. While a fish is set,
 * the hook follows the fish's world position instead and refreshes its stored position, so it
 * continues from there once released.
 */
using UnityEngine;

public class FishingTimeHook : MonoBehaviour 
{
	public Transform fishingRod;
	public float mass = 0.5f;

	public float minLineSize = 0.2f;
	public float maxLineSize = 3f;

	private Vector3 m_MovePosition;

	private FishingTimeFish m_ChatchFish;

	void Awake()
	{
		m_MovePosition = transform.localPosition;
	}

	public void AddMove(float distance)
	{
		// Clamped: at y 2.5 with max 3, adding 1 gives 3.
		m_MovePosition.y += distance;
		m_MovePosition.y = Mathf.Min(maxLineSize, m_MovePosition.y);
		m_MovePosition.y = Mathf.Max(minLineSize, m_MovePosition.y);
	}

	/// <summary>
	/// LateUpdate runs after every Update, so the hook reads the fish's position after the fish has
	/// moved that frame.
	/// </summary>
	public void LateUpdate()
	{
		if(m_ChatchFish)
		{
			transform.position = m_ChatchFish.transform.position;

			m_MovePosition = transform.localPosition;
		}
		else
		{
			m_MovePosition.x = Mathf.MoveTowards(m_MovePosition.x, fishingRod.localScale.x, mass * Time.deltaTime);
			transform.localPosition = m_MovePosition;
		}
	}

	public void SetCatchFish(FishingTimeFish fish)
	{
		m_ChatchFish = fish;
	}
}
