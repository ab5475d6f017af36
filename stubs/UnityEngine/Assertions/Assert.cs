// Stand-in for Unity's UnityEngine.Assertions: the game's code names the namespace only and asserts nothing,
// so the class has no members.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
