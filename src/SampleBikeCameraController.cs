/*
 * Drives the sample bike camera. After boot it switches to auto view, the OnMainMenu, OnCustomize
 * and OnAbilities handlers change the camera mode, and in customize mode a drag that starts off
 * the GUI spins the camera.
 */
using UnityEngine;
using System.Collections;

public class SampleBikeCameraController : MonoBehaviour {

    public BootChecker bootChecker;
    public Camera guiCamera;
    SampleBikeCamera sampleBikeCamera;
    bool customize = false;
    bool isDragging = false;

    void Awake() {
        sampleBikeCamera = GetComponent<SampleBikeCamera>();
    }

    /// <summary>
    /// Polls bootChecker once per frame; this controller sets no camera mode until boot is ready.
    /// </summary>
    IEnumerator Start() {
        while(!bootChecker.IsReady()) {
            yield return null;
        }
        OnMainMenu();
    }

    // Update is called once per frame
    void Update() {

        if(customize) {
            if(Input.GetMouseButtonDown(0)) {
                // A press that hits a collider on the NGUI layer, as seen from guiCamera, is left
                // to the GUI and starts no drag.
                if(HitsWithGUI(Input.mousePosition)) {
                } else {
                    isDragging = true;
                }
            } else if(Input.GetMouseButtonUp(0)) {
                isDragging = false;
            }

            if(isDragging) {
                Vector3 deltaRad = Vector3.zero;
                if(Application.isEditor) {
                    // Vertical movement turns about x with its sign flipped and horizontal
                    // movement turns about y at twice the factor; the touch branch keeps the same
                    // 1 to 2 ratio.
                    deltaRad.x = Input.GetAxis("Mouse Y") * -10000;
                    deltaRad.y = Input.GetAxis("Mouse X") * 20000;
                } else if(1 <= Input.touchCount) {
                    deltaRad.x = Input.GetTouch(0).deltaPosition.y * -200;
                    deltaRad.y = Input.GetTouch(0).deltaPosition.x * 400;
                }
                sampleBikeCamera.SendMessage("AddAngularVelocity", deltaRad * Time.deltaTime);
            }
        }

    }

    void OnMainMenu() {
        customize = false;
        sampleBikeCamera.ChangeIntoAutoviewMode();
    }

    void OnCustomize() {
        customize = true;
        sampleBikeCamera.ChangeIntoFreeMode();
    }

    void OnAbilities() {
        customize = false;
        sampleBikeCamera.ChangeIntoFlyingMode();
    }

    bool HitsWithGUI(Vector3 mousePosition) {
        RaycastHit hit;
        Ray ray = guiCamera.ScreenPointToRay(mousePosition);
        return Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("NGUI"));
    }

}
