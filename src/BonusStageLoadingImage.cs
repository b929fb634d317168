/*
 * Animation-event receiver for a loading image: StartAnimation shows it, events play clips on
 * sound channel 2, and completion events call finishAnimation.
 */
using UnityEngine;

public class BonusStageLoadingImage : MonoBehaviour {
	public System.Action finishAnimation;
	public AudioClip loadClip;
	public AudioClip turnOnClip;

	/// <summary>
	/// finishAnimation must be assigned before either completion event fires.
	/// </summary>
	public void OnCompleteOpenAnimation() {
		finishAnimation ();
		this.gameObject.SetActive (false);
	}
	
	public void OnCompleteCloseAnimation() {
		finishAnimation ();
	}

	public void OnPlayLoadClip() {
		SoundManager.Instance.PlayEffect2 (loadClip);
	}
	
	public void OnPlayTurnOnClip() {
		SoundManager.Instance.StopEffect2 ();
		SoundManager.Instance.PlayEffect2 (turnOnClip);
	}
	
	public void StartAnimation() {
		this.gameObject.SetActive (true);
	}
}
