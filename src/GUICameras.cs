using UnityEngine;

/// <summary>
/// The cameras that draw the GUI, each standing at the center of the 480x320 landscape design.
/// Turned to portrait, the screen turns too, and they stand unturned at the center of the 320x480
/// portrait design, seeing its 480 units of height: dual play's first player, laid out upright
/// along the design's bottom, gets the screen's lower half, where its touches and its camera are,
/// and the second, turned round along the top, the upper half.
/// </summary>
public class GUICameras : MonoBehaviour
{
	bool verticalOrientation;

	public bool VerticalOrientation {
		get { return verticalOrientation; }
		set {
			if (verticalOrientation == value) {
				return;
			}
			verticalOrientation = value;
			if (value) {
				Screen.orientation = ScreenOrientation.Portrait;
			}
			var toPortraitCenter = new Vector3(-80f, -80f, 0f);
			foreach (Camera guiCamera in GetComponentsInChildren<Camera>(true)) {
				guiCamera.transform.localPosition += value ? toPortraitCenter : -toPortraitCenter;
				guiCamera.orthographicSize *= value ? 1.5f : 1f / 1.5f;
			}
		}
	}
}
