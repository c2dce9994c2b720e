/// <summary>
/// プレーヤーの得点種別
/// </summary>
public enum ScoreType
{
    /// <summary>
    /// シングルプレイの勝利数
    /// </summary>
    WinCountInSinglePlay = 16,

    /// <summary>
    /// シングルプレイの敗北数
    /// </summary>
    DefeatCountInSinglePlay,

	/// <summary>
	/// マルチプレイの勝利数
	/// </summary>
	WinCountInMultiPlay = 19,

	/// <summary>
	/// マルチプレイの敗北数
	/// </summary>
	DefeatCountInMultiPlay,

    /// <summary>
    /// 走行距離（マイレージ）
    /// </summary>
    Mileage = 23,

	/// <summary>
	/// マルチプレイにおいて
	/// 自分の壁に相手をぶつけた数
	/// </summary>
	DefeatsOnYourWall,
}
