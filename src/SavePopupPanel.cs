/*
 * Lets the player trigger a manual cloud save or load and switch automatic cloud saving, dimming
 * the auto-save control while the platform's cloud backend is not usable. The dim state is
 * recomputed on Init and on each game-service connect or disconnect event. The panel listens for
 * those events only while enabled. Turning auto-save off first asks for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

public class SavePopupPanel : BasePopup
{

	public Toggle autoSaveToggle;
	public CanvasGroup autoSaveCanvasGroup;
	/// <summary>
	/// True while the code itself assigns autoSaveToggle.isOn, so OnToggleAutoSave ignores those
	/// programmatic changes.
	/// </summary>
	private bool m_IsInit;


	void OnEnable()
	{
		NativeManager.ActionGameServiceConnected += ActionGameServiceConnected;
		NativeManager.ActionGameServiceDisconnected += ActionGameServiceDisconnected;
	}
	
	void OnDisable()
	{
		if( NativeManager.hasIntance )
		{
			NativeManager.ActionGameServiceConnected -= ActionGameServiceConnected;
			NativeManager.ActionGameServiceDisconnected -= ActionGameServiceDisconnected;
		}
	}

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);
		ResetAutoSaveMenuActive();
		SetToggle();
	}

	

	public void OnCloudSave()
	{

		NativeManager.Instance.SaveDataToCloud_Manual();
	}

	public void OnCloudLoad()
	{
		NativeManager.Instance.LoadDataFromCloud_InMenu();
	}


	public void OnToggleAutoSave()
	{
		// Only switching off needs confirmation; switching on is stored and saved at once.
		if( m_IsInit )	return;

		if( !autoSaveToggle.isOn )
			SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperNormalPopup( GameData.Instance.text["MainUI_CloudPopup"], false, OnAutoSaveOffSelected, OnAutoSaveOffCancel);
		else
		{
			Global.Instance.isAutoCloudSave = autoSaveToggle.isOn;
			Global.Instance.SaveOptions();
		}
	}

	private void OnAutoSaveOffCancel()
	{
		m_IsInit 							= true;
		// Cancelling puts the toggle back on, and the guard stops this from reopening the
		// confirmation.
		autoSaveToggle.isOn 				= true;
		m_IsInit 							= false;
	}

	private void OnAutoSaveOffSelected()
	{
		// Stores the toggle's current value, which is false here because only the off path opens
		// this confirmation.
		Global.Instance.isAutoCloudSave = autoSaveToggle.isOn;
		Global.Instance.SaveOptions();
	}

	private void SetToggle()
	{
		m_IsInit	= true;

		if( autoSaveToggle != null && autoSaveToggle.isOn != Global.Instance.isAutoCloudSave )
			autoSaveToggle.isOn = Global.Instance.isAutoCloudSave;

		m_IsInit	= false;
	}

	private void ActionGameServiceConnected ()
	{
		ResetAutoSaveMenuActive();
	}

	private void ActionGameServiceDisconnected ()
	{
		ResetAutoSaveMenuActive();
	}

	private void ResetAutoSaveMenuActive()
	{
		// Android needs a connected game service, and iPhone needs iCloud initialized and a user
		// id that differs from the device id. Any other platform keeps the control fully enabled.
		if ((Application.platform == RuntimePlatform.Android && !NativeManager.Instance.IsGameServiceConnected()) ||
		    (Application.platform == RuntimePlatform.IPhonePlayer && (!NativeManager.Instance.iCloudInitialized || NativeManager.Instance.IsUserIdSameDeviceId())))
    	{
			autoSaveCanvasGroup.alpha 			= 0.15f;
			autoSaveCanvasGroup.blocksRaycasts 	= false;
		}
		else
		{
			autoSaveCanvasGroup.alpha 			= 1f;
			autoSaveCanvasGroup.blocksRaycasts 	= true;
		}
	}
}
