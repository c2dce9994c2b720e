/// <summary>
/// The four values that go with one bike action, locally and in an ActionPacket. X is the jump bias
/// or the duration in seconds; a turn sent over the network carries the position in X, Y, Z and the
/// direction in W.
/// </summary>
public class ActionParameters
{
    public float X;
    public float Y;
    public float Z;
    public float W;

    public ActionParameters()
    {
    }

    public ActionParameters(float x, float y, float z, float w)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
        this.W = w;
    }
}
