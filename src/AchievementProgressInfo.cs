/*
 * Extends the achievement row with progress and claiming. SetData shows progress against the goal,
 * makes the row clickable only for completed entries and lights the new mark. A click claims the
 * reward, shows a popup for non-zero rewards, then has the owning panel rebuild its list. The
 * panel given to SetData is what RefreshList goes through, so SetData must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AchievementProgressInfo : AchievementConfirmInfo
{
    public Image bgImage;
    public Sprite cantCompleteBgSprite;
    public Sprite canCompleteBgSprite;
    public Text gageText;
    public SimpleGageConroller simpleGageController;
	public GameObject newMarkObject;
    public GameObject completeBarObject;

    protected AchievementPopupPanel m_Panel;

    public void SetData(string achievementId, AchievementPopupPanel panel, bool isComplete)
    {
        base.SetData(achievementId);

        m_Panel = panel;

        var goal = AchievementManager.Instance.GetGoal(achievementId);
        var progress = AchievementManager.Instance.GetProgress(achievementId);
        // Progress is capped at the goal for the gauge only; the text keeps the raw value, so 12
        // of 10 reads "12 / 10" while the bar sits at 1.
        var clipedProgress = progress;
        if (clipedProgress > goal)
            clipedProgress = goal;

        gageText.text = progress + " / " + goal;

		if (isComplete)
        {
            bgImage.sprite = canCompleteBgSprite;
            GetComponent<Button>().interactable = true;
            completeBarObject.SetActive(true);
            simpleGageController.gameObject.SetActive(false);
        }
        else
        {
            bgImage.sprite = cantCompleteBgSprite;
            GetComponent<Button>().interactable = false;
            completeBarObject.SetActive(false);
            simpleGageController.gameObject.SetActive(true);
            // Both operands are cast to float so 3 of 10 gives 0.3 rather than integer 0.
            simpleGageController.SetValue((float)clipedProgress / (float)goal);
        }

        var isNewComplete = NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.AchievementComplete, achievementId);
        var isNewOpen = NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.AchievementOpen, achievementId);
        // Either kind of unseen news, completion or newly opened, turns the mark on.
        newMarkObject.SetActive((isNewComplete || isNewOpen) ? true : false);
	}

    public void OnClickButton()
    {
        // The reward is claimed first; the list refresh then runs at once for a zero reward, or is
        // handed to the popup as its callback otherwise.
        AchievementManager.Instance.ReceiveReward(m_AchievementId);

        var info = GameData.Instance.achievements[m_AchievementId];

        if (0 == info.rewardCount)
        {
            RefreshList();
        }
        else
        {
            var rewardCostType = string.Empty;

            if (info.rewardType == "PlatinumCoin")
            {
                rewardCostType = "Popup_GainAchievementPlatinumCoin";
            }
            else
            {
                rewardCostType = "Popup_GainAchievementGold";
            }

            // The chosen text entry is used as a format string, with the formatted amount as its
            // first argument.
            var message = string.Format(GameData.Instance.text[rewardCostType], info.rewardCount.ToString("#,##0"));
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperAchievementClearPopup(message, 3f, RefreshList);
        }
    }

    void RefreshList()
    {
        m_Panel.RefreshList();
    }
}
