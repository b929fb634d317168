// The namespace Pw is named only by `using Pw;` (Player, PlayerEffectController); nothing in the
// game uses a type from it. This empty class is the smallest thing that makes the namespace exist.
namespace Pw
{
    internal static class PwNamespace
    {
    }
}
