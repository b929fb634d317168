/*
 * Moves a projectile that bounces off the edges of the stage's map bounds and dies after a set
 * number of bounces. Init stores the bounce limit and two callbacks before the base projectile
 * init, and PostInit reads the bounds and clears the bounce count. Update reflects the direction
 * on leaving the bounds before the base update moves the ball. The deactivation callback runs when
 * the object is disabled.
 */
using UnityEngine;

using System;

public class Ulrich2ThunderBall : Projectile {
	public AudioClip boundClip;
	public Animator animator;
	
	Bounds m_MapBound;
	int m_BouncedCount;
	Action<Ulrich2ThunderBall> m_FirstBounceCallBack;
	Action m_DeactiveCallBack;
	int m_BounceCount = 3;
	
	public override void PostInit() {
		base.PostInit ();
		
		m_MapBound = SceneSingleton<StageManager>.Instance.mapBounds;
		
		m_BouncedCount = 0;
	}
	
	public void Init(Vector3 position, float speed, float angle, int bounceCount, Action<Ulrich2ThunderBall> firstBounceCallBack, Action deactiveCallBackk){
		m_BounceCount = bounceCount;
		m_FirstBounceCallBack = firstBounceCallBack;
		
		m_DeactiveCallBack = deactiveCallBackk;
		
		base.Init (position, angle, speed, 0, true);
	}
	
	protected override void OnDisable () {
		base.OnDisable ();
		
		// Cleared after the call, so a later disable without a new Init does not run it again.
		if(m_DeactiveCallBack!=null){
			m_DeactiveCallBack();
			m_DeactiveCallBack = null;
		}
	}
	
	public Vector3 GetDirection(){
		return m_Direction;
	}
	
	public void SetDirection(Vector3 direction){
		m_Direction = direction;
	}
	
	protected override void Update() {
		if(!m_IsLive){
			return;
		}
		
		// A side counts only while the ball is past it and still heading outward, so each exit
		// reflects once. x is checked first, so a corner exit reflects y on a later frame.
		if((m_Direction.x < 0 && m_MapBound.min.x > transform.position.x) || (m_Direction.x > 0 && m_MapBound.max.x < transform.position.x)){
			IncreaseBounceCount();
			m_Direction.x = -m_Direction.x;
		}else if((m_Direction.y < 0 && m_MapBound.min.y > transform.position.y) || (m_Direction.y > 0 && m_MapBound.max.y < transform.position.y)){
			IncreaseBounceCount();
			m_Direction.y = -m_Direction.y;
		}
		
		base.Update ();
	}
	
	void IncreaseBounceCount(){
		SoundManager.Instance.PlayEffect (boundClip);
		
		++m_BouncedCount;
		
		// Fires once per launch because PostInit resets the count; with bounceCount 3, the third
		// bounce calls StartDie.
		if(m_BouncedCount == 1 && m_FirstBounceCallBack != null){
			m_FirstBounceCallBack(this);
		}
		
		if(m_BouncedCount >= m_BounceCount){
			StartDie();
		}
	}
}
