/*
 * Activates a touch-catching panel with a callback and an optional visible focus line.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScreenTouchPanel : MonoBehaviour
{
	public AudioClip touchClip;

	public Image focusLineImage;

	private Action m_TouchAction;

	public void StartScreenTouch(Action touchEvent, bool showFocusLine)
	{
		base.gameObject.SetActive(true);
		m_TouchAction = touchEvent;
		focusLineImage.color = ((!showFocusLine) ? new Color(1f, 1f, 1f, 0f) : Color.white);
	}

	public void EndScreenTouch()
	{
		base.gameObject.SetActive(false);
		m_TouchAction = null;
	}

	public void OnTouchScreen()
	{
		// The callback stays set after a touch, so each touch calls it again until EndScreenTouch;
		// the sound plays only when a callback is set.
		if (m_TouchAction != null)
		{
			m_TouchAction();
			SoundManager.Instance.PlayEffect(touchClip);
		}
	}
}
