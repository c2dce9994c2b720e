/*
 * Keeps the item buttons in four bike-part customize menus in step with player data. One pass sets
 * each button's unlock checkbox from BikePartInfo.CanUseBikePart. The other checks the select
 * checkbox of the button whose part matches the type saved in AppConfig's BikeConfig. Hide and
 * Show switch all four menu roots off or on together. Buttons are found with
 * GetComponentsInChildren, which by default skips inactive objects, so both passes reach only the
 * buttons in menus that are active at call time.
 */
using UnityEngine;
using System;

public class CustomizeSecondMenuUpdater : MonoBehaviour {

	public GameObject bodyMenu;
	public GameObject tireMenu;
	public GameObject wheelMenu;
	public GameObject auraMenu;

	/// <summary>
	/// Every found unlock checkbox is overwritten, so a part that stops being usable gets unchecked
	/// too. A menu with no buttons makes its ForEach a no-op.
	/// </summary>
	public void RefreshBikePartUnlockStates() {

		Array.ForEach(bodyMenu.GetComponentsInChildren<CustomizeItemButton>(), delegate(CustomizeItemButton button) {
			button.unlockCheckbox.isChecked = BikePartInfo.CanUseBikePart(button.bikePartType);
		});

		Array.ForEach(tireMenu.GetComponentsInChildren<CustomizeItemButton>(), delegate(CustomizeItemButton button) {
			button.unlockCheckbox.isChecked = BikePartInfo.CanUseBikePart(button.bikePartType);
		});

		Array.ForEach(wheelMenu.GetComponentsInChildren<CustomizeItemButton>(), delegate(CustomizeItemButton button) {
			button.unlockCheckbox.isChecked = BikePartInfo.CanUseBikePart(button.bikePartType);
		});

		Array.ForEach(auraMenu.GetComponentsInChildren<CustomizeItemButton>(), delegate(CustomizeItemButton button) {
			button.unlockCheckbox.isChecked = BikePartInfo.CanUseBikePart(button.bikePartType);
		});
	}


	/// <summary>
	/// This method only checks boxes and never unchecks the other buttons. Array.Find returns the
	/// first button whose part equals the configured one, or null when none does, hence each null
	/// check. The saved type is converted with BikeHelper.ToPart once per button compared.
	/// </summary>
	public void SelectCurrentBikeParts() {
		//ダジャレ:センタクチュウです

		var bodyButton = Array.Find(	bodyMenu.GetComponentsInChildren<CustomizeItemButton>(),
										button=>button.bikePartType == BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType)
									);
		if(bodyButton != null) {
			bodyButton.selectCheckbox.isChecked = true;
		}

		var tireButton = Array.Find(	tireMenu.GetComponentsInChildren<CustomizeItemButton>(),
										button=>button.bikePartType == BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.TireType)
									);
		if (tireButton != null) {
			tireButton.selectCheckbox.isChecked = true;
		}

		var wheelButton = Array.Find(	wheelMenu.GetComponentsInChildren<CustomizeItemButton>(),
										button=>button.bikePartType == BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType)
									);
		if (wheelButton != null) {
			wheelButton.selectCheckbox.isChecked = true;
		}

		var auraButton = Array.Find(	auraMenu.GetComponentsInChildren<CustomizeItemButton>(),
										button=>button.bikePartType == BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.AuraType)
									);
		if (auraButton != null) {
			auraButton.selectCheckbox.isChecked = true;
		}
	}

	/***** Menu behavior *****/
	public void Hide() {
		bodyMenu.SetActive(false);
		tireMenu.SetActive(false);
		wheelMenu.SetActive(false);
		auraMenu.SetActive(false);
	}

	public void Show() {
		bodyMenu.SetActive(true);
		tireMenu.SetActive(true);
		wheelMenu.SetActive(true);
		auraMenu.SetActive(true);
	}
}
