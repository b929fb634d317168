/*
 * Prepares the result scene. When GameDataParser finishes its loading sequence, it loads the
 * current player's helmet and body sprites and two icon atlases, and only then starts
 * GameResultManager. GetSprite reads from the same atlas container, so a lookup succeeds only for
 * an atlas loaded before it.
 */
using UnityEngine;


public class GameResultLoadManager : SceneSingleton<GameResultLoadManager> {
    public GameObject uiCanvas;
    public SpriteLateUpdater playerHelmetLateUpdater;  
    public SpriteLateUpdater playerBodyLateUpdater;  

    AtlasContainer m_AtlasContainer;
   
    void Awake() {
        m_AtlasContainer = GetComponent<AtlasContainer>();
    }

    void Start() {
        SceneSingleton<GameDataParser>.Instance.StartLoadingSequence(OnLoadAll);
    }

    void OnLoadAll() {
        LoadCurrentPlayerHelmet();
        LoadCurrentPlayerBody();
        
        // These atlases load before GameResultManager.Init because its setup fetches helmet icons
        // through GetSprite.
        m_AtlasContainer.Load("Ui/HelmetIcons", false);
        m_AtlasContainer.Load("Items/ItemIcons", false);
        SceneSingleton<GameResultManager>.Instance.Init();
    }

    public void LoadBonusStageThumbnails() {
        m_AtlasContainer.Load("Ui/BonusStageThumbnail", false);
    }

    public void LoadCurrentPlayerHelmet() {
        string helmetPath = "Player/Helmets/" + Global.Instance.helmetIdForResourceLoad;
        playerHelmetLateUpdater.Load(helmetPath);
    }

    public void LoadCurrentPlayerBody() {
        string bodyPath = "Player/Bodies/" + Global.Instance.playerId;
        playerBodyLateUpdater.Load(bodyPath);
    }

    public Sprite GetSprite(string atlasName, string spriteName) {
        return m_AtlasContainer.GetSprite(atlasName, spriteName);
    }
}
