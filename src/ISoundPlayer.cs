/// <summary>
/// Plays the board's sounds for the pins and the bottom sensor.
/// </summary>
public interface ISoundPlayer
{
    void PlayClick();
    void PlayCoins();
    void PlayCoinsDelayed();
}
