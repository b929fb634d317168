/*
 * Builds the helmet inventory grid. The first enable creates a row for each owned helmet plus
 * empty slots up to totalSlotCount and sizes the background; later enables only refresh the new
 * marks. SelectHelmet moves the highlight, writes Global.Instance.helmetId and updates the
 * main-menu icon. Reset destroys the generated rows and rebuilds them if the panel is active.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class HelmetPanel : MonoBehaviour
{
    public Transform helmetListTransform;
    public GameObject helmetInfoPrefab;
    public GameObject helmetInfoEmptyPrefab;
    public RectTransform helmetListBg;

    public int totalSlotCount = 21;
    /// <summary>
    /// Height of one grid row; the grid holds three slots per row.
    /// </summary>
    private int k_HelmetListBgHeight = 252;

    private Dictionary<string, HelmetInfoPanel> m_HelmetInfoPanels;

    private bool m_Started;

    void Awake()
    {
        m_HelmetInfoPanels = new Dictionary<string, HelmetInfoPanel>();
    }

    void OnEnable()
    {
        LoadHelmetIcons();
        // The current helmet is highlighted each time the panel is enabled.
        SelectHelmet(Global.Instance.helmetId);
    }

    void OnDisable()
    {
        // Leaving the panel clears the helmet new marks and refreshes the inventory tab mark when
        // a main menu exists.
        NewMarkManager.Instance.RemoveNews (NewMarkManager.NewIconMarkType.Helmet);
        if(MainMenuManager.hasInstance)
        {
            MainMenuManager.Instance.RefreshInventoryTabMark ();
        }
    }

    public void Reset()
    {
        m_Started = false;

        if (m_HelmetInfoPanels == null)
        {
            // Reset can run before Awake, so the dictionary is created here if needed.
            this.Awake ();
        }
        m_HelmetInfoPanels.Clear ();

        // Walks the children backwards and matches them by name, since Unity names instantiated
        // copies after their prefab.
        for (int i = helmetListTransform.childCount - 1; i >= 0 ; i--)
        {
            if (helmetListTransform.GetChild (i).gameObject.name.Contains (this.helmetInfoPrefab.name)
                || helmetListTransform.GetChild (i).gameObject.name.Contains (this.helmetInfoEmptyPrefab.name))
            {
                Destroy (helmetListTransform.GetChild (i).gameObject);
            }
        }

        if(this.gameObject.activeSelf)
        {
            this.OnEnable ();
        }
    }

    void LoadHelmetIcons()
    {
        if(m_Started)
        {
            var MarkEnumerator = m_HelmetInfoPanels.GetEnumerator ();
            while (MarkEnumerator.MoveNext ())
            {
                MarkEnumerator.Current.Value.RefreshNewMark();
            }
            return;
        }

        m_Started = true;

        Dictionary<string, HelmetSaveData> ownedHelmets = Global.Instance.GetHelmets();
        var enumerator = ownedHelmets.GetEnumerator();
        while (enumerator.MoveNext())
        {
            KeyValuePair<string, HelmetSaveData> item = enumerator.Current;
            string helmetId = item.Key;

            GameObject infoObject = Instantiate<GameObject>(helmetInfoPrefab);
            infoObject.transform.SetParent(helmetListTransform, false);

            Sprite iconSprite = MainMenuLoadManager.Instance.GetSprite ("Ui/HelmetIcons", Global.Instance.ConverthelmetIdForResourceLoad(helmetId));

            HelmetInfoPanel helmetPanel = infoObject.GetComponent<HelmetInfoPanel>();
            helmetPanel.Load(helmetId, iconSprite);

            m_HelmetInfoPanels[item.Key] = helmetPanel;
        }

        // For example, 5 owned helmets with 21 slots add 16 empty slots; with 21 or more owned,
        // none are added.
        for (int i = ownedHelmets.Count; i < totalSlotCount; i++)
        {
            GameObject infoObject = Instantiate<GameObject>(helmetInfoEmptyPrefab);
            infoObject.transform.SetParent(helmetListTransform, false);
        }

        // With 21 slots: ceil(21 / 3) = 7 rows, and 7 * 252 = 1764 units high.
        helmetListBg.sizeDelta = new Vector2(helmetListBg.sizeDelta.x, Mathf.CeilToInt(totalSlotCount / 3f) * k_HelmetListBgHeight);
    }

    public void SelectHelmet(string helmetId)
    {
        string beforeHelmetId = Global.Instance.helmetId;

        // The old highlight is cleared before the new one is set, so picking the same helmet
        // leaves it highlighted. Both ids must be keys in m_HelmetInfoPanels, or the dictionary
        // lookup throws.
        ChangeHelmetSelection(beforeHelmetId, false);
        ChangeHelmetSelection(helmetId, true);
        
        Global.Instance.helmetId = helmetId;
        
        MainMenuManager.Instance.SetHelmetIcon();
    }

    private void ChangeHelmetSelection(string helmetId, bool value)
    {
        m_HelmetInfoPanels[helmetId].SelectHelmet(value);
    }
}
