// Stand-in for Unity's Input and TouchScreenKeyboard: there is no keyboard, mouse or touch here, so nothing is ever pressed.
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKeyDown(string name) { return false; }
	}
}

namespace UnityEngine
{
	// Stand-in for Unity's on-screen keyboard: none is shown here, so it is never done and its text stays as given.
	public class TouchScreenKeyboard
	{
		TouchScreenKeyboard(string text) { this.text = text; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return new TouchScreenKeyboard(text);
		}

		public string text { get; set; }
		public bool done { get { return false; } }
		public bool wasCanceled { get { return false; } }
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0
	}
}
