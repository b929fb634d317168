/*
 * Starts the title scene: prepares the screen fade, begins loading game data, and on completion
 * initializes the title screen and notifies GlobalUi.
 */
using UnityEngine;

public class TitleLoadManager : SceneSingleton<TitleLoadManager> 
{
	public GameObject uiCanvas;

	void Start()
	{
		GlobalUi.Instance.sceneLoader.PrepareFadeIn();

		SceneSingleton<GameDataParser>.Instance.StartLoadingSequence(OnFinishDownloadGameData);
	}

	/// <summary>
	/// Runs as the completion callback passed to StartLoadingSequence.
	/// </summary>
	void OnFinishDownloadGameData()
	{
		SceneSingleton<TitleManager>.Instance.Init();
		GlobalUi.Instance.TitleSceneLoaded();
	}
}
