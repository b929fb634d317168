/*
 * Labels one cut-scene menu entry with localized chapter text, picks its thumbnail and new mark,
 * and on click stores the cut scene id for CutSceneLoadManager before switching scenes. The
 * prologue entry uses fixed text ids and a fixed thumbnail, and it stores no chapter. Because of
 * that, RefreshNewMark leaves its mark alone and a click plays a fixed id.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CutSceneMenuButton : MonoBehaviour
{
    private const string k_Thumbnail_Prefix = "Chapter_";
    private const string k_EpilogueTextId = "EpilogueCutSceneName";

    public bool isPrologue = false;
    public Text nameText;
    public GameObject newMark;
    public Image thumbnail;

    private ChapterInfo m_ChapaterInfo;
    private string m_Chapterid;

    public void Init(ChapterInfo chapterInfo, string chapterId)
    {
        StringBuilder stringBulder = new StringBuilder();
        if (isPrologue)
        {
            stringBulder.Append(GameData.Instance.text["ChapterNumLongTextId_Prologue"]);
            stringBulder.Append(" ");
            stringBulder.Append(GameData.Instance.text["ChapterName_Prologue"]);
            nameText.text = stringBulder.ToString();
            thumbnail.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/CutsceneThumbnail", "Chapter_Prologue");
            newMark.SetActive(false);
        }
        else
        {
            // Hard-difficulty chapters show only the epilogue name instead of the chapter number
            // and name.
            if (chapterInfo.difficultyId == "Hard")
            { 
                stringBulder.Append(GameData.Instance.text[k_EpilogueTextId]);
            }
            else
            {
                stringBulder.Append(GameData.Instance.text[chapterInfo.chapterNumLongTextId]);
                stringBulder.Append(" ");
                stringBulder.Append(GameData.Instance.text[chapterInfo.chapterNameTextId]);
            }

            nameText.text = stringBulder.ToString();
            m_ChapaterInfo = chapterInfo;
            m_Chapterid = chapterId;
            RefreshNewMark();
            // The sprite name is the prefix plus the chapter id, so id 3 gives Chapter_3. The
            // panel loads the thumbnails before it calls Init.
            thumbnail.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/CutsceneThumbnail", k_Thumbnail_Prefix + chapterId);
        }
    }

    public void RefreshNewMark()
    {
        // The prologue and uninitialized buttons have no chapter id, so their mark keeps whatever
        // Init set.
        if (string.IsNullOrEmpty(m_Chapterid))
        {
            return;
        }

        newMark.SetActive(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.CutScene, m_Chapterid));
    }

    public void OnButtonClick()
    {
        if (isPrologue)
        {
            // The prologue has no ChapterInfo, so it uses a fixed cut scene id.
            CutSceneLoadManager.targetCutSceneIdByMainMenu = "CutScene0";
        }
        else
        {
            CutSceneLoadManager.targetCutSceneIdByMainMenu = m_ChapaterInfo.cutSceneId;
        }

        GlobalUi.Instance.sceneLoader.GotoCutScene();
    }
}
