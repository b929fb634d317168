/*
 * Builds the stage list of the current difficulty from chapter bars, stage rows and a
 * locked-chapter row, then scrolls it so a target stage sits near the top. Init first checks
 * whether the current chapter counts as cleared; if so it opens the next chapter and saves. It
 * then builds or rebuilds the list and finally scrolls. LoadStageList sums the heights of the bars
 * and rows before the target into m_LastPlayStagePosition. SetScrollPosition adds a top offset
 * that depends on the screen aspect ratio.
 */
using UnityEngine;

public class StageScrollPanel : MonoBehaviour
{
    public Transform stageListTransform;
    public GameObject chapterBarPrefab;
    public GameObject stageInfoPrefab;
    public GameObject lockedChapterPrefab;

    private float m_LastPlayStagePosition;

    /// <summary>
    /// Read once in Awake from the prefabs' LayoutElement and the list's VerticalLayoutGroup, then
    /// used to add up the scroll offset.
    /// </summary>
    private float m_ChapterBarHeight;
    private float m_StageInfoHeight;
    private float m_StageListSpacing;

    /// <summary>
    /// Working copies of the public offsets. Init resets them, and a chapter unlock overrides both
    /// with topOffsetNewChapter.
    /// </summary>
    private float m_TopMaxOffset;
    private float m_TopMinOffset;

    public float topMaxOffset = -240f;
    public float topMinOffset = -100f;
    public float topOffsetNewChapter = -110f;

    public void Awake()
    {
        m_ChapterBarHeight = chapterBarPrefab.GetComponent<UnityEngine.UI.LayoutElement>().preferredHeight;
        m_StageInfoHeight = stageInfoPrefab.GetComponent<UnityEngine.UI.LayoutElement>().preferredHeight;
        
        m_StageListSpacing = stageListTransform.GetComponent<UnityEngine.UI.VerticalLayoutGroup>().spacing;
    }

    public void Init()
    {
        m_TopMaxOffset = topMaxOffset;
        m_TopMinOffset = topMinOffset;

        // The order matters. An unlock sets hasNewChapter, which LoadStageList needs before it
        // will rebuild, and the rebuilt sum is what SetScrollPosition uses.
        StopAllCoroutines();
        CheckAndSetNextChapter();
        LoadStageList();
        SetScrollPosition();
    }

    private void CheckAndSetNextChapter()
    {
        var currentChapterId = Global.Instance.chapterId;
        var nextChapterId = GameData.Instance.chapters[currentChapterId].nextChapterId;

        if (!string.IsNullOrEmpty(nextChapterId))
        {
            var nextChapterOpenState = Global.Instance.GetChapterState(nextChapterId);

            if (nextChapterOpenState == Global.OpenState.Closed)
            {
                // Only a Closed next chapter is opened, so an already opened chapter is not logged
                // or announced again.
                var cleared = ClearedLastStage(currentChapterId);
                if (cleared)
                {
                    Global.Instance.isChapterOpenPopup = true;

                    Global.Instance.IncreaseLog("ClearChapter", 1, string.Empty);
                    Global.Instance.OpenChapter(nextChapterId);
                    // Makes the new chapter current and queues its entry dialogue.
                    Global.Instance.chapterId = nextChapterId;
                    MainMenuManager.hasNewChapter = true;
                    Global.Instance.AddNewMenuDialogue("EnterChapter" + nextChapterId);

                    var nextNextChapterId = GameData.Instance.chapters[nextChapterId].nextChapterId;
                    if (!string.IsNullOrEmpty(nextNextChapterId))
                    {
                        Global.Instance.AddChapter(nextNextChapterId, false);
                    }

                    Global.Instance.SaveChapters();

                    Global.Instance.SaveDifficulties();
                }
            }
        }
    }

    private bool ClearedLastStage(string currentChapterId)
    {
        var info = GameData.Instance.chapters[currentChapterId];
        var lastStageId = info.stageIdArray[info.stageIdArray.Length - 1];
        // Clearance is decided only by CanEnterStage on the chapter's last stage id.
        if (!Global.Instance.CanEnterStage(lastStageId))
        {
            return false;
        }

        return true;
    }

    private void LoadStageList()
    {
        // Rows are built once and rebuilt only after a chapter unlock; other Init calls only rescroll.
        // m_LastPlayStagePosition is reset with each rebuild, so it always matches the current rows.
        if (stageListTransform.childCount > 0)
        {
            if (!MainMenuManager.hasNewChapter)
            {
                return;
            }

            for (var i = stageListTransform.childCount - 1; i >= 0; i--)
            {
                var child = stageListTransform.GetChild(i).gameObject;
                child.SetActive(false);
                Destroy(child);
            }
            m_LastPlayStagePosition = 0f;
        }

        var difficultyId = Global.Instance.GetStageIdExcloudeGameMode();

        string endStageId;
        // One difficulty id targets the first stage of the current difficulty; every other id
        // targets the stage FindEndStageId returns.
        if(difficultyId == "Waltz") endStageId = GameData.Instance.GetFirstStageIdInCurrentDifficulty();
        else
        {
            endStageId = GameData.Instance.FindEndStageId(difficultyId);
        }

        // After an unlock the target becomes the new chapter's first stage and both offsets use
        // topOffsetNewChapter. The flag is cleared so that later Init calls keep the built list.
        if (MainMenuManager.hasNewChapter)
        {
            MainMenuManager.hasNewChapter = false;
            m_TopMaxOffset = topOffsetNewChapter;
            m_TopMinOffset = topOffsetNewChapter;
            endStageId = GameData.Instance.GetFirstStageId(Global.Instance.chapterId);
        }

        var foundEndStage = false;

        foreach (var chapterId in GameData.Instance.difficulties[Global.Instance.difficultyId].chapterIdArray)
        {
            var chapterState = Global.Instance.GetChapterState(chapterId);

            var obj = Instantiate(chapterBarPrefab);
            obj.transform.SetParent(stageListTransform, false);
            var chapterBarPanel = obj.GetComponent<ChapterBarPanel>();
            chapterBarPanel.Init(chapterId, chapterState == Global.OpenState.Closed);

            // Heights are added only until the target is found, so the sum stops at the top of the
            // target's row. For example, with bar 80, row 120, spacing 10 and the chapter's second
            // stage as target: 90 + 130 = 220.
            if (!foundEndStage)
            {
                m_LastPlayStagePosition += m_ChapterBarHeight + m_StageListSpacing;
            }

            // A Closed chapter shows its bar and one locked row, and nothing after it is listed.
            if (chapterState == Global.OpenState.Closed)
            {
                obj = Instantiate(lockedChapterPrefab);
                obj.transform.SetParent(stageListTransform, false);
                break;
            }

            // A chapter in any state other than Open or Closed shows only its bar.
            if (chapterState == Global.OpenState.Open)
            {
                var stageChapterInfo = GameData.Instance.chapters[chapterId];
                int difficultyIndex = GameData.Instance.GetDifficultyIndex(Global.Instance.difficultyId);
                
                for (var i=0; i < stageChapterInfo.stageIdArray.Length; i++)
                {
                    var stageId = stageChapterInfo.stageIdArray[i];

                    // One stage is skipped until a particular menu dialogue has been recorded;
                    // AddSachikaStage can append it afterwards.
                    if (stageId == "Sachika_V2" && !Global.Instance.ContainOldMenuDialogue("SachikaStageOpen")) continue;
                     
                    obj = Instantiate(stageInfoPrefab);
                    obj.transform.SetParent(stageListTransform, false);
                    var stageInfoPanel = obj.GetComponent<StageInfoPanel>();
                    stageInfoPanel.Load(stageId, difficultyIndex);

                    if (stageId == endStageId)
                        foundEndStage = true;

                    if (!foundEndStage)
                    {
                        m_LastPlayStagePosition += m_StageInfoHeight + m_StageListSpacing;
                    }
                }
            }
        }
    }

    public void AddSachikaStage()
    {
        GameObject obj = Instantiate(stageInfoPrefab);
        obj.transform.SetParent(stageListTransform, false);
        var stageInfoPanel = obj.GetComponent<StageInfoPanel>();
        // Loaded with difficulty index 1, so StageInfoPanel strips its id for the title bar. One
        // more row height is then added and the list is rescrolled.
        stageInfoPanel.Load("Sachika_V2", 1);

        m_LastPlayStagePosition += m_StageInfoHeight + m_StageListSpacing;

        SetScrollPosition();
    }

    private void SetScrollPosition()
    {
        RectTransform rectTransform = stageListTransform.GetComponent<RectTransform>();

        // The width-to-height ratio is mapped from the 9/16 to 3/4 range onto the max and min
        // offsets; a 1080×1920 screen gives 0.5625, exactly 9/16.
        float topOffset = Utils.MapInterval((float)Screen.width / (float)Screen.height,
                                                    9f / 16f, 3f / 4f,
                                                    m_TopMaxOffset, m_TopMinOffset);

        // Moves the list up by the summed height before the target, plus the top offset.
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, m_LastPlayStagePosition + topOffset);
    }
}
