/*
 * Runs a two-phase boss fight. Init resets it to the normal phase with normalMaxHp. After WakeUp,
 * Update counts down to attacks, deals periodic self-damage and cycles the in-fight balloon lines
 * and voices. A normal-phase death waits for both the die animation (OnFinishDie) and the player's
 * forced walk (OnArrivedLeoPositionWhenDie) before the die dialogue. Provoke then switches to the
 * damaged phase, OnSetFullHp refills HP to damagedMaxHp and swaps the music, and OnFinishProvoke
 * gives control back. A damaged-phase death runs base.StartDie plus the ChangeToSolid sequence,
 * and DialogeFunction ends it with explosions and the Solid state.
 */
using UnityEngine;
using System.Collections;

public class Hans2 : EnemyObject {
    public enum AttackPattern {
        Attack1,
        Idle
    }


    [Header("Hans2")]
    public AudioClip bgmNormal;
    public AudioClip bgmDamaged;
    public AudioClip explosionClip;
    public AudioClip damagedAmbienceClip;
    public AudioClip dieLoopClip;
    public AudioClip[] damagedProvokeClipArray;
    /// <summary>
    /// normalMaxHp and damagedMaxHp are the starting HP of each phase, set by SetHPByDamagedState;
    /// Init also copies them into the item-drop HP values.
    /// </summary>
    public int normalMaxHp;
    public int damagedMaxHp;
    public GameObject fragmentGroupObject;
    public GameObject fragmentAfterExplosionObject;
    public FragmentObjectWithShake fragmentShaker;
    /// <summary>
    /// The player is force-moved here when the normal phase ends, and reaching it is one of the two
    /// conditions for the die dialogue.
    /// </summary>
    public Transform leoPositionWhenDie;
    public ObjectPool objectPool;

    /// <summary>
    /// These shake values are applied to fragmentShaker only after the stage clear dialogue
    /// completes.
    /// </summary>
    public float shakeIntensityAfterDie = 0.6f;
    public float shakeTimeAftgerDie = 0.5f;

    [Header("In Fight Dialogue")]
    public Vector2 inFightTextBalloonPosition;
    public GameObject inFightTextBalloonObject;
    /// <summary>
    /// Id arrays and clip arrays are read in parallel with the same index, so each clip array must
    /// be at least as long as its id array; InitAttack selects the _Damaged pair in the damaged
    /// phase.
    /// </summary>
    public string[] inFightDialogueIdArray;
    public string[] inFightDialogueIdArray_Damaged;
    public string[] inFightDialogueClipArray;
    public string[] inFightDialogueClipArray_Damaged;
    /// <summary>
    /// Lines for the second balloon, picked at random rather than in order.
    /// </summary>
    public string[] inFightDialogue2IdArray;
    public Vector2 inFightTextBalloon2Position;

    [Header("Auto Damage")]
    public int autoDamage = 500;
    public float autoDamageInterval = 2.0f;

    public float inFightDialogueLifeTime = 3.0f;
    public float inFightDialogueInterval = 10.0f;
    /// <summary>
    /// The first balloon line appears this many seconds after dialogue mode starts, instead of
    /// after a full inFightDialogueInterval; see SetFightDialogueMode.
    /// </summary>
    public float inFightDialogueFirstInterval = 3.0f;
    public float inFightDialogue2LifeTime = 3.0f;
    public float inFightDialogue2Interval = 7.0f;
    /// <summary>
    /// Radius of the random offset around inFightTextBalloon2Position.
    /// </summary>
    public float inFightDialogue2PositionRange = 100.0f;

    public float attackMinInterval = 3.0f;
    public float attackMaxInterval = 10.0f;
    /// <summary>
    /// Bounds for the random wait between attacks once the damaged phase is active.
    /// </summary>
    public float attackMinInterval_Damaged = 3.0f;
    public float attackMaxInterval_Damaged = 10.0f;

    [Header("attack")]
    public Transform attackPositionTransform;

    [Header("attack - 1")]
    public SpiralProjectiles spiralProjectile1;
    public float attack1Speed = 4.0f;

    [Header("attack - 2")]
    public SpiralProjectiles spiralProjectile2;
    public float attack2Speed = 3.5f;
    public float attack2FireInterval = 0.1f;
    public float attack2AnagaleSpeed = 10.0f;
    public float attack2Duration = 3.0f;

    /// <summary>
    /// Update does nothing past base.Update until WakeUp sets this.
    /// </summary>
    bool m_DidWakeUp = false;
    float m_ElapsedFightDialogueTime = 0.0f;
    float m_ElapsedFightDialogue2Time = 0.0f;
    int m_CurrentInFightDialogueIndex = 0;
    bool m_CanInFightDialogue = false;

    /// <summary>
    /// Seconds left before the next attack; it counts down only while Idle with no reserved state.
    /// </summary>
    float m_RemainAttackInterval = 0.0f;

    /// <summary>
    /// These point at either the normal or the _Damaged arrays, as chosen in InitAttack.
    /// </summary>
    string[] m_InFightDialogueIdArray;
    string[] m_InFightDialogueClipArray;

    Hans2InFIghtTextBalloon m_InFightTextBalloon;
    Hans2InFIghtTextBalloon m_InFightTextBalloon2;

    /// <summary>
    /// Both flags must be true for StartDieDialogue to proceed, so whichever of the die animation
    /// and the forced move finishes last starts the dialogue.
    /// </summary>
    bool m_IsDieAnimationFinish = false;
    bool m_IsArrivedPlayerToDiePosition = false;
    float m_AttackMinInterval;
    float m_AttackMaxInterval;

    float m_ElapsedAutoDamage;
    /// <summary>
    /// True only around the self-inflicted OnHit call in Update, so PlayHitSound and
    /// CanChangeHitState can tell it apart from other damage.
    /// </summary>
    bool m_IsAutoDamage = false;

    protected override void OnValidate() {
        base.OnValidate();
    }

    /// <summary>
    /// The balloons are created once and reused on later Inits; both are parented under the text
    /// balloon controller's parent, keeping their world position, with scale reset to one.
    /// </summary>
    public override void Init() {
        if (m_InFightTextBalloon == null) {
            GameObject go = Instantiate(inFightTextBalloonObject);
            go.transform.SetParent(StageManager.Instance.dialogueController.objectTextBalloonController.transform.parent, true);
            go.transform.localScale = Vector3.one;
            m_InFightTextBalloon = go.GetComponent<Hans2InFIghtTextBalloon>();

            go = Instantiate(inFightTextBalloonObject);
            go.transform.SetParent(StageManager.Instance.dialogueController.objectTextBalloonController.transform.parent, true);
            go.transform.localScale = Vector3.one;
            m_InFightTextBalloon2 = go.GetComponent<Hans2InFIghtTextBalloon>();
        }
        StageManager.Instance.hpBar.SetAlpha(0.0f);
        SoundManager.Instance.StopEffect3Loop();
        SoundManager.Instance.StopEffect2Loop();
        // The damage state must be Normal before SetHPByDamagedState runs, so that a restart
        // refills HP to normalMaxHp and not to damagedMaxHp.
        m_DamageState = DamageState.Normal;
        SetHPByDamagedState();

        base.Init();
        m_DidWakeUp = false;
        m_NormalItemDropMaxHp = normalMaxHp;
        m_DamagedItemDropMaxHp = damagedMaxHp;
        m_ItemDropHeight = 2.0f;
        m_ItemDropSpeed = 8.0f;
        // Turns off balloon dialogue and auto damage until WakeUp.
        SetFightDialogueMode(false);
        StopAllProjectiles();

        objectPool.Reset();

        fragmentGroupObject.SetActive(false);
        fragmentAfterExplosionObject.SetActive(false);

        InitAttack();
        m_InFightTextBalloon.gameObject.SetActive(false);
        StageManager.Instance.stageBgmClip = bgmNormal;
    }

    void SetFightDialogueMode(bool active) {
        m_CanInFightDialogue = active;
        // Presets the elapsed time so the first line comes after inFightDialogueFirstInterval:
        // with 10 and 3 the timer starts at 7 and passes 10 about 3 seconds later.
        m_ElapsedFightDialogueTime = inFightDialogueInterval - inFightDialogueFirstInterval;
    }
    /// <summary>
    /// Refills HP for the current phase and points the stage HP bar at this boss; only the damaged
    /// phase also forces the bar to full.
    /// </summary>
    void SetHPByDamagedState() {
        if (m_DamageState == DamageState.Damaged) {
            hp = damagedMaxHp;
            m_Hp = hp;
            StageManager.Instance.SetHpBar(gameObject, (int)m_Hp);
            StageManager.Instance.hpBar.SetFillMax();
        }
        else {
            hp = normalMaxHp;
            m_Hp = hp;
            StageManager.Instance.SetHpBar(gameObject, (int)m_Hp);
        }
    }

    /// <summary>
    /// Re-arms both spiral emitters from attackPositionTransform, then picks the dialogue arrays
    /// and attack-interval bounds for the current phase; it runs from Init and again from
    /// OnFinishProvoke after the phase changes.
    /// </summary>
    protected override void InitAttack() {
        base.InitAttack();
        m_RemainAttackInterval = Random.Range(m_AttackMinInterval, m_AttackMaxInterval);
        spiralProjectile1.Init(attackPositionTransform, attack1Speed, 0.0f, 0.0f, 0.0f, 0.0f);
        spiralProjectile2.Init(attackPositionTransform, attack2Speed, attack2FireInterval, 0.0f, attack2AnagaleSpeed, 0.0f);
        if (damagedState == DamageState.Normal) {
            m_InFightDialogueIdArray = inFightDialogueIdArray;
            m_InFightDialogueClipArray = inFightDialogueClipArray;
            m_AttackMinInterval = attackMinInterval;
            m_AttackMaxInterval = attackMaxInterval;
        }
        else {
            m_InFightDialogueIdArray = inFightDialogueIdArray_Damaged;
            m_InFightDialogueClipArray = inFightDialogueClipArray_Damaged;
            m_AttackMinInterval = attackMinInterval_Damaged;
            m_AttackMaxInterval = attackMaxInterval_Damaged;
        }
    }

    /// <summary>
    /// A hit can interrupt the boss only while it is Idle, never for auto damage, and then only on
    /// a coin flip.
    /// </summary>
    protected override bool CanChangeHitState() {
        if (m_State == State.Idle && !m_IsAutoDamage && Random.value > 0.5f) {            
            return true;
        }

        return false;
    }

    void StopAllProjectiles() {
        spiralProjectile1.StopFire();
        spiralProjectile2.StopFire();
    }

    protected override void Update() {
        base.Update();
        // Base Update always runs; the rest waits for WakeUp and stops on death.
        if (IsDead() || !m_DidWakeUp) {
            return;
        }
        // Auto damage and both balloons run only while dialogue mode is on; WakeUp and
        // OnFinishProvoke enable it, and Init and StartDie disable it.
        if (m_CanInFightDialogue) {
            m_ElapsedAutoDamage += Time.deltaTime;
            if (m_ElapsedAutoDamage > autoDamageInterval) {
                m_ElapsedAutoDamage = 0.0f;
                // The flag and m_ShowHitExplosion hold only for this OnHit call, which silences
                // the hit sound and blocks a hit-state change; each hit gets a fresh primaryBombId
                // and the primary weapon's id.
                m_IsAutoDamage = true;
                m_ShowHitExplosion = false;
                OnHit(new HitInfo(autoDamage, transform.position, Vector3.up, 0.0f, ++WeaponManager.primaryBombId, SceneSingleton<WeaponManager>.Instance.primaryWeaponController.weaponId));
                m_IsAutoDamage = false;
                m_ShowHitExplosion = true;
                SoundManager.Instance.PlayEffect(attack3Clip);
                // The self-damage can kill the boss, and in that case neither the dialogue nor the
                // attack timing runs this frame.
                if (IsDead()) {
                    return;
                }
            }
            m_ElapsedFightDialogueTime += Time.deltaTime;
            if (m_ElapsedFightDialogueTime > inFightDialogueInterval) {
                m_ElapsedFightDialogueTime = 0.0f;
                // Wraps to the first line once the index reaches the array length, so the lines
                // loop in order; because the check comes before use, a switch to a shorter array
                // in InitAttack is also covered.
                if (m_InFightDialogueIdArray.Length <= m_CurrentInFightDialogueIndex) {
                    m_CurrentInFightDialogueIndex = 0;
                }
                string text = GameData.Instance.text[m_InFightDialogueIdArray[m_CurrentInFightDialogueIndex]];
                m_InFightTextBalloon.Init(inFightTextBalloonPosition, text, inFightDialogueLifeTime);
                // The voice clip is loaded by name from Resources under Sounds/Voices, using the
                // same index as the text id.
                SoundManager.Instance.PlayEffect(Resources.Load<AudioClip>("Sounds/Voices/" + m_InFightDialogueClipArray[m_CurrentInFightDialogueIndex]));
                m_CurrentInFightDialogueIndex++;
            }

            m_ElapsedFightDialogue2Time += Time.deltaTime;
            if (m_ElapsedFightDialogue2Time > inFightDialogue2Interval) {
                m_ElapsedFightDialogue2Time = 0.0f;
                // Random.insideUnitCircle scaled by inFightDialogue2PositionRange places the
                // second balloon anywhere within that radius of its base position.
                Vector2 position = inFightTextBalloon2Position + Random.insideUnitCircle * inFightDialogue2PositionRange;
                string inFightMessage = GameData.Instance.text[inFightDialogue2IdArray[Random.Range(0, inFightDialogue2IdArray.Length)]];
                m_InFightTextBalloon2.Init(position, inFightMessage, inFightDialogue2LifeTime);
            }
        }

        // The attack countdown runs only while the stage is playing and the player is alive, and
        // only in Idle with nothing reserved, so time spent attacking or reacting to hits does not
        // count.
        if (StageManager.Instance.isPlaying && !m_Player.IsDead()) {
            if (m_State == State.Idle && m_ReservedState == State.None) {
                m_RemainAttackInterval -= Time.deltaTime;
                if (m_RemainAttackInterval < 0.0f) {
                    // OnFinishAttack later returns the boss to Idle and draws a new interval.
                    SetState(State.Attack);                    
                }                
            }
        }
    }


    /// <summary>
    /// Auto damage plays no hit sound; in the damaged phase damagedHitClip is used when it is set,
    /// and hitClip otherwise.
    /// </summary>
    protected override void PlayHitSound() {
        if (m_IsAutoDamage) {
            return;
        }
        if (m_DamageState == DamageState.Normal || damagedHitClip == null) {
            SoundManager.Instance.PlayEffect(hitClip);
            return;
        }
        SoundManager.Instance.PlayEffect(damagedHitClip);
    }

    /// <summary>
    /// Shows the HP bar that Init hid and starts the fight loop in Update.
    /// </summary>
    public override void WakeUp() {
        base.WakeUp();
        StageManager.Instance.hpBar.SetAlpha(1.0f);
        m_DidWakeUp = true;
        SetFightDialogueMode(true);
        SetState(State.Idle);        
    }

    /// <summary>
    /// Only the normal phase reacts here: at zero HP it starts the damaged-point explosion if there
    /// is one and makes the boss invincible.
    /// </summary>
    protected override void CheckAndSetDamagedMode() {
        if (m_DamageState == DamageState.Normal) {
            if (m_Hp <= 0) {
                if (m_DamagedPointExplosion != null) {
                    m_DamagedPointExplosion.StartExplosion();
                }
                invincible = true;
            }
        }   
    }

    protected override void StartDie() {
        m_InFightTextBalloon.gameObject.SetActive(false);
        StopAllProjectiles();
        SetFightDialogueMode(false);
        m_IsDieAnimationFinish = false;
        m_IsArrivedPlayerToDiePosition = false;
        // A normal-phase death plays a scripted transition instead of the base death: the camera
        // moves to the boss, the joystick stops, and the player is made invincible and walked to
        // leoPositionWhenDie, with time-scale control locked until OnFinishProvoke.
        if (m_DamageState == DamageState.Normal) {
            m_Animator.SetTrigger(MetaData.k_Hash_Die);
            invincible = true;
            SceneSingleton<CameraManager>.Instance.ChangeTarget(transform, 0.5f);
            StageManager.Instance.StopJoystick();
            m_Player.invincible = true;

            m_Player.SetUserControllerInteractable(true);
            m_Player.StartForceMove(leoPositionWhenDie.position, OnArrivedLeoPositionWhenDie);

            
            SceneSingleton<TimeScaleManager>.Instance.interactable = false;
        }
        else {
            // A damaged-phase death uses the base death plus the ChangeToSolid sequence, and the
            // shaker stays still until the stage clear dialogue finishes.
            base.StartDie();
            StartCoroutine(ChangeToSolid());

            fragmentShaker.shakeWhenReset = false;
        }
    }

    /// <summary>
    /// Timed sequence: 8 s after death the boss enters Attack4, which starts the die loop sound,
    /// and the camera moves onto it; 4 s later the camera zooms to 1.4 and the stage clear dialogue
    /// starts.
    /// </summary>
    protected override IEnumerator ChangeToSolid() {
        yield return new WaitForSeconds(8.0f);
        SetState(State.Attack4);
        SceneSingleton<CameraManager>.Instance.ChangeTarget(transform, 0.5f, 0.0f);
        yield return new WaitForSeconds(4.0f);
        SceneSingleton<CameraManager>.Instance.Zoom(1.4f, 0.5f);
        StageManager.Instance.StartStageClearDialogue(OnEnemyStageClearDialogueComplete);
    }

    /// <summary>
    /// Arms the fragment shaker with the after-die values, then returns the zoom to 1.0 and the
    /// camera to the player.
    /// </summary>
    void OnEnemyStageClearDialogueComplete() {
        fragmentShaker.shakeWhenReset = true;
        fragmentShaker.shakeIntensity = shakeIntensityAfterDie;
        fragmentShaker.shakeTime = shakeTimeAftgerDie;
        SceneSingleton<CameraManager>.Instance.Zoom(1.0f, 0.5f);
        SceneSingleton<CameraManager>.Instance.ChangeTarget(m_Player.transform, 0.5f);
    }

    /// <summary>
    /// In the normal phase, the end of the die animation only sets its flag and idles the boss,
    /// because StartDieDialogue also waits for the player to arrive.
    /// </summary>
    public override void OnFinishDie() {
        m_IsDieAnimationFinish = true;
        if (m_DamageState == DamageState.Normal) {
            SetState(State.Idle);
            StartDieDialogue();
        }
        else {
            base.OnFinishDie();
        }
    }

    /// <summary>
    /// Called by the player's forced move on arrival, which supplies the second half of the
    /// die-dialogue condition.
    /// </summary>
    void OnArrivedLeoPositionWhenDie() {
        m_IsArrivedPlayerToDiePosition = true;
        m_Player.LookUp();
        StartDieDialogue();
    }

    /// <summary>
    /// The body runs only once both flags are set, whichever callback comes second; StartDie clears
    /// both flags beforehand.
    /// </summary>
    void StartDieDialogue() {
        if (m_IsArrivedPlayerToDiePosition && m_IsDieAnimationFinish) {
            StageManager.Instance.HideHpBarAndBulletTimeBar();
            StageManager.Instance.StartEnemyDieDialogue(OnFinishEnemyDieDialogue);
        }
    }

    /// <summary>
    /// The Provoke state leads to StartProvoke, which switches the boss to the damaged phase.
    /// </summary>
    void OnFinishEnemyDieDialogue() {
        SetState(State.Provoke);
    }

    /// <summary>
    /// Plays the damaged provoke clip at index; an index at or past the array end plays nothing.
    /// </summary>
    public void OnPlayProvokeSound(int index) {
        if (damagedProvokeClipArray.Length > index) {
            SoundManager.Instance.PlayEffect(damagedProvokeClipArray[index]);
        }
    }

    /// <summary>
    /// Switches to the damaged phase while the boss stays invincible; OnSetFullHp refills HP later,
    /// and control returns in OnFinishProvoke.
    /// </summary>
    public override void StartProvoke() {
        invincible = true;
        StopAllProjectiles();
        m_DamageState = DamageState.Damaged;
        StageManager.Instance.ShowHBarAndBulletTimeBar();
        m_Animator.SetTrigger(MetaData.k_Hash_Provoke);
        SoundManager.Instance.PlayEffect(provokeClip);
    }

    /// <summary>
    /// HP is refilled to damagedMaxHp because the damage state is already Damaged; this also shows
    /// the fragments and starts the damaged ambience loop and music.
    /// </summary>
    public void OnSetFullHp() {
        SetHPByDamagedState();
        fragmentGroupObject.SetActive(true);
        SoundManager.Instance.PlayEffect3Loop(damagedAmbienceClip);
        StageManager.Instance.stageBgmClip = bgmDamaged;
        StageManager.Instance.PlayStageMusic();
    }

    /// <summary>
    /// Re-runs InitAttack so the damaged dialogue arrays and attack intervals take effect, then
    /// undoes the locks set in the normal-phase StartDie.
    /// </summary>
    public override void OnFinishProvoke() {
        base.OnFinishProvoke();
        invincible = false;
        InitAttack();
        m_Player.invincible = false;
        SetFightDialogueMode(true);
        SceneSingleton<TimeScaleManager>.Instance.interactable = true;
        StageManager.Instance.PlayJoystick();
        
        SetState(State.Idle);
    }
    
    /// <summary>
    /// Starts six trail explosions at fixed offsets around pointExplosionObject, reveals the
    /// after-explosion fragments and advances the dialogue. It also stops the Effect2 loop (die
    /// loop from Attack4) and the Effect3 loop (damaged ambience), then sets Solid.
    /// </summary>
    public override void DialogeFunction() {
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(pointExplosionObject.transform.position, 3.5f);

        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(pointExplosionObject.transform.position + new Vector3(0.9f, -0.8f), 3.1f);
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(pointExplosionObject.transform.position + new Vector3(-1.4f, -0.8f), 3.0f);

        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(pointExplosionObject.transform.position + new Vector3(1.3f, -0.3f), 2.1f);
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(pointExplosionObject.transform.position + new Vector3(-1.5f, 0.5f), 2.7f);

        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(pointExplosionObject.transform.position + new Vector3(0.3f, 0.7f), 2.5f);

        fragmentAfterExplosionObject.SetActive(true);
        SoundManager.Instance.PlayEffect(explosionClip);
        StageManager.Instance.dialogueController.NextDialogue();
        SoundManager.Instance.StopEffect2Loop();
        SoundManager.Instance.StopEffect3Loop();
        SetState(State.Solid);
    }

    /// <summary>
    /// In the damaged phase, idle is entered through the BeforeIdle animation trigger instead of
    /// the base idle start.
    /// </summary>
    protected override void StartIdle() {
        if (damagedState == DamageState.Normal) {
            base.StartIdle();
        }
        else {
            m_Animator.SetTrigger(MetaData.k_Hash_BeforeIdle);
        }
    }

    /// <summary>
    /// Picks attackClip or attack2Clip with even odds.
    /// </summary>
    public void OnPlayAttackReadySound() {
        SoundManager.Instance.PlayEffect(Random.value > 0.5f ? attackClip : attack2Clip);
    }

    public void OnStartProjectile() {
        AttackPattern index = 0;

        switch (index) {
            case AttackPattern.Attack1:
                // A random start angle between 0 and 360 degrees varies the spiral on every shot.
                spiralProjectile1.SetStartAngle(Random.Range(0.0f, 360.0f));
                spiralProjectile1.FireOneShot();
                OnCameraShake(0.2f);
                break;
            case AttackPattern.Idle:
                spiralProjectile2.SetStartAngle(Random.Range(0.0f, 360.0f));
                spiralProjectile2.StartFire();
                spiralProjectile2.SetAutoStop(attack2Duration);
                SceneSingleton<CameraManager>.Instance.Shake(attack2Duration, 0.2f);
                break;
        }
        SoundManager.Instance.PlayEffect(afterAttackClip);
    }

    /// <summary>
    /// Skipped after death so that a late end of the attack does not put a dead boss back to Idle;
    /// otherwise the boss returns to Idle with a new random wait within the current phase's bounds.
    /// </summary>
    public override void OnFinishAttack() {
        if (IsDead()) {
            return;
        }
        base.OnFinishAttack();
        SetState(State.Idle);
        m_RemainAttackInterval = Random.Range(m_AttackMinInterval, m_AttackMaxInterval);
    }

    protected override void StartAttack4() {
        base.StartAttack4();
        SoundManager.Instance.PlayEffect2Loop(dieLoopClip);
    }

    /// <summary>
    /// Touching the living boss pushes the player back from its position.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.CompareTag("Player")) {
            if (IsDead()) {
                return;
            }
            m_Player.StartPullBack(transform.position);
        }
    }
}
