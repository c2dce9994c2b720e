/// <summary>
/// Ten ability kinds, numbered 0 to 9 in declaration order.
/// </summary>
public enum AbilityItemType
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
    AllJump
}
