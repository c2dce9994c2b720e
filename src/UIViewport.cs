/*
 * Each frame after updates, projects two corner transforms through sourceCamera into normalized
 * screen space and sets this camera's viewport and orthographic size from them.
 */
using UnityEngine;

/// <summary>
/// Camera helper class that allows the camera to follow the specified Transform at all times.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
    public float fullSize = 1f;

	private Camera mCam;

	void Start ()
	{
        mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector2 min = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector2 max = sourceCamera.WorldToScreenPoint(bottomRight.position);
            // Screen y grows upward, so the rect starts at bottomRight's y. For example, on a
            // 1000-pixel-high screen with topLeft at y 800 and bottomRight at y 200, y is 0.2 and
            // height is 0.6.
            Rect rect = new Rect(min.x / Screen.width, max.y / Screen.height,
				(max.x - min.x) / Screen.width, (min.y - max.y) / Screen.height);

			// With fullSize 1 and that height of 0.6, the orthographic size becomes 0.6.
			float ratio = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != ratio) mCam.orthographicSize = ratio;
		}
	}
}
