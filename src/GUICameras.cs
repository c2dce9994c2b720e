using UnityEngine;

/// <summary>
/// The cameras that draw the GUI. Turned to portrait, they look at the GUI a quarter turn round,
/// as dual play lays the two players' GUIs out along the long side.
/// </summary>
public class GUICameras : MonoBehaviour
{
	bool verticalOrientation;

	public bool VerticalOrientation {
		get { return verticalOrientation; }
		set {
			verticalOrientation = value;
			foreach (Camera guiCamera in GetComponentsInChildren<Camera>(true)) {
				guiCamera.transform.localRotation = Quaternion.Euler(0f, 0f, value ? 90f : 0f);
			}
		}
	}
}
