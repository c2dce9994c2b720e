/// <summary>
/// ゲームの状態
/// </summary>
public enum GameState
{
    /// <summary>
    /// Values are explicit and out of numeric order; none equals 0, the enum's default.
    /// </summary>
    Ready = 5,
    Loading = 7,
    RoundStart = 1,
    Playing = 2,
    RoundOver = 3,
    GameOver = 4,
    ChaseCamera = 6,
    Exiting = 101,
    Exited = 100,
}
