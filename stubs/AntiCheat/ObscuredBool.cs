// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredBool (CodeStage Anti-Cheat Toolkit): a bool kept
// XOR-encoded with a per-instance random key, converting both ways with bool.
using System;
using System.ComponentModel;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    [TypeConverter(typeof(ObscuredConverter<ObscuredBool, bool>))]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IObscuredValue<ObscuredBool, bool>
    {
        private int m_Key;
        private int m_Hidden;

        private ObscuredBool(bool value)
        {
            m_Key = ObscuredKeys.NextKey();
            m_Hidden = (value ? 1 : 0) ^ m_Key;
        }

        private bool Decrypt()
        {
            return (m_Hidden ^ m_Key) != 0;
        }

        static ObscuredBool IObscuredValue<ObscuredBool, bool>.Wrap(bool value)
        {
            return new ObscuredBool(value);
        }

        bool IObscuredValue<ObscuredBool, bool>.Unwrap()
        {
            return Decrypt();
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.Decrypt();
        }

        public bool Equals(ObscuredBool other)
        {
            return Decrypt() == other.Decrypt();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Decrypt().GetHashCode();
        }

        public override string ToString()
        {
            return Decrypt().ToString();
        }
    }
}
