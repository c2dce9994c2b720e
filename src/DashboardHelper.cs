/*
 * Polls each frame until PNetHelper reports the game has started, then calls App.SessionDidStart
 * once; App.Update runs every frame.
 */
using UnityEngine;
using System.Collections;

public class DashboardHelper : MonoBehaviour {
	private bool changedMode;
	
	IEnumerator Start() {
		while (!changedMode) {
			if (PNetHelper.IsGameStarted) {
				App.SessionDidStart();
				break;
			}
			yield return 0;
		}
		while (!changedMode) {
			yield return 0;
		}
	}
	
	void Update() {
		App.Update();
	}
}
