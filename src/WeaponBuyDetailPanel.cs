/*
 * Shows one shop weapon with its name, level, icon, manual object and price, and runs its
 * purchase. Load fills the view from game data, and Reset sets the price icon, price text and buy
 * button from the player's balance. A click passes through a confirmation popup and then a buy
 * popup. That popup's callback, FinishDevelopWeapon, spends the currency, adds and saves the
 * weapon, and shows an obtain popup whose callback presses the back button.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
public class WeaponBuyDetailPanel : MonoBehaviour
{
    /// <summary>
    /// Price text color used when the balance cannot cover the price.
    /// </summary>
    private static Color k_InsufficientColor = new Color(1.0f, 0.0f, 0.447f);

    public Image priceIconImage;
    public Sprite goldSprite;
    public Sprite platinumCoinSprite;

    public Text priceText;

    
    public Text nameText;
    public Text levelText;

    public Image weaponIcon;
    public Transform weaponManualTransform;

    public Button buyButton;

    public HorizontalButton backButtion;

    private string m_ShopWeaponId;
    private ShopWeaponInfo m_ShopWeaponInfo;
    private string m_WeaponId;

    private Color m_PriceSufficientColor;

    public void Awake()
    {
        // Read before any Reset recolors the text, so it keeps the prefab's color for the
        // sufficient case.
        m_PriceSufficientColor = priceText.color;
        buyButton.onClick.AddListener(() =>
            {
                OnButtonClick();    
            });
    }

    private void OnDisable()
    {
        // Clears the new mark for the weapon last shown and refreshes the shop tab mark when a
        // main menu manager exists in the scene.
        NewMarkManager.Instance.RemoveShopWeaponLevel(m_ShopWeaponId, true);

        if (SceneSingleton<MainMenuManager>.hasInstance)
            SceneSingleton<MainMenuManager>.Instance.RefreshShopTabMark();
    }

    public void Load(string shopWeaponId)
    {
        // The same weapon again skips the rebuild and only refreshes price and button, since the
        // balance may have changed.
        if (m_ShopWeaponId == shopWeaponId)
        {
            Reset();
            return;
        }

        m_ShopWeaponId = shopWeaponId;
        m_ShopWeaponInfo = GameData.Instance.shopWeapons[m_ShopWeaponId];

        m_WeaponId = m_ShopWeaponInfo.weaponId;
        WeaponInfo weaponInfo = GameData.Instance.weapons[m_WeaponId];

        // The name comes from upgrade entry 0.
        nameText.text = GameData.Instance.text[weaponInfo.upgradeInfoArray[0].nameTextId];
        levelText.text = GameData.Instance.text["Level"] + " " + m_ShopWeaponInfo.level;

        weaponIcon.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", m_WeaponId);
        weaponIcon.SetNativeSize();

        // Only one manual object is kept under the holder; the previous one is destroyed before
        // the new one is added.
        if (weaponManualTransform.childCount > 0)
            Destroy(weaponManualTransform.GetChild(0).gameObject);

        // For a weapon id Rifle this loads the Resources path
        // Weapons/ShopWeaponManuals/RifleManual.
        string weaponManualAssetPath = ("Weapons/ShopWeaponManuals/") + m_WeaponId + "Manual";
        GameObject weaponManualObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(weaponManualAssetPath));
        weaponManualObject.transform.SetParent(weaponManualTransform, false);

        Reset();
    }

    public void OnShowDescriptionPopup()
    {
        SceneSingleton<MainMenuPopupManager>.Instance.ShowItemBuyDescriptionPopup(GameData.Instance.text[GameData.Instance.weapons[m_WeaponId].descriptionTextId], nameText.text, null);
    }

    private void Reset()
    {
        // A platinum coin price takes precedence; gold is shown only when the platinum cost is
        // zero or less.
        if (m_ShopWeaponInfo.costPlatinumCoin > 0)
        {
            priceIconImage.sprite = platinumCoinSprite;
            // Formats with digit grouping, e.g. 12500 as 12,500 under an English culture.
            priceText.text = m_ShopWeaponInfo.costPlatinumCoin.ToString("#,##0");
            SetButtonInteracable(Global.Instance.platinumCoin < m_ShopWeaponInfo.costPlatinumCoin);
        }
        else
        {
            priceIconImage.sprite = goldSprite;
            priceText.text = m_ShopWeaponInfo.costGold.ToString("#,##0");
            SetButtonInteracable(Global.Instance.totalGold < m_ShopWeaponInfo.costGold);
        }
    }

    /// <summary>
    /// The argument is true when the balance is below the price; the price then takes the
    /// insufficient color and the button is disabled.
    /// </summary>
    private void SetButtonInteracable(bool canBuy)
    {
        if (canBuy == true)
        {
            priceText.color = k_InsufficientColor;
            buyButton.interactable = false;
        }
        else
        {
            priceText.color = m_PriceSufficientColor;
            buyButton.interactable = true;
        }
    }

    public void OnButtonClick()
    {
        // The weapon name is put into the localized Popup_BuyWeapon text; confirming calls
        // StartDevelopWeapon.
        string message = Utils.SelectPostPosition(string.Format(GameData.Instance.text["Popup_BuyWeapon"], nameText.text));
        SceneSingleton<MainMenuPopupManager>.Instance.ShowNormalPopup(message, false, StartDevelopWeapon, null);
    }

    private void StartDevelopWeapon()
    {
        SceneSingleton<MainMenuPopupManager>.Instance.ShowBuyWeaponPopup(FinishDevelopWeapon);
    }

    /// <summary>
    /// Spends the same currency Reset chose to show and reports it as an economy event. It then
    /// adds the weapon and saves resources and weapons before the obtain popup and the cloud save.
    /// </summary>
    private void FinishDevelopWeapon()
    {
        if (m_ShopWeaponInfo.costPlatinumCoin > 0)
        {
            ObscuredInt balance = Global.Instance.DecreasePlatinumCoin(m_ShopWeaponInfo.costPlatinumCoin);
            GlobalUi.Instance.spectrum.EconomySinkEvent_FreeAndPaidCoin("shop", "purchase_item", m_WeaponId, m_ShopWeaponInfo.costPlatinumCoin, balance);
        }
        else
        {
            Global.Instance.DecreaseTotalGold(m_ShopWeaponInfo.costGold);
            GlobalUi.Instance.spectrum.EconomySinkEvent("shop", "purchase_item", m_WeaponId, "gold", m_ShopWeaponInfo.costGold);
        }
        
        Global.Instance.IncreaseLog("BuyWeapon", 1, string.Empty);
        Global.Instance.AddWeapon(m_WeaponId, false);
        Global.Instance.SaveResources();

        Global.Instance.SaveWeapons();

        SceneSingleton<MainMenuPopupManager>.Instance.ShowWeaponObtainPopup(m_WeaponId, ObtainedWeapon);

        NativeManager.Instance.SaveDataToCloud_Auto();
    }

    /// <summary>
    /// Leaves the detail view through the back button's own click handler.
    /// </summary>
    private void ObtainedWeapon()
    {
        backButtion.OnButtonClick();
    }
}
