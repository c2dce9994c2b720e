/// <summary>
/// 実績Id
/// </summary>
public enum AchievementType
{
    /// <summary>
    /// None is 0. Ids are explicit and skip 8, so match members by value, not position, and give
    /// new members an unused number.
    /// </summary>
    None = 0,

    /// <summary>
    /// 初勝利
    /// </summary>
    FirstVictory = 1,

    /// <summary>
    /// 初連勝
    /// </summary>
    FirstStraightWin = 2,

    /// <summary>
    /// Hero has no note, but its id 3 is fixed like the rest.
    /// </summary>
    Hero = 3,

    /// <summary>
    /// 連勝記録
    /// </summary>
    LivingLegend = 4,

    /// <summary>
    /// 10勝利
    /// </summary>
    TenVictories = 5,

    /// <summary>
    /// 100勝利
    /// </summary>
    HundredVictories = 6,

    /// <summary>
    /// 1000勝利
    /// </summary>
    ThousandVictories = 7,

    /// <summary>
    /// 謀略家
    /// </summary>
    Schemer = 9,

    /// <summary>
    /// ブックメーカー
    /// </summary>
    BookMaker = 10,

    /// <summary>
    /// 電撃発進
    /// </summary>
    LightningVictory = 11,

    /// <summary>
    /// 奇跡の勝利
    /// </summary>
    MiracleVictory = 12,

    /// <summary>
    /// ジャンピングマシーン
    /// </summary>
    JumpingMachine = 13,

    /// <summary>
    /// 光のスピードジャンキー
    /// </summary>
    SpeedFreak = 14,

    /// <summary>
    /// ブーストキング
    /// </summary>
    BoostKing = 15,

    /// <summary>
    /// 月面ランナー
    /// </summary>
    MoonRunner = 16,

    /// <summary>
    /// 火星ランナー
    /// </summary>
    MarsRunner = 17,

    /// <summary>
    /// 木星ランナー
    /// </summary>
    JupiterRunner = 18,

    /// <summary>
    /// 超長距離ジャンパー
    /// </summary>
    LongDistanceJumper = 19,

    /// <summary>
    /// サイドワインダー
    /// </summary>
    Assassin = 20,

    /// <summary>
    /// エクスティンギッシャー
    /// </summary>
    Exterminator = 21,

    /// <summary>
    /// 女王様
    /// </summary>
    Almighty = 22,

    /// <summary>
    /// 浪費家
    /// </summary>
    Spendthrift = 23,

    /// <summary>
    /// アビリティ初使用
    /// </summary>
    FirstAbility = 24,

    /// <summary>
    /// 安全運転
    /// </summary>
    SafeDriver = 25,

    /// <summary>
    /// 不死身
    /// </summary>
    Immortal = 26,

    /// <summary>
    /// 曲芸師
    /// </summary>
    Acrobat = 27,

    /// <summary>
    /// トリッキー
    /// </summary>
    Tricky = 28,

    /// <summary>
    /// グラスホッパー
    /// </summary>
    Grasshopper = 29,

    /// <summary>
    /// ノンストップ
    /// </summary>
    Nonstop = 30,
}
