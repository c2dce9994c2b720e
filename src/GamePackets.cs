/*
 * Defines the messages peers exchange, each a GamePacket subclass that takes the sender's index
 * from GamePacket.CurrentPeerIndex when it is built. Every packet first writes the same 8-byte
 * header: a 4-byte peer index, then a 4-byte ReservedTime float. Its own payload follows. Read
 * must consume fields in exactly the order Write emits them, or every later field is misread. The
 * entry and game-start packets carry PlayerConfig records serialized by PlayerConfig.Read and
 * Write. The disconnect, ready, loading, exit and win packets carry only the header, and the die
 * and action packets add fixed-size fields.
 */
using System.Collections.Generic;
using System.IO;

public class EntryToHostPacket : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    public PlayerConfig PlayerConfig;

    /// <summary>
    /// Stamps the sender when the packet is built, so CurrentPeerIndex must already hold this
    /// peer's index; Read overwrites it with the value received.
    /// </summary>
    public EntryToHostPacket()
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        // ReservedTime starts at 0 and is carried in the header of every packet.
        this.reservedTime = 0f;
    }

    public override int PeerIndex
    {
        get { return this.peerIndex; }
        set { this.peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return this.reservedTime; }
        set { this.reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        this.peerIndex = reader.ReadInt32();
        this.reservedTime = reader.ReadSingle();
        // A new PlayerConfig is created on every read, so the field never keeps a config from an
        // earlier read.
        this.PlayerConfig = new PlayerConfig();
        this.PlayerConfig.Read(reader);
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.peerIndex);
        writer.Write(this.reservedTime);
        // PlayerConfig must be assigned before writing, because the constructor does not create
        // one.
        this.PlayerConfig.Write(writer);
    }
}

public class NotifyGameStartPacket : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    public GameMode GameMode;
    public GameStage Stage;
    public PlayerConfig[] PlayerConfigs;

    public NotifyGameStartPacket()
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        this.reservedTime = 0f;
    }

    public override int PeerIndex
    {
        get { return this.peerIndex; }
        set { this.peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return this.reservedTime; }
        set { this.reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        this.peerIndex = reader.ReadInt32();
        this.reservedTime = reader.ReadSingle();
        this.GameMode = (GameMode)reader.ReadInt32();
        this.Stage = (GameStage)reader.ReadInt32();

        // The config count is a 4-byte prefix. A negative count is rejected with
        // InvalidDataException before anything is read, and zero yields an empty array.
        int count = reader.ReadInt32();
        if (count < 0)
        {
            throw new InvalidDataException("Invalid player config count: " + count);
        }

        List<PlayerConfig> configs = new List<PlayerConfig>();
        for (int i = 0; i < count; i++)
        {
            PlayerConfig config = new PlayerConfig();
            config.Read(reader);
            configs.Add(config);
        }
        this.PlayerConfigs = configs.ToArray();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.peerIndex);
        writer.Write(this.reservedTime);
        writer.Write((int)this.GameMode);
        writer.Write((int)this.Stage);

        // Writes the length prefix that Read checks, so PlayerConfigs must be non-null here.
        writer.Write(this.PlayerConfigs.Length);
        for (int i = 0; i < this.PlayerConfigs.Length; i++)
        {
            this.PlayerConfigs[i].Write(writer);
        }
    }
}

public class NotifyDisconnect : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    public NotifyDisconnect()
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        this.reservedTime = 0f;
    }

    public override int PeerIndex
    {
        get { return this.peerIndex; }
        set { this.peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return this.reservedTime; }
        set { this.reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        // This packet is header only, so its whole body is 8 bytes.
        this.peerIndex = reader.ReadInt32();
        this.reservedTime = reader.ReadSingle();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.peerIndex);
        writer.Write(this.reservedTime);
    }
}

public class NotifyReady : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    public NotifyReady()
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        this.reservedTime = 0f;
    }

    public override int PeerIndex
    {
        get { return this.peerIndex; }
        set { this.peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return this.reservedTime; }
        set { this.reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        // This packet is header only, so its whole body is 8 bytes.
        this.peerIndex = reader.ReadInt32();
        this.reservedTime = reader.ReadSingle();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.peerIndex);
        writer.Write(this.reservedTime);
    }
}

public class NotifyLoadingCompleted : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    public NotifyLoadingCompleted()
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        this.reservedTime = 0f;
    }

    public override int PeerIndex
    {
        get { return this.peerIndex; }
        set { this.peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return this.reservedTime; }
        set { this.reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        // This packet is header only, so its whole body is 8 bytes.
        this.peerIndex = reader.ReadInt32();
        this.reservedTime = reader.ReadSingle();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.peerIndex);
        writer.Write(this.reservedTime);
    }
}

public class ReadyExit : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    public ReadyExit()
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        this.reservedTime = 0f;
    }

    public override int PeerIndex
    {
        get { return this.peerIndex; }
        set { this.peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return this.reservedTime; }
        set { this.reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        // This packet is header only, so its whole body is 8 bytes.
        this.peerIndex = reader.ReadInt32();
        this.reservedTime = reader.ReadSingle();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.peerIndex);
        writer.Write(this.reservedTime);
    }
}

public class PlayerWinPacket : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    public PlayerWinPacket()
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        this.reservedTime = 0f;
    }

    public override int PeerIndex
    {
        get { return this.peerIndex; }
        set { this.peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return this.reservedTime; }
        set { this.reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        // This packet is header only, so its whole body is 8 bytes.
        this.peerIndex = reader.ReadInt32();
        this.reservedTime = reader.ReadSingle();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.peerIndex);
        writer.Write(this.reservedTime);
    }
}

public class PlayerDiePacket : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    // キラーを特定するのに使います(とりあえず
    public int IndexOfKiller = -1;

    public PlayerDiePacket()
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        this.reservedTime = 0f;
    }

    public override int PeerIndex
    {
        get { return this.peerIndex; }
        set { this.peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return this.reservedTime; }
        set { this.reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        this.peerIndex = reader.ReadInt32();
        this.reservedTime = reader.ReadSingle();

        // The killer index follows the header, making the packet 12 bytes. The value -1 is written
        // whenever the sender never set the field.
        this.IndexOfKiller = reader.ReadInt32();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.peerIndex);
        writer.Write(this.reservedTime);
        writer.Write(this.IndexOfKiller);
    }
}

public class ActionPacket : GamePacket
{
    private int peerIndex;
    private float reservedTime;

    /// <summary>
    /// A counter shared by every ActionPacket built with an action type. Each such packet takes the
    /// current value and advances it: with the counter at 5, the packet gets 5 and the counter
    /// becomes 6.
    /// </summary>
    public static int NextActionIndex;

    public int ActionIndex;
    public ActionType ActionType;
    public float X;
    public float Y;
    public float Z;
    public float W;

    /// <summary>
    /// Leaves ActionIndex at 0 and the type at Jump without advancing NextActionIndex, so building
    /// a packet only to Read into it does not use up an index.
    /// </summary>
    public ActionPacket()
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        this.reservedTime = 0f;
        this.ActionIndex = 0;
        this.ActionType = ActionType.Jump;
    }

    public ActionPacket(ActionType actionType)
    {
        this.peerIndex = GamePacket.CurrentPeerIndex;
        this.reservedTime = 0f;
        this.ActionIndex = NextActionIndex++;
        this.ActionType = actionType;
    }

    /// <summary>
    /// Chains to the action-type constructor, so this form also takes an index before copying the
    /// four parameter values.
    /// </summary>
    public ActionPacket(ActionType actionType, ActionParameters parameters)
        : this(actionType)
    {
        this.X = parameters.X;
        this.Y = parameters.Y;
        this.Z = parameters.Z;
        this.W = parameters.W;
    }

    public override int PeerIndex
    {
        get { return this.peerIndex; }
        set { this.peerIndex = value; }
    }

    public override float ReservedTime
    {
        get { return this.reservedTime; }
        set { this.reservedTime = value; }
    }

    public override void Read(BinaryReader reader)
    {
        // The layout is the header, the action index, the type as an int, then the X, Y, Z and W
        // floats, 32 bytes in all.
        this.peerIndex = reader.ReadInt32();
        this.reservedTime = reader.ReadSingle();
        this.ActionIndex = reader.ReadInt32();
        this.ActionType = (ActionType)reader.ReadInt32();
        this.X = reader.ReadSingle();
        this.Y = reader.ReadSingle();
        this.Z = reader.ReadSingle();
        this.W = reader.ReadSingle();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.peerIndex);
        writer.Write(this.reservedTime);
        writer.Write(this.ActionIndex);
        writer.Write((int)this.ActionType);
        writer.Write(this.X);
        writer.Write(this.Y);
        writer.Write(this.Z);
        writer.Write(this.W);
    }
}
