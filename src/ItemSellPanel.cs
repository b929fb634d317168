/*
 * Lists the player's sellable items as pooled ItemInfoPanel rows and sells them singly, all at
 * once or materials only. Rows move between a free pool and a used list: OnEnable builds one row
 * per saved item, OnDisable returns every row, and sales return sold rows. Bulk sells first show a
 * confirmation popup with the gold total; the chosen callback then removes the items, adds gold,
 * saves and reports the sale.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ItemSellPanel : MonoBehaviour
{
	public ScrollRect scrollRect;
	public GridLayoutGroup itemListGridGroup;

	public GameObject itemInfoPrefab;
	
	/// <summary>
	/// Free pool of inactive rows reused before any new prefab is instantiated.
	/// </summary>
	List<ItemInfoPanel> m_ItemInfoPanelList;
	List<ItemInfoPanel> m_usedItemInfoPanelList;

	void OnEnable()
	{
		if (m_ItemInfoPanelList == null)
		{
			m_ItemInfoPanelList = new List<ItemInfoPanel>();
			m_usedItemInfoPanelList = new List<ItemInfoPanel>();
		}

		// The grid is disabled while rows are added and re-enabled afterwards, and the list is
		// then scrolled back to its start.
		itemListGridGroup.enabled = false;
		
		foreach (KeyValuePair<string, ItemSaveData> entry in Global.Instance.GetItems())
		{
			MakeItemInfoPanel(entry.Key, (int)entry.Value.itemCount);
		}

		scrollRect.StopMovement();
        itemListGridGroup.enabled = true;
        
        ((RectTransform)itemListGridGroup.transform).anchoredPosition = Vector2.zero;
	}
	
	void OnDisable()
	{
		// Moves every used row back to the free pool and hides it, so the next OnEnable rebuilds
		// from current item data.
		while(m_usedItemInfoPanelList.Count > 0)
		{
			ItemInfoPanel panel = m_usedItemInfoPanelList[0];			
			m_ItemInfoPanelList.Add(panel);
			m_usedItemInfoPanelList.RemoveAt(0);
			panel.gameObject.SetActive(false);
		}
	}

	void MakeItemInfoPanel(string itemId, int count)
	{
		// Schematic items never get a row, so they are never sold here.
		if (GameData.Instance.items[itemId].itemType=="Schematic")
			return;

		ItemInfoPanel panel;

		if (m_ItemInfoPanelList.Count > 0)
		{
			panel = m_ItemInfoPanelList[0];
			m_ItemInfoPanelList.RemoveAt(0);
		}
		else
		{
			GameObject goNew = (GameObject)Instantiate(itemInfoPrefab);
			panel = goNew.GetComponent<ItemInfoPanel>();			
		}
		panel.gameObject.SetActive(true);
		m_usedItemInfoPanelList.Add(panel);

		// Passing false keeps the row's local layout values instead of its world position when
		// reparenting.
		panel.transform.SetParent(itemListGridGroup.transform, false);

		panel.Load(itemId, count);
	}

	/// <summary>
	/// Updates only the first row with a matching id; the break right after removing it keeps the
	/// foreach from continuing over a list it just changed.
	/// </summary>
	public void RefreshItem(string itemId, int sellCount)
	{
		foreach(ItemInfoPanel panel in m_usedItemInfoPanelList)
		{
			if (panel.itemId == itemId)
			{
				panel.itemCount -= sellCount;
				// A count of zero or less returns the row to the pool; otherwise only the count
				// text changes.
				if (panel.itemCount <=0)
				{
					panel.gameObject.SetActive(false);
					m_ItemInfoPanelList.Add(panel);
					m_usedItemInfoPanelList.Remove(panel);
				}
				else
				{
					panel.RefreshItemCount();
				}
				break;
			}
		}
	}

	public void OnSellAll()
	{
		int getGold = 0;
		foreach(ItemInfoPanel panel in m_usedItemInfoPanelList)
		{
			getGold += (panel.itemInfo.sellPrice * panel.itemCount);
		}
		// A zero total shows a notice instead of a confirmation, with no callback.
		if (getGold == 0)
		{
			SceneSingleton<MainMenuPopupManager>.Instance.ShowNormalPopup(GameData.Instance.text["Popup_NoHaveItem"],false, null);
		}
		else
		{
			string message = string.Format(GameData.Instance.text["Popup_DoYouSellAllItem"], getGold.ToString("#,##0"));
			SceneSingleton<MainMenuPopupManager>.Instance.ShowNormalPopup(message, false, SellAllItem);
		}
	}
	public void OnSellAllMaterial()
	{
		int getGold = 0;

		foreach(ItemInfoPanel panel in m_usedItemInfoPanelList)
		{
			if (panel.itemInfo.itemType == "Material")
			{
				getGold += (panel.itemInfo.sellPrice * panel.itemCount);
			}
		}
		if (getGold == 0)
		{
			SceneSingleton<MainMenuPopupManager>.Instance.ShowNormalPopup(GameData.Instance.text["Popup_NoHaveMaterialItem"],false, null);
		}
		else
		{
			string message = string.Format(GameData.Instance.text["Popup_DoYouSellAllMaterialItem"], getGold.ToString("#,##0"));
			SceneSingleton<MainMenuPopupManager>.Instance.ShowNormalPopup(message, false, SellAllMaterialItem);
		}
	}

	void SellAllItem()
	{
		SellItems(false);
	}

	void SellAllMaterialItem()
	{
		SellItems(true);
	}

	/// <summary>
	/// Sold rows are gathered in sellList first, because removing them from the used list inside
	/// the first loop would break its enumeration.
	/// </summary>
	void SellItems(bool onlyMaterial)
	{
		List<ItemInfoPanel> sellList = new List<ItemInfoPanel>();
		int getGold = 0;

		foreach(ItemInfoPanel panel in m_usedItemInfoPanelList)
		{
			if (onlyMaterial)
			{
				if (panel.itemInfo.itemType != "Material")
				{
					continue;
				}
			}
			getGold += (panel.itemInfo.sellPrice * panel.itemCount);
			Global.Instance.RemoveItem(panel.itemId, panel.itemCount);
			sellList.Add(panel);
		}

        foreach (ItemInfoPanel panel in sellList)
        {
            panel.gameObject.SetActive(false);
            m_ItemInfoPanelList.Add(panel);
            m_usedItemInfoPanelList.Remove(panel);
        }

        // Gold is added before saving so the saves include both the removed items and the new
        // total.
        Global.Instance.IncreaseTotalGold(getGold);
        Global.Instance.SaveItems();
        Global.Instance.SaveResources();
        NativeManager.Instance.SaveDataToCloud_Auto();
		GlobalUi.Instance.spectrum.EconomySourceEvent("shop", "sell_scrap", string.Empty, "gold", getGold, (int)Global.Instance.totalGold);

		SceneSingleton<MainMenuManager>.Instance.RefreshShopTabMark();

		SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperGoldIncreasePopup(string.Format(GameData.Instance.text[ "Popup_GainGold" ], getGold.ToString("#,##0")), 1f, null);
	}
}
