/// <summary>
/// Why a match could not start, given to both listeners' OnFailedToStartMatch.
/// </summary>
public enum MatchStartFailureReason
{
    UserCancelledAction,
    UnknownFailure,
    AuthenticationFail,
}
