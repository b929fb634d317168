// Stand-in for UnityEngine.Purchasing.Security (Unity IAP receipt checks): no key, every receipt refused.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    /// <summary>The obfuscated Google Play public key: none here.</summary>
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    /// <summary>The obfuscated Apple root certificate: none here.</summary>
    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    /// <summary>Local receipt validation: with no key to check a signature against, it refuses every receipt.</summary>
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public void Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt refused: no store key to validate it against.");
        }
    }
}
