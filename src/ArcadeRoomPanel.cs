/*
 * Builds one list entry per bonus stage the first time the panel is enabled, and on later enables
 * only refreshes the entries it already made. Clicking an entry opens the enter popup for that
 * stage id. Disabling the panel clears the cartridge new-mark and refreshes the main menu's etc
 * tab mark.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArcadeRoomPanel : MonoBehaviour
{
    public GameObject arcadeInfoPrefab;
    public RectTransform arcadeInfoListTransform;

    ArcadeInfo[] m_InfoArray;

    void OnEnable()
    {
        // The array is kept after the first build, so enabling the panel again does not create
        // duplicate entries.
        if (m_InfoArray != null)
        {
            for (int index = 0; index < m_InfoArray.Length; index++)
            {
                // The array is sized to every bonus stage, but skipped stages leave trailing slots
                // null.
                if (m_InfoArray[index] == null) continue;
                m_InfoArray[index].Refresh();
            }
            return;
        }

        m_InfoArray = new ArcadeInfo[GameData.Instance.bonusStages.Count];
        Dictionary<string, BonusStageInfo>.Enumerator enumerator = GameData.Instance.bonusStages.GetEnumerator();
        GameObject infoGameObject;
        int index2 = 0;
        while (enumerator.MoveNext())
        {
            // This stage gets no entry until the named stage has been cleared at least once, and
            // index2 does not advance for it.
            if (enumerator.Current.Key == "WitchIdolInfinity")
            {
               if (Global.Instance.GetStageTotalClearCount("Sachika_V2") <= 0) continue;
            }

            infoGameObject = Instantiate<GameObject>(arcadeInfoPrefab);
            m_InfoArray[index2] = infoGameObject.GetComponent<ArcadeInfo>();
            m_InfoArray[index2].Init(enumerator.Current.Key, enumerator.Current.Value, OnClickAradeInfo);
            // Passing false keeps the prefab's local layout values instead of its world position.
            infoGameObject.transform.SetParent(arcadeInfoListTransform, false);
            index2++;
        }
    }

    public void OnDisable()
    {
        NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.Catridge);
        if (SceneSingleton<MainMenuManager>.hasInstance)
        {
            SceneSingleton<MainMenuManager>.Instance.RefreshEtcTabMark();
        }
    }

    void OnClickAradeInfo(string bonusStageId)
    {     
        SceneSingleton<MainMenuPopupManager>.Instance.ShowBonusStageEnterPopup(bonusStageId);
    }
}
