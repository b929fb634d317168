/// <summary>
/// How a carried secondary weapon is drawn against the player, passed to
/// Player.SetSecondaryWeaponImage as the weapon sprite's sorting order offset. It is a set of int
/// constants rather than an enum because that parameter is an int, and other weapons pass plain
/// numbers there (-1 behind the player, as the flame throwers and machine gun do).
/// </summary>
public static class SecondaryWeaponType
{
    /// <summary>
    /// No offset: the weapon sprite shares the player's sorting order.
    /// </summary>
    public const int None = 0;

    /// <summary>
    /// Carried on the shoulder, drawn in front of the player like the rocket launcher.
    /// </summary>
    public const int Bazooka = 1;
}
