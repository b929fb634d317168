/*
 * Throws a spread of pooled stick bombs from a thrower toward a target. SetValues sets the number
 * of bombs and how far the spread reaches. StartStickBombs records the shared start point, height,
 * base distance and angle. Each StartStickBomb call, either immediate or after a random delay,
 * throws one bomb with a wider offset than the one before.
 */
using UnityEngine;

public class StickBombController : ObjectPoolController
{
    private const float k_MinAngularSpeed = 200.0f;
    private const float k_MaxAngularSpeed = 1500.0f;
	private const float k_ThrowMaxTime = 0.3f;
	
	public GameObject stickBombObject;

	public float distanceToHeightSpeedRate = 0.8f;
	
	public bool useFireDelay = true;

	private System.Action<StickBomb> m_StartDieCallback;

	private float m_DistanceRange;
	private int m_Count;

	

	private float m_Angle;
	private float m_Distance;

	private Vector3 m_StartPosition;
	private float m_Height;

	private float m_ThrowCount;
	
	public override void Init()
	{
		base.Init();
	}

	public void SetValues(int count, float distanceRange)
	{
		m_Count = count;
		m_DistanceRange = distanceRange;
	}

	public void SetBombStartDieCallback(System.Action<StickBomb> startDieCallback)
	{
		m_StartDieCallback = startDieCallback;
	}

	public void StartStickBombs(Vector3 throwerPosition, Vector3 startLocalPosition, Vector3 targetPosition)
	{
		// The start point uses the thrower's x plus the local x offset, and the thrower's y; the
		// local y becomes the bomb's starting height instead.
		m_StartPosition = new Vector3(throwerPosition.x + startLocalPosition.x, throwerPosition.y, 0);
		m_Height = startLocalPosition.y;

		m_Distance = (targetPosition - m_StartPosition).magnitude;
		
		var direction = (targetPosition - m_StartPosition).normalized;
		m_Angle = Utils.DirectionToAngle(direction);

		m_ThrowCount = 0;
		
		for (int i = 0; i < m_Count; ++i)
		{
			if (useFireDelay)
			{
				Invoke("StartStickBomb", Random.Range(0, k_ThrowMaxTime));
			}
			else
			{
				StartStickBomb();
			}
		}
	}

	private void StartStickBomb()
	{
		// The spread grows with throw order: a count of 4 and a range of 2.5 give offsets of 0,
		// 0.625, 1.25 and 1.875, each added or subtracted at random.
		var addDistance = m_DistanceRange * (m_ThrowCount / m_Count);
		var distance = m_Distance + addDistance * (Random.value > 0.5f ? 1 : -1);

		if (distance < k_ThrowMaxTime)
		{
			// Distances below 0.3 are replaced by the base distance moved up to one unit either
			// way.
			distance = m_Distance + Random.Range(-1.0f, 1.0f);
		}
	
		// The angle spread is twice the angle the offset makes at that distance: an offset of 1.25
		// at distance 5 allows about 28 degrees either side.
		var addAngle = Mathf.Atan2(addDistance, distance) * 2.0f * Mathf.Rad2Deg;
		var angle = Random.Range(m_Angle - addAngle, m_Angle + addAngle);

		var direction = Utils.AngleToDirection(angle);

		var angular = Random.Range(k_MinAngularSpeed, k_MaxAngularSpeed);
		
		var gameObject = GetObject(stickBombObject.name);
		var stickBomb = gameObject.GetComponent<StickBomb>();
		
		// Speed is distance × k_LinearDrag, so StickBomb's drag stops the bomb near that distance;
		// longer throws also rise faster.
		stickBomb.Init(m_StartPosition, direction, distance * StickBomb.k_LinearDrag, m_Height, distance * distanceToHeightSpeedRate, angular);
		stickBomb.SetStartDieCallback(m_StartDieCallback);

		m_ThrowCount++;
	}

	public int GetStickBombMaxCount()
	{
		return GetObjectCount(stickBombObject.name);
	}
}
