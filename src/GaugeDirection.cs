/// <summary>
/// ゲージの伸びる向き
/// </summary>
public enum GaugeDirection
{
    /// <summary>
    /// LeftToRight is 0, the default fill direction.
    /// </summary>
    LeftToRight = 0,
    RightToLeft,
}
