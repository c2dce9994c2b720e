/// <summary>
/// プレーヤーのカメラ状態
/// </summary>
public enum PlayerCameraState
{
    /// <summary>
    /// 自分を追従
    /// </summary>
    FollowView = 0,

    /// <summary>
    /// 空撮
    /// </summary>
    TopView,

    /// <summary>
    /// 下から追従
    /// </summary>
    FollowByUnderView,

    /// <summary>
    /// 勝者視点
    /// </summary>
    WinnerView,

    /// <summary>
    /// 墜落視点
    /// </summary>
    CrashView,

    /// <summary>
    /// ミサイルで死亡した視点
    /// </summary>
    MissileView,

    /// <summary>
    /// 死亡後に自分を追従
    /// </summary>
    DieFollowView,

    /// <summary>
    /// 眠っている状態
    /// </summary>
    Sleep,

    /// <summary>
    /// 勝者視点
    /// </summary>
    LookAtWinnerView,
}
