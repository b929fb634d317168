/*
 * Moves an object sideways between minPosition and maxPosition, either bouncing back and forth or
 * wrapping to the far edge, and plays startClip at each turn or wrap. Awake records the start
 * position, copies speed and picks the move routine once from loopType, and Update runs that
 * routine every frame while canMove is true.
 */
using System;
using UnityEngine;

public class HorizontalLoopMoveObject : MonoBehaviour
{
	public enum LoopType
	{
		PingPong,
		Left,
		Right
	}

	public LoopType loopType;

	public Animator animator;

	public AudioClip startClip;

	public float minPosition = -1f;

	public float maxPosition = 1f;

	public float speed = 2f;

	public bool canMove = true;

	/// <summary>
	/// World position captured in Awake; ResetPosition returns here.
	/// </summary>
	private Vector3 m_DefaultPotion;

	private Vector3 m_Speed = Vector3.zero;

	/// <summary>
	/// Chosen once in Awake, so later changes to loopType or speed do nothing until the component
	/// wakes again.
	/// </summary>
	private Action m_MoveUpdateFunction;

	private void Awake()
	{
		m_DefaultPotion = base.transform.position;
		m_Speed.x = speed;
		switch (loopType)
		{
		case LoopType.PingPong:
			m_MoveUpdateFunction = PingPongMove;
			break;
		case LoopType.Left:
			m_MoveUpdateFunction = LeftMove;
			break;
		case LoopType.Right:
			m_MoveUpdateFunction = RightMove;
			break;
		}
	}

	public void SetAnimationSpeed(bool active)
	{
		if (animator != null)
		{
			// Pausing sets the animator speed to 0 and resuming sets it to 1, whatever speed it
			// had before.
			animator.speed = ((!active) ? 0f : 1f);
		}
	}

	public void ResetPosition()
	{
		base.transform.position = m_DefaultPotion;
	}

	private void Update()
	{
		if (canMove)
		{
			m_MoveUpdateFunction();
		}
	}

	private void PingPongMove()
	{
		// Reversing only when still heading past the bound keeps an overshoot from flipping the
		// direction back on the next frame.
		if (base.transform.position.x <= minPosition && m_Speed.x < 0f)
		{
			m_Speed.x = 0f - m_Speed.x;
			SoundManager.Instance.PlayEffectNoOverlap(startClip, 0.5f);
		}
		else if (base.transform.position.x >= maxPosition && m_Speed.x > 0f)
		{
			m_Speed.x = 0f - m_Speed.x;
			SoundManager.Instance.PlayEffectNoOverlap(startClip, 0.5f);
		}
		// Translate uses the object's local axes by default while the bounds compare world x, e.g.
		// speed 2 at 60 fps moves about 0.033 a frame.
		base.transform.Translate(m_Speed * Time.deltaTime);
	}

	private void LeftMove()
	{
		if (base.transform.position.x <= minPosition)
		{
			// Jumps straight to maxPosition, keeping y and z, instead of moving back.
			base.transform.position = new Vector3(maxPosition, base.transform.position.y, base.transform.position.z);
			SoundManager.Instance.PlayEffectNoOverlap(startClip, 0.5f);
		}
		base.transform.Translate(m_Speed * Time.deltaTime);
	}

	private void RightMove()
	{
		if (base.transform.position.x >= maxPosition)
		{
			base.transform.position = new Vector3(minPosition, base.transform.position.y, base.transform.position.z);
			SoundManager.Instance.PlayEffectNoOverlap(startClip, 0.5f);
		}
		base.transform.Translate(m_Speed * Time.deltaTime);
	}
}
