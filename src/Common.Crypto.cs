// The namespace Common.Crypto is named only by `using Common.Crypto;` (NativeValidator); nothing
// in the game uses a type from it. This empty class is the smallest thing that makes the namespace
// exist.
namespace Common.Crypto
{
    internal static class CryptoNamespace
    {
    }
}
