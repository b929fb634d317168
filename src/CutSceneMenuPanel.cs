/*
 * On the first enable, loads cut-scene thumbnails, sets up the prologue button, and adds a button
 * for each chapter that has a cut scene the player has already played. It then clears cut-scene
 * news and scrolls the grid. Later enables only refresh the new marks of the buttons kept in the
 * list. Disabling the panel refreshes the main menu's etc tab mark.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CutSceneMenuPanel : MonoBehaviour
{
    public GameObject cutsceneInfoObject;
    public CutSceneMenuButton prologueButton;
    public GridLayoutGroup gridLayoutGroup;

    bool m_Initialized = false;
    private List<CutSceneMenuButton> m_ButtonList = new List<CutSceneMenuButton>();

    void OnEnable()
    {
        // The prologue button is not in the list, so only chapter buttons are refreshed here.
        if (m_Initialized)
        {
            // 메뉴 새로고침(NewMark 표시하거나 지울 때 해줘야함...)
            foreach (CutSceneMenuButton button in m_ButtonList)
            {
                button.RefreshNewMark();
            }
            return;
        }

        // 썸네일 로드
        SceneSingleton<MainMenuLoadManager>.Instance.LoadCutSceneThumbnails();

        prologueButton.isPrologue = true;
        // A null ChapterInfo is acceptable because the prologue branch of Init never reads it.
        prologueButton.Init(null, string.Empty);

        Dictionary<string, ChapterInfo>.Enumerator enumerator = GameData.Instance.chapters.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ChapterInfo chapterInfo = enumerator.Current.Value;
            if (string.IsNullOrEmpty(chapterInfo.cutSceneId))
            {
                continue;
            }

            // The played check uses the chapter key, not the cut scene id.
            if (Global.Instance.IsPlayedCutScene(enumerator.Current.Key) == false)
            { 
                continue;
            }

            GameObject instantButton = Instantiate<GameObject>(cutsceneInfoObject);
            instantButton.transform.SetParent(gridLayoutGroup.transform);
            CutSceneMenuButton cutSceneMenuButton = instantButton.GetComponent<CutSceneMenuButton>();
            cutSceneMenuButton.isPrologue = false;
            m_ButtonList.Add(cutSceneMenuButton);
            cutSceneMenuButton.Init(enumerator.Current.Value, enumerator.Current.Key);
        }

        // Each button has already read its new mark inside Init, so this first visit shows the
        // marks as they were before this removal.
        NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.CutScene);

        // 위치조정
        int scrollHeight = (int)(gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y) * gridLayoutGroup.transform.childCount + gridLayoutGroup.padding.bottom;
        // The scroll offset is cell height plus vertical spacing per child of the grid, plus
        // bottom padding; with 100 and 10 and 3 children that is 330 plus padding.
        gridLayoutGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, scrollHeight);

        // Set last, so an exception during setup leaves the panel to rebuild on the next enable.
        m_Initialized = true;
    }

    public void OnDisable()
    {
        if (SceneSingleton<MainMenuManager>.hasInstance)
        {
            SceneSingleton<MainMenuManager>.Instance.RefreshEtcTabMark();
        }
    }
}
