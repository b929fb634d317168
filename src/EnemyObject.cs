/*
 * Drives a damageable enemy through its life. Init resets per-spawn state and decides whether this
 * is the stage's main enemy or an assistant. OnHit clamps and applies each hit, then feeds the
 * damage into item drops, the switch to the damaged phase, hit effects, and the stage score and hp
 * bar. Reaching half hp starts the damaged phase, which may swap in a second animator controller
 * and sprite set through the ChangeAnimator coroutine. On death the enemy type picks who is told:
 * the stage, an EnemyController or the score manager; die drops are then spaced out over time.
 * Materials and the player reference are static, so every enemy shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class EnemyObject : MovingObject {
  public enum EnemyType {
    Assistant,
    Main,
    Sub,
  }

  public enum DamageState {
    Normal,
    Damaged,
  }

  public virtual bool canPlayMusic {
    get { return true; }
  }

  public virtual DamageState damagedState {
    get { return m_DamageState; }
  }

  public virtual bool autoShowStartNotice {
    get { return true; }
  }

  /// <summary>
  /// Fraction of starting hp that marks the damaged phase; it also splits the item drop thresholds
  /// into a normal range and a damaged range.
  /// </summary>
  protected const float k_DamagedHpRate = 0.5f;
  protected const float k_DieDropItemInterval = 0.1f;
  protected const float k_ItemDropHeightSpeed = 1f;

  public bool isEnemyDieFadeInOut = true;
  public float provokeDurationTime = 1f;

  [Header("EnemyObject Properties")]
  public RuntimeAnimatorController damagedAnimatorController;

  public GameObject pointExplosionObject;

  public AudioClip provokeClip;
  public AudioClip damagedClip;
  public AudioClip hitClip;
  public AudioClip damagedHitClip;
  public AudioClip dieClip;
  public AudioClip attackClip;
  public AudioClip afterAttackClip;
  public AudioClip attack2Clip;
  public AudioClip afterAttack2Clip;
  public AudioClip attack3Clip;
  public AudioClip afterAttack3Clip;

  /// <summary>
  /// Cached by the first Init that finds it null, then shared by every enemy.
  /// </summary>
  protected static GameObject m_PlayerObject = null;
  protected static Player m_Player = null;

  /// <summary>
  /// Shared by all enemies and replaced by each enemy's Awake; SetHitColor writes shader floats
  /// onto this one shared hit material.
  /// </summary>
  protected static Material m_DefaultMaterial = null;
  protected static Material m_HitMaterial = null;
  protected const float k_HitBrightness = 7f;

  protected bool m_ShowHitExplosion = true;
  protected bool m_AutoPlayProvokeClip = true;
  protected RuntimeAnimatorController m_AnimatorController = null;

  /// <summary>
  /// Set only when a hit switched to State.Hit, so OnFinishHit knows which state to return to; None
  /// means there is nothing to return to.
  /// </summary>
  protected State m_PrevHitState = State.None;
  protected DamageState m_DamageState;
  protected ItemDropMotionInfo m_ItemDropMotionInfo;

  protected EnemyType m_EnemyType;
  protected EnemyController m_EnemyController;

  protected int m_NormalItemDropMaxHp;
  protected int m_DamagedItemDropMaxHp;
  
  protected PointExplosion m_DiePointExplosion;
  protected PointExplosion m_DamagedPointExplosion;

  protected IDamagedSpriteChanger[] m_DamagedSpriteChangerArray;

  /// <summary>
  /// Damage still needed before each drop fires; slots that already fired hold int.MinValue.
  /// </summary>
  protected int[] m_ItemDropPointHpArray;
  protected bool m_CanItemDrop = false;
  protected int m_ItemDropCount;
  protected int m_NormalHitDropCount;
  protected int m_DieDropCount;

  protected float m_ItemDropHeight = 1.5f;
  protected float m_ItemDropMinAngle = 135;
  protected float m_ItemDropMaxAngle = 405;
  protected float m_ItemDropSpeed = 7f;

  /// <summary>
  /// Hit ids already counted, kept apart per weapon kind so a primary and a secondary hit may share
  /// an id; both are cleared on each Init.
  /// </summary>
  private Dictionary<int, bool> m_PrimaryWeaponHitIds = new Dictionary<int, bool>();
  private Dictionary<int, bool> m_SecondayWeaponHitIds = new Dictionary<int, bool>();

  protected override void Awake() {
    base.Awake();

    m_DefaultMaterial = new Material(Shader.Find("Sprites/Default"));
    m_HitMaterial = new Material(Shader.Find("EasySprite2D/ColorRGB_EasyS2D"));

    if( m_Animator ) {
      m_AnimatorController = m_Animator.runtimeAnimatorController;
    }

    // The die and damaged explosion groups are only built when a point object is assigned;
    // otherwise both stay null, and StartDie and CheckAndSetDamagedMode skip them.
    if( pointExplosionObject != null ) {
      var prefab = Resources.Load<GameObject>("InGameObjects/ExplosionPositionGroup");
      var newObject = GameObject.Instantiate<GameObject>(prefab);
      newObject.transform.SetParent(pointExplosionObject.transform, false);
      m_DiePointExplosion = newObject.GetComponent<PointExplosion>();
      m_DiePointExplosion.Init();

      prefab = Resources.Load<GameObject>("InGameObjects/DamagedExplosionPositionGroup");
      newObject = GameObject.Instantiate<GameObject>(prefab);
      newObject.transform.SetParent(pointExplosionObject.transform, false);
      m_DamagedPointExplosion = newObject.GetComponent<PointExplosion>();
      m_DamagedPointExplosion.Init();
    }
  }

  public override void Init() {
    base.Init();

    m_PrimaryWeaponHitIds.Clear();
    m_SecondayWeaponHitIds.Clear();

    m_DamageState = DamageState.Normal;
    // The first Init gathers the sprite changers, inactive children included; later Inits re-apply
    // the original images, since the state was just reset to Normal.
    if( m_DamagedSpriteChangerArray == null ) {
      m_DamagedSpriteChangerArray = GetComponentsInChildren<IDamagedSpriteChanger>(true);
    }
    else {
      ChangeDamagedImage();
    }

    // If a previous life ended in the damaged phase with another controller, switch back to the
    // controller captured in Awake.
    if( m_AnimatorController != null && m_Animator.runtimeAnimatorController != m_AnimatorController ) {
      StartCoroutine(ChangeAnimator(m_AnimatorController));
    }

    // Example: hp 101 gives a damaged range of 50 and a normal range of 51, so the damaged phase
    // begins once hp falls to 50.
    m_DamagedItemDropMaxHp = (int)((int)hp * k_DamagedHpRate);
    m_NormalItemDropMaxHp = (int)hp - m_DamagedItemDropMaxHp;

    if( m_PlayerObject == null ) {
      m_PlayerObject = SceneSingleton<StageManager>.Instance.playerObject;
      m_Player = m_PlayerObject.GetComponent<Player>();
    }


    // Init sets the type every time, so SetEnemyController must be called after Init for the Sub
    // type to stick.
    if( SceneSingleton<StageManager>.Instance.enemyObject == gameObject ) {
      m_EnemyType = EnemyType.Main;
      SceneSingleton<StageManager>.Instance.SetHpBar(gameObject, (int)m_Hp, true);
    }
    else {
      m_EnemyType = EnemyType.Assistant;
    }
  }

  /// <summary>
  /// Swaps the controller at the end of the frame. The Idle trigger is sent first, and while
  /// m_InWaitingAnimatorChange is set, unforced ChangeDamagedImage calls are ignored, so the
  /// sprites change together with the controller. A reserved state is then applied on the new
  /// controller.
  /// </summary>
  private IEnumerator ChangeAnimator(RuntimeAnimatorController animator) {
    m_Animator.SetTrigger(MetaData.k_Hash_Idle);
    m_InWaitingAnimatorChange = true;
    yield return new WaitForEndOfFrame();
    ChangeDamagedImage(true);
    m_Animator.runtimeAnimatorController = animator;
    if( m_ReservedState != State.None ) {
      SetStateImmediately(m_ReservedState);
    }
    m_InWaitingAnimatorChange = false;
  }

  public void SetEnemyController(EnemyController enemyController) {
    m_EnemyType = EnemyType.Sub;
    m_EnemyController = enemyController;
  }

  protected virtual void SetItemDropMotion() {
    SetDefaultItemDropMotion();
  }

  private void SetDefaultItemDropMotion() {
    // The motion info is built once and reused for every later drop.
    if( m_ItemDropMotionInfo != null ) {
      return;
    }

    m_ItemDropMotionInfo = new ItemDropMotionInfo();
    m_ItemDropMotionInfo.SetMotion(m_ItemDropHeight, m_ItemDropSpeed, k_ItemDropHeightSpeed, m_ItemDropMinAngle, m_ItemDropMaxAngle);
  }

  protected virtual void InitAttack() {
  }


  public override void StartProvoke() {
    base.StartProvoke();
    m_PrevHitState = State.None;
    if( m_DamageState == DamageState.Normal ) {
      if( m_AutoPlayProvokeClip ) {
        SoundManager.Instance.PlayEffect(provokeClip);
      }
    }
    else {
      if( m_AutoPlayProvokeClip ) {
        SoundManager.Instance.PlayEffect(damagedClip);
      }

      ChangeDamagedImage();
    }
  }

  protected virtual bool CanChangeHitState() {
    return false;
  }

  protected void ChangeDamagedImage(bool isForce = false) {
    // Skipped before the changers are gathered and while a controller swap is pending, unless the
    // coroutine forces it.
    if( m_DamagedSpriteChangerArray == null || (m_InWaitingAnimatorChange && !isForce) ) {
      return;
    }

    var length = m_DamagedSpriteChangerArray.Length;
    if( m_DamageState == DamageState.Damaged ) {
      for( int i = 0; i < length; i++ ) {
        m_DamagedSpriteChangerArray[i].SetDamagedImage();
      }
    }
    else {
      for( int i = 0; i < length; i++ ) {
        m_DamagedSpriteChangerArray[i].SetOriginalImage();
      }
    }
  }

  /// <summary>
  /// Fills one drop threshold per hit drop: the first normalHitDropCount come from the normal
  /// range, the rest from the damaged range. Example with a normal range of 51 and a damaged range
  /// of 50: normal thresholds fall between -1 and 50, damaged ones between 50 and 100.
  /// </summary>
  public virtual void SetAndEnableItemDrop(int normalHitDropCount, int damagedHitDropCount, int dieDropCount) {
    m_NormalHitDropCount = normalHitDropCount;
    m_DieDropCount = dieDropCount;
    m_ItemDropCount = 0;

    m_ItemDropPointHpArray = new int[normalHitDropCount + damagedHitDropCount];
    for( int i = 0; i < normalHitDropCount; i++ ) {
      m_ItemDropPointHpArray[i] = GetNormalItemDropHpPoint();
    }

    for( int i = normalHitDropCount; i < m_ItemDropPointHpArray.Length; i++ ) {
      m_ItemDropPointHpArray[i] = GetDamagedItemDropHpPoint();
    }
    
    m_CanItemDrop = true;
  }

  protected virtual int GetNormalItemDropHpPoint() {
    return (int)(m_NormalItemDropMaxHp * UnityEngine.Random.value) - 1;
  }

  private int GetDamagedItemDropHpPoint() {
    return (int)(m_DamagedItemDropMaxHp * UnityEngine.Random.value) + m_NormalItemDropMaxHp - 1;
  }

  public virtual void DropItem(int damage, Vector3 dropPosition) {
    // Does nothing until SetAndEnableItemDrop has run.
    if( !m_CanItemDrop || m_ItemDropCount < 0 ) {
      return;
    }

    for( int j = 0; j < m_ItemDropPointHpArray.Length; j++ ) {
      // Spent slots are skipped; subtracting from int.MinValue would wrap around.
      if( m_ItemDropPointHpArray[j] == int.MinValue ) {
        continue;
      }
      
      // Every hit lowers every live threshold, so a slot fires once the damage summed since
      // enabling reaches it; one large hit can fire several slots at once.
      m_ItemDropPointHpArray[j] -= damage;
      if( m_ItemDropPointHpArray[j] <= 0 ) {
        m_ItemDropPointHpArray[j] = int.MinValue;
        m_ItemDropCount++;
        SetItemDropMotion();

        // The item kind follows the order in which drops fire, not the slot index: the first
        // m_NormalHitDropCount drops are hit items, later ones damaged-hit items. Example: with 2
        // normal drops, the third drop to fire is a damaged-hit item.
        if( m_NormalHitDropCount >= m_ItemDropCount ) {
          SceneSingleton<ItemManager>.Instance.StartHitItem(dropPosition, m_ItemDropMotionInfo);
        }
        else {
          SceneSingleton<ItemManager>.Instance.StartDamagedHitItem(dropPosition, m_ItemDropMotionInfo);
        }
      }
    }
  }

  protected override bool CheckBombIdAndInvincible(HitInfo info) {
    // Returning true makes the hit ignored: while invincible, when out of hp, or when this hit id
    // was already counted for that weapon kind. Id -1 is never deduplicated.
    if( invincible || (int)m_Hp <= 0 ) {
      return true;
    }

    if( info.hitId == -1 ) {
      return false;
    }
    else if( info.isPrimaryWeapon ) {
      return m_PrimaryWeaponHitIds.ContainsKey(info.hitId);
    }
    else {
      return m_SecondayWeaponHitIds.ContainsKey(info.hitId);
    }
  }

  protected override bool SaveHitId(HitInfo info) {
    // An id is stored only when the base accepts the hit.
    if( base.SaveHitId(info) ) {
      if( info.isPrimaryWeapon ) {
        if( !m_PrimaryWeaponHitIds.ContainsKey(info.hitId) ) {
          m_PrimaryWeaponHitIds.Add(info.hitId, true);
        }
      }
      else {
        if( !m_SecondayWeaponHitIds.ContainsKey(info.hitId) ) {
          m_SecondayWeaponHitIds.Add(info.hitId, true);
        }
      }

      return true;
    }

    return false;
  }

  protected virtual void PlayHitSound() {
    // Falls back to hitClip in the damaged phase when no damaged clip is assigned.
    if( m_DamageState == DamageState.Normal || damagedHitClip == null ) {
      SoundManager.Instance.PlayEffect(hitClip);
    }
    else {
      SoundManager.Instance.PlayEffect(damagedHitClip);
    }
  }

  public override bool OnHit(HitInfo info) {
    // Damage above 10000 is only logged and reported as an analytics event, not rejected.
    if (info.damage > 10000) {
      Debug.LogWarning("Damage Is Too Much : " + info.damage + " WeaponId : " + info.weaponId);
      UnityAnalytics.Instance.CustomEvent("Hacker_TooMuchDamage");
    }

    // Clamping to the remaining hp keeps drops, score and the stage hp bar from counting damage
    // beyond what the enemy had left.
    if( m_Hp < info.damage ) {
      info.damage = (int)m_Hp;
    }
    bool isHit = base.OnHit(info);
    if( isHit ) {
      DropItem(info.damage, transform.position);

      CheckAndSetDamagedMode();

      // Continuous and poison hits still drop items, add score and lower hp, but skip the hit
      // state, explosion, shake and sound.
      if( !info.isContinuous && !info.isPoison ) {
        if( CanChangeHitState() ) {
          m_PrevHitState = m_State;
          SetState(State.Hit, false);
        }

        if( m_ShowHitExplosion ) {
          SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(info.position);
          SceneSingleton<ExplosionManager>.Instance.StartFragments(info.position);
          OnBombHitShake();
        }

        PlayHitSound();
      }

      // Assistant enemies neither add score nor lower the stage hp bar.
      if( m_EnemyType != EnemyType.Assistant ) {
        SceneSingleton<ComboTextPanel>.Instance.ShowComboText(Singleton<StageScoreManager>.Instance.AddDamage(info));
        SceneSingleton<StageManager>.Instance.DecreaseHp(info.damage);
      }

      if( m_HitCount > 0 ) {
        Global.Instance.IncreaseLog("AttackQuickly", 1, string.Empty);
      }
    }
    return isHit;
  }

  public override void OnFinishHit() {
    // There is no state to return to when dead or when the hit never entered State.Hit.
    if( IsDead() || m_PrevHitState == State.None ) {
      return;
    }

    base.OnFinishHit();
    SetState(m_PrevHitState, false);
  }

  protected override void StartDie() {
    base.StartDie();

    if( m_DiePointExplosion != null ) {
      m_DiePointExplosion.StartExplosion();
    }

    SoundManager.Instance.PlayEffect(dieClip);

    // Exactly one handler runs for the enemy type; die items drop for every type.
    if( m_EnemyType == EnemyType.Main ) {
      SceneSingleton<StageManager>.Instance.WinGame(isEnemyDieFadeInOut, m_LastHitInfo, transform);
    }
    else if( m_EnemyType == EnemyType.Sub ) {
      m_EnemyController.Die(transform, isEnemyDieFadeInOut, m_LastHitInfo);
    }
    else if( m_EnemyType == EnemyType.Assistant ) {
      Singleton<StageScoreManager>.Instance.AssistantEnemyDie();
    }

    DropDieItems();
  }

  public virtual void DropDieItems() {
    if( m_CanItemDrop ) {
      for( int i = 0; i < m_DieDropCount; i++ ) {
        // Example: three die drops fire at 0, 0.1 and 0.2 seconds. Invoke calls by name, so
        // DropDieItem must keep its name.
        Invoke("DropDieItem", k_DieDropItemInterval * i);
      }
    }
  }

  private void DropDieItem() {
    SetItemDropMotion();
    SceneSingleton<ItemManager>.Instance.StartDieItem(transform.position, m_ItemDropMotionInfo);
  }

  protected virtual void CheckAndSetDamagedMode() {
    if( IsDead() ) {
      return;
    }

    // Enters the damaged phase once per life, the first time hp is above zero and no more than the
    // damaged range. It restarts the provoke state, may swap to the damaged controller, and lets
    // subclasses reset their attacks through InitAttack.
    if( m_DamageState == DamageState.Normal && m_Hp > 0 && m_Hp <= m_DamagedItemDropMaxHp ) {
      m_DamageState = DamageState.Damaged;
      if( m_DamagedPointExplosion != null ) {
        m_DamagedPointExplosion.StartExplosion();
      }

      SetState(State.Provoke, false);
      if( damagedAnimatorController != null && m_Animator.runtimeAnimatorController != damagedAnimatorController ) {
        StartCoroutine(ChangeAnimator(damagedAnimatorController));
      }

      InitAttack();
    }
  }

  protected override void LateUpdate() {
    base.LateUpdate();

    // Deactivation waits until LateUpdate of the frame in which the Idle trigger was set.
    if( m_ReserveIdleAnimationAndDeActive ) {
      m_ReserveIdleAnimationAndDeActive = false;
      SetAnimationDeActive();
    }
  }

  private bool m_ReserveIdleAnimationAndDeActive = false;
  public void SetIdleAnimationAndDeActive() {
    if( !gameObject.activeSelf ) {
      return;
    }

    // The trigger is only set on an initialized animator; deactivation is reserved either way.
    if( m_Animator.isInitialized ) {
      m_Animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    m_ReserveIdleAnimationAndDeActive = true;
  }

  protected virtual void SetAnimationDeActive() {
    // Evaluating the animator with zero time applies the Idle trigger before the object is
    // disabled.
    m_Animator.Update(0f);
    gameObject.SetActive(false);
  }

  protected virtual IEnumerator ChangeToSolid() {
    // Waits 8 seconds and turns Solid; after 4 more seconds, only the main enemy starts the stage
    // clear dialogue.
    yield return new WaitForSeconds(8f);

    SetState(State.Solid, false);

    yield return new WaitForSeconds(4f);
    if( m_EnemyType == EnemyType.Main ) {
      StartStageClearDialogue();
    }
  }

  protected void StartStageClearDialogue() {
    SceneSingleton<StageManager>.Instance.StartStageClearDialogue(null);
  }

  public virtual void OnProvokeShake() {
    SceneSingleton<CameraManager>.Instance.Shake(1f, 0.3f, 0.017f, true);
  }

  public virtual void OnBombHitShake() {
    SceneSingleton<CameraManager>.Instance.Shake(0.6f, 0.8f, 0.017f, true);
  }

  public void OnCameraShake(float time) {
    SceneSingleton<CameraManager>.Instance.Shake(time);
  }

  public void OnCameraShakeSoft(float time) {
    SceneSingleton<CameraManager>.Instance.Shake(time, 0.15f, 0.017f, true);
  }

  public void OnCameraShakeLong() {
    SceneSingleton<CameraManager>.Instance.Shake(0.6f, 0.4f, 0.017f, true);
  }

  public void OnCameraShakeHard(float time) {
    SceneSingleton<CameraManager>.Instance.Shake(time, 0.7f, 0.017f, true);
  }

  public void OnCameraShakeDownHard(float time) {
    SceneSingleton<CameraManager>.Instance.ShakeDown(time, 0.5f);
  }

  protected override void SetNormalColor() {
    for( var i = 0; i < m_BodySpriteRendererArray.Length; i++ ) {
      // Sprites tagged NoChangeColorSprite keep their color and material.
      if( m_BodySpriteRendererArray[i].CompareTag("NoChangeColorSprite")) {
        continue;
      }

      // Restores the color cached at the same index, so the color array must line up with the
      // renderer array.
      m_BodySpriteRendererArray[i].color = m_BodySpriteColorArray[i];
      m_BodySpriteRendererArray[i].sharedMaterial = m_DefaultMaterial;
    }
  }

  protected override void SetHitColor() {
    for( var i = 0; i < m_BodySpriteRendererArray.Length; i++ ) {
      // Nearly transparent sprites, with alpha under 0.1, and tagged sprites are left alone.
      if( m_BodySpriteRendererArray[i].color.a < 0.1f || m_BodySpriteRendererArray[i].CompareTag("NoChangeColorSprite"))  {
        continue;
      }

      m_BodySpriteRendererArray[i].sharedMaterial = m_HitMaterial;
      // The floats are written to the one static hit material, so they apply to every renderer
      // using it at that moment.
      m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_Alpha", 0f);
      m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorR", 1f);
      m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorG", 1f);
      m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorB", 1f);
    }
  }

  protected override void SetContinousHitColor() {
    for( var i = 0; i < m_BodySpriteRendererArray.Length; i++ ) {
      if( m_BodySpriteRendererArray[i].color.a < 0.1f || m_BodySpriteRendererArray[i].CompareTag("NoChangeColorSprite"))  {
        continue;
      }

      m_BodySpriteRendererArray[i].sharedMaterial = m_HitMaterial;
      // Same as SetHitColor, but writes other channel values to the same shared material.
      m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_Alpha", 0f);
      m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorR", 0f);
      m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorG", -1f);
      m_BodySpriteRendererArray[i].sharedMaterial.SetFloat("_ColorB", -1f);
    }
  }

  /// <summary>
  /// The default passes the given controller through; overrides may return another one.
  /// </summary>
  public virtual BaseDoorController GetElevatorController(BaseDoorController controller) {
    return controller;
  }

  public virtual void OnArrivedPlayerStartPosition() {
    SceneSingleton<StageManager>.Instance.StartStageStartDialogue(true);
  }

  public virtual void OnFinishStageStartDialogue() {
    SceneSingleton<StageManager>.Instance.StartStageStart2Dialogue(null);
  }

  public virtual void PlayerRevived() {
  }



  public virtual void BeforeWakeUp() {
  }

  public virtual void DialogeFunction() {
  }

  public virtual bool CanStartWinResult() {
    return true;
  }

}
