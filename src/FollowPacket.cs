/*
 * Network packet carrying a sender peer index, a reserved time and a batch of ActionPackets. Write
 * and Read use the same field order, so a packet round-trips through GamePacketSerializer.
 */
using System.IO;
using UnityEngine;

public class FollowPacket : GamePacket
{
    private int peerIndex;
    private float reservedTime;
    public ActionPacket[] ActionPackets;

    public FollowPacket()
    {
        // Defaults to the local peer index at construction; Read replaces it with the sender's.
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
        int count = reader.ReadInt32();
        if (count < 0)
        {
            throw new InvalidDataException("Negative action packet count.");
        }
        Stream stream = reader.BaseStream;
        // When the stream's length is known, a count larger than the bytes left is rejected before
        // the array is allocated.
        if (stream.CanSeek && count > stream.Length - stream.Position)
        {
            throw new EndOfStreamException("Action packet count exceeds remaining data.");
        }
        ActionPackets = new ActionPacket[count];

        for (int i = 0; i < ActionPackets.Length; i++)
        {
            ActionPackets[i] = new ActionPacket();
            ActionPackets[i].Read(reader);
        }
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(peerIndex);
        writer.Write(reservedTime);

        // A null array is written as count 0, so it reads back as an empty array rather than null.
        if (null == ActionPackets)
        {
            writer.Write(0);
        }
        else
        {
            writer.Write(ActionPackets.Length);
            for (int i = 0; i < ActionPackets.Length; i++)
            {
                ActionPackets[i].Write(writer);
            }
        }
    }
}
