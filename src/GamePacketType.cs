/// <summary>
/// 通信パケット種別
/// </summary>
public enum GamePacketType : byte
{
    /// <summary>
    /// Values are set explicitly and not in numeric order; the byte base type keeps each within 0
    /// to 255.
    /// </summary>
    EntryToHostPacket = 3,
    NotifyGameStartPacket = 2,
    NotifyDisconnect = 8,
    NotifyReady = 1,
    NotifyLoadingCompleted = 10,
    PlayerWinPacket = 5,
    PlayerDiePacket = 4,
    ActionPacket = 6,
    FollowPacket = 7,
    ReadyExit = 20,
    LogInPacket = 90,
    SwitchAccountPacket = 91,
}
