// The namespace EnumData is named only by `using EnumData;` (WeaponManager); nothing in the game
// uses a type from it. This empty class is the smallest thing that makes the namespace exist.
namespace EnumData
{
    internal static class EnumDataNamespace
    {
    }
}
