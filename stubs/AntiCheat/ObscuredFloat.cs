// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat (CodeStage Anti-Cheat Toolkit): a float
// whose bits are kept XOR-encoded with a per-instance random key, converting both ways with float.
using System;
using System.ComponentModel;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    [TypeConverter(typeof(ObscuredConverter<ObscuredFloat, float>))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IObscuredValue<ObscuredFloat, float>
    {
        private static int s_CryptoKey = 0x3C6E1D7;

        private int m_Key;
        private int m_Hidden;

        private ObscuredFloat(float value)
        {
            m_Key = s_CryptoKey ^ ObscuredKeys.NextKey();
            m_Hidden = BitConverter.SingleToInt32Bits(value) ^ m_Key;
        }

        /// <summary>Sets the key mixed into the keys of instances made from now on.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            s_CryptoKey = newKey;
        }

        private float Decrypt()
        {
            return BitConverter.Int32BitsToSingle(m_Hidden ^ m_Key);
        }

        static ObscuredFloat IObscuredValue<ObscuredFloat, float>.Wrap(float value)
        {
            return new ObscuredFloat(value);
        }

        float IObscuredValue<ObscuredFloat, float>.Unwrap()
        {
            return Decrypt();
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Decrypt();
        }

        public bool Equals(ObscuredFloat other)
        {
            return Decrypt().Equals(other.Decrypt());
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Decrypt().GetHashCode();
        }

        public override string ToString()
        {
            return Decrypt().ToString();
        }

        public string ToString(string format)
        {
            return Decrypt().ToString(format);
        }
    }
}
