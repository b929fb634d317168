/*
 * Shows the entry popup for one game mode, whose id arrives as values[0], and decides whether the
 * player may enter. Init fills the titles, floor, stage image, fuel cost, reward helmet and run
 * statistics from the game data. It then shows either the real enter button or a disabled-looking
 * one, depending on CanEnter. OnConfirmEvent checks CanEnter again and then the fuel, and only
 * then loads gameplay. A fuel shortfall opens the charge popup, whose callbacks lead back into
 * OnConfirmEvent, so a successful charge retries the entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameModeEnterPopup : BasePopup
{
    public Text                             floorText;
    public Text                             subTitleNameText;
    public Text                             titleNameText;
    public Image                            stageImage;
    public Image                            helmetImage;
    public Button                           helmetInfoButton;
    public Button                           enterButton;
    public Button                           disableEnterButton;
    public ImageSizeLimiter                 helmetSizeLimiter;
    public Text                             fuelCostText;
    public Text                             killRewardText;
    public AutoPositionByTextWidth          killGoldPosition;
    public Text                             gameModeInfoText;

    /// <summary>
    /// m_GameModeId is the key into GameData.Instance.gameModes, and m_Info is the entry it names;
    /// both stay set for the handlers after Init.
    /// </summary>
    private string                          m_GameModeId;
    private GameModeInfo                    m_Info;

    protected override void Awake()
    {
        base.Awake();

        // The disabled-looking button still reacts: it goes through OnConfirmEvent, so tapping it
        // shows CanEnter's block reason.
        disableEnterButton.onClick.AddListener( OnConfirmEvent );
    }

    public override void Init( OnConfirmCallbackEvent confirmCallbackFunction = null , OnCancelCallbackEvent cancelCallbackFunction = null , params string[] values )
    {
        base.Init( confirmCallbackFunction , cancelCallbackFunction , values );

        // values[0] must be an id present in gameModes, and the text ids it names must exist; an
        // empty array or an unknown key makes the indexers throw.
        m_GameModeId                            = values[0];

        Dictionary<string , string> localText   = GameData.Instance.text;

        m_Info                                  = GameData.Instance.gameModes[m_GameModeId];

        floorText.text                          = m_Info.floorNumber;
        subTitleNameText.text                   = localText[m_Info.subtitleNameTextId];
        titleNameText.text                      = localText[m_Info.titleNameTextId];
        stageImage.sprite                       = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite( "Ui/StageTitleBars" , m_GameModeId );
        fuelCostText.text                       = m_Info.costFuel.ToString();

        // An empty string from CanEnter means entry is allowed, and any text is a block reason.
        // The enter button is always set to the opposite state of the disabled button.
        if ( string.IsNullOrEmpty( CanEnter() ) )
            disableEnterButton.gameObject.SetActive( false );
        else
            disableEnterButton.gameObject.SetActive( true );
        enterButton.gameObject.SetActive( !disableEnterButton.gameObject.activeSelf );

        // A mode without a reward helmet id hides both the helmet icon and its info button.
        if ( string.IsNullOrEmpty( m_Info.missionRewardHelmetId ) == true )
        {
            helmetImage.gameObject.SetActive( false );
            helmetInfoButton.gameObject.SetActive( false );
        }
        else
        {
            helmetImage.gameObject.SetActive( true );
            helmetInfoButton.gameObject.SetActive( true );
            helmetImage.sprite  = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite( "Ui/HelmetIcons" , m_Info.missionRewardHelmetId );
            helmetImage.GetComponent<AtlasPivotToPositionOnce>().Init();
            helmetSizeLimiter.ResetSize();
        }


        SetGadeModeInfoString( m_Info );
    }

    /// <summary>
    /// The checks run in a fixed order and the first failure wins: previous stage, then event days,
    /// then level. For example, level 9 against a levelLimit of 10 returns the low-level text
    /// formatted with 10.
    /// </summary>
    private string CanEnter()
    {
        if ( Global.Instance.CanEnterStage( m_Info.prevStageId ) == false )
        {
            return GameData.Instance.text["Popup_BlockEnterStage"];
        }
        if ( Utils.IsGameModeDay() == false )
        {
            return GameData.Instance.text["GameMode_NoEventTime"];
        }
        if ( CanLevel() == false )
        {
            return string.Format( GameData.Instance.text["GameMode_CantEnterLowLevel"] , m_Info.levelLimit );
        }
        return string.Empty;
    }

    private bool CanLevel()
    {
        // A level equal to the limit passes.
        return (int)Global.Instance.level >= m_Info.levelLimit;
    }

    private void SetGadeModeInfoString( GameModeInfo info )
    {
        Dictionary<string , string> localText   = GameData.Instance.text;
        string colonString                      = " : ";

        // The kill reward is shown with group separators, so 12345 becomes "12,345". The gold
        // position is reset straight after, because the text has just changed.
        killRewardText.text                     = info.killReward.ToString( "#,##0" );
        killGoldPosition.ResetPositionNow();

        Text totalRunText   = gameModeInfoText;

        var strBuilder      = new System.Text.StringBuilder();
        // Builds two lines: the total-runs label, " : " and its value, then a line break, then the
        // total-bombs label, " : " and its value.
        strBuilder.Append( localText["MainUI_TotalRun"] );
        strBuilder.Append( colonString );
        strBuilder.Append( Global.Instance.GetStageTotalRunString( m_GameModeId ) );
        strBuilder.AppendLine();
        strBuilder.Append( localText["MainUI_TotalUseBomb"] );
        strBuilder.Append( colonString );
        strBuilder.Append( Global.Instance.GetStageTotalBombString( m_GameModeId ) );
        totalRunText.text   = strBuilder.ToString();
    }

    public void OnShowHelmetInfo()
    {
        // Does nothing when the mode has no reward helmet.
        if ( string.IsNullOrEmpty( m_Info.missionRewardHelmetId ) == true )
            return;

        SceneSingleton<MainMenuPopupManager>.Instance.ShowHelmetChangePopup( m_Info.missionRewardHelmetId , null );
    }

    public override void OnConfirmEvent()
    {
        // CanEnter is checked again here because this method is also reached from the disabled
        // button and from the charge popup callbacks.
        string blockReason  = CanEnter();
        if ( string.IsNullOrEmpty( blockReason ) == false )
        {
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperNormalPopup( blockReason , false , null , null );
            return;
        }

        int cost    = GameData.Instance.gameModes[m_GameModeId].costFuel;
        // For example, costFuel 5 with 3 fuel opens the charge popup.
        // ChargeFuelByPlatinumCoinPopup and OnConfirmEvent are passed to it as callbacks, so the
        // whole check runs again after charging.
        if ( cost > (int)Global.Instance.GetFuel() )
        {
            //  유료 충전 팝업 text
            SceneSingleton<MainMenuPopupManager>.Instance.ShowChargeFuelPopup( false , ChargeFuelByPlatinumCoinPopup , null , OnConfirmEvent );
            return;
        }

        // Gameplay starts at the id that FindStartGameModeId returns for this mode. The scene load
        // is requested before isBackGameMode is set and the popup is confirmed.
        string startGameModeId  = GameData.Instance.FindStartGameModeId( m_GameModeId );
        GlobalUi.Instance.sceneLoader.GotoGamePlay( SceneLoader.TransitionType.Door , startGameModeId );
        Global.Instance.isBackGameMode  = true;
        base.OnConfirmEvent();
    }

    private void ChargeFuelByPlatinumCoinPopup()
    {
        // Retries entry only when the platinum-coin charge succeeded; otherwise the flow stops
        // here.
        bool chargeResult   = SceneSingleton<MainMenuManager>.Instance.ChargeFuelByPlatinumCoin();
        if ( chargeResult == true )
            OnConfirmEvent();
    }
}
