/// <summary>
/// BikeViwer のバイクタイプ
/// </summary>
public enum BikeViewerBikeType
{
    /// <summary>
    /// Body is 0, so it is the default value.
    /// </summary>
    Body = 0,
    Wheel,    
    Tire,

    /// <summary>
    /// ボディにマッチするタイヤを指定できる
    /// </summary>
    SpecialBike,
}
