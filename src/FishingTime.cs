/*
 * Runs a fishing bonus stage: the joystick stretches the rod and moves the hook, and a hooked fish
 * rises until the hook passes a Y threshold, which scores it. hitToPlayer and hitToShark attach or
 * drop fish, while reel loops on channel 2 stop on catch, loss or time-over.
 */
using UnityEngine;

public class FishingTime : BonusStage {
	public AudioClip fireButtonClip;
	public AudioClip reelDownClip;
	public AudioClip reelUpClip;

	public AudioClip catchFishClip;
	public AudioClip missingFishClip;
	public AudioClip successClip;
	public Sprite successImage;
	public Sprite failImage;
	public ImageAutoDeactive mentImageViewer;
	public Sprite timeOverImage;


	public float rodSpeed = 1;
	public float lineSpeed = 1;
	public float minRodSize = 0.2f;
	public float maxRodSize = 3;
	public float lineUpSpeed = 0.1f;
	public float catctingSuccessY = 0.25f;
	public float upSpeed = 0.3f;
	public float upSpeed_Pressed = 1f;

	public Transform fishingRod;



	/// <summary>
	/// Working copy of the rod scale, captured in StartGame and written back on move frames.
	/// </summary>
	private Vector3 m_FishingRodScale;

	private Vector2 m_MoveSpeed = Vector2.zero;


	private bool m_IsInMove = false;

	private bool m_IsButtonPressed = false;

	private FishingTimeFish m_CatchingFish;
	public FishingTimeFish catchingFish { get { return m_CatchingFish; } }

	public FishingTimeHook hook;

	protected override void StartGame() {
		base.StartGame ();
		m_FishingRodScale = fishingRod.localScale;
		// A fish still hooked from an earlier run is regenerated and detached.
		if (m_CatchingFish != null) {
			m_CatchingFish.Regen ();
			m_CatchingFish = null;
			hook.SetCatchFish (m_CatchingFish);
		}
	}

	protected override void StartGameTimeOver() {
		base.StartGameTimeOver ();
		mentImageViewer.SetImage (timeOverImage, 3, GotoResult);
		SoundManager.Instance.StopEffect2Loop ();
		SoundManager.Instance.StopEffect2 ();
	}

	protected override void UpdateGame () {
		if (m_IsGameTimeOver)
			return;

		if (m_IsInMove) {
			// Rod X grows by joystick X times rodSpeed per second, clamped to [minRodSize,
			// maxRodSize]; x=1, speed 1, 0.5 s from 1.0 gives 1.5.
			m_FishingRodScale.x += m_MoveSpeed.x * rodSpeed * Time.deltaTime;
			m_FishingRodScale.x = Mathf.Min (maxRodSize, m_FishingRodScale.x);
			m_FishingRodScale.x = Mathf.Max (minRodSize, m_FishingRodScale.x);
			fishingRod.localScale = m_FishingRodScale;

			// Joystick Y moves the hook only while no fish is hooked.
			if (m_CatchingFish == null)
				hook.AddMove (m_MoveSpeed.y * lineSpeed * Time.deltaTime);
		}

		if (m_CatchingFish != null) {
			// Reaching catctingSuccessY adds the fish's score, then regenerates and detaches it.
			if (hook.transform.localPosition.y >= catctingSuccessY) {
				score += m_CatchingFish.score;
				m_CatchingFish.Regen ();
				m_CatchingFish = null;
				hook.SetCatchFish (m_CatchingFish);
				mentImageViewer.SetImage (successImage, 0.5f, null);
				SoundManager.Instance.StopEffect2Loop ();
				SoundManager.Instance.StopEffect2 ();
				SoundManager.Instance.PlayEffect (successClip);
			} else {
				// Holding button 1 picks upSpeed_Pressed (default 1) over upSpeed (default 0.3)
				// every frame.
				if (m_IsButtonPressed) {
					m_CatchingFish.SetUpSpeed (upSpeed_Pressed);
				}
				else {
					m_CatchingFish.SetUpSpeed (upSpeed);
				}
			}
		}
	}

	public override void OnJoyStickMove (Vector2 moveDistance) {
		m_MoveSpeed = moveDistance;
		m_IsInMove = true;

		if (m_CatchingFish == null) {
			SoundManager.Instance.PlayEffect2Loop (reelDownClip);
		}
	}
	
	public override void OnStopJoyStick () {
		m_IsInMove = false;
		m_MoveSpeed = Vector2.zero;

		// With a fish hooked, the reel-up loop keeps playing after the stick is released.
		if (m_CatchingFish == null) {
			SoundManager.Instance.StopEffect2Loop ();
			SoundManager.Instance.StopEffect2 ();
		}
	}

	public override void OnButtonPointerDown(int buttonIndex) {
		if (m_CurrentState == BonusStage.State.Game) {
			// Only button 1 counts; the flag is read in UpdateGame.
			if (buttonIndex == 1) {
				m_IsButtonPressed = true;
				SoundManager.Instance.PlayEffect (fireButtonClip);
			}
		}
	}
	
	public override void OnButtonPointerUp(int buttonIndex) {
		if (m_CurrentState == BonusStage.State.Game) {
			if (buttonIndex == 1) {
				m_IsButtonPressed = false;

			}
		}
	}

	/// <summary>
	/// Drops the hooked fish without scoring or regenerating it.
	/// </summary>
	public void hitToShark() {
		m_CatchingFish = null;
		hook.SetCatchFish (m_CatchingFish);
		mentImageViewer.SetImage (failImage, 0.5f, null);
		SoundManager.Instance.PlayEffect (missingFishClip);
		SoundManager.Instance.StopEffect2Loop ();
		SoundManager.Instance.StopEffect2 ();
	}

	public void hitToPlayer(FishingTimeFish fish) {
		m_CatchingFish = fish;
		hook.SetCatchFish (fish);
		SoundManager.Instance.PlayEffect (catchFishClip);
		SoundManager.Instance.PlayEffect2Loop (reelUpClip);
	}
}
