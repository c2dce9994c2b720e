using UnityEngine;

/// <summary>
/// The cameras that draw the GUI, each standing at the center of the 480x320 landscape design.
/// Turned to portrait, they look at the center of the 320x480 portrait design, which lies 80
/// pixels left of and 80 below the landscape one's, turned a quarter so that the design's y runs
/// along the screen's width and its x up the screen's height: dual play's first player, laid out
/// upright on the design's left, gets the screen's lower half, where its touches and its camera
/// are, and the second, turned round on the right, the upper half.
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
			var toPortraitCenter = new Vector3(-80f, -80f, 0f);
			foreach (Camera guiCamera in GetComponentsInChildren<Camera>(true)) {
				guiCamera.transform.localPosition += value ? toPortraitCenter : -toPortraitCenter;
				guiCamera.transform.localRotation = Quaternion.Euler(0f, 0f, value ? -90f : 0f);
			}
		}
	}
}
