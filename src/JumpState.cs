/// <summary>
/// ジャンプの状態
/// </summary>
internal enum JumpState
{
    /// <summary>
    /// ジャンプできる状態
    /// </summary>
    CanJump = 0,

    /// <summary>
    /// チャージ中
    /// </summary>
    Charging,

    /// <summary>
    /// ジャンプ中
    /// </summary>
    Jumping,

    /// <summary>
    /// ジャンプのクールタイム中
    /// </summary>
    Waiting,

    /// <summary>
    /// クールタイムの終了処理を実行中
    /// </summary>
    WaitFinishing,
}
