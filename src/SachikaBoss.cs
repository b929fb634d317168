/*
 * Runs the Sachika boss fight from intro to clear. StartPlay makes the boss invincible and hands
 * the field to CatSpawner's cat waves. When those are cleared, OnFinishSubEnemyWaves plays a short
 * transition and dialogue, and WakeUp then starts the attack loop. The loop is ProgressPattern
 * stepping through attackOrderArray, re-entered from each finish callback and from waypoint
 * arrivals in Update, while the public OnStart methods fire each attack's projectiles. On death, a
 * timed coroutine chain freezes the stage, places boss and player together, shows the heart scene
 * and starts the clear dialogue.
 */
using UnityEngine;

public class SachikaBoss : EnemyObject
{
    /// <summary>
    /// Layout of the solid phase: the boss stands 2 units below its original position and the
    /// player 1.5 units below the boss. During the event scene the boss drifts toward the player at
    /// 0.5 units per second.
    /// </summary>
    private const float k_SolidOffsetPositionY = 2.0f;
    private const float k_SolidPlayerDistanceY = 1.5f;
    private const float k_SolidMoveSpeed = 0.5f;

    /// <summary>
    /// Init installs bgmNormal as the stage music clip.
    /// </summary>
    public AudioClip bgmNormal;
    public AudioClip bgmDamaged;

    public Transform attackPositionTransform;
    public PointMove pointMove;
    public CatSpawner catSpawner;
    public SachikaFinishHeart sachikaFinishHeart;
    public GameObject playerObstacle;
    public ObjectPoolController objectPoolController;

    public SpriteRenderer magicCircleSpriteRenderer;
    public Sprite damagedMagicCircleSprite;
    public GameObject damagedEffectObject;

    [Header("attack Curtain bullet")]
    public HansCurtainProjectiles curtainProjectilesLeft;
    public HansCurtainProjectiles curtainProjectilesRight;
    /// <summary>
    /// One bullet object per layer of the range attack. Its length also sets the layer count and
    /// the speed step.
    /// </summary>
    public GameObject[] rangeBulletArray;

    [Header("attack range color bullet")]
    public RangeProjectiles rangeProjectiles;
    public Transform attackPosition_RangeProjectile;

    [Header("Big Circle bullet Group")]
    public ScatterProjectiles scatterProjectiles;

    /// <summary>
    /// Cycle read by ProgressPattern. Each call enters the state at m_AttackOrder, and the index
    /// wraps after the last entry. A Move entry makes Update walk to the current waypoint, and
    /// arriving calls ProgressPattern again, so the next entry follows without an animation
    /// callback.
    /// </summary>
    public MovingObject.State[] attackOrderArray = new MovingObject.State[]
    {
      MovingObject.State.Idle,
        MovingObject.State.Idle,
      MovingObject.State.Attack,
      MovingObject.State.Attack2,

      MovingObject.State.Idle,
        MovingObject.State.Idle,
        MovingObject.State.Move,
      MovingObject.State.Attack4,

      MovingObject.State.Idle,
        MovingObject.State.Idle,
        MovingObject.State.Move,
      MovingObject.State.Attack3,

      MovingObject.State.Attack,
        MovingObject.State.Idle,
        MovingObject.State.Idle,
        MovingObject.State.Move,
      MovingObject.State.Attack4,

      MovingObject.State.Idle,
        MovingObject.State.Idle,
        MovingObject.State.Move,
      MovingObject.State.Attack3,
    };

    /// <summary>
    /// Each tuning value with a _Damaged twin is chosen by m_DamageState in InitAttack or
    /// OnStartRangeBullets.
    /// </summary>
    public float curtainSpawnInterval = 0.1f;
    public float curtainSpawnInterval_Damaged = 0.1f;
    public int curtainSpawnCount = 10;
    public int curtainSpawnCount_Damaged = 10;

    public float curtainFireLeftStartAngle = -90.0f;
    public float curtainFireLeftAngleGap = -4.0f;
    public float curtainFireRightStartAngle = -90.0f;
    public float curtainFireRightAngleGap = 4.0f;
    public float curtainBulletSpeed = 4.0f;
    public float curtainBulletSpeed_Damaged = 4.8f;

    public int curtainSubBulletCount = 2;
    public float curtainSubBulletAngle = 10.0f;

    public float rangeBulletMinSpeed = 1.0f;
    public float rangeBulletMinSpeed_Damaged = 1.2f;
    public float rangeBulletMaxSpeed = 2.5f;
    public float rangeBulletMaxSpeed_Damaged = 2.7f;
    public int rangeBulletCount = 5;
    public int rangeBulletCount_Damaged = 7;
    public float rangeBulletAngle = 30.0f;
    public float rangeBulletRange = 90.0f;
    public float rangeBulletSpreadAngle = 5.0f;

    public int circleBulletCount = 5;
    public int circleBulletCount_Damaged = 7;
    public float circleBulletSpeed = 1.8f;
    public float circleBulletRange = 60.0f;
    public float circleBulletInterval = 0.7f;
    public float circleBulletLifeTimeMin = 3.0f;
    public float circleBulletLifeTimeMax = 9.0f;

    /// <summary>
    /// Index of the next attackOrderArray entry. It is reset to 0 by Init and on wrap.
    /// </summary>
    private int m_AttackOrder;
    private int m_ContinousHitCount;
    private ShootingPlayer m_ShootingPlayer;

    /// <summary>
    /// True only from the die dialogue until the heart ends, while Update moves the boss toward the
    /// player.
    /// </summary>
    private bool m_IsEnemyDieEventScene;
    /// <summary>
    /// Set by WakeUp. Until then, OnFinishIdle keeps the boss idling instead of advancing the
    /// pattern.
    /// </summary>
    private bool m_IsAttackSachika;

    /// <summary>
    /// Once set, LateUpdate forces the damaged magic circle sprite every frame.
    /// </summary>
    private bool m_IsDamagedMagicCircle;

    public override void Init()
    {
        base.Init();

        sachikaFinishHeart.Init();
        playerObstacle.SetActive(true);

        // Starts 10 units above the original position. FinishSubEnemyWaves moves the boss down to
        // it after the cat waves, and AfterFinishHeart moves it back up.
        transform.position = new Vector3(m_OriginalPosition.x, m_OriginalPosition.y + 10);

        if (m_ShootingPlayer == null) {
            m_ShootingPlayer = m_PlayerObject.GetComponent<ShootingPlayer>();
        }
        m_ShootingPlayer.emoticonObject.SetActive(false);
        m_ContinousHitCount = 0;

        m_AttackOrder = 0;

        m_IsEnemyDieEventScene = false;
        m_IsAttackSachika = false;

        m_IsDamagedMagicCircle = false;

        objectPoolController.Reset();

        InitAttack();

        pointMove.Init();
        // Registers OnFinishSubEnemyWaves as the spawner's end-of-waves callback. This must happen
        // before StartPlay spawns the first wave.
        catSpawner.Init(OnFinishSubEnemyWaves);
        StopAllProjectiles();

        SceneSingleton<StageManager>.Instance.stageBgmClip = bgmNormal;
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        // Chooses normal or damaged tuning from m_DamageState at call time, and only the normal
        // branch resets m_Speed. The scatter lifetime is drawn once per call, between 3 and 9 by
        // default, so every volley until the next InitAttack shares it.
        if (m_DamageState == DamageState.Normal) {
            m_Speed = speed;
            curtainProjectilesLeft.Init(curtainSpawnInterval, curtainSpawnCount, curtainFireLeftStartAngle, curtainFireLeftAngleGap, curtainBulletSpeed, 0, curtainSubBulletCount, curtainSubBulletAngle);
            curtainProjectilesRight.Init(curtainSpawnInterval, curtainSpawnCount, curtainFireRightStartAngle, curtainFireRightAngleGap, curtainBulletSpeed, 0, curtainSubBulletCount, curtainSubBulletAngle);
            scatterProjectiles.Init(attackPosition_RangeProjectile, -90.0f, circleBulletRange, circleBulletCount, circleBulletInterval, circleBulletSpeed, Random.Range(circleBulletLifeTimeMin, circleBulletLifeTimeMax));
        }
        else {
            curtainProjectilesLeft.Init(curtainSpawnInterval_Damaged, curtainSpawnCount_Damaged, curtainFireLeftStartAngle, curtainFireLeftAngleGap, curtainBulletSpeed_Damaged, 0, curtainSubBulletCount, curtainSubBulletAngle);
            curtainProjectilesRight.Init(curtainSpawnInterval_Damaged, curtainSpawnCount_Damaged, curtainFireRightStartAngle, curtainFireRightAngleGap, curtainBulletSpeed_Damaged, 0, curtainSubBulletCount, curtainSubBulletAngle);
            scatterProjectiles.Init(attackPosition_RangeProjectile, -90.0f, circleBulletRange, circleBulletCount_Damaged, circleBulletInterval, circleBulletSpeed, Random.Range(circleBulletLifeTimeMin, circleBulletLifeTimeMax));
        }
    }

    private void StopAllProjectiles()
    {
        // Also silences the looping effect that SachikaBossSoundPlayer starts for the attack 3
        // loop.
        SoundManager.Instance.StopEffect3Loop();

        curtainProjectilesLeft.StopFire();
        curtainProjectilesRight.StopFire();
        rangeProjectiles.StopFire();
        scatterProjectiles.StopFire();
    }

    public override void OnFinishStageStartDialogue()
    {
        StartCoroutine(SceneSingleton<StageManager>.Instance.DisplayStartPlay());
    }

    public override void StartPlay()
    {
        base.StartPlay();

        // In this class only OnFinishProvoke clears this flag, so the boss cannot be damaged
        // during the cat waves.
        invincible = true;
        StartSubEnemyWaves();
    }

    private void StartSubEnemyWaves()
    {
        catSpawner.StartCatTriangle();
    }

    public void OnFinishSubEnemyWaves()
    {
        // Fades the music over 0.5 seconds while the coroutine below runs the transition.
        SoundManager.Instance.StopMusic(0.5f);
        StartCoroutine(FinishSubEnemyWaves());
    }

    private System.Collections.IEnumerator FinishSubEnemyWaves()
    {
        // The player is shielded and stops shooting during the transition.
        // FinishStageStart2Dialogue removes the shield once the dialogue ends.
        m_Player.invincible = true;
        m_ShootingPlayer.StopGunFire();
        yield return new WaitForSeconds(1.0f);

        SetState(MovingObject.State.BeforeIdle);
        yield return new WaitForSeconds(0.05f);

        // After a 0.05 second BeforeIdle pause, the boss drops from its raised start to its
        // fighting position.
        transform.position = m_OriginalPosition;

        yield return new WaitForSeconds(2.0f);

        SceneSingleton<StageManager>.Instance.StartStageStart2Dialogue(FinishStageStart2Dialogue);
    }

    private void FinishStageStart2Dialogue()
    {
        m_Player.invincible = false;
        // The stage then shows the enemy appearance, which is expected to lead to WakeUp.
        StartCoroutine(SceneSingleton<StageManager>.Instance.DisplayElevatorMapEnemyAppearance());
    }

    public override void WakeUp()
    {
        base.WakeUp();
        m_IsAttackSachika = true;
        // Advances the waypoint before the first Move entry of the pattern is reached.
        pointMove.GoNextTargetPos();

        SetState(State.Provoke);
        // Player gun fire resumes 2 seconds after the provoke starts.
        StartCoroutine(StartGunFire());
    }

    private System.Collections.IEnumerator StartGunFire()
    {
        yield return new WaitForSeconds(2.0f);
        m_ShootingPlayer.StartGunFire();
    }

    protected override bool CanChangeHitState()
    {
        // Only Idle and Move can be interrupted by a hit reaction. Attacks, provoke and the other
        // states play through.
        if (m_State == State.Idle || m_State == State.Move) {
            return true;
        }
        return false;
    }

    protected override void Update()
    {
        base.Update();

        if (m_State == State.Move) {
            // Arrival advances the pattern before the next waypoint is chosen, so the following
            // Move entry walks to a fresh target.
            if (Utils.IsArrived(pointMove.targetPos, transform.position)) {
                ProgressPattern();
                pointMove.GoNextTargetPos();
            }
            else {
                transform.position = Vector3.MoveTowards(transform.position, pointMove.targetPos, m_Speed * Time.deltaTime);
            }
        }
        else if (m_State == State.Solid && m_IsEnemyDieEventScene) {
            // Event-scene drift toward the player at k_SolidMoveSpeed. It stops when
            // AfterFinishHeart clears the flag.
            transform.position = Vector3.MoveTowards(transform.position, m_PlayerObject.transform.position, k_SolidMoveSpeed * Time.deltaTime);
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        // Set in LateUpdate so it overrides any sprite assigned earlier in the frame, such as by
        // the Animator.
        if (m_IsDamagedMagicCircle) {
            magicCircleSpriteRenderer.sprite = damagedMagicCircleSprite;
        }
    }

    public override void StartProvoke()
    {
        invincible = true;
        StopAllProjectiles();

        // Provoke animation and sound both follow the damage state.
        if (m_DamageState == DamageState.Normal) {
            m_Animator.SetTrigger(MetaData.k_Hash_Provoke);
            SoundManager.Instance.PlayEffect(provokeClip);
        } else {
            m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
            SoundManager.Instance.PlayEffect(damagedClip);
        }
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;

        if (m_DamageState == DamageState.Damaged) {
            m_IsDamagedMagicCircle = true;
        }
        else {
            SceneSingleton<StageManager>.Instance.stageBgmClip = bgmDamaged;
            SceneSingleton<StageManager>.Instance.PlayStageMusic();
        }
        // Resumes the cycle from m_AttackOrder, since provoking does not reset the index.
        ProgressPattern();
    }

    protected override void StartIdle()
    {
        base.StartIdle();
        if (m_DamageState == DamageState.Damaged) {
            // In the damaged state, the damage effect object shows at every idle start.
            damagedEffectObject.SetActive(true);
        }
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();

        // Advances only after WakeUp, while the stage is playing and the player lives. Otherwise
        // it re-enters Idle if the state has moved elsewhere, so the boss waits instead of
        // attacking.
        if (m_IsAttackSachika && SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead()) {
            ProgressPattern();
        }
        else if (m_State != State.Idle) {
            SetState(State.Idle);
        }
    }

    protected override void StartMove()
    {
        base.StartMove();
    }

    /// <summary>
    /// Public entry points not called within this class. Each fires one attack's projectiles and
    /// pairs with an OnFinishAttack override that advances the pattern.
    /// </summary>
    public void OnStartCurtainBullet_Left()
    {
        curtainProjectilesLeft.StartFire();
    }

    public override void OnFinishAttack()
    {
        base.OnFinishAttack();
        ProgressPattern();
    }

    public void OnStartCurtainBullet_Right()
    {
        curtainProjectilesRight.StartFire();
    }

    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();
        ProgressPattern();
    }

    public void OnStartBigCircles()
    {
        // Fires the scatter group with the lifetime and count fixed by the last InitAttack.
        scatterProjectiles.Attack();
    }

    public override void OnFinishAttack3()
    {
        base.OnFinishAttack3();
        ProgressPattern();
    }

    public void OnStartRangeBullets()
    {
        float minSpeed;
        float maxSpeed;
        int bulletCount;

        if (m_DamageState == DamageState.Normal) {
            minSpeed = rangeBulletMinSpeed;
            maxSpeed = rangeBulletMaxSpeed;
            bulletCount = rangeBulletCount;
        } else {
            minSpeed = rangeBulletMinSpeed_Damaged;
            maxSpeed = rangeBulletMaxSpeed_Damaged;
            bulletCount = rangeBulletCount_Damaged;
        }

        // Half the angular gap between bullets: with range 90 and 5 bullets, 90 / 5 * 0.5 = 9
        // degrees. Even-numbered layers are shifted by this, so neighbouring layers interleave.
        var harfRangeBulletAngle = rangeBulletRange / bulletCount * 0.5f;
        // Speed step per layer. Layer i fires at minSpeed + step * i, so with 3 layers and speeds
        // from 1.0 to 2.5 the layers fire at 1.0, 1.5 and 2.0 and never reach maxSpeed.
        var speedInterval = (maxSpeed - minSpeed) / rangeBulletArray.Length;

        var angle = -90.0f;

        // Outside the band from -0.5 to 0.5, the fan's centre tilts by rangeBulletAngle. At x = 2
        // with 30 degrees it becomes -120, and at x = -2 it becomes -60.
        if (transform.position.x > 0.5f) {
            angle -= rangeBulletAngle;
        }
        else if (transform.position.x < -0.5f) {
            angle += rangeBulletAngle;
        }

        // Two passes share one RangeProjectiles that is re-initialised before every layer. The
        // first pass is centred half a spread angle lower with a negative spread, the second half
        // a spread higher with a positive one, and each layer fires rangeBulletArray[i].
        for (int i = 0; i < rangeBulletArray.Length; i++) {
            rangeProjectiles.Init(attackPosition_RangeProjectile, angle - (rangeBulletSpreadAngle * 0.5f) + (i % 2 == 0 ? harfRangeBulletAngle : 0), rangeBulletRange, minSpeed + speedInterval * i, bulletCount, 0, 1, -rangeBulletSpreadAngle, true);
            rangeProjectiles.nameObject = rangeBulletArray[i];
            rangeProjectiles.StartFire();
        }

        for (int i = 0; i < rangeBulletArray.Length; i++) {
            rangeProjectiles.Init(attackPosition_RangeProjectile, angle + (rangeBulletSpreadAngle * 0.5f) + (i % 2 == 0 ? harfRangeBulletAngle : 0), rangeBulletRange, minSpeed + speedInterval * i, bulletCount, 0, 1, rangeBulletSpreadAngle, true);
            rangeProjectiles.nameObject = rangeBulletArray[i];
            rangeProjectiles.StartFire();
        }
    }

    public override void OnFinishAttack4()
    {
        base.OnFinishAttack4();
        ProgressPattern();
    }

    private void ProgressPattern()
    {
        // Once dead, the cycle stops, whichever callback triggers it.
        if (IsDead()) {
            return;
        }

        var nextState = attackOrderArray[m_AttackOrder];
        SetState(nextState, true);
        m_AttackOrder++;
        // On wrap, a damaged boss respawns the triangle cats if both are down. The spawner's wave
        // chain is already closed by then, so no line cats or callback follow.
        if (m_AttackOrder >= attackOrderArray.Length) {
            m_AttackOrder = 0;
            if (m_DamageState == DamageState.Damaged) {
                if (catSpawner.GetCatTrianglesHp() <= 0) {
                    StartSubEnemyWaves();
                }
            }
        }
    }

    protected override void StartDie()
    {
        base.StartDie();
        // Removing the obstacle lets the player move into the space the ending uses.
        playerObstacle.SetActive(false);

        StopAllProjectiles();

        // Clears the cat pools so no sub-enemies remain during the ending.
        catSpawner.KillAllMovingObjects();

        StartCoroutine(ChangeToSolid());
    }

    protected override System.Collections.IEnumerator ChangeToSolid()
    {
        yield return new WaitForSeconds(8.0f);

        // Eight seconds after death the boss turns solid, the map switches to its player-die speed
        // and joystick input stops.
        SetState(State.Solid);

        SceneSingleton<StageManager>.Instance.SetShootingMapSpeed(StageManager.ShootingMapSpeedState.PlayerDie);
        SceneSingleton<StageManager>.Instance.StopJoystick();

        // Fixed layout for the event scene: boss 2 units below home and player 1.5 units below the
        // boss.
        transform.position = m_OriginalPosition + Vector3.down * k_SolidOffsetPositionY;
        m_PlayerObject.transform.position = transform.position + Vector3.down * k_SolidPlayerDistanceY;

        yield return new WaitForSeconds(4.0f);

        // StartEventScene runs once the die dialogue ends.
        SceneSingleton<StageManager>.Instance.StartEnemyDieDialogue(StartEventScene);
    }

    private void StartEventScene()
    {
        m_IsEnemyDieEventScene = true;
        StartCoroutine(DisplayHeart());
    }

    private System.Collections.IEnumerator DisplayHeart()
    {
        // The wait reuses k_SolidPlayerDistanceY, so it lasts 1.5 seconds.
        yield return new WaitForSeconds(k_SolidPlayerDistanceY);
        sachikaFinishHeart.StartHeart(AfterFinishHeart);
    }

    private void AfterFinishHeart()
    {
        m_IsEnemyDieEventScene = false;
        // Returns the boss to the raised spot Init uses and restores normal map speed before the
        // clear dialogue.
        transform.position = new Vector3(m_OriginalPosition.x, m_OriginalPosition.y + 10);
        m_ShootingPlayer.emoticonObject.SetActive(true);

        SceneSingleton<StageManager>.Instance.SetShootingMapSpeed(StageManager.ShootingMapSpeedState.GamePlay);
        StartStageClearDialogue();
    }

    protected override void SetContinousHitColor()
    {
        m_ContinousHitCount++;
        // Only every third continuous hit reaches the base tint, the same rule the cats follow.
        if (m_ContinousHitCount % 3 == 0) {
            base.SetContinousHitColor();
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Contact damage of 1000 applies only while the boss is alive.
        if (coll.gameObject.CompareTag("Player") && !IsDead()) {
            m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.zero, 10.0f));
        }
    }
}
