/// <summary>
/// What NetworkProxy.MatchType reports: an offline match or an online one.
/// </summary>
public enum MatchTypes
{
    Offline,
    Online,
}
