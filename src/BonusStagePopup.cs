/*
 * Shows a confirm/cancel popup for the current bonus stage with a message, the stage's cartridge
 * icon and the cartridge amount a watched ad grants. Show stores both callbacks and registers
 * OnCancelClick for the back key. Either button runs its callback, unregisters the back key and
 * triggers the close animation, and OnDeactive hides the object. A retry popup opened with no
 * cartridges disables confirm and shows the ad group; a finished ad adds cartridges and then
 * confirms.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BonusStagePopup : MonoBehaviour
{
	public AudioClip initClip;
	public Animator animator;
	public Button confirmButton;
	public Text descriptionText;
	public Image cartridgeImage;
	public Text cartridgeCountText;
	public GameObject adsGroupObject;

	private Action m_ConfirmCallBack;
	private Action m_CancelCallBack;

	public void Show(string text, bool isRetryPopup, Action confirmCallBack, Action cancelCallBack)
	{
		descriptionText.text = text;

		// This is the ad reward amount, not the player's stock.
		cartridgeCountText.text = "x " + GameData.Instance.etc.watchingAdChargeCatridge.ToString();
		cartridgeImage.sprite = SceneSingleton<BonusStageLoadManager>.Instance.GetSprite("Ui/BonusStageThumbnail", "Cartridge_" + SceneSingleton<BonusStageManager>.Instance.bonusStageId);

		m_ConfirmCallBack = confirmCallBack;
		m_CancelCallBack = cancelCallBack;

		// Non-retry popups stay confirmable even with zero cartridges.
		if (isRetryPopup && GetRemainCatridgeCount() <= 0)
		{
			adsGroupObject.SetActive(true);
			confirmButton.interactable = false;
		}
		else
		{
			adsGroupObject.SetActive(false);
			confirmButton.interactable = true;
		}

		gameObject.SetActive(true);
		ApplicationManager.Instance.SetBackKeyEvent(OnCancelClick);

		animator.SetTrigger(MetaData.k_Hash_Idle);
		SoundManager.Instance.PlaySteadyEffect(initClip);
	}

	public void OnConfirmClick()
	{
		// Callbacks may be null; the popup unregisters the back key and closes either way.
		if (m_ConfirmCallBack != null)
			m_ConfirmCallBack();

		ApplicationManager.Instance.CancelBackKeyEvent(OnCancelClick);
		Close();
	}

	public void OnCancelClick()
	{
		if (m_CancelCallBack != null)
			m_CancelCallBack();

		ApplicationManager.Instance.CancelBackKeyEvent(OnCancelClick);
		Close();
	}

	private void Close()
	{
		// Only fires the animator trigger; the object stays active until OnDeactive runs.
		animator.SetTrigger(MetaData.k_Hash_Active);
	}

	public void OnDeactive()
	{
		gameObject.SetActive(false);
	}

	public void OnWatchedAd()
	{
		GlobalUi.Instance.fyberSdk.ShowVideo(RewardAds);
	}

	private void RewardAds()
	{
		string itemId = GameData.Instance.bonusStages[SceneSingleton<BonusStageManager>.Instance.bonusStageId].cartridgeItemId;
		// Adds watchingAdChargeCatridge cartridges and then confirms as if the player tapped
		// confirm, so the retry starts and consumes one straight away.
		Global.Instance.AddItem(itemId, GameData.Instance.etc.watchingAdChargeCatridge);
		Global.Instance.SaveItems();
		OnConfirmClick();
	}

	private int GetRemainCatridgeCount()
	{
		string itemId = GameData.Instance.bonusStages[SceneSingleton<BonusStageManager>.Instance.bonusStageId].cartridgeItemId;
		// Same 99 fallback as BonusStage, so stages without a cartridge item never show the ad
		// group.
		if (string.IsNullOrEmpty(itemId))
			return 99;
		else
			return (int)Global.Instance.GetItemCount(itemId);
	}
}
