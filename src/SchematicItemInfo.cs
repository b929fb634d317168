/*
 * Shows one weapon schematic that can be bought with platinum coins: its upgrade level, a gauge of
 * owned pieces against what the next upgrade needs, and a price button. Load finds the weapon's
 * save record, or makes a closed placeholder when the player has none, reads the weapon data and
 * then calls Reset to draw the row. Load must run before Reset or any click, because both read the
 * fields it sets. A click opens the cash shop when coins are short, or asks for confirmation. A
 * confirmed purchase spends coins, adds one piece, saves, logs the event and asks the parent
 * SchematicBuyPanel to reset.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class SchematicItemInfo : MonoBehaviour
{
    public Image schematicImage;
    public Image platinumCoinImage;
    public Text platinumCoinText;
    public Image gageImage;
    public Text gageText;
    public Image upgradeLevelBg;
    public Text upgradeLevelText;

    private Button m_Button;
    /// <summary>
    /// Full gauge size, captured in Awake. SetPieceGage scales only the width from it, so repeated
    /// calls never shrink an already shrunk gauge.
    /// </summary>
    private Vector2 m_DefaultGageSize;
	
	private string m_SchematicItemId;
	private WeaponInfo m_WeaponInfo;
	private WeaponSaveData m_WeaponSaveData;
    private ObscuredInt m_PlatinumCoinCost;

    private SchematicBuyPanel m_schematicBuyPanel;
	
	private void Awake()
    {
        m_Button = GetComponent<Button>();
        m_DefaultGageSize = gageImage.rectTransform.sizeDelta;
    }
	
	public void Load(string schematicItemId)
	{
        // Cached because both the purchase popup and the cash-shop popup refresh through this
        // parent panel.
        m_schematicBuyPanel = GetComponentInParent<SchematicBuyPanel>();
		m_SchematicItemId = schematicItemId;
		
		if(Global.Instance.ContainsWeapon(m_SchematicItemId))
		{
			m_WeaponSaveData = Global.Instance.GetWeapon(m_SchematicItemId);
		}
		else
		{
			// A weapon the player does not own yet gets a placeholder at upgrade count 0, so Reset
			// shows the first upgrade's piece requirement.
			m_WeaponSaveData = new WeaponSaveData() 
			{
				nextUpgradeCount = 0,
				state = Global.WeaponState.Closed
			};
		}
		
		m_WeaponInfo = GameData.Instance.weapons[m_SchematicItemId];

        Reset();
    }
    
    public void Reset()
    {
        string iconId = m_SchematicItemId + "_Schematic";
        schematicImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", iconId);
        schematicImage.SetNativeSize();

        m_PlatinumCoinCost = Global.Instance.GetCoinCostBuySchematic(m_SchematicItemId);

        // nextUpgradeCount is the index of the upgrade still to buy, so the level shown is one
        // less, clamped at 0. For example, counts 0 and 1 both show level 0, and count 3 shows
        // level 2.
        int upgradeLevel = m_WeaponSaveData.nextUpgradeCount - 1;
        if (upgradeLevel < 0)
        {
            upgradeLevel = 0;
        }

        int maxUpgradeCount = m_WeaponInfo.upgradeInfoArray.Length;

        Utils.SetWeaponUpgradeLevelText(upgradeLevelBg, upgradeLevelText, upgradeLevel);

        // Once nextUpgradeCount reaches the length of upgradeInfoArray there is no next entry to
        // index. The gauge is then drawn full (10 of 10), the price is hidden and the button is
        // disabled.
        if (m_WeaponSaveData.nextUpgradeCount >= maxUpgradeCount)
        {
            SetPieceGage(10, 10);
            gageText.text = GameData.Instance.text["MainUI_MaxLevel"];
            platinumCoinImage.gameObject.SetActive(false);
            platinumCoinText.gameObject.SetActive(false);
            m_Button.interactable = false;
        }
        else
        {
            int count = Global.Instance.GetItemCount(m_SchematicItemId);
            // The piece requirement of the next upgrade. For example, 7 owned of 10 needed shows
            // "7/10" and a gauge at 70% width.
            int maxCount = m_WeaponInfo.upgradeInfoArray[m_WeaponSaveData.nextUpgradeCount].schematicCount;
            SetPieceGage(count, maxCount);
            gageText.text = count + "/" + maxCount;
            platinumCoinImage.gameObject.SetActive(true);
            platinumCoinText.gameObject.SetActive(true);
            
            platinumCoinText.text = m_PlatinumCoinCost.ToString();
            // The red price is only a warning. The button stays interactable so that OnButtonClick
            // can send a player who is short to the cash shop.
            platinumCoinText.color = Global.Instance.platinumCoin < m_PlatinumCoinCost ? Color.red : Color.white;
            m_Button.interactable = true;
        }
    }

    private void SetPieceGage(int count, int maxCount)
    {
        float rate = (float)count / (float)maxCount;
        // Capped at 1 so that owning more pieces than needed never stretches the gauge past its
        // default width; 12 of 10 draws full width.
        rate = Mathf.Min(1, rate);

        gageImage.rectTransform.sizeDelta = new Vector2(m_DefaultGageSize.x * rate, m_DefaultGageSize.y);
    }

    public void OnButtonClick()
    {
        // When coins are short, the cash shop opens instead, with the parent panel refresh as its
        // callback.
        if (Global.Instance.platinumCoin < m_PlatinumCoinCost)
        {
            GlobalUi.Instance.globalPopup.ShowCashShopPopupPanel(RefreshSchematicBuyPanel, null);
            return;
        }

        // The weapon is named by the name text of its first upgrade entry.
        string message = string.Format(GameData.Instance.text["ShopUI_PurchaseSchematicPiece"], GameData.Instance.text[GameData.Instance.weapons[m_SchematicItemId].upgradeInfoArray[0].nameTextId]);
        SceneSingleton<MainMenuPopupManager>.Instance.ShowCostCoinPopupPanel(message, m_PlatinumCoinCost.ToString(), BuySchematic, null);
    }

    private void BuySchematic()
    {
        // The balance returned by the decrease is passed on to the economy sink event below.
        int beforeCoin = Global.Instance.DecreasePlatinumCoin(m_PlatinumCoinCost);
        Global.Instance.AddItem(m_SchematicItemId, 1);
        Global.Instance.IncreaseBuySchematic(m_SchematicItemId);

        // Resources, items and schematic purchase counts are saved separately, then a cloud save
        // is requested.
        Global.Instance.SaveResources();
        Global.Instance.SaveItems();
        Global.Instance.SaveShopSchematics();
        NativeManager.Instance.SaveDataToCloud_Auto();

        GlobalUi.Instance.spectrum.EconomySinkEvent_FreeAndPaidCoin("shop", "purchase_schematic_part", m_SchematicItemId, m_PlatinumCoinCost, beforeCoin);
        Global.Instance.IncreaseLog("BuytSchematic", 1, string.Empty);

        string message = string.Format(GameData.Instance.text["ShopUI_PurchaseComplete"], GameData.Instance.text[GameData.Instance.weapons[m_SchematicItemId].upgradeInfoArray[0].nameTextId]);
        // The parent panel refresh is handed to the completion popup as its callback.
        SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperAchievementClearPopup(message, 3f, RefreshSchematicBuyPanel);
    }
    
    private void RefreshSchematicBuyPanel()
    {
        m_schematicBuyPanel.Reset();
    }
}
