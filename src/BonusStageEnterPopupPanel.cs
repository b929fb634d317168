/*
 * Runs the popup shown before entering a bonus stage. Awake builds four rank rows once. Init fills
 * in the title, description, cartridge count, enter button state and leaderboard button. When the
 * game service is connected, Init also asks for top scores. The answer comes back through the
 * static NativeManager.ActionRankingListLoaded event, and ActionRankingListLoaded writes it into
 * the player row and the other rows. That handler is removed when a result arrives, and again on
 * confirm or cancel, so it never stays subscribed after the popup is left. Confirm either opens
 * the cartridge charge popup or stores the stage id and loads the bonus stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusStageEnterPopupPanel : BasePopup
{
	public GameObject enterDisableObject;
	public Image titleImage;
	public Text desciptionText;
	public ArcadeRoomRank myRank;
	public Image cartridgeImage;
	public Text myCartridgeCountText;
	public AutoPositionByTextWidth cartridgeGroupAutoPosition;

	public Button leaderboardButton;

	public GameObject rankGroupObject;
	public GameObject othersRankGroupObject;

	public Text stateText;

	public GameObject ArcadeRoomRankPrefab;

	private const int k_DisplayRankCount = 4;
	private ArcadeRoomRank[] m_ArcadeRoomRankArray;

	private string m_BonusStageId;

	protected override void Awake()
	{
		m_Animator = GetComponent<Animator>();
		if (cancelButton)
		{
			cancelButton.onClick.AddListener(() => { OnCancelEvent(); });
		}

		// Rows are created once per popup instance, so repeated Init calls reuse these same four.
		// SetAsLastSibling keeps them in creation order under othersRankGroupObject.
		m_ArcadeRoomRankArray = new ArcadeRoomRank[k_DisplayRankCount];
		for (int i = 0; i < k_DisplayRankCount; i++)
		{
			GameObject obj = Instantiate(ArcadeRoomRankPrefab);
			obj.transform.SetParent(othersRankGroupObject.transform, false);
			obj.transform.SetAsLastSibling();
			m_ArcadeRoomRankArray[i] = obj.GetComponent<ArcadeRoomRank>();
		}
	}

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

		// values[0] must be a key in GameData.Instance.bonusStages. It is kept for the ranking
		// request, the leaderboard button and confirm.
		m_BonusStageId = values[0];
		BonusStageInfo bonusStageInfo = GameData.Instance.bonusStages[m_BonusStageId];

		titleImage.sprite = Resources.Load<Sprite>("Ui/BonusStageTitles/" + m_BonusStageId + "Title");
		desciptionText.text = GameData.Instance.text[bonusStageInfo.descriptionTextId];

		cartridgeImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/BonusStageThumbnail", "Cartridge_" + m_BonusStageId);
		// This is 1 when the stage names a cartridge item and 0 when it does not; it is not the
		// number of cartridges owned. For example, an empty cartridgeItemId shows "0".
		int cartridgeCount = (string.IsNullOrEmpty(bonusStageInfo.cartridgeItemId) ? 0 : 1);
		myCartridgeCountText.text = cartridgeCount.ToString("#,##0");
		// The group is placed by text width, so it must be repositioned after the count text
		// changes.
		cartridgeGroupAutoPosition.ResetPosition();

		bool isConnectedGameSerivce = NativeManager.Instance.IsGameServiceConnected();
		// On Android the leaderboard button works only with a game-service connection. On every
		// other platform it is always enabled.
		if (Application.platform == RuntimePlatform.Android)
		{
			leaderboardButton.interactable = (isConnectedGameSerivce ? true : false);
		}
		else
		{
			leaderboardButton.interactable = true;
		}
		// Init can run again on the same popup. Without clearing first, each showing would add one
		// more leaderboard handler.
		leaderboardButton.onClick.RemoveAllListeners();
		leaderboardButton.onClick.AddListener(() => { OnLeaderboardEvent(); });

		// Entering is allowed when Global already contains the stage or when the stage needs no
		// cartridge. Otherwise the enter button is hidden and enterDisableObject is shown instead.
		if (Global.Instance.ContainBonusStage(m_BonusStageId) || cartridgeCount == 0)
		{
			confirmButton.gameObject.SetActive(true);
			enterDisableObject.SetActive(false);
		}
		else
		{
			confirmButton.gameObject.SetActive(false);
			enterDisableObject.SetActive(true);
		}

		// The ranking area stays hidden, with only the state text visible, until a usable ranking
		// result arrives.
		rankGroupObject.SetActive(false);
		stateText.gameObject.SetActive(true);

		if (isConnectedGameSerivce)
		{
			stateText.text = GameData.Instance.text["BonusGame_LoadRanking"];
			// The connectivity check runs alongside the score request. It replaces the loading
			// text only while the rank group is still hidden, so a ranking that has already been
			// drawn is kept.
			StartCoroutine(Utils.CheckInternetConnection((bool isConnected) =>
			{
				if (!isConnected && rankGroupObject.activeSelf == false)
				{
					stateText.text = GameData.Instance.text["BonusGame_NeedConnect"];
				}
			}));

			LoadTopScores();
		}
		else
		{
			stateText.text = GameData.Instance.text["BonusGame_NeedLogin"];
		}
	}

	private void LoadTopScores()
	{
		// Asks for 5 entries. The handler is attached after the request call.
		NativeManager.Instance.LoadTopScores(m_BonusStageId, 5);
		NativeManager.ActionRankingListLoaded += ActionRankingListLoaded;
	}

	private void ActionRankingListLoaded(RankingInfo rankingInfo)
	{
		// Detaching first means each request's result is handled only once.
		NativeManager.ActionRankingListLoaded -= ActionRankingListLoaded;
		if (rankingInfo.loadResult)
		{
			// "No data" is shown only when the player has no positive score and no other entries
			// came back.
			if (rankingInfo.playerScoreInfo.score <= 0 && rankingInfo.otherScoreInfoList.Count == 0)
			{
				stateText.text = GameData.Instance.text["BonusGame_NoData"];
			}
			else
			{
				rankGroupObject.SetActive(true);
				stateText.gameObject.SetActive(false);

				// The player row is visible only with a positive score. A rank of 0 or below is
				// shown as blank text.
				myRank.gameObject.SetActive(rankingInfo.playerScoreInfo.score > 0 ? true : false);

				string rankString = rankingInfo.playerScoreInfo.rank.ToString();
				if (rankingInfo.playerScoreInfo.rank <= 0)
				{
					rankString = string.Empty;
				}
				myRank.Init(rankString, rankingInfo.playerScoreInfo.name, rankingInfo.playerScoreInfo.score.ToString("#,##0"));

				// All four rows are blanked first, so rows from an earlier load do not linger when
				// fewer entries arrive this time.
				for (int i = 0; i < k_DisplayRankCount; i++)
				{
					m_ArcadeRoomRankArray[i].Init(string.Empty, string.Empty, string.Empty);
				}

				int index = 0;
				for (int i = 0; i < rankingInfo.otherScoreInfoList.Count; i++)
				{
					// With the player row visible, only three list entries are considered;
					// otherwise four. For example, with 5 entries and the player shown, i runs 0
					// to 2 and the loop breaks at i = 3. The limit counts list positions i, not
					// filled rows.
					if ((myRank.gameObject.activeSelf && i >= k_DisplayRankCount - 1) || (i >= k_DisplayRankCount))
					{
						break;
					}

					ScoreInfo temp = rankingInfo.otherScoreInfoList[i];

					// Entries with a rank or score of 0 or below are skipped without using a row.
					// Because of this, index can lag behind i, and later rows stay blank.
					if (temp.rank <= 0 || temp.score <= 0)
					{
						continue;
					}

					m_ArcadeRoomRankArray[index].Init(temp.rank.ToString(), temp.name, temp.score.ToString("#,##0"));

					index++;
				}
			}
		}
		else
		{
			stateText.text = GameData.Instance.text["BonusGame_NeedConnect"];
		}
	}

	public override void OnConfirmEvent()
	{
		base.OnConfirmEvent();
		// Detaches here too in case the ranking has not arrived yet.
		NativeManager.ActionRankingListLoaded -= ActionRankingListLoaded;

		string cartridgeItemId = GameData.Instance.bonusStages[m_BonusStageId].cartridgeItemId;
		// When the stage needs a cartridge and none is owned, the charge popup is opened instead.
		// This method is passed as the last argument so that popup can run the entry attempt
		// again.
		if (string.IsNullOrEmpty(cartridgeItemId) == false && Global.Instance.GetItemCount(cartridgeItemId) <= 0)
		{
			SceneSingleton<MainMenuPopupManager>.Instance.ShowChargeCartridgePopup(m_BonusStageId, null, null, OnConfirmEvent);
			return;
		}

		// The stage id is stored globally before the scene load so the bonus stage scene can read
		// it.
		Global.Instance.selectedBonusStageId = m_BonusStageId;
		GlobalUi.Instance.sceneLoader.GotoBonusStage();
	}

	public override void OnCancelEvent()
	{
		base.OnCancelEvent();
		NativeManager.ActionRankingListLoaded -= ActionRankingListLoaded;
	}

	private void OnLeaderboardEvent()
	{
		NativeManager.Instance.ShowLeaderboardUI(m_BonusStageId);
	}
}
