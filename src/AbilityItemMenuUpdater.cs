using UnityEngine;

// It handles UI of entire ability items which you sees.
public class AbilityItemMenuUpdater : MonoBehaviour
{
	public UIGrid abilityMenu;

	/// <summary>
	/// Re-reads the owned quantity for every ability button under the grid and rewrites its labels.
	/// </summary>
	public void RefreshAbilityItemCounts()
	{
        var abilityItemButtons = abilityMenu.GetComponentsInChildren<AbilityItemButton>();
		foreach(var button in abilityItemButtons)
		{
            var itemCount = PNetHelper.GetQuantityOfItem(button.abilityItemType.ToItemType());

            button.ApplyAbilityItemType(button.abilityItemType, (int)itemCount);
		}
	}
}
