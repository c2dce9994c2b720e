/// <summary>
/// ブースト種別
/// </summary>
public enum BoostType
{
    /// <summary>
    /// 通常ブースト
    /// </summary>
    Boost = 0,

    /// <summary>
    /// ターボブースト
    /// </summary>
    TurboBoost,

    /// <summary>
    /// ロケットジャンプ
    /// </summary>
    RocketJump,

    /// <summary>
    /// オールブースト
    /// </summary>
    AllBoost,
}
