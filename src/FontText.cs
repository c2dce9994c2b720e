/*
 * Estimates a text block's size as the character cell size times its columns and rows.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
[RequireComponent(typeof(MeshRenderer))]
public class FontText : MonoBehaviour {
	public string Lang = "en";
	public Vector2 _Char3DSize;
	
	public void Awake() {
	}
	
	public Vector2 CalcScale(string text) {
		int xCount, yCount;
		CalcCharCount(text, out xCount, out yCount);
		var size = new Vector2(_Char3DSize.x * xCount, _Char3DSize.y * yCount);
		return size;
	}
	
	public static void CalcCharCount(string s, out int xCount, out int yCount) {
		// CRLF is normalised first so each line counts once. "ab\ncde" gives 3 columns and 2 rows,
		// and an empty string gives 0 and 1.
		s = s.Replace("\r\n", "\n");
		var lines = s.Split(new char[] { '\n' });
		yCount = lines.Length;
		xCount = 0;
		for (int i = 0; i < lines.Length; i++) {
			xCount = Mathf.Max(lines[i].Length, xCount);
		}
	}
}
