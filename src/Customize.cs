/*
 * Drives the customize screen. On start it refreshes the tire and wheel enablement, the ability
 * counts and the dual play state. Outside the editor it then waits for login and runs RefreshUI,
 * which also refreshes bike part unlock states. Each part tab handler refreshes unlock states,
 * selects the button for the part set in the player's bike config, and updates the coin count and
 * prices. OnLBCoin hides the item info and second menu to open the coin shop, and HideLiCoin
 * reverses that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Telsatix;

public class Customize : MonoBehaviour 
{
	public CustomizeFirstMenuUpdater customizeFirstMenuUpdater;
	public CustomizeSecondMenuUpdater customizeSecondMenuUpdater;
	public DualPlayButtonUpdater dualPlayButtonUpdater;
	public AbilityItemMenuUpdater abilityItemMenuUpdater;
    public GameObject lbCoinShop;
    public CustomizeItemInfo customizeItemInfo;

	public UIGrid bodyMenu;
	public UIGrid tireMenu;
	public UIGrid wheelMenu;
	public UIGrid auraMenu;

	IEnumerator Start()
	{
		customizeFirstMenuUpdater.RefreshTireAndWheelMenuEnablement();
		abilityItemMenuUpdater.RefreshAbilityItemCounts();
		dualPlayButtonUpdater.RefreshDualPlayUnlockState();

		// In the editor the coroutine ends here, so RefreshBikePartUnlockStates is not reached
		// from Start.
		if (!Application.isEditor)
		{
			Debug.Log("****HasAcceptanceOfPrivacyPolicy: " + PNetHelper.HasAcceptanceOfPrivacyPolicy());
			// Polls once per frame; until login succeeds, RefreshUI does not run.
			while(!PNetHelper.IsLoggedIn)
			{
				yield return null;
			}

			RefreshUI();
		}
	}

	public void RefreshUI()
	{
		customizeFirstMenuUpdater.RefreshTireAndWheelMenuEnablement();
		customizeSecondMenuUpdater.RefreshBikePartUnlockStates();
		abilityItemMenuUpdater.RefreshAbilityItemCounts();
		dualPlayButtonUpdater.RefreshDualPlayUnlockState();
	}

	void OnBody()
	{
		customizeSecondMenuUpdater.RefreshBikePartUnlockStates();
		SelectItem(bodyMenu.transform, BikeHelper.ToPart( AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType ));
        LBCoinManager.Current.UpdateLBCoinNum();
        LBCoinManager.Current.SetPrices();
    }

	void OnTire()
	{
		customizeSecondMenuUpdater.RefreshBikePartUnlockStates();
		SelectItem(tireMenu.transform, BikeHelper.ToPart( AppConfig.SharedInstance.PlayerConfig.BikeConfig.TireType ));
        LBCoinManager.Current.UpdateLBCoinNum();
        LBCoinManager.Current.SetPrices();
    }

	void OnWheel()
	{
		customizeSecondMenuUpdater.RefreshBikePartUnlockStates();
		SelectItem(wheelMenu.transform, BikeHelper.ToPart( AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType ));
        LBCoinManager.Current.UpdateLBCoinNum();
        LBCoinManager.Current.SetPrices();
    }

	/// <summary>
	/// Finds the first button in the menu whose part type matches; if none matches, nothing is
	/// selected. An already checked box has its onStateChange delegate called directly with true,
	/// so the selection callback is still raised.
	/// </summary>
	void SelectItem(Transform menu, BikePartType bikePartType)
	{
		var buttons = menu.GetComponentsInChildren<CustomizeItemButton>();
		var buttonToSelect = System.Array.Find(buttons, button => button.bikePartType == bikePartType);
		if(buttonToSelect != null)
		{
			var selectCheckbox = buttonToSelect.selectCheckbox;
			if(!selectCheckbox.isChecked)
			{
				selectCheckbox.isChecked = true;
			}
			else
			{
                selectCheckbox.onStateChange(true);
            }
        }
    }

	void OnColor()
	{
		// A colour named "Red" would give the info key "color-red".
		customizeItemInfo.ShowItemInfo("color-" + CustomizeItemButton.GetPlayerColorName(AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex).ToLower(), false, false, false);
	}

	void OnAbility()
	{
		abilityItemMenuUpdater.RefreshAbilityItemCounts();
		// Shows the TurboBoost info whichever ability was selected before.
		customizeItemInfo.ShowItemInfo("ability-turboboost", true, false, false);
        LBCoinManager.Current.UpdateLBCoinNum();
        LBCoinManager.Current.SetPrices();
    }

	void OnAura()
	{
		customizeSecondMenuUpdater.RefreshBikePartUnlockStates();
		SelectItem(auraMenu.transform, BikeHelper.ToPart( AppConfig.SharedInstance.PlayerConfig.BikeConfig.AuraType ));
        LBCoinManager.Current.UpdateLBCoinNum();
        LBCoinManager.Current.SetPrices();
    }

    public void OnLBCoin()
    {
        customizeItemInfo.Hide();
        customizeSecondMenuUpdater.Hide();
        
        lbCoinShop.SetActive(true);
    }

    public void HideLiCoin()
    {
        customizeSecondMenuUpdater.Show();
        customizeItemInfo.ReturnItemInfo();

        lbCoinShop.SetActive(false);
    }
}
