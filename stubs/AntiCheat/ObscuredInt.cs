// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredInt (CodeStage Anti-Cheat Toolkit): an int kept
// XOR-encoded with a per-instance random key, converting both ways with int.
using System;
using System.ComponentModel;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    [TypeConverter(typeof(ObscuredConverter<ObscuredInt, int>))]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IObscuredValue<ObscuredInt, int>
    {
        private static int s_CryptoKey = 0x2B1F5A3;

        private int m_Key;
        private int m_Hidden;

        private ObscuredInt(int value)
        {
            m_Key = s_CryptoKey ^ ObscuredKeys.NextKey();
            m_Hidden = value ^ m_Key;
        }

        /// <summary>Sets the key mixed into the keys of instances made from now on.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            s_CryptoKey = newKey;
        }

        private int Decrypt()
        {
            return m_Hidden ^ m_Key;
        }

        static ObscuredInt IObscuredValue<ObscuredInt, int>.Wrap(int value)
        {
            return new ObscuredInt(value);
        }

        int IObscuredValue<ObscuredInt, int>.Unwrap()
        {
            return Decrypt();
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Decrypt();
        }

        public bool Equals(ObscuredInt other)
        {
            return Decrypt() == other.Decrypt();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt other && Equals(other);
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
