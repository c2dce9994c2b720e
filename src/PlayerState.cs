/// <summary>
/// プレーヤーの状態
/// </summary>
public enum PlayerState
{
    /// <summary>
    /// 停止中
    /// </summary>
    Stopping = 0,

    /// <summary>
    /// 走行中
    /// </summary>
    Running,

	/// <summary>
	/// 死亡中
	/// </summary>
	Dying,

	/// <summary>
	/// 次のラウンドを待つ
	/// </summary>
	WaitingForNextRound,
}
