/*
 * Runs main menu loading. On Start it prepares the door transition, hides the tab panel and asks
 * GameDataParser to load. When that load calls back, OnLoadAll may unlock the next difficulty,
 * then loads the sprite atlases the menu needs, shows the tabs again and initializes sound and
 * MainMenuManager. Every atlas load and sprite lookup goes through the AtlasContainer fetched in
 * Awake, so these methods depend on Awake having run.
 */
using UnityEngine;

public class MainMenuLoadManager : SceneSingleton<MainMenuLoadManager>
{
    public GameObject uiCanvas;

    private AtlasContainer m_AtlasContainer;

    private void Awake()
    {
        m_AtlasContainer = GetComponent<AtlasContainer>();
    }

    private void Start()
    {
        GlobalUi.Instance.sceneLoader.PrepareOpenDoor();
        SceneSingleton<MainMenuManager>.Instance.tabScrollPanel.gameObject.SetActive(false);

        SceneSingleton<GameDataParser>.Instance.StartLoadingSequence(OnLoadAll);
    }

    private void OnLoadAll()
    {
        string lastDifficultyId = Global.Instance.difficultyId;
        // This indexer runs before the unlock check, so the saved difficulty id must exist in
        // GameData.difficulties.
        string nextDifficultyId = GameData.Instance.difficulties[lastDifficultyId].nextDifficultyId;
        string lastStageIdInCurrentDifficulty = GameData.Instance.GetLastStageIdInCurrentDifficulty();

        // Unlocks only when the next difficulty is not already held, the last stage of the current
        // one has been cleared at least once, and a next id exists. For example, clearing the
        // final stage of a difficulty whose nextDifficultyId is empty unlocks nothing.
        if (Global.Instance.ContainDifficulty(nextDifficultyId) == false &&
            Global.Instance.GetStageTotalClearCount(lastStageIdInCurrentDifficulty) > 0 &&
            string.IsNullOrEmpty(nextDifficultyId) == false)
        {
            Global.Instance.StartNewDifficulty(nextDifficultyId);
            Global.Instance.SaveHelmets();
            Global.Instance.SaveWeapons();
            Global.Instance.SaveChapters();
            Global.Instance.SaveDifficulties();

            // With the cheat flag set, the flag is cleared and the current difficulty is set back
            // to the one in use before the unlock.
            if (Global.Instance.isCheatAllClear)
            {
                Global.Instance.isCheatAllClear = false;
                Global.Instance.SetDifficulty(lastDifficultyId);
            }

            Global.Instance.SaveOptions();
        }

        LoadPlayerBody(Global.Instance.playerId, true);

        LoadHelmetIcons();
        LoadWeaponIcons();
        LoadStageTitleBars();
        LoadBonusStageThumbnails();

        SceneSingleton<MainMenuManager>.Instance.communicationPanel.communicationController.Load();

        SceneSingleton<MainMenuManager>.Instance.tabScrollPanel.gameObject.SetActive(true);

        SoundManager.Instance.Init();

        SceneSingleton<MainMenuManager>.Instance.Init();
    }

    public void LoadPlayerHelmet(string helmetId, bool isForceLoad)
    {
        // Helmet ids pass through ConverthelmetIdForResourceLoad before being appended to the
        // folder path, while body ids are used as they are.
        string resourcePath = "Player/Helmets/" + Global.Instance.ConverthelmetIdForResourceLoad(helmetId);
        m_AtlasContainer.Load("Player/Helmets/", resourcePath, isForceLoad);
    }
    
    public void LoadPlayerBody(string playerId, bool isForceLoad)
    {
        string resourcePath = "Player/Bodies/" + playerId;
        m_AtlasContainer.Load("Player/Bodies/", resourcePath, isForceLoad);
    }

    public void LoadHelmetIcons()
    {
        m_AtlasContainer.Load("Ui/HelmetIcons", false);
    }

    public void LoadBonusStageThumbnails()
    {
        m_AtlasContainer.Load("Ui/BonusStageThumbnail", false);
    }

    public void LoadWeaponIcons()
    {
        m_AtlasContainer.Load("Ui/WeaponIcons", false);
    }
    
    public void LoadStageTitleBars()
    {
        m_AtlasContainer.Load("Ui/StageTitleBars", false);
    }

    public void LoadItemIcons()
    {
        m_AtlasContainer.Load("Items/ItemIcons", false);
    }

    public void LoadCutSceneThumbnails()
    {
        m_AtlasContainer.Load("Ui/CutsceneThumbnail", false);
    }

    public Sprite GetSprite(string atlasName, string spriteName)
    {
        return m_AtlasContainer.GetSprite(atlasName, spriteName);
    }
}
