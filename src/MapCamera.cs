/*
 * Fits the camera into a 99-unit square at the top-right of the centered 3:2 reference frame,
 * scaled to the screen height.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour
{
    void Awake()
    {
        float k = Screen.height / 320.0f;
        float leftX = (Screen.width - Screen.height * 1.5f) / 2.0f;

        GetComponent<Camera>().pixelRect =
            new Rect(Screen.width - (99.0f * k + 7.0f * k + leftX),
                     Screen.height - (99.0f * k + 6.0f * k),
                     99.0f * k, 99.0f * k);        
    }
}
