/// <summary>
/// 操作を受け付ける先
/// </summary>
public enum PlayerControlMode
{
    /// <summary>
    /// PlayerControl is 0, so it is the default mode.
    /// </summary>
    PlayerControl = 0,
    AIControl,
    RemoteControl,
    Sleep,
}
