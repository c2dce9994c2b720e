using UnityEngine;

public enum PlayerColorIndex
{
    /// <summary>
    /// Values run 0–3 with no gaps, so they can index a four-slot array.
    /// </summary>
    One   = 0,
    Two   = 1,
    Three = 2,
    Four  = 3,
}
