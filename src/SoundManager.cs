/*
 * Plays all game audio through four effect AudioSources (three general channels and one steady
 * channel) and one music source. Each source is looked up once in Awake, and its inspector volume
 * is kept as the baseline that Init and the fades return to. Music can fade in or out; PlayMusic
 * and StopMusic set the fade state, and Update advances it every frame. The NoOverlap effect
 * methods record each clip with a countdown in a shared list, and Update expires the entries,
 * suppressing repeats of a clip while its entry lives. The instance is created lazily from a
 * Resources prefab and kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip[] preventDestoryArray;

    public GameObject effectObject;

    public GameObject effect2Object;

    public GameObject effect3Object;

    public GameObject steadyEffectObject;

    public GameObject musicObject;

    private AudioSource m_EffectSource;

    private AudioSource m_Effect2Source;

    private AudioSource m_Effect3Source;

    private AudioSource m_SteadyEffectSource;

    private AudioSource m_MusicSource;

    private AudioLowPassFilter m_EffectAudioLowPassFilter;

    private AudioLowPassFilter m_Effect2AudioLowPassFilter;

    private AudioLowPassFilter m_Effect3AudioLowPassFilter;

    private AudioLowPassFilter m_MusicAudioLowPassFilter;

    /// <summary>
    /// Baseline volumes read from the sources in Awake. The three general effect channels all share
    /// m_EffectVolume.
    /// </summary>
    private float m_EffectVolume;

    private float m_SteadyEffectVolume;

    private float m_MusicVolume;

    public enum MusicVolumeState
    {
        Normal,
        FadeIn,
        FadeOut,
    }

    /// <summary>
    /// Drives the per-frame volume ramp in Update. Normal means no fade is running.
    /// </summary>
    private MusicVolumeState m_MusicVolumeState;

    /// <summary>
    /// Length of the current fade in seconds, and the time elapsed in it.
    /// </summary>
    private float m_FadeTime;

    private float m_FadeTimer;

    /// <summary>
    /// Only gates new plays. Turning it off does not stop effects already sounding.
    /// </summary>
    private bool m_CanPlayEffect = true;

    public bool canPlayEffect
    {
        get { return m_CanPlayEffect; }
        set { m_CanPlayEffect = value; }
    }

    private bool m_CanPlayMusic = true;

    public bool canPlayMusic
    {
        get { return m_CanPlayMusic; }
        set
        {
            m_CanPlayMusic = value;
            // Disabling music stops it immediately, with no fade.
            if (!value)
            {
                StopMusic();
            }
        }
    }

    public bool isMusicPlaying
    {
        get { return m_MusicSource.isPlaying; }
    }

    public float musicVolume
    {
        get { return m_MusicSource.volume; }
    }

    /// <summary>
    /// One suppression entry: while its remaining time is above zero, NoOverlap plays of the same
    /// clip are skipped.
    /// </summary>
    class SoundOverlapDefenceInfo
    {
        public float overlapDefenceRemainTime;
        public AudioClip clip;

        public SoundOverlapDefenceInfo(float overlapDefenceRemainTime, AudioClip clip)
        {
            this.overlapDefenceRemainTime = overlapDefenceRemainTime;
            this.clip = clip;
        }
    }

    /// <summary>
    /// Shared by the NoOverlap methods of channels 1 and 2, so a clip recorded through either
    /// channel blocks it on both.
    /// </summary>
    private List<SoundOverlapDefenceInfo> m_OverlapDefenceInfos = new List<SoundOverlapDefenceInfo>();

    private static SoundManager m_Instance = null;

    public static bool hasIntance
    {
        get { return m_Instance != null;}
    }

    public static SoundManager Instance
    {
        get
        {
            // On first access the prefab at Singletons/SoundManager is loaded and instantiated.
            // The object is kept across scene loads and renamed with a prefix.
            if (m_Instance != null)
            {
                return m_Instance;
            }

            GameObject go = Resources.Load<GameObject>("Singletons/" + typeof(SoundManager).Name);
            m_Instance = Instantiate(go).GetComponent<SoundManager>();
            DontDestroyOnLoad(m_Instance.gameObject);
            m_Instance.gameObject.name = "(self singleton)" + m_Instance.gameObject.name;

            return m_Instance;
        }
    }

    private void Awake()
    {
        m_EffectSource = effectObject.GetComponent<AudioSource>();
        m_Effect2Source = effect2Object.GetComponent<AudioSource>();
        m_Effect3Source = effect3Object.GetComponent<AudioSource>();

        m_EffectAudioLowPassFilter = effectObject.GetComponent<AudioLowPassFilter>();
        m_Effect2AudioLowPassFilter = effect2Object.GetComponent<AudioLowPassFilter>();
        m_Effect3AudioLowPassFilter = effect3Object.GetComponent<AudioLowPassFilter>();

        // Volumes are read before any fade changes them, so they hold the inspector values.
        m_EffectVolume = m_EffectSource.volume;

        m_SteadyEffectSource = steadyEffectObject.GetComponent<AudioSource>();
        m_SteadyEffectVolume = m_SteadyEffectSource.volume;

        m_MusicSource = musicObject.GetComponent<AudioSource>();
        m_MusicAudioLowPassFilter = musicObject.GetComponent<AudioLowPassFilter>();
        m_MusicVolume = m_MusicSource.volume;
    }

    public void Init()
    {
        // CancelInvoke, then baseline volumes on every source, normal fade state and filters off.
        CancelInvoke();

        m_MusicVolumeState = MusicVolumeState.Normal;

        m_EffectSource.volume = m_EffectVolume;
        m_Effect2Source.volume = m_EffectVolume;
        m_Effect3Source.volume = m_EffectVolume;

        m_SteadyEffectSource.volume = m_SteadyEffectVolume;

        m_MusicSource.volume = m_MusicVolume;

        SetLowPassFilter(false);
    }

    public void PlayEffect(AudioClip clip)
    {
        if (!m_CanPlayEffect)
        {
            return;
        }

        m_EffectSource.PlayOneShot(clip);
    }

    public void PlayEffectNoOverlap(AudioClip clip, float overlapDefenceTime = 0.5f)
    {
        if (!m_CanPlayEffect)
        {
            return;
        }

        // Example: with the default 0.5 s, a second call for the same clip within 0.5 s is
        // dropped. A different clip still plays.
        foreach (var item in m_OverlapDefenceInfos)
        {
            if (item.clip == clip)
            {
                return;
            }
        }

        m_EffectSource.PlayOneShot(clip);
        m_OverlapDefenceInfos.Add(new SoundOverlapDefenceInfo(overlapDefenceTime, clip));
    }

    public void PlayEffectLoop(AudioClip clip)
    {
        if (!m_CanPlayEffect || clip == null)
        {
            return;
        }

        // Assigning the clip and calling Play replaces any clip looping on this source.
        // PlayOneShot sounds on the same source are not replaced.
        m_EffectSource.loop = true;
        m_EffectSource.clip = clip;
        m_EffectSource.Play();
    }

    public void StopEffectLoop()
    {
        // Clearing loop lets the current pass finish instead of cutting it off.
        m_EffectSource.loop = false;
    }

    public void StopEffect()
    {
        m_EffectSource.Stop();
        // Clearing the clip keeps PlayAllEffect from resuming this source later.
        m_EffectSource.clip = null;
    }

    public void PlayEffect2(AudioClip clip)
    {
        if (!m_CanPlayEffect)
        {
            return;
        }

        m_Effect2Source.PlayOneShot(clip);
    }

    public void PlayEffect2NoOverlap(AudioClip clip, float overlapDefenceTime = 0.5f)
    {
        if (!m_CanPlayEffect)
        {
            return;
        }

        foreach (var item in m_OverlapDefenceInfos)
        {
            if (item.clip == clip)
            {
                return;
            }
        }

        m_Effect2Source.PlayOneShot(clip);
        m_OverlapDefenceInfos.Add(new SoundOverlapDefenceInfo(overlapDefenceTime, clip));
    }

    public void PlayEffect2Loop(AudioClip clip)
    {
        if (!m_CanPlayEffect || clip == null)
        {
            return;
        }

        m_Effect2Source.loop = true;
        m_Effect2Source.clip = clip;
        m_Effect2Source.Play();
    }

    public void StopEffect2Loop()
    {
        m_Effect2Source.loop = false;
    }

    public void StopEffect2()
    {
        m_Effect2Source.Stop();
        m_Effect2Source.clip = null;
    }

    public void PlayEffect3(AudioClip clip)
    {
        if (!m_CanPlayEffect || clip == null)
        {
            return;
        }

        m_Effect3Source.PlayOneShot(clip);
    }

    public void PlayEffect3Loop(AudioClip clip)
    {
        if (!m_CanPlayEffect || clip == null)
        {
            return;
        }

        m_Effect3Source.loop = true;
        m_Effect3Source.clip = clip;
        m_Effect3Source.Play();
    }

    public void StopEffect3Loop()
    {
        m_Effect3Source.loop = false;
    }

    public void StopEffect3()
    {
        m_Effect3Source.Stop();
        m_Effect3Source.clip = null;
    }

    public void PlaySteadyEffect(AudioClip clip)
    {
        if (!m_CanPlayEffect)
        {
            return;
        }

        m_SteadyEffectSource.PlayOneShot(clip);
    }

    public void PlaySteadyEffectLoop(AudioClip clip)
    {
        if (!m_CanPlayEffect || clip == null)
        {
            return;
        }

        m_SteadyEffectSource.loop = true;
        m_SteadyEffectSource.clip = clip;
        m_SteadyEffectSource.Play();
    }

    public void StopSteadyEffectLoop()
    {
        m_SteadyEffectSource.loop = false;
    }

    public void StopSteadyEffect()
    {
        // The clip is kept here, so PlayAllEffect can still call UnPause on the steady source.
        m_SteadyEffectSource.Stop();
    }

    public void StopAllEffectLoop()
    {
        StopEffectLoop();
        StopEffect2Loop();
        StopEffect3Loop();
        StopSteadyEffectLoop();
    }

    public void StopAllEffect()
    {
        StopEffect();
        StopEffect2();
        StopEffect3();
        StopSteadyEffect();
    }

    public void PlayMusic(AudioClip clip, float fadeTime = 0f)
    {
        if (!m_CanPlayMusic)
        {
            return;
        }

        // The same clip that is already playing, and not fading out, is left untouched, so it does
        // not restart or fade again.
        if (m_MusicSource.isPlaying && m_MusicSource.clip == clip && m_MusicVolumeState != MusicVolumeState.FadeOut)
        {
            return;
        }

        // CancelInvoke cancels any Invoke scheduled on this component before the new clip starts.
        CancelInvoke();

        if (fadeTime <= 0f)
        {
            m_MusicVolumeState = MusicVolumeState.Normal;
            m_MusicSource.volume = m_MusicVolume;
        }
        else
        {
            // Starts silent. Update raises the volume toward the baseline over fadeTime.
            m_MusicVolumeState = MusicVolumeState.FadeIn;
            m_FadeTime = fadeTime;
            m_FadeTimer = 0f;
            m_MusicSource.volume = 0f;
        }

        m_MusicSource.clip = clip;
        m_MusicSource.Play();
    }

    public void StopMusic(float fadeTime = 0f)
    {
        if (fadeTime <= 0f)
        {
            // With no fade, stops at once. A fade-in in progress ends as well.
            m_MusicVolumeState = MusicVolumeState.Normal;
            m_MusicSource.Stop();
        }
        else
        {
            // A fade-out already running keeps its timer, so repeated calls do not restart it.
            if (m_MusicVolumeState != MusicVolumeState.FadeOut)
            {
                m_MusicVolumeState = MusicVolumeState.FadeOut;
                m_FadeTime = fadeTime;
                m_FadeTimer = 0f;
            }
        }
    }

    /// <summary>
    /// Toggles the low-pass filters on the three general effect channels and on music. The steady
    /// channel has no filter here.
    /// </summary>
    public void SetLowPassFilter(bool value)
    {
        m_EffectAudioLowPassFilter.enabled = value;
        m_Effect2AudioLowPassFilter.enabled = value;
        m_Effect3AudioLowPassFilter.enabled = value;
        m_MusicAudioLowPassFilter.enabled = value;
    }

    public void MuteAllEffect(bool value)
    {
        m_EffectSource.mute = value;
        m_Effect2Source.mute = value;
        m_Effect3Source.mute = value;
        m_SteadyEffectSource.mute = value;
    }

    public void PauseAllEffect()
    {
        m_EffectSource.Pause();
        m_Effect2Source.Pause();
        m_Effect3Source.Pause();
        m_SteadyEffectSource.Pause();
    }

    public void PlayAllEffect()
    {
        // Resumes sources that still hold a clip. UnPause only continues playback that
        // PauseAllEffect paused, so a loop or steady effect that was stopped or had already
        // finished is not started again.
        if (m_EffectSource.clip != null)
        {
            m_EffectSource.UnPause();
        }

        if (m_Effect2Source.clip != null)
        {
            m_Effect2Source.UnPause();
        }

        if (m_Effect3Source.clip != null)
        {
            m_Effect3Source.UnPause();
        }

        if (m_SteadyEffectSource.clip != null)
        {
            m_SteadyEffectSource.UnPause();
        }
    }

    public void MuteMusic(bool value)
    {
        m_MusicSource.mute = value;
    }

    public void PauseMusic()
    {
        m_MusicSource.Pause();
    }

    public void PlayMusic()
    {
        if (!m_CanPlayMusic)
        {
            return;
        }

        m_MusicSource.Play();
    }

    public void SetMusicVolume(float volume)
    {
        // Sets the source directly and leaves the baseline m_MusicVolume unchanged. The next fade
        // or Init uses the baseline again.
        m_MusicSource.volume = volume;
    }

    private void Update()
    {
        if (m_MusicVolumeState == MusicVolumeState.FadeIn)
        {
            if (m_FadeTimer < m_FadeTime)
            {
                // Linear ramp from 0 to baseline. With a baseline of 0.8, fadeTime 2 and timer 1,
                // volume is 0.4.
                m_MusicSource.volume = (m_MusicVolume * m_FadeTimer) / m_FadeTime;
                m_FadeTimer += Time.deltaTime;
            }
            else
            {
                m_MusicVolumeState = MusicVolumeState.Normal;
                m_MusicSource.volume = m_MusicVolume;
            }
        }
        else if (m_MusicVolumeState == MusicVolumeState.FadeOut)
        {
            if (m_FadeTimer < m_FadeTime)
            {
                // Linear ramp from baseline to 0. With a baseline of 0.8, fadeTime 2 and timer
                // 0.5, volume is 0.8 * 1.5 / 2 = 0.6.
                m_MusicSource.volume = (m_MusicVolume * (m_FadeTime - m_FadeTimer)) / m_FadeTime;
                m_FadeTimer += Time.deltaTime;
            }
            else
            {
                // The baseline is restored before stopping, so the next PlayMusic without a fade
                // starts at normal volume.
                m_MusicVolumeState = MusicVolumeState.Normal;
                m_MusicSource.volume = m_MusicVolume;
                m_MusicSource.Stop();
            }
        }


        if (m_OverlapDefenceInfos.Count > 0)
        {
            foreach (var item in m_OverlapDefenceInfos)
            {
                // Timers are counted down in list order. At most one expired entry is removed per
                // frame, and the loop stops there, so entries after it are not counted down that
                // frame.
                item.overlapDefenceRemainTime -= Time.deltaTime;
                if (item.overlapDefenceRemainTime <= 0)
                {
                    var current = item;
                    // Removing from the list ends this foreach, which is why the loop breaks right
                    // after.
                    m_OverlapDefenceInfos.Remove(current);
                    break;
                }
            }
        }


    }
}
