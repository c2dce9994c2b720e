/*
 * Shows whether the two-player unlock is owned: the checkbox is checked when at least one
 * TwoPlayersUnlockKey is held. BuyDualPlayer opens the merchandise page and raises a flag. Update
 * then polls each frame until the dashboard closes, refreshes once and lowers the flag.
 */
using UnityEngine;

public class DualPlayButtonUpdater : MonoBehaviour {

	public UICheckbox checkbox;
	bool waitingForDashboard = false;

	public void RefreshDualPlayUnlockState() {
		if (PNetHelper.GetQuantityOfItem(ItemType.TwoPlayersUnlockKey) >= 1)
			checkbox.isChecked = true;
		else
			checkbox.isChecked = false;
	}

	void Update() {
		if (waitingForDashboard) {
			if(!PNetHelper.IsDashboardOpen) {
				RefreshDualPlayUnlockState();
				waitingForDashboard = false;
			}
		}
	}

	void BuyDualPlayer() {
		Debug.Log("JumpToDashboard", this);
		PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.keys.2players");
		waitingForDashboard = true;
	}
}
