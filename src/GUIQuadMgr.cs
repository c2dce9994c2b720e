using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The batch of GUI quads under this object. Before the first Update it sends PreInitQuadMgr, lays
/// the quads out from their initial state, and sends PostInitQuadMgr, to its whole hierarchy, parent
/// before child, inactive objects included. Each frame, before the game's scripts, it turns touches
/// and the mouse into OnGUIDown, OnGUIMoved and OnGUIUp(Touch) on the touched quad's object; after
/// them it rebuilds the batch's one mesh from its visible quads, drawn with material.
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
		if (!GetComponent<MeshFilter>()) {
			gameObject.AddComponent<MeshFilter>();
		}
		if (!GetComponent<MeshRenderer>()) {
			gameObject.AddComponent<MeshRenderer>();
		}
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
	/// Four vertices for each visible quad, in this object's space as GUIQuadObj.Place puts the quad:
	/// its pixel size times its scale, turned by its rotation about its center, at its depth. The UVs
	/// take its image from the material's texture (UV is the image's top-left in pixels, y down), the
	/// colors its tint.
	/// </summary>
	void LateUpdate()
	{
		var vertices = new List<Vector3>();
		var uvs = new List<Vector2>();
		var colors = new List<Color>();
		var triangles = new List<int>();
		Texture texture = material ? material.mainTexture : null;
		Vector2 textureSize = texture ? new Vector2(texture.width, texture.height) : Vector2.one;
		foreach (GUIQuadObj quad in GetComponentsInChildren<GUIQuadObj>()) {
			if (!quad.Visible) {
				continue;
			}
			Vector3 center = GUIObject.LayoutPoint(quad.mLocation, quad.Depth);
			Quaternion turn = GUIObject.LayoutTurn(quad.Rotation);
			float halfWidth = quad.mWidth * quad.mScale.x / 2f, halfHeight = quad.mHeight * quad.mScale.y / 2f;
			float left = quad.mUV.x / textureSize.x, right = (quad.mUV.x + quad.mWidth) / textureSize.x;
			float top = 1f - quad.mUV.y / textureSize.y, bottom = 1f - (quad.mUV.y + quad.mHeight) / textureSize.y;
			int first = vertices.Count;
			vertices.Add(center + turn * new Vector3(-halfWidth, halfHeight, 0f));
			vertices.Add(center + turn * new Vector3(halfWidth, halfHeight, 0f));
			vertices.Add(center + turn * new Vector3(halfWidth, -halfHeight, 0f));
			vertices.Add(center + turn * new Vector3(-halfWidth, -halfHeight, 0f));
			uvs.AddRange(new[] { new Vector2(left, top), new Vector2(right, top), new Vector2(right, bottom), new Vector2(left, bottom) });
			colors.AddRange(new[] { quad.Tint, quad.Tint, quad.Tint, quad.Tint });
			triangles.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
		}
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.colors = colors.ToArray();
		mesh.triangles = triangles.ToArray();
		GetComponent<MeshRenderer>().material = material;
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
	/// The nearest visible and enabled quad whose collider a ray through a GUI camera of this layer
	/// hits.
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
				if (quad.Visible && quad.Enabled && collider && collider.Raycast(ray, out hit, Mathf.Infinity) && hit.distance < nearestDistance) {
					nearest = quad;
					nearestDistance = hit.distance;
				}
			}
		}
		return nearest;
	}
}
