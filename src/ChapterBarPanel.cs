/*
 * Shows a chapter heading from localized text. A closed chapter shows only its long number, an
 * open one shows its short number and its name, and the unused fields are cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterBarPanel : MonoBehaviour
{
    public Text chapterNoText;
    public Text chapterLongNoText;
    public Text chapterNameText;

    public void Init(string chapterId, bool isClosed)
    {
        // Indexing the chapter dictionary throws KeyNotFoundException for an unknown chapterId.
        ChapterInfo chapterInfo = GameData.Instance.chapters[chapterId];

        if (isClosed)
        {
            chapterLongNoText.text = GameData.Instance.text[chapterInfo.chapterNumLongTextId];
            chapterNoText.text = string.Empty;
            chapterNameText.text = string.Empty;
        }
        else
        {
            chapterLongNoText.text = string.Empty;
            chapterNoText.text = GameData.Instance.text[chapterInfo.chapterNumShortTextId];
            chapterNameText.text = GameData.Instance.text[chapterInfo.chapterNameTextId];
        }
    }
}
