/// <summary>
/// スパーク種別
/// </summary>
public enum BoostSparkType
{
    /// <summary>
    /// 軽い通常ブースト用
    /// </summary>
    Light = 0,

    /// <summary>
    /// 重い特殊ブースト用
    /// </summary>
    Heavy,
}
