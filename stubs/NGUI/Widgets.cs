// Stand-in for NGUI's widgets, panels, grids, checkboxes and cameras: they hold their values; UIGrid places its
// children, and UICheckbox keeps one box of a radio group checked and calls onStateChange.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
}

public class UIDraggableCamera : MonoBehaviour
{
}

public class UIDragCamera : MonoBehaviour
{
    public UIDraggableCamera draggableCamera;
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;

    /// <summary>Lays the children out cell by cell, row after row (or column after column).</summary>
    public void Reposition()
    {
        var children = transform.Cast<Transform>().Where(c => c && (!hideInactive || c.gameObject.activeSelf));
        if (sorted) children = children.OrderBy(c => c.name);
        int x = 0, y = 0;
        foreach (Transform t in children.ToArray())
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public bool startsChecked;
    public Transform radioButtonRoot;
    public OnStateChange onStateChange;

    bool isCheckedValue;
    bool started;

    public bool isChecked
    {
        get { return isCheckedValue; }
        set { if (radioButtonRoot == null || value || !isCheckedValue) Set(value); }
    }

    void Start()
    {
        if (!started)
        {
            started = true;
            isCheckedValue = startsChecked;
        }
    }

    /// <summary>A click toggles the box; in a radio group only checking it counts.</summary>
    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }

    void Set(bool state)
    {
        started = true;
        if (isCheckedValue == state) return;
        if (radioButtonRoot != null && state)
            foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                if (other != this && other.radioButtonRoot == radioButtonRoot) other.Set(false);
        isCheckedValue = state;
        if (onStateChange != null) onStateChange(state);
    }
}
