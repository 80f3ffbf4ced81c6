/// <summary>
/// The player's settings; Level is the level being played, starting at 1.
/// </summary>
public class Preferences
{
    public static readonly Preferences Instance = new Preferences();

    public int Level = 1;
}
