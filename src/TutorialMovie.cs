/*
 * Turns calls into Move and Attack triggers on the Animator on the same object, and passes
 * direction changes on to tutorialPlayer.
 */
using UnityEngine;

public class TutorialMovie : MonoBehaviour
{
	public TutorialPlayer tutorialPlayer;

	private Animator m_Animator;

	private void Awake()
	{
		// There is no RequireComponent, so this stays null if the object has no Animator.
		m_Animator = GetComponent<Animator>();
	}

	public void PlayMoveAnimation()
	{
		m_Animator.SetTrigger(MetaData.k_Hash_Move);
	}

	public void PlayAttackAnimation()
	{
		m_Animator.SetTrigger(MetaData.k_Hash_Attack);
	}

	public void OnPlayerInit(TutorialPlayer.Direction direction)
	{
		tutorialPlayer.Init(direction);
	}

	public void OnPlayerIdle(TutorialPlayer.Direction direction)
	{
		tutorialPlayer.Idle(direction);
	}

	public void OnPlayerMove(TutorialPlayer.Direction direction)
	{
		tutorialPlayer.Move(direction);
	}

	public void OnPlayerAttack(TutorialPlayer.Direction direction)
	{
		tutorialPlayer.Attack(direction);
	}
}
