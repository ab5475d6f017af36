// Stand-in for Unity's Debug: messages go to the console (errors and exceptions to standard error).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object gate = new object();

		static void Write(bool error, string text)
		{
			lock (gate)
			{
				if (error) Console.Error.WriteLine(text);
				else Console.Out.WriteLine(text);
			}
		}

		public static void Log(object message) { Write(false, message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write(true, "Error: " + message); }
		public static void LogException(Exception exception) { Write(true, "Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		// Nothing is drawn here.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
