/// <summary>
/// ホイールタイプ
/// </summary>
public enum BikeWheelType
{
    /// <summary>
    /// Members equal BikePartType wheel values 2001–2009, so a direct cast converts either way.
    /// Unknown, 0, matches None.
    /// </summary>
    Unknown = 0,
 
    /// <summary>
    /// 装備 ホイール A
    /// </summary>
    WheelA = BikePartType.WheelA,

    /// <summary>
    /// 装備 ホイール B
    /// </summary>
    WheelB = BikePartType.WheelB,

	/// <summary>
	/// 装備 ホイール C
	/// </summary>
	WheelC = BikePartType.WheelC,

	/// <summary>
	/// 装備 ホイール D
	/// </summary>
	WheelD = BikePartType.WheelD,

	/// <summary>
	/// 装備 ホイール E
	/// </summary>
	WheelE = BikePartType.WheelE,

	/// <summary>
	/// 装備 ホイール F
	/// </summary>
	WheelF = BikePartType.WheelF,

	/// <summary>
	/// 装備 ホイール G
	/// </summary>
	WheelG = BikePartType.WheelG,

	/// <summary>
	/// 装備 ホイール H
	/// </summary>
	WheelH = BikePartType.WheelH,

	/// <summary>
	/// 装備 ホイール I
	/// </summary>
	WheelI = BikePartType.WheelI,

	/// <summary>
	/// No part: the preview bike shows none (SampleBike.ApplyBikeConfig).
	/// </summary>
	Hidden = -1,
}
