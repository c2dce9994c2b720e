/*
 * Orders Unity objects by name, ignoring case, for IComparer-based sorts; any argument that is not
 * a UnityEngine.Object makes the cast throw.
 */
using System;
using System.Collections;

public class ObjectNameComparer : IComparer
{
    CaseInsensitiveComparer comparer = new CaseInsensitiveComparer();
    public ObjectNameComparer()
    {
    }

    public int Compare(object x, object y)
    {
        UnityEngine.Object o1 = (UnityEngine.Object)x;
        UnityEngine.Object o2 = (UnityEngine.Object)y;
        return this.comparer.Compare(o1.name, o2.name);
    }
}
