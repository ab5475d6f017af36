// Stand-in for Unity's Time: a clock advanced a fixed step per frame by Frames.
namespace UnityEngine
{
	public static class Time
	{
		// Unscaled length of one frame.
		internal static float fixedStep = 0.02f;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return fixedStep * timeScale; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; internal set; }
	}
}
