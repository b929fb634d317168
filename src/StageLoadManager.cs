/*
 * Builds a stage scene through a chain of callbacks. Once game data is loaded, it downloads the
 * stage's enemy bundle, then its map bundle, then its BGM bundle. Each download starts from the
 * previous one's completion callback, and each bundle is unloaded before the next is requested.
 * OnStartLoad then creates the player group, trail, sprites, elevator, weapons and tutorial UI,
 * works out map and attack bounds and the stage theme, waits for the end of the frame, initialises
 * StageManager and starts the entrance. The stage ids are set once in OnDownloadEnemy and read by
 * every later step. Most results are written into the StageManager singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class StageLoadManager : SceneSingleton<StageLoadManager> 
{
	//----------------------------------------------------------------------
	// public
	//----------------------------------------------------------------------
	public GameObject uiCanvas;
	public BoundaryController boundaryController;
	public Image gameStartTitleEnemyImage;
	public CommunicationTextBalloonController communicationController;

	/// <summary>
	/// Callback shape for OnDownloadBgm; it receives null when the stage has no BGM name.
	/// </summary>
	public delegate void OnBgmDownloadCallbackEvent(AudioClip audioClip);

	//----------------------------------------------------------------------
	// public
	//----------------------------------------------------------------------
	public SpriteLateUpdater playerHelmetLateUpdater { get; set; }

	//----------------------------------------------------------------------
	// private
	//----------------------------------------------------------------------
	private OnBgmDownloadCallbackEvent m_BgmCallback = null;
	/// <summary>
	/// Set by OnDownloadBgm and read when its download finishes; they hold one request at a time,
	/// and a new call replaces both.
	/// </summary>
	private string m_BgmName = null;
	private string m_StageId;
	private string m_OriginalStageId;

	//----------------------------------------------------------------------
	// UNITYLIFECYCLE
	//----------------------------------------------------------------------
	private void Start()
	{
		SceneSingleton<GameDataParser>.Instance.StartLoadingSequence(OnResetUiText);
	}

	//----------------------------------------------------------------------
	// 必要なデータの先出し
	//----------------------------------------------------------------------
	private void OnResetUiText()
	{
		OnDownloadEnemy();
	}

	//----------------------------------------------------------------------
	// 敵グループ情報の取得
	//----------------------------------------------------------------------
	private void OnDownloadEnemy()
	{
		m_StageId = Global.Instance.stageId;
		// The versioned id names the enemy group and event assets; the id with the version removed
		// names the enemy bundle, the map prefab and, first, the title sprite.
		m_OriginalStageId = Utils.RemoveStageVersionString(m_StageId);

		string enemyAssetBundleName = m_OriginalStageId.ToLower() + ".assetbundle";
		StartCoroutine(AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle(enemyAssetBundleName, OnFinishDownloadEnemy));
	}

	private void OnFinishDownloadEnemy()
	{
		// 敵生成 (群れ雑魚(通常面、バレット))
		string groupName = m_StageId + "Group";
		GameObject enemyGroup = AssetBundleLoader.ExtractAsset<GameObject>(groupName);
		// The group prefab must have at least one child, because only its first child is kept as
		// the enemy object.
		SceneSingleton<StageManager>.Instance.enemyObject = GameObject.Instantiate(enemyGroup).transform.GetChild(0).gameObject;

		// 乱入イベントシーンの取得
		if (Global.Instance.IsNormalDifficulty())
		{
			string eventName = m_StageId + "Event";
			GameObject eventObject = AssetBundleLoader.ExtractAsset<GameObject> (eventName);
			// The event asset is optional and only checked on normal difficulty; without it no
			// event scene is set.
			if (eventObject != null) {
				SceneSingleton<StageManager>.Instance.eventScenePanel.SetEventScene(Instantiate(eventObject));
			}
		}

		string titleName = m_OriginalStageId + "Title";
		// The title is looked up by the base id first and by the versioned id second; if neither
		// exists, the stage has no start notice.
		Sprite titleSprite = AssetBundleLoader.ExtractAsset<Sprite>(titleName);

		// 元のstageIdに当たるものが存在しない場合はstageVerを考慮したものを取得する
		if (titleSprite == null)
		{
			titleName = m_StageId + "Title";
			titleSprite = AssetBundleLoader.ExtractAsset<Sprite> (titleName);
		}

		if (titleSprite == null) {
			SceneSingleton<StageManager>.Instance.hasGameStartNotice = false;
		} else {
			SceneSingleton<StageManager>.Instance.hasGameStartNotice = true;
			// Extracts the sprite again, using the name that just succeeded.
			gameStartTitleEnemyImage.sprite = AssetBundleLoader.ExtractAsset<Sprite> (titleName);
			gameStartTitleEnemyImage.SetNativeSize ();
		}

		// Unloaded only after every enemy, event and title asset has been taken out of the bundle.
		AssetBundleLoader.UnloadLoadedAssetbundle();

		OnDownloadMap();
	}

	//----------------------------------------------------------------------
	// マップ情報の取得
	//----------------------------------------------------------------------
	private void OnDownloadMap()
	{
		// マップの前に雑魚敵をロードする
		string mapAssetBundleName = GameData.Instance.stages[m_StageId].mapName.ToLower() + ".assetbundle";
		// The bundle is named from the stage data's mapName, while the prefab inside is looked up
		// as "Map_" plus the base stage id.
		StartCoroutine(AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle(mapAssetBundleName, OnFinishDownloadMap));
	}

	private void OnFinishDownloadMap()
	{
		// ステージマップのロードはこのタイミングで行う
		string mapName = "Map_" + m_OriginalStageId;
		GameObject stageMap = AssetBundleLoader.ExtractAsset<GameObject>(mapName);
		SceneSingleton<StageManager>.Instance.mapObject = Instantiate(stageMap);
		AssetBundleLoader.UnloadLoadedAssetbundle();

		string bgmName = GameData.Instance.stages[m_StageId].bgmName;
		// StartLoad receives the clip, so player setup waits for the BGM step.
		OnDownloadBgm(bgmName, StartLoad);
	}

	//----------------------------------------------------------------------
	// ステージBGMの取得
	//----------------------------------------------------------------------
	public void OnDownloadBgm(string bgmName, OnBgmDownloadCallbackEvent bgmCallback)
	{
		m_BgmCallback = bgmCallback;
		m_BgmName = bgmName;

		// With no BGM name the callback runs at once with null, and no download starts.
		if (string.IsNullOrEmpty (m_BgmName)) 
		{
			m_BgmCallback (null);
			return;
		}

		string bgmAssetBundleName = m_BgmName.ToLower() + ".assetbundle";
		StartCoroutine(AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle(bgmAssetBundleName, OnFinishDownloadBgm));
	}

	private void OnFinishDownloadBgm()
	{
		AudioClip bgmClip = AssetBundleLoader.ExtractAsset<AudioClip>(m_BgmName);
		AssetBundleLoader.UnloadLoadedAssetbundle();
		// The callback runs after the bundle is unloaded, handing over the extracted clip, which
		// may be null if the bundle lacks that name.
		m_BgmCallback(bgmClip);
	}

	//----------------------------------------------------------------------
	// 自機とその関連リソースのロード
	//----------------------------------------------------------------------
	private void StartLoad(AudioClip bgmClip)
	{
		SceneSingleton<StageManager>.Instance.stageBgmClip = bgmClip;
		StartCoroutine(OnStartLoad());
	}

	private IEnumerator OnStartLoad()
	{
		string playerName = GameData.Instance.stages[m_StageId].playerVehicleName + "PlayerGroup";
		// The player prefab is loaded from Resources as the stage's vehicle name plus
		// "PlayerGroup", not from an asset bundle.
		GameObject playerGroupObject = GameObject.Instantiate(Resources.Load<GameObject>("Player/" + playerName));
		SceneSingleton<StageManager>.Instance.playerObject = playerGroupObject.GetComponentInChildren<Player>().gameObject;

		string trailName = GameData.Instance.stages[m_StageId].playerTrailName;
		if (!string.IsNullOrEmpty(trailName))
		{
			string playerTrailName = "PlayerEffects/" + trailName;
			GameObject trailObject = Resources.Load<GameObject>(playerTrailName) as GameObject;

			PlayerEffectController playerEffectController = playerGroupObject.GetComponentInChildren<PlayerEffectController>();
			// 自機のトレイル
			playerEffectController.Load(trailObject);
		}

		// Updaters are taken by hierarchy order: index 0 is the body, 1 the helmet, and 2 the
		// shadow if present. The prefab therefore needs at least two of them.
		SpriteLateUpdater[] spriteLateUpdaters = playerGroupObject.GetComponentsInChildren<SpriteLateUpdater>();

		// 選択ボディのロード
		SpriteLateUpdater playerBodyLateUpdater = spriteLateUpdaters[0];
		string bodyPath = "Player/Bodies/" + Global.Instance.playerId;
		playerBodyLateUpdater.Load(bodyPath);

		// 選択ヘルメットのロード
		playerHelmetLateUpdater = spriteLateUpdaters[1];
		string helmetPath = "Player/Helmets/" + Global.Instance.helmetIdForResourceLoad;
		playerHelmetLateUpdater.Load(helmetPath);

		// プレイヤー影のロード（プレイヤーPrefabにくっついてる場合のみ）
		if (spriteLateUpdaters.Length >= 3) {
			SpriteLateUpdater playerShadowLateUpdater = spriteLateUpdaters [2];
			string shadowPath = "Player/Shadows/" + Global.Instance.playerId;
			playerShadowLateUpdater.Load (shadowPath);
		}

		// A stage with a previous connected stage gets the door-style elevator; otherwise it gets
		// the normal one.
		bool isExistPrevIntermediateStage = string.IsNullOrEmpty(GameData.Instance.stages[m_StageId].prevConnectedStageId) ? false : true;

		// エレベーターを生成する
		GameObject elevatorObject = GameObject.Instantiate(Resources.Load<GameObject>(isExistPrevIntermediateStage ? "Elevators/ElevatorStageDoor" : "Elevators/ElevatorNormal"));
		ElevatorController elevatorController = elevatorObject.GetComponent<ElevatorController>();
		SceneSingleton<StageManager>.Instance.elevatorController = elevatorController;

		// 武器の生成
		LoadWeapons();
		// The weapon change panel is loaded only after LoadWeapons has replaced the weapon
		// controllers.
		SceneSingleton<StageManager>.Instance.weaponChangePanel.Load();

		// Boss会話テキスト枠を生成
		communicationController.Load();

		if (Global.Instance.isTutorial)
		{
			// tutorialの場合
			GameObject tutorialGradation = GameObject.Instantiate(Resources.Load<GameObject>("Tutorials/TutorialGradation"));
			tutorialGradation.transform.SetParent(uiCanvas.transform, false);
			// As first sibling, the gradation is drawn behind every other child of the UI canvas.
			tutorialGradation.transform.SetAsFirstSibling();
			SceneSingleton<StageManager>.Instance.tutorialGradation = tutorialGradation;

			GameObject tutorialFailPopupObject = GameObject.Instantiate(Resources.Load<GameObject>("Tutorials/TutorialFailPopup"));
			tutorialFailPopupObject.transform.SetParent(uiCanvas.transform, false);
			// Placed directly after the game fail popup in sibling order, so it is drawn above
			// that popup.
			tutorialFailPopupObject.transform.SetSiblingIndex(SceneSingleton<StageManager>.Instance.gameFailPopup.transform.GetSiblingIndex() + 1);
			SceneSingleton<StageManager>.Instance.tutorialFailPopup = tutorialFailPopupObject.GetComponent<TutorialFailPopup>();

			GameObject tutorialMovieObject = GameObject.Instantiate(Resources.Load<GameObject>("Tutorials/TutorialMoviePanel"));
			tutorialMovieObject.transform.SetParent(SceneSingleton<StagePopupManager>.Instance.popupController.transform, false);
			tutorialMovieObject.transform.SetAsFirstSibling();
			SceneSingleton<StagePopupManager>.Instance.tutorialMoviePanel = tutorialMovieObject.GetComponent<TutorialMoviePanel>();

			GameObject hansSelectObject = GameObject.Instantiate(Resources.Load<GameObject>("Tutorials/TutorialHandSelectPopup"));			
			hansSelectObject.transform.SetParent(SceneSingleton<StagePopupManager>.Instance.popupController.transform, false);
			hansSelectObject.transform.SetAsFirstSibling();
			SceneSingleton<StagePopupManager>.Instance.tutorialHansSelectPanel = hansSelectObject.GetComponent<TutorialHandSelectPopup>();
		}

		Bounds mapBounds = SetPlayerBounds();
		SceneSingleton<StageManager>.Instance.mapBounds = mapBounds;
		// The boundary controller must be initialised with the map bounds before its obstacle
		// bounds are read below.
		boundaryController.Init(mapBounds);

		Bounds attackBounds = boundaryController.GetObstacleBounds();

		elevatorController.Init(mapBounds);

		Transform mapTransform = SceneSingleton<StageManager>.Instance.mapObject.transform;

		// トップの行き止まりを境界線にする
		Transform topWallTransform = mapTransform.Find("TopWall");
		// Narrows the obstacle bounds from above by the map's TopWall, if it has one, and from
		// below by the elevator's left wall.
		attackBounds = SetAttackBounds(attackBounds, topWallTransform, elevatorController.elevatorWallLeft.transform);

		// プレイヤーが殺される上下のボーダーを作る
		SceneSingleton<StageManager>.Instance.playerAttackBounds = attackBounds;

		// プレイヤーが登場する地点が存在する場合
		Transform playerEntryTransform = mapTransform.Find("PlayerEntryPosition");
		// Both positions are optional children of the map; when one is missing, StageManager's
		// value is left untouched.
		if (playerEntryTransform != null)
		{
			SceneSingleton<StageManager>.Instance.playerEntryPosition = playerEntryTransform.position;
		}

		// プレイヤーが登場する地点が存在する場合
		Transform playerPlayTransform = mapTransform.Find("PlayerPlayPosition");
		if (playerPlayTransform != null)
		{
			SceneSingleton<StageManager>.Instance.playerPlayPosition = playerPlayTransform.position;
		}

		var elevatorBg = mapTransform.GetComponentInChildren<ElevatorBgController>();
		var shootingBg = mapTransform.GetComponentInChildren<ShootingBgController>();
		// An elevator background takes precedence over a shooting background; a map with neither
		// gets the Normal theme.
		if (elevatorBg != null)
		{
			SceneSingleton<StageManager>.Instance.stageTheme = StageManager.StageTheme.Elevator;
		}
		else if (shootingBg != null)
		{
			SceneSingleton<StageManager>.Instance.stageTheme = StageManager.StageTheme.Shooting;
		}
		else
		{
			SceneSingleton<StageManager>.Instance.stageTheme = StageManager.StageTheme.Normal;
		}

		// StageManager.Init is held back to the end of the frame, after everything above has been
		// created.
		yield return new WaitForEndOfFrame();

		SceneSingleton<StageManager>.Instance.Init();

		if (Global.Instance.isTutorial)
		{
			// Tutorials use TutorialManager's entrance in place of StageManager's.
			StartCoroutine(SceneSingleton<TutorialManager>.Instance.DisplayPlayerEnterance());
		}
		else
		{
			StartCoroutine(SceneSingleton<StageManager>.Instance.DisplayPlayerEnterance());
		}

		// speedHackDetectorスタート
		CodeStage.AntiCheat.Detectors.SpeedHackDetector.StartDetection(Global.Instance.SpeedHackDetected);
	}

	public void LoadWeapons()
	{
		// Existing weapon controllers are destroyed first, so calling this public method again
		// replaces them rather than adding more.
		if (SceneSingleton<WeaponManager>.Instance.primaryWeaponControllerObject != null)
		{
			Destroy(SceneSingleton<WeaponManager>.Instance.primaryWeaponControllerObject);
		}

		if (SceneSingleton<WeaponManager>.Instance.secondaryWeaponControllerObject != null)
		{
			Destroy(SceneSingleton<WeaponManager>.Instance.secondaryWeaponControllerObject);
		}

		string weaponId = string.Empty;

		string specialWeaponId = GameData.Instance.stages[m_StageId].specialPrimaryWeaponId;
		// "Empty" means no weapon in that slot, null or "" means the player's selected weapon, and
		// any other value is a stage-forced weapon. For example, "" gives the selected id X and
		// loads "Weapons/PrimaryWeapons/XController".
		if (specialWeaponId != "Empty")
		{
			weaponId = string.IsNullOrEmpty(specialWeaponId) ? Global.Instance.primaryWeaponId : specialWeaponId;
			GameObject primaryWeaponController = GameObject.Instantiate(Resources.Load<GameObject>("Weapons/PrimaryWeapons/" + weaponId + "Controller"));
			SceneSingleton<WeaponManager>.Instance.primaryWeaponControllerObject = primaryWeaponController;
		}

		specialWeaponId = GameData.Instance.stages[m_StageId].specialSecondaryWeaponId;
		if (specialWeaponId != "Empty")
		{
			weaponId = string.IsNullOrEmpty(specialWeaponId) ? Global.Instance.secondaryWeaponId : specialWeaponId;
			GameObject secondaryWeaponController = GameObject.Instantiate(Resources.Load<GameObject>("Weapons/SecondaryWeapons/" + weaponId + "Controller"));
			SceneSingleton<WeaponManager>.Instance.secondaryWeaponControllerObject = secondaryWeaponController;
		}
	}

	/// <summary>
	/// マップ外から落下させないようにする境界線を設定する
	/// </summary>
	/// <returns>マップ外から落Bounds.</returns>
	private Bounds SetPlayerBounds()
	{
		// Bounds come from the first source found: MapBoundraryMaker bounds, then a SpriteRenderer
		// on the map, then one on its "Boundary" child. If none exists, a default Bounds with zero
		// centre and size is returned.
		MapBoundraryMaker mapBoundaryMaker = SceneSingleton<StageManager>.Instance.mapObject.GetComponent<MapBoundraryMaker>();
		if (mapBoundaryMaker != null) {
			return mapBoundaryMaker.bounds;
		}

		Bounds bounds = new Bounds ();
		SpriteRenderer boundryRenderer = SceneSingleton<StageManager>.Instance.mapObject.GetComponent<SpriteRenderer> ();

		// 一緒に作れない処理などの場合、Boundaryをもう一つ作りそれを境界線にする
		if (boundryRenderer == null) {
			Transform boundTransform = SceneSingleton<StageManager>.Instance.mapObject.transform.Find ("Boundary");
			if (boundTransform != null) {
				boundryRenderer = boundTransform.GetComponent<SpriteRenderer> ();
			}
		}

		if (boundryRenderer != null) {
			bounds = boundryRenderer.bounds;
		}

		return bounds;
	}

	/// <summary>
	/// マップ内の境界線を設定する
	/// </summary>
	/// <returns>The player bounds.</returns>
	private Bounds SetAttackBounds(Bounds attackBounds, Transform topLimitTransform, Transform bottomLitmitTransform)
	{
		// attackBoundをマップ外の限界を越えない範囲で制限する
        // プレイヤーが行き止まりのある地形で、上に行った場合など
		if (topLimitTransform != null)
		{
			BoxCollider2D boxCollider2D = topLimitTransform.GetComponent<BoxCollider2D>();
			// This is the bottom edge of the top wall's collider. Only the size is scaled by the
			// parent's y scale, not the offset. For example, position 10, offset 0, size 2 and
			// parent scale 1.5 give 10 - 1.5 = 8.5.
			float bottomLimitY = topLimitTransform.position.y + boxCollider2D.offset.y - boxCollider2D.size.y * 0.5f * topLimitTransform.parent.localScale.y;

			// Mathf.Min can only lower the top edge, never raise it above the obstacle bounds.
			attackBounds.max = new Vector3(attackBounds.max.x, Mathf.Min(attackBounds.max.y, bottomLimitY), attackBounds.max.z);
		}

		if (bottomLitmitTransform != null)
		{
			BoxCollider2D boxCollider2D = bottomLitmitTransform.GetComponent<BoxCollider2D>();

			// This is the top edge of the elevator wall's collider, computed the same way as above
			// but adding half the scaled height.
			float topLimitY = bottomLitmitTransform.position.y + boxCollider2D.offset.y + boxCollider2D.size.y * 0.5f * bottomLitmitTransform.parent.localScale.y;

			// Mathf.Max only raises the bottom edge, so the attack area never reaches into the
			// elevator wall.
			attackBounds.min = new Vector3(attackBounds.min.x, Mathf.Max(attackBounds.min.y, topLimitY), attackBounds.min.z);
		}

		return attackBounds;
	}
}
