// Stand-in for UnityEngine audio components (Unity engine): state only, no sound.
namespace UnityEngine
{
    // Play makes the source playing (with a clip) until Stop or Pause; no time-based end, since
    // nothing is heard. UnPause resumes only what Pause stopped. PlayOneShot plays over the
    // source and changes none of its state.
    public sealed class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        private bool m_Playing;
        private bool m_Paused;

        public AudioClip clip { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = clip != null;
            m_Paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            m_Paused = m_Paused || m_Playing;
            m_Playing = false;
        }

        public void UnPause()
        {
            m_Playing = m_Playing || m_Paused;
            m_Paused = false;
        }
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
    }
}
