/*
 * Converts game packets to and from byte arrays. Each message is a single type-tag byte followed
 * by the packet's own Write output. Serialize picks the tag by testing the packet's runtime type;
 * Deserialize reads the tag, creates an empty packet of the matching class, and lets it Read the
 * rest. Both mappings must list the same classes with the same tags, or a packet written on one
 * side cannot be rebuilt on the other.
 */
using System.IO;

public static class GamePacketSerializer
{
    public static byte[] Serialize(GamePacket packet)
    {
        using (MemoryStream memStream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(memStream))
            {
                // Each branch below either assigns a tag or returns null, so this default value is
                // never written.
                GamePacketType packetType = default(GamePacketType);
                // Tests use is, so a packet matches the first listed class it derives from; a
                // subclass listed after its base would be tagged as the base.
                if (packet is EntryToHostPacket)
                {
                    packetType = GamePacketType.EntryToHostPacket;
                }
                else if (packet is NotifyGameStartPacket)
                {
                    packetType = GamePacketType.NotifyGameStartPacket;
                }
                else if (packet is NotifyDisconnect)
                {
                    packetType = GamePacketType.NotifyDisconnect;
                }
                else if (packet is NotifyReady)
                {
                    packetType = GamePacketType.NotifyReady;
                }
                else if (packet is NotifyLoadingCompleted)
                {
                    packetType = GamePacketType.NotifyLoadingCompleted;
                }
                else if (packet is PlayerWinPacket)
                {
                    packetType = GamePacketType.PlayerWinPacket;
                }
                else if (packet is PlayerDiePacket)
                {
                    packetType = GamePacketType.PlayerDiePacket;
                }
                else if (packet is ActionPacket)
                {
                    packetType = GamePacketType.ActionPacket;
                }
                else if (packet is FollowPacket)
                {
                    packetType = GamePacketType.FollowPacket;
                }
                else if (packet is ReadyExit)
                {
                    packetType = GamePacketType.ReadyExit;
                }
                else if (packet is LogInPacket)
                {
                    packetType = GamePacketType.LogInPacket;
                }
                else if (packet is SwitchAccountPacket)
                {
                    packetType = GamePacketType.SwitchAccountPacket;
                }
                else
                {
                    // A packet of any unlisted class produces null instead of bytes, and no
                    // exception is thrown.
                    return null;
                }

                // The tag occupies one byte, so only enum values from 0 to 255 round-trip.
                writer.Write((byte)packetType);
                packet.Write(writer);
                // Only the bytes written are sent.
                return memStream.ToArray();
            }
        }
    }

    public static GamePacket Deserialize(byte[] buffer)
    {
        // An empty buffer makes ReadByte throw EndOfStreamException.
        using (MemoryStream memStream = new MemoryStream(buffer))
        {
            using (BinaryReader reader = new BinaryReader(memStream))
            {
                GamePacketType packetType = (GamePacketType)reader.ReadByte();
                GamePacket packet = null;
                if (packetType == GamePacketType.EntryToHostPacket)
                {
                    packet = new EntryToHostPacket();
                }
                else if (packetType == GamePacketType.NotifyGameStartPacket)
                {
                    packet = new NotifyGameStartPacket();
                }
                else if (packetType == GamePacketType.NotifyDisconnect)
                {
                    packet = new NotifyDisconnect();
                }
                else if (packetType == GamePacketType.NotifyReady)
                {
                    packet = new NotifyReady();
                }
                else if (packetType == GamePacketType.NotifyLoadingCompleted)
                {
                    packet = new NotifyLoadingCompleted();
                }
                else if (packetType == GamePacketType.PlayerWinPacket)
                {
                    packet = new PlayerWinPacket();
                }
                else if (packetType == GamePacketType.PlayerDiePacket)
                {
                    packet = new PlayerDiePacket();
                }
                else if (packetType == GamePacketType.ActionPacket)
                {
                    packet = new ActionPacket();
                }
                else if (packetType == GamePacketType.FollowPacket)
                {
                    packet = new FollowPacket();
                }
                else if (packetType == GamePacketType.ReadyExit)
                {
                    packet = new ReadyExit();
                }
                else if (packetType == GamePacketType.LogInPacket)
                {
                    packet = new LogInPacket();
                }
                else if (packetType == GamePacketType.SwitchAccountPacket)
                {
                    packet = new SwitchAccountPacket();
                }

                // An unknown tag leaves packet null, so null is returned without reading further.
                if (null != packet)
                {
                    // Read consumes the bytes in the order the packet's Write produced them; any
                    // trailing bytes are ignored.
                    packet.Read(reader);
                    return packet;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
