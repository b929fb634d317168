/*
 * Makes a weapon button also work as a joystick. A press fires the primary or secondary weapon,
 * and a drag that starts on the button is forwarded to the floating joystick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class EventDelegateButton : UnityEngine.EventSystems.EventTrigger 
{
	public FloatingJoystick joystick;
	public UnityEngine.UI.Button button;
	public bool isPrimaryWeaponButton = true;

	private Player m_Player;
	/// <summary>
	/// Fetched from the stage's player object on first use, then cached.
	/// </summary>
	private Player player 
	{
		get
		{
			if (m_Player == null)
			{
				m_Player = StageManager.Instance.playerObject.GetComponent<Player>();
			}

			return m_Player;
		}
	}

	public override void OnPointerDown(PointerEventData eventData) 
	{
		// Presses on a disabled button fire nothing, but drags still reach the joystick.
		if (!button.interactable)
		{
			return;
		}

		if (isPrimaryWeaponButton)
		{
			player.StartPrimaryWeaponByButton();
		}
		else
		{
			player.StartSecondaryWeaponByButton();
		}
	}
		
	public override void OnBeginDrag(PointerEventData eventData)
	{
		joystick.OnPointerDown(eventData);
		// The weapon buttons stay off until the drag ends.
		player.canUseWeaponButtons = false;
	}
		
	public override void OnDrag(PointerEventData eventData)
	{
		joystick.OnDrag(eventData);
	}
		
	public override void OnEndDrag(PointerEventData eventData)
	{
		joystick.OnPointerUp(eventData);
		player.canUseWeaponButtons = true;
	}
}
