/*
 * Drives bullet time, a slowdown of Time.timeScale paced in unscaled time. Update runs a
 * three-state machine: Normal refills the bar, FadeIn follows fadeInCurve while draining it, and
 * FadeOut follows fadeOutCurve until the curve ends. Every time scale change also rescales the
 * physics step, overlay alpha and camera saturation, and entering or leaving bullet time switches
 * camera zoom, sound and weapon behaviour. Update does nothing until Init sets the interactable
 * flag.
 */
using UnityEngine;

public class TimeScaleManager : SceneSingleton<TimeScaleManager>
{
	public enum State
	{
		Normal,
		FadeIn,
		FadeOut,
	}

	const float k_MinActiveTime = 1f;
	const float k_DefaultFixedDeltaTime = 0.02f;

	public float bulletTime = 5f;
	public float bulletTimeIncreaseRate = 0.6f;
	public AnimationCurve fadeInCurve;
	public AnimationCurve fadeOutCurve;
	public ColorController colorController;
	public BulletTimeBar bulletTimeBar;
	public AudioClip fadeInClip;
	public AudioClip fadeOutClip;

	State m_State = State.Normal;
	float m_BulletTime;
	float m_UnscaledTimer;
	float m_FadeOutTime;
	float m_FadeOutStartValue;
	bool m_Interactable;

	/// <summary>
	/// Disabling through this property during a fade snaps back to normal speed; StopBulletTime
	/// writes the field directly and leaves the state as it was.
	/// </summary>
	public bool interactable
	{
		get { return m_Interactable; }
		set
		{
			m_Interactable = value;
			if((m_State == State.FadeIn || m_State == State.FadeOut) && ! m_Interactable)
			{
				StartNormalTime();
			}
		}
	}

	public void OnValidate()
	{
		if(Time.fixedDeltaTime != k_DefaultFixedDeltaTime)
		{
			Debug.LogError("k_DefaultFixedDeltaTime != Time.fixedDeltaTime : current fixdedDeltaTime = " + Time.fixedDeltaTime);
		}
	}

	void Awake()
	{
		// The fade-out lasts until the curve's last key and starts from its first key's value, so
		// the curve needs at least one key.
		m_FadeOutTime = fadeOutCurve[fadeOutCurve.length - 1].time;
		m_FadeOutStartValue = fadeOutCurve[0].value;
		m_Interactable = false;
	}

	public void Init()
	{
		colorController.Init();
		m_State = State.Normal;
		SetTimeScaleAndBackColor(1f);
		SceneSingleton<CameraManager>.Instance.ZoomOut_BulletTime();

		m_BulletTime = HelmetEffectManager.Instance.GetIncreasedBulletTime(bulletTime);
		bulletTimeBar.maxBulletTime = m_BulletTime;
		bulletTimeBar.bulletTime = m_BulletTime;
		m_Interactable = true;
	}

	public void StartNormalTime()
	{
		m_State = State.Normal;
		SetTimeScaleAndBackColor(1f);
		SceneSingleton<CameraManager>.Instance.ZoomOut_BulletTime();
		SoundManager.Instance.PlaySteadyEffect(fadeOutClip);
		SoundManager.Instance.SetLowPassFilter(false);
		SceneSingleton<WeaponManager>.Instance.OnEndBulletTime();
	}

	public void StartFadeIn()
	{
		if(m_State == State.FadeOut)
			return;

		// At least 1 second must be on the bar: a bar at 0.8 cannot start bullet time.
		if(1f > bulletTimeBar.bulletTime || ! m_Interactable || SceneSingleton<StageManager>.Instance.pauseGame)
			return;

		m_State = State.FadeIn;
		m_UnscaledTimer = 0f;
		SceneSingleton<CameraManager>.Instance.ZoomIn_BulletTime();
		SoundManager.Instance.PlaySteadyEffect(fadeInClip);
		SoundManager.Instance.SetLowPassFilter(true);
		SceneSingleton<WeaponManager>.Instance.OnBulletTime();

		Global.Instance.IncreaseLog("BulletTime", 1, string.Empty);
	}

	public void StartFadeOut()
	{
		if(m_State != State.FadeIn || ! m_Interactable)
			return;

		m_State = State.FadeOut;
		m_UnscaledTimer = 0f;
		SceneSingleton<CameraManager>.Instance.ZoomOut_BulletTime();
		SoundManager.Instance.PlaySteadyEffect(fadeOutClip);
		SoundManager.Instance.SetLowPassFilter(false);
		SceneSingleton<WeaponManager>.Instance.OnEndBulletTime();
	}

	public void StopTime()
	{
		// Only the time scale and physics step change here; overlay and saturation keep their
		// values.
		Time.timeScale = 0f;
		RefreshFixedDeltaTime();
	}

	public void PlayTime()
	{
		Time.timeScale = 1f;
		RefreshFixedDeltaTime();
	}

	public void StopBulletTime()
	{
		StopTime();
		m_Interactable = false;
	}

	public void PlayBulletTime()
	{
		m_Interactable = true;
	}

	void SetTimeScaleAndBackColor(float value)
	{
		Time.timeScale = value;
		RefreshFixedDeltaTime();
		colorController.SetAlpha(1f - value);
		// Utils.MapInterval is given the fade-out start value and 1 as input bounds and 0.365 and
		// 1 as output bounds for the saturation.
		var saturation = Utils.MapInterval(value, m_FadeOutStartValue, 1f, 0.365f, 1f);

		SceneSingleton<CameraManager>.Instance.SetSaturationValue(saturation);
	}

	public static void RefreshFixedDeltaTime()
	{
		// Keeps physics steps per scaled second constant: at a time scale of 0.25 the step becomes
		// 0.005 s.
		Time.fixedDeltaTime = k_DefaultFixedDeltaTime * Time.timeScale;
	}

	void DecreaseBulletTimeBarAndChangeState()
	{
		bulletTimeBar.DecreaseBulletTime(Time.unscaledDeltaTime);
		if(bulletTimeBar.bulletTime <= 0f)
		{
			StartNormalTime();
		}
	}

	public void SetTimeBarAlpha(float value)
	{
		bulletTimeBar.SetAlpha(value);
	}

	void Update()
	{
		if(! m_Interactable)
			return;

		switch(m_State)
		{
		case State.Normal:
			if(! SceneSingleton<StageManager>.Instance.pauseGame)
			{
				// One real second at the default rate of 0.6 restores 0.6 s of bar.
				bulletTimeBar.IncreaseBulletTime(Time.unscaledDeltaTime * bulletTimeIncreaseRate);
			}
			return;
		case State.FadeIn:
			SetTimeScaleAndBackColor(fadeInCurve.Evaluate(m_UnscaledTimer));
			DecreaseBulletTimeBarAndChangeState();
			break;
		case State.FadeOut:
			// Past the last fade-out key the scale is forced to 1 instead of holding the curve's
			// final value.
			if(m_UnscaledTimer > m_FadeOutTime)
			{
				StartNormalTime();
			}
			else
			{
				SetTimeScaleAndBackColor(fadeOutCurve.Evaluate(m_UnscaledTimer));
				DecreaseBulletTimeBarAndChangeState();
			}
			break;
		default:
			break;
		}
		// Reached only in the fade states, since Normal returns early; each fade start resets this
		// timer to 0.
		m_UnscaledTimer += Time.unscaledDeltaTime;
	}
}
