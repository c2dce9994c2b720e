/// <summary>
/// ゲームモード
/// </summary>
public enum GameMode
{
    /// <summary>
    /// Standard is 0, the default mode.
    /// </summary>
    Standard = 0,
    DeathMatch,
}
