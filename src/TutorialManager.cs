/*
 * Drives a scripted tutorial stage as a chain of steps. Each step shows a dialogue, a popup or a
 * timed coroutine and hands on the next step, usually as the callback passed to
 * DialogueController.StartDialogue or to a popup. Scene triggers join the chain by calling the
 * trigger-event methods with a method name, which is then run through Invoke. One-shot flags keep
 * each trigger-driven step from replaying. m_CheckPoint records how far the player has got, so
 * SkipPlayerEnterance can resume from BeforeObstacle, BeforeEnemy or BeforeRealBattle. Init must
 * run first, because it caches the player, enemy and UI references that the other steps use.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : SceneSingleton<TutorialManager>
{
	/// <summary>
	/// Resume points set along the chain: BeforeObstacle in Awake, BeforeEnemy in
	/// SecondMoveTutorial and BeforeRealBattle in StageStartDialog.
	/// </summary>
	public enum CheckPoint
	{
		BeforeObstacle,
		BeforeEnemy,
		BeforeRealBattle
	}

	private const float k_TutorialPlayerSpeed = 2.2f;

	private Player m_Player;
	private GameObject m_PlayerObject;
	private EnemyObject m_Enemy;
	private GameObject m_EnemyObject;
	private Waltz m_Waltz;
	private DialogueController m_DialogueController;
	private FloatingJoystick m_FloatingJoystick;
	private HpBar m_HpBar;
	private ElevatorController m_ElevatorController;
	/// <summary>
	/// Init does not reset this, so a restart on the same instance keeps the last checkpoint
	/// reached.
	/// </summary>
	private CheckPoint m_CheckPoint;
	private GameObject m_SecondaryWeaponDesc;

	/// <summary>
	/// One-shot guards: each is set when its step first runs, and later trigger hits return early
	/// on it. Init clears them all, and SkipPlayerEnterance presets the ones for steps before the
	/// checkpoint.
	/// </summary>
	private bool m_ShowGivePrimaryWeaponDialogue;
	private bool m_ShowAttackVideo;
	private bool m_ShowAfterPlantDialogue;
	private bool m_ShowAfterDestroyDialogue;
	private bool m_ShowEnemyAppearedDialogue;
	private bool m_ShowGiveSecondaryWeaponDialogue;
	
	void Awake()
	{
		m_CheckPoint = CheckPoint.BeforeObstacle;
	}

	public void Init()
	{
		// Outside tutorial mode nothing is cached, so every step below depends on this check
		// having passed.
		if (Global.Instance.isTutorial == false)
			return;

		StopAllCoroutines();

		// Player and enemy lookups happen only while the cached component is null, so they survive
		// later Init calls, while the UI references are re-read each time.
		if (m_Player == null)
		{
			m_PlayerObject = StageManager.Instance.playerObject;
			m_Player = m_PlayerObject.transform.GetComponent<Player>();
		}
		if (m_Enemy == null)
		{
			m_EnemyObject = StageManager.Instance.enemyObject;
			m_Enemy = m_EnemyObject.transform.GetComponent<EnemyObject>();
			m_Waltz = m_EnemyObject.transform.GetComponent<Waltz>();
		}
		m_DialogueController = StageManager.Instance.dialogueController;
		m_DialogueController.SetCommuncationSound(true);
		m_FloatingJoystick = StageManager.Instance.floatingJoystick;
		m_HpBar = StageManager.Instance.hpBar;
		m_ElevatorController = StageManager.Instance.elevatorController;

		// The entry for the current stage id decides whether the elevator is shown.
		StageInfo stageInfo = GameData.Instance.stages[Global.Instance.stageId];
		m_ElevatorController.gameObject.SetActive(stageInfo.invisibleElevator ? false : true);

		m_ShowGivePrimaryWeaponDialogue = false;
		m_ShowAttackVideo = false;
		m_ShowAfterPlantDialogue = false;
		m_ShowAfterDestroyDialogue = false;
		m_ShowEnemyAppearedDialogue = false;
		m_ShowGiveSecondaryWeaponDialogue = false;

		// The HP bar and time bar start fully transparent; StageStart and AvoidAttack later raise
		// their alpha to 1.
		m_HpBar.SetAlpha(0.0f);
		StageManager.Instance.tutorialGradation.SetActive(true);

		TimeScaleManager.Instance.bulletTime = 8.0f;
		TimeScaleManager.Instance.Init();
		TimeScaleManager.Instance.SetTimeBarAlpha(0.0f);
	}

	/// <summary>
	/// Stops every running coroutine and pending Invoke on this component, so no chained step fires
	/// afterwards. The description panel is hidden only if GiveSecondaryWeapon ever created it.
	/// </summary>
	public void StopTutorial()
	{
		StopAllCoroutines();
		CancelInvoke();

		SetPauseButtonActive(false, "StopTutorial");

		if (m_SecondaryWeaponDesc != null)
			m_SecondaryWeaponDesc.SetActive(false);
	}

	/// <summary>
	/// Returns early when the button is already in the requested state, so the back-key handler is
	/// registered or cancelled only on a real change and is never added twice in a row from here.
	/// </summary>
	private void SetPauseButtonActive(bool show, string callTrace)
	{
		if (StageManager.Instance.pauseButton.gameObject.activeSelf == show)
			return;

		StageManager.Instance.pauseButton.gameObject.SetActive(show);
		if (show)
			ApplicationManager.Instance.SetBackKeyEvent(StageManager.Instance.OnPauseButtonClick);
		else
			ApplicationManager.Instance.CancelBackKeyEvent(StageManager.Instance.OnPauseButtonClick);
	}

	/// <summary>
	/// The player is placed at the entry position and force-moved to the play position. The scene
	/// fades in after 1.8 s, and the start dialogue begins 1.5 s later, about 3.3 s in.
	/// </summary>
	public IEnumerator DisplayPlayerEnterance()
	{
		SetPauseButtonActive(false, "DisplayPlayerEnterance");

		m_FloatingJoystick.isBulletTime = false;
		m_FloatingJoystick.buttonIndicatorObject.SetActive(false);

		GlobalUi.Instance.sceneLoader.PrepareFadeIn();
		
		SoundManager.Instance.PlayMusic(StageManager.Instance.snowAmbienceClip, 0.0f);
		
		m_PlayerObject.transform.position = StageManager.Instance.playerEntryPosition;
		CameraManager.Instance.ChangeTarget(m_Player.transform, 0.25f, 0.0f);
		CameraManager.Instance.Zoom(1.0f, 0.0f);
		CameraManager.Instance.SetCameraActive(true);
		CameraManager.Instance.SetDefaultOffSetY(0.0f);

		WeaponManager.Instance.secondaryWeaponUseCountGage.gameObject.SetActive(false);

		m_Player.StartForceMove(StageManager.Instance.playerPlayPosition);

		yield return new WaitForSeconds(1.8f);

		GlobalUi.Instance.sceneLoader.FadeIn();

		yield return new WaitForSeconds(1.5f);

		StartCoroutine(DisplayStartDialogue());
		
		Global.Instance.SetFunnelStep(Global.FunnelStep.TutorialStart);
	}

	/// <summary>
	/// Restart path that replaces the entrance: puts the player at the transform for the saved
	/// checkpoint and calls the step that resumes there.
	/// </summary>
	public void SkipPlayerEnterance()
	{
		SoundManager.Instance.PlayMusic(StageManager.Instance.snowAmbienceClip, 0.0f);

		m_Player.invincible = false;

		m_Waltz.Init();

		// Each case marks the earlier one-shot steps as shown, so triggers the player passes again
		// do not replay them. BeforeObstacle clears only m_ShowAttackVideo and leaves the other
		// flags as they are.
		switch (m_CheckPoint)
		{
		case CheckPoint.BeforeObstacle:
		{
			m_PlayerObject.transform.position = m_Waltz.checkPointBeforeObstacleTransform.position;

			m_FloatingJoystick.isBulletTime = false;

			m_ShowAttackVideo = false;

			CameraManager.Instance.SetDefaultOffSetY(0.0f);

			MoveTutorial();
		}
		break;

		case CheckPoint.BeforeEnemy:
		{
			m_PlayerObject.transform.position = m_Waltz.checkPointBeforeEnemyTransform.position;

			m_FloatingJoystick.isBulletTime = false;

			CameraManager.Instance.SetDefaultOffSetY(0.0f);

			WeaponManager.Instance.secondaryWeaponUseCountGage.gameObject.SetActive(false);
			m_FloatingJoystick.SetActiveSecondaryWeapon(false);
			m_FloatingJoystick.buttonIndicatorObject.SetActive(false);

			m_ShowGivePrimaryWeaponDialogue = true;
			m_ShowAttackVideo = true;
			m_ShowAfterPlantDialogue = true;
			m_ShowAfterDestroyDialogue = true;
			// The tree obstacle is put straight into its dead state, since its destruction step
			// lies behind this checkpoint.
			m_Waltz.treeObstacle.SetToDied();

			SecondMoveTutorial();
		}
		break;

		case CheckPoint.BeforeRealBattle:
		{
			m_PlayerObject.transform.position = m_Waltz.checkPointBeforeRealBattleTransform.position;

			// Matches the state a normal run reaches by this point: AvoidAttack turns bullet time
			// on for the joystick, and OnEnemyAppearedDialogue raises the camera offset to 1.
			m_FloatingJoystick.isBulletTime = true;

			CameraManager.Instance.SetDefaultOffSetY(1.0f);
			
			m_FloatingJoystick.buttonIndicatorObject.SetActive(false);

			m_ShowGivePrimaryWeaponDialogue = true;
			m_ShowAttackVideo = true;
			m_ShowAfterPlantDialogue = true;
			m_ShowAfterDestroyDialogue = true;
			m_ShowEnemyAppearedDialogue = true;
			m_ShowGiveSecondaryWeaponDialogue = true;
			m_Waltz.treeObstacle.SetToDied();

			StageStartDialog();
		}
		break;
		}

		CameraManager.Instance.ChangeTarget(m_Player.transform, 0.25f, 0.0f);
		CameraManager.Instance.Zoom(1.0f, 0.0f);
		CameraManager.Instance.SetCameraActive(true);
	}

	private IEnumerator DisplayStartDialogue()
	{
		SetPauseButtonActive(false, "DisplayStartDialogue");

		yield return new WaitForSeconds(0.5f);

		// ShowHandSelectPopup is passed as the callback, which leads on to the hand-select popup
		// and then MoveTutorial.
		m_DialogueController.StartDialogue(GameData.Instance.tutorialInfo.startDialogueIdArray, ShowHandSelectPopup);

		UnityAnalytics.Instance.CustomEvent("Tutorial_Move");
	}

	private void ShowHandSelectPopup()
	{
		SetPauseButtonActive(false, "ShowHandSelectPopup");
		StartCoroutine(ShowHandSelectPopupWithDelay());
	}

	private IEnumerator ShowHandSelectPopupWithDelay()
	{
		yield return new WaitForSeconds(0.5f);
		StagePopupManager.Instance.ShowTutorialHandSelectPopup(MoveTutorial);
	}

	private void MoveTutorial()
	{
		// Movement only: both weapon buttons stay off until the bomb-zone and secondary-weapon
		// steps enable them.
		m_FloatingJoystick.SetActivePrimaryWeapon(false);
		m_FloatingJoystick.SetActiveSecondaryWeapon(false);
		m_FloatingJoystick.interactable = true;
		m_FloatingJoystick.Show(true);

		OnTutorialMovePopupClosed();
	}

	private void OnTutorialMovePopupClosed()
	{
		SetPauseButtonActive(true, "OnTutorialMovePopupClosed");
	}

	/// <summary>
	/// Runs the named method of this component through Invoke with zero delay. The private handlers
	/// OnGivePrimaryWeaponDialogue, OnEnterBombZone, OnExitBombZone and OnEnemyAppearedDialogue are
	/// never called directly in this class and are reached this way. A null or empty name is
	/// ignored.
	/// </summary>
	public void OnTutoralTriggerEnterEvent(string functionName)
	{
		if (string.IsNullOrEmpty(functionName) == true)
			return;

		Invoke(functionName, 0.0f);
	}

	/// <summary>
	/// Same dispatch as the enter event; the only difference is which name the caller supplies.
	/// </summary>
	public void OnTutorialTriggerExitEvent(string functionName)
	{
		if (string.IsNullOrEmpty(functionName) == true)
			return;

		Invoke(functionName, 0.0f);
	}

	/// <summary>
	/// Runs on the first trigger only: freezes the joystick and plays the weapon dialogue, then
	/// chains into PlantBombTutorial.
	/// </summary>
	private void OnGivePrimaryWeaponDialogue()
	{
		if (m_ShowGivePrimaryWeaponDialogue == true)
			return;

		SetPauseButtonActive(false, "OnGivePrimaryWeaponDialogue");

		m_ShowGivePrimaryWeaponDialogue = true;

		StageManager.Instance.StopJoystick();

		m_DialogueController.StartDialogue(GameData.Instance.tutorialInfo.givePrimaryWeaponDialogueIdArray, PlantBombTutorial);

		UnityAnalytics.Instance.CustomEvent("Tutorial_Bomb");
	}

	private void PlantBombTutorial()
	{
		SetPauseButtonActive(true, "PlantBombTutorial");

		m_Waltz.plantBombIndicator.SetActive(true);
		StageManager.Instance.PlayJoystick();
	}

	/// <summary>
	/// Ignored once AfterDestroyDialogue has run. The first entry also starts the attack video
	/// through m_ShowAttackVideo. Every entry swaps the plant indicator for the button indicator
	/// and plays the indicator sound.
	/// </summary>
	private void OnEnterBombZone()
	{
		if (m_ShowAfterDestroyDialogue == true)
			return;

		if (m_ShowAttackVideo == false)
		{
			m_ShowAttackVideo = true;
			StartCoroutine(DisplayArrivedBombZone());
		}

		m_Waltz.plantBombIndicator.SetActive(false);

		m_FloatingJoystick.buttonIndicatorObject.SetActive(true);

		SoundManager.Instance.PlayEffect(StageManager.Instance.indicatorClip);
	}

	/// <summary>
	/// Hides the button indicator on leaving the zone, until AfterDestroyDialogue has run.
	/// </summary>
	private void OnExitBombZone()
	{
		if (m_ShowAfterDestroyDialogue == true)
			return;

		m_FloatingJoystick.buttonIndicatorObject.SetActive(false);
	}

	private IEnumerator DisplayArrivedBombZone()
	{
		SetPauseButtonActive(false, "DisplayArrivedBombZone");

		StageManager.Instance.StopJoystick();

		yield return new WaitForSeconds(0.5f);

		// The movie popup gets no callback, and the primary weapon button is enabled straight
		// after it is shown.
		StagePopupManager.Instance.ShowTutorialMoviePopup("Attack", null);

		m_FloatingJoystick.SetActivePrimaryWeapon(true);
		m_FloatingJoystick.SetActiveSecondaryWeapon(false);
		// Moves the button indicator onto the primary weapon button, so it marks the control just
		// enabled.
		m_FloatingJoystick.buttonIndicatorObject.GetComponent<RectTransform>().anchoredPosition = m_FloatingJoystick.primaryWeaponButtonEmptyImageObject.GetComponent<RectTransform>().anchoredPosition;

		m_Player.invincible = false;

		StageManager.Instance.PlayJoystick();
	}

	/// <summary>
	/// Runs once. DisplayAfterPlantDialogue waits 0.3 s, then stops time before the dialogue, and
	/// AvoidTutorial resumes time afterwards.
	/// </summary>
	public void AfterPlantDialogue()
	{
		if (m_ShowAfterPlantDialogue == true)
			return;

		SetPauseButtonActive(false, "AfterPlantDialogue");

		m_ShowAfterPlantDialogue = true;

		m_FloatingJoystick.buttonIndicatorObject.SetActive(false);

		StartCoroutine(DisplayAfterPlantDialogue());
	}

	private IEnumerator DisplayAfterPlantDialogue()
	{
		SetPauseButtonActive(false, "DisplayAfterPlantDialogue");

		yield return new WaitForSeconds(0.3f);

		TimeScaleManager.Instance.StopTime();

		StageManager.Instance.StopJoystick();

		m_DialogueController.StartDialogue(GameData.Instance.tutorialInfo.afterPlantDialogueIdArray, AvoidTutorial);

		UnityAnalytics.Instance.CustomEvent("Tutorial_Avoid");
	}

	private void AvoidTutorial()
	{
		SetPauseButtonActive(true, "AvoidTutorial");

		TimeScaleManager.Instance.PlayTime();
		StageManager.Instance.PlayJoystick();
	}

	/// <summary>
	/// Skipped if the player is already dead. Otherwise it runs once and leads to
	/// SecondMoveTutorial, which records the BeforeEnemy checkpoint.
	/// </summary>
	public void AfterDestroyDialogue()
	{
		if (m_Player.IsDead() == true)
			return;

		if (m_ShowAfterDestroyDialogue == true)
			return;

		SetPauseButtonActive(false, "AfterDestroyDialogue");

		m_ShowAfterDestroyDialogue = true;

		m_FloatingJoystick.buttonIndicatorObject.SetActive(false);

		m_Waltz.plantBombIndicator.SetActive(false);

		StageManager.Instance.StopJoystick();

		m_DialogueController.StartDialogue(GameData.Instance.tutorialInfo.afterDestroyDialogueIdArray, SecondMoveTutorial);
	}

	private void SecondMoveTutorial()
	{
		SetPauseButtonActive(true, "SecondMoveTutorial");

		m_CheckPoint = CheckPoint.BeforeEnemy;
		StageManager.Instance.PlayJoystick();
	}

	private void OnEnemyAppearedDialogue()
	{
		if (m_ShowEnemyAppearedDialogue == true)
			return;

		SetPauseButtonActive(false, "OnEnemyAppearedDialogue");

		m_ShowEnemyAppearedDialogue = true;

		CameraManager.Instance.SetDefaultOffSetY(1.0f);

		StageManager.Instance.StopJoystick();

		StartCoroutine(DisplayEnemyAppearedDialogue());
	}

	/// <summary>
	/// The camera pans to the enemy and holds for 1 s before the dialogue, which chains to
	/// EnemyAttack.
	/// </summary>
	private IEnumerator DisplayEnemyAppearedDialogue()
	{
		SetPauseButtonActive(false, "DisplayEnemyAppearedDialogue");

		CameraManager.Instance.ChangeTarget(m_Enemy.transform, 0.5f, 0.0f);

		yield return new WaitForSeconds(1.0f);

		m_DialogueController.StartDialogue(GameData.Instance.tutorialInfo.enemyAppearedDialogueIdArray, EnemyAttack);

		UnityAnalytics.Instance.CustomEvent("Tutorial_Enemy");
	}

	private void EnemyAttack()
	{
		SetPauseButtonActive(false, "EnemyAttack");

		// The enemy is made invincible for the scripted attacks, then provoked, and the left drum
		// is spawned.
		m_Waltz.invincible = true;
		m_Waltz.StartProvoke();
		m_Waltz.SpawnDrumLeft();

		StartCoroutine(DisplayEnemyAttack());
	}

	/// <summary>
	/// 3.4 s after the left drum, the camera returns to the player and the fade starts. 0.3 s later
	/// bullet time stops and the attack dialogue runs, chaining to AvoidAttack.
	/// </summary>
	private IEnumerator DisplayEnemyAttack()
	{
		SetPauseButtonActive(false, "DisplayEnemyAttack");

		yield return new WaitForSeconds(3.4f);

		CameraManager.Instance.ChangeTarget(m_Player.transform, 0.5f, 0.0f);

		TimeScaleManager.Instance.StartFadeIn();

		yield return new WaitForSeconds(0.3f);

		TimeScaleManager.Instance.StopBulletTime();
		m_DialogueController.StartDialogue(GameData.Instance.tutorialInfo.enemyAttackDialogueIdArray, AvoidAttack);
	}

	private void AvoidAttack()
	{
		SetPauseButtonActive(false, "AvoidAttack");

		TimeScaleManager.Instance.PlayBulletTime();

		// From here the joystick works in bullet-time mode and the time bar becomes visible.
		m_FloatingJoystick.isBulletTime = true;
		TimeScaleManager.Instance.SetTimeBarAlpha(1.0f);

		StageManager.Instance.PlayJoystick();

		StartCoroutine(DisplayEnemySecondAttack());
	}

	/// <summary>
	/// The right drum spawns 2 s after control returns. 2 s after that, bullet time and the
	/// joystick stop for the second-attack dialogue.
	/// </summary>
	private IEnumerator DisplayEnemySecondAttack()
	{
		SetPauseButtonActive(false, "DisplayEnemySecondAttack");

		yield return new WaitForSeconds(2.0f);

		m_Waltz.SpawnDrumRight();

		yield return new WaitForSeconds(2.0f);

		TimeScaleManager.Instance.StopBulletTime();

		StageManager.Instance.StopJoystick();
		m_DialogueController.StartDialogue(GameData.Instance.tutorialInfo.enemySecondAttackDialogueIdArray, AvoidSecondAttack);
	}

	private void AvoidSecondAttack()
	{
		SetPauseButtonActive(false, "AvoidSecondAttack");

		TimeScaleManager.Instance.PlayBulletTime();
		TimeScaleManager.Instance.PlayTime();

		StageManager.Instance.PlayJoystick();

		StartCoroutine(DisplayGiveSecondaryWeaponDialogue());
	}

	/// <summary>
	/// After 5 s of free play, both time and bullet time are stopped, and the secondary weapon
	/// dialogue chains to GiveSecondaryWeapon.
	/// </summary>
	private IEnumerator DisplayGiveSecondaryWeaponDialogue()
	{
		SetPauseButtonActive(false, "DisplayGiveSecondaryWeaponDialogue");

		yield return new WaitForSeconds(5.0f);

		StageManager.Instance.StopJoystick();

		TimeScaleManager.Instance.StopTime();
		TimeScaleManager.Instance.StopBulletTime();
		m_DialogueController.StartDialogue(GameData.Instance.tutorialInfo.giveSecondaryWeaponDialogueIdArray, GiveSecondaryWeapon);
	}

	private void GiveSecondaryWeapon()
	{
		SetPauseButtonActive(true, "GiveSecondaryWeapon");

		TimeScaleManager.Instance.StartNormalTime();

		m_Player.SetUserControllerInteractable(true);

		WeaponManager.Instance.secondaryWeaponUseCountGage.gameObject.SetActive(true);

		m_FloatingJoystick.Reset();
		m_FloatingJoystick.SetActiveSecondaryWeapon(true);
		m_FloatingJoystick.buttonIndicatorObject.SetActive(true);
		m_FloatingJoystick.buttonIndicatorObject.GetComponent<RectTransform>().anchoredPosition = m_FloatingJoystick.secondaryWeaponButtonEmptyImageObject.GetComponent<RectTransform>().anchoredPosition;
		m_FloatingJoystick.primaryWeaponButtonEmptyImageObject.SetActive(true);
		m_FloatingJoystick.Show(true);

		SoundManager.Instance.PlayEffect(StageManager.Instance.indicatorClip);

		// The description panel is loaded from Resources once and reused. It is parented under the
		// popup manager's parent at sibling index 1, so it comes right after the first child
		// there.
		if (m_SecondaryWeaponDesc == null)
		{
			m_SecondaryWeaponDesc = GameObject.Instantiate(Resources.Load<GameObject>("Tutorials/TutorialSecondayWeaponDesc"));
			m_SecondaryWeaponDesc.transform.SetParent(StagePopupManager.Instance.transform.parent, false);
			m_SecondaryWeaponDesc.transform.SetSiblingIndex(1);
		}
		m_SecondaryWeaponDesc.SetActive(true);
	}

	/// <summary>
	/// Runs once. It needs GiveSecondaryWeapon to have created m_SecondaryWeaponDesc first; the
	/// BeforeRealBattle skip path presets the flag, so it returns before touching the panel.
	/// </summary>
	public void StartSecondaryWeapon()
	{
		if (m_ShowGiveSecondaryWeaponDialogue == true)
			return;

		SetPauseButtonActive(true, "StartSecondaryWeapon");

		m_SecondaryWeaponDesc.SetActive(false);

		m_ShowGiveSecondaryWeaponDialogue = true;

		StageManager.Instance.PlayJoystick();

		m_FloatingJoystick.primaryWeaponButtonEmptyImageObject.SetActive(false);
		m_FloatingJoystick.buttonIndicatorObject.SetActive(false);

		StartCoroutine(DisplayStopSecondaryWeapon());
	}

	/// <summary>
	/// Lets the secondary weapon run for 2 s, then stops it together with time and bullet time
	/// before the stage-start dialogue.
	/// </summary>
	private IEnumerator DisplayStopSecondaryWeapon()
	{
		SetPauseButtonActive(false, "DisplayStopSecondaryWeapon");

		yield return new WaitForSeconds(2.0f);
		
		WeaponManager.Instance.StopSecondaryWeapon();

		TimeScaleManager.Instance.StopTime();
		TimeScaleManager.Instance.StopBulletTime();

		StageStartDialog();
	}

	/// <summary>
	/// Reaching here records BeforeRealBattle and refills the secondary weapon count before the
	/// real battle. The dialogue ids come from the current stage entry.
	/// </summary>
	private void StageStartDialog()
	{
		SetPauseButtonActive(false, "StageStartDialog");

		m_CheckPoint = CheckPoint.BeforeRealBattle;

		WeaponManager.Instance.RefillSecondaryWeaponFireCount();
		StageManager.Instance.StopJoystick();

		string[] dialogueIdArray = GameData.Instance.stages[Global.Instance.stageId].gameStartDialogueIdArray;
		m_DialogueController.StartDialogue(dialogueIdArray, PrepareStageStart);
	}

	private void PrepareStageStart()
	{
		SetPauseButtonActive(true, "PrepareStageStart");

		m_Player.SetUserControllerInteractable(true);

		TimeScaleManager.Instance.PlayBulletTime();
		TimeScaleManager.Instance.PlayTime();
		TimeScaleManager.Instance.StartNormalTime();

		StartCoroutine(StageStart());
	}

	/// <summary>
	/// After a 0.2 s pause the HP bar appears, the camera zooms to 1.1 and targets the enemy, and
	/// StageManager's DisplayStartPlay coroutine is started.
	/// </summary>
	private IEnumerator StageStart()
	{
		SetPauseButtonActive(false, "StageStart");

		yield return new WaitForSeconds(0.2f);

		m_HpBar.SetAlpha(1.0f);

		CameraManager.Instance.Zoom(1.1f, 0.3f);
		CameraManager.Instance.ChangeTarget(m_Enemy.transform, 0.3f, 0.0f);
		
		StartCoroutine(StageManager.Instance.DisplayStartPlay());
	}

	/// <summary>
	/// Saves in this order: clear score, then stages; weapons only when SaveItemsAndExp returns
	/// true; then items, difficulties and resources; and finally the automatic cloud save.
	/// </summary>
	public void ClearStage()
	{
		SetPauseButtonActive(false, "ClearStage");

		SoundManager.Instance.PlayMusic(StageManager.Instance.snowAmbienceClip, 0.0f);

		StageScoreManager stageScoreManager = StageScoreManager.Instance;
		Global.Instance.AddStageClearScore(Global.Instance.stageId, stageScoreManager.GetMoveDistance(), stageScoreManager.GetPrimaryWeaponUseCount());
		Global.Instance.SaveStages();
		if (Singleton<StageScoreManager>.Instance.SaveItemsAndExp() == true)
		{
			Global.Instance.SaveWeapons();
		}
		Global.Instance.SaveItems();
		Global.Instance.SaveDifficulties();
		Global.Instance.SaveResources();
		Global.Instance.ResetAllWeaponUpgradeMarks();

		NativeManager.Instance.SaveDataToCloud_Auto();

		StartCoroutine(TutorialManager.Instance.StageClearDialogue());

		TitleManager.showEpisodeTitle = true;
		
		Global.Instance.SetFunnelStep(Global.FunnelStep.TutorialEnd);
	}

	public IEnumerator StageClearDialogue()
	{
		SetPauseButtonActive(false, "StageClearDialogue");

		StageManager.Instance.StopJoystick();
		WeaponManager.Instance.StopSecondaryWeapon();

		yield return new WaitForSeconds(2.0f);
		
		string[] dialogueIdArray = GameData.Instance.stages[Global.Instance.stageId].stageSuccessDialogueIdArray;
		// The stage's success dialogue chains to ObtainKey, which lets the key be obtained and
		// gives the joystick back.
		m_DialogueController.StartDialogue(dialogueIdArray, ObtainKey);
	}

	private void ObtainKey()
	{
		SetPauseButtonActive(true, "ObtainKey");

		m_Waltz.CanObtainKey();
		StageManager.Instance.PlayJoystick();
	}

	public void GotoDoor()
	{
		StartCoroutine(DisplayGotoDoor());
	}

	/// <summary>
	/// After 0.7 s the player is force-moved outside the door, with OpenDoor as the move callback.
	/// 1 s later the staff roll music download is requested, and FinishDownloadStaffrollBgm plays
	/// the clip handed to it.
	/// </summary>
	private IEnumerator DisplayGotoDoor()
	{
		SetPauseButtonActive(false, "DisplayGotoDoor");

		WeaponManager.Instance.StopSecondaryWeapon();
		StageManager.Instance.StopJoystick();

		yield return new WaitForSeconds(0.7f);
		
		m_Player.SetUserControllerInteractable(true);
		m_Player.StartForceMove(m_Waltz.checkPointOutsideDoorTransform.position, OpenDoor);

		yield return new WaitForSeconds(1.0f);

		DownLoadStaffrollBgm();
	}

	public void DownLoadStaffrollBgm()
	{
		StageLoadManager.Instance.OnDownloadBgm("bgm_staffroll", FinishDownloadStaffrollBgm);
	}

	private void FinishDownloadStaffrollBgm(AudioClip audioClip)
	{
		SoundManager.Instance.PlayMusic(audioClip, 4.0f);
	}

	private void OpenDoor()
	{
		m_Waltz.OpenGateDoor();
	}

	/// <summary>
	/// Force-moves the player inside the door and shows the fade-out image, then calls
	/// GotoStaffRoll after 2.5 s.
	/// </summary>
	public IEnumerator FinishTutorial()
	{
		SetPauseButtonActive(false, "FinishTutorial");

		m_Player.SetUserControllerInteractable(true);
		m_Player.StartForceMove(m_Waltz.checkPointInsideDoorTransform.position);
		
		StageManager.Instance.tutorialFinishFadeOutImage.SetActive(true);

		yield return new WaitForSeconds(2.5f);

		GlobalUi.Instance.sceneLoader.GotoStaffRoll();
	}
}
