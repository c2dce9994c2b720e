/// <summary>
/// 自機アクション
/// </summary>
public enum ActionType
{
    /// <summary>
    /// The 100s are basic moves and the 200s are abilities. The 200s follow another order than
    /// AbilityType, so map them by name, not by adding 200. FastCharge is 5 there but 207 here.
    /// </summary>
    None = 0,

    /// <summary>
    /// 向きを変える
    /// </summary>
    Turn = 100,

    /// <summary>
    /// ジャンプ
    /// </summary>
    Jump = 101,

    /// <summary>
    /// ブースト
    /// </summary>
    Boost = 102,

    /// <summary>
    /// ターボブースト
    /// </summary>
    TurboBoost = 200,

	/// <summary>
	/// ロケットジャンプ
	/// </summary>
	RocketJump = 201,

    /// <summary>
    /// プロテクター
    /// </summary>
    Protector = 202,

    /// <summary>
    /// スロウダウン
    /// </summary>
    SlowDown = 203,

    /// <summary>
    /// ステルス
    /// </summary>
    Stealth = 204,

	/// <summary>
	/// オールブースト
	/// </summary>
	AllBoost = 205,

	/// <summary>
	/// オールジャンプ
	/// </summary>
	AllJump = 206,

    /// <summary>
    /// ファストチャージ
    /// </summary>
    FastCharge = 207,

    /// <summary>
    /// エアターン
    /// </summary>
    AirTurn = 208,

    /// <summary>
    /// ダブルジャンプ
    /// </summary>
    DoubleJump = 209,
	
	/// <summary>
	/// ビショップ
	/// </summary>
	Bishop = 210,
}
