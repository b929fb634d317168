/*
 * Restores and saves the weapon button's position in PlayerPrefs, with per-axis defaults from
 * MetaData, and mirrors the button when left-handed controls are set.
 */
using UnityEngine;

public class JoystickSettingWeaponButton : JoystickSettingMovingButton
{
	public Transform primaryWeaponImage;
	public Transform secondaryWeaponImage;
	
	public override void Init(System.Action changeValueCallBack)
	{
		base.Init(changeValueCallBack);
		
		Vector2 defaultPosition = MetaData.k_JoystickWeaponButtonDefaultPosition;
		
		if (PlayerPrefs.HasKey("JoystickWeaponButtonX"))
		{
			defaultPosition.x = PlayerPrefs.GetFloat("JoystickWeaponButtonX");
		}
		if (PlayerPrefs.HasKey("JoystickWeaponButtonY"))
		{
			defaultPosition.y = PlayerPrefs.GetFloat("JoystickWeaponButtonY");
		}	
		m_RectTransform.anchoredPosition = defaultPosition;

		// Mirroring is applied after the position is restored.
		ChangeHandPosition();
	}
	
	/// <summary>
	/// With left control on, the button's x scale becomes -1 and both weapon images are flipped as
	/// well, so they appear unmirrored inside the flipped button.
	/// </summary>
	public void ChangeHandPosition()
	{
		if (Global.Instance.isLeftControl)
		{
			transform.localScale = new Vector3(-1f, 1f, 1f);
			primaryWeaponImage.transform.localScale = new Vector3(-1f, 1f, 1f);
			secondaryWeaponImage.transform.localScale = new Vector3(-1f, 1f, 1f);

		}
		else
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
			primaryWeaponImage.transform.localScale = new Vector3(1f, 1f, 1f);
			secondaryWeaponImage.transform.localScale = new Vector3(1f, 1f, 1f);

		}
		// The drag factor comes from lossyScale.x, which a negative x scale makes negative; taking
		// the absolute value keeps drags moving the button the way the pointer moves.
		m_MoveDistanceScale = Mathf.Abs(m_MoveDistanceScale);
	}

	protected override void SaveValues()
	{
		PlayerPrefs.SetFloat("JoystickWeaponButtonX", m_RectTransform.anchoredPosition.x);
		PlayerPrefs.SetFloat("JoystickWeaponButtonY", m_RectTransform.anchoredPosition.y);
		
	}
	
	/// <summary>
	/// Only PlayerPrefs change here; the button moves on the next Init.
	/// </summary>
	public override void SaveAsDefaultValue()
	{
		PlayerPrefs.SetFloat("JoystickWeaponButtonX", MetaData.k_JoystickWeaponButtonDefaultPosition.x);
		PlayerPrefs.SetFloat("JoystickWeaponButtonY", MetaData.k_JoystickWeaponButtonDefaultPosition.y);
	}
}
