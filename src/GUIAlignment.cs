/// <summary>
/// GUI の配置基準
/// </summary>
public enum GUIAlignment
{
    /// <summary>
    /// Center is 0, so an unset alignment is centred.
    /// </summary>
    Center = 0,
    Top,
    Bottom,
    LeftTop,
    LeftBottom,
    RightTop,
    RightBottom,
    Left,
    Right,
}
