/*
 * Defines a simple enemy that walks a PointMove waypoint route while in Move and may own a linear
 * projectile emitter, every use of which is null-checked. WakeUp leads to Provoke, during which it
 * is invincible, then straight to Move; Idle also returns to Move, and finishing AfterAttack2
 * leads to BeforeAttack. Hit states may interrupt only Idle and Move.
 */
using UnityEngine;

public class BasicEnemey2Work : EnemyObject
{
	/// <summary>
	/// Multiplies speed in a damaged state; a speed of 2 becomes 3 with the default 1.5.
	/// </summary>
	public float damagedSpeedRate = 1.5f;
	public float projectileSpeed = 3.0f;
	public float projectileSpeed_Damaged = 4.0f;
	
	public Transform attackPositionTransform;
	
	public ObjectPool objectPool;
	
	public LinearProjectiles linearProjectile;
	public PointMove pointMove;

	public override void Init()
	{
		base.Init();
		
		InitAttack();
		
		pointMove.Init( 0, null );
		
		if( linearProjectile != null ) 
		{
			linearProjectile.StopFire();
			linearProjectile.Reset();
		}
	}
	
	protected override void InitAttack()
	{
		base.InitAttack();
		
		if( m_DamageState == DamageState.Normal )
		{
			m_Speed = speed;
			if( linearProjectile != null ) linearProjectile.Init( attackPositionTransform, projectileSpeed, 0.0f, false );
		}
		else
		{
			m_Speed = speed*damagedSpeedRate;
			if( linearProjectile != null ) linearProjectile.Init( attackPositionTransform, projectileSpeed_Damaged, 0.0f, false );
		}
	}
	
	protected override bool CanChangeHitState()
	{
		if( m_State == State.Idle || m_State == State.Move ) return true;
		
		return false;
	}

	
	protected override void Update()
	{
		base.Update();

		if( m_State == State.Move )
		{
			// On arrival the next waypoint is selected and the enemy does not move this frame;
			// otherwise MoveTowards advances without overshooting the target.
			if( Utils.IsArrived(pointMove.targetPos, transform.position) )
			{
				pointMove.GoNextTargetPos();
			}
			else
			{
				transform.position = Vector3.MoveTowards( transform.position , pointMove.targetPos , m_Speed*Time.deltaTime);
			}
			
			return;
		}

	}
	
	public override void WakeUp()
	{
		base.WakeUp();
		
		SetState( EnemyObject.State.Provoke , false);
	}
	
	protected override void StartDie()
	{
		base.StartDie();
		
		if( linearProjectile != null ) linearProjectile.StopFire();
		
		StartCoroutine( ChangeToSolid() );
	}
	
	public override void StartProvoke()
	{
		invincible = true;
		
		if( linearProjectile != null ) linearProjectile.StopFire();
		
		base.StartProvoke();
	}

	public override void OnFinishProvoke()
	{
		base.OnFinishProvoke();
		
		invincible = false;

		SetState( State.Move, false );
	}
	
	public override void OnFinishIdle()
	{
		base.OnFinishIdle();
		
		// No transition happens if the stage is not playing or the player is dead.
		if(  SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead() )
		{
			SetState( State.Move, false );
		}
	}

	/// <summary>
	/// These overrides only forward to the base and add no behaviour.
	/// </summary>
	protected override void StartMove ()
	{
		base.StartMove ();
	}

	protected override void StartBeforeAttack ()
	{
		base.StartBeforeAttack ();
	}
	
	protected override void StartAttack ()
	{
		base.StartAttack ();
	}
	
	protected override void StartAfterAttack ()
	{
		base.StartAfterAttack ();
	}
	
	protected override void StartBeforeAttack2 ()
	{
		base.StartBeforeAttack2 ();
	}
	
	protected override void StartAttack2 ()
	{
		base.StartAttack2 ();
	}
	
	protected override void StartAfterAttack2 ()
	{
		base.StartAfterAttack2 ();
	}
	
	public override void OnFinishAfterAttack2 ()
	{
		base.OnFinishAfterAttack2 ();
		
		SetState( State.BeforeAttack, false );
	}

	protected override void Awake ()
	{
		base.Awake ();
	}

	void OnCollisionEnter2D( Collision2D coll )
	{
		// Touching the player pushes it back from this enemy's position unless the enemy is dead.
		if( coll.gameObject.CompareTag("Player") )
		{
			if( !IsDead() ) m_Player.StartPullBack( transform.position );
			return;
		}
	}
}
