/// <summary>
/// ボディタイプ
/// </summary>
public enum BikeBodyType
{
    /// <summary>
    /// Unknown shares 0 with BikePartType.None. Every other member equals its BikePartType body
    /// value, 1–29, so a cast converts either way. ItemType numbers bodies differently, from 89
    /// with gaps, and has no BodyTRex or BodyJester. Those conversions must go by name, and the
    /// last two have no item.
    /// </summary>
    Unknown = 0,
    
    /// <summary>
    /// 装備 ボディ A
    /// </summary>
    BodyA = BikePartType.BodyA,

    /// <summary>
    /// 装備 ボディ B
    /// </summary>
    BodyB = BikePartType.BodyB,

	/// <summary>
	/// 装備 ボディ C
	/// </summary>
	BodyC = BikePartType.BodyC,

	/// <summary>
	/// 装備 ボディ D
	/// </summary>
	BodyD = BikePartType.BodyD,

	/// <summary>
	/// 装備 ボディ E
	/// </summary>
	BodyE = BikePartType.BodyE,

	/// <summary>
	/// 装備 ボディ F
	/// </summary>
	BodyF = BikePartType.BodyF,

	/// <summary>
	/// 装備 ボディ G
	/// </summary>
	BodyG = BikePartType.BodyG,

	/// <summary>
	/// 装備 ボディ H
	/// </summary>
	BodyH = BikePartType.BodyH,

	/// <summary>
	/// 装備 ボディ I
	/// </summary>
	BodyI = BikePartType.BodyI,

	/// <summary>
	/// 装備 ボディ J
	/// </summary>
	BodyJ = BikePartType.BodyJ,

	/// <summary>
	/// 装備 ボディ K
	/// </summary>
	BodyK = BikePartType.BodyK,

	/// <summary>
	/// 装備 ボディ L
	/// </summary>
	BodyL = BikePartType.BodyL,

	/// <summary>
	/// 装備 ボディ M
	/// </summary>
	BodyM = BikePartType.BodyM,

	/// <summary>
	/// 装備 ボディ N
	/// </summary>
	BodyN = BikePartType.BodyN,

	/// <summary>
	/// 装備 ボディ O
	/// </summary>
	BodyO = BikePartType.BodyO,

	/// <summary>
	/// 装備 ボディ P
	/// </summary>
	BodyP = BikePartType.BodyP,

	/// <summary>
	/// 装備 ボディ Q
	/// </summary>
	BodyQ = BikePartType.BodyQ,

	/// <summary>
	/// 装備 ボディ カボチャ
	/// </summary>
	BodyPumpkin = BikePartType.BodyPumpkin,

	/// <summary>
	/// 装備 ボディ ドクロ
	/// </summary>
	BodySkull = BikePartType.BodySkull,

    /// <summary>
    /// 装備 ボディ R
    /// </summary>
    BodyR = BikePartType.BodyR,

    /// <summary>
    /// 装備 ボディ S
    /// </summary>
    BodyS = BikePartType.BodyS,

	/// <summary>
	/// 装備 ボディ サンタ
	/// </summary>
	BodySanta = BikePartType.BodySanta,

	/// <summary>
	/// ボディT
	/// </summary>
	BodyT = BikePartType.BodyT,

	/// <summary>
	/// ボディユニコーン
	/// </summary>
	BodyUnicorn = BikePartType.BodyUnicorn,

	/// <summary>
	/// ボディ戦車
	/// </summary>
	BodyTank = BikePartType.BodyTank,

	/// <summary>
	/// ボディサンタのソリ
	/// </summary>
	BodySantasSleigh = BikePartType.BodySantasSleigh,

	/// <summary>
	/// ボディメカ・サンタ
	/// </summary>
	BodyMechaSanta = BikePartType.BodyMechaSanta,

	/// <summary>
	/// Tレックス
	/// </summary>
	BodyTRex = BikePartType.BodyTRex,

	/// <summary>
	/// ボディ道化師
	/// </summary>
	BodyJester = BikePartType.BodyJester,

	/// <summary>
	/// No part: the preview bike shows none (SampleBike.ApplyBikeConfig).
	/// </summary>
	Hidden = -1,
}
