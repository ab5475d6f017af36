// Stand-in for Unity's UnityEngine.Sprites: the game's code names the namespace only and calls nothing of it,
// so the class has no members.
namespace UnityEngine.Sprites
{
	public static class DataUtility
	{
	}
}
