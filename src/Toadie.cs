/*
 * Boss enemy that steps through attackOrderArray whenever Provoke, Idle, an attack or a tongue
 * result finishes, skipping the minion attack when the spawner cannot add minions. While it idles,
 * its notice trigger can start a tongue attack: after a delay the tongue aims at the noticed
 * object, and the attach trigger strikes whatever it catches. InitAttack derives the poison egg,
 * minion and tongue values from the public settings, adjusting them in the damaged state, and
 * passes them to the two spawners. Death kills all minions and hides the back smoke.
 */
using System.Collections;
using UnityEngine;

public class Toadie : EnemyObject
{
    const float k_PlayerDieDirectionOilSpeed = 7.0F;
    const float k_ItemDropMinSpeed = 6.0F;
    const float k_ItemDropMaxSpeed = 15.0F;
    const float k_ItemDropHeightMinSpeed = 1.0F;
    const float k_ItemDropHeightMaxSpeed = 3.0F;
    const float k_MaxTongueAimTime = 1.0F;
    const float k_MaxLittleToadieSpeed = 4.0F;
    const float k_MinPoisonEggFlyTime = 0.0F;

    public Transform tongueTransform;
    public GameObject backPoisonSmokeGroup;
    public LittleToadieSpawner littleToadieSpawner;
    public PoisonSpawner poisonSpawner;

    /// <summary>
    /// Default pattern of nine steps; each call to ProgressPattern consumes one step.
    /// </summary>
    public MovingObject.State[] attackOrderArray = { MovingObject.State.Attack, MovingObject.State.Attack, MovingObject.State.Idle, MovingObject.State.Idle, MovingObject.State.Idle, MovingObject.State.Attack3, MovingObject.State.Idle, MovingObject.State.Idle, MovingObject.State.Idle };
    public float tongueAimTime = 0.62F;
    public int maxLittleToadieCount = 4;
    public float littleToadieSpeed = 1.4F;
    public int poisonEggCount = 8;
    public float poisonEggFlyTime = 1.2F;
    public float poisonEggSpreadTime = 3.4F;
    public float poisonBoundReduce = 0.3F;
    public int damagedPoisonEggIncreaseCount = 1;
    public float damagedPoisonEggDecreaseFlyTime = 0.1F;
    public float damagedPoisonEggIncreaseSpreadTime = 0.1F;
    public float damagedLittleToadieSpeedRate = 1.2F;
    public int damagedLittleToadieIncreaseCount = 1;
    public float damagedTongueAimIncreaseTime = 0.1F;
    public float attackNoticeTime = 0.5F;
    public float attackNoticeRate = 1.0F;

    protected NoticeTrigger m_NoticeTrigger;
    protected AttachTrigger m_AttachTrigger;
    protected MovingObject m_AttachedObject;
    protected Transform m_TriggerObjectTransform;
    protected float m_TongueAimTime;
    protected Vector3 m_TongueTargetPosition;
    protected bool m_IsTargetAttached;
    protected int m_AttackOrder;

    protected override void Awake ()
    {
        base.Awake();

        m_NoticeTrigger = GetComponentInChildren<NoticeTrigger>();

        // The tongue is switched on only for this lookup, because GetComponentInChildren without
        // includeInactive skips inactive objects, and it stays hidden afterwards.
        tongueTransform.gameObject.SetActive ( true );
        m_AttachTrigger = GetComponentInChildren<AttachTrigger>();

        tongueTransform.gameObject.SetActive ( false );

        SpriteRenderer[] bodySpriteRendererArray = bodyTransform.GetComponentsInChildren<SpriteRenderer>( true );

        for ( int i = 0 ; i < bodySpriteRendererArray.Length ; i++ )
        {
            // Offsets each body part's order by the boss's height while keeping the parts' order
            // relative to each other; inactive renderers are included.
            bodySpriteRendererArray[i].sortingOrder = ( int )( transform.position.y * -100.0F ) + bodySpriteRendererArray[i].sortingOrder;
        }
    }

    public override void Init ()
    {
        base.Init();

        m_ItemDropHeight = k_ItemDropHeightMinSpeed;
        m_ItemDropMaxAngle = 300.0F;
        m_ItemDropMinAngle = 240.0F;

        if ( littleToadieSpawner != null )
        {
            littleToadieSpawner.Init();
        }

        // poisonSpawner.Init runs before InitAttack here, so it applies the bound reduction from
        // the previous SetValues call or the spawner's default.
        poisonSpawner.Init ( m_PlayerObject.transform );
        backPoisonSmokeGroup.SetActive ( true );

        m_IsTargetAttached = false;

        m_AttackOrder = 0;

        InitAttack ();

        m_NoticeTrigger.Init ( OnNoticeTriggerEvent, false, attackNoticeTime, attackNoticeRate );
        m_AttachTrigger.Init ( OnAttachTriggerEvent, false );
    }

    protected override void InitAttack ()
    {
        base.InitAttack ();

        // Damaged example with the defaults: speed min(4, 1.4 × 1.2) = 1.68 and count 4 + 1 = 5.
        // Undamaged, they stay at 1.4 and 4.
        float tempLittleToadieSpeed = Mathf.Min ( k_MaxLittleToadieSpeed, littleToadieSpeed * ( m_DamageState == DamageState.Damaged ? damagedLittleToadieSpeedRate : 1.0F ) );
        int tempLittleToadieCount = maxLittleToadieCount + ( m_DamageState == DamageState.Damaged ? damagedLittleToadieIncreaseCount : 0 );

        if ( littleToadieSpawner != null )
        {
            littleToadieSpawner.SetValues ( tempLittleToadieCount, tempLittleToadieSpeed );
        }

        int tempPoisonEggCount = poisonEggCount + ( m_DamageState == DamageState.Damaged ? damagedPoisonEggIncreaseCount : 0 );
        // Damaged example: 9 eggs, a fly time of max(0, 1.2 − 0.1) = 1.1, a spread of 3.5 seconds
        // and a tongue aim of min(1, 0.62 + 0.1) = 0.72 seconds.
        float tempPoisonEggFlyTime = Mathf.Max ( k_MinPoisonEggFlyTime, poisonEggFlyTime - ( m_DamageState == DamageState.Damaged ? damagedPoisonEggDecreaseFlyTime : 0.0F ) );
        float tempPoisonEggSpreadTime = poisonEggSpreadTime + ( m_DamageState == DamageState.Damaged ? damagedPoisonEggIncreaseSpreadTime : 0.0F );

        poisonSpawner.SetValues ( tempPoisonEggCount, tempPoisonEggFlyTime, tempPoisonEggSpreadTime, poisonBoundReduce );

        m_TongueAimTime = Mathf.Min ( k_MaxTongueAimTime, tongueAimTime + ( m_DamageState == DamageState.Damaged ? damagedTongueAimIncreaseTime : 0.0F ) );
    }

    protected override bool CanChangeHitState ()
    {
        if ( m_State == State.Idle )
        {
            return true;
        }

        return false;
    }

    public override void WakeUp ()
    {
        base.WakeUp ();

        SetState ( State.Provoke, false );
    }

    protected override void StartDie ()
    {
        base.StartDie ();

        if ( littleToadieSpawner != null )
        {
            littleToadieSpawner.KillAllLittleToadies();
        }

        backPoisonSmokeGroup.SetActive ( false );

        StartCoroutine ( ChangeToSolid() );
    }

    public override void OnFinishIdle ()
    {
        base.OnFinishIdle ();

        if ( SceneSingleton<StageManager>.Instance.isPlaying )
        {
            // The pattern only advances while the stage is playing; otherwise the boss stays in
            // its finished idle.
            ProgressPattern ();
        }
    }

    public override void StartProvoke ()
    {
        base.StartProvoke ();

        // Invincible for the whole provoke; OnFinishProvoke clears it.
        invincible = true;
    }

    public override void OnFinishProvoke ()
    {
        base.OnFinishProvoke ();

        invincible = false;

        ProgressPattern ();
    }

    public override void OnFinishAttack ()
    {
        base.OnFinishAttack ();

        ProgressPattern ();
    }

    protected override void StartAttack2 ()
    {
        base.StartAttack2 ();

        m_IsTargetAttached = false;

        // The aim waits m_TongueAimTime, so the tongue points to where the noticed object is once
        // that delay has passed.
        Invoke ( "SetTongueAngle", m_TongueAimTime );
    }

    public void OnPlayAttack2Sound ()
    {
        SoundManager.Instance.PlayEffect ( attack2Clip );
    }

    public override void OnFinishAttack2 ()
    {
        base.OnFinishAttack2 ();

        if ( m_IsTargetAttached )
        {
            // A caught object at zero health or below is hidden after 0.05 seconds.
            if ( m_AttachedObject.currentHp <= 0 )
            {
                StartCoroutine ( HideAttachedObject() );
            }

            // The pattern continues from OnFinishAttack2Success or OnFinishAttack2Fail rather than
            // from here.
            m_Animator.SetTrigger ( MetaData.k_Hash_Attack2Success );
            SoundManager.Instance.PlayEffect ( afterAttack2Clip );
        }

        else
        {
            m_Animator.SetTrigger ( MetaData.k_Hash_Attack2Fail );
        }
    }

    protected IEnumerator HideAttachedObject ()
    {
        yield return new WaitForSeconds ( 0.05F );

        m_AttachedObject.SetHideColor();
    }

    public void OnPlayAttack3Sound ()
    {
        SoundManager.Instance.PlayEffect ( attack3Clip );
    }

    public override void OnFinishAttack3 ()
    {
        base.OnFinishAttack3 ();

        ProgressPattern ();
    }

    public void OnFinishAttack2Success ()
    {
        ProgressPattern ();
    }

    public void OnFinishAttack2Fail ()
    {
        ProgressPattern ();
    }

    protected override void PostSetState ()
    {
        base.PostSetState ();

        // Enables the notice trigger only while the boss idles.
        m_NoticeTrigger.canNotice = ( m_State == State.Idle ) ? true : false;
    }

    public void OnStartPoisonEggs ()
    {
        poisonSpawner.StartPoisonEggs ();
        SoundManager.Instance.PlayEffect ( attackClip );
    }

    public void OnStartLittleToadies ()
    {
        if ( littleToadieSpawner != null )
        {
            littleToadieSpawner.StartLittleToadies ();
        }
    }

    protected virtual void ProgressPattern ()
    {
        if ( IsDead() )
        {
            return;
        }

        // The index advances before the Attack3 check, so a skipped Attack3 moves on to the
        // following entry. At index 5 of the default array with no room for minions, Attack3 is
        // passed over and the Idle at index 6 is set.
        State newState = attackOrderArray[m_AttackOrder];

        m_AttackOrder++;

        if ( m_AttackOrder >= attackOrderArray.Length )
        {
            m_AttackOrder = 0;
        }

        if ( newState == State.Attack3 )
        {
            if ( littleToadieSpawner != null && littleToadieSpawner.CanStartLittleToadies() )
            {
                SetState ( newState, true );
            }

            else
            {
                ProgressPattern ();
            }
        }

        else
        {
            SetState ( newState, true );
        }
    }

    protected void OnCollisionEnter2D ( Collision2D coll )
    {
        if ( coll.gameObject.CompareTag ( "Player" ) && IsDead() == false )
        {
            m_Player.StartPullBack ( transform.position );
        }
    }

    protected void OnCollisionStay2D ( Collision2D coll )
    {
        // Repeats the pull-back every physics step while the player stays in contact.
        OnCollisionEnter2D ( coll );
    }

    protected override void SetItemDropMotion ()
    {
        base.SetItemDropMotion ();

        // Random values between 6 and 15 and between 1 and 3, within the 240 to 300 degree range
        // set in Init.
        m_ItemDropMotionInfo.SetMotion ( m_ItemDropHeight, Random.Range ( k_ItemDropMinSpeed, k_ItemDropMaxSpeed ), Random.Range ( k_ItemDropHeightMinSpeed, k_ItemDropHeightMaxSpeed ), m_ItemDropMinAngle, m_ItemDropMaxAngle );
    }

    public void OnAttackLongShake ()
    {
        SceneSingleton<CameraManager>.Instance.Shake ( 1.5F, k_DieDropItemInterval, 0.017F, true );
    }

    public void OnShotShake ()
    {
        SceneSingleton<CameraManager>.Instance.Shake ( 0.2F, 0.3F, 0.017F, true );
    }

    public void SetTongueAngle ()
    {
        m_TongueTargetPosition = m_TriggerObjectTransform.position;

        // Vector3.Angle is unsigned (0 to 180), and the tongue's z rotation is 90 minus that
        // angle. A target straight right gives 90, straight below gives 0 and straight left gives
        // -90, and a target above gives the same value as one at the same angle below.
        float angle = Vector3.Angle ( Vector3.right, m_TongueTargetPosition - tongueTransform.position );
        tongueTransform.rotation = Quaternion.AngleAxis ( 90.0F - angle, Vector3.forward );
    }

    protected void OnNoticeTriggerEvent ( GameObject targetObject )
    {
        // Ignored while dead or provoking.
        if ( IsDead() || m_State == State.Provoke )
        {
            return;
        }

        // Stored for SetTongueAngle, which reads its position when the aim delay ends.
        m_TriggerObjectTransform = targetObject.transform;

        SetState ( State.Attack2, false );
    }

    protected void OnAttachTriggerEvent ( GameObject targetObject )
    {
        if ( IsDead() || m_State == State.Provoke )
        {
            return;
        }

        m_IsTargetAttached = true;
        m_AttachedObject = targetObject.GetComponent<MovingObject>();

        // The hit direction runs from the tongue base toward the aimed point, with strength 1000
        // and a push speed of 7.
        Vector3 direction = ( m_TongueTargetPosition - tongueTransform.position ).normalized;
        m_AttachedObject.OnHit ( new HitInfo ( 1000, tongueTransform.position, direction, k_PlayerDieDirectionOilSpeed ) );
    }

    protected void OnDrawGizmosSelected ()
    {
        // Shows the aimed tongue point during Attack2.
        if ( m_State == State.Attack2 )
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere ( m_TongueTargetPosition, k_DieDropItemInterval );
        }
    }
}
