/*
 * Fills a pooled list with achievement entries and shows the completion percentage and a
 * difficulty-specific title. Init prepares the pool before the first RefreshList, and each refresh
 * deactivates every pooled child before reusing them. Visible opened entries come first, and any
 * marked new are moved to the top. Completed entries are then each moved to the very top, and
 * confirmed entries are appended after everything else.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPopupPanel : BasePopup
{
    public GameObject achievementProgressObject;
    public GameObject achievementConfirmObject;
    public Text titleText;
    public ObjectPool objectPool;
    public Button viewChangeButton;
    public Text achievementRate;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
    {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        objectPool.Init();
        RefreshList();
    }

    public void OnShowAchievementsUI()
    {
        NativeManager.Instance.ShowAchievementsUI();
    }

    public void RefreshList()
    {
        // Percentage of all achievements that are completed and confirmed, e.g. 3 of 40 gives 7.5
        // and is shown as "7.5". An empty achievement table gives float division by zero, so the
        // result is not finite rather than an exception.
        var clearRate = (float)Global.Instance.GetCompletedAndConfirmedAchievementCount() /
                        GameData.Instance.achievements.Count * 100f;
        achievementRate.text = string.Format(GameData.Instance.text["AhievementRate"], clearRate.ToString("F1"));

        Utils.DeactiveChildrens(objectPool.transform);

        int difficulty = GameData.Instance.GetDifficultyIndex(Global.Instance.difficultyId);
        // Index 1 gets the hard title; every other index, including unknown ones, falls back to
        // the normal title.
        switch (difficulty)
        {
            default:
                titleText.text = GameData.Instance.text["Popup_AchievementProgressTitle_Normal"];
                break;
            case 1:
                titleText.text = GameData.Instance.text["Popup_AchievementProgressTitle_Hard"];
                break;
        }

        foreach (var achievementCode in AchievementManager.Instance.GetOpenedList())
        {
            // Hidden achievements get no progress entry while they are only opened.
            if (GameData.Instance.achievements[achievementCode].isHidden)
                continue;

            var info = objectPool.GetObjectForType(achievementProgressObject.name).GetComponent<AchievementProgressInfo>();
            info.SetData(achievementCode, this, false);
            if (NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.AchievementOpen, achievementCode))
            {
                info.gameObject.transform.SetAsFirstSibling();
            }
        }

        // Each completed entry is moved to first sibling in turn, so the last completed code ends
        // up at the very top, above any new opened entries.
        foreach (var completedCode in AchievementManager.Instance.GetCompletedList())
        {
            var info = objectPool.GetObjectForType(achievementProgressObject.name).GetComponent<AchievementProgressInfo>();
            info.SetData(completedCode, this, true);
            info.gameObject.transform.SetAsFirstSibling();
        }

        foreach (var completedCode in AchievementManager.Instance.GetConfirmedList())
        {
            var info = objectPool.GetObjectForType(achievementConfirmObject.name).GetComponent<AchievementConfirmInfo>();
            info.SetData(completedCode);
        }
    }
}
