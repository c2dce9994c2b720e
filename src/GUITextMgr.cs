using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of screen texts per group. GetGUIText hands out a free text of the group, made on
/// demand up to textsPerGroup; when the group is used up it answers null. The texts lie beside the
/// manager, not under it, so a text handed out keeps showing while the manager's object is off.
/// </summary>
public class GUITextMgr : MonoBehaviour
{
	public int textsPerGroup = 10;

	readonly Dictionary<int, List<GUITextObj>> groups = new Dictionary<int, List<GUITextObj>>();

	public GUITextObj GetGUIText(int group)
	{
		List<GUITextObj> texts;
		if (!groups.TryGetValue(group, out texts)) {
			texts = new List<GUITextObj>();
			groups[group] = texts;
		}
		GUITextObj text = texts.Find(t => t && !t.inUse);
		if (text == null) {
			if (texts.Count >= textsPerGroup) {
				return null;
			}
			var go = new GameObject("GUIText" + group);
			go.transform.parent = transform.parent;
			text = go.AddComponent<GUITextObj>();
			texts.Add(text);
		}
		text.inUse = true;
		text.Text = string.Empty;
		return text;
	}
}
