// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredString (CodeStage Anti-Cheat Toolkit): a string
// kept XOR-encoded with a per-instance key, converting both ways with string; EncryptDecrypt is the
// symmetric XOR the game's cloud-save code applies with its own key.
using System;
using System.ComponentModel;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    [TypeConverter(typeof(ObscuredConverter<ObscuredString, string>))]
    public sealed class ObscuredString : IEquatable<ObscuredString>, IObscuredValue<ObscuredString, string>
    {
        private static string s_CryptoKey = "4441";

        private string m_Key;
        private string m_Hidden;

        private ObscuredString(string value)
        {
            int salt = ObscuredKeys.NextKey();
            char[] saltChars = new char[4];
            for (int i = 0; i < saltChars.Length; i++)
            {
                saltChars[i] = (char)(1 + ((salt >> (i * 7)) & 0x7E));
            }
            m_Key = s_CryptoKey + new string(saltChars);
            m_Hidden = EncryptDecrypt(value, m_Key);
        }

        /// <summary>Sets the key used by instances made from now on, and by EncryptDecrypt when given no key.</summary>
        public static void SetNewCryptoKey(string newKey)
        {
            s_CryptoKey = newKey ?? string.Empty;
        }

        /// <summary>XORs each char of value with the key's chars in turn: applying it twice with one key gives value back.</summary>
        public static string EncryptDecrypt(string value, string key)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(key))
            {
                key = s_CryptoKey;
            }
            if (string.IsNullOrEmpty(key))
            {
                return value;
            }

            char[] result = new char[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                result[i] = (char)(value[i] ^ key[i % key.Length]);
            }
            return new string(result);
        }

        private string Decrypt()
        {
            return EncryptDecrypt(m_Hidden, m_Key);
        }

        static ObscuredString IObscuredValue<ObscuredString, string>.Wrap(string value)
        {
            return value;
        }

        string IObscuredValue<ObscuredString, string>.Unwrap()
        {
            return Decrypt();
        }

        public static implicit operator ObscuredString(string value)
        {
            return value is null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value is null ? null : value.Decrypt();
        }

        public bool Equals(ObscuredString other)
        {
            return !(other is null) && string.Equals(Decrypt(), other.Decrypt(), StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObscuredString);
        }

        public override int GetHashCode()
        {
            return Decrypt().GetHashCode();
        }

        public override string ToString()
        {
            return Decrypt();
        }
    }
}
