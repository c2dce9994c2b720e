/// <summary>
/// A value type pairing two floats, Left and Right, with no behaviour.
/// </summary>
struct GroupLeftRight
{
    public float Left;
    public float Right;
}
