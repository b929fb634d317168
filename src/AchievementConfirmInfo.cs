/*
 * Fills one achievement row. The name and description come from the achievement manager, while the
 * reward amount and type are read from the game data table keyed by the same id, which is kept for
 * subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AchievementConfirmInfo : MonoBehaviour
{
    public Text nameText;
    public Text descriptionText;
    public Sprite rewardIconGold;
    public Sprite rewardIconPlatinumCoin;
    public Image rewardIcon;
    public Text rewardText;
    public GameObject rewardObject;

    protected string m_AchievementId;

    public virtual void SetData(string achievementId)
    {
        m_AchievementId = achievementId;

        nameText.text = AchievementManager.Instance.GetName(achievementId);
        descriptionText.text = AchievementManager.Instance.GetDescription(achievementId);

        var info = GameData.Instance.achievements[achievementId];

        // A zero reward hides the whole reward block; otherwise the amount is shown with thousands
        // separators, e.g. 12500 becomes "12,500".
        if (0 == info.rewardCount)
        {
            rewardObject.SetActive(false);
        }
        else
        {
            rewardObject.SetActive(true);
            rewardText.text = info.rewardCount.ToString("#,##0");

            // Any reward type other than PlatinumCoin falls back to the gold icon.
            if (info.rewardType == "PlatinumCoin")
            {
                rewardIcon.sprite = rewardIconPlatinumCoin;
            }
            else
            {
                rewardIcon.sprite = rewardIconGold;
            }
        }
    }
}
