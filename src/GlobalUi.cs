/*
 * Holds shared services and UI on a prefab loaded lazily as a singleton that survives scene
 * changes, and refreshes localized text and fonts under it once a language change is flagged and
 * the title scene loads.
 */
using UnityEngine;

public class GlobalUi : MonoBehaviour
{
    public SceneLoader sceneLoader;
    public GlobalPopup globalPopup;
    public GoogleSheetConnector googleSheetConnector;
    public AchievementAlarmPanel achievementAlarmPanel;
    public Spectrum spectrum;
    public AdjustSDK adjustSdk;
    public FyberSDK fyberSdk;
    public UnityInAppPurchasing unityInAppPurchasing;

    public Sprite[] cashProductIconArray;

    private bool m_LanguageChanged;

    private static GlobalUi m_Instance = null;

    public static GlobalUi Instance
    {
        get
        {
            if (m_Instance != null)
                return m_Instance;

            // On first access the prefab is loaded from Resources and instantiated, and
            // DontDestroyOnLoad keeps this copy so later calls return it.
            GameObject prefab = Resources.Load<GameObject>("Singletons/GlobalUi");
            m_Instance = Instantiate(prefab).GetComponent<GlobalUi>();
            DontDestroyOnLoad(m_Instance.gameObject);

            m_Instance.gameObject.name = "(self singleton)" + m_Instance.gameObject.name;

            return m_Instance;
        }
    }

    public void LanguageChanged()
    {
        m_LanguageChanged = true;
    }

    public void TitleSceneLoaded()
    {
        if (!m_LanguageChanged)
            return;

        // Passing true also reaches inactive children, so hidden panels are reset too.
        var uiTextConverterArray = gameObject.GetComponentsInChildren<UiTextConverter>(true);
        for (int i = 0; i < uiTextConverterArray.Length; i++)
            uiTextConverterArray[i].Reset();

        var textFontChangerArray = gameObject.GetComponentsInChildren<TextFontChanger>(true);
        for (int i = 0; i < textFontChangerArray.Length; i++)
            textFontChangerArray[i].Reset();

        // Cleared only after both resets, so later title loads skip this work until
        // LanguageChanged is called again.
        m_LanguageChanged = false;
    }
}
