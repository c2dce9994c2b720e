/// <summary>
/// ブーストの状態
/// </summary>
enum BoostState
{
    /// <summary>
    /// ブーストできる状態
    /// </summary>
    CanBoost = 0,

    /// <summary>
    /// ブースト中
    /// </summary>
    Boosting,

    /// <summary>
    /// ブーストのクールタイム中
    /// </summary>
    Waiting,

    /// <summary>
    /// クールタイムの終了処理を実行中
    /// </summary>
    WaitFinishing,
}
