/// <summary>
/// The same ten abilities as AbilityItemType, plus Bishop as 10.
/// </summary>
public enum AbilityType
{
    TurboBoost = 0,
    RocketJump,
    Protector,
    SlowDown,
    Stealth,
    FastCharge,
    AirTurn,
    DoubleJump,
    AllBoost,
    AllJump,
    Bishop
}
