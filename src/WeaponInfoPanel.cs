/*
 * Shows one inventory weapon in one of three states read from its save data. Closed shows the
 * schematic icon and develop requirement, open shows the upgrade requirement or max level, and
 * developing shows a timer gauge driven by Update. Load stores the id and save data and picks the
 * state view, and Reset reloads from that stored pair. The action button is rebuilt on each load;
 * clicking it pays gold, starts development through Global, refreshes the weapon panel, reloads
 * this view and saves. nextUpgradeCount indexes upgradeInfoArray for the step to start, while the
 * shown name uses the entry before it.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class WeaponInfoPanel : MonoBehaviour
{
    /// <summary>
    /// Extra width of the light gauge: Init removes it from the stored light width and SetPieceGage
    /// adds it back after scaling, so even a tiny ratio leaves the light about 28 wide and ratio 1
    /// restores its full width.
    /// </summary>
    private const int k_GageLightSpace = 28;

    #region Common
    [Header("Common")]
    [Space]
    public GameObject upgradeRequireGroup;
    public GameObject developRequireGroup;

    public Text nameText;
    public Image iconImage;
    public Image lockedImage;
    public Image weaponBackLightImage;

    public Text descriptionText;

    public Image upgradeLevelBg;
    public Text upgradeLevelText;


    // buttons
    public Button developButton;
    public CanvasGroup developButtonCanvasGroup;
    public Image buttonImage;
    public Text buttonText;
    public Animator buttonTextAnimator;
    public Sprite developButtonSprite;
    public Sprite upgradeButtonSprite;
    public Sprite disableButtonSprite;

    // gage
    public GameObject buttonGroupObject;
    public GameObject gageGroupObject;    
    public GameObject upgradeLightObject;
    public GameObject developingGroupObject;        
    public GameObject maxGroupObject;

    // upgrade & develop
    private Color m_UpgradeTextDisableColor = new Color(0.7f, 0.7f, 0.7f);
    public Image goldCoinImage;
    public Text costGoldText;    
    public Text upgradeText;

    public Text developLimitLevelText;

    public Image schematicPieceGage;
    public Image schematicPieceLightGage;
    public Text schematicPieceCountText;
    public Text schematicPieceMaxCountText;    

    public Image schematicUpgradePieceGage;
    public Image schematicUpgradePieceLightGage;
    public Text schematicUpgradePieceCountText;
    public Text schematicUpgradePieceMaxCountText;


    // developing;    
    public GageScaleController gageScaleController;    
    public Text remainTimeText;
    public Image gageImage;
    public Sprite developGageSprite;
    public Sprite upgradeGageSprite;

    public AudioClip developClip;
    #endregion

    private static Color k_SufficientGoldColor = new Color(0.992f, 0.694f, 0.16f);
    private static Color k_InsufficientColor = new Color(1f, 0f, 0.447f);

    private string m_WeaponId;
    private WeaponInfo m_WeaponInfo;
    private WeaponSaveData m_WeaponSaveData;

    /// <summary>
    /// Design sizes of the develop gauge, captured once; the upgrade gauges are scaled from these
    /// same sizes.
    /// </summary>
    private Vector2 m_DefaultGageFillerSize;
    private Vector2 m_DefaultGageLightSize;

    private bool m_IsInitialized;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        // Load can run before Awake, and the sizes must be taken before any SetPieceGage resize,
        // or later loads would scale from an already shrunk gauge.
        if (m_IsInitialized == true)
            return;

        m_IsInitialized = true;
        m_DefaultGageFillerSize = schematicPieceGage.rectTransform.sizeDelta;
        m_DefaultGageLightSize = schematicPieceLightGage.rectTransform.sizeDelta;

        // Example: a 228-wide light is stored as 200.
        m_DefaultGageLightSize.x -= k_GageLightSpace;
    }

    public void Load(string weaponId, WeaponSaveData weaponSaveData)
    {
        Init();

        m_WeaponId = weaponId;
        m_WeaponInfo = GameData.Instance.weapons[m_WeaponId];
        m_WeaponSaveData = weaponSaveData;

        Global.WeaponState state = m_WeaponSaveData.state;

        descriptionText.text = GameData.Instance.text[m_WeaponInfo.descriptionTextId];

        // Any other state leaves the view as it was.
        switch (state)
        {
            case Global.WeaponState.Closed:
                SetClosed();
                break;
            case Global.WeaponState.Open:
                SetOpen();
                break;
            case Global.WeaponState.Developing:
                SetDeveloping();
                break;
        }
    }

    /// <summary>
    /// Needs a prior Load, since it reuses the stored id and save data.
    /// </summary>
    public void Reset()
    {
        Load(m_WeaponId, m_WeaponSaveData);
    }

    private void SetClosed()
    {
        // A closed weapon is named from entry 0 and shown with its schematic icon.
        int upgradeIndex = 0;
        upgradeText.color = Color.gray;

        SetName(upgradeIndex);
        SetIconSprite(true);

        buttonGroupObject.SetActive(true);
        gageGroupObject.SetActive(false);

        upgradeRequireGroup.SetActive(true);
        developingGroupObject.SetActive(false);
        maxGroupObject.SetActive(false);

        weaponBackLightImage.enabled = false;

        // DisplayRequirement shows the develop group when this count is 0 and the upgrade group
        // otherwise.
        DisplayRequirement((int)m_WeaponSaveData.nextUpgradeCount);

        buttonText.text = GameData.Instance.text["MainUI_DevelopButton"];

        buttonImage.sprite = developButtonSprite;

        // The lock icon shows whenever Global reports that development cannot start.
        if (Global.Instance.CanDevelopWeapon(m_WeaponInfo, m_WeaponId, (int)m_WeaponSaveData.nextUpgradeCount) == true)
        {        
            lockedImage.enabled = false;
            SetDevelopButton(ButtonState.Develop);
        }
        else 
        {
            lockedImage.enabled = true;
            SetDevelopButton(ButtonState.Idle);
        }
    }

    private void SetOpen()
    {
        // The shown level is the step before the next one: nextUpgradeCount 3 names the weapon
        // from entry 2.
        int upgradeIndex = (int)m_WeaponSaveData.nextUpgradeCount - 1;

        SetName(upgradeIndex);
        SetIconSprite(false);

        buttonGroupObject.SetActive(true);
        gageGroupObject.SetActive(false);
        developingGroupObject.SetActive(false);
        weaponBackLightImage.enabled = true;

        lockedImage.enabled = false;

        int upgradeInfoArrayLength = m_WeaponInfo.upgradeInfoArray.Length;
        // Past the last entry nothing is left to upgrade: with 5 entries, nextUpgradeCount 5 shows
        // the max view.
        if ((int)m_WeaponSaveData.nextUpgradeCount >= upgradeInfoArrayLength)
        {
            upgradeRequireGroup.SetActive(false);
            developRequireGroup.SetActive(false);
            maxGroupObject.SetActive(true);

            buttonText.text = GameData.Instance.text["MainUI_MaxLevel"];            
            buttonImage.sprite = disableButtonSprite;

            SetDevelopButton(ButtonState.Max);
        }
        else
        {
            maxGroupObject.SetActive(false);

            DisplayRequirement((int)m_WeaponSaveData.nextUpgradeCount);            
            buttonText.text = GameData.Instance.text["MainUI_UpgradeButton"];
            buttonImage.sprite = upgradeButtonSprite;

            if (Global.Instance.CanDevelopWeapon(m_WeaponInfo, m_WeaponId, (int)m_WeaponSaveData.nextUpgradeCount) == true)
            {
                upgradeText.color = Color.white;
                SetDevelopButton(ButtonState.Upgrade);
            }
            else
            {
                upgradeText.color = m_UpgradeTextDisableColor;
                SetDevelopButton(ButtonState.Idle);
            }
        }        
    }

    private void SetDeveloping()
    {
        // A first development has nextUpgradeCount 0, which would index -1, so the name falls back
        // to entry 0.
        int upgradeIndex = (int)m_WeaponSaveData.nextUpgradeCount - 1;
        if (upgradeIndex < 0)
            upgradeIndex = 0;

        upgradeText.color = Color.gray;

        SetName(upgradeIndex);

        buttonGroupObject.SetActive(false);
        gageGroupObject.SetActive(true);
        developingGroupObject.SetActive(true);
        maxGroupObject.SetActive(false);
        
        upgradeRequireGroup.SetActive(false);
        developRequireGroup.SetActive(false);

        lockedImage.enabled = false;

        // A count above 0 means an owned weapon is being upgraded, so its normal icon and the
        // upgrade gauge are shown; otherwise the schematic icon and develop gauge are shown.
        if ((int)m_WeaponSaveData.nextUpgradeCount > 0)
        {            
            SetIconSprite(false);
            gageImage.sprite = upgradeGageSprite;
            weaponBackLightImage.enabled = true;            
        }
        else 
        {            
            SetIconSprite(true);
            gageImage.sprite = developGageSprite;
            weaponBackLightImage.enabled = false;
        }
    }

    private void SetName(int upgradeIndex)
    {
        nameText.text = GameData.Instance.text[m_WeaponInfo.upgradeInfoArray[upgradeIndex].nameTextId];
        Utils.SetWeaponUpgradeLevelText(upgradeLevelBg, upgradeLevelText, upgradeIndex);
    }

    private void SetIconSprite(bool isSchematic)
    {
        if (isSchematic == true)
        {
            string spriteName = m_WeaponId + "_Schematic";

            iconImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", spriteName);
        }
        else
        {
            iconImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", m_WeaponId);
        }

        iconImage.GetComponent<AtlasPivotToPositionOnce>().Init();
    }

    /// <summary>
    /// Button modes for SetDevelopButton; only Develop and Upgrade attach a click listener.
    /// </summary>
    public enum ButtonState
    {
        Idle,
        Develop,
        Upgrade,
        Max
    }

    private void SetDevelopButton(ButtonState buttonState)
    {
        // Load runs many times on the same panel, so old listeners are dropped first; otherwise
        // one click would start development once per earlier load.
        developButton.onClick.RemoveAllListeners();

        switch (buttonState)
        {
            // Idle shows a disabled button that still catches raycasts; Max leaves it interactable
            // but lets raycasts pass through, so it gets no clicks.
            case ButtonState.Idle:
                buttonTextAnimator.SetTrigger(MetaData.k_Hash_Deactive);
                developButton.interactable = false;
                developButtonCanvasGroup.blocksRaycasts = true;         
                upgradeLightObject.SetActive(false);
                break;

            case ButtonState.Develop:
                buttonTextAnimator.SetTrigger(MetaData.k_Hash_Develop);
                developButton.interactable = true;
                developButtonCanvasGroup.blocksRaycasts = true;                
                developButton.onClick.AddListener(() => OnButtonClicked());
                upgradeLightObject.SetActive(false);
                break;

            // Upgrade differs from Develop only in the animator trigger and the upgrade light.
            case ButtonState.Upgrade:
                buttonTextAnimator.SetTrigger(MetaData.k_Hash_Idle);
                developButton.interactable = true;
                developButtonCanvasGroup.blocksRaycasts = true;                
                developButton.onClick.AddListener(() => OnButtonClicked());
                upgradeLightObject.SetActive(true);
                break;

            case ButtonState.Max:
                buttonTextAnimator.SetTrigger(MetaData.k_Hash_Idle);
                developButton.interactable = true;
                developButtonCanvasGroup.blocksRaycasts = false;
                upgradeLightObject.SetActive(false);
                break;
        }
    }

    private void OnButtonClicked()
    {
        SoundManager.Instance.PlayEffect(developClip);

        // Gold and the schematic count both come from the entry at nextUpgradeCount, read before
        // DevelopingWeapon runs, so both belong to the step being started.
        PayGold((int)m_WeaponSaveData.nextUpgradeCount);

        Global.Instance.DevelopingWeapon(m_WeaponId, m_WeaponInfo.upgradeInfoArray[(int)m_WeaponSaveData.nextUpgradeCount].schematicCount, m_WeaponSaveData);
        Global.Instance.RemoveWeaponUpgradeMarks();
        SceneSingleton<MainMenuManager>.Instance.RefreshInventoryTabMark();

        // The search starts at the parent, finding the weapon panel above this one so it refreshes
        // its icon for this weapon.
        transform.parent.GetComponentInParent<WeaponPanel>().ResetWeaponIconState(m_WeaponId);

        // Reloads so the view reflects what DevelopingWeapon changed, before the saves and cloud
        // save.
        Reset();

        Global.Instance.SaveResources();
        Global.Instance.SaveWeapons();
        Global.Instance.SaveItems();

        NativeManager.Instance.SaveDataToCloud_Auto();        
    }

    private void PayGold(int upgradeCount)
    {
        // The spend is also reported as a gold economy event.
        int cost = m_WeaponInfo.upgradeInfoArray[upgradeCount].cost;
        Global.Instance.DecreaseTotalGold(cost);

        GlobalUi.Instance.spectrum.EconomySinkEvent("items", "start_upgrade", m_WeaponId, "gold", cost);
    }

    private void DisplayRequirement(int upgradeCount)
    {
        // Owned pieces for this weapon against the count the step requires; both feed the gauge
        // and the count texts.
        int itemCount = (int)Global.Instance.GetItemCount(m_WeaponId);
        int maxItemCount = m_WeaponInfo.upgradeInfoArray[upgradeCount].schematicCount;

        if (upgradeCount == 0)
        {
            upgradeRequireGroup.SetActive(false);
            developRequireGroup.SetActive(true);

            // Rich text: the develop level is pink when the player's level is below it, cyan
            // otherwise.
            string levelColor = m_WeaponInfo.developLevel > Global.Instance.level ? "<color=#FF0072>" : "<color=#10FFFF>";
            developLimitLevelText.text = levelColor + GameData.Instance.text["Level"] + " " + m_WeaponInfo.developLevel.ToString() + "</color> " + GameData.Instance.text["MainUI_WeaponUpgradeLevelSuffix"];

            SetPieceGage(itemCount, maxItemCount, schematicPieceGage, schematicPieceLightGage);            

            schematicPieceCountText.text = itemCount.ToString();
            schematicPieceMaxCountText.text = maxItemCount.ToString();
        }
        else
        {
            upgradeRequireGroup.SetActive(true);
            developRequireGroup.SetActive(false);

            int cost = m_WeaponInfo.upgradeInfoArray[upgradeCount].cost;
            string upgradeTextId = m_WeaponInfo.upgradeInfoArray[upgradeCount].upgradeTextId;

            // A zero cost hides the coin and price; a cost above the gold total turns the price
            // the insufficient color.
            if (cost > 0)
            {
                goldCoinImage.enabled = true;
                costGoldText.enabled = true;

                costGoldText.text = cost.ToString("#,##0");
                costGoldText.color = cost > (int)Global.Instance.totalGold ? k_InsufficientColor : k_SufficientGoldColor;
            }
            else
            {
                goldCoinImage.enabled = false;
                costGoldText.enabled = false;
            }

            SetPieceGage(itemCount, maxItemCount, schematicUpgradePieceGage, schematicUpgradePieceLightGage);

            schematicUpgradePieceCountText.text = itemCount.ToString();
            schematicUpgradePieceMaxCountText.text = maxItemCount.ToString();

            // An entry without an upgrade text id shows an empty string instead of a lookup.
            upgradeText.text = string.IsNullOrEmpty(upgradeTextId) == true ? string.Empty : GameData.Instance.text[upgradeTextId];
        }
    }

    private void SetPieceGage( int count, int maxCount, Image gage, Image gageLight )
    {
        // With no pieces, both gauges are hidden whatever maxCount is.
        if( count == 0 )
        {
            gage.enabled = false;
            gageLight.enabled = false;

            return;
        } else
        {
            gage.enabled = true;
            gageLight.enabled = true;

            // Example: 3 of 10 gives 0.3, and 15 of 10 is capped at 1. A maxCount of 0 divides to
            // infinity, which is also capped at 1.
            float ratio = (float)count / (float)maxCount;            
            ratio = Mathf.Min(1, ratio);

            gage.rectTransform.sizeDelta = new Vector2(m_DefaultGageFillerSize.x * ratio, m_DefaultGageFillerSize.y);
            // Example: with a stored light width of 200, ratio 0.5 gives 100 + 28 = 128.
            gageLight.rectTransform.sizeDelta = new Vector2(m_DefaultGageLightSize.x * ratio + k_GageLightSpace, m_DefaultGageLightSize.y);
        }        
    }

    /// <summary>
    /// Opens the develop skip popup for this weapon id, with no callbacks.
    /// </summary>
    public void OnWatchedAd()
    {
        SceneSingleton<MainMenuPopupManager>.Instance.ShowWeaponDevelopSkipPopup(m_WeaponId, null, null, null);
    }

    private void Update()
    {
        // Each frame while developing, the duration comes from the step at nextUpgradeCount, and
        // elapsed time is cut to whole seconds.
        if (m_WeaponSaveData.state == Global.WeaponState.Developing)
        {
            float totalTime = m_WeaponInfo.upgradeInfoArray[(int)m_WeaponSaveData.nextUpgradeCount].time;
            float currentTime = (int)Utils.GetElapsedTime(m_WeaponSaveData.developStartTime).TotalSeconds;

            // Once the duration has passed, the gauge and text stop updating and keep their last
            // values.
            if (currentTime <= totalTime)
            {
                gageScaleController.SetValue(currentTime, totalTime, true);

                remainTimeText.text = Utils.GetRemainTimeText(m_WeaponSaveData.developStartTime.AddSeconds(1), m_WeaponInfo.upgradeInfoArray[(int)m_WeaponSaveData.nextUpgradeCount].time);
            }
        }
    }
}
