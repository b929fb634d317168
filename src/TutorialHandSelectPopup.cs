/*
 * Handles the tutorial's choice of control hand. It stores the choice in Global, writes default
 * joystick and weapon-button positions to PlayerPrefs, tells the floating joystick to update its
 * position and hand, and then fires the popup's confirm callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialHandSelectPopup : BasePopup
{
	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);
	}

	public void OnHandSelected(int index)
	{
		// Index 0 means left-hand control; any other index means right-hand.
		Global.Instance.isLeftControl = index == 0;
		Global.Instance.SaveOptions();
		if (!Global.Instance.isLeftControl)
		{
			// For the right hand, the default X positions are negated to mirror the buttons, while
			// Y stays the same.
			PlayerPrefs.SetFloat("JoystickButtonX", -MetaData.k_JoystickButtonDefaultPosition.x);
			PlayerPrefs.SetFloat("JoystickButtonY", MetaData.k_JoystickButtonDefaultPosition.y);
			PlayerPrefs.SetFloat("JoystickWeaponButtonX", -MetaData.k_JoystickWeaponButtonDefaultPosition.x);
			PlayerPrefs.SetFloat("JoystickWeaponButtonY", MetaData.k_JoystickWeaponButtonDefaultPosition.y);
		}
		else
		{
			PlayerPrefs.SetFloat("JoystickButtonX", MetaData.k_JoystickButtonDefaultPosition.x);
			PlayerPrefs.SetFloat("JoystickButtonY", MetaData.k_JoystickButtonDefaultPosition.y);
			PlayerPrefs.SetFloat("JoystickWeaponButtonX", MetaData.k_JoystickWeaponButtonDefaultPosition.x);
			PlayerPrefs.SetFloat("JoystickWeaponButtonY", MetaData.k_JoystickWeaponButtonDefaultPosition.y);
		}

		SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeJoystickPosition();
		SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeHandControl();

		OnConfirmEvent();
	}
}
