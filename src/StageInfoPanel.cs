/*
 * Shows one stage row with floor, name, title bar and difficulty line, and passes the stage id to
 * MainMenuManager when clicked. Load draws the row as enabled or disabled depending on
 * CanEnterStage for the previous stage. Enabled rows also show a new mark when the stage has never
 * been cleared, plus one medal per mission, filled for each cleared mission.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StageInfoPanel : MonoBehaviour
{
    public static readonly Color k_EnableTextColor = new Color(0.85f, 0.85f, 0.85f, 1f);
    public static readonly Color k_DisableTextColor = new Color(0.25f, 0.25f, 0.25f);

    public AudioClip clickClip;
    public Text floorText;
    public Text stageNameText;
    public Image stageTitleBarImage;
    public Image stageLineImage;
    public Sprite[] stageLineSpriteArray;
    public Sprite stageLineDisabletSprite;
    public GameObject newMarkObject;
    public GameObject stageInfoMedalPrefab;
    public Sprite medalSprite;
    public GameObject medalGroup;


    private Button m_SelectButton;

    private string m_StageId;
    private string m_OriginalStageId;

    private void Awake()
    {
        m_SelectButton = GetComponent<Button>();
    }

    public void Load(string stageId, int difficultyIndex)
    {
        m_StageId = stageId;
        m_OriginalStageId = m_StageId;

        if (difficultyIndex > 0)
        {
            // Above difficulty index 0 the id goes through RemoveStageVersionString. Only that
            // result picks the title bar sprite; every other lookup keeps the full id.
            m_OriginalStageId = Utils.RemoveStageVersionString(m_StageId);
        }

        StageInfo info = GameData.Instance.stages[m_StageId];

        floorText.text = Utils.GetFloorString(info.floorNumber);
        stageNameText.text = GameData.Instance.text[info.subtitleNameTextId];

        stageTitleBarImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/StageTitleBars", m_OriginalStageId);

        m_SelectButton.onClick.AddListener(delegate ()
        {
            OnButtonClicked();
        });

        if (Global.Instance.CanEnterStage(info.prevStageId))
        {
            stageNameText.color = k_EnableTextColor;
            stageTitleBarImage.color = Color.white;
            // The new mark is shown only when the stage's total clear count is zero.
            newMarkObject.SetActive(Global.Instance.GetStageTotalClearCount(stageId) == 0);

            // Difficulties beyond the end of the sprite array reuse its last sprite; with 3
            // sprites, index 5 becomes 2.
            if (stageLineSpriteArray.Length - 1 < difficultyIndex)
            {
                difficultyIndex = stageLineSpriteArray.Length - 1;
            }

            stageLineImage.sprite = stageLineSpriteArray[difficultyIndex];

            GameObject obj;
            int missionClearCount = Global.Instance.GetStageMissionClearCount(stageId);
            for(int i = 0; i < GameData.Instance.stages[stageId].missionIdArray.Length; i++)
            {
                 obj = Instantiate(stageInfoMedalPrefab);
                obj.transform.SetParent(medalGroup.transform, false);
                // The first missionClearCount medals get the filled sprite. With 2 of 3 missions
                // cleared, medals 0 and 1 are filled and the third keeps the prefab's sprite.
                if(i <= missionClearCount - 1) obj.GetComponent<Image>().sprite = medalSprite;
            }
        }
        else
        {
            newMarkObject.SetActive(false);
            stageNameText.color = k_DisableTextColor;
            stageTitleBarImage.color = k_DisableTextColor;
            stageLineImage.sprite = stageLineDisabletSprite;
        }
    }

    private void OnButtonClicked()
    {
        SceneSingleton<MainMenuManager>.Instance.StageSelected(m_StageId);
        SoundManager.Instance.PlaySteadyEffect(clickClip);
    }
}
