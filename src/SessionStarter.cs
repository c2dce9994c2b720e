using UnityEngine;

public class SessionStarter : MonoBehaviour {
	
	bool waitingForGameStart;
	
	// Update is called once per frame
	void Update() {
		// Once set, the flag is never cleared here, so the session start fires at most once per
		// instance.
		if(waitingForGameStart) {
			return;
		}
		
		if(!PNetHelper.IsDashboardOpen && PNetHelper.IsGameStarted) {
			App.SessionDidStart();
			waitingForGameStart = true;
		}
	}
}
