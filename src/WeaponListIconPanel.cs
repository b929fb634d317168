/*
 * Drives one weapon icon in the weapon list. It reads the weapon's static info and save data,
 * picks a schematic or weapon sprite from the save state, shows the new, upgrade and locked marks,
 * and forwards clicks to the owning WeaponPanel. Load must run first, because it sets the id,
 * info, save data and panel that every other method reads. Each frame, Update advances the
 * development gauge. On the frame the state turns from Developing to Open, it switches to the open
 * look, asks the panel to refresh its info, and may add or refresh an automatically gained
 * schematic icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WeaponListIconPanel : MonoBehaviour {
    public Image schematicBackImage;
    public Image weaponIconImage;
    public Image selectedImage;

    public GameObject gageObject;
    public GageScaleController gageScaleController;

    public GameObject newMarkObject;
    public GameObject exclamationMarkObject;
    public GameObject upgradeMarkObject;
    public GameObject lockedObject;

    private Button m_SelectButton;

    private string m_WeaponId;
    private WeaponInfo m_WeaponInfo;
    /// <summary>
    /// For schematic icons this is a new local record, so a state change stored elsewhere does not
    /// reach it.
    /// </summary>
    private WeaponSaveData m_WeaponSaveData;
    private WeaponPanel m_WeaponPanel;
    /// <summary>
    /// Holds the previous frame's state, which Update compares with the current state to see the
    /// Developing-to-Open change once.
    /// </summary>
    private Global.WeaponState m_PrevWeaponState;

    /// <summary>
    /// This tint is used while the icon is not the one shown in the info panel.
    /// </summary>
    private readonly Color m_UnselectedColor = new Color(0.5f, 0.5f, 0.5f);

    public WeaponSaveData weaponSaveData
    {
        get
        {
            return m_WeaponSaveData;
        }
    }

    void Awake()
    {
        m_SelectButton = GetComponent<Button>();
    }

    public void Load(string weaponId, bool isSchematic)
    {
        SetSelectMode(false);

        // The search starts at the parent and goes upward, so this object itself is skipped.
        m_WeaponPanel = transform.parent.GetComponentInParent<WeaponPanel>();

        m_WeaponId = weaponId;
        m_WeaponInfo = GameData.Instance.weapons[m_WeaponId];

        if (isSchematic)
        {
            m_WeaponSaveData = new WeaponSaveData()
            {
                nextUpgradeCount = 0,
                state = Global.WeaponState.Closed
            };
        }
        else
        {
            m_WeaponSaveData = Global.Instance.GetWeapon(m_WeaponId);
        }

        m_SelectButton.onClick.AddListener(() =>
        {
            OnSelectButtonClicked();
        });

        ChangeState();
    }

    public void RefreshMarks()
    {
        // Primary weapons use the primary mark categories, and any other weaponType falls back to
        // the secondary ones.
        if (m_WeaponInfo.weaponType == "Primary")
        {
            newMarkObject.SetActive(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.PrimaryWeapon, m_WeaponId));
            exclamationMarkObject.SetActive(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.PrimaryWeaponUpgrade, m_WeaponId));
        }
        else
        {
            newMarkObject.SetActive(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.SecondaryWeapon, m_WeaponId));
            exclamationMarkObject.SetActive(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.SecondaryWeaponUpgrade, m_WeaponId));
        }

        // A weapon in development shows neither mark. A developable weapon shows the upgrade mark
        // only once nextUpgradeCount is above zero. A weapon that cannot be developed shows the
        // lock only while nextUpgradeCount is zero.
        if (m_WeaponSaveData.state == Global.WeaponState.Developing)
        {
            upgradeMarkObject.SetActive(false);
            lockedObject.SetActive(false);
        }
        else if (Global.Instance.CanDevelopWeapon(m_WeaponInfo, m_WeaponId, m_WeaponSaveData.nextUpgradeCount))
        {
            lockedObject.SetActive(false);
            upgradeMarkObject.SetActive(m_WeaponSaveData.nextUpgradeCount != 0);
        }
        else
        {
            upgradeMarkObject.SetActive(false);
            lockedObject.SetActive(m_WeaponSaveData.nextUpgradeCount == 0);
        }
    }
        
    public void ChangeState()
    {
        // A state outside these three changes no sprite, but the marks are still refreshed.
        switch (m_WeaponSaveData.state)
        {
            case Global.WeaponState.Closed:
                SetClosed();
                break;

            case Global.WeaponState.Developing:
                SetDeveloping();
                break;

            case Global.WeaponState.Open:
                SetOpen();
                break;
        }
        RefreshMarks();
    }

    private void OnSelectButtonClicked()
    {
        m_WeaponPanel.SelectWeapon(m_WeaponId);
    }

    public void SetSelectMode(bool selected)
    {
        weaponIconImage.color = selected ? Color.white : m_UnselectedColor;
    }

    public void SelectWeapon(bool value)
    {
        selectedImage.enabled = value;
    }

    public void SetClosed()
    {
        gageObject.SetActive(false);
        SetIconSprite(true);
    }

    public void SetDeveloping()
    {
        gageObject.SetActive(true);
        // A first development (nextUpgradeCount 0) still shows the schematic, while an upgrade in
        // progress shows the real weapon icon.
        if (m_WeaponSaveData.nextUpgradeCount > 0)
        {
            SetIconSprite(false);
        }
        else
        {
            SetIconSprite(true);
        }
    }

    public void SetOpen()
    {
        gageObject.SetActive(false);
        SetIconSprite(false);
    }

    void SetIconSprite(bool isSchematic)
    {
        if (isSchematic)
        {
            schematicBackImage.enabled = true;
            // For example, id Rifle gives the sprite name Rifle_Schematic from the same
            // Ui/WeaponIcons set.
            string schematicSpriteName = m_WeaponId + "_Schematic";
            weaponIconImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", schematicSpriteName);
        }
        else
        {
            schematicBackImage.enabled = false;
            weaponIconImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", m_WeaponId);
        }
        weaponIconImage.GetComponent<AtlasPivotToPositionOnce>().Init();
    } 

    void Update()
    {
        if (m_WeaponSaveData.state == Global.WeaponState.Developing)
        {
            // nextUpgradeCount indexes the step being developed, so the gauge's full value is that
            // step's time.
            float maxTime = m_WeaponInfo.upgradeInfoArray[m_WeaponSaveData.nextUpgradeCount].time;
            // Elapsed time is cut to whole seconds; for example, 12.7 s gives 12. Once it passes
            // maxTime, the gauge is left unchanged.
            float currentTime = (int)Utils.GetElapsedTime(m_WeaponSaveData.developStartTime).TotalSeconds;
            if (currentTime <= maxTime)
            {
                gageScaleController.SetValue(currentTime, maxTime, true);
            }
        }
        else if (m_WeaponSaveData.state == Global.WeaponState.Open &&
            m_PrevWeaponState == Global.WeaponState.Developing)
        {
            SetOpen();
            m_WeaponPanel.ResetWeaponInfo(m_WeaponId);

            //自動入手判定は特にinventory周りで予期せず対応しているのでここ＋addの2か所
            if (!string.IsNullOrEmpty(m_WeaponInfo.autoGainItemId) && m_WeaponSaveData.nextUpgradeCount == 1)
            {
                ItemInfo itemInfo = GameData.Instance.items[m_WeaponInfo.autoGainItemId];
                if (itemInfo.itemType == "Schematic")
                {
                    // The item id is also used as a weapon id, so a schematic item shares its id
                    // with the weapon it unlocks.
                    WeaponInfo weaponInfo = GameData.Instance.weapons[m_WeaponInfo.autoGainItemId];
                    if (m_WeaponPanel.isPrimaryWeapon == (weaponInfo.weaponType == "Primary"))
                    {
                        // If the panel has no icon for that id, one is added as a schematic;
                        // otherwise only its info is reloaded.
                        if (!m_WeaponPanel.ContainsWeaponId(m_WeaponInfo.autoGainItemId))
                        {//初回のはず
                            m_WeaponPanel.AddWeapon(m_WeaponInfo.autoGainItemId, true);
                        }
                        else
                        {
                            m_WeaponPanel.ResetWeaponInfo(m_WeaponInfo.autoGainItemId);
                        }
                        RefreshMarks();//解禁と同時に自動設計図入手はないはず
                    }
                }
            }
        }
        // The state is recorded on every frame, whichever branch ran.
        m_PrevWeaponState = m_WeaponSaveData.state;
    }
}
