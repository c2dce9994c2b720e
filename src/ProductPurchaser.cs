/*
 * Runs one store purchase at a time and reports the outcome through the caller's callback.
 * PurchaseProduct passes the identifier to PNetHelper, stores the callback and, outside the
 * editor, shows the loading indicator. OnProductPurchased or OnFailedToPurchase then invokes the
 * stored callback once, clears it and hides the indicator.
 */
using UnityEngine;

public class ProductPurchaser : MonoBehaviour {
	public LoadingIndicatorManager loadingIndicatorManager;


	PurchaseProductCallback purchaseProductCallback;

	public void PurchaseProduct(string productIdentifier, PurchaseProductCallback callback) {
		Debug.Log("****PurchaseProduct", this);

		// A stored callback means a purchase is still pending, so a second request is dropped and
		// its callback is never invoked.
		if(purchaseProductCallback != null) {
			Debug.Log("****PurchaseProduct canceled", this);
			return;
		}
		
		PNetHelper.PurchaseProduct(productIdentifier);
		
		purchaseProductCallback = callback;
		
		if(!Application.isEditor) {
			loadingIndicatorManager.Show();
		}
	}

	/// <summary>
	/// Passes false to the callback and clears the slot so a new purchase can begin. Hide runs even
	/// when no callback was pending.
	/// </summary>
	void OnProductPurchased(string productIdentifier) {
		Debug.Log("****OnProductPurchased");

		if(purchaseProductCallback != null) {
			purchaseProductCallback(false);
			purchaseProductCallback = null;
		}

		loadingIndicatorManager.Hide();
	}

	void OnFailedToPurchase() {
		Debug.Log("****OnFailedToPurchase");

		if(purchaseProductCallback != null) {
			// The failure path passes true, the opposite of the success path.
			purchaseProductCallback(true);
			purchaseProductCallback = null;
		}

		loadingIndicatorManager.Hide();
	}

	
}
