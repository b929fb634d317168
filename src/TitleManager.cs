/*
 * Runs the title screen. The start button and chapter title stay hidden until Init, which shows
 * the button, plays the title sound and fades in after 0.1 s. Pressing start loads the main menu,
 * optionally after the chapter title.
 */
using UnityEngine;
using System.Collections;

public class TitleManager : SceneSingleton<TitleManager>
{ 
    /// <summary>
    /// Static, so it survives scene changes; OnStartButton resets it before showing the chapter
    /// title, so it is consumed once.
    /// </summary>
    public static bool showEpisodeTitle = false;

	public GameObject startButtonObject;
	public ChapterTitle chapterTitle;

	public AudioClip titleClip;
	public AudioClip clickClip;

	private bool m_ClickSoundPlayed;

	void Awake()
	{
		startButtonObject.SetActive(false);
		chapterTitle.gameObject.SetActive(false);
	}

	public void Init()
	{
		startButtonObject.SetActive(true);
		StartCoroutine(FadeInWithDelay());
		SoundManager.Instance.PlayEffect(titleClip);
	}

	IEnumerator GetPermissionLocalNotification()
	{
		if(! Global.Instance.ContainOldMenuDialogue("EnterChapter" + GameData.Instance.GetFirstChapterId("Normal")))
		{
			NativeManager.Instance.ScheduleLocalNotification(GameData.Instance.text["GameTitle"], GameData.Instance.text["GameTitle"], 60 * 60 * 24);
			yield return new WaitForSeconds(1f);
			NativeManager.Instance.CancelAllLocalNotifications();
		}
	}

	void CheatExpiredPopup()
	{
		GlobalUi.Instance.globalPopup.ShowSystemPopupPanel("This build is expired. Please download the new version.", true, ExitGame, null);
	}

	void ExitGame()
	{
		ApplicationManager.Instance.QuitGame();
	}


	public void OnStartButton()
	{
		// The click sound plays only on the first press for this instance.
		if(! m_ClickSoundPlayed)
		{
			SoundManager.Instance.PlayEffect(clickClip);
			m_ClickSoundPlayed = true;
		}
		
		if (!showEpisodeTitle)
		{
			GotoTitle();
		}
		else
		{
			showEpisodeTitle = false;
			// The chapter title is handed GotoTitle, which loads the main menu with a door
			// transition.
			chapterTitle.Init(GotoTitle);
		}
	}

	void GotoTitle()
	{
		GlobalUi.Instance.sceneLoader.GotoMainMenu(SceneLoader.TransitionType.Door);
	}

	IEnumerator FadeInWithDelay()
	{
		yield return new WaitForSeconds(0.1f);
		GlobalUi.Instance.sceneLoader.FadeIn(null, 1f);
	}
}
