/// <summary>
/// タイトル：補正用バイクのパーツの種類
/// 
/// PowerPoints ファイル参照により固定値
/// </summary>
public enum TitleBikePartType
{
    /// <summary>
    /// Values 0–2 are fixed, so reordering lines keeps them as written.
    /// </summary>
    Body = 0,               // バイクのボディと　
    TireBase = 1,           // 全てのタイヤのベースとなる パーツ
    TireParts = 2,          // タイヤのパーツ  
}
