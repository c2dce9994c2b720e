using UnityEngine;

/// <summary>
/// One screen text of a GUITextMgr's group. It is handed out by GetGUIText and given back by Reset.
/// It draws through its TextMesh and MeshRenderer, placed in the GUI's space as quads are, and is
/// shown only while Enabled.
/// </summary>
[RequireComponent(typeof(TextMesh), typeof(MeshRenderer))]
public class GUITextObj : GUIObject
{
	Vector2 location;
	float depth;
	Material textMaterial;

	internal bool inUse;

	TextMesh TextMesh {
		get { return GetComponent<TextMesh>(); }
	}

	MeshRenderer Renderer {
		get { return GetComponent<MeshRenderer>(); }
	}

	void Awake() {
		Renderer.enabled = false;
	}

	public string Text {
		get { return TextMesh.text; }
		set { TextMesh.text = value; }
	}

	public bool Enabled {
		get { return Renderer.enabled; }
		set { Renderer.enabled = value; }
	}

	public float GUIDepth {
		get { return depth; }
		set { depth = value; PlaceInLayout(location, depth, 0f); }
	}

	public override Vector2 Location {
		get { return location; }
		set { location = value; PlaceInLayout(location, depth, 0f); }
	}

	/// <summary>
	/// The text's own material; set to null, the text is drawn with its font's material.
	/// </summary>
	public Material TextMaterial {
		get { return textMaterial ?? (TextMesh.font != null ? TextMesh.font.material : null); }
		set { textMaterial = value; Renderer.material = TextMaterial; }
	}

	/// <summary>
	/// The font and layout of the TextMesh; the text gets its own copy of the font's material.
	/// </summary>
	public void SetFormat(Font font, TextAlignment alignment, TextAnchor anchor, float lineSpacing, float tabSize) {
		TextMesh mesh = TextMesh;
		mesh.font = font;
		mesh.alignment = alignment;
		mesh.anchor = anchor;
		mesh.lineSpacing = lineSpacing;
		mesh.tabSize = tabSize;
		TextMaterial = font != null && font.material != null ? new Material(font.material) : null;
	}

	/// <summary>
	/// Clears the text, stops its animation and gives it back to its group.
	/// </summary>
	public void Reset() {
		StopAnimation();
		ClearAnimation();
		Text = string.Empty;
		Enabled = false;
		inUse = false;
	}
}
