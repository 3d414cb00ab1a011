/// <summary>
/// Supplies the current user's id as a string.
/// </summary>
public interface UserIdProvider
{
	string getUserId();
}
