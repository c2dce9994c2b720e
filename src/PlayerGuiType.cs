/// <summary>
/// プレーヤーの GUI の種類
/// </summary>
public enum PlayerGuiType
{
    /// <summary>
    /// SinglePlay is 0, so it is the default type.
    /// </summary>
    SinglePlay = 0,
    DualPlayUpright,

    /// <summary>
    /// タブレットを置いて操作する時に使う
    /// </summary>
    DualPlayUpsideDown,
}
