/// <summary>
/// タイヤタイプ
/// </summary>
public enum BikeTireType
{
    /// <summary>
    /// Members equal BikePartType tire values 1001–1007, so a direct cast converts either way.
    /// </summary>
    Unknown = 0,
    
    /// <summary>
    /// 装備 タイヤ A
    /// </summary>
    TireA = BikePartType.TireA,

    /// <summary>
    /// 装備 タイヤ B
    /// </summary>
    TireB = BikePartType.TireB,

    /// <summary>
    /// 装備 タイヤ C
    /// </summary>
    TireC = BikePartType.TireC,

	/// <summary>
	/// 装備 タイヤ D
	/// </summary>
	TireD = BikePartType.TireD,

	/// <summary>
	/// 装備 タイヤ E
	/// </summary>
	TireE = BikePartType.TireE,

	/// <summary>
	/// 装備 タイヤ F
	/// </summary>
	TireF = BikePartType.TireF,

	/// <summary>
	/// 装備 タイヤ G
	/// </summary>
	TireG = BikePartType.TireG,

	/// <summary>
	/// No part: the preview bike shows none (SampleBike.ApplyBikeConfig).
	/// </summary>
	Hidden = -1,
}
