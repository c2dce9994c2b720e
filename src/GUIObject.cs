using System.Collections.Generic;
using UnityEngine;
using Ani;

/// <summary>
/// What the GUI's quads and texts share: a location in the GUI's space (x from the left edge, y
/// downward from the top of the 320-pixel layout) and step animations. AnimateTo appends one step;
/// StartAnimation takes every queued step and plays them in order, then sends its callback.
/// </summary>
public abstract class GUIObject : MonoBehaviour
{
	class Step {
		public float duration;
		public float delay;
		public AnimationEasingType easing = AnimationEasingType.LinearEasing;
		public EasingType direction = EasingType.In;
		public Dictionary<string, object> to = new Dictionary<string, object>();
		public Dictionary<string, object> from;
		public GameObject target;
		public string method;
		public object arg;
	}

	readonly List<Step> queued = new List<Step>();
	List<Step> running;
	float stepTime;
	GameObject endTarget;
	string endMethod;
	object endArg;

	public abstract Vector2 Location { get; set; }

	/// <summary>
	/// A point of the GUI's layout in its manager's space: one unit a pixel, y up, the depth toward
	/// the camera.
	/// </summary>
	internal static Vector3 LayoutPoint(Vector2 location, float depth) {
		return new Vector3(location.x, -location.y, -depth);
	}

	/// <summary>
	/// A turn of the given degrees on the GUI's layout, clockwise as the layout's y runs down.
	/// </summary>
	internal static Quaternion LayoutTurn(float degrees) {
		return Quaternion.Euler(0f, 0f, -degrees);
	}

	/// <summary>
	/// Puts this object at the location and depth, turned by the degrees, in the space of the GUI
	/// manager that it lies under (the world's, under none).
	/// </summary>
	protected void PlaceInLayout(Vector2 location, float depth, float degrees) {
		GUIQuadMgr mgr = GetComponentInParent<GUIQuadMgr>();
		Transform space = mgr ? mgr.transform : null;
		Vector3 local = LayoutPoint(location, depth);
		transform.position = space ? space.TransformPoint(local) : local;
		transform.rotation = (space ? space.rotation : Quaternion.identity) * LayoutTurn(degrees);
	}

	public float LocX {
		get { return Location.x; }
		set { Location = new Vector2(value, Location.y); }
	}

	public float LocY {
		get { return Location.y; }
		set { Location = new Vector2(Location.x, value); }
	}

	/// <summary>
	/// The current value of an animated key ("Location", "LocX", and what subclasses add).
	/// </summary>
	protected virtual object GetValue(string key) {
		switch (key) {
		case "Location": return Location;
		case "LocX": return LocX;
		default: return null;
		}
	}

	protected virtual void SetValue(string key, object value) {
		switch (key) {
		case "Location": Location = (Vector2)value; break;
		case "LocX": LocX = (float)value; break;
		}
	}

	/// <summary>
	/// A step that only waits.
	/// </summary>
	public void AnimateTo(float seconds) {
		AnimateTo(seconds, null, null, null);
	}

	/// <summary>
	/// Appends a step of the given length. keyValues pairs a key with its end value; "delay" waits
	/// before the step, "easing" and "direction" shape it. The callback, if any, is sent when the
	/// step ends.
	/// </summary>
	public void AnimateTo(float seconds, GameObject target, string method, object arg, params object[] keyValues) {
		var step = new Step { duration = seconds, target = target, method = method, arg = arg };
		for (int i = 0; i + 1 < keyValues.Length; i += 2) {
			string key = (string)keyValues[i];
			object value = keyValues[i + 1];
			switch (key) {
			case "delay": step.delay = System.Convert.ToSingle(value); break;
			case "easing": step.easing = (AnimationEasingType)value; break;
			case "direction": step.direction = (EasingType)value; break;
			default: step.to[key] = value is int || value is double ? System.Convert.ToSingle(value) : value; break;
			}
		}
		queued.Add(step);
	}

	public void StartAnimation() {
		StartAnimation(Animate.OneShot);
	}

	public void StartAnimation(Animate mode) {
		StartAnimation(mode, null, null, null);
	}

	/// <summary>
	/// Plays the queued steps once, taking them out of the queue, and sends method(arg) to target
	/// when the last one ends. A running animation is replaced.
	/// </summary>
	public void StartAnimation(Animate mode, GameObject target, string method, object arg) {
		running = new List<Step>(queued);
		queued.Clear();
		stepTime = 0f;
		endTarget = target;
		endMethod = method;
		endArg = arg;
	}

	public void StopAnimation() {
		running = null;
	}

	public void ClearAnimation() {
		queued.Clear();
	}

	protected virtual void Update() {
		float dt = Time.deltaTime;
		while (running != null) {
			if (running.Count == 0) {
				running = null;
				if (endTarget != null && endMethod != null) {
					endTarget.SendMessage(endMethod, endArg, SendMessageOptions.DontRequireReceiver);
				}
				break;
			}
			Step step = running[0];
			float active = stepTime + dt - step.delay;
			if (active < 0f) {
				stepTime += dt;
				break;
			}
			if (step.from == null) {
				step.from = new Dictionary<string, object>();
				foreach (string key in step.to.Keys) {
					step.from[key] = GetValue(key);
				}
			}
			float t = step.duration > 0f ? Mathf.Clamp01(active / step.duration) : 1f;
			float eased = Easing.Ease(step.easing, step.direction, t);
			foreach (var pair in step.to) {
				SetValue(pair.Key, Lerp(step.from[pair.Key], pair.Value, eased));
			}
			if (t < 1f) {
				stepTime += dt;
				break;
			}
			// The time left over from this step goes on into the next one.
			dt = active - step.duration;
			stepTime = 0f;
			running.RemoveAt(0);
			if (step.target != null && step.method != null) {
				step.target.SendMessage(step.method, step.arg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	static object Lerp(object from, object to, float t) {
		if (to is Color) {
			return Color.Lerp((Color)from, (Color)to, t);
		}
		if (to is Vector2) {
			return Vector2.Lerp((Vector2)from, (Vector2)to, t);
		}
		return Mathf.Lerp((float)from, (float)to, t);
	}
}
