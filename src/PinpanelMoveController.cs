/*
 * Moves one pinpanel through a list of points and then to a back position. After each arrival it
 * calls its owner back with whether that leg was the return. The owner advances the legs through
 * SetNextPosition, which reports false once the points run out.
 */
using System;
using UnityEngine;

public class PinpanelMoveController : MonoBehaviour
{
	public Animator smokeAnimator;

	private Action<bool>	m_ArrivedCallback;
	private Vector3[]		m_MovePointArray;
	private Vector3			m_BackPosition;
	private Vector3			m_TargetPosition;
	private uint			m_MoveIndex;
	private bool			m_IsMoving;
	private bool			m_IsBackMoving;

	private float			speed = 5f;

	private float			arrivedThreshold = 0.1f;

	public void Init(Action<bool> arrivedCallback)
	{
		m_ArrivedCallback = arrivedCallback;
	}

	public void StartMove(Vector3 startPosition, Vector3[] movePointArray, Vector3 backPosition)
	{
		gameObject.SetActive(true);
		m_IsBackMoving = false;
		transform.position = startPosition;
		m_MovePointArray = movePointArray;
		m_BackPosition = backPosition;
		m_MoveIndex = 0;
		m_IsMoving = true;

		SetNextPosition();
	}

	/// <summary>
	/// Each call uses up one point; once all are used it stops and returns false.
	/// </summary>
	public bool SetNextPosition()
	{
		if(m_MoveIndex >= m_MovePointArray.Length)
		{
			m_IsMoving = false;
			return false;
		}
		
		m_IsMoving = true;
		m_TargetPosition = m_MovePointArray[m_MoveIndex];
		m_MoveIndex++;
		SetRotation();
		return true;
	}

	public void GoBackPosition()
	{
		m_IsMoving = true;
		m_IsBackMoving = true;
		m_TargetPosition = m_BackPosition;
		SetRotation();
	}

	private void SetRotation()
	{
		// Faces the target with a 90-degree offset and restarts the smoke animation for each leg.
		transform.rotation = Quaternion.AngleAxis(Utils.CalAngleDegree(transform.position, m_TargetPosition) + 90f, Vector3.forward);
		smokeAnimator.Play(0, 0, 0f);
	}

	private void Update()
	{
		if(!m_IsMoving)
			return;

		// Covers a fixed fraction of the remaining gap each frame. At speed 5 and 0.02 s per frame
		// that is 10%, so the panel slows until it is within 0.1.
		transform.position -= (transform.position - m_TargetPosition) * Mathf.Min(1f, speed * Time.deltaTime);

		if(Utils.IsArrived(transform.position, m_TargetPosition, arrivedThreshold))
		{
			m_IsMoving = false;
			m_ArrivedCallback(m_IsBackMoving);
		}
	}
}
