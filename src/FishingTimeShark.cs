/*
 * Swims a creature back and forth. Each leg picks a random distance and speed and runs until the
 * distance is used up or a side bound is passed; then ResetValue flips the direction flag and the
 * facing scale. Movement stops while main reports time over.
 */
using UnityEngine;

public class FishingTimeShark : MonoBehaviour
{
	public FishingTime main;
	public Animator animator;

	protected float m_MoveDistance;
	protected bool m_IsRightMove;

	public float minSpeed = 0.2f;
	public float maxSpeed = 0.35f;

	public float minMoveDistance = 0.5f;
	public float maxMoveDistance = 5;

	public float minLeftPosition = 0.1f;
	public float maxRightPosition = 2f;
	
	// 스피드에 배율
	protected float m_SpeedMultiply = 1;
	protected Vector3 m_Speed = Vector3.zero;

	protected virtual void Start()
	{
		m_IsRightMove = false;
		ResetValue();
	}

	protected void ResetValue()
	{
		// Start sets the flag false before this toggle, so the first leg is a right move.
		m_IsRightMove = !m_IsRightMove;

		m_MoveDistance = Random.Range(minMoveDistance, maxMoveDistance);

		// Speed x is negative, so m_MoveDistance counts down; e.g. distance 2 at speed 0.25 lasts
		// 8 seconds at multiplier 1.
		m_Speed.x = -Random.Range(minSpeed, maxSpeed);

		if(m_IsRightMove)
		{
			transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y);
		}
		else
		{
			transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y);
		}
	}

	protected virtual void Update()
	{
		if (main.isGameTimeOver)
			return;

		transform.Translate(m_Speed * Time.deltaTime * m_SpeedMultiply);

		m_MoveDistance += m_Speed.x * Time.deltaTime * m_SpeedMultiply;

		// Only the bound on the side being headed to is checked, so a creature past a bound and
		// heading away is not flipped again.
		if((!m_IsRightMove && transform.position.x < minLeftPosition)
			|| (m_IsRightMove && transform.position.x > maxRightPosition)
			|| m_MoveDistance < 0)
		{
			ResetValue();
		}
	}
}
