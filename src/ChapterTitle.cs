/*
 * Fills the chapter number and name texts from GameData and then starts both blur effects. In the
 * CutScene scene after the prologue, it shows the chapter that follows the cut scene's current
 * chapter; before the prologue, it shows the prologue texts. In any other scene it always shows
 * chapter "1". Within this class, the stored callback is invoked only when the current chapter has
 * no next chapter, and in that case the texts and blurs are left unset.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChapterTitle : MonoBehaviour
{
    public Text chapterNoText;
    public Text chapterNameText;

    public TextBlurFake chapterNoBlur;
    public TextBlurFake chapterNameBlur;

    private Action OnCompleteCallback;

    public void Init(Action completeCallback)
    {
        this.OnCompleteCallback = completeCallback;
        // Activated before any branch, so the object stays active even on the early-return path.
        this.gameObject.SetActive(true);
        if (GlobalUi.Instance.sceneLoader.currentSceneName == "CutScene")
        {
            if (Global.Instance.IsPlayedPrologue())
            {
                // 프롤로그가 끝났다면 이미 다음 액트에 들어온 것이다
                // 이후 컷씬씬이라면 항상 nextChapter가 정보가 들어오게 되어있다
                var currentChapterInfo = GameData.Instance.chapters[SceneSingleton<CutSceneLoadManager>.Instance.chapterId];
                // A null or empty nextChapterId finishes the title at once, without setting text
                // or starting the blurs.
                if (string.IsNullOrEmpty(currentChapterInfo.nextChapterId))
                {
                    // 더 없다면 바로 다음으로
                    OnFinishChapterTitle();
                    return;
                }
                // Both text ids come from the next chapter's entry, not the current one.
                var nextChapterInfo = GameData.Instance.chapters[currentChapterInfo.nextChapterId];
                chapterNoText.text = GameData.Instance.text[nextChapterInfo.chapterNumLongTextId];
                chapterNameText.text = GameData.Instance.text[nextChapterInfo.chapterNameTextId];
            }
            else
            {
                chapterNoText.text = GameData.Instance.text["ChapterNumLongTextId_Prologue"];
                chapterNameText.text = GameData.Instance.text["ChapterName_Prologue"];
            }
        }
        else
        {
            // 스테이지에서는 항상 첫장인 챕터1의 타이틀 표시
            // 다른 챕터의 스테이지 제목 못나오게 처리
            var chapterInfo = GameData.Instance.chapters["1"];
            chapterNoText.text = GameData.Instance.text[chapterInfo.chapterNumLongTextId];
            chapterNameText.text = GameData.Instance.text[chapterInfo.chapterNameTextId];
        }

        // Runs after the texts are assigned.
        chapterNoBlur.Init();
        chapterNameBlur.Init();
    }

    private void OnFinishChapterTitle()
    {
        OnCompleteCallback();
    }
}
