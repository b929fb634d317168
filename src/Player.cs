/*
 * Drives the player character on top of MovingObject: it turns calls from the attached
 * UserController and weapon code into facing, movement and animation states, and reacts to hits,
 * poison, pull-back, electric shock, death and revival. Timed steps use MonoBehaviour Invoke by
 * method name, so renaming FinishImmortal, SetNormalColor, BlinkReviveColor, ReviveByHelmet or
 * FinishReviveZoomAndInteractable quietly breaks those timers. Body tint is restored through
 * SetNormalColor, which shows the poison tint instead while the poison speed rate differs from 1.
 * Animator speed is normally set through SetAnimatorSpeed, which multiplies by that rate, and
 * freezing pins it to zero. Death either schedules a helmet revive, which resets state but keeps
 * the position, or loses the game.
 */
using UnityEngine;
using System.Collections;
using Pw;

public class Player : MovingObject
{
    protected const float k_DefaultTrailDistance = 0.5f;
    /// <summary>
    /// Distance walked before one footstep sound plays and one "Walk" log entry is written.
    /// </summary>
    protected const float k_FootStepDistance = 1.0f;

    /// <summary>
    /// Seconds between death and a helmet revive.
    /// </summary>
    protected const float k_ReviveDelay = 1.5f;
    /// <summary>
    /// Seconds of invincibility after a revive, during which the body blinks.
    /// </summary>
    protected const float k_ImmortalDuration = 3.0f;
    /// <summary>
    /// Blink period; each blink shows the revive tint for 0.35 s, so roughly half of every period
    /// is tinted.
    /// </summary>
    protected const float k_ReviveColorInterval = 0.7f;

    public PlayerEffectController playerEffectController;

    public GameObject secondaryWeaponObject;
    public GameObject directionGuideObject;
    public GameObject helmetEffect;
    public SpriteRenderer electricShockSprite;
    public GameObject reviveLightObject;
    public Color hitColor;
    public Color electricShockColor;

    public SpriteRenderer bodySpriteRenderer;

    public AudioClip flameThrowerEquipClip;
    public AudioClip playerDieClip;
    public AudioClip footstep1Clip;
    public AudioClip footstep2Clip;
    public AudioClip snowFootstep1Clip;
    public AudioClip snowFootstep2Clip;
    public AudioClip electricShockClip;
    public AudioClip reviveClip;

    /// <summary>
    /// Sub-state of State.Attack2 that records which Attack2 animation trigger was last fired, so
    /// repeated calls do not retrigger it.
    /// </summary>
    public enum Attack2State : int
    {
        Idle = 0,
        Move,
        Rotation
    }

    protected Rigidbody2D m_Rigidbody;

    protected UserController m_UserController;

    /// <summary>
    /// Last facing passed to SetDirection; it starts at zero, so the first SetDirection(0, 1) in
    /// Init is not skipped by the equality check.
    /// </summary>
    protected Vector3 m_Direction = Vector3.zero;
    /// <summary>
    /// Both materials are created in Awake and assigned as sharedMaterial to every body renderer,
    /// so a float written to m_ReviveMaterial changes all of them at once.
    /// </summary>
    protected Material m_DefaultMaterial;
    protected Material m_ReviveMaterial;

    /// <summary>
    /// Travel distance since the last trail object was placed; compared against
    /// playerEffectController.trailDistance.
    /// </summary>
    protected float m_SmokeTrailDistance;

    /// <summary>
    /// True during pull-back or electric shock; while set, animator speed stays at zero and the
    /// state setters leave it alone.
    /// </summary>
    protected bool m_IsPlayerFreeze;

    protected float m_FootStepDistance;
    protected int m_FootStepCount;

    /// <summary>
    /// Added to the body sorting order every LateUpdate so the secondary weapon sprite draws above
    /// or below the body.
    /// </summary>
    protected int m_SecondaryWeaponSortingOrderOffset;

    /// <summary>
    /// Value of screenDragCount captured when an attack starts; CanMoveByAttackTouch allows
    /// movement only after the count has grown past it.
    /// </summary>
    private uint m_ScreenDragCountAtCurrentAttack = 0;
    protected Attack2State m_Attack2State;

    /// <summary>
    /// 1 means not poisoned; any other value counts as poisoned and scales both GetSpeed and
    /// animator speed.
    /// </summary>
    private float m_PoisonSpeedRate = 1f;

    public ItemMagnet itemMagnet;

    public uint screenDragCount
    {
        get; set;
    }

    public bool isElec
    {
        get { return m_UserController.isElec; }
    }

    public bool isPullBack
    {
        get { return m_UserController.isPullBack; }
    }

    public float pullBackTime
    {
        get { return m_UserController.pullBackTime; }
    }

    protected SpriteRenderer m_SecondaryWeaponSpriteRenderer;

    public bool isPlayerFreeze
    {
        get { return m_IsPlayerFreeze; }
    }

    /// <summary>
    /// Casting to int truncates toward zero, so any hp above -1 and below 1, such as 0.5, already
    /// counts as dead.
    /// </summary>
    public bool isDead
    {
        get { return (int)m_Hp <= 0; }
    }

    public bool inSpiderWeb = false;

    public bool canUseWeaponButtons
    {
        set; get;
    }

    public Vector3 direction
    {
        get { return m_Direction; }
    }
    
    public bool canEvade = true;
    
    /// <summary>
    /// Editor-time check only; it logs but does not stop the component from being used.
    /// </summary>
    protected override void OnValidate()
    {
        base.OnValidate();

        if (bodySpriteRenderer.GetComponent<SortingOrderChild>() == null)
        {
            Debug.LogError("bodySpriteRenderer must have SortingOrderChild(this componet use by Albarn)");
        }
    }

    /// <summary>
    /// Caches components and builds the two materials; Shader.Find can locate only shaders that are
    /// present at runtime.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_UserController = GetComponent<UserController>();
        m_DefaultMaterial = new Material(Shader.Find("Sprites/Default"));
        m_ReviveMaterial = new Material(Shader.Find("EasySprite2D/ColorRGB_EasyS2D"));
        m_SecondaryWeaponSpriteRenderer = secondaryWeaponObject.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Full reset for a new run. OffPosition clears poison before InitBase, so InitBase's
    /// SetAnimatorSpeed(1) and SetNormalColor work with a rate of 1 and the default look.
    /// </summary>
    public override void Init()
    {
        base.Init();

        SetDirection(0f, 1f);
        playerEffectController.Init();
        itemMagnet.Init();
        OffPosition();

        secondaryWeaponObject.SetActive(false);

        m_ScreenDragCountAtCurrentAttack = 0;
        screenDragCount = 0;
        canEvade = true;

        bodySpriteRenderer.enabled = true;

        InitBase();
    }

    /// <summary>
    /// Reset used on revive: the position is saved around base.Init so the player stays where it
    /// died, whatever base.Init does to the transform.
    /// </summary>
    protected void ReviveInit()
    {
        Vector3 previousPosition = transform.position;
        base.Init();
        transform.position = previousPosition;
        SceneSingleton<TimeScaleManager>.Instance.interactable = true;
        OffPosition();

        InitBase();
    }

    /// <summary>
    /// State shared by a fresh start and a revive: controller, trail and footstep counters, Attack2
    /// sub-state, colors, physics, freeze and the weapon buttons.
    /// </summary>
    protected void InitBase()
    {
        m_UserController.Init();

        m_SmokeTrailDistance = 0f;

        m_FootStepDistance = 0f;
        m_FootStepCount = 0;

        m_Attack2State = Attack2State.Idle;
        
        SetAnimatorSpeed(1f);
        electricShockSprite.transform.rotation = Quaternion.Euler(Vector3.zero);

        SetNormalColor();
        // Recomputes m_Speed from the base speed field plus the helmet bonus, which drops any
        // earlier SetSpeedOffset.
        SetSpeed(speed);

        inSpiderWeb = false;
        m_IsPlayerFreeze = false;
        // Turns physics back on after StartDie switched it off.
        SetSimulated(true);

        electricShockSprite.gameObject.SetActive(false);

        canUseWeaponButtons = true;

        SetDirectionGuide(false);
    }

    /// <summary>
    /// The poison counter increases only when going from unpoisoned to poisoned; poisoning again
    /// while poisoned just replaces the rate and passes the new duration to the timer. A speedRate
    /// of exactly 1 is counted but leaves the player looking unpoisoned.
    /// </summary>
    public void SetPoison(float speedRate, float durationTime)
    {
        if (!IsPoisonCondition())
        {
            Singleton<StageScoreManager>.Instance.AddPoisonCount();
        }

        SetSpeedRateByPoison(speedRate);
        SceneSingleton<StageManager>.Instance.poisonTimerManager.StartPoison(durationTime);
    }

    private bool IsPoisonCondition()
    {
        return m_PoisonSpeedRate != 1f;
    }

    /// <summary>
    /// Shortens the remaining poison time only while poisoned; otherwise it does nothing.
    /// </summary>
    public void PoisonRecover(float decreaseTime)
    {
        if (IsPoisonCondition())
        {
            SceneSingleton<StageManager>.Instance.poisonTimerManager.DecreaseDurationTime(decreaseTime);
        }
    }

    /// <summary>
    /// Ends poison: the rate goes back to 1, which also refreshes the body color, and the poison
    /// timer is deactivated. It does nothing when not poisoned.
    /// </summary>
    public void OffPosition()
    {
        if (IsPoisonCondition())
        {
            SetSpeedRateByPoison(1f);
            SceneSingleton<StageManager>.Instance.poisonTimerManager.Deactive();
        }
    }

    /// <summary>
    /// Refreshes the tint right away so it follows the new rate; animator speed is not recomputed
    /// here.
    /// </summary>
    private void SetSpeedRateByPoison(float speedRate)
    {
        m_PoisonSpeedRate = speedRate;
        SetNormalColor();
    }

    /// <summary>
    /// Checks run in a fixed order: off-screen players cannot be hit, then bomb id and
    /// invincibility, then the helmet evade roll. The hit id is saved on both the evade path and
    /// the hit path.
    /// </summary>
    public override bool IsHit(HitInfo info)
    {
        bool isInnerCamera = IsInnerCamera();
        if (isInnerCamera == false)
        {
            return false;
        }

        if (CheckBombIdAndInvincible(info))
        {
            return false;
        }

        if (canEvade && HelmetEffectManager.Instance.IsEvade())
        {
            SaveHitId(info);
            ShowHelmetEffect();
            SceneSingleton<StageManager>.Instance.AddNotice(GameData.Instance.text["HelmetEffRun_Evade"]);
            return false;
        }

        SaveHitId(info);

        return true;
    }

    /// <summary>
    /// Compares the offset from the camera with the orthographic half-extents. For example, size 5
    /// and aspect 0.5625 give ±2.8125 horizontally and ±5.2 vertically after the margin. Without a
    /// CameraManager the player counts as on screen.
    /// </summary>
    bool IsInnerCamera()
    {
        if (SceneSingleton<CameraManager>.hasInstance == false)
        {
            return true;
        }

        Camera camera = SceneSingleton<CameraManager>.Instance.mainCamera;
        Vector3 maxPosition = new Vector3(camera.orthographicSize * camera.aspect, camera.orthographicSize);

        // Extra vertical margin, so hits just past the top or bottom edge still count.
        maxPosition.y += 0.2f;

        Vector3 offset = this.transform.position - camera.transform.position;

        if (offset.x < -maxPosition.x || offset.x > maxPosition.x ||
            offset.y < -maxPosition.y || offset.y > maxPosition.y)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Invoked by name from StartDie after k_ReviveDelay when the helmet grants a revive.
    /// </summary>
    protected void ReviveByHelmet()
    {
        Revive();
        ShowHelmetEffect();

        SceneSingleton<StageManager>.Instance.AddNotice(GameData.Instance.text["HelmetEffRun_Revive"]);
    }

    /// <summary>
    /// ReviveInit runs first so state is clean before immortality, the revive animation, the zoom
    /// and the weapon refill start. Weapons are reloaded and re-initialised before RevivePlayer
    /// when weaponChanged is set.
    /// </summary>
    public virtual void Revive()
    {
        ReviveInit();

        reviveLightObject.SetActive(true);

        StartImmortal();
        m_Animator.SetTrigger(MetaData.k_Hash_Revive);

        StartReviveZoomAndInteractable();
        // Input stays locked for 1 second of zoom, which is shorter than the 3-second immortality.
        Invoke("FinishReviveZoomAndInteractable", 1f);

        if(SceneSingleton<StageManager>.Instance.weaponChanged == true)
        {
            SceneSingleton<StageManager>.Instance.weaponChanged = false;
            SceneSingleton<StageLoadManager>.Instance.LoadWeapons();
            SceneSingleton<WeaponManager>.Instance.Init();
        }

        SceneSingleton<WeaponManager>.Instance.RevivePlayer();
        SceneSingleton<WeaponManager>.Instance.RefillSecondaryWeaponFireCount();
        SceneSingleton<WeaponManager>.Instance.SetPlayerAndBombCollided(false);

        SoundManager.Instance.PlayEffect(reviveClip);

        SceneSingleton<StageManager>.Instance.enemy.PlayerRevived();
    }

    /// <summary>
    /// Invincibility ends through an Invoke by name after k_ImmortalDuration; the blink runs for
    /// the same span.
    /// </summary>
    protected virtual void StartImmortal()
    {
        invincible = true;
        Invoke("FinishImmortal", k_ImmortalDuration);
        StartBlinkReviveColor();
    }

    /// <summary>
    /// Invincibility is cleared only while the game is Playing, so it stays on after a win or loss;
    /// the blink always stops.
    /// </summary>
    protected void FinishImmortal()
    {
        if (SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Playing)
        {
            invincible = false;
        }

        StopBlinkReviveColor();
    }

    /// <summary>
    /// Zooms to 1.3 over 0.2 s and blocks input; the finish step undoes both.
    /// </summary>
    protected virtual void StartReviveZoomAndInteractable()
    {
        SceneSingleton<CameraManager>.Instance.Zoom(1.3f, 0.2f);
        SetUserControllerInteractable(false);
    }

    protected virtual void FinishReviveZoomAndInteractable()
    {
        SceneSingleton<CameraManager>.Instance.Zoom(1f, 0.1f);
        SetUserControllerInteractable(true);
    }

    public void ShowHelmetEffect()
    {
        helmetEffect.SetActive(true);
    }

    /// <summary>
    /// The poison rate multiplies the stored speed, for example 4 × 0.5 = 2 while poisoned at half
    /// rate.
    /// </summary>
    public float GetSpeed()
    {
        return m_Speed * m_PoisonSpeedRate;
    }

    private void SetSpeed(float value)
    {
        m_Speed = HelmetEffectManager.Instance.GetIncreasedMoveSpeed(value);
    }

    /// <summary>
    /// Built from the base speed each time, so offsets replace each other and never stack.
    /// </summary>
    public void SetSpeedOffset(float speedOffset)
    {
        m_Speed = HelmetEffectManager.Instance.GetIncreasedMoveSpeed(speed) + speedOffset;
    }

    /// <summary>
    /// Snapshots the drag count so CanMoveByAttackTouch blocks movement until a new drag happens.
    /// </summary>
    public void StartPrimaryWeapon()
    {
        if(Global.Instance.isTutorial == true)
        {
            SceneSingleton<TutorialManager>.Instance.AfterPlantDialogue();
        }
        m_ScreenDragCountAtCurrentAttack = screenDragCount;
        SceneSingleton<WeaponManager>.Instance.StartPrimaryWeapon(transform.position);
    }

    public void StartSecondaryWeapon()
    {
        if(Global.Instance.isTutorial == true)
        {
            SceneSingleton<TutorialManager>.Instance.StartSecondaryWeapon();
        }
        m_ScreenDragCountAtCurrentAttack = screenDragCount;
        SceneSingleton<WeaponManager>.Instance.StartSecondaryWeapon(transform.position);
    }

    /// <summary>
    /// Button variants respect canUseWeaponButtons and also start the time-scale fade-out.
    /// </summary>
    public void StartPrimaryWeaponByButton()
    {
        if(canUseWeaponButtons == false)
        {
            return;
        }

        StartPrimaryWeapon();
        SceneSingleton<TimeScaleManager>.Instance.StartFadeOut();
    }

    public void StartSecondaryWeaponByButton()
    {
        if(canUseWeaponButtons == false)
        {
            return;
        }

        StartSecondaryWeapon();
        SceneSingleton<TimeScaleManager>.Instance.StartFadeOut();
    }

    /// <summary>
    /// The offset is applied in LateUpdate, not here.
    /// </summary>
    public void SetSecondaryWeaponImage(Sprite image, int sortingOrderOffest)
    {
        m_SecondaryWeaponSpriteRenderer.sprite = image;
        m_SecondaryWeaponSortingOrderOffset = sortingOrderOffest;
    }

    public void SetDirectionGuide(bool show)
    {
        directionGuideObject.SetActive(show);
    }

    public void LookUp()
    {
        SetDirection(0f, 1f);
    }

    public void LookDown()
    {
        SetDirection(0f, -1f);
    }

    public void SetAttackState()
    {
        SetState(State.Attack, false);
    }

    /// <summary>
    /// The early return avoids firing the same trigger again while already in this sub-state.
    /// </summary>
    public void SetAttack2IdleState()
    {
        if (m_Attack2State == Attack2State.Idle && m_State == State.Attack2)
        {
            return;
        }

        m_State = State.Attack2;
        m_Attack2State = Attack2State.Idle;
        m_Animator.SetTrigger(MetaData.k_Hash_Attack2Idle);
    }

    public void SetAttack2MoveState()
    {
        if (m_Attack2State == Attack2State.Move && m_State == State.Attack2)
        {
            return;
        }

        m_State = State.Attack2;
        m_Attack2State = Attack2State.Move;
        m_Animator.SetTrigger(MetaData.k_Hash_Attack2Move);
        
        // A frozen player keeps animator speed 0; SetPlayerFreeze(false) later restores the move
        // speed.
        if (m_IsPlayerFreeze == false)
        {
            SetAnimatorSpeed(SceneSingleton<WeaponManager>.Instance.secondaryWeaponMoveSpeed);
        }
    }
    
    public void SetAttack2RotationState()
    {
        if (m_Attack2State == Attack2State.Rotation && m_State == State.Attack2)
        {
            return;
        }

        m_State = State.Attack2;
        m_Attack2State = Attack2State.Rotation;
        m_Animator.SetTrigger(MetaData.k_Hash_Rotation);
    }

    /// <summary>
    /// For example, an attack started at drag count 3 blocks movement while the count is still 3
    /// and allows it once a drag raises it to 4. Outside Attack, movement is always allowed.
    /// </summary>
    public bool CanMoveByAttackTouch()
    {
        if (state == State.Attack || m_ReservedState == State.Attack)
        {
            if (m_ScreenDragCountAtCurrentAttack >= screenDragCount)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Ignored while the weapon is still in its attack motion or the player is dead; otherwise
    /// returns to Idle and restores normal animator speed unless frozen.
    /// </summary>
    public override void OnFinishAttack()
    {
        if (SceneSingleton<WeaponManager>.Instance.IsAttackMoiton() || IsDead())
        {
            return;
        }

        base.OnFinishAttack();

        SetState(State.Idle, false);
        if (m_IsPlayerFreeze == false)
        {
            SetAnimatorSpeed(1f);
        }
    }

    /// <summary>
    /// Counters restart with each move, so the first trail and footstep need a full interval.
    /// </summary>
    protected override void StartMove()
    {
        base.StartMove();

        m_SmokeTrailDistance = 0f;
        m_FootStepDistance = 0f;
    }

    /// <summary>
    /// Cleanup runs before the outcome: FinishPullBack clears freeze and tint, physics stops,
    /// weapons stop, items drop and poison ends. Animator speed is then set directly to 1,
    /// bypassing the poison rate.
    /// </summary>
    protected override void StartDie()
    {
        if (isElec)
        {
            StartCoroutine(MakeAsElecDie());
        }

        FinishPullBack();

        base.StartDie();

        m_Animator.speed = 1f;
        SetSimulated(false);
        SceneSingleton<WeaponManager>.Instance.StopWeapons();

        SceneSingleton<ItemManager>.Instance.DropPlayerItems(transform.position);

        SoundManager.Instance.PlayEffect(playerDieClip);
        OffPosition();

        // A helmet revive is scheduled by method name; otherwise the stage is lost at once.
        if (HelmetEffectManager.Instance.IsRevive())
        {
            Invoke("ReviveByHelmet", k_ReviveDelay);
        }
        else
        {
            SceneSingleton<StageManager>.Instance.LoseGame();
        }

        StartDieEffect();
    }

    protected virtual void StartDieEffect()
    {
        playerEffectController.StartOilExplosion(transform.position, m_HitDirection, m_HitSpeed);
    }

    /// <summary>
    /// Unfreezes so the death animation runs, waits 0.4 s, then tilts the shock sprite toward the
    /// facing. Vertical is clamped to at least 0.3, so horizontal 1 and vertical 0 give atan2(-1,
    /// 0.3) ≈ -73°.
    /// </summary>
    protected IEnumerator MakeAsElecDie()
    {
        SetPlayerFreeze(false);
        yield return new WaitForSeconds(0.4f);

        float vertical = Mathf.Abs(m_Animator.GetFloat(MetaData.k_Hash_MoveY));
        float horizontal = m_Animator.GetFloat(MetaData.k_Hash_MoveX);

        vertical = Mathf.Max(0.3f, vertical);

        float degree = Mathf.Atan2(-horizontal, vertical) * Mathf.Rad2Deg;
        electricShockSprite.transform.rotation = Quaternion.Euler(0f, 0f, degree);
    }

    /// <summary>
    /// While poisoned, the poison tint replaces the normal look; otherwise each body renderer gets
    /// its stored color back and the default material.
    /// </summary>
    protected override void SetNormalColor()
    {
        if (IsPoisonCondition())
        {
            SetPoisonColor();
        }
        else
        {
            for (int i = 0; i < m_BodySpriteRendererArray.Length; ++i)
            {
                m_BodySpriteRendererArray[i].color = m_BodySpriteColorArray[i];
                m_BodySpriteRendererArray[i].sharedMaterial = m_DefaultMaterial;
            }
        }
    }

    /// <summary>
    /// Cancels any pending restore first, so overlapping blinks cannot leave the tint on too early
    /// or too long.
    /// </summary>
    protected void BlinkReviveColor()
    {
        CancelInvoke("SetNormalColor");
        SetReviveColor();
        Invoke("SetNormalColor", 0.35f);
    }

    /// <summary>
    /// Starts at once and repeats every k_ReviveColorInterval until StopBlinkReviveColor.
    /// </summary>
    protected void StartBlinkReviveColor()
    {
        CancelInvoke("BlinkReviveColor");
        InvokeRepeating("BlinkReviveColor", 0f, k_ReviveColorInterval);
    }

    protected void StopBlinkReviveColor()
    {
        CancelInvoke("BlinkReviveColor");
        CancelInvoke("SetNormalColor");

        SetNormalColor();
    }

    /// <summary>
    /// Poison and revive both write to the one shared m_ReviveMaterial, so whichever tint was set
    /// last is what every renderer shows.
    /// </summary>
    protected void SetReviveColor()
    {
        for (int i = 0; i < m_BodySpriteRendererArray.Length; ++i)
        {
            m_BodySpriteRendererArray[i].sharedMaterial = m_ReviveMaterial;
            m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_Alpha", 0f);
            m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorR", 0f);
            m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorG", 0.5f);
            m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorB", 0.5f);
        }
    }

    protected void SetPoisonColor()
    {
        for (int i = 0; i < m_BodySpriteRendererArray.Length; ++i)
        {
            m_BodySpriteRendererArray[i].sharedMaterial = m_ReviveMaterial;
            m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_Alpha", 0f);
            m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorR", 1f);
            m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorG", 0f);
            m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorB", 0.7f);
        }
    }

    protected override void SetHitColor()
    {
        for (int i = 0; i < m_BodySpriteRendererArray.Length; ++i)
        {
            m_BodySpriteRendererArray[i].color = hitColor;
            m_BodySpriteRendererArray[i].sharedMaterial = m_DefaultMaterial;
        }
    }

    protected void SetElectricShockColor()
    {
        for (int i = 0; i < m_BodySpriteRendererArray.Length; ++i)
        {
            m_BodySpriteRendererArray[i].color = electricShockColor;
            m_BodySpriteRendererArray[i].sharedMaterial = m_DefaultMaterial;
        }
    }

    /// <summary>
    /// Ignored during an electric shock. Otherwise the player is frozen and shows the hit color
    /// until FinishPullBack, and a pull-back is counted and logged.
    /// </summary>
    public void StartPullBack(Vector3 position)
    {
        if (isElec)
        {
            return;
        }

        m_UserController.PullBack(position, 1.0f);

        Singleton<StageScoreManager>.Instance.AddPullBackCount();

        SetHitColor();
        SetPlayerFreeze(true);

        SceneSingleton<WeaponManager>.Instance.PullBackEvent();
        Global.Instance.IncreaseLog("Pullback", 1, string.Empty);
    }

    /// <summary>
    /// Pulls back with a weapon-given scale only, without freezing, tinting or counting.
    /// </summary>
    public void StartPullBackByWeapon(Vector3 position, float pullBackScale)
    {
        m_UserController.PullBack(position, pullBackScale);
    }

    public void FinishPullBack()
    {
        SetNormalColor();
        SetPlayerFreeze(false);
    }

    /// <summary>
    /// Ignored when dead or invincible; freezes and tints until FinishElec.
    /// </summary>
    public void StartElec(float duration, Color color)
    {
        if (m_State == State.Die || invincible)
        {
            return;
        }

        electricShockSprite.gameObject.SetActive(true);
        electricShockSprite.color = color;
        m_UserController.Elec(duration);

        SetElectricShockColor();
        SetPlayerFreeze(true);
        SceneSingleton<WeaponManager>.Instance.ElecEvent();

        SoundManager.Instance.PlayEffect(electricShockClip);
    }

    public void FinishElec()
    {
        electricShockSprite.gameObject.SetActive(false);
        SetNormalColor();
        SetPlayerFreeze(false);
    }

    public void AddForce(Vector3 force)
    {
        m_Rigidbody.AddForce(force);
    }

    /// <summary>
    /// Skips when dead, already idle, or stuck in a spider web.
    /// </summary>
    public void SetIdleState()
    {
        if (IsDead() || m_State == State.Idle || inSpiderWeb)
        {
            return;
        }

        SetState(State.Idle, false);
    }

    /// <summary>
    /// Trail and footstep distances build up per call and reset to 0, not by subtraction, so
    /// leftover distance is lost. For example, steps of 0.4 reach 1.2 on the third call, logging 1
    /// walk unit. Count 1 is odd and so plays the second clip first.
    /// </summary>
    public virtual void SetMoveState(float horizontal, float vertical, float distance)
    {
        SetState(State.Move, false);
        SetDirection(horizontal, vertical);

        m_SmokeTrailDistance += distance;
        if (m_SmokeTrailDistance > playerEffectController.trailDistance)
        {
            m_SmokeTrailDistance = 0f;
            playerEffectController.StartSmokeTrail(transform.position, m_Direction);
        }

        m_FootStepDistance += distance;
        if (m_FootStepDistance > k_FootStepDistance)
        {
            Global.Instance.IncreaseLog("Walk", (int)m_FootStepDistance, string.Empty);
            m_FootStepDistance = 0f;
            ++m_FootStepCount;

            if (playerEffectController.trailName == "SnowTrail")
            {
                SoundManager.Instance.PlaySteadyEffect(m_FootStepCount % 2 == 0 ? snowFootstep1Clip : snowFootstep2Clip);
            }
            else
            {
                SoundManager.Instance.PlaySteadyEffect(m_FootStepCount % 2 == 0 ? footstep1Clip : footstep2Clip);
            }
        }

        SceneSingleton<WeaponManager>.Instance.OnPlayerMove();
    }

    /// <summary>
    /// An unchanged direction returns early and leaves animator speed as it was. For example, (1,
    /// -1) gives atan2 = -45, shifted to 315, then rounded with step 45; the guide turns by 315 -
    /// 90 = 225, and animator speed is set to about 1.414 before the poison rate.
    /// </summary>
    private void SetDirection(float horizontal, float vertical)
    {
        if (m_Direction.y == vertical && m_Direction.x == horizontal)
        {
            return;
        }

        m_Direction.x = horizontal;
        m_Direction.y = vertical;

        float degree = Mathf.Atan2(vertical, horizontal) * Mathf.Rad2Deg;
        if (degree < 0) degree = 360f + degree;
        degree = Utils.GetRoundToSpeicalFloat(degree, 45f);

        // Subtracting 90 makes facing up (90 degrees) give the guide zero rotation.
        directionGuideObject.transform.rotation = Quaternion.AngleAxis(degree - 90f, Vector3.forward);
        Utils.SetAnimatorMoveXYByDegree8Direction(m_Animator, degree);
        SetAnimatorSpeed(new Vector2(horizontal, vertical).magnitude);
    }

    /// <summary>
    /// Changing interactability also drops the player to Idle through SetIdleState's guards.
    /// </summary>
    public void SetUserControllerInteractable(bool value)
    {
        m_UserController.interactable = value;
        SetIdleState();
    }

    public bool GetUserControllerInteractable()
    {
        return m_UserController.interactable;
    }

    public void StartForceMove(Vector3 forceMovePosition, UserController.OnForceMoveArrivedEvent callbackFunction = null)
    {
        m_UserController.StartForceMove(forceMovePosition, callbackFunction);
    }

    public void FinishForceMove()
    {
        m_UserController.FinishForceMove();
    }

    /// <summary>
    /// Unfreezing restores the Attack2 move speed if that sub-state is active, otherwise 1; the
    /// weapon buttons are refreshed either way because their state depends on freeze.
    /// </summary>
    protected void SetPlayerFreeze(bool value)
    {
        m_IsPlayerFreeze = value;

        if (m_IsPlayerFreeze)
        {
            SetAnimatorSpeed(0f);
        }
        else
        {
            if (m_Attack2State == Attack2State.Move)
            {
                SetAnimatorSpeed(SceneSingleton<WeaponManager>.Instance.secondaryWeaponMoveSpeed);
            }
            else
            {
                SetAnimatorSpeed(1f);
            }
        }

        SceneSingleton<WeaponManager>.Instance.SetPrimaryButtonInteractable();
        SceneSingleton<WeaponManager>.Instance.SetSecondaryButtonInteractable();
    }

    /// <summary>
    /// Every speed passed in is scaled by the poison rate, so poison slows animation as well as
    /// movement.
    /// </summary>
    private void SetAnimatorSpeed(float speed)
    {
        m_Animator.speed = speed * m_PoisonSpeedRate;
    }

    public void SetSimulated(bool value)
    {
        m_Rigidbody.simulated = value;
    }
    
    /// <summary>
    /// True whenever the last hit info carries an id other than -1.
    /// </summary>
    public bool IsSuicide()
    {
        return m_LastHitInfo.hitId != -1;
    }

    /// <summary>
    /// Runs after base.LateUpdate so the shock and secondary weapon sprites follow the body's
    /// sorting order for the current frame.
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();

        electricShockSprite.sortingOrder = m_SpriteRenderer.sortingOrder;
        m_SecondaryWeaponSpriteRenderer.sortingOrder = m_SpriteRenderer.sortingOrder + m_SecondaryWeaponSortingOrderOffset;
    }
}
