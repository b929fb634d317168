/*
 * Moves a joystick knob by the accumulated pointer drag, clamped to a radius of moveLimit, and
 * passes the offset to bonusStageController once the drag has left a dead zone. A press resets the
 * offset and the dead-zone flag. Each drag adds the frame delta. Release stops the controller and
 * recenters the knob.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BonusGameJoyStick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public BonusStageController bonusStageController;

	[SerializeField]
	private float sensibilityPercent;
	private float moveLimit = 20.0f;

	private Vector2 m_MoveDistance;
	private float m_MoveThreshold;

	private bool m_IsOverdThreshold;

	public void OnValidate()
	{
		if(sensibilityPercent > 0.7f)
		{
			Debug.LogWarning("sensibilityPercent is too Big, recommand sensibilityPercent < 0.7");
		}
	}

	void Awake()
	{
		// Squared so OnDrag can compare it with sqrMagnitude without a square root; e.g. moveLimit
		// 20 and sensibilityPercent 0.5 give a dead zone of radius 10, threshold 100.
		m_MoveThreshold = (moveLimit*sensibilityPercent)*(moveLimit*sensibilityPercent);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		m_MoveDistance = Vector2.zero;
		m_IsOverdThreshold = false;
	}

	public void OnDrag(PointerEventData eventData)
	{
		m_MoveDistance += eventData.delta;

		float mDis = m_MoveDistance.sqrMagnitude;

		// Once set, the flag stays set until the next press, so moving back inside the dead zone
		// still sends moves.
		if(m_IsOverdThreshold == false)
		{
			if(m_MoveThreshold < mDis)
			{
				m_IsOverdThreshold = true;
			}
		}

		if(mDis > moveLimit*moveLimit)
		{
			// Clamps to the limit radius: with moveLimit 20, an offset of (30,40), length 50,
			// becomes (12,16).
			m_MoveDistance = m_MoveDistance.normalized * moveLimit;
		}

		if(m_IsOverdThreshold)
		{
			bonusStageController.OnJoyStickMove(m_MoveDistance);
		}
		transform.localPosition = m_MoveDistance;
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		bonusStageController.OnStopJoyStick();
		m_MoveDistance = Vector2.zero;
		transform.localPosition = m_MoveDistance;
	}
}
