/*
 * Rotates the sample bike's camera while the player drags on empty screen space. A drag starts
 * only when the press misses both the customize menu collider and every listed GUI collider, and
 * it ends on release. The whole check is skipped while the info box is open.
 */
using UnityEngine;

public class CustomizeSubScene : MonoBehaviour {
	
	private static CustomizeSubScene sharedInstance;
	public static CustomizeSubScene SharedInstance {
		get { return sharedInstance; }
	}
	
	public InfoBox infoBox;
	
	public GameObject sampleBikeCamera;
	public Camera customizeMenuCamera;
	public Collider customizeMenuCollider;
	public Camera guiCamera;
	public GameObject[] guiColliders;
	
	private bool isDragging;
	
	void Update () {
		if (!infoBox.IsShowing) {
			if (Input.GetMouseButtonDown(0)) {
				if (!HitsWithCustomizeMenu(Input.mousePosition) &&
				    !HitsWithGUI(Input.mousePosition)) {
					isDragging = true;
				}
			} else if (Input.GetMouseButtonUp(0)) {
				isDragging = false;
			}
			
			if (isDragging) {
				var rot = Vector3.zero;
				// The editor reads the mouse axes; devices read the first touch's delta. Vertical
				// motion turns about x and horizontal motion about y.
				if (Application.isEditor) {
					rot = new Vector3 {
						x = Input.GetAxis("Mouse Y") * -10000,
						y = Input.GetAxis("Mouse X") * 20000,
					};
				} else if (1 <= Input.touchCount) {
					rot = new Vector3 {
						x = Input.GetTouch(0).deltaPosition.y * -200,
						y = Input.GetTouch(0).deltaPosition.x * 400,
					};
				}
				// The result is sent as an angular velocity increment scaled by the frame time.
				sampleBikeCamera.SendMessage("AddAngularVelocity", rot * Time.deltaTime);
			}
		}
	}
	
	bool HitsWithCustomizeMenu(Vector2 mousePosition) {
		var ray = customizeMenuCamera.ScreenPointToRay(mousePosition);
		RaycastHit hit;
		return customizeMenuCollider.Raycast(ray, out hit, float.PositiveInfinity);
	}
	
	bool HitsWithGUI(Vector2 mousePosition) {
		var ray = guiCamera.ScreenPointToRay(mousePosition);
		RaycastHit hit;
		foreach (var go in guiColliders) {
			// Entries without a collider are skipped.
			if (go.GetComponent<Collider>() && go.GetComponent<Collider>().Raycast(ray, out hit, float.PositiveInfinity)) {
				return true;
			}
		}
		return false;
	}
}
