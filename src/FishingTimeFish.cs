/*
 * Swims like the shark and can also be caught and pulled vertically. Touching the player while
 * main has no caught fish hands it to main.hitToPlayer and speeds movement and animation by
 * speedMultiply. Touching an obstacle triggers the obstacle's animator, reports main.hitToShark,
 * and Regen returns the fish to its start position at normal speed.
 */
using UnityEngine;

public class FishingTimeFish : FishingTimeShark
{
	public Transform rod;
	public float speedMultiply = 2f;
	public float catchMoveLimit = 0.3f;
	public int score = 6;

	private Vector3 m_DefaultPosition;
	private bool m_IsCatching;

	protected override void Start()
	{
		base.Start();
		m_DefaultPosition = transform.position;
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag("Obstacle"))
		{
			collision.GetComponent<Animator>().SetTrigger(MetaData.k_Hash_Active);
			main.hitToShark();
			Regen();
		}
		else if (collision.CompareTag("Player"))
		{
			if(main.catchingFish == null)
			{
				main.hitToPlayer(this);
				m_SpeedMultiply = speedMultiply;
				animator.speed = m_SpeedMultiply;
				m_IsCatching = true;
			}
		}
	}

	public void SetUpSpeed(float speed)
	{
		// Dividing cancels the multiplier Update applies, so the net vertical speed equals speed;
		// e.g. speed 1 at multiplier 2 stores 0.5, which moves 0.5 × 2 = 1 per second.
		m_Speed.y = speed / m_SpeedMultiply;
	}

	public void Regen()
	{
		m_SpeedMultiply = 1f;
		ResetValue();
		m_IsCatching = false;
		m_Speed.y = 0;
		transform.position = m_DefaultPosition;
	}

	protected override void Update()
	{
		if (main.isGameTimeOver)
			return;

		transform.Translate(m_Speed * Time.deltaTime * m_SpeedMultiply);
		m_MoveDistance += m_Speed.x * Time.deltaTime * m_SpeedMultiply;

		// The rod's x position plus its x scale gives the point the caught fish swings around.
		float rodPositionX = rod.localScale.x + rod.position.x;

		if (m_IsCatching)
		{
			// While caught, the fish turns back once it strays catchMoveLimit beyond that point on
			// the side it is heading; the return skips the range checks for this frame.
			if ((!m_IsRightMove && transform.position.x < rodPositionX - catchMoveLimit)
				|| (m_IsRightMove && transform.position.x > rodPositionX + catchMoveLimit))
			{
				ResetValue();
				return;
			}
		}

		if((!m_IsRightMove && transform.position.x < minLeftPosition)
			|| (m_IsRightMove && transform.position.x > maxRightPosition)
			|| m_MoveDistance < 0)
		{
			ResetValue();
		}
	}
}
