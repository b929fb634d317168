/*
 * Gathers the game's fixed values into one class that has no methods and no instance state: tuning
 * numbers, control defaults, scene and asset bundle names, Resources paths, tag and layer names,
 * stored-data keys, identifiers for missions, achievements, helmets and dialogue, rich-text tags,
 * and Animator hashes. Other code reads the members directly. Most entries are const, so each
 * value is compiled into every place that reads it. The Vector2 defaults and the hashes are static
 * readonly because they need a constructor or a method call, and static field initializers fill
 * them once before first use. No member refers to another, so no call order is needed.
 */
using UnityEngine;

/// <summary>
/// 하드코딩에 필요한 정적 상수를 정의한 클래스.
/// </summary>
public class MetaData {
	#region static value
	// 1 max : 1 daily box
	public const int k_MaxDailyBox = 1;

	// 기기 레이아웃에서 여유 공간 확보 최소값 : 4
	public const int k_MinDeviceExtraSpace = 4;
	// 통신장비 착용시 30% 데미지를 주는 방향
	public const string k_CommunicationHelmetDirection = "Idle_DownLeft";
	// 포물선 다리 넓이 조정 값(GamePlay Player rateRegionToDistance * value)
	public const float k_PlayerMoveDistanceRate = 4f;

	// Helmet Id
	public const string k_InitHelmetId = "Basic";
	/// <summary>
	/// Helmet ids are matched as exact strings, and == on C# strings is ordinal and case-sensitive,
	/// so each value must equal the id in loaded data character for character, including case.
	/// </summary>
	public const string k_UltimateHelmetId = "PaperBag";
	public const string k_RookiePackHelmetId = "Rookie";
	public const string k_CobraPackHelmetId = "WhiteTiger";

	/// <summary>
	/// Holds the same text as k_ItemType_Schematic but is a separate constant, so changing one
	/// leaves the other unchanged.
	/// </summary>
	public const string k_SchematicItemPrefabName = "Schematic";
	#endregion

	#region static readOnly values
	// 플레이어 디펜더의 움직임 중지시 Zero로 한번만 설정 할 수 있도록 미리 설정. 페이즈마다 재설정을 원할 시 readOnly를 제거.
	public static readonly Vector2 k_JoystickWeaponButtonDefaultPosition		= new Vector2(185f, 223);
	/// <summary>
	/// Vector2 is a struct built by a constructor, which C# does not allow as const, so these are
	/// static readonly. The field cannot be reassigned after type initialization, and assigning a
	/// component such as k_JoystickButtonDefaultPosition.x is a compile error.
	/// </summary>
	public static readonly Vector2 k_JoystickButtonDefaultPosition				= new Vector2(-108f, 188f);
	/// <summary>
	/// Both components are 0, copied from Vector2.zero when the type initializes.
	/// </summary>
	public static readonly Vector2 k_DefaultGravity								= Vector2.zero;
	#endregion

	#region static constant value
	public const int k_DamageToPlayer		= 1000;

	/// <summary>
	/// Unity PlayerPrefs stores only int, float and string values, so any of these bool defaults
	/// saved there has to be converted, for example to 0 or 1, by the code that writes it.
	/// </summary>
	public const bool k_JoystickFixedPositionDefaultValue		= false;
	public const bool k_DPadHideDefaultValue					= false;
	public const bool k_JoystickLeftControlDefaultValue			= true;

	/// <summary>
	/// Integer default that sits beside the key string k_PlayerPrefs_Sensitivity. The two are
	/// separate constants, so renaming the key does not affect the default.
	/// </summary>
	public const int k_SensitivityDefaultValue					= 2;

	/// <summary>
	/// A stored key is found by its string, not by this constant's name, so changing the value
	/// leaves anything saved under the old string unreachable on existing installs.
	/// </summary>
	public const string k_PlayerPrefs_Sensitivity				= "JoystickSensitivity";

	// 레이어가 같을 경우 소팅을 위해 인터벌.
	public const int k_ObjectSortingOrderInterval				= -100;

	// 적 무적 해제 시간.
	public const float k_EnemySolidChangeTime					= 8f;

	// 적 Advent 대사 Clear시간.
	public const float k_EnemyClearDialogueTime					= 4f;

	// 가로 : 세로 비율이 이 값보다 크면 레터 박스 적용
	public const float k_MaxHeightAspectRatio					= 9f / 16f;	// 0.5625 : 1

	// 디바이스의 사이즈 비율이 이 값보다 작으면 Ui조정.
	public const float k_MaxScreenAspectRatio					= 3f / 4f;	// 0.75 : 1

	/// <summary>
	/// The escape sequence gives a one-character string holding a line feed, not a backslash
	/// followed by n.
	/// </summary>
	public const string k_LineSymbol							= "\n";
	/// <summary>
	/// Ends with an underscore so a name can be appended directly; with k_CharacterName_Leo the
	/// result is Dialogue_CharacterName_Leo.
	/// </summary>
	public const string k_ProfileTextPrefix						= "Dialogue_CharacterName_";

	// 보너스 스테이지 아이디.
	public const string k_BonusStage_WitchIdolInfinityId		= "WitchIdolInfinity";
	/// <summary>
	/// WitchIdolInfinity begins with WitchIdol, so a StartsWith or Contains test against this
	/// shorter id also matches the infinity id. Only an equality test tells the two apart.
	/// </summary>
	public const string k_BonusStage_WitchIdolId				= "WitchIdol";

	// 보너스 스테이지 UI.
	public const string k_BonusStageUI_CartridgePrefix			= "Cartridge_";
	/// <summary>
	/// Cartridge_ is not a prefix of CartridgeLarge_, because an underscore follows Cartridge only
	/// in the normal prefix. So StartsWith on the normal prefix does not pick up large names.
	/// </summary>
	public const string k_BonusStageUI_CartridgeLargePrefix		= "CartridgeLarge_";
	/// <summary>
	/// Like the cartridge prefixes, this ends in an underscore; appending an id such as WitchIdol
	/// yields Thumbnail_WitchIdol.
	/// </summary>
	public const string k_BonusStageUI_ThumbnailPrefix			= "Thumbnail_";

	/// <summary>
	/// Each pack popup has its own key string, so a value stored for one pack is kept apart from
	/// the others.
	/// </summary>
	public const string k_DoNotShowTodayPopup_UltimatePack		= "UltimatePackPopup";
	public const string k_DoNotShowTodayPopup_RookiePack		= "RookiePackPopup";
	public const string k_DoNotShowTodayPopup_CobraPack			= "CobraPackPopup";

	/// <summary>
	/// A negative sentinel, which cannot equal any zero-based index or count.
	/// </summary>
	public const int k_NoHaveHitId								= -1;
	#endregion

	#region static constant value
	/// <summary>
	/// Two-letter uppercase codes in the ISO 3166-1 alpha-2 form. String equality is
	/// case-sensitive, so a lowercase code such as kr would not match.
	/// </summary>
	public const string k_CountryCode_Korea							= "KR";
	public const string k_CountryCode_Japan							= "JP";
	public const string k_CountryCode_German						= "DE";
	public const string k_CountryCode_Taiwan						= "TW";
	public const string k_CountryCode_UnitedStates					= "US";
	#endregion

	#region static constant value
	// ShootingMap
	public const float k_ShootingMapDefaultDialogueSpeed		= 2f;
	/// <summary>
	/// Speeds share one float scale: dialogue 2, play 5, damaged 10 and player death 0. Damaged is
	/// twice the play speed, and death is a full stop.
	/// </summary>
	public const float k_ShootingMapDefaultPlaySpeed			= 5f;
	public const float k_ShootingMapDefaultDamagedSpeed			= 10f;
	public const float k_ShootingMapPlayerDieSpeed				= 0f;
	/// <summary>
	/// If used as the largest change per step toward a target speed, moving from the play speed 5
	/// to the damaged speed 10 takes 5 / 0.02 = 250 steps.
	/// </summary>
	public const float k_ShootingMapSpeedMaxDelta				= 0.02f;
	/// <summary>
	/// Top and bottom sit on opposite sides of zero and span 8 - (-7.6) = 15.6 units.
	/// </summary>
	public const float k_ShootingMapAppearTop					= 8f;
	public const float k_ShootingMapDisappearBottom				= -7.6f;

	// Sperate Ui
	public const int k_SachikeCouponMaxCount = 7;

	// Prologue Cut Scene Id
	public const string k_PrologueCutSceneId = "CutScene0";
	#endregion

	#region static constant value
	// AssetBundle
	public const string k_FileName_Manifest										= "Manifest";
	public const string k_AssetBundlesPath										= "AssetBundles";
	/// <summary>
	/// The extension carries its own leading dot, so gamedata + .assetbundle gives
	/// gamedata.assetbundle with no separator added. Joining a file name to the AssetBundles folder
	/// still needs a path separator.
	/// </summary>
	public const string k_AssetBundleFileExtension								= ".assetbundle";
	public const string k_GameDataAssetBundleFileName							= "gamedata";

	/// <summary>
	/// Same text as k_SceneName_Title, yet a separate constant.
	/// </summary>
	public const string k_TitleNameEndPix										= "Title";

	#region 추가로 만들 시 수정
	/// <summary>
	/// Both bundle file names in this class are lowercase, in line with Unity storing asset bundle
	/// names in lowercase.
	/// </summary>
	public const string k_StaffrollBgmAssetBundleFileName						= "bgm_staffroll";
	#endregion

	#region 추가로 만들 시 수정
	/// <summary>
	/// Same text as k_WeaponControllerSuffix; editing one does not change the other.
	/// </summary>
	public const string k_BonusStageControllerNameEndPix						= "Controller";

	#endregion

	// GameDataAssetName
	public const string k_GameDataAssetName_Text								= "Text";
	/// <summary>
	/// Several of these names have the same text as keys in the PlayerPrefs group, such as Stages,
	/// Helmets and Achievements. The two sets are separate constants, so editing an asset name
	/// leaves the matching key untouched.
	/// </summary>
	public const string k_GameDataAssetName_Stages								= "Stages";
	public const string k_GameDataAssetName_GameModes							= "GameModes";
	public const string k_GameDataAssetName_BonusStages							= "BonusStages";
	public const string k_GameDataAssetName_Chapters							= "Chapters";
	public const string k_GameDataAssetName_Difficulties						= "Difficulties";
	public const string k_GameDataAssetName_Dialogues							= "Dialogues";
	public const string k_GameDataAssetName_MenuDialogues						= "MenuDialogues";
	public const string k_GameDataAssetName_ShopDialogues						= "ShopDialogues";
	public const string k_GameDataAssetName_MandatoryRadioDialogues				= "MandatoryRadioDialogues";	
	public const string k_GameDataAssetName_RadioDialogues						= "RadioDialogues";
	public const string k_GameDataAssetName_StageFailMessages					= "StageFailMessages";
	public const string k_GameDataAssetName_Helmets								= "Helmets";
	public const string k_GameDataAssetName_Weapons								= "Weapons";
	public const string k_GameDataAssetName_ShopWeapons							= "ShopWeapons";
	public const string k_GameDataAssetName_WeaponUpgrade						= "WeaponUpgrade";	
	public const string k_GameDataAssetName_Missions							= "Missions";
	public const string k_GameDataAssetName_Achievements						= "Achievements";
	public const string k_GameDataAssetName_Items								= "Items";
	public const string k_GameDataAssetName_ItemDrops							= "ItemDrops";
	public const string k_GameDataAssetName_Levels								= "Levels";
	public const string k_GameDataAssetName_Etc									= "Etc";
	#endregion

	#region static constant value
	// SceneName
	public const string k_SceneName_Logo										= "Logo";
	/// <summary>
	/// Scene names are compared exactly, and Unity loads a scene by name only when that scene is
	/// included in the build settings. Title here also equals k_TitleNameEndPix.
	/// </summary>
	public const string k_SceneName_Title										= "Title";
	public const string k_SceneName_StaffRoll									= "StaffRoll";
	public const string k_SceneName_GamePlay									= "GamePlay";
	public const string k_SceneName_MainMenu									= "MainMenu";
	public const string k_SceneName_GameResult									= "GameResult";
	public const string k_SceneName_LoadingScene								= "LoadingScene";

	/// <summary>
	/// BonusStage differs from the game data asset name BonusStages by the final s, so the two
	/// cannot be swapped.
	/// </summary>
	public const string k_SceneName_BonusStage									= "BonusStage";
	public const string k_SceneName_CutScene									= "CutScene";
	#endregion

	#region static constant value
	// PlayerName - Sole, JetSki etc.. for choose player asset by Weapon's TypeName
	public const string k_PlayerName_Normal										= "";
	/// <summary>
	/// Appending k_PlayerName_Suffix gives, for example, JetSki + PlayerGroup = JetSkiPlayerGroup,
	/// with no separator between the two parts.
	/// </summary>
	public const string k_PlayerName_JetSki										= "JetSki";
	public const string k_PlayerName_Snowmobile									= "Snowmobile";
	public const string k_PlayerName_Spacecraft									= "Spacecraft";
	public const string k_PlayerName_Suffix										= "PlayerGroup";
	#endregion

	#region static constant value
	// resource path
	public const string k_Resources_Pretext										= "Pretext";
	/// <summary>
	/// Resources paths are relative to a Resources folder, use forward slashes between folders and
	/// are written without a file extension.
	/// </summary>
	public const string k_Resources_BuildInfo									= "BuildVersion";
	public const string k_Resources_SoundManager								= "Singletons/SoundManager";
	public const string k_Resources_ApplicationManager							= "Singletons/ApplicationManager";
	public const string k_Resources_NativeManager								= "Singletons/NativeManager";
	public const string k_Resources_SocialManager								= "Singletons/SocialManager";
	public const string k_Resources_GlobalUi									= "Singletons/GlobalUi";
	/// <summary>
	/// Entries ending in a slash are folder prefixes, and appending a name gives a full path. For
	/// example, Player/Helmets/ + Basic from k_InitHelmetId = Player/Helmets/Basic.
	/// </summary>
	public const string k_Resources_Player										= "Player/";
	public const string k_Resources_PlayerHelmets								= "Player/Helmets/";
	public const string k_Resources_PlayerEffects								= "PlayerEffects/";
	public const string k_Resources_PlayerBodies								= "Player/Bodies/";
	public const string k_Resources_PlayerShadow								= "Player/Shadows/";
	public const string k_Resources_ItemPrefabs									= "Items/Prefabs/";
	/// <summary>
	/// Entries without a trailing slash name one asset; appending a name directly would join it
	/// without a separator.
	/// </summary>
	public const string k_Resources_ItemIcons									= "Items/ItemIcons";
	public const string k_Resources_PrimaryWeapons								= "Weapons/PrimaryWeapons/";
	public const string k_Resources_SecondaryWeapons							= "Weapons/SecondaryWeapons/";
	public const string k_Resources_ShopWeaponManual							= "Weapons/ShopWeaponManuals/";
	public const string k_Resources_HelmetIcons									= "Ui/HelmetIcons";
	public const string k_Resources_WeaponIcons									= "Ui/WeaponIcons";
	public const string k_Resources_CutsceneThumbnail							= "Ui/CutsceneThumbnail";
	public const string k_Resources_BonusStageThumbnail							= "Ui/BonusStageThumbnail";
	public const string k_Resources_StageTitleBars								= "Ui/StageTitleBars";
	public const string k_Resources_BonusStageTitle								= "Ui/BonusStageTitles/";
	public const string k_Resources_Profiles									= "Ui/Profiles";
	/// <summary>
	/// The two elevator paths share the Elevators folder and differ only in the last segment.
	/// </summary>
	public const string k_Resources_ElevatorNormal								= "Elevators/ElevatorNormal";
	public const string k_Resources_ElevatorStageDoor							= "Elevators/ElevatorStageDoor";
	public const string k_Resources_Voice										= "Sounds/Voices/";
	/// <summary>
	/// Tutorial assets all sit under Tutorials/, and each path names one asset.
	/// </summary>
	public const string k_Resources_TutorialGradation							= "Tutorials/TutorialGradation";
	public const string k_Resources_TutorialFailPopup							= "Tutorials/TutorialFailPopup";
	public const string k_Resources_TutorialSecondaryWaeponDesc					= "Tutorials/TutorialSecondayWeaponDesc";
	public const string k_Resources_TutorialMovie								= "Tutorials/TutorialMoviePanel";
	public const string k_Resources_TutorialHandSelect							= "Tutorials/TutorialHandSelectPopup";
	#endregion

	#region static constant value
	// TagName
	public const string k_TagName_Player					= "Player";
	/// <summary>
	/// Tag strings must match tags defined in the project's tag settings, with the same case.
	/// </summary>
	public const string k_TagName_Item						= "Item";
	public const string k_TagName_Obstacle					= "Obstacle";
	public const string k_TagName_Bomb						= "Bomb";
	public const string k_TagName_ProjectileBoundary		= "ProjectileBoundary";
	public const string k_TagName_NoChangeColorSprite		= "NoChangeColorSprite";
	#endregion

	#region static constant value
	// Layer
	public const string k_LayerName_Shadow					= "Shadow";
	/// <summary>
	/// Whether these serve as physics layer or sorting layer names, each string has to match a name
	/// defined in the project settings. LayerMask.NameToLayer returns -1 for a name that is not
	/// defined. Object also equals k_DialogueType_Object as text.
	/// </summary>
	public const string k_LayerName_BelowObject				= "BelowObject";
	public const string k_LayerName_Object					= "Object";
	public const string k_LayerName_AboveExplosion			= "AboveExplosion";
	public const string k_LayerName_EnemyProjectile			= "EnemyProjectile";
	public const string k_LayerName_Background				= "Background";
	#endregion

	#region static constant value
	// StageId
	public const string k_StageId_Prologue				= "Waltz";
	/// <summary>
	/// The values are stage ids, which differ from the milestone each constant's name describes.
	/// Search by the string value to find the stage in data.
	/// </summary>
	public const string k_StageId_FirstStage			= "ElectricSoldiers";
	public const string k_StageId_FirstDailyBox			= "RifleSoldiers";
	public const string k_StageId_FirstObtainItem		= "Otto";
	public const string k_StageId_FirstObtainSchematic	= "Buffy";
	public const string k_StageId_FirstBuySchematic		= "Ulrich";
	public const string k_StageId_Pascal2				= "Pascal2";
	/// <summary>
	/// Pascal2 and Hans2 carry a numeric suffix and Sachika_V2 an underscore suffix, so each is its
	/// own id and does not match Pascal, Hans or Sachika.
	/// </summary>
	public const string k_StageId_Hans2					= "Hans2";
	public const string k_StageId_Sachika_V2			= "Sachika_V2";
	/// <summary>
	/// An int in the stage id group: it is an index, not an id string.
	/// </summary>
	public const int	k_SachikaStageDifficultyIndex	= 1;
	#endregion

	#region static constant value
	// trail
	public const string k_Trail_SnowTrail = "SnowTrail";
	/// <summary>
	/// Trail names are plain strings with no path, and the three values are distinct.
	/// </summary>
	public const string k_Trail_SmokeTrail = "SmokeTrail";
	public const string k_Trail_SplashTrail = "SplashTrail";
	#endregion

	#region static constant value
	// Weapon Type
	public const string k_WeaponType_Primary				= "Primary";
	/// <summary>
	/// Suffixes join without a separator, so an id such as JetSkiGun with k_WeaponControllerSuffix
	/// becomes JetSkiGunController. Controller is also the value of
	/// k_BonusStageControllerNameEndPix.
	/// </summary>
	public const string k_WeaponType_Secondary				= "Secondary";
	public const string k_WeaponControllerSuffix			= "Controller";
	public const string k_WeaponManualSuffix				= "Manual";
	#endregion

	#region static constant value
	//special Weapon
	public const string k_SpecialWeapon_Empty												= "Empty";	
	public const string k_SpecialPrimaryWeaponId_JetSkiGun                      			= "JetSkiGun";  
	public const string k_SpecialSecondaryWeaponId_JetSkiMultiLauncher          			= "JetSkiMultiLauncher"; 
	/// <summary>
	/// Some string values are longer than the constant names, for example
	/// AutoGrenadeLauncherInfinity and BazookaInfinity, so data must use these full values.
	/// </summary>
	public const string k_SpecialSecondaryWeaponId_AutoGLauncher                			= "AutoGrenadeLauncherInfinity";
	public const string k_SpecialSecondaryWeaponId_Bazooka                      			= "BazookaInfinity";
	public const string k_SpecialSecondaryWeaponId_SpacecraftSpecialAttack      			= "SpacecraftSpecialAttack";
	#endregion
	
	#region static constant value
	// Text color rich text
	public const string k_TextColor_White						= "<color=#FFFFFF>";
	/// <summary>
	/// Unity rich-text opening tags. Each color or size opened with one of these needs the matching
	/// closing constant after the text.
	/// </summary>
	public const string k_TextColor_MissionComplete				= "<color=#aaaaaa>";
	public const string k_TextColor_Insufficient				= "<color=#FF0072>";
	public const string k_TextColor_SufficientLevel				= "<color=#10FFFF>";
	public const string k_TextColor_NewMark						= "<color=#FF0099>";
	public const string k_TextColor_EndFix						= "</color>";
	// Text size rich text
	public const string k_TextSize_40							= "<size=40>";
	public const string k_TextSize_22							= "<size=22>";
	/// <summary>
	/// k_TextColorSize_EndFix closes color first and then size. It therefore fits text opened size
	/// first, then color, as in k_TextSize_40 + k_TextColor_White + text + k_TextColorSize_EndFix;
	/// opening color first would leave the tags crossed.
	/// </summary>
	public const string k_TextSize_EndFix						= "</size>";
	// Text color size rich text
	public const string k_TextColorSize_EndFix					= "</color></size>";
	#endregion
	
	#region static constant value
	// PlayerPref key
	public const string k_PlayerPrefs_Resources						= "Resources";
	/// <summary>
	/// Each key is found by its exact string, so changing a value leaves data saved under the old
	/// string unreachable. Several values equal game data asset names, but the constants are
	/// separate.
	/// </summary>
	public const string k_PlayerPrefs_Difficulties					= "Difficulties";
	public const string k_PlayerPrefs_Helmets						= "Helmets";
	public const string k_PlayerPrefs_Items							= "Items";
	public const string k_PlayerPrefs_Weapons						= "Weapons";
	public const string k_PlayerPrefs_Stages						= "Stages";
	public const string k_PlayerPrefs_BonusStages					= "BonusStages";
	public const string k_PlayerPrefs_Chapters						= "Chapters";
	public const string k_PlayerPrefs_Options						= "Options";
	public const string k_PlayerPrefs_Logs							= "Logs";
	public const string k_PlayerPrefs_Achievements					= "Achievements";
	public const string k_PlayerPrefs_MenuDialogues					= "MenuDialogues";
	public const string k_PlayerPrefs_ShopSchematics				= "ShopSchematics";
	public const string k_PlayerPrefs_MandatoryRadioDialogues		= "MandatoryRadioDialogues";
	
	public const string k_PlayerPrefs_ReceiptTransactionList		= "ReceiptTransactionList";
	
	/// <summary>
	/// PlayerPrefs has no Vector2 type, only int, float and string, so a saved position needs
	/// separate X and Y keys like these two pairs.
	/// </summary>
	public const string k_PlayerPrefs_JoystickWeaponButtonX			= "JoystickWeaponButtonX";
	public const string k_PlayerPrefs_JoystickWeaponButtonY			= "JoystickWeaponButtonY";
	public const string k_PlayerPrefs_JoystickButtonX				= "JoystickButtonX";
	public const string k_PlayerPrefs_JoystickButtonY				= "JoystickButtonY";	
	public const string k_PlayerPrefs_IsLeftControl					= "IsLeftControl";

	/// <summary>
	/// Every NewMark key is the NewMark_ prefix followed by a category, so each category keeps its
	/// own stored entry.
	/// </summary>
	public const string k_PlayerPrefs_Newmark_Item					= "NewMark_Item";
	public const string k_PlayerPrefs_Newmark_Catridge				= "NewMark_Catridge";
	public const string k_PlayerPrefs_Newmark_PrimaryWeapon			= "NewMark_PrimaryWeapon";
	public const string k_PlayerPrefs_Newmark_SecondaryWeapon		= "NewMark_SecondaryWeapon";
	public const string k_PlayerPrefs_Newmark_PrimaryWeaponUpgrade	= "NewMark_PrimaryWeaponUpgrade";
	public const string k_PlayerPrefs_Newmark_SecondaryWeaponUpgrade = "NewMark_SecondaryWeaponUpgrade";
	public const string k_PlayerPrefs_Newmark_Helmet				= "NewMark_Helmet";
	public const string k_PlayerPrefs_Newmark_CutScene				= "NewMark_CutScene";
	public const string k_PlayerPrefs_Newmark_ClearTime				= "NewMark_ClearTime";
	public const string k_PlayerPrefs_Newmark_AchievementComplete	= "NewMark_AchievementComplete";
	public const string k_PlayerPrefs_Newmark_AchievementOpen		= "NewMark_AchievementOpen";
	public const string k_PlayerPrefs_Newmark_ShopWeapon			= "NewMark_ShopWeapon";
	public const string k_PlayerPrefs_Newmark_ShopWeaponLevel		= "NewMark_ShopWeaponLevel";

	public const string k_PlayerPrefs_Newmark_DailyBox				= "NewMark_DailyBox";
	public const string k_PlayerPrefs_Newmark_SachikaCoupon			= "NewMark_SachikaCoupon";
	#endregion

	#region static constant value
	// ItemCategory
	public const string k_ItemType_Material							= "Material";
	/// <summary>
	/// Schematic and Cartridge also appear as values of other constants, such as
	/// k_SchematicItemPrefabName and k_AchievementCompleteType_Cartridge, which stay separate.
	/// </summary>
	public const string k_ItemType_Schematic						= "Schematic";
	public const string k_ItemType_Cartridge						= "Cartridge";

	// ItemGrade
	public const int k_ItemGrade_Normal								= 0;
	/// <summary>
	/// Grades are plain ints, so Normal 0 orders below Rare 1 in numeric comparisons.
	/// </summary>
	public const int k_ItemGrade_Rare								= 1;
	#endregion

	#region static constant value
	// MissionType
	public const string k_MissionType_ClearStage									= "ClearStage";

	/// <summary>
	/// Mission types are matched as exact strings. ClearStage has the same text as
	/// k_MenuDialogueType_ClearStage, and GetSchematic below has the same text as
	/// k_AchievementOpenType_GetSchematic; each pair is two separate constants.
	/// </summary>
	public const string k_MissionType_TimeLimit										= "TimeLimit";
	public const string k_MissionType_PrevStageTimeLimit							= "PrevStageTimeLimit";
	public const string k_MissionType_TimeMore										= "TimeMore";

	public const string k_MissionType_FinishPrimaryWeapon							= "FinishPrimaryWeapon";
	public const string k_MissionType_FinishSecondaryWeapon							= "FinishSecondaryWeapon";

	public const string k_MissionType_PrimaryWeaponCombo							= "PrimaryWeaponCombo";
	public const string k_MissionType_SecondaryWeaponCombo							= "SecondaryWeaponCombo";
	/// <summary>
	/// Combo is a substring of PrimaryWeaponCombo and SecondaryWeaponCombo, so a Contains or
	/// EndsWith test would match all three and only equality separates them. It also equals
	/// k_AchievementCompleteType_Combo.
	/// </summary>
	public const string k_MissionType_Combo											= "Combo";
	public const string k_MissionType_PrimaryWeaponEvadeLimit						= "PrimaryWeaponEvadeLimit";
	public const string k_MissionType_SecondaryWeaponEvadeLimit						= "SecondaryWeaponEvadeLimit";

	public const string k_MissionType_PullBackLimit									= "PullBackLimit";
	public const string k_MissionType_PullBackMore									= "PullBackMore";
	public const string k_MissionType_MoveLimit										= "MoveLimit";
	public const string k_MissionType_MoveMore										= "MoveMore";
	public const string k_MissionType_PrimaryWeaponMoreMore							= "PrimaryWeaponMoreMore";

	public const string k_MissionType_PrimaryWeaponUseLimit							= "PrimaryWeaponUseLimit";
	public const string k_MissionType_SecondaryWeaponUseLimit						= "SecondaryWeaponUseLimit";
	public const string k_MissionType_SecondaryWeaponUseMore						= "SecondaryWeaponUseMore";

	public const string k_MissionType_DamageToBossSpecialWeapon						= "DamageToBossSpecialWeapon";
	public const string k_MissionType_DamageToBossWeaponType						= "DamageToBossWeaponType";

	public const string k_MissionType_KillAssistantEnemyMore						= "KillAssistantEnemyMore";

	public const string k_MissionType_GetItemMore									= "GetItemMore";
	public const string k_MissionType_GetSchematic									= "GetSchematic";
	public const string k_MissionType_GetSpecialItem								= "GetSpecialItem";

	public const string k_MissionType_ReviveLimit									= "ReviveLimit";
	public const string k_MissionType_UseSpecialHelmet								= "UseSpecialHelmet";
	public const string k_MissionType_PoisonLimit									= "PoisonLimit";
	public const string k_MissionType_SpiderWebLimit								= "SpiderWebLimit";
	public const string k_MissionType_KillDashJetSkiSoldier							= "KillDashJetSkiSoldier";
	public const string k_MissionType_StopShootingPascalLaser						= "StopShootingPascalLaser";	
	#endregion

	#region static constant value
	// Mission Reward type
	public const string k_RewardType_Gold											= "Gold";
	/// <summary>
	/// Reward types are exact strings and have no numeric value attached here.
	/// </summary>
	public const string k_RewardType_PlatinumCoin									= "PlatinumCoin";
	#endregion

	#region static constant value
	// Achievement Open Type
	public const string k_AchievementOpenType_Opened								= "Opened";
	public const string k_AchievementOpenType_PrevCompleted							= "PrevCompleted";
	public const string k_AchievementOpenType_PrevConfirmed							= "PrevConfirmed";
	/// <summary>
	/// Same text as k_MissionType_GetSchematic.
	/// </summary>
	public const string k_AchievementOpenType_GetSchematic							= "GetSchematic";

	// Achievement Complete Type
	public const string k_AchievementCompleteType_UsePrimary						= "UsePrimary";
	/// <summary>
	/// Completion types are exact strings. Combo and Cartridge in this list also match constants in
	/// the mission and item groups.
	/// </summary>
	public const string k_AchievementCompleteType_Walk								= "Walk";
	public const string k_AchievementCompleteType_Retry								= "Retry";
	public const string k_AchievementCompleteType_UseAllSecondary					= "UseAllSecondary";
	public const string k_AchievementCompleteType_HaveWeapon						= "HaveWeapon";
	public const string k_AchievementCompleteType_HaveHelmet						= "HaveHelmet";
	public const string k_AchievementCompleteType_UseFuel							= "UseFuel";
	public const string k_AchievementCompleteType_SellItem							= "SellItem";
	public const string k_AchievementCompleteType_AcadeGame							= "AcadeGame";
	public const string k_AchievementCompleteType_Cartridge							= "Cartridge";
	public const string k_AchievementCompleteType_ClearChapter						= "ClearChapter";
	public const string k_AchievementCompleteType_GainGold							= "GainGold";
	public const string k_AchievementCompleteType_UseGold							= "UseGold";
	public const string k_AchievementCompleteType_KillBoss							= "KillBoss";
	public const string k_AchievementCompleteType_Combo								= "Combo";
	public const string k_AchievementCompleteType_Revive							= "Revive";
	public const string k_AchievementCompleteType_BuyWeapon							= "BuyWeapon";
	public const string k_AchievementCompleteType_BulletTime						= "BulletTime";
	public const string k_AchievementCompleteType_Achievement						= "Achievement";
	public const string k_AchievementCompleteType_UpgradeWeapon						= "UpgradeWeapon";	
	public const string k_AchievementCompleteType_MaxUpgradeWeapon					= "MaxUpgradeWeapon";	
	public const string k_AchievementCompleteType_UseWeapon							= "UseWeapon";
	public const string k_AchievementCompleteType_Suicide							= "Suicide";
	public const string k_AchievementCompleteType_Pullback							= "Pullback";
	public const string k_AchievementCompleteType_Radio								= "Radio";
	public const string k_AchievementCompleteType_Die								= "Die";
	public const string k_AchievementCompleteType_ChangeWeapon						= "ChangeWeapon";
	public const string k_AchievementCompleteType_ChangeHelmet						= "ChangeHelmet";
	public const string k_AchievementCompleteType_DieQuickly						= "DieQuickly";
	public const string k_AchievementCompleteType_AttackQuickly						= "AttackQuickly";
	public const string k_AchievementCompleteType_StayLongTime						= "StayLongTime";
	public const string k_AchievementCompleteType_VisitShop							= "VisitShop";
	public const string k_AchievementCompleteType_RetryReviveInStage				= "RetryReviveInStage";
	public const string k_AchievementCompleteType_DieInStage						= "DieInStage";
	public const string k_AchievementCompleteType_IgnoreItem						= "IgnoreItem";
	public const string k_AchievementCompleteType_IgnoreRare						= "IgnoreRare";
	public const string k_AchievementCompleteType_LastSachikaCoupon					= "LastSachikaCoupon";
	public const string k_AchievementCompleteType_Share								= "Share";
	public const string k_AchievementCompleteType_Level								= "Level";
	public const string k_AchievementCompleteType_BuytSchematic						= "BuytSchematic";
	#endregion

	#region static constant value
	// Helmet effect type
	public const string k_HelmetEffectType_GoldRateUp								= "GoldRateUp";
	public const string k_HelmetEffectType_ExpRateUp								= "ExpRateUp";
	public const string k_HelmetEffectType_ItemRateUp								= "ItemRateUp";

	public const string k_HelmetEffectType_RefillSecondaryWeapon					= "RefillSecondaryWeapon";

	public const string k_HelmetEffectType_PrimaryWeaponDamageUp					= "PrimaryWeaponDamageUp";
	public const string k_HelmetEffectType_SecondaryWeaponDamageUp					= "SecondaryWeaponDamageUp";

	public const string k_HelmetEffectType_BulletTimeRate							= "BulletTimeRate";
	public const string k_HelmetEffectType_MoveSpeedRate							= "MoveSpeedRate";
	public const string k_HelmetEffectType_Screen_Grayscale							= "Screen_Grayscale";

	public const string k_HelmetEffectType_RetryFuelCostDecrease					= "RetryFuelCostDecrease";
	public const string k_HelmetEffectType_RetryFuelFreeRate						= "RetryFuelFreeRate";

	public const string k_HelmetEffectType_ReviveRate								= "ReviveRate";
	public const string k_HelmetEffectType_EvadeRate								= "EvadeRate";
	public const string k_HelmetEffectType_ItemMagnetScale							= "ItemMagnetScale";

	public const string k_HelmetEffectType_PrimaryWeaponInstallSpeedUp				= "PrimaryWeaponInstallSpeedUp";
	public const string k_HelmetEffectType_SecondaryWeaponInstallSpeedUp			= "SecondaryWeaponInstallSpeedUp";
	
	/// <summary>
	/// The five special-weapon damage effects differ only in their 10p to 50p ending, so each needs
	/// an exact match. A prefix test on SpecialWeaponDamageUp would match all five.
	/// </summary>
	public const string k_HelmetEffectType_SpecialWeaponDamageUp10p					= "SpecialWeaponDamageUp10p";
	public const string k_HelmetEffectType_SpecialWeaponDamageUp20p					= "SpecialWeaponDamageUp20p";
	public const string k_HelmetEffectType_SpecialWeaponDamageUp30p					= "SpecialWeaponDamageUp30p";
	public const string k_HelmetEffectType_SpecialWeaponDamageUp40p					= "SpecialWeaponDamageUp40p";
	public const string k_HelmetEffectType_SpecialWeaponDamageUp50p					= "SpecialWeaponDamageUp50p";
	#endregion

	#region static constant value
	//  CharacterName
	public const string k_CharacterName_Player = "Player";
	/// <summary>
	/// Player equals k_TagName_Player as text, but the constants are separate. Appending a name to
	/// k_ProfileTextPrefix gives strings such as Dialogue_CharacterName_Yui.
	/// </summary>
	public const string k_CharacterName_Enemy = "Enemy";
	public const string k_CharacterName_Hero = "Hero";
	public const string k_CharacterName_Leo = "Leo";
	public const string k_CharacterName_RetiredLeo = "RetiredLeo";
	public const string k_CharacterName_Yui = "Yui";
	public const string k_CharacterName_Cobra = "Cobra";
	public const string k_CharacterName_Diego = "Diego";
	public const string k_CharacterName_Ulrich = "Ulrich";
	public const string k_CharacterName_Pascal = "Pascal";
	public const string k_CharacterName_Sachika = "Sachika";
	public const string k_CharacterName_Popup = "Popup";
	public const string k_CharacterName_Ophelia = "Ophelia";

	//  Difficulty
	public const string k_Difficulty_Normal = "Normal";
	/// <summary>
	/// Normal here and k_CharacterExpression_Normal share the same text but are separate constants.
	/// </summary>
	public const string k_Difficulty_Hard = "Hard";

	//  Expression
	public const string k_CharacterExpression_Normal = "Normal";
	/// <summary>
	/// Numbered expressions such as Angry1 and Angry2 are separate ids; Angry alone is not among
	/// them.
	/// </summary>
	public const string k_CharacterExpression_Angry1 = "Angry1";
	public const string k_CharacterExpression_Angry2 = "Angry2";
	public const string k_CharacterExpression_Embarrass1 = "Embarrass1";
	public const string k_CharacterExpression_Embarrass2 = "Embarrass2";
	public const string k_CharacterExpression_Worry = "Worry";
	public const string k_CharacterExpression_Surprise = "Surprise";
	public const string k_CharacterExpression_Laugh = "Laugh";
	public const string k_CharacterExpression_Love = "Love";
	#endregion

	#region static constant value
	//  Menu Dialgoue Type
	public const string k_MenuDialogueType_ChapterPrefix = "EnterChapter";
	/// <summary>
	/// EnterChapter has no separator at its end, so whatever is appended follows it directly.
	/// </summary>
	public const string k_MenuDialogueType_FirstGetHelmet = "FirstGetHelmet";
	public const string k_MenuDialogueType_FirstGetMaterial = "FirstGetMaterial";
	public const string k_MenuDialogueType_FirstGetSchematic = "FirstGetSchematic";
	public const string k_MenuDialogueType_FirstGetCatridge = "FirstGetCatridge";
	public const string k_MenuDialogueType_FirstUpgradeWeapon = "FirstUpgradeWeapon";

	/// <summary>
	/// ClearStage also equals k_MissionType_ClearStage as text.
	/// </summary>
	public const string k_MenuDialogueType_ClearStage = "ClearStage";
	public const string k_MenuDialogueType_SachikaStageOpen = "SachikaStageOpen";
	public const string k_MenuDialogueType_FirstEnterGameMode = "FirstEnterGameMode";
	#endregion

	#region static constant value
	//  Menu Dialgoue Function
	public const string k_MenuDialogueFunction_SachikaCouponAnimation = "SachikaCouponAnimation";
	#endregion

	#region static constant value
	// Dialogue Start Point
	public const string k_DialogueStartPoint_FirstDie						= "FirstDie";
	/// <summary>
	/// GameStart is a prefix of GameStart2, and StageSuccess is a prefix of StageSuccessFirst, so
	/// only an equality test tells each pair apart.
	/// </summary>
	public const string k_DialogueStartPoint_GameStart						= "GameStart";
	public const string k_DialogueStartPoint_GameStart2						= "GameStart2";
	public const string k_DialogueStartPoint_EnemyDie						= "EnemyDie";
	public const string k_DialogueStartPoint_EventScene						= "EventScene";
	public const string k_DialogueStartPoint_StageSuccessFirst				= "StageSuccessFirst";
	public const string k_DialogueStartPoint_StageSuccess					= "StageSuccess";
	// Tutorial Dialogue Start Point
	public const string k_DialogueStartPoint_Tutorial_Start					= "Tutorial_Start";
	/// <summary>
	/// Tutorial start points all begin with Tutorial_, so a StartsWith test on that prefix picks
	/// out every tutorial point and none of the start points above.
	/// </summary>
	public const string k_DialogueStartPoint_Tutorial_GivePrimaryWeapon		= "Tutorial_GivePrimaryWeapon";
	public const string k_DialogueStartPoint_Tutorial_AfterPlantBomb		= "Tutorial_AfterPlantBomb";
	public const string k_DialogueStartPoint_Tutorial_AfterDestoryObject	= "Tutorial_AfterDestoryObject";
	public const string k_DialogueStartPoint_Tutorial_EnemyAppeared			= "Tutorial_EnemyAppeared";
	public const string k_DialogueStartPoint_Tutorial_EnemyAttack			= "Tutorial_EnemyAttack";
	public const string k_DialogueStartPoint_Tutorial_EnemySecondAttack		= "Tutorial_EnemySecondAttack";
	public const string k_DialogueStartPoint_Tutorial_GiveSecondaryWeapon	= "Tutorial_GiveSecondaryWeapon";
	#endregion

	#region static constant value
	// DialogueType
	public const string k_DialogueType_Ui										= "Ui";
	/// <summary>
	/// Object equals k_LayerName_Object as text, but the constants are separate.
	/// </summary>
	public const string k_DialogueType_Object									= "Object";
	public const string k_DialogueType_CameraShake								= "CameraShake";
	public const string k_DialogueType_DialogeFunction							= "DialogeFunction";

	public const string k_DialogueShakeType_Once								= "Once";
	/// <summary>
	/// Once and Loop are also the strings hashed into k_Hash_Once and k_Hash_Loop; editing the text
	/// here does not change those hashes.
	/// </summary>
	public const string k_DialogueShakeType_Loop								= "Loop";
	#endregion

	#region static readonly animator hash values
	/// <summary>
	/// Animator.StringToHash turns each name into an int once, when the static fields initialize,
	/// so callers can pass ints to Animator methods instead of hashing strings on every call.
	/// Because these are static readonly rather than const, they cannot serve as case labels in a
	/// switch and must be compared with if. Each string must match a parameter or state name in the
	/// Animator exactly.
	/// </summary>
	public static readonly int k_Hash_BeforeOpen				= Animator.StringToHash("BeforeOpen");
	public static readonly int k_Hash_Open						= Animator.StringToHash("Open");
	public static readonly int k_Hash_Close						= Animator.StringToHash("Close");
	public static readonly int k_Hash_Closed					= Animator.StringToHash("Closed");

	public static readonly int k_Hash_Idle						= Animator.StringToHash("Idle");
	public static readonly int k_Hash_BeforeIdle				= Animator.StringToHash("BeforeIdle");
	public static readonly int k_Hash_Idle2						= Animator.StringToHash("Idle2");
	public static readonly int k_Hash_IdleFly					= Animator.StringToHash("IdleFly");
	public static readonly int k_Hash_Active					= Animator.StringToHash("Active");
	public static readonly int k_Hash_Jump						= Animator.StringToHash("Jump");
	public static readonly int k_Hash_Animate					= Animator.StringToHash("Animate");
	public static readonly int k_Hash_Die						= Animator.StringToHash("Die");
	public static readonly int k_Hash_Appear					= Animator.StringToHash("Appear");
	public static readonly int k_Hash_Appear_Revers				= Animator.StringToHash("Appear_Revers");
	public static readonly int k_Hash_Disappear					= Animator.StringToHash("Disappear");
	public static readonly int k_Hash_Disappear_Revers			= Animator.StringToHash("Disappear_Revers");
	public static readonly int k_Hash_End						= Animator.StringToHash("End");
	public static readonly int k_Hash_Destroy					= Animator.StringToHash("Destroy");
	public static readonly int k_Hash_Destroyed					= Animator.StringToHash("Destroyed");
	public static readonly int k_Hash_Empty						= Animator.StringToHash("Empty");
	public static readonly int k_Hash_Obtain					= Animator.StringToHash("Obtain");
	public static readonly int k_Hash_Obtained					= Animator.StringToHash("Obtained");
	public static readonly int k_Hash_Next						= Animator.StringToHash("Next");

	public static readonly int k_Hash_Move						= Animator.StringToHash("Move");
	public static readonly int k_Hash_Hit						= Animator.StringToHash("Hit");
	public static readonly int k_Hash_Solid						= Animator.StringToHash("Solid");
	public static readonly int k_Hash_Provoke					= Animator.StringToHash("Provoke");
	public static readonly int k_Hash_Provoke2					= Animator.StringToHash("Provoke2");
	public static readonly int k_Hash_Provoke_Damaged			= Animator.StringToHash("Provoke_Damaged");

	public static readonly int k_Hash_BeforeAttack				= Animator.StringToHash("BeforeAttack");
	public static readonly int k_Hash_Attack					= Animator.StringToHash("Attack");
	public static readonly int k_Hash_AfterAttack				= Animator.StringToHash("AfterAttack");

	public static readonly int k_Hash_BeforeAttack2				= Animator.StringToHash("BeforeAttack2");
	public static readonly int k_Hash_Attack2					= Animator.StringToHash("Attack2");
	public static readonly int k_Hash_AfterAttack2				= Animator.StringToHash("AfterAttack2");

	public static readonly int k_Hash_Attack3			  		= Animator.StringToHash("Attack3");
	public static readonly int k_Hash_Attack3Left		  		= Animator.StringToHash("Attack3Left");
	public static readonly int k_Hash_Attack3Right		  		= Animator.StringToHash("Attack3Right");
	public static readonly int k_Hash_Attack4		  			= Animator.StringToHash("Attack4");
	public static readonly int k_Hash_MoveX			  			= Animator.StringToHash("MoveX");
	public static readonly int k_Hash_MoveY			  			= Animator.StringToHash("MoveY");
	public static readonly int k_Hash_Attack2Success			= Animator.StringToHash("Attack2Success");
	public static readonly int k_Hash_Attack2Fail				= Animator.StringToHash("Attack2Fail");

	public static readonly int k_Hash_Intro						= Animator.StringToHash("Intro");
	public static readonly int k_Hash_Intro2					= Animator.StringToHash("Intro2");

	public static readonly int k_Hash_Evade						= Animator.StringToHash("Evade");

	public static readonly int k_Hash_IdleAfter					= Animator.StringToHash("IdleAfter");

	/// <summary>
	/// The field names add Idle before the hashed text: k_Hash_IdleHit2_Gig hashes Hit2_Gig, not
	/// IdleHit2_Gig, so the Animator needs names without the Idle part.
	/// </summary>
	public static readonly int k_Hash_IdleHit2_Gig				= Animator.StringToHash("Hit2_Gig");
	public static readonly int k_Hash_IdleHit3_Twitch			= Animator.StringToHash("Hit3_Twitch");
	public static readonly int k_Hash_IdleHit4_Escape			= Animator.StringToHash("Hit4_Escape");
	public static readonly int k_Hash_IdleHit5_EscapeSuccess	= Animator.StringToHash("Hit5_EscapeSuccess");
	public static readonly int k_Hash_IdleHit6_TwitchSuccess	= Animator.StringToHash("Hit6_TwitchSuccess");

	/// <summary>
	/// Twitch and Hit3_Twitch are different strings and give different hashes, so these fields do
	/// not alias the Hit entries above.
	/// </summary>
	public static readonly int k_Hash_Twitch					= Animator.StringToHash("Twitch");
	public static readonly int k_Hash_TwitchSuccess				= Animator.StringToHash("TwitchSuccess");
	public static readonly int k_Hash_Escape					= Animator.StringToHash("Escape");
	public static readonly int k_Hash_EscapeSuccess				= Animator.StringToHash("EscapeSuccess");

	public static readonly int k_Hash_Fire						= Animator.StringToHash("Fire");
	public static readonly int k_Hash_FireFail					= Animator.StringToHash("FireFail");
	public static readonly int k_Hash_FireSuccess				= Animator.StringToHash("FireSuccess");

	public static readonly int k_Hash_Attack2Idle				= Animator.StringToHash("Attack2Idle");
	public static readonly int k_Hash_Attack2Move				= Animator.StringToHash("Attack2Move");

	public static readonly int k_Hash_Revive					= Animator.StringToHash("Revive");
	public static readonly int k_Hash_Rotation					= Animator.StringToHash("Rotation");

	public static readonly int k_Hash_Develop					= Animator.StringToHash("Develop");
	public static readonly int k_Hash_Deactive					= Animator.StringToHash("Deactive");

	public static readonly int k_Hash_ToFront					= Animator.StringToHash("ToFront");
	public static readonly int k_Hash_ToBack					= Animator.StringToHash("ToBack");
	public static readonly int k_Hash_BackClose					= Animator.StringToHash("BackClose");

	// Shooting Map Screen
	public static readonly int k_Hash_Once						= Animator.StringToHash("Once");
	public static readonly int k_Hash_Loop						= Animator.StringToHash("Loop");

	// 튜토리얼
	public static readonly int k_Hash_Tutorial					= Animator.StringToHash("Tutorial");
	#endregion
}
