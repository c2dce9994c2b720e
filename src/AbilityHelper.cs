/// <summary>
/// AbilityHelper に関するユーティリティクラス
/// </summary>
public static class AbilityHelper
{
    /// <summary>
    /// AbilityType を ActionType に変換します
    /// </summary>
    /// <param name="type">変換する AbilityType</param>
    /// <returns> AbilityType の値を ActionType に変換した値を返します </returns>
    public static ActionType ToActionType(this AbilityType type)
    {
        // Maps each ability to the action of the same name, so a newly added AbilityType value
        // needs its own case here or it lands in the default.
        switch (type)
        {
            case AbilityType.TurboBoost:
                return ActionType.TurboBoost;

            case AbilityType.RocketJump:
                return ActionType.RocketJump;

            case AbilityType.Protector:
                return ActionType.Protector;

            case AbilityType.SlowDown:
                return ActionType.SlowDown;

            case AbilityType.Stealth:
                return ActionType.Stealth;

            case AbilityType.FastCharge:
                return ActionType.FastCharge;

            case AbilityType.AirTurn:
                return ActionType.AirTurn;

            case AbilityType.DoubleJump:
                return ActionType.DoubleJump;

            case AbilityType.AllBoost:
                return ActionType.AllBoost;

            case AbilityType.AllJump:
                return ActionType.AllJump;

            case AbilityType.Bishop:
                return ActionType.Bishop;

            // Values with no case fall back to ActionType.Boost instead of throwing.
            default:
                return ActionType.Boost;
        }
    }

    /// <summary>
    /// AbilityType を ItemType に変換します
    /// </summary>
    /// <param name="type">変換する AbilityType</param>
    /// <returns> AbilityType の値を ItemType に変換した値を返します </returns>
    public static ItemType ToItemType(this AbilityType type)
    {
        // Same one-to-one mapping onto ItemType, but this switch has no Bishop case.
        switch (type)
        {
            case AbilityType.TurboBoost:
                return ItemType.TurboBoost;

            case AbilityType.RocketJump:
                return ItemType.RocketJump;

            case AbilityType.Protector:
                return ItemType.Protector;

            case AbilityType.SlowDown:
                return ItemType.SlowDown;

            case AbilityType.Stealth:
                return ItemType.Stealth;

            case AbilityType.FastCharge:
                return ItemType.FastCharge;

            case AbilityType.AirTurn:
                return ItemType.AirTurn;

            case AbilityType.DoubleJump:
                return ItemType.DoubleJump;

            case AbilityType.AllBoost:
                return ItemType.AllBoost;

            case AbilityType.AllJump:
                return ItemType.AllJump;

            // Values with no case, Bishop among them, map to ItemType.TurboBoost.
            default:
            return ItemType.TurboBoost;
        }
    }

    /// <summary>
    /// 数量を取得する為のキーを取得します
    /// </summary>
    /// <param name="type">所持個数を取得するアビリティのタイプ</param>
    /// <returns> 数量を取得する為のキーを返します </returns>
    public static string GetQuantityKey(AbilityType type)
    {
        // The key is the prefix followed by the enum's underlying integer, so a type whose value
        // is 3 gives "Ability3". Renumbering the enum therefore changes which key each ability's
        // count is looked up under.
        return "Ability" + (int)type;
    }
}
