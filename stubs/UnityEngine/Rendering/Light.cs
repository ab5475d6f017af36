// Stand-in for Unity's UnityEngine.Light: a Behaviour that can be enabled or disabled; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
	}
}
