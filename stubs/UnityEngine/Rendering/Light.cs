// Stand-in for Unity's UnityEngine.Light: a holder of its settings; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}
}
