using System;

/// <summary>
/// プレーヤー種別
/// </summary>
public enum PlayerType
{
    /// <summary>
    /// Single is 0, the default. Host and Client are separate values.
    /// </summary>
    Single = 0,
    Dual,
    Host,
    Client
}
