/*
 * Builds the level-up popup from values[0], the new level as a number. It shows a message naming
 * the level, or the max label at the top level, adds the new fuel cap when it rose, and shows gold
 * or platinum coin reward rows only when they are nonzero.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResultLevelUpPopupPanel : BasePopup
{
    public AudioClip openClip;
    public Text levelUpText;
    public GameObject rewardGroup;
    public GameObject goldRewardGroup;
    public Text goldText;
    public GameObject coinRewardGroup;
    public Text coinText;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
    {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        int level = int.Parse(values[0]);
        // With 31 level entries, maxLevel is 30, so level 29 shows "29" and level 30 shows the
        // MainUI_Max text.
        int maxLevel = GameData.Instance.levels.Count - 1;
        string levelString = maxLevel > level ? level.ToString() : GameData.Instance.text["MainUI_Max"];
        LevelInfo levelInfo = GameData.Instance.levels[level];

        // This reads the previous level's entry, so level must be at least 1; an unchanged maxFuel
        // picks the plain message.
        if (levelInfo.maxFuel == GameData.Instance.levels[level - 1].maxFuel)
        {
            levelUpText.text = Utils.SelectPostPosition(string.Format(GameData.Instance.text["GameResult_LevelUp"], levelString));
        }
        else
        {
            levelUpText.text = Utils.SelectPostPosition(string.Format(GameData.Instance.text["GameResult_LevelUp_FuelUp"], levelString, levelInfo.maxFuel));
        }

        // The whole reward group hides when both rewards are zero.
        if (levelInfo.rewardGold > 0 || levelInfo.rewardPlatinumCoin > 0)
        {
            rewardGroup.SetActive(true);

            if (levelInfo.rewardGold > 0)
            {
                goldRewardGroup.SetActive(true);
                // For example, 12500 becomes 12,500 with comma grouping.
                goldText.text = levelInfo.rewardGold.ToString("#,##0");
            }
            else
            {
                goldRewardGroup.SetActive(false);
            }

            if (levelInfo.rewardPlatinumCoin > 0)
            {
                coinRewardGroup.SetActive(true);
                coinText.text = levelInfo.rewardPlatinumCoin.ToString("#,##0");
            }
            else
            {
                coinRewardGroup.SetActive(false);
            }
        }
        else
        {
            rewardGroup.SetActive(false);
        }

        SoundManager.Instance.PlayEffect(openClip);
    }
}
