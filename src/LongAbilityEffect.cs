/// <summary>
/// None is 0, the default when no change applies.
/// </summary>
public enum LongAbilityEffect
{
    /// <summary>
    /// 何もなし
    /// </summary>
    None = 0,

    /// <summary>
    /// 上がった(所持数＋[n])
    /// </summary>
    UpEffect,

    /// <summary>
    /// 下がった(所持数−[n])
    /// </summary>
    DownEffect,
}
