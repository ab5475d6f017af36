// Stand-in for Unity's Input and TouchScreenKeyboard: there is no keyboard or mouse here. The one touch is the
// host's: it sets the button's state for each frame (Touch), as a device reports it; no key is ever pressed.
namespace UnityEngine
{
	public static class Input
	{
		static bool down, held, up;
		static Vector3 position;

		/// <summary>The touch for the frames to come: pressed this frame (down), still pressed (held), released this frame (up).</summary>
		public static void Touch(bool down, bool held, bool up, Vector3 position)
		{
			Input.down = down;
			Input.held = held;
			Input.up = up;
			Input.position = position;
		}

		public static Vector3 mousePosition { get { return position; } }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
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
