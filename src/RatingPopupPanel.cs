/*
 * Records the player's answer to the rating prompt and saves options: confirm sets Rated and opens
 * the rating page, later sets Remind, and cancel sets Declined.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingPopupPanel : BasePopup
{
	public Button laterButton;
	public Text descriptionText;
	public Text okText;
	public Text cancelText;
	public Text laterText;

	protected override void Awake ()
	{
		base.Awake ();

		// The later button is optional; without it, only the confirm and cancel answers can be
		// given.
		if (laterButton)
			laterButton.onClick.AddListener (() => {
				OnLaterEvent ();
			});
	}

	public override void OnConfirmEvent ()
	{
		base.OnConfirmEvent ();

		Global.Instance.rateUs = Global.RateUs.Rated;
		Global.Instance.SaveOptions ();

		NativeManager.Instance.OpenRatingPage ();
	}

	public void OnLaterEvent ()
	{
		// This calls the base cancel directly, not the override, so the Remind value is not
		// replaced by Declined.
		base.OnCancelEvent ();

		Global.Instance.rateUs = Global.RateUs.Remind;
		Global.Instance.SaveOptions ();
	}

	public override void OnCancelEvent ()
	{
		base.OnCancelEvent ();

		Global.Instance.rateUs = Global.RateUs.Declined;
		Global.Instance.SaveOptions ();
	}
}
