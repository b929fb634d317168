/*
 * Runs a two-phase boss. The normal form moves between points and fires fireballs. The damaged
 * form has its own animator, point path, hp and collider size, moves faster, throws fans of fire
 * and raises flame pillars. When the normal form's hp reaches 0 or 1 it enters Die, and the end of
 * that death switches it to the damaged form and restarts the provoke; a death in the damaged form
 * goes to the base handling. Update walks the current path and picks the attack on arrival, while
 * animation events call the projectile, effect, pillar and sound methods.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Purupu : EnemyObject
{
    /// <summary>
    /// In this class both constants are only passed as the second argument of the camera shakes in
    /// ProvokeEffect.
    /// </summary>
    const float k_BombHitItemDropRate = 0.4f;
    const float k_ContinuousHitItemDropRate = 0.2f;

    public Transform fireballAttackPositionTransform;
    public Transform fireThrowAttackPositionTransform;
    public ObjectPool objectPool;
    public LinearProjectiles fireballProjectiles;
    public LinearProjectiles fireThrowProjectiles;
    public PointMove normalPointMove;
    public PointMove damagedPointMove;
    public Animator normalAnimator;
    public Animator damagedAnimator;
    public NoticeTrigger fireNoticeTrigger;
    public HitTrigger fireHitTrigger;
    public FireFlareSpawner flareSpawner;
    public GameObject damagedBgEffectObject;
    public CircleCollider2D bodyCollider;

    public AudioClip attack2ScreamClip;
    public AudioClip normalDieClip;

    /// <summary>
    /// These are default sizes only; every loop uses the array's Length, so the inspector can set
    /// other sizes.
    /// </summary>
    public GameObject[] damagedEarsFlames = new GameObject[6];
    public HitTrigger[] damagedFlameAttackTrigger = new HitTrigger[6];
    public ParticleSystem[] damagedFlameAttackParticles = new ParticleSystem[12];

    public int normalMaxHp;
    public int damagedMaxHp;
    public float damagedSpeedRate = 2f;
    public float runSpeedRate = 5f;
    public int fireDamage = 10;
    public float projectileSpeed = 3f;
    public float projectileAngel = 30f;
    public float damagedProjectileSpeed = 7f;
    public float damagedProjectileAngle = 30f;
    public int damagedProjectileCount = 5;
    public float attackNoticeTime = 0.75f;
    public float attackNoticeRate = 0.5f;
    public float damagedfireLifeDistance = 1.8f;

    /// <summary>
    /// Holds either normalPointMove or damagedPointMove, as chosen by SetByDamagedState; Update and
    /// the state handlers move along whichever is current.
    /// </summary>
    PointMove m_PointMove;

    public override void Init()
    {
        // The damage state is reset to Normal before SetByDamagedState and base.Init, so the
        // normal hp, animator and path are in place first.
        SetNormalColor();
        m_DamageState = DamageState.Normal;
        SetByDamagedState();
        base.Init();

        m_ItemDropHeight = 0.7f;
        m_ItemDropSpeed = 6.5f;
        m_NormalItemDropMaxHp = normalMaxHp;
        m_DamagedItemDropMaxHp = damagedMaxHp;
        fireballProjectiles.StopFire();
        fireballProjectiles.Reset();
        fireThrowProjectiles.StopFire();
        fireThrowProjectiles.Reset();

        InitAttack();
        normalPointMove.Init(0);
        damagedPointMove.Init(0);

        fireNoticeTrigger.Init(OnNoticeTriggerEvent, false, attackNoticeTime, attackNoticeRate);
        fireHitTrigger.canTrigger = false;
        SetFlamePillarActive(false);
    }

    protected override int GetNormalItemDropHpPoint()
    {
        // Takes a random fraction of the normal max hp, truncates it and subtracts 2. For example,
        // max 100 and Random.value 0.5 give 48, and the result can be as low as -2.
        return (int)((float)m_NormalItemDropMaxHp * Random.value) - 2;
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        // The damaged form scales the base speed, so speed 2 with rate 2 gives 4; StartMove may
        // override this for particular targets.
        m_Speed = speed * (m_DamageState == DamageState.Damaged ? damagedSpeedRate : 1f);
        fireballProjectiles.SetValue(fireballAttackPositionTransform, projectileSpeed);
        fireThrowProjectiles.SetValue(fireThrowAttackPositionTransform, damagedProjectileSpeed, damagedfireLifeDistance);
    }

    protected override bool CanChangeHitState()
    {
        // A hit may change state only while the boss is idle or moving.
        if (m_State == State.Idle || m_State == State.Move)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets hp, the hp bar, the active animator, the point path, the background effect and the
    /// collider radius to match m_DamageState, so that field must already hold the new form.
    /// </summary>
    void SetByDamagedState()
    {
        if (m_DamageState == DamageState.Damaged)
        {
            hp = damagedMaxHp;
            m_Hp = hp;
            StageManager.Instance.SetHpBar(gameObject, m_Hp, true);
            StageManager.Instance.hpBar.SetFillMax();
            normalAnimator.gameObject.SetActive(false);
            damagedAnimator.gameObject.SetActive(true);
            m_Animator = damagedAnimator;
            m_PointMove = damagedPointMove;
            StartCoroutine(AactiveDamagedRenderer());

            damagedBgEffectObject.SetActive(true);
            // The damaged form has a larger body collider, radius 0.78 against 0.55 for the normal
            // form.
            bodyCollider.radius = 0.78f;
        }
        else
        {
            hp = normalMaxHp;
            m_Hp = hp;
            StageManager.Instance.SetHpBar(gameObject, m_Hp, true);
            damagedAnimator.gameObject.SetActive(false);
            normalAnimator.gameObject.SetActive(true);
            m_Animator = normalAnimator;
            m_PointMove = normalPointMove;
            damagedBgEffectObject.SetActive(false);
            bodyCollider.radius = 0.55f;
        }
    }

    /// <summary>
    /// Disables every sprite renderer under the damaged animator, waits for the end of the frame
    /// and enables them again, hiding the damaged form on the frame it is switched on.
    /// </summary>
    IEnumerator AactiveDamagedRenderer()
    {
        var renderers = damagedAnimator.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = false;
        }
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = true;
        }
    }

    protected override void CheckAndSetDamagedMode()
    {
        // Acts only in the normal form and only when hp is exactly 0 or 1. The boss turns
        // invincible and enters Die, and OnFinishDie then switches to the damaged form instead of
        // ending the fight.
        if (m_DamageState == DamageState.Normal && m_Hp >= 0 && m_Hp <= 1)
        {
            if (m_DamagedPointExplosion != null)
            {
                m_DamagedPointExplosion.StartExplosion();
            }
            invincible = true;
            SetState(State.Die);
        }
    }

    protected override void PostSetState()
    {
        base.PostSetState();
        if (m_DamageState == DamageState.Normal)
        {
            // In the normal form, the notice trigger works only while moving and the fire hit
            // trigger only while attacking; the damaged form disables both.
            fireNoticeTrigger.canNotice = m_State == State.Move ? true : false;
            fireHitTrigger.canTrigger = m_State == State.Attack ? true : false;
        }
        else
        {
            fireNoticeTrigger.canNotice = false;
            fireHitTrigger.canTrigger = false;
        }
    }

    /// <summary>
    /// A noticed target starts the fireball attack, but only in the normal form.
    /// </summary>
    void OnNoticeTriggerEvent(GameObject targetObject)
    {
        if (m_DamageState == DamageState.Normal)
        {
            SetState(State.Attack);
        }
    }

    // Animation Event
    public void FireProjectile2(int index)
    {
        if (m_DamageState == DamageState.Normal)
        {
            // Each event fires one fireball, with the angle stepped from -90 by index; index 2
            // with projectileAngel 30 gives -30.
            fireballProjectiles.StartFire(-90f + (index * projectileAngel));
        }
    }

    // Animation Event
    public void FireProjectile1(int index)
    {
        if (m_DamageState == DamageState.Damaged)
        {
            // Centers a fan of shots on -90. With 5 shots 30 degrees apart, startAngle is -90 - 60
            // = -150, and the shots go at -150, -120, -90, -60 and -30.
            float startAngle = -90f - (float)((damagedProjectileCount - 1) * damagedProjectileAngle * 0.5f);

            for (int i = 0; i < damagedProjectileCount; ++i)
            {
                var prj = fireThrowProjectiles.StartFire(startAngle + (i * damagedProjectileAngle));
                // Each fire throw calls back when its life distance runs out, leaving a flare at
                // the point where it stopped.
                prj.OnLifeDistanceDie = FireThrowArrivedGround;
            }
        }
    }

    void FireThrowArrivedGround(Projectile projectile)
    {
        flareSpawner.MakePlare(projectile.transform);
    }

    protected override void Update()
    {
        base.Update();
        if (m_DamageState == DamageState.Normal)
        {
            if (m_State == State.Move)
            {
                // In the normal form, reaching any attack point starts Attack2; reaching other
                // points continues to the next point through OnFinishMove.
                if (Utils.IsArrived(m_PointMove.targetPos, transform.position))
                {
                    if (m_PointMove.attackPositionIndex >= 0)
                    {
                        SetState(State.Attack2);
                    }
                    else
                    {
                        OnFinishMove();
                    }
                }
                else
                {
                    // MoveTowards steps at most m_Speed * deltaTime per frame, so the boss never
                    // overshoots the target.
                    transform.position = Vector3.MoveTowards(
                        transform.position, m_PointMove.targetPos, m_Speed * Time.deltaTime);
                }
            }
        }
        else
        {
            if (m_State == State.Move)
            {
                if (Utils.IsArrived(m_PointMove.targetPos, transform.position))
                {
                    if (m_PointMove.attackPositionIndex >= 0)
                    {
                        // In the damaged form, attack points with index 0 and 3 use Attack2, and
                        // every other attack point uses Attack.
                        if (m_PointMove.attackPositionIndex == 0 || m_PointMove.attackPositionIndex == 3)
                        {
                            SetState(State.Attack2);
                        }
                        else
                        {
                            SetState(State.Attack);
                        }
                    }
                    else
                    {
                        OnFinishMove();
                    }
                }
                else
                {
                    transform.position = Vector3.MoveTowards(
                        transform.position, m_PointMove.targetPos, m_Speed * Time.deltaTime);
                }
            }
        }
    }

    //anim event
    public void ProvokeEffect(int kind)
    {
        // Kind 0 stops the flame particles from looping and turns the flame triggers on without
        // letting them hit; kinds 1 and 2 shake the camera with different values; other kinds do
        // nothing.
        if (kind == 0)
        {
            for (int cnt = 0; cnt < damagedFlameAttackParticles.Length; cnt++)
            {
                damagedFlameAttackParticles[cnt].loop = false;
            }

            //이놈 켜주는 것.
            for (int cnt = 0; cnt < damagedFlameAttackTrigger.Length; cnt++)
            {
                damagedFlameAttackTrigger[cnt].gameObject.SetActive(true);
                damagedFlameAttackTrigger[cnt].canTrigger = false;
            }
        }
        else if (kind == 1)
        {
            SceneSingleton<CameraManager>.Instance.Shake(0.8f, k_BombHitItemDropRate, 0.017f, true);
        }
        else if (kind == 2) // 폭발연출.
        {
            SceneSingleton<CameraManager>.Instance.Shake(1f, k_ContinuousHitItemDropRate, 0.017f, true);
        }
    }

    //anim event
    public void CoustomEvent1(int kind)
    {
        // Kind 0 turns the flame pillars on, and any other kind turns them off.
        SetFlamePillarActive(kind == 0);
    }

    //anim event
    public void CoustomEvent2(int kind)
    {
        // Plays the scream for kind 0, afterAttackClip for 1 and attackClip for 2; other values
        // play nothing.
        if (kind == 0)
        {
            SoundManager.Instance.PlayEffect(attack2ScreamClip);
        }
        else if (kind == 1)
        {
            SoundManager.Instance.PlayEffect(afterAttackClip);
        }
        else if (kind == 2)
        {
            SoundManager.Instance.PlayEffect(attackClip);
        }
    }

    public override void WakeUp()
    {
        base.WakeUp();
        // After waking, the boss always provokes first, and OnFinishProvoke then starts it moving.
        SetState(State.Provoke);
    }

    protected override void StartDie()
    {
        // The normal form skips the base death: it stops the fireballs, plays the die animation,
        // turns invincible and focuses the camera on the boss, because this death leads into the
        // damaged form.
        if (m_DamageState == DamageState.Normal)
        {
            fireballProjectiles.StopFire();
            m_Animator.SetTrigger(MetaData.k_Hash_Die);
            invincible = true;
            SoundManager.Instance.PlayEffect(normalDieClip);
            SceneSingleton<CameraManager>.Instance.ChangeTarget(transform, 0.5f);
        }
        else
        {
            // The damaged form runs the base death and then shuts off the ear flames, the flame
            // pillars and the fire throws.
            base.StartDie();
            for (int cnt = 0; cnt < damagedEarsFlames.Length; cnt++)
            {
                damagedEarsFlames[cnt].gameObject.SetActive(false);
            }

            SetFlamePillarActive(false);
            fireThrowProjectiles.StopFire();
            StartCoroutine(ChangeToSolid());
        }
    }

    public override void OnFinishDie()
    {
        if (m_DamageState == DamageState.Normal)
        {
            // The state must change before SetByDamagedState so that it loads the damaged hp,
            // animator and path. Provoke then restarts the fight, and InitAttack reapplies speed
            // and projectile settings for the damaged form.
            m_DamageState = DamageState.Damaged;
            SetByDamagedState();
            SetState(State.Provoke, true);
            InitAttack();
        }
        else
        {
            base.OnFinishDie();
        }
    }

    public override void StartProvoke()
    {
        base.StartProvoke();
        fireballProjectiles.StopFire();
        // The boss is invincible for the whole provoke; OnFinishProvoke clears the flag.
        invincible = true;
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;
        if (m_DamageState == DamageState.Damaged)
        {
            SetState(State.Move);
            // After the damaged form's provoke, the camera goes back to the player.
            SceneSingleton<CameraManager>.Instance.ChangeTarget(EnemyObject.m_Player.transform, 0.5f);
        }
        else
        {
            SetState(State.Move);
        }
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        // The boss moves on only while the stage is playing and the player is alive; otherwise it
        // stays idle.
        if (StageManager.Instance.isPlaying == true && EnemyObject.m_Player.IsDead() == false)
        {
            m_PointMove.GoNextTargetPos();
            SetState(State.Move);
        }
    }

    protected override void StartMove()
    {
        if (m_DamageState == DamageState.Damaged)
        {
            // In the damaged form, targets 0 and 4 are run to at runSpeedRate (speed 2 gives 10
            // with the default rate), and other targets use damagedSpeedRate. The normal form
            // keeps the speed set by InitAttack.
            if (m_PointMove.targetIndex == 0 || m_PointMove.targetIndex == 4)
            {
                m_Speed = speed * runSpeedRate;
            }
            else
            {
                m_Speed = speed * damagedSpeedRate;
            }
        }
        // The vertical move parameter is 1 when the target is higher and -1 otherwise, including
        // when it is level.
        if (m_PointMove.targetPos.y > transform.position.y)
        {
            m_Animator.SetFloat(MetaData.k_Hash_MoveY, 1f);
        }
        else
        {
            m_Animator.SetFloat(MetaData.k_Hash_MoveY, -1f);
        }
        base.StartMove();
    }

    public override void OnFinishMove()
    {
        if (IsDead())
        {
            return;
        }
        base.OnFinishMove();
        m_PointMove.GoNextTargetPos();
        SetState(State.Move, true);
    }

    protected override void StartAttack()
    {
        base.StartAttack();
    }

    public override void OnFinishAttack()
    {
        // Returns early after death, so a finishing attack animation cannot restart movement.
        if (IsDead())
        {
            return;
        }
        base.OnFinishAttack();
        if (EnemyObject.m_Player.IsDead())
        {
            SetState(State.Idle);
        }
        else
        {
            // Only the damaged form advances its path after Attack; the normal form goes back
            // toward the same point it was heading for when it noticed the target.
            if (m_DamageState != DamageState.Normal)
            {
                m_PointMove.GoNextTargetPos();
            }
            SetState(State.Move);
        }
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();
        if (m_DamageState == DamageState.Normal)
        {
            SoundManager.Instance.PlayEffect(attack2Clip);
        }
        else
        {
            SoundManager.Instance.PlayEffect(afterAttack2Clip);
        }
    }

    void SetFlamePillarActive(bool active)
    {
        // The pillars are never switched on while the boss is dead, whatever the caller passes.
        active = (active == true && IsDead() == false);

        if (active)
        {
            // Looping is only ever switched on here; turning the pillars off leaves it set, and
            // ProvokeEffect kind 0 is what clears it.
            for (int cnt = 0; cnt < damagedFlameAttackParticles.Length; cnt++)
            {
                damagedFlameAttackParticles[cnt].loop = active;
            }
        }

        for (int cnt = 0; cnt < damagedFlameAttackTrigger.Length; cnt++)
        {
            damagedFlameAttackTrigger[cnt].gameObject.SetActive(active);
            damagedFlameAttackTrigger[cnt].canTrigger = active;
        }
    }

    public override void OnFinishAttack2()
    {
        if (IsDead())
        {
            return;
        }
        base.OnFinishAttack2();
        if (EnemyObject.m_Player.IsDead())
        {
            SetState(State.Idle);
        }
        else
        {
            // Unlike after Attack, both forms advance the path after Attack2.
            m_PointMove.GoNextTargetPos();
            SetState(State.Move);
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            if (!IsDead())
            {
                // The pull-back origin uses the body collider's y offset only; its x offset is
                // ignored.
                Vector3 enemyPosition = transform.position;
                enemyPosition.y += bodyCollider.offset.y;
                EnemyObject.m_Player.StartPullBack(enemyPosition);
            }
        }
    }
}
