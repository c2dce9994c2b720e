/*
 * Login message that carries only the sender's peer index and a reserved time, written and read as
 * an Int32 followed by a Single.
 */
using System.IO;

public class LogInPacket : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    public LogInPacket()
    {
        // Defaults to the local peer index at construction; Read overwrites it with the sender's.
        peerIndex = GamePacket.CurrentPeerIndex;
        reservedTime = 0;
    }

    public override int PeerIndex
    {
        get { return peerIndex; }
        set { peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return reservedTime; }
        set { reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        peerIndex = reader.ReadInt32();
        reservedTime = reader.ReadSingle();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(peerIndex);
        writer.Write(reservedTime);
    }
}
