/*
 * Runs the daily supply box screen. It shows whether a box is ready and a countdown to the next
 * charge. When tapped, it plays the open animation, uses up one box, grants randomized rewards and
 * saves. AddGifts stores its picks in the m_Selected fields, and OnFinishAnimation reads them 2.7
 * seconds later to show one popup per reward. The gold popup's close callback returns the screen
 * to its closed layout. The first open, tracked by a flag on Global, resets the charge timer and
 * shows a description popup.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class DailyBoxPanel : MonoBehaviour
{
    public AudioClip openClip;
    public Text nextOpenTime;
    public Text fullText;

    public GameObject timeFrameObject;
    public GameObject tapToOpenObject;
    public Image[] dailyBoxImageArray;
    public Button dailyBoxButton;
    public GameObject dailyBoxOpenGroupObject;
    public Sprite dailyBoxNormalSprite;
    public Sprite dailyBoxPrepareSprite;

    private Animator m_Animator;

    private ObscuredInt m_DailyBoxCount;
    private string m_SelectedShopSchematic;
    private string m_SelectedNormalSchematic;
    private string m_SelectedCartridge;
    private int m_SelectedGold;
    private int m_SelectedPlatinumCoin;
    private List<string> m_RandomSlotList;

    void OnValidate()
    {
        // Logs an editor error unless exactly one box image is assigned.
        if (dailyBoxImageArray.Length != 1)
            Debug.LogError("Muset Be DailyBoxImageArray.Length == 1");
    }

	void Awake ()
	{
        m_Animator = GetComponent<Animator>();
        dailyBoxButton.onClick.AddListener(() => OnOpenDailyBox());
        m_RandomSlotList = new List<string>();
	}

	void OnEnable ()
	{
        // The flag lives on Global, so the charge reset, save and description popup run only while
        // it is still false.
        if (Global.Instance.isOpenDailyBoxMenu == false)
        {
            Global.Instance.isOpenDailyBoxMenu = true;
            Global.Instance.ResetDailyBoxChargeTime(1);
            Global.Instance.SetAndGetDailyBoxCount();
            Global.Instance.SaveResources();
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperGoldIncreasePopup(GameData.Instance.text["Popup_DailyBoxDescription"], 2f);
        }

        // Reset draws the boxes from the current count before the first countdown tick.
        Reset();
        UpdateTime();
        // The method is invoked by its string name, so renaming UpdateTime breaks the timer
        // without a compile error.
        InvokeRepeating("UpdateTime", 0.5f, 0.5f);
	}

	void OnDisable()
	{
        // Stops the repeating timer so that the next OnEnable does not stack a second one.
        CancelInvoke("UpdateTime");
        NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.DailyBox);
        if (SceneSingleton<MainMenuManager>.hasInstance)
        {
            SceneSingleton<MainMenuManager>.Instance.RefreshShopTabMark();
            SceneSingleton<MainMenuManager>.Instance.StartDailyBoxNewMark();
        }
	}

	private void Reset()
	{
		timeFrameObject.SetActive(true);
		m_Animator.SetTrigger(MetaData.k_Hash_Closed);
		dailyBoxOpenGroupObject.SetActive(false);

		// The stored count is compared against the live count in UpdateTime to detect changes.
		m_DailyBoxCount = Global.Instance.SetAndGetDailyBoxCount();
		if (m_DailyBoxCount > 0)
		{
			tapToOpenObject.SetActive(true);
			dailyBoxButton.interactable = true;

			for (int i = 0; i < dailyBoxImageArray.Length; i++)
			{			
				// With count 1 and one image, image 0 gets the normal sprite. With count 0 the
				// else branch below shows image 0 with the prepare sprite instead.
				if (i < m_DailyBoxCount)
				{
					dailyBoxImageArray[i].sprite = dailyBoxNormalSprite;
					ShowDailyBoxImage(dailyBoxImageArray[i], true);
				}
				else if (i == m_DailyBoxCount)
				{
					dailyBoxImageArray[i].sprite = dailyBoxPrepareSprite;
					ShowDailyBoxImage(dailyBoxImageArray[i], true);
				}
				else
				{
					ShowDailyBoxImage(dailyBoxImageArray[i], false);
				}
			}    
		}
		else
		{      
			tapToOpenObject.SetActive(false);
			dailyBoxButton.interactable = false;

			for (int i = 0; i < dailyBoxImageArray.Length; i++)
			{			
				dailyBoxImageArray[i].sprite = dailyBoxPrepareSprite;
				ShowDailyBoxImage(dailyBoxImageArray[i], i == 0 ? true : false);
			}    
		}
	}

	private void ShowDailyBoxImage(Image image, bool value)
	{
		// Hides an image by setting its alpha to 0 and keeps its RGB values.
		image.color = new Color(image.color.r, image.color.g, image.color.b, value ? 1 : 0);
	}

	private void OnOpenDailyBox()
	{
		timeFrameObject.SetActive(false);
		tapToOpenObject.SetActive(false);
		dailyBoxOpenGroupObject.SetActive(true);
		dailyBoxButton.interactable = false;
		// Clears a Close trigger that may still be set from an earlier close, so it does not fire
		// right after Open.
		m_Animator.ResetTrigger(MetaData.k_Hash_Close);
		m_Animator.SetTrigger(MetaData.k_Hash_Open);
		SceneSingleton<MainMenuManager>.Instance.OpenUpperLowerMenus();

		// 데이터 감소
		Global.Instance.DecreaseDailyBox(1);

		// 보상 지급
		AddGifts();

		// One save after AddGifts covers both the decrease and every reward granted.
		Global.Instance.SaveResources();
		Global.Instance.SaveItems();
		NativeManager.Instance.SaveDataToCloud_Auto();

		// Invoked by string name. The delay gives the open animation time to play before the
		// reward popups appear.
		Invoke("OnFinishAnimation", 2.7f);

		SoundManager.Instance.PlayEffect(openClip);
	}

	private void AddGifts()
	{
		// A lifetime count of 1 means the first box ever, which gives fixed coin and gold amounts
		// from settings instead of random rewards.
		if (Global.Instance.totalDailyBoxCount == 1)
		{
			// 최초 획득
			m_SelectedPlatinumCoin = GameData.Instance.etc.dailyBoxPlatinumCoinFirst;            
			if (m_SelectedPlatinumCoin > 0)
            {
                Global.Instance.IncreasePlatinumCoin(m_SelectedPlatinumCoin);
                // The balance reported is the free coins, that is, platinum coins minus cash
                // coins.
                GlobalUi.Instance.spectrum.EconomySourceEvent("shop", "open_daily_supply", string.Empty, "blue_coin_free", m_SelectedPlatinumCoin, Global.Instance.platinumCoin - Global.Instance.cashCoin);
            }            

			m_SelectedGold = GameData.Instance.etc.dailyBoxGoldFirst;
			if (m_SelectedGold > 0)
			{
				Global.Instance.IncreaseTotalGold(m_SelectedGold);
				GlobalUi.Instance.spectrum.EconomySourceEvent("shop", "open_daily_supply", string.Empty, "gold", m_SelectedGold, Global.Instance.totalGold);
			}
		}
		else
		{
			// 일반 획득
			// 청동 보석, 강화 재료, UGM 강화 재료, 민트 카트리지
			m_SelectedPlatinumCoin = 0;
            // Coins drop only on multiples of the interval: interval 5 pays on boxes 5, 10, 15 and
            // so on. The interval must be nonzero, or the modulo throws.
            if (Global.Instance.totalDailyBoxCount % GameData.Instance.etc.dailyBoxPlatinumCoinInterval == 0)
            {
                // Random.Range on ints excludes the maximum, so the +1 makes Max inclusive: min 1
                // and max 3 give 1, 2 or 3.
                m_SelectedPlatinumCoin = Random.Range(GameData.Instance.etc.dailyBoxPlatinumCoinMin, GameData.Instance.etc.dailyBoxPlatinumCoinMax + 1);
                if(m_SelectedPlatinumCoin > 0)
                { 
                    Global.Instance.IncreasePlatinumCoin(m_SelectedPlatinumCoin);
                    GlobalUi.Instance.spectrum.EconomySourceEvent("shop", "open_daily_supply", string.Empty, "blue_coin_free", m_SelectedPlatinumCoin, Global.Instance.platinumCoin - Global.Instance.cashCoin);
                }
            }

			// 강화 재료
			List<string> availableShopSchematicList = Global.Instance.GetAvailableShopSchematicList();
			if (availableShopSchematicList.Count > 0)
			{
				m_SelectedShopSchematic = availableShopSchematicList[Random.Range(0, availableShopSchematicList.Count)];
				Global.Instance.AddItem(m_SelectedShopSchematic, 1);
			}
			else
			{
				m_SelectedShopSchematic = string.Empty;
			}

			// UGM 강화 재료
			if (Global.Instance.ContainOldMenuDialogue("FirstGetSchematic") == false)
			{
				m_SelectedNormalSchematic = string.Empty;
			}
			else
			{
				List<string> availableNormalSchematicList = Global.Instance.GetAvailableNormalSchematicList();
				if (availableNormalSchematicList.Count > 0)
				{
					availableNormalSchematicList.Shuffle();
					m_RandomSlotList.Clear();
					// Slot draw: the shuffled items fill the first N slots and the rest stay
					// empty, so 2 items in 5 slots gives a 2/5 chance of a schematic and 3/5 of
					// nothing. The slot count must be at least 1, or the pick below indexes an
					// empty list.
					for (int i = 0; i < GameData.Instance.etc.dailyBoxSchematicRandomSlot; i++)
					{
						if (i < availableNormalSchematicList.Count)
						{
							m_RandomSlotList.Add(availableNormalSchematicList[i]);
						}
						else
						{
							m_RandomSlotList.Add(string.Empty);
						}
					}

					m_SelectedNormalSchematic = m_RandomSlotList[Random.Range(0, m_RandomSlotList.Count)];
					if (string.IsNullOrEmpty(m_SelectedNormalSchematic) == false)
					{
						Global.Instance.AddItem(m_SelectedNormalSchematic, 1);
					}
				}
				else
				{
					m_SelectedNormalSchematic = string.Empty;
				}
			}

			// 민트 카트리지
			List<string> shuffleList = new List<string>();
			// Only bonus stages present in the save data contribute cartridges, and each saved key
			// must also exist in GameData.bonusStages.
			Dictionary<string, BonusStageSaveData> bonusSaveStages = Global.Instance.GetBonusStages();
			Dictionary<string, BonusStageSaveData>.Enumerator enumerator = bonusSaveStages.GetEnumerator();
			while (enumerator.MoveNext())
			{
				string cartridgeItemId = GameData.Instance.bonusStages[enumerator.Current.Key].cartridgeItemId;
				if (string.IsNullOrEmpty(cartridgeItemId) == false)
				{
					shuffleList.Add(cartridgeItemId);
				}
			}
			shuffleList.Shuffle();
			m_RandomSlotList.Clear();
			// Uses the same slot draw as the schematics. If there are no cartridges, every slot is
			// empty and nothing is granted.
			for (int i = 0; i < GameData.Instance.etc.dailyBoxCartridgeRandomSlot; i++)
			{
				if (i < shuffleList.Count)
				{
					m_RandomSlotList.Add(shuffleList[i]);
				}
				else
				{
					m_RandomSlotList.Add(string.Empty);
				}
			}

			m_SelectedCartridge = m_RandomSlotList[Random.Range(0, m_RandomSlotList.Count)];
			if (string.IsNullOrEmpty(m_SelectedCartridge) == false)
			{
				Global.Instance.AddItem(m_SelectedCartridge, 1);
			}

			// 금화 : 10으로 나누어 떨어지게 지급
			m_SelectedGold = Random.Range(GameData.Instance.etc.dailyBoxGoldMin, GameData.Instance.etc.dailyBoxGoldMax + 1) / 10 * 10;
			if (m_SelectedGold > 0)
			{
				Global.Instance.IncreaseTotalGold(m_SelectedGold);
				GlobalUi.Instance.spectrum.EconomySourceEvent("shop", "open_daily_supply", string.Empty, "gold", m_SelectedGold, Global.Instance.totalGold);
			}
		}
	}

	/// <summary>
	/// Only the gold popup carries OnCloseDailyBox, so returning to the closed layout depends on a
	/// positive gold reward.
	/// </summary>
	public void OnFinishAnimation()
	{
		// 보상 보여줌.
		if (m_SelectedPlatinumCoin > 0)
		{
			SceneSingleton<MainMenuPopupManager>.Instance.ShowDailyBoxResourcePopup("PlatinumCoin", m_SelectedPlatinumCoin);
		}

		if (string.IsNullOrEmpty(m_SelectedShopSchematic) == false)
		{
			SceneSingleton<MainMenuPopupManager>.Instance.ShowDailyBoxSchematicPopup(m_SelectedShopSchematic);
		}

		if (string.IsNullOrEmpty(m_SelectedNormalSchematic) == false)
		{
			SceneSingleton<MainMenuPopupManager>.Instance.ShowDailyBoxSchematicPopup(m_SelectedNormalSchematic);
		}

		if (string.IsNullOrEmpty(m_SelectedCartridge) == false)
		{
			SceneSingleton<MainMenuPopupManager>.Instance.ShowDailyBoxResourcePopup(m_SelectedCartridge, 1);
		}

		if (m_SelectedGold > 0)
		{
			SceneSingleton<MainMenuPopupManager>.Instance.ShowDailyBoxResourcePopup("Gold", m_SelectedGold, OnCloseDailyBox);
		}
	}

	/// <summary>
	/// m_DailyBoxCount still holds the count from before opening. UpdateTime sees the drop and
	/// calls Reset, which hides the tap prompt again when no box is left.
	/// </summary>
	private void OnCloseDailyBox()
	{
		timeFrameObject.SetActive(true);
		dailyBoxOpenGroupObject.SetActive(false);
		m_Animator.SetTrigger(MetaData.k_Hash_Close);
		SceneSingleton<MainMenuManager>.Instance.CloseUpperLowerMenus();
		tapToOpenObject.SetActive(true);
		UpdateTime();
	}

	private void UpdateTime()
	{
		// Shows the full text while one box is waiting and the live count still matches it.
		if (m_DailyBoxCount == 1
			&& m_DailyBoxCount == Global.Instance.SetAndGetDailyBoxCount())
		{
			nextOpenTime.gameObject.SetActive(false);
			fullText.gameObject.SetActive(true);
		}
		else
		{
			nextOpenTime.gameObject.SetActive(true);
			fullText.gameObject.SetActive(false);

			System.TimeSpan elapsedTime = Utils.GetElapsedTime(Global.Instance.dailyBoxChargeTime);
			int chargeTime = GameData.Instance.etc.dailyBoxChargeTime;
			// Remaining time is the charge period minus the elapsed time modulo that period. With
			// a period of 3600 and 4000 seconds elapsed, it is 3600 - 400 = 3200.
			int remainTime = chargeTime - (int)(elapsedTime.TotalSeconds % chargeTime);

			if (remainTime >= 0)
			{
				nextOpenTime.text = Utils.TimeToStringHHMMSS(remainTime, true);
				if (timeFrameObject.activeSelf)
				{
					// If a box charged while the screen is closed, Reset redraws the box and the
					// tap prompt.
					if (m_DailyBoxCount != Global.Instance.SetAndGetDailyBoxCount())
					{
						Reset();
					}
				}
			}
			else
			{
				nextOpenTime.text = "00 : 00 : 00";
			}
		}
	}
}
