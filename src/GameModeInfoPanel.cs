/*
 * One row of the game-mode list. Init stores the mode id and info, fills in the level requirement,
 * title and title-bar sprite, and sets the lock or cleared mark. Refresh then greys the row unless
 * it is a game-mode day and the player meets the level limit. A click shows either an
 * already-cleared popup or the entry popup, and plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeInfoPanel : MonoBehaviour
{
    private const string k_LevelTextPrefix = "Lv. ";

    public AudioClip clickClip;
    public Text levelLimitText;
    public Text stageNameText;
    public Image stageTitleBarImage;
    public Image stageLineImage;
    public Sprite stageLineSprite;
    public Sprite stageLineDisabletSprite;

    public GameObject lockObject;
    public Image lockImage;
    public GameObject clearedMark;

    private string m_GameModeId;
    private GameModeInfo m_Info;

    public void Init(string gameModeId, GameModeInfo info)
    {
        m_GameModeId = gameModeId;
        m_Info = info;

        // For example, a levelLimit of 10 shows "Lv. 10".
        levelLimitText.text = k_LevelTextPrefix + m_Info.levelLimit;
        stageNameText.text = GameData.Instance.text[info.titleNameTextId];
        stageTitleBarImage.sprite = MainMenuLoadManager.Instance.GetSprite ("Ui/StageTitleBars", m_GameModeId);

        // Green when the player's level is at least the limit, red otherwise.
        levelLimitText.color = CanLevel() ? Color.green : Color.red;
        // The lock takes priority; the cleared mark is checked only for unlocked modes. Init only
        // turns these marks on, never off.
        if (!Global.Instance.CanEnterStage(m_Info.prevStageId))
        {
            lockObject.SetActive (true);
        }
        else if (Global.Instance.GetStageTotalClearCount(m_GameModeId) > 0)
        {
            clearedMark.SetActive (true);
        }

        Refresh ();
    }

    public void Refresh()
    {
        // The enabled look needs both an open day and a high enough level.
        if(Utils.IsGameModeDay() && CanLevel())
        {
            stageNameText.color = StageInfoPanel.k_EnableTextColor;
            stageTitleBarImage.color = Color.white;
            stageLineImage.sprite = stageLineSprite;
        }
        else
        {
            stageNameText.color = StageInfoPanel.k_DisableTextColor;
            stageTitleBarImage.color = StageInfoPanel.k_DisableTextColor;
            stageLineImage.sprite = stageLineDisabletSprite;
        }
    }

    private bool CanLevel()
    {
        return (int)Global.Instance.level >= m_Info.levelLimit;
    }

    public void OnButtonClicked()
    {
        if (Global.Instance.GetStageTotalClearCount (m_GameModeId) > 0) {
            MainMenuPopupManager.Instance.ShowUpperNormalPopup (GameData.Instance.text ["GameMode_AlreadyClear"]);
        } else {
            MainMenuPopupManager.Instance.ShowGameModeEnterPopup (m_GameModeId);
        }
        SoundManager.Instance.PlaySteadyEffect (this.clickClip);
    }
}
