/*
 * On Awake, calls PNetHelper.EndGame once if the static flag was set, then clears the flag.
 */
using UnityEngine;

public class NewTitle : MonoBehaviour {
	public static bool shouldCallEndGame;

    void Awake() {
    	if (shouldCallEndGame) {
	        PNetHelper.EndGame();
			shouldCallEndGame = false;
		}
    }
}
