using UnityEngine;

/// <summary>
/// The coin counter and the coin shop's prices: the count of LB coins the player holds, and each
/// product's price as the store gives it.
/// </summary>
public class LBCoinManager : MonoBehaviour
{
	public UILabel coinLabel;
	public string[] productIdentifiers;
	public UILabel[] priceLabels;

	static LBCoinManager current;

	public static LBCoinManager Current {
		get {
			if (!current) {
				current = FindObjectOfType<LBCoinManager>();
			}
			return current;
		}
	}

	public void UpdateLBCoinNum()
	{
		coinLabel.text = PNetHelper.GetQuantityOfItem(ItemType.LBCOIN).ToString();
	}

	public void SetPrices()
	{
		for (int i = 0; i < productIdentifiers.Length && i < priceLabels.Length; i++) {
			priceLabels[i].text = PNetHelper.GetProductPrice(productIdentifiers[i]);
		}
	}
}
