/*
 * Builds the shop weapon list the first time the panel is enabled and only refreshes it on later
 * enables. An entry is created only for a shop weapon whose stage has been cleared at least once,
 * and entries marked new are moved to the top. A schematic buy panel is placed above all of them,
 * so child 0 is that panel, which Refresh relies on. Selecting a weapon switches the parent
 * scroller to tab 2 and loads the detail panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponBuyPanel : MonoBehaviour
{
    public Transform weaponListTransform;
    public GameObject shopWeaponInfoPrefab;

    public WeaponBuyDetailPanel weaponBuyDetailPanel;

    public HorizontalScroller parentHorizontalScroller;

    public GameObject schematicBuyPanelPrefab;

    private float m_ListShowPosition;

    void Awake()
    {
    }

    private void OnEnable()
    {
        // The list is filled before the scroll position is set; m_ListShowPosition of 0 returns it
        // to the top on every enable.
        LoadShopWeaponList();
        m_ListShowPosition = 0;
        SetScrollPosition();
    }
    
    private void OnDisable()
    {
        // Clears every shop weapon new mark once the list is left.
        NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.ShopWeapon);

        if (SceneSingleton<MainMenuManager>.hasInstance)
            SceneSingleton<MainMenuManager>.Instance.RefreshShopTabMark();
    }

    private void LoadShopWeaponList()
    {
        // Existing children mean the list was already built, so stages cleared since then add no
        // entries here.
        if (weaponListTransform.childCount > 0)
        {
            Refresh();
            return;
        }

        // Pushing in dictionary order and then popping each onto the front keeps that order: new
        // A, B, C pop as C, B, A, giving A, B, C at the top.
        Stack<Transform> newShopWeaponTransformStack = new Stack<Transform>();

        foreach (var pair in GameData.Instance.shopWeapons)
        {
            if(Global.Instance.GetStageTotalClearCount(pair.Value.stageId) > 0)
            {
                string shopWeaponId = pair.Key;

                GameObject newObject = Instantiate(shopWeaponInfoPrefab);
                newObject.transform.SetParent(weaponListTransform, false);

                ShopWeaponInfoPanel shopWeaponInfoPanel = newObject.GetComponent<ShopWeaponInfoPanel>();
                shopWeaponInfoPanel.Load(shopWeaponId);

                if (NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.ShopWeapon, shopWeaponId) == true)
                    newShopWeaponTransformStack.Push(newObject.transform);
            }
        }

        int count = newShopWeaponTransformStack.Count;
        for(int i=0; i<count; ++i)
        {
            newShopWeaponTransformStack.Pop().SetAsFirstSibling();
        }

        GameObject schematicBuyPanelObject = Instantiate(schematicBuyPanelPrefab);
        schematicBuyPanelObject.transform.SetParent(weaponListTransform, false);

        SchematicBuyPanel schematicBuyPanel = schematicBuyPanelObject.GetComponent<SchematicBuyPanel>();
        schematicBuyPanel.Load();
        // Moved to the front after the new entries, so it sits above them.
        schematicBuyPanelObject.transform.SetAsFirstSibling();
    }

    private void SetScrollPosition()
    {
        RectTransform content = weaponListTransform.GetComponent<RectTransform>();
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, m_ListShowPosition);
    }

    private void Refresh()
    {
        for (int i=0; i<weaponListTransform.childCount; i++)
        {
            // Child 0 is the schematic panel; every other child is a weapon entry.
            if (i == 0)
                weaponListTransform.GetChild(i).GetComponent<SchematicBuyPanel>().Reset();
            else
                weaponListTransform.GetChild(i).GetComponent<ShopWeaponInfoPanel>().Reset();
        }
    }

    public void SelectShopWeapon(string shopWeaponId)
    {
        parentHorizontalScroller.GotoTab(2);
        weaponBuyDetailPanel.Load(shopWeaponId);
    }
}
