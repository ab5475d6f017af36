// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready. The game's code names the
// namespace only and calls nothing of it, so the class has no members.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
	}
}
