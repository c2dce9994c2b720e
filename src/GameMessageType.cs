/// <summary>
/// ゲームメッセージの表示位置
/// </summary>
public enum GameMessageType
{
    /// <summary>
    /// Upper is 0, the default position.
    /// </summary>
    Upper = 0,
    Lower,
}
