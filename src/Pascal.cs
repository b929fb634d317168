using System.Collections;
using UnityEngine;

public class Pascal : EnemyObject {
    [Header("Pascal Properties")]
    public AudioClip damagedProvoke2Clip;
    public AudioClip attack1ShotClip;
    public AudioClip afterAttackShotClip;
    public AudioClip landingClip;
    public AudioClip takeoffClip;

    public LinearProjectiles fireballProjectiles;
    public Transform fireballAttackPosition1;
    public Transform fireballAttackPosition2;

    public Transform fireflameAttackPosition;
    public HitTrigger[] flameAttackTriggers;
    public ParticleSystem[] flameAttackParticleSystems;

    public HitTrigger bigFlameAttackTriggers;
    public ParticleSystem[] bigFlameAttackParticleSystems;

    public MissileController missileController;
    public Transform missileAttackPositionLeft;
    public Transform missileAttackPositionRight;

    public float damagedSpeedRate = 1.5f;

    [Header("Attack1 Fireball")]
    public int fireballOverheatCount = 2;
    public float fireballSpeed = 5.0f;
    public float fireballSpeed_Damaged = 6.0f;

    public float fireballMinThreshold = 0.2f;
    public float fireballMaxThreshold = 0.8f;

    [Header("Attack2~3 Fireflame, Missile")]
    public float areaAttackInterval = 10.0f;
    public float areaAttackInterval_Damaged = 7.0f;
    public int missileAttackCount = 1;

    [Header("Attack3 Missle")]
    public float missileFireInterval = 0.2f;
    public int missileFireCountPerSet = 3;
    public int missileFireSetCount = 5;

    private FollowMove m_FollowMove;

    private bool      m_IsFlyMode;
    private bool      m_IsMovingForFireflameAttack;
    private int       m_FireballOverheatCount;
    private int       m_FireflameAttackCount;

    private bool      m_IsMissileFire;
    private int       m_MissileFireCount;
    private int       m_MissileFireSetCount;
    private float     m_AreaAttackInterval;
    private float     m_MissileFireInterval;

    public override void Init() {
        // Flying position settings
        m_IsFlyMode = false;
        base.Init();
        m_ItemDropHeight = 0.5f;
        m_ItemDropSpeed = 5.5f;

        // FollowMove targets the player object while camera and missile calls use m_Player's
        // transform; both are reset after each area attack.
        m_FollowMove.targetTransform = EnemyObject.m_PlayerObject.transform;

        // Missile latest status
        missileController.RemoveAllMissile();
        OnSetFireflameActive(0);
        OnBigSetFireflameActive(0);
        m_FireballOverheatCount = 0;
        fireballProjectiles.Reset();
        InitAttack();

        // Intro play
        if(SceneSingleton<StageManager>.Instance.retryCount == 0) {
            CancelReservedState();
            m_Animator.SetTrigger(MetaData.k_Hash_Intro);
        }
    }

    public override void OnArrivedPlayerStartPosition() {
        m_Animator.SetTrigger(MetaData.k_Hash_Intro2);      // Landing
        SoundManager.Instance.PlayEffect(landingClip);
    }

    public void OnFinishIntro() {
        SetState(State.Idle);

        // Open  battle scene script
        SceneSingleton<StageManager>.Instance.StartStageStartDialogue();
    }

    // attack setting
    protected override void InitAttack() {
        base.InitAttack();
        m_IsMovingForFireflameAttack = false;
        m_FireflameAttackCount = 0;
        m_IsMissileFire = false;

        // Damage state is read only when attacks are initialised, so speed, fireball speed and the
        // area timer switch values only on the next InitAttack.
        if(m_DamageState == DamageState.Normal) {
            m_Speed = speed;
            fireballProjectiles.SetSpeed(fireballSpeed);
            m_AreaAttackInterval = areaAttackInterval;
        }
        else {
            // With the default rate of 1.5 a base speed of 4 becomes 6.
            m_Speed = speed * damagedSpeedRate;
            fireballProjectiles.SetSpeed(fireballSpeed_Damaged);
            m_AreaAttackInterval = areaAttackInterval_Damaged; 
        }

        m_FollowMove.Init(m_Speed, OnTargetArrivedEvent);
    }

    protected override bool CanChangeHitState() {
        if(m_State == State.Attack || m_State == State.Move) {
            return true;
        }
        return false;
    }

    protected override void PostSetState() {
        base.PostSetState();

        // FollowMove can raise its arrival callback outside Move; turning following off here keeps
        // it from driving a state change from a non-Move state.
        if(m_State != State.Move) { // The arrival event is triggered though it is not a move and causes the error, so it is forced to be stopped.
            m_FollowMove.isFollow = false;
        }
    }

    protected override void Update() {
        base.Update();

        if(m_State == State.Move) { // It moves toward the target in the direction of the Move state (8 directions)
			Utils.SetAnimatorMoveXYByDegree8Direction(m_Animator, m_FollowMove.targetDirectionAngle);

            if(!m_IsMovingForFireflameAttack) {
                // The timer pauses while flying to the flame spot, so a second area attack cannot
                // start mid-route.
                m_AreaAttackInterval -= Time.deltaTime;
                if(m_AreaAttackInterval <= 0.0f) {
                    m_AreaAttackInterval = m_DamageState == DamageState.Normal ? areaAttackInterval : areaAttackInterval_Damaged;
                    // Flame runs and missile volleys share one timer: after missileAttackCount
                    // flame attacks the next expiry goes to Attack3, and OnFinishAttack3 resets
                    // the count so the cycle repeats. The timer is reloaded for either.
                    if(m_FireflameAttackCount < missileAttackCount) {
                        m_IsMovingForFireflameAttack = true;

                        // A tight threshold lets the boss reach the flame spot almost exactly;
                        // StartMove changes it again on each later entry to Move.
                        m_FollowMove.ChangeThreshold(0.03f);
                        m_FollowMove.targetTransform = fireflameAttackPosition;
                    }
                    else {
                        SetState(State.Attack3);
                    }
                }
            }
        }
        else if(m_State == State.Attack) {    // Do not let me fly away while attacking.
            // The timer keeps counting during fireball attacks but is only checked in Move, so an
            // expiry during Attack fires on the next Move frame.
            m_AreaAttackInterval -= Time.deltaTime;

        }
        else if(m_State == State.Attack3 && m_IsMissileFire) {
            m_MissileFireInterval -= Time.deltaTime;
            if(m_MissileFireInterval <= 0.0f) {
                m_MissileFireCount += 1;
                // The interval is added rather than reset, so a frame that overshoots zero carries
                // the extra time into the next volley; starting from 0 in StartAttack3 makes the
                // first volley fire on the first frame.
                m_MissileFireInterval += missileFireInterval;

                // 1 set
                for(int i = 0; i < missileFireCountPerSet; i++) {
                    // Missile speed is gradually slower by set
                    float speed = missileController.speed;
                    // Set i slows by i/missileFireCountPerSet*0.5 of the base speed; with 3 per
                    // set the three missiles fly at 100%, about 83% and about 67% of
                    // missileController.speed, so the last one is never below half speed.
                    speed -= speed * i / missileFireCountPerSet * 0.5f;

                    // Volleys alternate sides by count: odd counts (the first volley is 1) fire
                    // from the right point, even counts from the left.
                    missileController.Fire(m_MissileFireCount % 2 == 0 ? missileAttackPositionLeft.position : missileAttackPositionRight.position, EnemyObject.m_Player.transform, speed);
                }

                m_MissileFireSetCount -= 1;
                // Firing stops after missileFireSetCount volleys; a setting of 0 or less still
                // fires one volley, because the check comes after firing.
                if(m_MissileFireSetCount <= 0) {
                    m_IsMissileFire = false;
                }
            }
        }
    }

    public override void WakeUp() {
        base.WakeUp();

        // Skip Wakeup animation
        SetState(State.Provoke);
    }

    public void OnPlayTakeoffSound() {
        SoundManager.Instance.PlayEffect(takeoffClip);
    }

    protected override void StartDie() {
        base.StartDie();
        m_FollowMove.isFollow = false;
        fireballProjectiles.StopFire();     // Stop firing while dying.
        OnSetFireflameActive(0);
        OnBigSetFireflameActive(0);

        // Open battle scene script
        StartCoroutine(StartEnemyDieDialogue());
    }

    private IEnumerator StartEnemyDieDialogue() {
        // The 8 s and 3 s waits set when the dialogue starts after death; they don't depend on the
        // death animation.
        yield return new WaitForSeconds(8.0f);
        m_Animator.SetTrigger(MetaData.k_Hash_IdleFly);

        yield return new WaitForSeconds(3.0f);
        SceneSingleton<StageManager>.Instance.StartEnemyDieDialogue(FinishEnemyDieDialogue);
    }

    private void FinishEnemyDieDialogue() {
        // Solid cuts the death effect short; OnFinishSolid then starts the stage clear dialogue.
        SetState(State.Solid);  // Forced to stop the death effect, move to the idle state.
    }

    // Invoked from the solid state
    public override void OnFinishSolid() {
        base.OnFinishSolid();

        // Open next dialogue script
        StartStageClearDialogue();
    }

    // Invoked from animation
    public void OnPlayDamagedProvokeSound() {
        SoundManager.Instance.PlayEffect(damagedClip);
    }

    // Invoked from animation
    public void OnPlayDamagedProvoke2Sound() {
        SoundManager.Instance.PlayEffect(damagedProvoke2Clip);
    }

    public override void StartProvoke() {
        // The provoke clip plays by itself only at normal damage; the damaged provoke sounds come
        // from animation events.
        m_AutoPlayProvokeClip = m_DamageState == DamageState.Normal;

        base.StartProvoke();
        // The boss can't be hurt during provoke; OnFinishProvoke clears this and starts flying.
        invincible = true;
        OnSetFireflameActive(0);
        OnBigSetFireflameActive(0);
    }

    // Invoked from animation. Finish the first provoke state.
    public override void OnFinishProvoke() {
        base.OnFinishProvoke();
        invincible = false;

        m_IsFlyMode = true;
        SetState(State.Move);  // Fly
    }

    protected override void StartIdle() {
        if(m_IsFlyMode) {
            m_Animator.SetTrigger(MetaData.k_Hash_IdleFly);
        }
        else {
            base.StartIdle();
        }
    }

    // Invoked from animation.
    public override void OnFinishIdle() {
        //In idle fly state, the idle is finished and the compulsory is removed, resulting in attachInit of the player, and the fly bug.
        if(IsDead()) {
            return; 
        }

        base.OnFinishIdle();

        // It chases again only while the stage is in play and the player is alive; otherwise it
        // stays idle.
        if(SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Playing && !EnemyObject.m_Player.IsDead()) {
            SetState(State.Move);
        }
    }

    protected override void StartMove() {
        base.StartMove();
        m_FollowMove.isFollow = true;
        if(m_IsMovingForFireflameAttack) {
            // While heading for the flame spot this keeps the tight stop distance so the boss
            // reaches the spot almost exactly.
            m_FollowMove.ChangeThreshold(0.03f);
        }
        else {
            // When chasing the player it stops a random distance between fireballMinThreshold
            // and fireballMaxThreshold away and then fires.
            m_FollowMove.ChangeThreshold(UnityEngine.Random.Range(fireballMinThreshold, fireballMaxThreshold)); //Stop and fire bullet before reaching the player approach
        }
    }

    private void OnTargetArrivedEvent(bool isPriorityTarget) {
        // Do not run destination arrival code if the player is already dead.
        if(IsDead() || m_State != State.Move) {
            return;
        }

        if(EnemyObject.m_Player.IsDead()) {
            SetState(State.Idle);
        }
        else if(m_IsMovingForFireflameAttack) {
            // Flame attack 2
            SetState(State.Attack2);
        }
        else {
            // Fire attack 
            SetState(State.Attack);
        }
    }

    // Invoked from animation
    public void OnStartFireball(int index) {
        if(index == 1) {
            fireballProjectiles.StartFire(fireballAttackPosition1, -90.0f);
            SoundManager.Instance.PlayEffect(attack1ShotClip);
        }
        else {
            fireballProjectiles.StartFire(fireballAttackPosition2, -90.0f);
        }
    }

    protected override void StartAttack() {
        base.StartAttack();
        SoundManager.Instance.PlayEffect(attackClip);
    }

    // Invoked from animation
    public override void OnFinishAttack() {
        //In idle fly state, because the attack is finished as it is, the originally set motion stops and remains as it is, causing it to fly into the sky with original speed.
        if(IsDead()) {
            return;
        }

        base.OnFinishAttack();

        m_FireballOverheatCount += 1;
        // Every fireballOverheatCount-th attack ends in AfterAttack instead of going back to
        // chasing; the counter survives InitAttack and is cleared only in Init.
        if(m_FireballOverheatCount >= fireballOverheatCount) {
            m_FireballOverheatCount = 0;
            SetState(State.AfterAttack);
        }
        else {
            SetState(State.Move);
        }
    }

    protected override void StartAfterAttack() {
        base.StartAfterAttack();
        SoundManager.Instance.PlayEffect(afterAttackClip);
    }

    // Invoked from animation
    public void OnPlayAfterAttackShotSound() {
        SoundManager.Instance.PlayEffect(afterAttackShotClip);
    }

    // Invoked from animation
    public override void OnFinishAfterAttack() {
        if(IsDead()) {
            return;
        }

        base.OnFinishAfterAttack();
        SetState(State.Move);
    }

    // Temporarily change the target as lava pit.
    protected override void StartAttack2() {
        base.StartAttack2();

        SceneSingleton<CameraManager>.Instance.Zoom(1.07f, 0.5f);
        SceneSingleton<CameraManager>.Instance.ChangeTarget(transform, 0.5f, -2.5f);

        SoundManager.Instance.PlayEffect(attack2Clip);
    }

    // Invoked from animation
    public override void OnFinishAttack2() {
        // Finish state must be called before changing the state to att, but it causes a bug that proceeds to move state without proceeding to attack state normally.
        if(IsDead()) {
            return;
        }

        base.OnFinishAttack2();
        SceneSingleton<CameraManager>.Instance.Zoom(1.0f, 0.5f);
        SceneSingleton<CameraManager>.Instance.ChangeTarget(EnemyObject.m_Player.transform, 0.5f, 0.0f);
        m_FollowMove.targetTransform = EnemyObject.m_PlayerObject.transform;

        m_IsMovingForFireflameAttack = false;
        m_FireflameAttackCount += 1;

        SetState(State.Move);
    }

    // Invoked from animation
    public void OnSetFireflameActive(int active) {
        bool isActive = active == 0 ? false : true;
        // A dead boss can never turn a flame on, even if an animation event asks late.
        isActive = isActive && !IsDead();

        // flameAttackParticleSystems must be at least as long as flameAttackTriggers, since both
        // use the same index.
        for(int i = 0; i < flameAttackTriggers.Length; i++) {
            flameAttackTriggers[i].canTrigger = isActive;
            // Turning looping off lets running particles finish, not vanish; the trigger object is
            // only ever enabled here, never disabled.
            flameAttackParticleSystems[i].loop = isActive;      // active particle
            if(isActive) {
                flameAttackTriggers[i].gameObject.SetActive(true);
            }
        }
    }

    // Invoked from animation
    public void OnSetCameraTargetToPlayer() {
        SceneSingleton<CameraManager>.Instance.ChangeTarget(EnemyObject.m_Player.transform, 0.5f, 0.0f);
    }

    // Invoked from animation
    public void OnBigSetFireflameActive(int active) {
        bool isActive = active == 0 ? false : true;
        isActive = isActive && !IsDead();

        // Animation integration problem (when the off -> on process is null) Care should be taken to put active true here.
        bigFlameAttackTriggers.canTrigger = isActive;
        for(int i = 0; i < bigFlameAttackParticleSystems.Length; i++) {
            bigFlameAttackParticleSystems[i].loop = isActive;      // active particle
        }

        if(isActive) {
            bigFlameAttackTriggers.gameObject.SetActive(true);
            SoundManager.Instance.PlayEffect(afterAttack2Clip);
        }   
    }

    // Invoked from animation
    public void OnStartMissile() {
        m_IsMissileFire = true;
        m_MissileFireSetCount = missileFireSetCount;

        SoundManager.Instance.PlayEffect(afterAttack3Clip);
    }

    protected override void StartAttack3() {
        base.StartAttack3();

        SceneSingleton<CameraManager>.Instance.Zoom(1.05f, 0.5f);
        SceneSingleton<CameraManager>.Instance.ChangeTarget(transform, 0.5f, 0.0f);

        m_MissileFireCount = 0;
        m_MissileFireInterval = 0.0f;

        SoundManager.Instance.PlayEffect(attack3Clip);
    }

    // Invoked from animation
    public override void OnFinishAttack3() {
        // Finish state must be called before changing the state to att, but it causes a bug that proceeds to move state without proceeding to attack state normally.
        if(IsDead()) {
            return;
        }

        base.OnFinishAttack3();
        SceneSingleton<CameraManager>.Instance.Zoom(1.0f, 0.5f);
        SceneSingleton<CameraManager>.Instance.ChangeTarget(EnemyObject.m_Player.transform, 0.5f, 0.0f);
        m_FollowMove.targetTransform = EnemyObject.m_PlayerObject.transform;

        m_IsMovingForFireflameAttack = false;
        m_FireflameAttackCount = 0;

        SetState(State.Move);
    }

    protected override void Awake() {
        base.Awake();
        m_FollowMove = GetComponent<FollowMove>();
    }

    // Pan Enemy includes a player hit.
    private void OnCollisionEnter2D(Collision2D coll) {
        if(coll.gameObject.CompareTag("Player")) {
            if(!IsDead()) {
                // Touching the boss pushes the player back from its position; a dead boss doesn't
                // push.
                EnemyObject.m_Player.StartPullBack(transform.position);
            }
        }
    }
}
