/*
 * Builds the customize screen's six item menus when Start runs: body, tire, wheel, color, ability
 * and aura. For each enum value that is not skipped, a menu clones a button prefab into its
 * UIGrid, sets the button's unlocked and selected states from the saved player config, and
 * attaches an onStateChange callback. When a button turns on, the callback applies a usable choice
 * to the saved config and the sample bike. It then asks CustomizeItemInfo to show the item under
 * an id made of a category prefix plus a lowercased name, which must be a key in that table. Each
 * grid is repositioned and its collider resized after all its buttons exist.
 */
using UnityEngine;
using System;
using System.Linq;
using Models.Defs;
using Telsatix.GameLibrary.Models.Defs;

public class CustomizeMenuCreator : MonoBehaviour {

	public GameObject bodyMenu;

	public GameObject tireMenu;

	public GameObject wheelMenu;

	public GameObject colorMenu;

	public GameObject abilityMenu;

	public GameObject auraMenu;

	public SampleBike sampleBike;

	public CustomizeItemInfo customizeItemInfo;

	public CustomizeItemButton customizeItemButtonPrefab;

	public AbilityItemButton abilityItemButtonPrefab;

	public CustomizeFirstMenuUpdater customizeFirstMenuUpdater;

	void Start()
	{
		InitializeBodyMenu();
		InitializeTireMenu();
		InitializeWheelMenu();
		InitializeColorMenu();
		InitializeAbilityMenu();
		InitializeAuraMenu();
	}

	/// <summary>
	/// Expects a GridColliderResizer under the menu; every Initialize method calls this after
	/// grid.Reposition.
	/// </summary>
	void ResizeGridCollider(GameObject menu)
	{
		var resizer = menu.GetComponentInChildren<GridColliderResizer>();
		resizer.Resize();
	}

	/// <summary>
	/// Points every UIDragCamera under the menu at the menu's first UIDraggableCamera, so dragging
	/// any button scrolls that menu.
	/// </summary>
	void SetDraggableCameraToMenu(GameObject menu)
	{
		var camera = menu.GetComponentInChildren<UIDraggableCamera>();
		foreach (var target in menu.GetComponentsInChildren<UIDragCamera>()) {
			target.draggableCamera = camera;
		}
	}

	/// <summary>
	/// Body buttons are sorted by the def's order field, and a missing def sorts as 0. OrderBy is
	/// stable, so equal orders keep enum order; for example, orders 2, 0 and 1 yield the buttons in
	/// the order 0, 1, 2.
	/// </summary>
	void InitializeBodyMenu()
	{
		var grid = bodyMenu.GetComponentInChildren<UIGrid>();
		var bikePartTypes = ((BikeBodyType[])Enum.GetValues(typeof(BikeBodyType))).OrderBy(x =>
			{
				var def = DefRoot<CustomizeDef>.Get(x.ToString()).value;
				if (def != null) {
					return def.order;
				} else {
					return 0;
				}
			}
		).ToArray();
		foreach (var bikePartType in bikePartTypes) {
			// Unknown and Hidden are placeholder values and get no button.
			if (bikePartType == BikeBodyType.Unknown || bikePartType == BikeBodyType.Hidden) {
				continue;
			}
			var part = BikeHelper.ToPart(bikePartType);
			// After reparenting, local position and scale are reset so the grid, not the prefab's
			// transform, decides placement.
			var button = Instantiate(customizeItemButtonPrefab) as CustomizeItemButton;
			button.ApplyBikePartType(part);
			button.transform.parent = grid.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;
			// unlockCheckbox shows whether the part can be used, while a shared radioButtonRoot
			// turns each grid's select checkboxes into a single-choice group.
			button.unlockCheckbox.isChecked = BikePartInfo.CanUseBikePart(part);
			button.selectCheckbox.radioButtonRoot = grid.transform;
			button.selectCheckbox.isChecked = (AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType == bikePartType);
			// button is declared inside the loop, so each delegate keeps its own button. There are
			// three outcomes: a usable part is applied and shown without the screenshot; a locked
			// but purchasable part shows the screenshot with its price; any other locked part
			// shows the unlock description. The special-body flag drives the not-customizable
			// label.
			button.selectCheckbox.onStateChange = delegate(bool state) {
				if (state) {
					if (BikePartInfo.CanUseBikePart(button.bikePartType)) {
						ApplyBikeBody(button.bikePartType);
						customizeItemInfo.ShowItemInfo("body-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), false, BikeHelper.IsSpecialBody(button.bikePartType), false);
					} else {
						if (BikeHelper.CanPurchase(button.bikePartType)) {
							customizeItemInfo.ShowItemInfo("body-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), true, BikeHelper.IsSpecialBody(button.bikePartType), false);
						} else {
							customizeItemInfo.ShowItemInfo("body-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), true, BikeHelper.IsSpecialBody(button.bikePartType), true);
						}
					}
				}
			};
		}
		grid.Reposition();
		ResizeGridCollider(bodyMenu);
		SetDraggableCameraToMenu(bodyMenu);
	}

	void InitializeTireMenu()
	{
		var grid = tireMenu.GetComponentInChildren<UIGrid>();
		// Tire and wheel buttons keep enum declaration order, unlike the sorted body menu.
		var bikePartTypes = (BikeTireType[])Enum.GetValues(typeof(BikeTireType));
		foreach (var bikePartType in bikePartTypes) {
			if (bikePartType == BikeTireType.Unknown || bikePartType == BikeTireType.Hidden) {
				continue;
			}
			var part = BikeHelper.ToPart(bikePartType);
			var button = Instantiate(customizeItemButtonPrefab) as CustomizeItemButton;
			button.ApplyBikePartType(part);
			button.transform.parent = grid.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;
			button.unlockCheckbox.isChecked = BikePartInfo.CanUseBikePart(part);
			button.selectCheckbox.radioButtonRoot = grid.transform;
			button.selectCheckbox.isChecked = (AppConfig.SharedInstance.PlayerConfig.BikeConfig.TireType == bikePartType);
			// Same three-way choice as the body menu, but the not-customizable label is always
			// hidden.
			button.selectCheckbox.onStateChange = delegate(bool state) {
				if (state) {
					if (BikePartInfo.CanUseBikePart(button.bikePartType)) {
						ApplyBikeTire(button.bikePartType);
						customizeItemInfo.ShowItemInfo("tire-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), false, false, false);
					} else {
						if (BikeHelper.CanPurchase(button.bikePartType)) {
							customizeItemInfo.ShowItemInfo("tire-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), true, false, false);
						} else {
							customizeItemInfo.ShowItemInfo("tire-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), true, false, true);
						}
					}
				}
			};
		}
		grid.Reposition();
		ResizeGridCollider(tireMenu);
		SetDraggableCameraToMenu(tireMenu);
	}

	void InitializeWheelMenu()
	{
		var grid = wheelMenu.GetComponentInChildren<UIGrid>();
		var bikePartTypes = (BikeWheelType[])Enum.GetValues(typeof(BikeWheelType));
		foreach (var bikePartType in bikePartTypes) {
			if (bikePartType == BikeWheelType.Unknown || bikePartType == BikeWheelType.Hidden) {
				continue;
			}
			var part = BikeHelper.ToPart(bikePartType);
			var button = Instantiate(customizeItemButtonPrefab) as CustomizeItemButton;
			button.ApplyBikePartType(part);
			button.transform.parent = grid.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;
			button.unlockCheckbox.isChecked = BikePartInfo.CanUseBikePart(part);
			button.selectCheckbox.radioButtonRoot = grid.transform;
			button.selectCheckbox.isChecked = (AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType == bikePartType);
			button.selectCheckbox.onStateChange = delegate(bool state) {
				if (state) {
					if (BikePartInfo.CanUseBikePart(button.bikePartType)) {
						ApplyBikeWheel(button.bikePartType);
						customizeItemInfo.ShowItemInfo("wheel-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), false, false, false);
					} else {
						if (BikeHelper.CanPurchase(button.bikePartType)) {
							customizeItemInfo.ShowItemInfo("wheel-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), true, false, false);
						} else {
							customizeItemInfo.ShowItemInfo("wheel-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), true, false, true);
						}
					}
				}
			};
		}
		grid.Reposition();
		ResizeGridCollider(wheelMenu);
		SetDraggableCameraToMenu(wheelMenu);
	}

	void InitializeColorMenu()
	{
		var grid = colorMenu.GetComponentInChildren<UIGrid>();
		var bikeColors = (PlayerColorIndex[])Enum.GetValues(typeof(PlayerColorIndex));
		// Every color gets a button that is always unlocked, and no value is skipped.
		foreach (var bikeColor in bikeColors) {
			var button = Instantiate(customizeItemButtonPrefab) as CustomizeItemButton;
			button.ApplyPlayerColorIndex(bikeColor);
			button.transform.parent = grid.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;
			button.unlockCheckbox.isChecked = true;
			button.selectCheckbox.radioButtonRoot = grid.transform;
			button.selectCheckbox.isChecked = (AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex == bikeColor);
			button.selectCheckbox.onStateChange = delegate(bool state) {
				if (state) {
					ApplyColor(button.playerColorIndex);
					// The id must match one of the four color entries that CustomizeItemInfo adds
					// in Awake; colors never open the screenshot view.
					customizeItemInfo.ShowItemInfo("color-" + CustomizeItemButton.GetPlayerColorName(button.playerColorIndex).ToLower(), false, false, false);
				}
			};			
		}
		grid.Reposition();
		// No drag camera is wired for the color menu.
		ResizeGridCollider(colorMenu);
	}

	void InitializeAbilityMenu()
	{
		var grid = abilityMenu.GetComponentInChildren<UIGrid>();
		// The first enum value starts selected. Ability buttons have no unlock checkbox and always
		// open the screenshot view with the three purchase tiers.
		var bikeAbilityItems = (AbilityItemType[])Enum.GetValues(typeof(AbilityItemType));
		foreach (var bikeAbilityItem in bikeAbilityItems) {
			var button = Instantiate(abilityItemButtonPrefab) as AbilityItemButton;
			button.ApplyAbilityItemType(bikeAbilityItem, 0);
			button.transform.parent = grid.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;
			button.selectCheckbox.radioButtonRoot = grid.transform;
			button.selectCheckbox.isChecked = (bikeAbilityItem == bikeAbilityItems[0]);
			
			button.selectCheckbox.onStateChange = delegate(bool state) {
				if (state) {
					// The id is the lowercased enum name after "ability-", so the matching def
					// names must take that form.
					customizeItemInfo.ShowItemInfo("ability-" + button.abilityItemType.ToString().ToLower(), true, false, false);
				}
			};	
		}
		grid.Reposition();
		ResizeGridCollider(abilityMenu);
		SetDraggableCameraToMenu(abilityMenu);
	}

	void InitializeAuraMenu()
	{
		var grid = auraMenu.GetComponentInChildren<UIGrid>();
		var bikeAuras = (BikeAuraType[])Enum.GetValues(typeof(BikeAuraType));
		foreach (var bikeAura in bikeAuras) {
			// Only Unknown is skipped here; unlike the other part menus, no Hidden value is
			// tested.
			if (bikeAura == BikeAuraType.Unknown) {
				continue;
			}
			var part = BikeHelper.ToPart(bikeAura);
			var button = Instantiate(customizeItemButtonPrefab) as CustomizeItemButton;
			button.ApplyBikePartType(part);
			button.transform.parent = grid.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;
			button.unlockCheckbox.isChecked = BikePartInfo.CanUseBikePart(part);
			button.selectCheckbox.radioButtonRoot = grid.transform;
			button.selectCheckbox.isChecked = (AppConfig.SharedInstance.PlayerConfig.BikeConfig.AuraType == bikeAura);
			button.selectCheckbox.onStateChange = delegate(bool state) {
				if (state) {
					if (BikePartInfo.CanUseBikePart(button.bikePartType)) {
						ApplyBikeAura(button.bikePartType);
						customizeItemInfo.ShowItemInfo("aura-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), false, false, false);
					} else {
						if (BikeHelper.CanPurchase(button.bikePartType)) {
							customizeItemInfo.ShowItemInfo("aura-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), true, false, false);
						} else {
							customizeItemInfo.ShowItemInfo("aura-" + BikeHelper.ToSerialNumber(button.bikePartType).ToLower(), true, false, true);
						}
					}
				}
			};
		}
		grid.Reposition();
		ResizeGridCollider(auraMenu);
		SetDraggableCameraToMenu(auraMenu);
	}

	/// <summary>
	/// Each Apply method writes the config, saves it, then updates the preview bike; only the body
	/// method also calls RefreshTireAndWheelMenuEnablement.
	/// </summary>
	void ApplyBikeBody(BikePartType bikePartType)
	{
		AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType = BikeHelper.ToBody(bikePartType);
		AppConfig.SaveConfig();
		sampleBike.ApplyBikeConfig(AppConfig.SharedInstance.PlayerConfig.BikeConfig);
		customizeFirstMenuUpdater.RefreshTireAndWheelMenuEnablement();
	}

	void ApplyBikeTire(BikePartType bikePartType)
	{
		AppConfig.SharedInstance.PlayerConfig.BikeConfig.TireType = BikeHelper.ToTire(bikePartType);
		AppConfig.SaveConfig();
		sampleBike.ApplyBikeConfig(AppConfig.SharedInstance.PlayerConfig.BikeConfig);
	}

	void ApplyBikeWheel(BikePartType bikePartType)
	{
		AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType = BikeHelper.ToWheel(bikePartType);
		AppConfig.SaveConfig();
		sampleBike.ApplyBikeConfig(AppConfig.SharedInstance.PlayerConfig.BikeConfig);
	}

	/// <summary>
	/// Color is stored both in the config and in App.InitialPlayerColorIndex, and the preview uses
	/// ApplyColor rather than ApplyBikeConfig.
	/// </summary>
	void ApplyColor(PlayerColorIndex playerColorIndex)
	{
		AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex = playerColorIndex;
		AppConfig.SaveConfig();
		App.InitialPlayerColorIndex = playerColorIndex;
		sampleBike.ApplyColor();
	}

	void ApplyBikeAura(BikePartType bikePartType)
	{
		AppConfig.SharedInstance.PlayerConfig.BikeConfig.AuraType = BikeHelper.ToAura(bikePartType);
		AppConfig.SaveConfig();
		sampleBike.ApplyBikeConfig(AppConfig.SharedInstance.PlayerConfig.BikeConfig);
	}

}
