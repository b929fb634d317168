/*
 * Runs a turret that opens and fires on a fixed timer once woken. Every attackInterval seconds an
 * Idle turret moves through BeforeAttack, Attack (where OnFire launches one bullet per fire
 * position and angle) and AfterAttack, then returns to Idle with its HP refilled. It can be hit
 * only during Attack, and after dying it refills its HP and returns to Idle.
 */
using UnityEngine;

public class HansTurret : MovingObject {
    public AudioClip openClip;
    public AudioClip fireClip;
    public AudioClip closeClip;

    public ProjectileController projectileController;
    public GameObject bulletObject;
    public float attackInterval = 5.0f;
    public float reviveTime = 30.0f;
    public float bulletSpeed = 5.0f;
    public Transform[] firePositionArray;
    public float[] fireAngleArray;
    public Animator animator;
    public AnimationLoopUtil animationLoopUtil;

    /// <summary>
    /// WakeUp sets this, and Init and StopTurret clear it; Update's timer runs only while it is
    /// true.
    /// </summary>
    bool m_IsLive;
    float m_ElapsedTime;
    float m_ElapsedReviveTime = 0.0f;

    public void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        for (int i = 0; i < firePositionArray.Length; i++) {
            Gizmos.DrawLine(firePositionArray[i].position, firePositionArray[i].position + Utils.AngleToDirectionVector3(fireAngleArray[i]));
        }
    }
    
	public override void Init() {
        base.Init();
        m_IsLive = false;
        SetState(State.Idle);
    }

    public override void WakeUp() {
        m_IsLive = true;
        // Starting the timer at attackInterval makes the first open happen on the first Update
        // after waking.
        m_ElapsedTime = attackInterval;
    }

    public void StopTurret() {
        m_IsLive = false;
        // Stops the timer, then deals a hit worth the turret's whole remaining HP.
        OnHit(new HitInfo((int)m_Hp));
    }

    public override bool IsHit(HitInfo info) {
        if (m_State == State.Attack) {
            return base.IsHit(info);
        }
        return false;
    }

    public void OnPlayOpenClip() {
        SoundManager.Instance.PlayEffectNoOverlap(openClip, 0.5f);
    }

    public void OnPlayCloseClip() {
        SoundManager.Instance.PlayEffectNoOverlap(closeClip, 0.5f);
    }

    protected override void Update() {
        base.Update();
        if (!m_IsLive) {
            return;
        }
        m_ElapsedTime += Time.deltaTime;
        // The timer resets at every interval even when the turret is busy, so a missed tick waits
        // a full interval: with 5 s, a turret still attacking at the tick next opens 5 s later.
        if (m_ElapsedTime >= attackInterval) {
            m_ElapsedTime = 0.0f;
            if (m_State == State.Idle) {
                SetState(State.BeforeAttack);
            }
        }

        // While dead, animationLoopUtil is disabled once reviveTime seconds have passed since
        // StartDie.
        if (m_State == State.Die && animationLoopUtil.enabled) {
            m_ElapsedReviveTime += Time.deltaTime;
            if (m_ElapsedReviveTime >= reviveTime) {
                animationLoopUtil.enabled = false;
            }
        }
    }

    public override void OnFinishBeforeAttack() {
        base.OnFinishBeforeAttack();
        SetState(State.Attack);
    }

    public void OnFire() {
        SoundManager.Instance.PlayEffectNoOverlap(fireClip, 0.5f);
        // fireAngleArray is read at the same index as firePositionArray, so it needs at least as
        // many entries.
        for (int i = 0; i < firePositionArray.Length; i++) {
            projectileController.StartProjectile(bulletObject.name, firePositionArray[i].position, fireAngleArray[i], bulletSpeed);
        }
    }
    
    public override void OnFinishAttack() {
        base.OnFinishAttack();
        SetState(State.AfterAttack);
    }

    public override void OnFinishAfterAttack() {
        base.OnFinishAfterAttack();
        m_Hp = hp;
        SetState(State.Idle);
    }

    protected override void StartDie() {
        base.StartDie();
        m_ElapsedReviveTime = 0.0f;
        animationLoopUtil.enabled = true;
    }

    public override void OnFinishDie() {
        base.OnFinishDie();
        m_Hp = hp;
        SetState(State.Idle);
    }
}
