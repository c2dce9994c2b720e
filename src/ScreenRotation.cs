/*
 * Forces landscape-left at start; each frame on iPad only, it copies a landscape orientation from
 * PNetHelper and records the screen orientation.
 */
using UnityEngine;

public class ScreenRotation : MonoBehaviour {
	/// <returns>最後に取得された画面の回転の向き</returns>
	public static ScreenOrientation GetLastScreenOrientation() {
		return lastScreenOrientation;
	}
	
	/// <summary>
	/// 最後に取得された画面の回転の向き
	/// </summary>
	private static ScreenOrientation lastScreenOrientation;
	
	void Start() {
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}
	
	// Update is called once per frame
	void Update() {
		
		if(GuiHelper.IsIPad) {
			// Only the two landscape values change the screen; any other value leaves it as it is.
			switch(PNetHelper.ScreenOrientation) {
			case ScreenOrientation.LandscapeLeft:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;
			case ScreenOrientation.LandscapeRight:
				Screen.orientation = ScreenOrientation.LandscapeRight;
				break;
			}
			
			// On other devices this is never set and keeps its default.
			lastScreenOrientation = Screen.orientation;
		}
	}

}
