/// <summary>
/// Maps each of ten ability types to the item type with the same member name. Any other value
/// throws InvalidOperationException, so a new ability needs a case here as well as an entry in the
/// name table of AbilityItemButton.
/// </summary>
public static class AbilityItemTypeExtension 
{
    public static ItemType ToItemType(this AbilityItemType itemType)
    {
        switch (itemType)
        {
        case AbilityItemType.TurboBoost:
            return ItemType.TurboBoost;
        case AbilityItemType.RocketJump:
            return ItemType.RocketJump;
        case AbilityItemType.Protector:
            return ItemType.Protector;
        case AbilityItemType.SlowDown:
            return ItemType.SlowDown;
        case AbilityItemType.Stealth:
            return ItemType.Stealth;
        case AbilityItemType.FastCharge:
            return ItemType.FastCharge;
        case AbilityItemType.AirTurn:
            return ItemType.AirTurn;
        case AbilityItemType.DoubleJump:
            return ItemType.DoubleJump;
        case AbilityItemType.AllBoost:
            return ItemType.AllBoost;
        case AbilityItemType.AllJump:
            return ItemType.AllJump;
        default:
            throw new System.InvalidOperationException();
        }
    }
}
