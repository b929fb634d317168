/*
 * Restores and saves the joystick button's position in PlayerPrefs, using the MetaData default for
 * any axis with no saved value.
 */
using UnityEngine;


public class JoystickSettingJoystickButton : JoystickSettingMovingButton
{
	public override void Init(System.Action changeValueCallBack)
	{
		base.Init(changeValueCallBack);
	
		Vector2 defaultPosition = MetaData.k_JoystickButtonDefaultPosition;
	
		// Each axis falls back to the default on its own, so a saved X with no saved Y keeps the
		// default Y.
		if (PlayerPrefs.HasKey("JoystickButtonX"))
		{
			defaultPosition.x = PlayerPrefs.GetFloat("JoystickButtonX");
		}
		if (PlayerPrefs.HasKey("JoystickButtonY"))
		{
			defaultPosition.y = PlayerPrefs.GetFloat("JoystickButtonY");
		}	
		
		m_RectTransform.anchoredPosition = defaultPosition;
	}

	protected override void SaveValues()
	{
		PlayerPrefs.SetFloat("JoystickButtonX", m_RectTransform.anchoredPosition.x);
		PlayerPrefs.SetFloat("JoystickButtonY", m_RectTransform.anchoredPosition.y);
		
	}
	
	/// <summary>
	/// Writes the defaults to PlayerPrefs without moving the button; they take effect on the next
	/// Init.
	/// </summary>
	public override void SaveAsDefaultValue()
	{
		PlayerPrefs.SetFloat("JoystickButtonX", MetaData.k_JoystickButtonDefaultPosition.x);
		PlayerPrefs.SetFloat("JoystickButtonY", MetaData.k_JoystickButtonDefaultPosition.y);
	}
}
