/*
 * Runs a bonus mini-game through Title, Tutorial, Game and Result, showing only the object array
 * of the current state. One button input advances the states; during Game it goes to
 * OnGameButtonClick for the subclass, which also supplies UpdateGame and can override the input
 * hooks and StartGameTimeOver. Update runs UpdateGame and the countdown only in Game. Each game
 * start spends one cartridge, and the Result screen converts the score to gold, saves it and
 * records the play. Init must run first, since clicks are ignored until m_Started is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public abstract class BonusStage : MonoBehaviour
{
	protected enum State
	{
		Title,
		Tutorial,
		Game,
		Result,
	}

	[Header("common sounds")]
	public AudioClip bgmTitleClip;
	public AudioClip bgmGameClip;
	public AudioClip startGameClip;
	public AudioClip timeoverClip;
	public AudioClip buttonClip;
	public AudioClip tutorialClip;

	[Header("SceneObjects")]
	public GameObject[] titleObjectArray;
	public GameObject[] tutorialObjectArray;
	public GameObject[] GameObjectArray;
	public GameObject[] resultObjectArray;

	[Header("Title")]
	public Text creditsText;

	[Header("result")]
	public Text resultScoreText;

	[Header("Game Common")]
	public bool inInfinityMode;
	public Text scoreText;
	public Text remainTimeText;
	public int gameTimeLimit = 30;

	protected bool m_Started;
	protected State m_CurrentState;
	protected bool m_IsGameTimeOver;
	protected float m_GameElapseTime;
	/// <summary>
	/// Setting this false pauses the countdown without leaving Game.
	/// </summary>
	protected bool m_DecreaseTime = true;

	public bool isGameTimeOver
	{
		get { return m_IsGameTimeOver; }
	}

	private int m_Score;
	public int score
	{
		get { return m_Score; }
		set
		{
			// Negative scores clamp to 0; every set refreshes scoreText, so StartGame's score = 0
			// also resets the display.
			if (value < 0)
				value = 0;
			m_Score = value;
			SetScoreText();
		}
	}

	protected virtual void SetScoreText()
	{
		// "#,##0" groups thousands: 12345 shows as 12,345.
		scoreText.text = GameData.Instance.text["Score"] + "\n" + m_Score.ToString("#,##0");
	}

	public virtual void Init()
	{
		m_Started = true;

		// Reactivates the object as well, which lets the retry popup's confirm callback restart
		// from Title.
		gameObject.SetActive(true);

		m_CurrentState = State.Title;
		GotoTitle();
	}

	public void OnButtonClick(int buttonIndex)
	{
		if (!m_Started)
			return;

		switch (m_CurrentState)
		{
			case State.Title:
				GotoTutorial();

				SoundManager.Instance.PlayEffect(buttonClip);
				break;

			case State.Tutorial:
				GotoGame();

				SoundManager.Instance.PlayEffect(buttonClip);
				break;

			case State.Game:
				// After time over, game clicks are dropped until the state changes.
				if (!m_IsGameTimeOver)
					OnGameButtonClick(buttonIndex);
				break;

			case State.Result:

				// Retry popup shows the remaining cartridges; confirm calls Init to return to
				// Title, cancel goes to the main menu.
				string description = string.Format(GameData.Instance.text["BonusGame_Retry"], GetRemainCatridgeCount());
				SceneSingleton<BonusStageManager>.Instance.bonusStagePopup.Show(description, true, Init, SceneSingleton<BonusStageManager>.Instance.GotoMainMenu);

				SoundManager.Instance.PlayEffect(buttonClip);
				break;
		}
	}

	protected virtual void OnGameButtonClick(int buttonIndex)
	{

	}
	public virtual void OnButtonPointerUp(int buttonIndex)
	{

	}
	public virtual void OnButtonPointerDown(int buttonIndex)
	{

	}

	public virtual void OnJoyStickMove(Vector2 moveDistance)
	{

	}

	public virtual void OnStopJoyStick()
	{

	}

	/// <summary>
	/// Only marks time over and swaps music for the time-over effect; the state stays Game, so
	/// UpdateGame keeps being called.
	/// </summary>
	protected virtual void StartGameTimeOver()
	{
		m_IsGameTimeOver = true;
		SoundManager.Instance.StopMusic(0f);
		SoundManager.Instance.PlayEffect(timeoverClip);
	}

	private void ConsumeCatridge()
	{
		string itemId = GameData.Instance.bonusStages[SceneSingleton<BonusStageManager>.Instance.bonusStageId].cartridgeItemId;
		// Stages without a cartridge item cost nothing and log no play.
		if (string.IsNullOrEmpty(itemId))
			return;
		Global.Instance.RemoveItem(itemId, 1);
		Global.Instance.SaveItems();

		Global.Instance.IncreaseLog("AcadeGame", 1, string.Empty);
		Global.Instance.SaveLogs();
		NativeManager.Instance.SaveDataToCloud_Auto();
	}

	protected virtual void StartGame()
	{
		m_IsGameTimeOver = false;

		m_GameElapseTime = 0;
		score = 0;

		if (inInfinityMode)
			MakeAsInfinityMode();

		SoundManager.Instance.PlayMusic(bgmGameClip, 0f);
		SoundManager.Instance.PlayEffect(startGameClip);

		// Runs after the timer and score reset, so a cartridge is spent on every start, retries
		// included.
		ConsumeCatridge();
	}

	private int GetRemainCatridgeCount()
	{
		string itemId = GameData.Instance.bonusStages[SceneSingleton<BonusStageManager>.Instance.bonusStageId].cartridgeItemId;
		// Stages with no cartridge item report 99, so the credits text and retry check see them as
		// available.
		if (string.IsNullOrEmpty(itemId))
			return 99;
		else
			return (int)Global.Instance.GetItemCount(itemId);
	}

	private void Update()
	{
		if (m_CurrentState == State.Game)
		{
			UpdateGame();

			UpdateGameTimer();
		}
	}

	protected abstract void UpdateGame();

	private void UpdateGameTimer()
	{
		// Skipped counting leaves m_GameElapseTime unchanged; once time is over this returns
		// early, so StartGameTimeOver fires once.
		if (m_IsGameTimeOver || inInfinityMode || !m_DecreaseTime)
			return;

		// Time over fires on the frame after elapsed reaches the limit, so elapsed can overshoot
		// by one frame's delta.
		if (m_GameElapseTime < gameTimeLimit)
		{
			m_GameElapseTime += Time.deltaTime;
			UpdateRemainTimeText();
		}
		else
		{
			StartGameTimeOver();
		}
	}

	protected void UpdateRemainTimeText()
	{
		// Floors the remaining seconds and clamps at 0: limit 30 and elapsed 12.7 give 17; elapsed
		// 30.2 gives 0.
		remainTimeText.text = Mathf.Max(0, Mathf.FloorToInt(gameTimeLimit - m_GameElapseTime)).ToString();
	}

	private void MakeAsInfinityMode()
	{
		remainTimeText.text = "00";
	}

	[ContextMenu("GotoTitle")]
	protected void GotoTitle()
	{
		m_CurrentState = State.Title;
		ChangeGameObjectActives();

		SoundManager.Instance.PlayMusic(bgmTitleClip, 0f);
		creditsText.text = string.Format(GameData.Instance.text["BonusGame_Credits"], GetRemainCatridgeCount());
	}

	[ContextMenu("GotoTutorial")]
	protected void GotoTutorial()
	{
		m_CurrentState = State.Tutorial;
		ChangeGameObjectActives();

		SoundManager.Instance.StopMusic(0f);
		SoundManager.Instance.PlayEffect(tutorialClip);
	}

	[ContextMenu("GotoGame")]
	protected void GotoGame()
	{
		m_CurrentState = State.Game;
		ChangeGameObjectActives();

		StartGame();
	}

	[ContextMenu("GotoRusult")]
	protected void GotoResult()
	{
		m_CurrentState = State.Result;
		ChangeGameObjectActives();

		SoundManager.Instance.PlayMusic(bgmTitleClip, 0f);
		float scoreToGoldRate = GameData.Instance.bonusStages[SceneSingleton<BonusStageManager>.Instance.bonusStageId].scoreToGoldRate;
		// Floors score times rate: score 1,250 at rate 0.1 gives 125 gold; infinity mode gives 0
		// but still saves and records the play.
		int reward = Mathf.FloorToInt(score * scoreToGoldRate);
		if (inInfinityMode)
			reward = 0;
		Global.Instance.IncreaseTotalGold(reward);
		Global.Instance.SaveResources();
		// The returned flag decides whether the best-score mark heads the result text.
		bool isNewBest = SceneSingleton<BonusStageManager>.Instance.SetPlayedBonusStage(SceneSingleton<BonusStageManager>.Instance.bonusStageId, score, reward);
		NativeManager.Instance.SaveDataToCloud_Auto();
		GlobalUi.Instance.spectrum.EconomySourceEvent("arcade", "complete_arcade", SceneSingleton<BonusStageManager>.Instance.bonusStageId, "gold", reward, (int)Global.Instance.totalGold);
		var builder = new StringBuilder();
		if (isNewBest)
		{
			builder.AppendLine(GameData.Instance.text["BonusStage_BestScoreMark"]);
		}
		builder.AppendLine(score.ToString("#,##0"));
		// Infinity mode shows only the score, without reward lines.
		if (!inInfinityMode)
		{
			builder.AppendLine();
			builder.AppendLine();
			builder.AppendLine(GameData.Instance.text["BonusStage_Reward"]);
			builder.Append(reward.ToString("#,##0") + GameData.Instance.text["GoldMarkText"]);
		}

		resultScoreText.text = builder.ToString();
	}

	private void ChangeGameObjectActives()
	{
		// Each array is active exactly when its state is current, so entering a state hides the
		// others' objects.
		for (int index = 0; index < resultObjectArray.Length; ++index)
			resultObjectArray[index].SetActive(m_CurrentState == State.Result);

		for (int index = 0; index < titleObjectArray.Length; ++index)
			titleObjectArray[index].SetActive(m_CurrentState == State.Title);

		for (int index = 0; index < tutorialObjectArray.Length; ++index)
			tutorialObjectArray[index].SetActive(m_CurrentState == State.Tutorial);

		for (int index = 0; index < GameObjectArray.Length; ++index)
			GameObjectArray[index].SetActive(m_CurrentState == State.Game);
	}
}
