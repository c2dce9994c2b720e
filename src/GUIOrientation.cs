/// <summary>
/// GUI の向き
/// </summary>
public enum GUIOrientation
{
    /// <summary>
    /// Landscape is 0, the default orientation.
    /// </summary>
    Landscape = 0,
    Portrait,
}
