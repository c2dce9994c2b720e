using UnityEngine;

/// <summary>
/// One textured quad of a GUIQuadMgr's batch. The m* fields are its initial state, set in the
/// scene or by PreInitQuadMgr code before the batch is built: the center location, the scale of its
/// pixel size, the top-left of its image in the texture, and that size in pixels. Enabled quads
/// take touches through their collider.
/// </summary>
public class GUIQuadObj : GUIObject
{
	public Vector2 mLocation;
	public Vector2 mScale = Vector2.one;
	public Vector2 mUV;
	public int mWidth;
	public int mHeight;
	public bool mVisible = true;

	Color tint = Color.white;
	bool touchable = true;
	float depth;
	float rotation;

	public override Vector2 Location {
		get { return mLocation; }
		set { mLocation = value; Place(); }
	}

	public Vector2 Scale {
		get { return mScale; }
		set { mScale = value; Place(); }
	}

	public Vector2 UV {
		get { return mUV; }
		set { mUV = value; }
	}

	public Color Tint {
		get { return tint; }
		set { tint = value; }
	}

	public bool Visible {
		get { return mVisible; }
		set { mVisible = value; }
	}

	/// <summary>
	/// Whether the quad takes touches.
	/// </summary>
	public bool Enabled {
		get { return touchable; }
		set { touchable = value; }
	}

	public float Depth {
		get { return depth; }
		set { depth = value; Place(); }
	}

	/// <summary>
	/// Degrees about the quad's center.
	/// </summary>
	public float Rotation {
		get { return rotation; }
		set { rotation = value; Place(); }
	}

	public int Width {
		get { return mWidth; }
	}

	protected override object GetValue(string key) {
		switch (key) {
		case "Tint": return Tint;
		case "Scale": return Scale;
		default: return base.GetValue(key);
		}
	}

	protected override void SetValue(string key, object value) {
		switch (key) {
		case "Tint": Tint = (Color)value; break;
		case "Scale": Scale = (Vector2)value; break;
		default: base.SetValue(key, value); break;
		}
	}

	/// <summary>
	/// Puts the quad's object where the quad is in its manager's space (one unit a pixel, y up), so
	/// that its collider lies under it for the GUI camera.
	/// </summary>
	internal void Place() {
		PlaceInLayout(mLocation, depth, rotation);
		transform.localScale = new Vector3(mScale.x, mScale.y, 1f);
	}
}
