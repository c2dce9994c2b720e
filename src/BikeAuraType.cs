/// <summary>
/// オーラタイプ
/// </summary>
public enum BikeAuraType
{
    /// <summary>
    /// The other members equal BikePartType aura values 3001–3010, so a direct cast converts either
    /// way. AuraNone is a selectable choice, unlike Unknown.
    /// </summary>
    Unknown = 0,
    
    /// <summary>
    /// 装備 無し
    /// </summary>
    AuraNone = BikePartType.AuraNone,

    /// <summary>
    /// 装備 A
    /// </summary>
    AuraA = BikePartType.AuraA,

    /// <summary>
    /// 装備 B
    /// </summary>
    AuraB = BikePartType.AuraB,

    /// <summary>
    /// 装備 C
    /// </summary>
    AuraC = BikePartType.AuraC,

    /// <summary>
    /// 装備 D
    /// </summary>
    AuraD = BikePartType.AuraD,

    /// <summary>
    /// 装備 E
    /// </summary>
    AuraE = BikePartType.AuraE,

    /// <summary>
    /// 装備 F
    /// </summary>
    AuraF = BikePartType.AuraF,

    /// <summary>
    /// 装備 G
    /// </summary>
    AuraG = BikePartType.AuraG,

    /// <summary>
    /// 装備 H
    /// </summary>
    AuraH = BikePartType.AuraH,

    /// <summary>
    /// 装備 I
    /// </summary>
    AuraI = BikePartType.AuraI,
}
