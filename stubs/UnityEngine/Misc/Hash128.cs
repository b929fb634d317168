// Stand-in for UnityEngine.Hash128 (Unity engine): a 128-bit value written as 32 hex digits;
// Parse(ToString()) gives the same value back.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        private uint m_U0;
        private uint m_U1;
        private uint m_U2;
        private uint m_U3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_U0 = u32_0;
            m_U1 = u32_1;
            m_U2 = u32_2;
            m_U3 = u32_3;
        }

        // Reads up to 32 hex digits; a shorter text is padded with zeros at the end, anything that is
        // not a hex digit ends the value there.
        public static Hash128 Parse(string hashString)
        {
            string text = (hashString ?? string.Empty).Trim();
            uint[] parts = new uint[4];
            for (int i = 0; i < 4; i++)
            {
                string chunk = text.Length > i * 8 ? text.Substring(i * 8, Math.Min(8, text.Length - i * 8)) : string.Empty;
                chunk = chunk.PadRight(8, '0');
                uint part;
                if (!uint.TryParse(chunk, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out part))
                {
                    break;
                }
                parts[i] = part;
            }
            return new Hash128(parts[0], parts[1], parts[2], parts[3]);
        }

        public bool Equals(Hash128 other)
        {
            return m_U0 == other.m_U0 && m_U1 == other.m_U1 && m_U2 == other.m_U2 && m_U3 == other.m_U3;
        }

        public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
        public override int GetHashCode() { return (int)(m_U0 ^ m_U1 ^ m_U2 ^ m_U3); }

        public override string ToString()
        {
            return m_U0.ToString("x8") + m_U1.ToString("x8") + m_U2.ToString("x8") + m_U3.ToString("x8");
        }
    }
}
