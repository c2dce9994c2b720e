/// <summary>
/// アイテム種別
/// </summary>
public enum ItemType
{
    /// <summary>
    /// Ids are explicit and not grouped by kind. Bodies, tires and wheels interleave from 89 to
    /// 142, abilities sit at 20–29 and the coin at 68. The kind cannot be read from the range, so
    /// map by name.
    /// </summary>
    Unknown = 0,
    
    /// <summary>
    /// 双塔キークリスタル
    /// </summary>
    TwoPlayersUnlockKey = 19,

    /*
     * ボディ
     */
    BodyA        = 89,  // A:カジュアル・モーターサイクル
    BodyB        = 90,  // B:ストリート・ライドスター
    BodyC        = 91,  // C:ストリート・スポーツ
    BodyD        = 92,  // D:チューナー・ネオスポーツ
    BodyE        = 93,  // E:クロスオーバー・ライド
    BodyF        = 94,  // F:ヘビー・ストリートスポーツ
    BodyG        = 95,  // G:アウトロー・ロードカスタム
    BodyH        = 96,  // H:ハイブリッド・ストリートライド
    BodyI        = 106, // I:スポーティー・クラシック
    BodyJ        = 107, // J:クレイジー・レーサー
    BodyK        = 108, // K:ストリートレーサー
    BodyL        = 109, // L:ストリートプロ
    BodyM        = 110, // M:ゼロ・オートサイクル
    BodyN        = 111, // N:クロス・カスタム
    BodyO        = 112, // O:トラック・スポーツ
    BodyP        = 113, // P:エスコート・マシーン
    BodyQ        = 114, // Q:ハード・コンパクト
    BodyPumpkin  = 122, // カボチャ 
    BodySkull    = 123, // ドクロ
    BodyR        = 124, // R
    BodyS        = 125, // S
    BodySanta    = 136, // サンタ
    BodyT        = 138, // ボディT
    BodyUnicorn  = 139, // ボディ ユニコーン
    BodyTank     = 140, // ボディ 戦車
    BodySantasSleigh = 141, // ボディ サンタのソリ
    BodyMechaSanta = 142, // ボディ メカ・サンタ

    /*
     * タイヤ
     */
    TireA        = 97,  // A:スリック
    TireB        = 98,  // B:セミスリック
    TireC        = 99,  // C:トレッド
    TireD        = 115, // D:スパイク
    TireE        = 116, // E:ハイドランジア
    TireF        = 117, // F:ラベンダー
    TireG        = 118, // G:フクジュソウ
    
    /*
     * ホイール
     */
    WheelA       = 100, // A:クロム
    WheelB       = 101, // B:エボークス・スパイダー
    WheelC       = 102, // C:グラデーション
    WheelD       = 103, // D:クローム
    WheelE       = 104, // E:エボークス・マルチ
    WheelF       = 105, // F:エボークス・AB
    WheelG       = 119, // G:ゴールド
    WheelH       = 120, // H:サクラの花
    WheelI       = 121, // I:カエデの葉っぱ

    /*
     * 永続アビリティアイテム
     */
    TurboBoost = 20,  // ターボブースト
    /// <summary>
    /// Ability ids follow their own order, unlike AbilityType. For example Protector is 24 here but
    /// 2 there.
    /// </summary>
    RocketJump = 21,  // ロケットジャンプ
    SlowDown = 22,  // スロウダウン
    Stealth = 23,  // ステルス
    Protector = 24,  // プロテクター
    DoubleJump = 25,  // ダブルジャンプ
    AirTurn = 26,  // エアターン
    FastCharge = 27,  // ファストチャージ
    AllJump = 28,  // オールジャンプ
    AllBoost = 29,  // オールブースト

    /*
     * オーラ(数字で何に対応してるのかわからないので、記載順に)
     */
    AuraNone = 126, // 無し
    /// <summary>
    /// Auras keep BikePartType's order, 126–135 against 3001–3010, a fixed gap of 2875.
    /// </summary>
    AuraA    = 127,
    AuraB    = 128,
    AuraC    = 129,
    AuraD    = 130,
    AuraE    = 131,
    AuraF    = 132,
    AuraG    = 133,
    AuraH    = 134,
    AuraI    = 135,

	/// <summary>
	/// LBコイン
	/// </summary>
	LBCOIN = 68,
}
