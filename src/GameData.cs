/*
 * Holds the game's parsed data tables in one lazily created singleton, together with fixed
 * language tables. Most tables are dictionaries keyed by string ids; levels is keyed by number.
 * Init hands work to the scene's GameDataParser unless isInitialized is already true. The lookup
 * helpers walk these tables: stage, game-mode and achievement chains are followed through their
 * link fields to one end, and a difficulty resolves to its first or last chapter and from there to
 * a stage. Difficulty ids and indexes are converted through the dictionary's enumeration order.
 * The classes after GameData are plain records for the table rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData
{
	// 언어 목록
	public static readonly SystemLanguage[] languageArray =
	{
		SystemLanguage.English,
		SystemLanguage.Korean,
		SystemLanguage.Japanese,
		SystemLanguage.Chinese,
		SystemLanguage.ChineseTraditional,
		SystemLanguage.French,
		SystemLanguage.Italian,
		SystemLanguage.German,
		SystemLanguage.Spanish,
		SystemLanguage.Portuguese
	};

	// 각 언어 이름
	public static readonly string[] languageNameArray =
	{
		"English",
		"한국어",
		"日本語",
		"简体中文 ",
		"繁体中文",
		"Français",
		"Italiano",
		"Deutsch",
		"Español",
		"Português"
	};

	/// <summary>
	/// Created on the first read of Instance; nothing resets it, so every table lives for the rest
	/// of the process.
	/// </summary>
	private static GameData m_Instance = null;

	/// <summary>
	/// Read and written only through isInitialized; Init checks it but never sets it.
	/// </summary>
	private bool m_IsInitialized;

	public Dictionary<string, string> pretext = new Dictionary<string, string>();
	/// <summary>
	/// Display strings by text id; FyberSDK reads its popup messages from here, and indexing with a
	/// missing key throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, string> text = new Dictionary<string, string>();
	public Dictionary<string, BonusStageInfo> bonusStages = new Dictionary<string, BonusStageInfo>(); // key = stage id
	public Dictionary<string, ChapterInfo> chapters = new Dictionary<string, ChapterInfo>(); // key = chapter id
	public Dictionary<string, DifficultyInfo> difficulties = new Dictionary<string, DifficultyInfo>(); // key = difficulty id
	public Dictionary<string, StageInfo> stages = new Dictionary<string, StageInfo>(); // key = stage id
	public Dictionary<string, GameModeInfo> gameModes = new Dictionary<string, GameModeInfo>(); // key = stage id
	public Dictionary<string, DialogueInfo> dialogues = new Dictionary<string, DialogueInfo>(); // key = dialogue id
	public Dictionary<string, WeaponInfo> weapons = new Dictionary<string, WeaponInfo>(); // key = weapon id
	public Dictionary<string, ShopWeaponInfo> shopWeapons = new Dictionary<string, ShopWeaponInfo>(); // key = shop weapon id
	public Dictionary<string, HelmetInfo> helmets = new Dictionary<string, HelmetInfo>(); // key = helmet id
	public Dictionary<string, MissionInfo> missions = new Dictionary<string, MissionInfo>(); // key = mission id
	public Dictionary<string, AchievementInfo> achievements = new Dictionary<string, AchievementInfo>(); // key = achievment id
	public Dictionary<string, ItemInfo> items = new Dictionary<string, ItemInfo>(); // key = item id
	public Dictionary<string, ItemDropInfo> itemDrops = new Dictionary<string, ItemDropInfo>(); // key = item drop id
	/// <summary>
	/// Keyed by the level number itself rather than by a string id.
	/// </summary>
	public Dictionary<int, LevelInfo> levels = new Dictionary<int, LevelInfo>(); // key = level
	/// <summary>
	/// Each value is a whole array of dialogue lines for one key, not a single line.
	/// </summary>
	public Dictionary<string, MenuDialogueInfo[]> menuDialogues = new Dictionary<string, MenuDialogueInfo[]>(); // key = menu entering type
	public Dictionary<string, RadioDialogueInfo[]> radioDialogues = new Dictionary<string, RadioDialogueInfo[]>(); // key = difficulty id;
	/// <summary>
	/// Same shape and key as radioDialogues, kept as a separate table.
	/// </summary>
	public Dictionary<string, RadioDialogueInfo[]> mandatoryRadioDialogues = new Dictionary<string, RadioDialogueInfo[]>(); // key = difficulty id;
	public TutorialInfo tutorialInfo = new TutorialInfo();
	public EtcInfo etc = new EtcInfo();

	public string[] shopDialogueArray;
	public string[] firstDieDialogueIdArray;

	public static GameData Instance
	{
		get
		{
			// Lazy creation with no locking: the first access creates the instance and every later
			// access returns that same object.
			if (m_Instance == null)
			{
				m_Instance = new GameData();
			}

			return m_Instance;
		}
	}

	public bool isInitialized
	{
		get { return m_IsInitialized; }
		set { m_IsInitialized = value; }
	}

	public void Init()
	{
		// Because Init never sets the flag, each call runs the pretext parse again until something
		// sets isInitialized to true.
		if (m_IsInitialized)
		{
			return;
		}

		SceneSingleton<GameDataParser>.Instance.DataParsing_Pretext();
	}

	// stage id에 해당하는 스테이지의 이전에 연결된 id가 없을 때까지 루프
	public string FindStartStageId(string stageId)
	{
		// Follows prevConnectedStageId backward until a stage has none. With C linking to B, B to
		// A and A empty, starting at C returns A, and a stage with no link returns itself. A link
		// to an id missing from stages throws KeyNotFoundException, and a cycle of links never
		// ends.
		string box = stageId;
		while (string.IsNullOrEmpty(stages[box].prevConnectedStageId) == false)
		{
			box = stages[box].prevConnectedStageId;
		}

		return box;
	}

	// gameMode id에 해당하는 스테이지의 이전에 연결된 id가 없을 때까지 루프
	public string FindStartGameModeId(string gameModeId)
	{
		// Same walk over gameModes, using the prevConnectedStageId that GameModeInfo inherits from
		// StageInfo, so each link must be a key of gameModes, not of stages.
		string box = gameModeId;
		while (string.IsNullOrEmpty(gameModes[box].prevConnectedStageId) == false)
		{
			box = gameModes[box].prevConnectedStageId;
		}

		return box;
	}

	// stage id에 해당하는 스테이지의 다음에 연결된 id가 없을 때까지 루프
	public string FindEndStageId(string stageId)
	{
		// Forward counterpart of FindStartStageId: follows connectedStageId to the last stage of
		// the chain, with the same missing-key and cycle behaviour.
		string box = stageId;
		while (string.IsNullOrEmpty(stages[box].connectedStageId) == false)
		{
			box = stages[box].connectedStageId;
		}

		return box;
	}

	// achievement id에 해당하는 업적의 이전에 연결된 id가 없을 때까지 루프
	public string FindStartAchievementId(string achievementId)
	{
		string box = achievementId;
		// The stop test differs from the stage walks: the loop continues only while openCondition
		// is itself an achievement key, so any other value ends the chain, and a null
		// openCondition makes ContainsKey throw ArgumentNullException.
		while (achievements.ContainsKey(achievements[box].openCondition) == true)
		{
			box = achievements[box].openCondition;
		}

		return box;
	}

	public string GetFirstStageIdInCurrentDifficulty()
	{
		// Composes difficulty to first chapter to first stage for the difficulty id held in
		// Global.Instance; an unknown id throws at the difficulties lookup.
		return GetFirstStageId(GetFirstChapterId(Global.Instance.difficultyId));
	}

	public string GetLastStageIdInCurrentDifficulty()
	{
		// Mirror of the method above, taking the last chapter and then its last stage.
		return GetLastStageId(GetLastChapterId(Global.Instance.difficultyId));
	}

	public string GetFirstStageId(string chapterId)
	{
		// Takes index 0 of the chapter's stage list; an empty stageIdArray throws
		// IndexOutOfRangeException.
		return chapters[chapterId].stageIdArray[0];
	}

	public string GetLastStageId(string chapterId)
	{
		string[] stageArray = chapters[chapterId].stageIdArray;
		// Length - 1 picks the last entry: with three stages it returns index 2, and an empty
		// array throws.
		return stageArray[stageArray.Length - 1];
	}

	public string GetFirstChapterId(string difficultyId)
	{
		return difficulties[difficultyId].chapterIdArray[0];
	}

	public string GetLastChapterId(string difficultyId)
	{
		string[] chapterArray = difficulties[difficultyId].chapterIdArray;
		return chapterArray[chapterArray.Length - 1];
	}

	public string GetFirstDifficulty()
	{
		// The first difficulty is whichever entry the dictionary enumerates first. MoveNext's
		// result is not checked, so an empty dictionary yields the key of a default pair, which is
		// null.
		IEnumerator<KeyValuePair<string, DifficultyInfo>> e = difficulties.GetEnumerator();
		e.MoveNext();

		return e.Current.Key;
	}

	public int GetDifficultyIndex(string difficultyId)
	{
		// Counts entries in enumeration order until the key matches, so the result is the key's
		// position in that order. With keys enumerated as a, b, c, the id b gives 1 and an unknown
		// id gives -1; GetDifficultyId reverses this.
		int result = 0;
		IEnumerator<KeyValuePair<string, DifficultyInfo>> e = difficulties.GetEnumerator();
		while (e.MoveNext())
		{
			if (e.Current.Key == difficultyId)
			{
				return result;
			}

			result++;
		}

		return -1;
	}

	public string GetDifficultyId(int difficultyIndex)
	{
		// Returns the key at the given position, or string.Empty when the index is negative or
		// past the end: with three difficulties, 2 gives the last key and 3 gives an empty string.
		int result = 0;
		IEnumerator<KeyValuePair<string, DifficultyInfo>> e = difficulties.GetEnumerator();
		while (e.MoveNext())
		{
			if (difficultyIndex == result)
			{
				return e.Current.Key;
			}

			result++;
		}

		return string.Empty;
	}

	public static int GetGameLanguageIndex(SystemLanguage language)
	{
		// Linear search of languageArray. The same index also selects the display name in
		// languageNameArray, because both arrays list the same ten languages in the same order. A
		// language not in the list, such as SystemLanguage.Russian, gives -1.
		for (int i = 0; i < languageArray.Length; i++)
		{
			if (languageArray[i] == language)
			{
				return i;
			}
		}

		return -1;
	}

	public static SystemLanguage GetGameLanguage(int index)
	{
		// No range check: a -1 from GetGameLanguageIndex, or any index of 10 or more, throws
		// IndexOutOfRangeException.
		return languageArray[index];
	}
}

public class BonusStageInfo
{
	public string titleTextId;
	public string cartridgeItemId;
	public string descriptionTextId;
	public string androidLeaderboardId;
	public string iOSLeaderboardId;
	public float scoreToGoldRate;
}

public class ChapterInfo
{
	public string nextChapterId;
	public string difficultyId;
	public string chapterNumShortTextId;
	public string chapterNumLongTextId;
	public string chapterNameTextId;
	public string cutSceneId;
	public string[] stageIdArray;
}

public class DifficultyInfo
{
	public string nextDifficultyId;
	public string floorPrefixTextId;
	public string difficultyNameTextId;
	public string playerId;
	public int radioDialogueStartPoint;
	public string initPrimaryWeaponId;
	public string initSecondaryWeaponId;
	public string[] chapterIdArray;
}

public class StageInfo
{
	/// <summary>
	/// Forward link that FindEndStageId follows until it is empty; the backward walk in
	/// FindStartStageId reads prevConnectedStageId at the end of this class, not prevStageId.
	/// </summary>
	public string connectedStageId;
	public string prevStageId;
	public string chapterId;
	public string floorNumber;
	public string titleNameTextId;
	public string subtitleNameTextId;
	public string inGameTitleTextId;
	public string playerTrailName;
	// 2017-11-15 공격 헬기 대시 사용시 트레일 타는 문제 해결을 위해 추가
	public string playerVehicleName;
	public string mapName;
	public bool invisibleElevator;
	public string bgmName;
	public int firstKillReward;
	public int killReward;
	public string missionRewardHelmetId;
	public int hitDropCount;
	public int damagedHitDropCount;
	public int dieDropCount;
	public int firstKillExpReward;
	public int expReward;
	public int costFuel;
	public int sachikaCoupon;
	public string specialPrimaryWeaponId;
	public string specialSecondaryWeaponId;
	public string[] gameStartDialogueIdArray;
	public string[] gameStart2DialogueIdArray;
	public string[] enemyDieDialogueIdArray;
	public string[] eventSceneDialogueIdArray;
	public string[] stageSuccessFirstDialogueIdArray;
	public string[] stageSuccessDialogueIdArray;
	public string[] stageFailTextIdArray;
	public string[] missionIdArray;
	public string[] itemDropIdArray;
	public string prevConnectedStageId;
}

/// <summary>
/// Stored in gameModes; inheriting every StageInfo field gives each mode the prevConnectedStageId
/// link that FindStartGameModeId walks.
/// </summary>
public class GameModeInfo : StageInfo
{
	public int levelLimit;
	public bool isLastStage;
}

public class WeaponInfo
{
	public string weaponType;
	public string descriptionTextId;
	public string autoGainItemId;
	public int developLevel;
	public UpgradeInfo[] upgradeInfoArray;
	public bool isShopWeapon;
}

public class UpgradeInfo
{
	public string upgradeTextId;
	public string nameTextId;
	public int schematicCount;
	public int cost;
	public int time;

	public UpgradeInfo(string upgradeTextId, string nameTextId, int schematicCount, int cost, int time)
	{
		this.upgradeTextId = upgradeTextId;
		this.nameTextId = nameTextId;
		this.schematicCount = schematicCount;
		this.cost = cost;
		this.time = time;
	}
}

public class HelmetInfo
{
	public string displayNameTextId;
	public string effect1Type;
	public string effect1Value;
	public string effect1DescTextId;
	public string effect2Type;
	public string effect2Value;
	public string effect2DescTextId;
	public string effect3Type;
	public string effect3Value;
	public string effect3DescTextId;
}

public class MenuDialogueInfo
{
	public string characterName;
	public string characterExpression;
	public string tutorialButton;
	public string messageTextId;
	public string shakeType;
	public string function;
	public string difficulty;

	/// <summary>
	/// Used by RadioDialogueInfo, whose constructor calls this empty base and then sets the fields
	/// itself.
	/// </summary>
	public MenuDialogueInfo()
	{
	}

	/// <summary>
	/// Argument order differs from the field order above: messageTextId comes before
	/// tutorialButton.
	/// </summary>
	public MenuDialogueInfo(string characterName, string characterExpression, string messageTextId, string tutorialButton, string shakeType, string function, string difficulty)
	{
		this.characterName = characterName;
		this.characterExpression = characterExpression;
		this.messageTextId = messageTextId;
		this.tutorialButton = tutorialButton;
		this.shakeType = shakeType;
		this.function = function;
		this.difficulty = difficulty;
	}
}

public class RadioDialogueInfo : MenuDialogueInfo
{
	public string openStageId;
	public string difficultyId;

	/// <summary>
	/// Parameter order differs from the base constructor, with shakeType and openStageId placed
	/// before tutorialButton. The inherited function and difficulty fields stay null, while
	/// difficultyId is a separate field that defaults to an empty string.
	/// </summary>
	public RadioDialogueInfo(string characterName, string characterExpression, string messageTextId, string shakeType, string openStageId, string tutorialButton, string difficultyId = "")
	{
		this.characterName = characterName;
		this.characterExpression = characterExpression;
		this.messageTextId = messageTextId;
		this.shakeType = shakeType;
		this.openStageId = openStageId;
		this.tutorialButton = tutorialButton;
		this.difficultyId = difficultyId;
	}
}

public class MissionInfo
{
	public string stageId;
	public string missionType;
	public string descriptionTextId;
	public int intParam1;
	public int intParam2;
	public string stringParam1;
	public string stringParam2;
}

public class AchievementInfo
{
	public bool isHidden;
	public string openType;
	/// <summary>
	/// FindStartAchievementId treats this as a link to an earlier achievement whenever it matches a
	/// key in achievements.
	/// </summary>
	public string openCondition;

	public string completeType;
	public int completeCondition;
	public int completeConditionCount;

	public string rewardType;
	public int rewardCount;

	public string nameTextId;
	public string descriptionTextId;

	public string androidId;
	public string iOSId;

	public string nextAchievementId;

	public string extra;
}

public class ItemDropInfo
{
	public string itemDropId;
	public string stageId;
	public string itemId;
	public int hitDropRate;
	public int damagedHitDropRate;
	public int dieDropRate;
	public bool mandatory;
	public bool onlyFirstClear;
}

public class ItemInfo
{
	public string displayNameTextId;
	public string descriptionTextId;
	public string itemType;
	public int grade;
	public int sellPrice;
}

public class LevelInfo
{
	public int nextLevelExp;
	public int maxFuel;
	public int rewardGold;
	public int rewardPlatinumCoin;
}

public class TutorialInfo
{
	public string[] startDialogueIdArray;
	public string[] givePrimaryWeaponDialogueIdArray;
	public string[] afterPlantDialogueIdArray;
	public string[] afterDestroyDialogueIdArray;
	public string[] enemyAppearedDialogueIdArray;
	public string[] enemyAttackDialogueIdArray;
	public string[] enemySecondAttackDialogueIdArray;
	public string[] giveSecondaryWeaponDialogueIdArray;
}

/// <summary>
/// GameData holds a single instance of this record in its etc field, rather than a table keyed by
/// id.
/// </summary>
public class EtcInfo
{
	public bool allowAnyDeviceId;
	public string initStageId;
	public int initGold;
	public int initPlatinumCoin;
	public int fuelChargeTime;
	public int fuelChargePlatinumCoinCost;
	public int fuelLocalNotificationMin;
	public int cobraPackTime;
	public int rookiePackTime;
	public int dailyBoxChargeTime;
	public int dailyBoxGoldFirst;
	public int dailyBoxGoldMin;
	public int dailyBoxGoldMax;
	public int dailyBoxPlatinumCoinFirst;
	public int dailyBoxPlatinumCoinMin;
	public int dailyBoxPlatinumCoinMax;
	public int dailyBoxPlatinumCoinInterval;
	public int dailyBoxSchematicRandomSlot;
	public int dailyBoxCartridgeRandomSlot;
	public int coinCostIncreaseIntervalBuySchematic;
	public int shopSchematicRefreshTime;
	public int shopSchematicRefreshCost;
	public int revivePlatinumCoinStartCost;
	public int revivePlatinumCoinIncreaseCost;
	public int revivePlatinumCoinMaxIncrease;
	public int platinumCoinSkipTime;
	public int watchingAdDevelopSkipTime;
	public int watchingAdChargeFuel;
	public int watchingAdChargeCatridge;
	public int missionClearReward;
	public float itemDropCountRangeRate;
	public string androidAppUrl;
	public string appleId;
	public string cyletixFAQUrl;
	public string cyletixFAQUrl_Korea;
	public string cyletixFAQUrl_Japan;
	public string cyletixTermUrl;
	public string cyletixTermUrl_Japan;
	public string cyletixTermUrl_Korea;
	public string cyletixTermUrl_Taiwan;
	public string cyletixTermUrl_German;
	public string cyletixPrivacyUrl;
	public string cyletixPrivacyUrl_Japan;
	public string cyletixPrivacyUrl_Korea;
	public string cyletixPrivacyUrl_Taiwan;
	public string cyletixPrivacyUrl_German;
	public string cyletixCommercialLawUrl_Japan_Android;
	public string cyletixCommercialLawUrl_Japan_iOS;
	public string cyletixCoolingoffRight_Korea;
	public string googlePlayUrl;
	public string appStoreUrl;
}
