/*
 * Settings popup that mirrors stored options onto toggles and a language dropdown, and writes each
 * user change back through Global and SaveOptions. OnEnable first syncs the controls under the
 * m_IsInit guard so their change events do not re-save, then adjusts buttons for tutorial mode.
 * When either the main-menu or replay button is absent, only the force-touch row is handled. That
 * row grows or shrinks the window from the height captured in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPopupPanel : BasePopup
{
	public Toggle soundToggle;
	public Toggle musicToggle;
	public Toggle recordingToggle;
	public CanvasGroup recordingButtonCanvas;
	public Toggle faceCamToggle;
	public Toggle forceTouchToogle;
	public AudioClip clickClip;
	public Button mainMenuButton;
	public Button replayButton;
	public GameObject exitGameButtonObject;
	public Dropdown languageDropdown;
	public GameObject forceTouchGroup;
	public RectTransform popupWindow;

	/// <summary>
	/// Set during SetToggle so handlers fired by assigning isOn or the dropdown value return early
	/// instead of saving.
	/// </summary>
	private bool m_IsInit;
	private float m_PopupWindowHeight						= 0f;



	protected override void Awake()
	{
		base.Awake();
		if( popupWindow != null )
		{
			m_PopupWindowHeight = popupWindow.sizeDelta.y;
		}
	}


	void OnEnable()
	{
		SetToggle();
		SetButtonInteractives();
	}


	void OnApplicationPause(bool pause)
	{
		// On resume, force-touch support is rechecked, but only when the main-menu or replay
		// button is absent.
		if (!pause)
		{
			if( mainMenuButton == null || replayButton == null )
			{
				SetForceTouch();
			}
		}
	}

	private void SetButtonInteractives()
	{
		if( mainMenuButton == null || replayButton == null )
		{
            SetForceTouch();
            return;
        }

		// During the tutorial the main-menu button is hidden and an exit button is shown instead.
		// The else branch does not undo those visibility changes.
		if(Global.Instance.isTutorial)
		{
			mainMenuButton.interactable = false;
			replayButton.interactable = false;
			mainMenuButton.gameObject.SetActive(false);
			exitGameButtonObject.SetActive(true);
		}
		else
		{
			mainMenuButton.interactable = true;
			replayButton.interactable = true;
		}
	}

	private void SetForceTouch()
	{
		if(forceTouchGroup == null )
		{
			return;
		}

		if( Utils.ForceTouchSupported() )
		{
			forceTouchGroup.SetActive(true);
			// The group's preferred height is added to the stored base. With 500 and 80 the window
			// becomes 580; without support it returns to exactly 500.
			popupWindow.sizeDelta = new Vector2(popupWindow.sizeDelta.x, m_PopupWindowHeight + forceTouchGroup.GetComponent<LayoutElement>().preferredHeight);
		}
		else
		{
			forceTouchGroup.SetActive(false);
			popupWindow.sizeDelta = new Vector2(popupWindow.sizeDelta.x, m_PopupWindowHeight);
		}
	}

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);
	}

	private void SetToggle()
	{
		m_IsInit	= true;

		if( soundToggle != null )
		{
			if( soundToggle.isOn != Global.Instance.soundOn )
				soundToggle.isOn 		= Global.Instance.soundOn;
		}

		if( musicToggle != null )
		{
			if( musicToggle.isOn != Global.Instance.musicOn )
				musicToggle.isOn 		= Global.Instance.musicOn;
		}

		if( forceTouchToogle != null )
		{
			if( forceTouchToogle.isOn != Global.Instance.forceTouchOn )
				forceTouchToogle.isOn 	= Global.Instance.forceTouchOn;
		}

		if( recordingToggle != null && faceCamToggle != null )
		{
			// Recording is forced off when either recording or screenshots are unsupported.
			// Because m_IsInit is set, this false is not written to the saved options.
			if( ! SocialManager.IsSupportRecoding() || ! SocialManager.IsSupportedScreenShot() )
			{
				recordingToggle.interactable	= false;
				faceCamToggle.interactable 		= false;
				recordingToggle.isOn 			= false;
				recordingButtonCanvas.alpha		= 0.15f;

			}
			else
			{
				// Face cam interactivity comes from the recording library's capability check,
				// separately from the stored recording option.
				faceCamToggle.interactable 		= Everyplay.FaceCamIsVideoRecordingSupported();

				if( recordingToggle.isOn != Global.Instance.useRecording )
					recordingToggle.isOn 		= Global.Instance.useRecording;

				if( faceCamToggle.isOn != Global.Instance.useRecordingFaceCam )
					faceCamToggle.isOn 			= Global.Instance.useRecordingFaceCam;
			}
		}

		if( languageDropdown != null )
		{
			// Options are built only when the list is empty. Later openings reuse the filled list
			// and just reselect the current language.
			if( languageDropdown.options.Count == 0 )
			{
				for( int i = 0; i < GameData.languageArray.Length ; ++i )
				{
					languageDropdown.options.Add( new Dropdown.OptionData( GameData.languageNameArray[i]));
				}
			}

			int currentLanguageIndex		= GameData.GetGameLanguageIndex( Global.Instance.language ) ;
			languageDropdown.value			= currentLanguageIndex ;
			languageDropdown.RefreshShownValue();
		}

		m_IsInit	= false;
	}

	public void OnToggleSound()
	{
		if( m_IsInit )	return;
		
		if( soundToggle.isOn )
			SoundManager.Instance.PlaySteadyEffect(clickClip);
		
		Global.Instance.PlaySound(soundToggle.isOn);
		Global.Instance.SaveOptions();
	}
	
	public void OnToggleMusic()
	{
		if( m_IsInit )	return;

		if( musicToggle.isOn )
			SoundManager.Instance.PlaySteadyEffect(clickClip);

		Global.Instance.PlayMusic(musicToggle.isOn);
		Global.Instance.SaveOptions();
	}
	
	public void OnClickJoystickSetting()
	{
		GlobalUi.Instance.globalPopup.ShowJoystickSettingPopupPanel(null, null);
	}

	
	public void OnToogleForceTouch()
	{
		if( m_IsInit )	return;

		SoundManager.Instance.PlaySteadyEffect(clickClip);
		Global.Instance.forceTouchOn	= forceTouchToogle.isOn ;
		Global.Instance.SaveOptions();
	}

	public void OnToggleRecording()
	{
		if( m_IsInit )	return;

		SoundManager.Instance.PlaySteadyEffect(clickClip);

		Global.Instance.useRecording			= recordingToggle.isOn ;
		// Face cam can be changed only while recording is on.
		faceCamToggle.interactable 				= Global.Instance.useRecording ? true : false;

		Global.Instance.SaveOptions();
	}

	
	public void OnToggleFaceCam()
	{
		if( m_IsInit )	return;

		SoundManager.Instance.PlaySteadyEffect(clickClip);
		
		Global.Instance.useRecordingFaceCam			= faceCamToggle.isOn ;
		
		Global.Instance.SaveOptions();
	}


	public void OnLanguageDropdownValueChange()
	{
		if( m_IsInit )	return;

		// The dropdown index is mapped back to a language, then saved and announced before the
		// scene moves to the title.
		Global.Instance.language	= GameData.GetGameLanguage( languageDropdown.value ) ;
		Global.Instance.SaveOptions();
		GlobalUi.Instance.LanguageChanged();
		GlobalUi.Instance.sceneLoader.GotoTitle();
	}
}
