/*
 * Checks Unity IAP receipts by passing Google Play purchase data and its signature to a native
 * library. The constructor hands the public key to the native side, and the finalizer releases it.
 * Verify parses the receipt and then its payload, and returns normally only on a passing check.
 * Every failure is thrown as NativeValidatorException.
 */
using UnityEngine;
using System.Text;
using Common.Crypto;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;

//说明：
//这个是一个原生本地验证的API工具类
public class NativeValidator
{
    [DllImport("nmsl")]
    static extern private void Payment_Init(byte[] PublicKey, int size);

    [DllImport("nmsl")]
    static extern private void Payment_Release();

    /// <summary>
    /// Returns a status code that Verify maps to success or to an exception.
    /// </summary>
    [DllImport("nmsl")]
    static extern private int Payment_purchaser_verify(byte[] message, int message_size, byte[] signature, int signature_size);
    //构造函数，设置谷歌公钥，不需要时传null
    public NativeValidator(byte[] googlePublicKey)
    {
		// A null key skips Payment_Init, so this instance gives the native side no key.
		if (googlePublicKey != null)
        {
            // The key is passed as the UTF-8 bytes of its base64 text, so 3 key bytes are sent as
            // 4 characters and size is 4.
            string base64 = System.Convert.ToBase64String(googlePublicKey);
            byte[] base64bits = Encoding.UTF8.GetBytes(base64);
            Payment_Init(base64bits, base64bits.Length);
        }
    }

    /// <summary>
    /// Runs at garbage collection and calls Payment_Release whether or not Payment_Init ran.
    /// </summary>
    ~NativeValidator()
    {
        Payment_Release();
    }

    public void Verify(string unityIAPReceipt)
    {
        Dictionary<string, object> jsonData = MiniJsonExtensions.HashtableFromJson(unityIAPReceipt);
        if (jsonData == null)
        {
            throw new NativeValidatorException("unityIAPReceipt data null!");
        }

        // Missing "Store" or "Payload" keys throw KeyNotFoundException from the indexer.
        string storeName = (string)jsonData["Store"];
        string payload = (string)jsonData["Payload"];
        if (storeName != null)
        {
            switch (storeName)
            {
                case GooglePlay.Name:
                    {
                        try
                        {
                            // The payload is itself JSON and holds the signed "json" text and the
                            // base64 "signature".
                            Dictionary<string, object> dictionary = MiniJsonExtensions.HashtableFromJson(payload);
                            byte[] message = Encoding.UTF8.GetBytes((string)dictionary["json"]);
                            byte[] signature = Convert.FromBase64String((string)dictionary["signature"]);

                            if (message == null)
                                throw new NativeValidatorException("message data null!");
                            if (signature == null)
                                throw new NativeValidatorException("signature data null!");
                            int result = Payment_purchaser_verify(message, message.Length, signature, signature.Length);

                            // Any positive result passes. 0 means the check failed, -1 means an
                            // error, and anything below -1 means an internal error.
                            if (result == 0)
                                throw new NativeValidatorException("verify falsed!");
                            else if (result == -1)
                                throw new NativeValidatorException("verify Error!");
                            else if (result < -1)
                                throw new NativeValidatorException("verify Internal Error!");
                        }
                        catch (FormatException e)
                        {
                            // Bad base64 in the signature arrives here as a FormatException.
                            throw new NativeValidatorException("FormatException: " + e.Message);
                        }
                        break;
                    }
                // Google Play is the only store that is checked, and every other store name
                // throws.
                default:
                    throw new NativeValidatorException("Store not supported: " + storeName);
            }
        }
        else
        {
            throw new NativeValidatorException("Store not supported: " + storeName);
        }
    }
}
