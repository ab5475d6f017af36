/// <summary>
/// What a shared invite link invites to: the user's league (clan) or the user as a friend. The
/// link's type parameter is the lowercased name, "league" or "friend" (ShareController).
/// </summary>
public enum ShareType
{
	League,
	Friend
}
