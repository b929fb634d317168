/*
 * Runs a boss enemy that cycles Provoke, Idle, BeforeAttack, Move and Attack2, where Move is a
 * rolling charge and Attack2 fires two spiral projectile emitters. Animation events drive most
 * transitions: OnLoopRollAnimation counts prepare loops and starts the roll, Update moves it until
 * a boundary is crossed, and OnLanded ends or repeats it. m_RollState is shared by Update, OnHit
 * and the event handlers, and PostSetState resets it whenever the state leaves Move. While mask
 * layers remain, hits drain per-layer hp instead of reaching the base damage path, and breaking
 * the last layer re-enters Provoke.
 */
using UnityEngine;

/*
			    Player
			      ↑
        ┌───Arma.  2───┐
     ┌──│Projectile 1  │──┐
Arma ←  │Projectile 2  │（七）> Player
     └──│Projectile 3  │──┘
        └───Arma.  4───┘
			      ↓
			    Player

 (二)
 Arma← 冲撞墙

(三)
Arma→ Stop(冲撞墙效果) →Player

(一)      (二)       (三)
R       →      →       <Arma
Prepare → Rolling → PullBack -> 

 (七)
Provoke→Idle→BeforeAttack→Move→Attack2→B*A
*/
public class Arma : EnemyObject
{
	public AudioClip appearanceClicp;

	/// <summary>
	/// Indexed by roll phase: 0 ready, 1 after BeforeAttack, 2 roll start, 3 wall hit, 4 landing;
	/// every play is skipped unless the array holds exactly five clips.
	/// </summary>
	public AudioClip[] rollingClipArray;
		
	[Header ("attack1 rolling")]
	public float speed_Damaged = 25.0f;
	/// <summary>
	/// Number of roll-animation loops counted in Prepare before Rolling starts; with 16, the
	/// sixteenth OnLoopRollAnimation call starts the roll.
	/// </summary>
	public int prepareRollingCount = 16;
	/// <summary>
	/// Recoil speed after a wall hit, applied opposite to rollTargetDirection.
	/// </summary>
	public float pullbackSpeed = 3.0f;
	/// <summary>
	/// Rolls per attack cycle; copied into m_RollingCount by OnFinishIdle and decremented on each
	/// landing.
	/// </summary>
	public int rollingCount = 1;
	public int wallHitBulletCount = 12;
	public float wallHitBulletSpeed = 2.0f;
	
	[Header ("attack2 projectile")]
	public float projectileSpeed = 4.0f;
	public float projectileSpeed_Damaged = 4.0f;
	
	public float projectileInterval = 0.15f;
	public float projectileInterval_Damaged = 0.12f;
	
	public float projectileAngleSpeed = 16.0f;
	public float projectileAngleSpeed_Damaged = 16.0f;
	
	public int parallelFireCount = 3;
	public int parallelFireCount_Damaged = 4;
	public float parallelFireDecreaseSpeedPer = 0.2f;
	
	public Transform attackPositionTransform;
	
	/// <summary>
	/// Both emitters get the same settings and are started, stopped and cleared together.
	/// </summary>
	public SpiralProjectiles spiralProjectiles;
	public SpiralProjectiles spiralProjectilesRandom;

	public Collider2D[] maskCollierArray;

	public ArmaRollingCollier rollingCollier;
	public ArmaShieldObject shieldColliderObject;
	
	/// <summary>
	/// Roll bounds: the top-left transform gives the maximum y and minimum x, the bottom-right one
	/// the minimum y and maximum x.
	/// </summary>
	public Transform moveBoundaryTopLeft;
	public Transform moveBoundaryButtomRight;
	
	private float m_ProjectileStartAngle = 90.0f;
	
	
	public GameObject rollTrailObject;
	
	private RollState m_RollState;
	/// <summary>
	/// Unit XY direction toward the player, fixed once in StartMove and reused for the roll, the
	/// recoil and the trail rotation.
	/// </summary>
	private Vector3 rollTargetDirection;
	
	public ShieldFragmentGroup maskFragmentGroup;
	
	/// <summary>
	/// Hp of each mask layer, indexed by maskBrokenIndex; OnValidate requires the sprite and
	/// fragment-position arrays to match its length.
	/// </summary>
	public int[] maskHpArray = new int[] { 7, 7, 7 };
	public Transform[] maskFragmentPositionArray;

	public SpriteRenderer[] mask1SpriteRedererArray;
	public SpriteRenderer mask2SpriteRederer;
	public Sprite[] mark1SpriteArray;
	public Sprite[] mark2SpriteArray;

	public CircleProjectiles circleProjectile;

	/// <summary>
	/// True while maskBrokenIndex is below mark1SpriteArray.Length; routes hits to m_MaskHp and hit
	/// colors to the mask renderers.
	/// </summary>
	private bool m_IsMaskMode;
	private int m_MaskHp;
	/// <summary>
	/// Set to -1 in Init so that the following assignment of 0 is not ignored by the setter's
	/// equality check.
	/// </summary>
	private int m_MaskBrokenIndex;
	private int m_PrepareRollingCount;
	private int m_RollingCount;
	
	private float m_ShieldColorDuration = 0.4f;
	
	private Material m_ShieldMaterial;
	
	private float m_Attack2AnimationTime;
	
	
	/// <summary>
	/// Editor-time checks only: mismatches are logged as errors and no value is corrected.
	/// </summary>
	protected override void OnValidate()
	{
		base.OnValidate();
		
		if( mark1SpriteArray.Length != maskHpArray.Length || 
		    mark2SpriteArray.Length != maskHpArray.Length || 
		    maskFragmentPositionArray.Length != maskHpArray.Length )
		{
			Debug.LogError("Must Be mark1SpriteArray.Length == mark2SpriteArray.Length == maskHpArray.Length == maskFragmentPositionArray.Length");
		}
		
		if( projectileInterval < 0.033f )
		{
			Debug.LogError("Must Be projectileInterval >= 0.33");
		}
		
		if( projectileInterval_Damaged < 0.033f )
		{
			Debug.LogError("Must Be projectileInterval_Damaged >= 0.33");
		}

		if( rollingClipArray == null || rollingClipArray.Length != 5 )
		{
			Debug.LogError("Must Be rollingClipArray Lengh is 5");
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		m_ShieldMaterial = new Material(Shader.Find ("EasySprite2D/ColorRGB_EasyS2D"));
	}
	
	public override void Init()
	{
		// Cleared before base.Init so that, should the base reach the color overrides below, they
		// take the body path rather than the mask one.
		m_IsMaskMode = false;
		base.Init();
		
		m_ItemDropHeight = 0.8f;
		m_ItemDropSpeed = 5.5f;
		
		InitAttack();
		
		OnStopProjectile();

		spiralProjectiles.RemoveAllProjectile();
		spiralProjectilesRandom.RemoveAllProjectile();
		
		m_Attack2AnimationTime = 0.0f;
		
		m_MaskBrokenIndex = -1;
		// Reloads layer 0: shows the first mask sprites, sets m_MaskHp from maskHpArray[0] and
		// restores the non-rolling collider layout.
		maskBrokenIndex = 0;
	}

	/// <summary>
	/// Layout outside rolls: shield object and mask colliders on, rolling collider off; the mask
	/// colliders are enabled even when no mask layer remains.
	/// </summary>
	void SetCollidersActive()
	{
		DeactiveRollingCollider();
		shieldColliderObject.gameObject.SetActive(true);
		
		for( int i = 0; i < maskCollierArray.Length; i++ )
		{
			maskCollierArray[i].enabled = true;
		}
	}
	
	private void ActiveRollingCollider()
	{
		rollingCollier.gameObject.SetActive(true);
		shieldColliderObject.gameObject.SetActive(false);
		
		for( int i = 0; i < maskCollierArray.Length; i++ )
		{
			maskCollierArray[i].enabled = false;
		}
	}
	
	private void DeactiveRollingCollider()
	{
		rollingCollier.gameObject.SetActive(false);
	}

	private void DeactiveAllColliers()
	{
		shieldColliderObject.gameObject.SetActive(false);
		DeactiveRollingCollider();

		for( int i = 0; i < maskCollierArray.Length; i++ )
		{
			maskCollierArray[i].enabled = false;
		}
	}

	/// <summary>
	/// Setting this advances the mask layer. With three layers, values 0 to 2 load that layer's
	/// sprites and hp, 3 hides the mask renderers, leaves mask mode and starts Provoke, and a
	/// repeated value is ignored.
	/// </summary>
	private int maskBrokenIndex
	{
		get { return m_MaskBrokenIndex; }
		set
		{
			if( m_MaskBrokenIndex == value ) return;
			
			m_IsMaskMode = value < mark1SpriteArray.Length;
			
			m_MaskBrokenIndex = value;
			if( m_IsMaskMode )
			{
				for( int i = 0; i < mask1SpriteRedererArray.Length; i++ )
				{
					mask1SpriteRedererArray[i].sprite = mark1SpriteArray[value];
				}
				
				mask2SpriteRederer.sprite = mark2SpriteArray[value];
				
				m_MaskHp = maskHpArray[value];
			}
			
			if( value == mark1SpriteArray.Length ) //완전 마스크 말고 쉴드 파괴되었을때
			{
				SetState( State.Provoke , false);
			}

			for( int i = 0; i < mask1SpriteRedererArray.Length; i++ )
				mask1SpriteRedererArray[i].enabled = m_IsMaskMode;
			
			mask2SpriteRederer.enabled = m_IsMaskMode;
			
			SetCollidersActive();
		}
	}


	public override bool OnHit(HitInfo info)
	{
		// During Prepare, Rolling and PullBack the hit only triggers the shield feedback and deals
		// no damage; Landed and None fall through.
		if( m_RollState == RollState.Prepare || m_RollState == RollState.Rolling ||  m_RollState == RollState.PullBack )
		{
			shieldColliderObject.OnHit( info );
			return false;
		}
		
		if( m_IsMaskMode )
		{
			if( !IsHit( info ) ) return false;

			// Excess damage is not carried over, because the setter reloads the next layer's hp
			// from maskHpArray.
			m_MaskHp -= info.damage;
			
			if( info.isContinuous ) StartCoroutine( BlinkContinousHitColor() );
			else StartCoroutine( BlinkHitColor() );
			
			if( m_MaskHp <= 0 )
			{
				// Fragments fly from the breaking layer's position along its normalized local
				// offset at 1.5 times the hit speed; this must run before the index is
				// incremented.
				maskFragmentGroup.Init( maskFragmentPositionArray[maskBrokenIndex].position, Utils.NormalizeXY(maskFragmentPositionArray[maskBrokenIndex].localPosition), info.speed*1.5f );
				
				maskBrokenIndex++;
			}
			
			return false;
		}

		return base.OnHit( info );
	}
	
	protected override void InitAttack()
	{
		base.InitAttack();
		
		if( m_DamageState == DamageState.Normal )
		{
			m_Speed = speed;
			spiralProjectiles.Init( attackPositionTransform, projectileSpeed, projectileInterval, m_ProjectileStartAngle, projectileAngleSpeed, 0.0f );
			spiralProjectiles.SetParallelFireValue( parallelFireCount, parallelFireDecreaseSpeedPer );

			spiralProjectilesRandom.Init( attackPositionTransform, projectileSpeed, projectileInterval, m_ProjectileStartAngle, projectileAngleSpeed, 0.0f );
			spiralProjectilesRandom.SetParallelFireValue( parallelFireCount, parallelFireDecreaseSpeedPer );
		}
		else
		{
			m_Speed  = speed_Damaged;
			spiralProjectiles.Init( attackPositionTransform, projectileSpeed_Damaged, projectileInterval_Damaged, m_ProjectileStartAngle, projectileAngleSpeed_Damaged, 0.0f );
			spiralProjectiles.SetParallelFireValue( parallelFireCount_Damaged, parallelFireDecreaseSpeedPer );

			spiralProjectilesRandom.Init( attackPositionTransform, projectileSpeed_Damaged, projectileInterval_Damaged, m_ProjectileStartAngle, projectileAngleSpeed_Damaged, 0.0f );
			spiralProjectilesRandom.SetParallelFireValue( parallelFireCount_Damaged, parallelFireDecreaseSpeedPer );
		}
		
		if( circleProjectile != null )
		{
			circleProjectile.Init( attackPositionTransform, wallHitBulletSpeed, wallHitBulletCount, 0.0f , 0.0f , 0.0f , true );
		}
	}
	
	protected override bool CanChangeHitState()
	{
		// Cleared first so that a hit taken outside Attack2 cannot make a later Attack2 resume
		// from a stale point.
		m_Attack2AnimationTime = 0.0f;
		
		if( m_State == State.Idle ) return true;
		if( m_State == State.Attack2 )
		{
			AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
			// Keeps only the fraction of the current loop: a normalizedTime of 2.35 is stored as
			// 0.35.
			m_Attack2AnimationTime = stateInfo.normalizedTime%1.0f;
			
			return true;
		}
		
		return false;
	}

	protected override void Update()
	{
		base.Update();
		
		if( m_State == State.Move )
		{
			if( m_RollState == RollState.Prepare ) return;
			if( m_RollState == RollState.Rolling )
			{
				// Only the boundaries the direction heads toward are tested; for a direction of
				// (0.6, -0.8) the roll stops once y drops below the bottom-right y or x passes the
				// bottom-right x.
				if( (rollTargetDirection.y > 0.0f && transform.position.y > moveBoundaryTopLeft.position.y ) ||
					( rollTargetDirection.y < 0.0f && transform.position.y < moveBoundaryButtomRight.position.y ) ||
				    ( rollTargetDirection.x < 0.0f && transform.position.x < moveBoundaryTopLeft.position.x ) ||
				    ( rollTargetDirection.x > 0.0f && transform.position.x > moveBoundaryButtomRight.position.x ) )
				{
					// Wall hit: switch to recoil, hide the trail, drop the rolling collider, shake
					// the camera, fire the ring and play clip 3, all in one frame.
					m_RollState = RollState.PullBack;
					rollTrailObject.SetActive( false );
					DeactiveRollingCollider();
					
					OnCameraShakeHard(0.5f);

					if( circleProjectile != null )
					{
						circleProjectile.AttackOneShot( wallHitBulletCount );
					}

					if( rollingClipArray.Length == 5 )
					{
						SoundManager.Instance.PlayEffect( rollingClipArray[3] );
					}
				}
				else
				{
					transform.Translate( rollTargetDirection*m_Speed*Time.deltaTime );
				}
			}
			else if( m_RollState == RollState.PullBack )
			{
				// Recoil has no boundary check; it continues until OnLanded or a state change
				// resets m_RollState.
				transform.Translate( rollTargetDirection*-pullbackSpeed*Time.deltaTime );
			}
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
		
		OnStopProjectile();
		DeactiveAllColliers();
		
		StartCoroutine( ChangeToSolid() );
	}

	public override void StartProvoke()
	{
		invincible = true;
		
		OnStopProjectile();
		
		SetCollidersActive();
		
		// Uses the damaged provoke trigger once every mask layer is broken while the damage state
		// is still Normal; otherwise the base provoke runs.
		if( m_DamageState == DamageState.Normal && m_MaskBrokenIndex == mark1SpriteArray.Length ) //각성
		{
			m_Animator.SetTrigger( MetaData.k_Hash_Provoke_Damaged );
		}
		else
		{
			base.StartProvoke();
		}
	}
	
	public void OnStartProvokeClip( int isDamaged )
	{
		if( isDamaged == 0 )
			SoundManager.Instance.PlayEffect( appearanceClicp );
		else
			SoundManager.Instance.PlayEffect( damagedClip );
	}
	
	public override void OnFinishProvoke()
	{
		base.OnFinishProvoke();
		
		invincible = false;

		SetState( EnemyObject.State.Idle, false );
	}
	
	public override void OnFinishIdle()
	{
		base.OnFinishIdle();
		
		// If the stage is not playing or the player is dead, no transition happens here.
		if(  SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead() )
		{
			m_RollingCount = rollingCount;
			SetState( EnemyObject.State.BeforeAttack, false );
		}
		
		
	}

	protected override void PostSetState ()
	{
		base.PostSetState ();
		
		// Leaving Move resets the roll to None, which also stops OnHit from forwarding hits to the
		// shield.
		if( m_State != State.Move )
		{
			m_RollState = RollState.None;
			rollTrailObject.SetActive( false );
		}
			
	}
	
	public override void OnFinishBeforeAttack()
	{
		// A dead boss ignores this event, as it does OnFinishMove and OnFinishAttack2.
		if( IsDead() ) return;
		
		base.OnFinishBeforeAttack();
		
		SetState(EnemyObject.State.Move, false);
		
		if( rollingClipArray.Length == 5 )
		{
			SoundManager.Instance.PlayEffect( rollingClipArray[1] );
		}

	}
	
	public void OnPlayRollingReadySound()
	{
		if( rollingClipArray.Length == 5 )
		{
			SoundManager.Instance.PlayEffect( rollingClipArray[0] );
		}
	}
	
	protected override void StartMove()
	{
		base.StartMove();
		
		m_RollState = RollState.Prepare;
		m_PrepareRollingCount = 0;
		
		// The roll aims at the player only here; later player movement does not steer it.
		rollTargetDirection = Utils.NormalizeXY( m_Player.transform.position - transform.position );
		Utils.SetAnimatorMoveXYByDegree8Direction( m_Animator , Utils.DirectionToAngle(rollTargetDirection) );
	
		ActiveRollingCollider();
	}

	public override void OnFinishMove()
	{
		if( IsDead() ) return;
		
		if( m_Player.isDead ) SetState( EnemyObject.State.Idle, false ); 
		else SetState(EnemyObject.State.Attack2, false);
	}
	
	public void OnLanded()
	{
		// Animation event, ignored unless the boss is recoiling, so only a wall hit leads to a
		// landing.
		if( m_RollState != RollState.PullBack ) return;

		SetCollidersActive();
		
		OnCameraShake(0.4f);

		m_RollState = RollState.Landed;
		
		if( rollingClipArray.Length == 5 )
		{
			SoundManager.Instance.PlayEffect( rollingClipArray[4] );
		}

		// With rollingCount 2 the first landing leaves 1 and starts another BeforeAttack; the
		// second leaves 0 and no transition is made here.
		if( (--m_RollingCount) > 0 )
		{
			SetState( EnemyObject.State.BeforeAttack, false );
			return;
		}
	}
	
	public void OnLoopRollAnimation()
	{
		// Outside recoil each loop shakes the camera and restarts the current animation from its
		// start, so the roll animation keeps repeating through Prepare and Rolling.
		if( m_RollState != RollState.PullBack )
		{
			SceneSingleton<CameraManager>.Instance.Shake(1.0f, k_DieDropItemInterval, 0.017f, true);
			m_Animator.Play( 0, 0, 0.0f );
		}
			
		
		if( m_RollState == RollState.Prepare )
		{
			// At the threshold the roll starts: the trail is turned 90 degrees past the roll angle
			// and shown, and clip 2 plays.
			if( (++m_PrepareRollingCount) >= prepareRollingCount )
			{
				m_RollState = RollState.Rolling;
				
				rollTrailObject.transform.rotation = Quaternion.AngleAxis( Utils.DirectionToAngle(rollTargetDirection) + 90.0f , Vector3.forward );
				rollTrailObject.SetActive( true );

				if( rollingClipArray.Length == 5 )
				{
					SoundManager.Instance.PlayEffect( rollingClipArray[2] );
				}
			}
		}
	}
	
	public void OnStartProjectile()
	{
		spiralProjectiles.StartFire();
		spiralProjectilesRandom.StartFire();
	}
	
	public void OnStopProjectile()
	{
		spiralProjectiles.StopFire();
		spiralProjectilesRandom.StopFire();
	}
	
	public void OnPlayAttack2Sound( int index )
	{
		if( index == 0 ) SoundManager.Instance.PlayEffect( attack2Clip );
		else SoundManager.Instance.PlayEffect( afterAttack2Clip );
	}
	
	protected override void StartAttack2()
	{
		// Resumes from the fraction saved by CanChangeHitState, then clears it so the next Attack2
		// starts at 0; the base StartAttack2 is not called.
		m_Animator.Play( MetaData.k_Hash_Attack2, 0, m_Attack2AnimationTime );
		m_Attack2AnimationTime = 0.0f;
	}

	public override void OnFinishAttack2()
	{
		if( IsDead() ) return;
		
		base.OnFinishAttack2();
		
		OnStopProjectile();
		
		SetState(EnemyObject.State.Idle, false);
	}
	
	//릴때 벽 맞아야 릴 멈출때가 있고, 릴때 플레이어 캐릭터가 저렇게 쓰러지면 안됨
	void OnCollisionEnter2D(Collision2D coll)
	{
		// Contact with the player pushes the player back from the boss's position unless the boss
		// is dead.
		if( coll.gameObject.CompareTag("Player") )
		{
			if( !IsDead() ) m_Player.StartPullBack( transform.position );
			return;
		}
	}
	
	
	protected override void SetNormalColor()
	{
		// In mask mode only the mask renderers are recolored; the body renderers are left as they
		// are.
		if( m_IsMaskMode )
		{
			for( int i = 0; i < mask1SpriteRedererArray.Length; i++ )
			{
				mask1SpriteRedererArray[i].color = Color.white;
				mask1SpriteRedererArray[i].sharedMaterial = m_DefaultMaterial;
			}
			
			mask2SpriteRederer.color = Color.white;
			mask2SpriteRederer.sharedMaterial = m_DefaultMaterial;
		}
		else
		{
			base.SetNormalColor ();
		}
	}
	
	protected override void SetHitColor()
	{
		if( m_IsMaskMode )
		{
			for( int i = 0; i < mask1SpriteRedererArray.Length; i++ )
			{
				mask1SpriteRedererArray[i].sharedMaterial = m_HitMaterial;
				mask1SpriteRedererArray[i].sharedMaterial.SetFloat("_Alpha", 0.0f);
				mask1SpriteRedererArray[i].sharedMaterial.SetFloat("_ColorR", 1.0f);
				mask1SpriteRedererArray[i].sharedMaterial.SetFloat("_ColorG", 1.0f);
				mask1SpriteRedererArray[i].sharedMaterial.SetFloat("_ColorB", 1.0f);
			}
			
			mask2SpriteRederer.sharedMaterial = m_HitMaterial;
			mask2SpriteRederer.sharedMaterial.SetFloat("_Alpha", 0.0f);
			mask2SpriteRederer.sharedMaterial.SetFloat("_ColorR", 1.0f);
			mask2SpriteRederer.sharedMaterial.SetFloat("_ColorG", 1.0f);
			mask2SpriteRederer.sharedMaterial.SetFloat("_ColorB", 1.0f);
		}
		else
		{
			base.SetHitColor ();
		}
	}
	
	protected override void SetContinousHitColor()
	{
		if( m_IsMaskMode )
		{
			for( int i = 0; i < mask1SpriteRedererArray.Length; i++ )
			{
				mask1SpriteRedererArray[i].color = Color.red;
			}
			
			mask2SpriteRederer.color = Color.red;
		}
		else
		{
			base.SetContinousHitColor ();
		}
	}

	/// <summary>
	/// Called by ArmaShieldObject on each counted hit: applies the shield tint now and schedules
	/// its reversal after m_ShieldColorDuration.
	/// </summary>
	public void StartShieldColor()
	{
		Invoke( "StopBlinkShieldColor" , m_ShieldColorDuration );
		BlinkShieldColor();
	}
	private void BlinkShieldColor()
	{
		CancelInvoke("SetBaseNormalColor");
		SetShieldColor();
	}
	/// <summary>
	/// Uses the base body reset, bypassing the mask-mode override, because the shield tint is
	/// applied to the body renderers.
	/// </summary>
	private void SetBaseNormalColor()
	{
		base.SetNormalColor();
	}
	
	private void StopBlinkShieldColor()
	{
		CancelInvoke("BlinkShieldColor");
		CancelInvoke("SetBaseNormalColor");
		
		SetBaseNormalColor();
	}
	
	private void SetShieldColor()
	{
		// Every body renderer shares m_ShieldMaterial, tinted with R 0, G 0.5, B 0.5.
		for( int i = 0; i < m_BodySpriteRendererArray.Length; i++ )
		{
			m_BodySpriteRendererArray[i].sharedMaterial = m_ShieldMaterial;
			m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_Alpha", 0.0f);
			m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorR", 0.0f);
			m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorG", 0.5f);
			m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorB", 0.5f);
		}
	}
	
	/// <summary>
	/// None outside Move; a roll goes Prepare, Rolling, PullBack, Landed.
	/// </summary>
	private enum RollState
	{
		None,
		Prepare,
		Rolling,
		PullBack,
		Landed,
	}
}
