/*
 * Shows one shop weapon entry: its name, required level, icon and a price in platinum coins or
 * gold. Clicks are forwarded to the parent WeaponBuyPanel. Load reads the entry and weapon data,
 * sets the fixed texts and the price, then calls Reset. Reset greys out and blocks the entry when
 * the weapon is already Open or the player's level is too low, and colours the level and price by
 * whether they are met. It ends with a coroutine that updates the new mark.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopWeaponInfoPanel : MonoBehaviour 
{
    public Image priceIconImage;
    public Sprite goldSprite;
    public Sprite platinumCoinSprite;

    public Text priceText;

    public GameObject exclamationMarkObject;
    public GameObject newMarkObject;

    public Text nameText;
    public Text levelText;
    public Image weaponIcon;

    public ImageSizeLimiter imageSizeLimiter;

    public GameObject deactiveObject;
    public GameObject soldOutObject;

    private string m_ShopWeaponId;
	private WeaponBuyPanel m_WeaponBuyPanel;
	
	private ShopWeaponInfo m_ShopWeaponInfo;
	private string m_WeaponId;
	
	private CanvasGroup m_CanvasGroup;
	private Button m_Button;

    private Color m_PriceSufficientColor;
    /// <summary>
    /// A shared colour for an unmet level or an unaffordable price. The normal colours are read
    /// from the texts in Awake, so Awake must run before Reset.
    /// </summary>
    private static Color k_InsufficientColor = new Color(1f, 0f, 0.447f);
    private Color m_LevelSufficientColor;

    private void Awake()
	{
	    m_CanvasGroup = GetComponent<CanvasGroup>();
	    m_Button = GetComponent<Button>();

	    m_PriceSufficientColor = priceText.color;
	    m_LevelSufficientColor = levelText.color;
    }
	
	public void Load(string shopWeaponId)
	{
        m_WeaponBuyPanel = GetComponentInParent<WeaponBuyPanel>();
		m_ShopWeaponId = shopWeaponId;

	    m_ShopWeaponInfo = GameData.Instance.shopWeapons[m_ShopWeaponId];
		m_WeaponId = m_ShopWeaponInfo.weaponId;
		
		WeaponInfo weaponInfo = GameData.Instance.weapons[m_WeaponId];
		nameText.text = GameData.Instance.text[weaponInfo.upgradeInfoArray[0].nameTextId];
        levelText.text = GameData.Instance.text["Level"] + " " + m_ShopWeaponInfo.level;
        weaponIcon.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", m_WeaponId);

        imageSizeLimiter.ResetSize();

        // A positive platinum cost takes precedence; only otherwise is the gold cost shown, for
        // example 1500 as "1,500".
        if (m_ShopWeaponInfo.costPlatinumCoin > 0)
        {
            priceIconImage.sprite = platinumCoinSprite;
            priceText.text = m_ShopWeaponInfo.costPlatinumCoin.ToString("#,##0");
        }
        else
        {
            priceIconImage.sprite = goldSprite;
            priceText.text = m_ShopWeaponInfo.costGold.ToString("#,##0");
        }

	    m_Button.onClick.AddListener(delegate ()
	    {
	        OnButtonClick();
	    });

        Reset();
	}

    public void Reset()
    {
        var deactivated = false;

        // A weapon already in the Open state is shown as sold out and deactivated.
        if (Global.Instance.ContainsWeapon(m_WeaponId) && Global.Instance.GetWeapon(m_WeaponId).state == Global.WeaponState.Open)
        {
            soldOutObject.SetActive(true);
            deactivated = true;
        }
        else
        {
            soldOutObject.SetActive(false);
        }

        if (Global.Instance.level < m_ShopWeaponInfo.level)
        {
            deactivated = true;
            levelText.color = k_InsufficientColor;
        }
        else
        {
            levelText.color = m_LevelSufficientColor;
        }

        if (deactivated)
        {
            // With blocksRaycasts off the entry receives no clicks while deactivated.
            m_CanvasGroup.blocksRaycasts = false;
            deactiveObject.SetActive(true);
        }
        else
        {
            m_CanvasGroup.blocksRaycasts = true;
            deactiveObject.SetActive(false);
        }

        // Affordability is checked against the same currency that Load chose to display.
        if (m_ShopWeaponInfo.costPlatinumCoin > 0)
        {
            priceText.color = Global.Instance.platinumCoin < m_ShopWeaponInfo.costPlatinumCoin ? k_InsufficientColor : m_PriceSufficientColor;
        }
        else
        {
            priceText.color = Global.Instance.totalGold < m_ShopWeaponInfo.costGold ? k_InsufficientColor : m_PriceSufficientColor;
        }

        StartCoroutine(DelayRefresh());
    }

    private IEnumerator DelayRefresh()
    {
        // The new mark is read at end of frame and again 0.3 seconds later, so a state change
        // within that window is picked up on the second read.
        yield return new WaitForEndOfFrame();
        SetNewMark();
        yield return new WaitForSeconds(0.3f);
        SetNewMark();
    }

    private void SetNewMark()
    {
        newMarkObject.SetActive(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.ShopWeapon, m_ShopWeaponId));
        // The exclamation mark is always hidden here.
        exclamationMarkObject.SetActive(false);
    }

    public void OnButtonClick()
    {
        m_WeaponBuyPanel.SelectShopWeapon(m_ShopWeaponId);
    }
}
