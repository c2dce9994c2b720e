/*
 * Holds one player's bike setup, colour and per-match state, and writes the networked part to a
 * binary stream. Fields marked XmlIgnore stay out of XML serialization. Of those, only PlayerName
 * and PlayerIndex also travel through Read and Write; the counts, action index, disconnect flag
 * and Player link stay local.
 */
using System;
using System.Xml.Serialization;
using System.IO;

[Serializable]
public class PlayerConfig
{
    public BikeConfig BikeConfig = new BikeConfig();
    public PlayerColorIndex PlayerColorIndex;

    [XmlIgnore]
    public string PlayerName = string.Empty;

    [XmlIgnore]
    public int PlayerIndex = 0;

    [XmlIgnore]
    public int WinCount = 0;

    [XmlIgnore]
    public int DefeatCount = 0;

    [XmlIgnore]
    public int LatestActionIndex = 0;

    [XmlIgnore]
    public bool IsDisconnected = false;

    [XmlIgnore]
    public Player Player;

    public void ResetGame()
    {
        this.WinCount = 0;
        this.DefeatCount = 0;
    }

    public void Setup(int i)
    {
        // Only the local player's own config takes the handle name; other configs keep their
        // current name.
        if (AppConfig.SharedInstance.PlayerConfig == this)
        {
            this.PlayerName = PNetHelper.HandleName;
        }
        this.WinCount = 0;
        this.DefeatCount = 0;
        this.LatestActionIndex = 0;
        this.PlayerIndex = i;
        this.IsDisconnected = false;
    }

    public int PointForRank
    {
        get
        {
            if (Game.SharedInstance.GameMode == GameMode.DeathMatch)
            {
                // In DeathMatch, rank points drop from 3 by one per defeat, so 1 defeat gives 2.
                // In other modes they are the win count.
                return 3 - DefeatCount;
            }
            else
            {
                return WinCount;
            }
        }
    }


    /// <summary>
    /// メインプレイヤーかどうかを取得する
    /// </summary>
    public bool IsMainPlayer
    {
        get
        {
            // Returns false when Game.SharedInstance is null.
            return
                Game.SharedInstance != null &&
                Game.SharedInstance.MainPlayer == this.Player;
        }
    }

    public void Read(BinaryReader reader)
    {
        this.BikeConfig.Read(reader);
        this.PlayerColorIndex = (PlayerColorIndex)reader.ReadInt32();
        // ReadString reads the length-prefixed string that BinaryWriter.Write(string) produces,
        // and the field order must match Write.
        this.PlayerName = reader.ReadString();
        this.PlayerIndex = reader.ReadInt32();
    }

    public void Write(BinaryWriter writer)
    {
        this.BikeConfig.Write(writer);
        writer.Write((int)this.PlayerColorIndex);
        writer.Write(this.PlayerName);
        writer.Write(this.PlayerIndex);
    }
}
