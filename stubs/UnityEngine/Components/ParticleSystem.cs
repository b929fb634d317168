// Stand-in for UnityEngine.ParticleSystem (Unity engine): state only, no particles.
namespace UnityEngine
{
    // Unity's defaults: a looping 5 second system, playing on awake, whose particles live
    // 5 seconds. No particles are made; only the system's lifetime is followed in game time: it
    // starts when first used, and once looping is off it ends with its current cycle and is
    // alive for one particle lifetime more.
    public sealed class ParticleSystem : Component
    {
        private bool m_Loop = true;
        private float m_Duration = 5f;
        private float m_StartLifetime = 5f;
        private bool m_Started;
        private float m_StartTime;
        private float m_LoopOffTime;

        public bool loop
        {
            get { return m_Loop; }
            set
            {
                EnsureStarted();
                if (m_Loop && !value)
                {
                    m_LoopOffTime = Time.time;
                }
                m_Loop = value;
            }
        }

        public float duration
        {
            get { return m_Duration; }
        }

        public float startLifetime
        {
            get { return m_StartLifetime; }
            set { m_StartLifetime = value; }
        }

        public bool IsAlive(bool withChildren)
        {
            if (withChildren)
            {
                foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
                {
                    if (system.IsAlive(false))
                    {
                        return true;
                    }
                }
                return IsAlive(false);
            }
            EnsureStarted();
            if (m_Loop)
            {
                return true;
            }
            float played = Mathf.Max(0f, m_LoopOffTime - m_StartTime);
            float cycles = Mathf.Max(1f, Mathf.Ceil(played / m_Duration));
            float end = m_StartTime + cycles * m_Duration + m_StartLifetime;
            return Time.time < end;
        }

        private void EnsureStarted()
        {
            if (!m_Started)
            {
                m_Started = true;
                m_StartTime = Time.time;
                m_LoopOffTime = m_StartTime;
            }
        }
    }
}
