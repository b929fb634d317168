/*
 * Fills the stage-entry popup for the stage id passed as values[0]. It decides whether the stage
 * is locked, unlocked but never cleared, or cleared, and shows the title, images, reward helmet,
 * stats and mission list to match. Init stores that entry type in m_EnterType before
 * SetStageInfoString and SetMissionInfoString run, since both read it to decide how much to
 * reveal. Confirming checks fuel against the stage cost. It then either starts play from the
 * stage's start id or opens a fuel-charge popup whose success path retries the confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public class StageEnterPopupPanel : BasePopup
{
	/// <summary>
	/// Locked, unlocked with zero clears, or cleared at least once.
	/// </summary>
	public enum StageEnterType
	{
		CantEnter,
		NoClear,
		Clear
	}


	public Text floorText;
	public Text subTitleNameText;
	public Text titleNameText;
	public Image stageImage;
	public Image helmetImage;
	public ImageSizeLimiter helmetSizeLimiter;
	public Text firstKillGoldText;
	public AutoPositionByTextWidth fistKillGoldPosition;
	public Text clearTimeTitleText;
	public Text clearTimeValueText;
	public Text totalRunTitleText;
	public Text totalRunValueText;

	public Text totalUseBombTitleText;
	public Text totalUseBombValueText;
	public Text missionTitleText;
	public Text missionValueText;
	public MissionInfoBox[] missionInfoBoxArray;
	public Text fuelCostText;
	public Button enterButton;
	public GameObject helmetCheckObject;
	public Button helmetInfoButton;
	public Image firstKillCheckMark;

	private StageEnterType m_EnterType;
	private string m_StageId;
	/// <summary>
	/// Stage id with the version part removed by Utils.RemoveStageVersionString. It is used as the
	/// title-bar sprite key, so all versions of a stage share one image.
	/// </summary>
	private string m_OriginalStageId;


	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);
		m_StageId							= values[0];
		m_OriginalStageId					= Utils.RemoveStageVersionString(m_StageId);
		
		StageInfo stageInfo 				= GameData.Instance.stages[m_StageId];
		Dictionary<string, string> texts 	= GameData.Instance.text;
		
		// A stage is enterable when entry to its previous stage is allowed. The clear count then
		// separates Clear (1 or more) from NoClear.
		if(Global.Instance.CanEnterStage(stageInfo.prevStageId))
		{
			if(Global.Instance.GetStageTotalClearCount( m_StageId ) >= 1)
			{
				m_EnterType = StageEnterType.Clear;
			}
			else
			{
				m_EnterType = StageEnterType.NoClear;
			}

			titleNameText.text = texts[stageInfo.titleNameTextId];
			helmetImage.color = Color.white;
			stageImage.color = Color.white;
			enterButton.interactable = true;
		}
		else
		{
			m_EnterType = StageEnterType.CantEnter;
			titleNameText.text = texts["MainUI_Unknown"];
			// Locked stages dim both images to 30% grey and disable the enter button.
			helmetImage.color = new Color(0.3f, 0.3f, 0.3f);
			stageImage.color = new Color(0.3f, 0.3f, 0.3f);
			enterButton.interactable = false;
		}

		floorText.text 						= Utils.GetFloorString(stageInfo.floorNumber);
		subTitleNameText.text 				= texts[stageInfo.subtitleNameTextId];
		
		stageImage.sprite 					= SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/StageTitleBars", m_OriginalStageId);


		if( string.IsNullOrEmpty( stageInfo.missionRewardHelmetId ) )
		{
			helmetImage.gameObject.SetActive( false );
			helmetCheckObject.SetActive( false );
			helmetInfoButton.gameObject.SetActive(false);
		}
		else
		{
			helmetImage.gameObject.SetActive( true );
			helmetImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/HelmetIcons", stageInfo.missionRewardHelmetId);
			// Runs after the new sprite is assigned, so the pivot and size helpers work on the
			// current icon.
			helmetImage.GetComponent<AtlasPivotToPositionOnce>().Init();
			helmetSizeLimiter.ResetSize();
			helmetCheckObject.SetActive(Global.Instance.ContainsHelmet(stageInfo.missionRewardHelmetId));
			// The info button is offered only while the player does not yet own the reward helmet.
			helmetInfoButton.gameObject.SetActive(!helmetCheckObject.activeSelf);
		}

		SetStageInfoString( m_StageId );
		SetMissionInfoString( m_StageId );
		fuelCostText.text					= stageInfo.costFuel.ToString();

	}

	

	public void OnShowHelmetInfo()
	{
		StageInfo stageInfo 				= GameData.Instance.stages[m_StageId];
		if(string.IsNullOrEmpty(stageInfo.missionRewardHelmetId))
		{
			return;
		}
		SceneSingleton<MainMenuPopupManager>.Instance.ShowHelmetChangePopup(stageInfo.missionRewardHelmetId, null);
	}

	public override void OnConfirmEvent ()
	{
		int costFuel = GameData.Instance.stages[ m_StageId ].costFuel;
		

		// Fuel is truncated to int before comparing. A cost of 5 with 4.9 fuel counts as 4, so the
		// charge popup opens.
		if(costFuel > (int)Global.Instance.GetFuel())
		{
			// After a successful charge, ChargeFuelByPlatinumCoinPopup calls OnConfirmEvent again,
			// which rechecks fuel. base.OnConfirmEvent is also handed to the popup.
			SceneSingleton<MainMenuPopupManager>.Instance.ShowChargeFuelPopup(true, ChargeFuelByPlatinumCoinPopup, null, base.OnConfirmEvent);
		}
		else
		{
			// Play starts from the id FindStartStageId returns for this stage, not from m_StageId
			// directly.
			string startStageId	= GameData.Instance.FindStartStageId( m_StageId );
			GlobalUi.Instance.sceneLoader.GotoGamePlay(SceneLoader.TransitionType.Door, startStageId );
			base.OnConfirmEvent ();
		}
	}

	void ChargeFuelByPlatinumCoinPopup()
	{
		bool enough = SceneSingleton<MainMenuManager>.Instance.ChargeFuelByPlatinumCoin();
		if(enough)
		{
			OnConfirmEvent();
		}
	}

	void SetMissionInfoString(string stageId)
	{
		string[] missionIdArray			= GameData.Instance.stages[stageId].missionIdArray;
		int missionClearCount			= 0;
		
		
		// Only as many boxes as both arrays allow are filled. i carries over into the next loop,
		// so every remaining box is deactivated.
		int arrayLength 				= Mathf.Min( missionInfoBoxArray.Length, missionIdArray.Length );
		int i 							= 0;
		for ( ; i < arrayLength ; ++i )
		{
			// NoClear reveals only the first mission, and CantEnter hides all of them. Hidden
			// missions show the question text and are never counted as cleared.
			if (( m_EnterType == StageEnterType.NoClear && i > 0 ) || m_EnterType == StageEnterType.CantEnter)
			{
				missionInfoBoxArray[i].SetInfo( false, GameData.Instance.text["MainUI_Question"] );
			}
			else
			{		
				string missionId			= missionIdArray[i];
				MissionInfo missionInfo 	= GameData.Instance.missions[ missionId ];
				if(Global.Instance.ContainStageClearMissionList(stageId, missionId))
				{
					missionClearCount 			+= 1;
					missionInfoBoxArray[i].SetInfo( true, Utils.GetMissionDescription(missionInfo, true) );
				}
				else
				{
					missionInfoBoxArray[i].SetInfo( false, Utils.GetMissionDescription(missionInfo, false) );
				}
				
			}
		}

		for ( ; i < missionInfoBoxArray.Length ; ++i )
		{
			missionInfoBoxArray[i].Deactive();
		}
				
		missionTitleText.text 			= GameData.Instance.text["MainUI_MissionPercent"];
		
		if( missionIdArray.Length == 0 )
		{
			missionValueText.text 		= "0";
		}
		else
		{
			// For example, 2 of 3 missions cleared gives 66.67, rounded to 67 and shown as "67%".
			// The divisor counts every mission, including any without a box.
			missionValueText.text 			= Mathf.RoundToInt((float)missionClearCount / (float)missionIdArray.Length * 100f).ToString("F0")+"%";
		}
		missionValueText.GetComponent<AutoPositionByTextWidth>().ResetPositionNow();
			
	}

	void SetStageInfoString(string stageId)
	{
		StageInfo stageInfo 				= GameData.Instance.stages[stageId];
		Dictionary<string, string> texts 	= GameData.Instance.text;
		string colonString 					= " : ";
		
		// Groups thousands, so 12345 shows as 12,345.
		firstKillGoldText.text 				= stageInfo.firstKillReward.ToString("#,##0");
		fistKillGoldPosition.ResetPositionNow();
		
		if( m_EnterType == StageEnterType.Clear )
		{
			firstKillCheckMark.gameObject.SetActive(true);
			// The check mark is moved onto the gold text, then shifted right by the text's
			// preferred width plus 13 units. With a width of 40 it lands 53 units to the right.
			firstKillCheckMark.transform.position 		= firstKillGoldText.transform.position;
			firstKillCheckMark.rectTransform.anchoredPosition 		= new Vector2(firstKillCheckMark.rectTransform.anchoredPosition.x + firstKillGoldText.preferredWidth + 13f, firstKillCheckMark.rectTransform.anchoredPosition.y);
			clearTimeTitleText.text 			= texts["GameResult_ClearTime"] + colonString ;
			
			StringBuilder builder				= new StringBuilder();
			builder.Append( Utils.TimeToStringMMSS( Global.Instance.GetStageClearTime( stageId ) ) );
			// The new mark appears once, because RemoveClearTime clears it right after it is
			// appended.
			if(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.ClearTime, stageId))
			{
				builder.Append ( "<color=#FF0099>") ;
				builder.Append ( "  " ) ;
				builder.Append ( GameData.Instance.text["NewMark"]);
				builder.Append ( "</color>" ) ;
				NewMarkManager.Instance.RemoveClearTime(stageId);
			}
			
			clearTimeValueText.text 			= builder.ToString();
			clearTimeValueText.GetComponent<AutoPositionByTextWidth>().ResetPositionNow();
			
			totalRunTitleText.text 				= texts["MainUI_TotalRun"] + colonString ;
			totalRunValueText.text 				= Global.Instance.GetStageTotalRunString( stageId );
			totalRunValueText.GetComponent<AutoPositionByTextWidth>().ResetPositionNow();
			
			totalUseBombTitleText.text 			= texts["MainUI_TotalUseBomb"] + colonString ;
			totalUseBombValueText.text 			= Global.Instance.GetStageTotalBombString( stageId );
			totalUseBombValueText.GetComponent<AutoPositionByTextWidth>().ResetPositionNow();
		}
		else
		{
			firstKillCheckMark.gameObject.SetActive(false);
			// Without a clear, each stat title ends in the question text and the value fields are
			// emptied.
			clearTimeTitleText.text 			= texts["GameResult_ClearTime"] + colonString + texts["MainUI_Question"];
			clearTimeValueText.text 			= string.Empty;
			
			totalRunTitleText.text 				= texts["MainUI_TotalRun"] + colonString + texts["MainUI_Question"];
			totalRunValueText.text 				= string.Empty;
			
			totalUseBombTitleText.text 			= texts["MainUI_TotalUseBomb"] + colonString + texts["MainUI_Question"];
			totalUseBombValueText.text 			= string.Empty;
		}
	}
}
