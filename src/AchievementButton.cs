/*
 * Opens the achievement popup on click. When that popup closes, it clears both achievement
 * new-mark kinds and asks the main menu, if one exists, to refresh its achievement mark.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour
{
    public void OnClick()
    {
		SceneSingleton<MainMenuPopupManager>.Instance.ShowAchivementPopup(ClosePopup);
    }

    private void ClosePopup()
    {
        NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.AchievementComplete);
        NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.AchievementOpen);

        if (SceneSingleton<MainMenuManager>.hasInstance)
            SceneSingleton<MainMenuManager>.Instance.RefreshAchievementMark();
    }
}
