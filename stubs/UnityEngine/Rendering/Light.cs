// Stand-in for Unity's UnityEngine.Light: a holder of its settings; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
	}
}
