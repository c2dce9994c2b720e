/*
 * Shows one ability button: it keeps the ability type and count on the component so a later
 * refresh can reapply them. It fills the name label from the fixed name table and the count label
 * from the count. The sprite and the object name are built from the enum member's name.
 */
using System.Collections.Generic;
using UnityEngine;

// Button component which instantiated for each item and set it's data objects.
public class AbilityItemButton : MonoBehaviour
{
	public AbilityItemType abilityItemType;
	public int count;
	public UISprite icon;
	public UILabel nameLabel;
	public UILabel countLabel;
	public UICheckbox selectCheckbox;

	static Dictionary<AbilityItemType, string> names = new Dictionary<AbilityItemType, string>()
	{
		{ AbilityItemType.TurboBoost, "Turbo Boost" },
		{ AbilityItemType.RocketJump, "Rocket Jump" },
		{ AbilityItemType.Protector, "Protector" },
		{ AbilityItemType.SlowDown, "Slow Down" },
		{ AbilityItemType.Stealth, "Stealth" },
		{ AbilityItemType.FastCharge, "Fast Charge" },
        { AbilityItemType.AirTurn, "Air Turn" },
        { AbilityItemType.DoubleJump, "Double Jump" },
        { AbilityItemType.AllBoost, "All Boost" },
        { AbilityItemType.AllJump, "All Jump" },
    };

	public static string GetAbilityName(AbilityItemType abilityItemType)
	{
		// The dictionary indexer throws KeyNotFoundException for a type missing from the table
		// above.
		return names[abilityItemType];
	}

    public void ApplyAbilityItemType(AbilityItemType abilityItemType, int count)
    {
        this.abilityItemType = abilityItemType;
        this.count = count;

        var abilityItemTypeString = abilityItemType.ToString();
        nameLabel.text = AbilityItemButton.names[abilityItemType];
        countLabel.text = count.ToString();
        // RocketJump, for example, gives the sprite name "ability_rocketjump".
        icon.spriteName = "ability_" + abilityItemTypeString.ToLower();
        // "D2" pads the value to two digits, so a value of 7 gives a name starting "07-". For
        // values 0–99, text order then matches numeric order.
        this.name = ((int)abilityItemType).ToString("D2") + "-" + abilityItemTypeString;
    }
}
