using UnityEngine;

/// <summary>
/// One screen text of a GUITextMgr's group. It is handed out by GetGUIText and given back by Reset.
/// </summary>
public class GUITextObj : GUIObject
{
	Vector2 location;
	Material textMaterial;

	internal bool inUse;

	public string Text { get; set; }

	public bool Enabled { get; set; }

	public float GUIDepth { get; set; }

	Font font;
	TextAlignment alignment;
	TextAnchor anchor;
	float lineSpacing;
	float tabSize;

	public override Vector2 Location {
		get { return location; }
		set { location = value; }
	}

	/// <summary>
	/// The text's own material; set to null, the text is drawn with its font's material.
	/// </summary>
	public Material TextMaterial {
		get { return textMaterial ?? (font != null ? font.material : null); }
		set { textMaterial = value; }
	}

	/// <summary>
	/// The font and layout; the text gets its own copy of the font's material.
	/// </summary>
	public void SetFormat(Font font, TextAlignment alignment, TextAnchor anchor, float lineSpacing, float tabSize) {
		this.font = font;
		this.alignment = alignment;
		this.anchor = anchor;
		this.lineSpacing = lineSpacing;
		this.tabSize = tabSize;
		textMaterial = font != null && font.material != null ? new Material(font.material) : null;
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
