/// <summary>
/// ステージ
/// </summary>
public enum GameStage
{
    /// <summary>
    /// Stage1 is 0, so the stage number is the value plus one.
    /// </summary>
    Stage1 = 0,
    Stage2,
    Stage3,
    Stage4,
}
