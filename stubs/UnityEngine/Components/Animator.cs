// Stand-in for UnityEngine.Animator (Unity engine): parameters and the last state played are kept; no playback.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private float m_Speed = 1f;
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private int m_StateHash;
        private float m_NormalizedTime;

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Nothing plays here, so the time that playback would set is only kept.
        public float playbackTime { get; set; }

        // Initialized as far as this stand-in goes: the animator is enabled on an active object.
        public bool isInitialized
        {
            get { return enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        // Unity's hash of a state or parameter name: here the CRC-32 of its UTF-8 bytes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public void SetFloat(int id, float value)
        {
            m_Floats[id] = value;
        }

        public float GetFloat(int id)
        {
            float value;
            return m_Floats.TryGetValue(id, out value) ? value : 0f;
        }

        // A trigger stays set until it is reset: no state machine consumes it here.
        public void SetTrigger(int id)
        {
            m_Triggers.Add(id);
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            m_Triggers.Remove(id);
        }

        // A hash of 0 keeps the current state and only moves its time, as in Unity.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (stateNameHash != 0 && stateNameHash != -1)
            {
                m_StateHash = stateNameHash;
            }
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                m_NormalizedTime = normalizedTime;
            }
        }

        // No playback: evaluating the animator changes nothing here.
        public void Update(float deltaTime)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_StateHash, m_NormalizedTime);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int m_FullPathHash;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(int fullPathHash, float normalizedTime)
        {
            m_FullPathHash = fullPathHash;
            m_NormalizedTime = normalizedTime;
        }

        public int fullPathHash
        {
            get { return m_FullPathHash; }
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }
    }
}
