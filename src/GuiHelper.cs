using UnityEngine;

/// <summary>
/// Device classes read from the screen's size, and the layout of GUI quads and texts authored on a
/// 480x320 landscape (320x480 portrait) design screen. In the GUI's space y runs downward from the
/// top of the screen's lowest 320 pixels (480 in portrait), so a layout needs no change at 480x320.
/// </summary>
public static class GuiHelper
{
	static float Aspect {
		get { return (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height); }
	}

	/// <summary>
	/// A 4:3 screen.
	/// </summary>
	public static bool IsIPad {
		get { return Aspect < 1.4f; }
	}

	/// <summary>
	/// A 4:3 screen at double density.
	/// </summary>
	public static bool IsIPad3 {
		get { return IsIPad && Mathf.Min(Screen.width, Screen.height) >= 1536; }
	}

	/// <summary>
	/// A 3:2 screen at double density.
	/// </summary>
	public static bool IsIPhone4 {
		get { return !IsIPad && !IsIPhone5 && Is2X; }
	}

	/// <summary>
	/// A screen wider than 3:2, laid out on a 568-unit-wide design.
	/// </summary>
	public static bool IsIPhone5 {
		get { return Aspect > 1.6f; }
	}

	/// <summary>
	/// A screen at double density: textures and UVs of twice the pixels.
	/// </summary>
	public static bool Is2X {
		get { return Mathf.Min(Screen.width, Screen.height) >= 640; }
	}

	public static float GetUVScale() {
		return Is2X ? 2f : 1f;
	}

	public static Vector2 IPhonePortraitCenter {
		get { return new Vector2(160f, 240f); }
	}

	/// <summary>
	/// Turns the quad by the degrees about the pivot: its location moves round the pivot and its
	/// rotation grows.
	/// </summary>
	public static void RotateQuad(GUIQuadObj quad, float degrees, Vector2 pivot) {
		float rad = degrees * Mathf.Deg2Rad;
		Vector2 d = quad.Location - pivot;
		quad.Location = pivot + new Vector2(d.x * Mathf.Cos(rad) - d.y * Mathf.Sin(rad), d.x * Mathf.Sin(rad) + d.y * Mathf.Cos(rad));
		quad.Rotation += degrees;
	}

	/// <summary>
	/// Maps the quad from the design screen onto this one: it is scaled to fit and moved to the
	/// side that the alignment names, which keeps the screen's extra space on the other side.
	/// </summary>
	public static void AdjustQuad(GUIQuadObj quad, GUIAlignment alignment, GUIOrientation orientation, float scale) {
		float k;
		quad.Location = Map(quad.Location, alignment, orientation, out k);
		quad.Scale = quad.Scale * k * scale;
	}

	/// <summary>
	/// Moves a text placed for the 3:2 area that fills the screen's height onto this screen, as
	/// AdjustQuad maps quads; on screens of 3:2 or wider it stays.
	/// </summary>
	public static void AdjustText(GUITextObj text, GUIAlignment alignment, GUIOrientation orientation) {
		float height = Screen.height;
		float heightFit = height / 320f;
		Vector2 design = new Vector2((text.Location.x - (Screen.width - height * 1.5f) / 2f) / heightFit, (text.Location.y + height - 320f) / heightFit);
		float k;
		text.Location = Map(design, alignment, orientation, out k);
	}

	static Vector2 Map(Vector2 design, GUIAlignment alignment, GUIOrientation orientation, out float k) {
		bool portrait = orientation == GUIOrientation.Portrait;
		float designWidth = portrait ? 320f : 480f;
		float designHeight = portrait ? 480f : 320f;
		// The screen's sides in the design's orientation, whichever way the screen is turned now.
		float longer = Mathf.Max(Screen.width, Screen.height);
		float shorter = Mathf.Min(Screen.width, Screen.height);
		float width = portrait ? shorter : longer;
		float height = portrait ? longer : shorter;
		k = Mathf.Min(width / designWidth, height / designHeight);
		float extraX = width - designWidth * k;
		float extraY = height - designHeight * k;
		float offsetX = extraX / 2f;
		float offsetY = extraY / 2f;
		switch (alignment) {
		case GUIAlignment.Left:
		case GUIAlignment.LeftTop:
		case GUIAlignment.LeftBottom:
			offsetX = 0f;
			break;
		case GUIAlignment.Right:
		case GUIAlignment.RightTop:
		case GUIAlignment.RightBottom:
			offsetX = extraX;
			break;
		}
		switch (alignment) {
		case GUIAlignment.Top:
		case GUIAlignment.LeftTop:
		case GUIAlignment.RightTop:
			offsetY = 0f;
			break;
		case GUIAlignment.Bottom:
		case GUIAlignment.LeftBottom:
		case GUIAlignment.RightBottom:
			offsetY = extraY;
			break;
		}
		return new Vector2(design.x * k + offsetX, design.y * k + offsetY - (height - designHeight));
	}
}
