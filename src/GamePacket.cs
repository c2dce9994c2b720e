/*
 * Base type for packets that carry a peer index and time and serialize themselves with binary
 * streams.
 */
using System.IO;

public abstract class GamePacket
{
    public static int CurrentPeerIndex;

    public abstract int PeerIndex { get; set; }
    public abstract float ReservedTime { get; set; }

    public abstract void Read(BinaryReader reader);
    public abstract void Write(BinaryWriter writer);
}
