/*
 * Pauses game audio while the pause popup is shown and maps the back key to resume. On disable,
 * effects, music volume and the back key are restored only when resume or replay set
 * m_IsBackToGame; the main menu and exit paths clear it.
 */
using UnityEngine;

public class PausePopupPanel : MonoBehaviour
{
	private bool m_IsBackToGame;

	private void OnEnable()
	{
		SoundManager.Instance.PauseAllEffect();
		SoundManager.Instance.SetMusicVolume(0.3f);
		// The joystick is reset only when a stage manager exists.
		if (SceneSingleton<StageManager>.hasInstance)
		{
			SceneSingleton<StageManager>.Instance.floatingJoystick.Reset();
		}
		ApplicationManager.Instance.SetBackKeyEvent(OnResumeButtonClick);
	}

	private void OnDisable()
	{
		if (m_IsBackToGame)
		{
			SoundManager.Instance.PlayAllEffect();
			SoundManager.Instance.SetMusicVolume(1f);
			ApplicationManager.Instance.CancelBackKeyEvent(OnResumeButtonClick);
		}
	}

	public void OnMainMenuButtonClick()
	{
		SceneSingleton<StagePopupManager>.Instance.ShowNormalPopup(GameData.Instance.text["PausePopup_MainMenuMention"], GotoMainMenu, null);
	}

	private void GotoMainMenu()
	{
		// Player and enemy are set invincible before the stage manager leaves for the main menu.
		m_IsBackToGame = false;
		Player component = SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>();
		component.invincible = true;
		SceneSingleton<StageManager>.Instance.enemy.invincible = true;
		SceneSingleton<StageManager>.Instance.OnGotoMainMenu();
	}

	public void OnReplayButtonClick()
	{
		m_IsBackToGame = true;
		SceneSingleton<StagePopupManager>.Instance.ShowNormalPopup(GameData.Instance.text["PausePopup_ReplayMention"], SceneSingleton<StageManager>.Instance.OnRetry, null);
	}

	public void OnResumeButtonClick()
	{
		m_IsBackToGame = true;
		SceneSingleton<StageManager>.Instance.OnResumeButtonClick();
	}

	public void OnExitGame()
	{
		m_IsBackToGame = false;
		NativeManager.Instance.ShowDialogPopup(GameData.Instance.text["Popup_Title_ExitGame"], GameData.Instance.text["Popup_ExitGameMessage"], QuitGame, null);
	}

	private void QuitGame()
	{
		ApplicationManager.Instance.QuitGame();
	}
}
