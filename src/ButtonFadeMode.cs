/// <summary>
/// ボタンのフェード方法
/// </summary>
public enum ButtonFadeMode
{
    /// <summary>
    /// None is 0, the default, and means no fade.
    /// </summary>
    None = 0,
    Move,
    Alpha,
}
