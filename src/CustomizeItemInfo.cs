/*
 * Drives the customize screen's item information panel. It fills the name, description, price and
 * unlock labels for the selected item, swaps the screenshot texture, and runs the coin purchases
 * that grant items. A static table of ItemData keyed by id backs every lookup; it is built once
 * from every CustomizeDef plus four fixed color entries. ShowItemInfo records the selected id and
 * its flags, and ReturnItemInfo, BuyBikePart and Buy1 to Buy3 read that state back, so
 * ShowItemInfo must run first. Purchases refresh the menus through UpdateMenuValue, and having too
 * few coins opens the coin shop, which blocks Hide until HideShop runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Defs;
using Telsatix.GameLibrary.Models.Defs;
using Models;
using Object = UnityEngine.Object;

public class CustomizeItemInfo : MonoBehaviour {

	public UILabel nameLabel;

	public UILabel descriptionLabel;

	public UILabel lockedBikePartDescriptionLabel;

	public UILabel bikePartPriceLabel;

	public UILabel abilityPriceLabel1;

	public UILabel abilityPriceLabel2;

	public UILabel abilityPriceLabel3;

	public UILabel abilityMultipleLabel1;

	public UILabel abilityMultipleLabel2;

	public UILabel abilityMultipleLabel3;

	public GameObject tween;

	public UIPanel screenshotView;

	public UITexture screenshot;

	public UICheckbox lockedBikePart;

	public UICheckbox purchasableBikePart;

	public UICheckbox purchasableAbility;

	public UILabel notCustomizableLabel;

	public ProductPurchaser productPurchaser;

	public CustomizeFirstMenuUpdater customizeFirstMenuUpdater;

	public CustomizeSecondMenuUpdater customizeSecondMenuUpdater;

	public AbilityItemMenuUpdater abilityItemMenuUpdater;

	public UISprite screenShotLockedLabel;

	public GameObject screenshotRoot;

	public Camera infoCamera;

	public BoxCollider screenshotBlocker;

	public GameObject secondMenu;

	public GameObject abilityMenu;

	/// <summary>
	/// Static, so every instance shares it and it outlives scene loads; Awake fills it only while
	/// it is empty. CustomizeMenuCreator builds lookup ids such as "tire-" plus a lowercased
	/// serial, and each must exist here as a key.
	/// </summary>
	private static Dictionary<string, ItemData> dict = new Dictionary<string, ItemData>();

	/// <summary>
	/// Toggled by Screenshot; true while the screenshot is shown enlarged.
	/// </summary>
	private bool watchingInLarge;

	/// <summary>
	/// The UICameras that existed when Awake ran; Screenshot disables all of them except the info
	/// camera while the screenshot is enlarged.
	/// </summary>
	private List<UICamera> allCameras = new List<UICamera>();

	/// <summary>
	/// Display strings for one customize item, with costs and quantities already formatted as text.
	/// </summary>
	private class ItemData
	{
		public CustomizeDef Def;

		public string Id;

		public string Name;

		public string Description;

		public string ProductIdentifier1;

		public string ProductIdentifier2;

		public string ProductIdentifier3;

		public string LockedBikePartDescription;

		public string Cost;

		public string Cost2;

		public string Cost3;

		/// <summary>
		/// Num to Num3 are the quantities granted by the three ability purchase tiers, paired with
		/// Cost to Cost3; for items that are not abilities, every one except Cost stays null.
		/// </summary>
		public string Num;

		public string Num2;

		public string Num3;

		/// <summary>
		/// Reads categoryName, so it throws for any id without one of the known prefixes.
		/// </summary>
		public bool isBikePart {
			get {
				return (categoryName != "Ability");
			}
		}

		/// <summary>
		/// Chosen from the id prefix: for example "aura-x" gives "Aura". Any other prefix,
		/// including "color-", throws InvalidOperationException.
		/// </summary>
		public string categoryName {
			get {
				if (Id.StartsWith("body-")) {
					return "Body";
				} else if (Id.StartsWith("tire-")) {
					return "Tire";
				} else if (Id.StartsWith("wheel-")) {
					return "Wheel";
				} else if (Id.StartsWith("ability-")) {
					return "Ability";
				} else if (Id.StartsWith("aura-")) {
					return "Aura";
				} else {
					throw new InvalidOperationException("error");
				}
			}
		}

		public ItemData(CustomizeDef def, string id, string name, string description, string productIdentifier1 = null, string productIdentifier2 = null, string productIdentifier3 = null, string lockedBikePartDescription = null)
		{
			Def = def;
			Id = id;
			Name = name;
			Description = description;
			ProductIdentifier1 = productIdentifier1;
			ProductIdentifier2 = productIdentifier2;
			ProductIdentifier3 = productIdentifier3;
			LockedBikePartDescription = lockedBikePartDescription;
			// A NullReferenceException anywhere in this block is swallowed, so any field not yet
			// assigned stays null.
			try {
				var cost = def.GetCost();
				Cost = String.Format("{0}", cost);
				if (def.IsAbility()) {
					Cost2 = String.Format("{0}", def.GetCost2());
					Cost3 = String.Format("{0}", def.GetCost3());
					Num = String.Format("{0}", def.GetNum());
					Num2 = String.Format("{0}", def.GetNum2());
					Num3 = String.Format("{0}", def.GetNum3());
				}
			} catch(NullReferenceException) {
			}
		}

		/// <summary>
		/// Loads the first path in Def.screenshots from Resources, returning null if no Texture2D
		/// is found there.
		/// </summary>
		public Texture2D GetScreenshotTexture()
		{
			return (Texture2D)Resources.Load(Def.screenshots.FirstOrDefault(), typeof(Texture2D));
		}
	}

	/// <summary>
	/// Only the first instance to wake builds the table, and dict.Add throws if two defs share a
	/// name. The color entries are written by indexer after the defs, so they replace a def with
	/// the same key. Cameras are gathered on every Awake, so cameras created later are not in the
	/// list.
	/// </summary>
	void Awake()
	{
		if (dict.Count == 0) {
			foreach (var item in DefRoot<CustomizeDef>.GetAll()) {
				CustomizeDef x = item.value;
				dict.Add(x.name, new ItemData(x, x.name, x.longName, x.desc, 
				                              null, null, null, 
				                              x.GetUnlockDescription()
				));
			}
			dict["color-red"   ] = new ItemData(null, "color-red"   , "red"   , string.Empty);
			dict["color-green" ] = new ItemData(null, "color-green" , "green" , string.Empty);
			dict["color-blue"  ] = new ItemData(null, "color-blue"  , "blue"  , string.Empty);
			dict["color-yellow"] = new ItemData(null, "color-yellow", "yellow", string.Empty);
		}
		foreach (UICamera camera in (Object.FindObjectsOfType(typeof(UICamera)) as UICamera[])) {
			allCameras.Add(camera);
		}
	}

	/// <summary>
	/// True while the coin shop opened by ShowLBCoinShop is up; Hide does nothing during that time.
	/// </summary>
	private bool lbCoinVisible = false;

	/// <summary>
	/// Shows the last item again with the flags saved by ShowItemInfo, then plays the group 1
	/// tweens with false, the opposite direction to Hide.
	/// </summary>
	public void ReturnItemInfo()
	{
		ShowItemInfo(currentItemId, tmpshowScreenshotView, tmpnotCustomizableLabelVisible, tmpunlockByAchievement);
		
		foreach (UITweener tween in (tween.GetComponents<UITweener>())) {
			if (tween.tweenGroup == 1) {
				tween.Reset();
				tween.Play(false);
			}
		}
	}
	
	private string currentItemId;
	
	/// <summary>
	/// The flags passed to the last ShowItemInfo call, kept for ReturnItemInfo.
	/// </summary>
	public bool tmpshowScreenshotView;
	public bool tmpnotCustomizableLabelVisible;
	public bool tmpunlockByAchievement;
	
	/// <summary>
	/// Throws InvalidOperationException carrying the id when the id is not in the table. The id and
	/// flags are stored before the lookup, so a failed call still replaces the saved state.
	/// </summary>
	public void ShowItemInfo(string id, bool showScreenshotView = false, bool notCustomizableLabelVisible = false, bool unlockByAchievement = false)
	{
		currentItemId = id;
		tmpshowScreenshotView = showScreenshotView;
		tmpnotCustomizableLabelVisible = notCustomizableLabelVisible;
		tmpunlockByAchievement = unlockByAchievement;

		ItemData itemData;
		if (dict.TryGetValue(currentItemId, out itemData)) {
			nameLabel.gameObject.SetActive(true);
			nameLabel.text = itemData.Name;
			descriptionLabel.gameObject.SetActive(true);
			descriptionLabel.text = itemData.Description;
			
			if (notCustomizableLabelVisible) {
				ShowNotCustomizableLabel();
			} else {
				HideNotCustomizableLabel();
			}
			
			// With the view shown, exactly one of the locked-part, purchasable-part and
			// purchasable-ability checkboxes is checked. An ability always gets the three-tier
			// price panel, whatever unlockByAchievement says.
			if (showScreenshotView) {
				if (itemData.isBikePart) {
					if (unlockByAchievement) {
						lockedBikePart.isChecked = true;
						lockedBikePartDescriptionLabel.text = itemData.LockedBikePartDescription;
						screenShotLockedLabel.enabled = true;
					} else {
						purchasableBikePart.isChecked = true;
						bikePartPriceLabel.text = String.Format("{0} coin", itemData.Cost);
						screenShotLockedLabel.enabled = false;
					}
				} else {
					purchasableAbility.isChecked = true;
					abilityPriceLabel1.text = String.Format("{0} coin", itemData.Cost);
					abilityPriceLabel2.text = String.Format("{0} coin", itemData.Cost2);
					abilityPriceLabel3.text = String.Format("{0} coin", itemData.Cost3);
					abilityMultipleLabel1.text = itemData.Num;
					abilityMultipleLabel2.text = itemData.Num2;
					abilityMultipleLabel3.text = itemData.Num3;
					screenShotLockedLabel.enabled = false;
				}
				Texture2D screenshotTexture = itemData.GetScreenshotTexture();
				// The previous texture is unloaded only when it differs from the new one, and it
				// is detached from the widget first, so selecting the same item again keeps its
				// texture loaded.
				if ((screenshot.mainTexture != null) && screenshotTexture != screenshot.mainTexture) {
					var t = screenshot.mainTexture;
					screenshot.mainTexture = null;
					Resources.UnloadAsset(t);
				}
				screenshot.mainTexture = screenshotTexture;
				ShowScreenshotView();
			} else {
				screenShotLockedLabel.enabled = false;
				HideScreenshotView();
			}
		} else {
			throw new InvalidOperationException(id);
		}
	}

	/// <summary>
	/// Takes the field after the first '@' in the locale price string and strips "currency=" from
	/// it; for example "1.99@currency=USD" gives "USD". A null string, a string with no '@', or a
	/// second field with another prefix gives an empty string.
	/// </summary>
	private string GetCurrencyString(string productIdentifier)
	{
		string priceLocale = PNetHelper.GetProductPriceLocale(productIdentifier);
		if (priceLocale != null) {
			string[] splitted = priceLocale.Split(new char[]{'@'});
			if (splitted.Length >= 2 && splitted[1].StartsWith("currency=")) {
				return  splitted[1].Replace("currency=", string.Empty);
			}
		}
		return string.Empty;
	}
	
	public void Hide()
	{
		if(true == lbCoinVisible) {
			return;
		}
		foreach (UITweener tween in (tween.GetComponents<UITweener>())) {
			if (tween.tweenGroup == 1) {
				tween.Reset();
				tween.Play(true);
			}
		}
	}
	
	/// <summary>
	/// Undoes ShowLBCoinShop: it re-enables both menus, clears lbCoinVisible so Hide works again,
	/// and asks Customize to hide the coin view.
	/// </summary>
	public void HideShop()
	{
		abilityMenu.SetActive(true);
		secondMenu.SetActive(true);
		lbCoinVisible = false;
		
		Customize customize = Object.FindObjectOfType(typeof(Customize)) as Customize;
		customize.HideLiCoin();
	}
	
	/// <summary>
	/// Enables the view and its child colliders but leaves the blocker off; only Screenshot turns
	/// the blocker on.
	/// </summary>
	public void ShowScreenshotView()
	{
		screenshotView.enabled = true;
		screenshotRoot.SetActive(true);
		foreach (var collider in screenshotView.GetComponentsInChildren<Collider>()) {
			collider.enabled = true;		
		}
		screenshotBlocker.enabled = false;
	}
	
	public void HideScreenshotView()
	{
		screenshotView.enabled = false;
		screenshotRoot.SetActive(false);
		foreach (var collider in screenshotView.GetComponentsInChildren<Collider>()) {
			collider.enabled = false;		
		}
		screenshotBlocker.enabled = false;
	}

	public void ShowNotCustomizableLabel()
	{
		notCustomizableLabel.gameObject.SetActive(true);
	}
	
	public void HideNotCustomizableLabel()
	{
		notCustomizableLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Buys one unit of the current part for Cost coins, granting the item before consuming the
	/// coins. With 500 coins and a cost of 300, the part is granted and 200 coins remain; with 200
	/// coins, the coin shop opens instead. Nothing happens if the current id is unknown.
	/// </summary>
	private void BuyBikePart()
	{
		ItemData itemData;
		if (dict.TryGetValue(currentItemId, out itemData)) {
			int have_coin  = (int)PNetHelper.GetQuantityOfItem(ItemType.LBCOIN);
			int need_coin  = int.Parse(itemData.Cost);
			if (have_coin >= need_coin) {
				PNetHelper.AcquireItem((ItemType)itemData.Def.itemId, 1);
				PNetHelper.ConsumeItem(ItemType.LBCOIN, need_coin);
				UpdateMenuValue();
				ShowPurchaseDialog();
			} else {
				ShowLBCoinShop();
			}
		}
	}
	
	/// <summary>
	/// Ability tier 1 grants Num units for Cost coins; Buy2 and Buy3 do the same with Num2 and
	/// Cost2, and with Num3 and Cost3.
	/// </summary>
	private void Buy1()
	{
		ItemData itemData;
		if (dict.TryGetValue(currentItemId, out itemData)) {
			int have_coin  = (int)PNetHelper.GetQuantityOfItem(ItemType.LBCOIN);
			int need_coin  = int.Parse(itemData.Cost);
			if (have_coin >= need_coin) {
				PNetHelper.AcquireItem((ItemType)itemData.Def.itemId, int.Parse(itemData.Num));
				PNetHelper.ConsumeItem(ItemType.LBCOIN, need_coin);
				UpdateMenuValue();
				ShowPurchaseDialog();
			} else {
				ShowLBCoinShop();
			}
		}
	}

	private void Buy2()
	{
		ItemData itemData;
		if (dict.TryGetValue(currentItemId, out itemData)) {
			int have_coin  = (int)PNetHelper.GetQuantityOfItem(ItemType.LBCOIN);
			int need_coin  = int.Parse(itemData.Cost2);
			if (have_coin >= need_coin) {
				PNetHelper.AcquireItem((ItemType)itemData.Def.itemId, int.Parse(itemData.Num2));
				PNetHelper.ConsumeItem(ItemType.LBCOIN, need_coin);
				UpdateMenuValue();
				ShowPurchaseDialog();
			} else {
				ShowLBCoinShop();
			}
		}
	}
	
	private void Buy3()
	{
		ItemData itemData;
		if (dict.TryGetValue(currentItemId, out itemData)) {
			int have_coin  = (int)PNetHelper.GetQuantityOfItem(ItemType.LBCOIN);
			int need_coin  = int.Parse(itemData.Cost3);
			if (have_coin >= need_coin) {
				PNetHelper.AcquireItem((ItemType)itemData.Def.itemId, int.Parse(itemData.Num3));
				PNetHelper.ConsumeItem(ItemType.LBCOIN, need_coin);
				UpdateMenuValue();
				ShowPurchaseDialog();
			} else {
				ShowLBCoinShop();
			}
		}
	}
	
	private void ShowPurchaseDialog()
	{
		DialogManager.Instance.ShowSubmitDialog("Thank You", "Your purchase was successful.", delegate(bool result){/*nothing to do*/} );
	}
	
	/// <summary>
	/// Toggles the enlarged screenshot, and calling it twice returns to the small view. Tween
	/// direction follows the new flag. While enlarged, the info camera gets depth 10, every other
	/// UICamera is disabled, and the blocker collider is on.
	/// </summary>
	private void Screenshot()
	{
		watchingInLarge = !watchingInLarge;
		
		var screenshotRootUITweens = screenshotRoot.GetComponents<UITweener>().Concat(screenshotRoot.GetComponentsInChildren<UITweener>());
		foreach (UITweener tween in screenshotRootUITweens) {
			tween.Play(watchingInLarge); //true:forward false:backward
			tween.Reset();
		}

		infoCamera.depth = (watchingInLarge) ? 10 : 1;
		foreach (UICamera uiCamera in allCameras) {
			// The bool test skips cameras destroyed since Awake.
			if (uiCamera && (uiCamera.GetComponent<Camera>() != infoCamera)) {
				uiCamera.enabled = !watchingInLarge;
			}
		}
		screenshotBlocker.enabled = watchingInLarge;
	}
	
	/// <summary>
	/// Refreshes part unlock states, the selected parts, ability counts and the coin count after
	/// owned items change; LBCoinManager is found by a scene search on each call.
	/// </summary>
	public void UpdateMenuValue()
	{
		customizeSecondMenuUpdater.RefreshBikePartUnlockStates();
		customizeSecondMenuUpdater.SelectCurrentBikeParts();
		abilityItemMenuUpdater.RefreshAbilityItemCounts();
		
		LBCoinManager lbCoinManager = Object.FindObjectOfType(typeof(LBCoinManager)) as LBCoinManager;
		lbCoinManager.UpdateLBCoinNum();
	}
	
	/// <summary>
	/// The menus are refreshed only when the callback's error flag is false.
	/// </summary>
	public void BeginPurchase(string productIdentifier)
	{
		productPurchaser.PurchaseProduct(productIdentifier, delegate(bool error) {
			if (!error) {
				UpdateMenuValue();
			}
		});
	}
	
	/// <summary>
	/// Hides both menus and marks the shop as visible, so Hide is ignored until HideShop runs.
	/// </summary>
	public void ShowLBCoinShop()
	{
		
		secondMenu.SetActive(false);
		abilityMenu.SetActive(false);
		
		Customize customize = Object.FindObjectOfType(typeof(Customize)) as Customize;
		customize.OnLBCoin();
		lbCoinVisible = true;
	}
}
