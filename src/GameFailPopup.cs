/*
 * Shows the stage-failure screen. StartPopup decides whether this death earns a free revive, fills
 * in the statistics, then starts a coroutine that reveals the panel after delays. SetData records
 * the failure score and a death log, saves, fills the texts and picks a random dialogue line. On a
 * free revive, raycasts stay off until the first-death dialogue calls SetFreeCoinAnimation, which
 * disables the main and retry buttons and shows the free coin indicator. Init restores the buttons
 * and hides the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameFailPopup : MonoBehaviour
{
    public GameObject yuiCommunicationGroup;

    public Image profileImage;
    public Sprite profileLeo;
    public Text yuiNameText;
    public Text yuiCommunicationText;
    public Text stageLevelText;
    public Text bombUsedText;
    public Text servivedText;
    public Text hitLandedText;
    public Text totalDamageText;
    public Text totalDeathText;
    public AudioClip stageFailClip;
    public CanvasGroup canvasGroup;

    public Text fuelCostText;

    public Text myFuelText;
    public Text reviveCostText;
    public Text myPlatinumCoinText;
    public Text reviveCostPanelText;
    public Button mainButton;
    public Button retryButton;
    public GameObject freeCoinIndicatorGroup;

    /// <summary>
    /// Whole-number fuel last shown; Update compares against it and reruns SetFuelText only when
    /// that number changes.
    /// </summary>
    private int m_LastShowingFuel;
    private int m_RetryFuelCost;
    private bool m_IsFreeRevive;

    public void Init()
    {
        canvasGroup.blocksRaycasts = true;
        mainButton.interactable = true;
        retryButton.interactable = true;
        freeCoinIndicatorGroup.SetActive(false);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Completion callback of the free-revive dialogue: it turns raycasts back on but keeps the
    /// main and retry buttons disabled while the indicator shows.
    /// </summary>
    private void SetFreeCoinAnimation()
    {
        canvasGroup.blocksRaycasts = true;
        mainButton.interactable = false;
        retryButton.interactable = false;
        freeCoinIndicatorGroup.SetActive(true);
    }
    public void StartPopup()
    {
        // A free revive happens when StageManager reports the first death; raycasts stay off so
        // nothing on the panel can be pressed during the dialogue.
        m_IsFreeRevive = SceneSingleton<StageManager>.Instance.IsFirstDie() ? true : false;
        canvasGroup.blocksRaycasts = m_IsFreeRevive ? false : true;
        SetData();
        gameObject.SetActive(true);
        // StartCoroutine needs this object active, so only the inner panel is hidden until the
        // coroutine reveals it.
        canvasGroup.gameObject.SetActive(false);
        StartCoroutine(ShowPopupAnimation());
    }

    private void SetData()
    {
        var stageId = Global.Instance.stageId;
        // Intermediate stages record the score, total deaths and fuel cost under the stage from
        // FindEndStageId; the dialogue table below still uses the current stage id.
        if (SceneSingleton<StageManager>.Instance.stageType == StageManager.StageType.Intermediate)
            stageId = GameData.Instance.FindEndStageId(Global.Instance.stageId);
        StageScoreManager stageScoreManager = Singleton<StageScoreManager>.Instance;
        Global.Instance.AddStageFailScore(
            stageId,
            stageScoreManager.GetMoveDistance(),
            stageScoreManager.GetPrimaryWeaponUseCount());
        // Saved before the texts are filled, and the death log grows by one each time the popup
        // opens.
        Global.Instance.SaveStages();
        Global.Instance.IncreaseLog("DieInStage", 1, string.Empty);
        stageLevelText.text = Utils.GetFloorString(GameData.Instance.stages[stageId].floorNumber);
        bombUsedText.text = stageScoreManager.GetPrimaryWeaponUseCount().ToString();
        servivedText.text = Utils.TimeToStringMMSS(stageScoreManager.GetPlayTimeToFloor());
        hitLandedText.text = stageScoreManager.GetGivenDamageCount().ToString("#,##0");
        float damage = 0f;
        // Only Normal stages show damage as the fraction of enemy hp removed; for example,
        // currentHp 300 of hp 1000 gives 0.7, shown as "70.0%". Other stage types show "0.0%".
        if (SceneSingleton<StageManager>.Instance.stageType == StageManager.StageType.Normal)
            damage = 1f - (float)SceneSingleton<StageManager>.Instance.enemy.currentHp / (float)SceneSingleton<StageManager>.Instance.enemy.hp;
        totalDamageText.text = damage.ToString("#,##0.0%");
        totalDeathText.text = GameData.Instance.text["GamePlay_TotalDeath"] + Global.Instance.GetStageTotalDeath(stageId).ToString("#,##0");

        string[] dialogueIdTable = GameData.Instance.stages[Global.Instance.stageId].stageFailTextIdArray;
        // The lines are hidden when the stage has none, or on a free revive, because
        // ShowPopupAnimation then starts the first-death dialogue.
        if (dialogueIdTable.Length == 0
            || m_IsFreeRevive)
            yuiCommunicationGroup.SetActive(false);
        else
        {
            if (Global.Instance.IsNormalDifficulty())
                yuiNameText.text = GameData.Instance.text["Dialogue_CharacterName_Yui"];
            else
            {
                profileImage.sprite = profileLeo;
                yuiNameText.text = GameData.Instance.text["Dialogue_CharacterName_RetiredLeo"];
            }
            yuiCommunicationGroup.SetActive(true);
            // Random.Range with int bounds excludes the maximum, so the index stays below Length.
            yuiCommunicationText.text = GameData.Instance.text[dialogueIdTable[Random.Range(0, dialogueIdTable.Length)]];
        }

        m_LastShowingFuel = (int)Global.Instance.GetFuel();
        m_RetryFuelCost = GameData.Instance.stages[stageId].costFuel;
        // The stage's fuel cost goes through the helmet effect reduction before it is shown.
        m_RetryFuelCost = HelmetEffectManager.Instance.GetDecreasedRetryFuelCost(m_RetryFuelCost);
        SetFuelText();
        RefreshPlatinumCoin();
        if (m_IsFreeRevive)
        {
            reviveCostPanelText.text = "0";
        }
        else
        {
            reviveCostPanelText.text = SceneSingleton<StageManager>.Instance.revivePlatinumCoinCost.ToString();
        }
    }

    private void Update()
    {
        if (m_LastShowingFuel != (int)Global.Instance.GetFuel())
        {
            m_LastShowingFuel = (int)Global.Instance.GetFuel();
            SetFuelText();
        }
    }

    public void RefreshPlatinumCoin()
    {
        if (m_IsFreeRevive)
        {
            reviveCostText.text = "0";
        }
        else
        {
            reviveCostText.text = SceneSingleton<StageManager>.Instance.revivePlatinumCoinCost.ToString();
        }
    }

    private void SetFuelText()
    {
        fuelCostText.text = m_RetryFuelCost.ToString();
    }

    private IEnumerator ShowPopupAnimation()
    {
        // WaitForSeconds uses scaled time, so these delays stretch or stop with the time scale; at
        // normal scale the panel appears after 1.7 seconds.
        yield return new WaitForSeconds(1f);
        SceneSingleton<CameraManager>.Instance.SetDieEffectActive();
        yield return new WaitForSeconds(0.7f);
        SoundManager.Instance.PlaySteadyEffect(stageFailClip);
        SoundManager.Instance.SetLowPassFilter(true);
        canvasGroup.gameObject.SetActive(true);
        if(m_IsFreeRevive)
        {
            // The dialogue starts half a second after the panel appears, and SetFreeCoinAnimation
            // runs when it completes.
            yield return new WaitForSeconds(0.5f);
            SceneSingleton<StageManager>.Instance.dialogueController.StartDialogue(GameData.Instance.firstDieDialogueIdArray, SetFreeCoinAnimation, false);
        }
    }
}
