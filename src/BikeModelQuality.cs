/// <summary>
/// モデルの品質
/// </summary>
public enum  BikeModelQuality
{
    /// <summary>
    /// Members rise with quality, and Low is 0, the default.
    /// </summary>
    Low = 0,
    Standard,
    High,
}
