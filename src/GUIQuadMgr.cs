using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The batch of GUI quads under this object. Before the first Update it sends PreInitQuadMgr, lays
/// the quads out from their initial state, and sends PostInitQuadMgr, to its whole hierarchy, parent
/// before child, inactive objects included. Each frame, before the game's scripts, it turns touches
/// and the mouse into OnGUIDown, OnGUIMoved and OnGUIUp(Touch) on the touched quad's object.
/// </summary>
[DefaultExecutionOrder(-100)]
public class GUIQuadMgr : MonoBehaviour
{
	public Material material;

	/// <summary>
	/// The quad that each finger went down on; its moves and its release go to the same quad.
	/// </summary>
	readonly Dictionary<int, GUIQuadObj> pressed = new Dictionary<int, GUIQuadObj>();

	void Start()
	{
		SendToHierarchy("PreInitQuadMgr");
		foreach (GUIQuadObj quad in GetComponentsInChildren<GUIQuadObj>(true)) {
			quad.Place();
		}
		SendToHierarchy("PostInitQuadMgr");
	}

	void SendToHierarchy(string message)
	{
		foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true)) {
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null) {
				method.Invoke(behaviour, null);
			}
		}
	}

	void Update()
	{
		foreach (Touch touch in CurrentTouches()) {
			GUIQuadObj quad;
			switch (touch.phase) {
			case TouchPhase.Began:
				quad = Pick(touch.position);
				if (quad) {
					pressed[touch.fingerId] = quad;
					quad.SendMessage("OnGUIDown", touch, SendMessageOptions.DontRequireReceiver);
				}
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				if (pressed.TryGetValue(touch.fingerId, out quad) && quad) {
					quad.SendMessage("OnGUIMoved", touch, SendMessageOptions.DontRequireReceiver);
				}
				break;
			default:
				if (pressed.TryGetValue(touch.fingerId, out quad)) {
					pressed.Remove(touch.fingerId);
					if (quad) {
						quad.SendMessage("OnGUIUp", touch, SendMessageOptions.DontRequireReceiver);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// The touches of this frame, or the mouse as one touch when there are none.
	/// </summary>
	static IEnumerable<Touch> CurrentTouches()
	{
		if (0 < Input.touchCount) {
			return Input.touches;
		}
		var mouse = new Touch { fingerId = -1, position = Input.mousePosition };
		if (Input.GetMouseButtonDown(0)) {
			mouse.phase = TouchPhase.Began;
		} else if (Input.GetMouseButtonUp(0)) {
			mouse.phase = TouchPhase.Ended;
		} else if (Input.GetMouseButton(0)) {
			mouse.phase = TouchPhase.Moved;
		} else {
			return new Touch[0];
		}
		return new[] { mouse };
	}

	/// <summary>
	/// The nearest enabled quad whose collider a ray through a GUI camera of this layer hits.
	/// </summary>
	GUIQuadObj Pick(Vector2 screenPosition)
	{
		GUIQuadObj nearest = null;
		float nearestDistance = float.PositiveInfinity;
		foreach (Camera camera in Camera.allCameras) {
			if (!camera.orthographic || (camera.cullingMask & (1 << gameObject.layer)) == 0) {
				continue;
			}
			Ray ray = camera.ScreenPointToRay(screenPosition);
			foreach (GUIQuadObj quad in GetComponentsInChildren<GUIQuadObj>()) {
				Collider collider = quad.GetComponent<Collider>();
				RaycastHit hit;
				if (quad.Enabled && collider && collider.Raycast(ray, out hit, Mathf.Infinity) && hit.distance < nearestDistance) {
					nearest = quad;
					nearestDistance = hit.distance;
				}
			}
		}
		return nearest;
	}
}
