/*
 * Walks a target index through the child transforms of movePositionGroup, one step per
 * GoNextTargetPos, under one of three wrap modes. Awake must allocate the lists before Init, and
 * Init must run before targetPos is read, since it refills the position list and resets the
 * counters. In Loop mode an optional pattern of up to five flags can set the direction for each
 * full lap.
 */
using System.Collections.Generic;
using UnityEngine;

public class PointMove : MonoBehaviour
{
	public enum Direction
	{
		Forward = 0,
		Backward = 1
	}

	public enum WrapMode
	{
		Loop = 0,
		PingPong = 1,
		CampForever = 2
	}

	private const int k_MaxMovePosListSize = 10;

	/// <summary>
	/// Upper limit on the loop pattern length; longer patterns are cut to this many entries.
	/// </summary>
	private const int k_MaxLoopParrenArray = 5;

	public Transform movePositionGroup;

	public WrapMode wrapMode;

	public Direction direction;

	public Transform[] attackPosList;

	/// <summary>
	/// Filled in child order of movePositionGroup on each Init.
	/// </summary>
	private List<Transform> m_MovePosList;

	private bool[] m_LoopPatternArray;

	private Direction m_Direction;

	private int m_TargetIndex;

	private int m_MoveCount;

	private int m_LoopCount;

	private int m_LoopPatternSize;

	private int m_LoopPatternIndex;

	public Vector3 targetPos
	{
		get
		{
			return m_MovePosList[m_TargetIndex].position;
		}
	}

	public int targetIndex
	{
		get
		{
			return m_TargetIndex;
		}
	}

	/// <summary>
	/// Returns where the current target transform sits in attackPosList, or -1 when the list is
	/// empty or the target is not in it.
	/// </summary>
	public int attackPositionIndex
	{
		get
		{
			if (attackPosList == null || attackPosList.Length == 0)
			{
				return -1;
			}
			for (int i = 0; i < attackPosList.Length; i++)
			{
				if (m_MovePosList[m_TargetIndex] == attackPosList[i])
				{
					return i;
				}
			}
			return -1;
		}
	}

	private void Awake()
	{
		m_MovePosList = new List<Transform>(k_MaxMovePosListSize);
		m_LoopPatternArray = new bool[k_MaxLoopParrenArray];
	}

	/// <summary>
	/// targetIndex has to be a valid child index of movePositionGroup, because targetPos indexes
	/// the list without a check.
	/// </summary>
	public void Init(int targetIndex = 0, bool[] loopPatternArray = null)
	{
		m_TargetIndex = targetIndex;
		m_Direction = direction;
		m_MoveCount = 0;
		m_LoopCount = 0;
		m_LoopPatternSize = 0;
		m_LoopPatternIndex = 0;
		if (loopPatternArray != null)
		{
			if (k_MaxLoopParrenArray < loopPatternArray.Length)
			{
				Debug.LogWarning("Must: loopPatternArray.Length <= k_MaxLoopParrenArray");
			}
			m_LoopPatternSize = Mathf.Min(k_MaxLoopParrenArray, loopPatternArray.Length);
			for (int i = 0; i < m_LoopPatternSize; i++)
			{
				m_LoopPatternArray[i] = loopPatternArray[i];
			}
			// A pattern's first flag overrides the direction field: true gives Forward, false
			// Backward.
			m_Direction = ((!m_LoopPatternArray[0]) ? Direction.Backward : Direction.Forward);
		}
		m_MovePosList.Clear();
		if ((bool)movePositionGroup)
		{
			for (int j = 0; j < movePositionGroup.childCount; j++)
			{
				m_MovePosList.Add(movePositionGroup.GetChild(j));
			}
		}
	}

	public void GoNextTargetPos()
	{
		// With zero or one position the index, move count and direction stay as they are.
		if (m_MovePosList.Count <= 1)
		{
			return;
		}
		if (wrapMode == WrapMode.Loop)
		{
			if (m_Direction == Direction.Forward)
			{
				if (m_TargetIndex >= m_MovePosList.Count - 1)
				{
					m_TargetIndex = 0;
				}
				else
				{
					m_TargetIndex++;
				}
			}
			else if (m_TargetIndex <= 0)
			{
				m_TargetIndex = m_MovePosList.Count - 1;
			}
			else
			{
				m_TargetIndex--;
			}
			m_MoveCount++;
			// A lap ends every Count moves, e.g. with 3 positions and pattern [true, false] the
			// index goes 0,1,2,0 forward, then the direction turns Backward for the next three
			// moves.
			if (m_MoveCount % m_MovePosList.Count == 0)
			{
				m_LoopCount++;
				if (m_LoopPatternSize > 0)
				{
					m_LoopPatternIndex++;
					if (m_LoopPatternIndex == m_LoopPatternSize)
					{
						m_LoopPatternIndex = 0;
					}
					m_Direction = ((!m_LoopPatternArray[m_LoopPatternIndex]) ? Direction.Backward : Direction.Forward);
				}
			}
		}
		else if (wrapMode == WrapMode.PingPong)
		{
			if (m_Direction == Direction.Forward)
			{
				if (m_TargetIndex == m_MovePosList.Count - 1)
				{
					// Bounces off the end without repeating it, e.g. with 3 positions the index
					// goes 0,1,2,1,0,1.
					m_TargetIndex--;
					m_Direction = Direction.Backward;
				}
				else
				{
					m_TargetIndex++;
				}
			}
			else if (m_TargetIndex == 0)
			{
				m_TargetIndex++;
				m_Direction = Direction.Forward;
			}
			else
			{
				m_TargetIndex--;
			}
			m_MoveCount++;
		}
		else if (wrapMode == WrapMode.CampForever)
		{
			// Stops at whichever end it is heading for and no longer counts moves once there.
			if (m_Direction == Direction.Forward)
			{
				if (m_TargetIndex != m_MovePosList.Count - 1)
				{
					m_TargetIndex++;
					m_MoveCount++;
				}
			}
			else if (m_TargetIndex != 0)
			{
				m_TargetIndex--;
				m_MoveCount++;
			}
		}
	}
}
