/*
 * A pooled minion spawned by LittleSpiderController provokes, then follows a path toward its goal
 * and asks the controller for small webs on an animation event. It dies on reaching the goal or on
 * touching the player, and deactivates itself after the death animation.
 */
using UnityEngine;

//리틀 스파이더
public class LittleSpider : MovingObject {
	
	public AudioClip dieClip;
	public Animator animator;
	public FollowMove followMove;

	LittleSpiderController m_Controller;

	public void Init (LittleSpiderController controller, Vector3 goalPosition)
	{
		// The original position is recorded before base.Init. Cancelling reserved states and
		// forcing Provoke makes a reused spider restart its sequence.
		m_OriginalPosition = transform.position;
		base.Init ();

		CancelReservedState ();
		SetState (State.Provoke, true);

		m_Controller = controller;
		followMove.secondFixedTargetPosition = goalPosition;
		// Reaching the goal calls OnArrivedGoalPosition, which starts the death.
		followMove.Init (m_Speed, OnArrivedGoalPosition, 0.01f);
	}

	void OnArrivedGoalPosition (bool isTargetPriorit)
	{
		SetState (State.Die);
	}

	public override void OnFinishProvoke ()
	{
		base.OnFinishProvoke ();
		SetState (State.Move);
	}

	protected override void StartMove ()
	{
		base.StartMove ();
		m_Animator.SetTrigger (MetaData.k_Hash_Move);
		followMove.isFollow = true;
	}

	//애니메이션이 특정 프레임에서 호출함
	public void OnMakeSmallSpiderWeb ()
	{
		m_Controller.MakeSmallSpiderWeb (transform.position);
	}

	protected override void StartDie ()
	{
		base.StartDie ();
		followMove.isFollow = false;
	}

	public override void OnFinishDie ()
	{
		base.OnFinishDie ();
		gameObject.SetActive (false);
		SoundManager.Instance.PlayEffectNoOverlap(dieClip, 0.5f);
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.CompareTag ("Player") && other.isActiveAndEnabled) {
			var playerObject = other.GetComponentInParent<BaseObject> ();
			if (playerObject != null) {
				// Touching the player deals a 1000-damage hit from the spider's position and
				// starts its death.
				playerObject.OnHit (new HitInfo (1000, transform.position));
				SetState (State.Die);
			}
		}
	}
}
