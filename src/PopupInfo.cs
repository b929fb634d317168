/*
 * Holds one queued popup request: the target panel, the string arguments the panel's Init reads by
 * index, and optional callbacks that PopupController passes on when it dequeues the entry.
 */
using UnityEngine;

public class PopupInfo
{
	public BasePopup popup;
	public string[] paramArray;
	public BasePopup.OnConfirmCallbackEvent confirmCallback;
	public BasePopup.OnCancelCallbackEvent cancelCallback;

	public PopupInfo ()
	{
		
	}

	public PopupInfo (BasePopup popup, string[] paramArray, BasePopup.OnConfirmCallbackEvent confirmCallback = null, BasePopup.OnCancelCallbackEvent cancelCallback = null)
	{
		this.popup = popup;
		this.paramArray = paramArray;
		this.confirmCallback = confirmCallback;
		this.cancelCallback = cancelCallback;
	}
}
