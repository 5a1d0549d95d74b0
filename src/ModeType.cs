/// <summary>
/// The game mode chosen on the select-mode screen. Normal is the default, with 50 coins.
/// </summary>
public enum ModeType
{
    Normal,
    Time,
    Bonus
}
