/// <summary>
/// 対戦の接続方法
/// </summary>
public enum NetworkMatchMode
{
    /// <summary>
    /// NotNetworkMatch is 0, so the default is no network match.
    /// </summary>
    NotNetworkMatch = 0,
    InternetMatch,
    NearbyMatch,
}
