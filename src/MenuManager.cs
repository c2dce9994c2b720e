/*
 * Holds a scene-wide modal flag behind a static instance, plus a helper that finds a component on
 * an object's ancestors.
 */
using UnityEngine;

internal class MenuManager : MonoBehaviour
{
    public static class Util
    {
        public static Component FindComponentParents(System.Type t, Transform tr)
        {
            // The search starts from the parent, never tr itself, and recurses upward. It returns
            // null once it passes the root without a match.
            Transform parent = tr.parent;
            if (parent == null)
            {
                return null;
            }
            else
            {
                Component comp = parent.GetComponent(t);
                if (comp != null)
                {
                    return comp;
                }
                else
                {
                    return FindComponentParents(t, parent);
                }
            }
        }
    }

    private bool _IsModal;
    private static MenuManager _Instance;

    public static MenuManager SharedInstance
    {
        get
        {
            return _Instance;
        }
    }

    void Awake()
    {
        // The last MenuManager to wake becomes the shared instance.
        _Instance = this;
    }

    public bool IsModal
    {
        get
        {
            return _IsModal;
        }
        set
        {
            _IsModal = value;
        }
    }
}
