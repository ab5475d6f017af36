// The user's part, as Unity's input hands it to the scene: taps and typing on the objects of the loaded scenes,
// a touch on the screen, time passing in real time, and what the screen shows. The host carries out an actions
// file through Do, and the tests act through the same methods.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Actions
{
	/// <summary>Frames in real time, one frame step of time a frame, as on a device, so that the server's replies arrive in step.</summary>
	public static void Wait(float seconds)
	{
		Until(() => false, seconds);
	}

	/// <summary>Frames in real time until done holds (true) or the seconds are up (false).</summary>
	public static bool Until(Func<bool> done, float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		float start = Time.unscaledTime;
		while (!done()) {
			if (clock.Elapsed.TotalSeconds >= seconds) {
				return false;
			}
			Frames.Step();
			int wait = (int)((Time.unscaledTime - start) * 1000 - clock.ElapsedMilliseconds);
			if (wait > 0) {
				Thread.Sleep(wait);
			}
		}
		return true;
	}

	/// <summary>
	/// A tap on the active object at path (as GameObject.Find takes it): the onClick of its Button, else its pointer
	/// down and up handlers, else OnMouseDown and OnMouseUpAsButton of its behaviours. False where there is no such object.
	/// </summary>
	public static bool Click(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null) {
			Console.WriteLine("host: no active object " + path);
			return false;
		}
		Button button = go.GetComponent<Button>();
		if (button != null) {
			if (button.interactable && button.enabled) {
				// As Unity's event system runs a click: an exception in a handler is logged, and the game goes on.
				try {
					button.onClick.Invoke();
				} catch (Exception e) {
					UnityEngine.Debug.LogException(e);
				}
			}
			return true;
		}
		var data = new PointerEventData(EventSystem.current);
		IPointerDownHandler[] downs = go.GetComponents<IPointerDownHandler>();
		IPointerUpHandler[] ups = go.GetComponents<IPointerUpHandler>();
		foreach (IPointerDownHandler handler in downs) {
			handler.OnPointerDown(data);
		}
		foreach (IPointerUpHandler handler in ups) {
			handler.OnPointerUp(data);
		}
		if (downs.Length + ups.Length == 0) {
			foreach (string message in new[] { "OnMouseDown", "OnMouseUpAsButton" }) {
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>()) {
					MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
					if (method != null && behaviour.isActiveAndEnabled) {
						method.Invoke(behaviour, null);
					}
				}
			}
		}
		return true;
	}

	/// <summary>Text typed into the InputField at path: its text is set, then its onEndEdit runs.</summary>
	public static bool Type(string path, string text)
	{
		GameObject go = GameObject.Find(path);
		InputField field = go == null ? null : go.GetComponent<InputField>();
		if (field == null) {
			Console.WriteLine("host: no active input field " + path);
			return false;
		}
		field.text = text;
		field.onEndEdit.Invoke(field.text);
		return true;
	}

	/// <summary>A touch on the screen's centre, away from any button: down in one frame, up in the next.</summary>
	public static void Tap()
	{
		var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Input.Touch(true, true, false, centre);
		Frames.Step();
		Input.Touch(false, false, true, centre);
		Frames.Step();
		Input.Touch(false, false, false, centre);
	}

	/// <summary>The texts the screen shows at or under path: each active Text, by its object's name.</summary>
	public static List<string> Shown(string path)
	{
		var lines = new List<string>();
		GameObject go = GameObject.Find(path);
		if (go != null) {
			foreach (Text text in go.GetComponentsInChildren<Text>(true)) {
				if (text.gameObject.activeInHierarchy) {
					lines.Add(text.name + ": " + text.text);
				}
			}
		}
		return lines;
	}

	/// <summary>
	/// The app opened by a link: the phone's side keeps it where DeepLinking reads it, and the app comes back to
	/// the front, so its behaviours get OnApplicationPause(false) and OnApplicationFocus(true), as from Unity.
	/// </summary>
	public static void Link(string url)
	{
		PlayerPrefs.SetString("ASDFLKJASFD2321-O6000DLD1", url);
		foreach (string message in new[] { "OnApplicationPause", "OnApplicationFocus" }) {
			foreach (MonoBehaviour behaviour in Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour))) {
				MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (method != null && behaviour.isActiveAndEnabled) {
					try {
						method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { message == "OnApplicationFocus" });
					} catch (TargetInvocationException e) {
						UnityEngine.Debug.LogException(e.InnerException);
					}
				}
			}
		}
	}

	/// <summary>
	/// One line of an actions file (click PATH, type PATH TEXT, tap, wait SECONDS, show PATH, link URL), echoed,
	/// then half a second of frames. False where the action found no object or is not known.
	/// </summary>
	public static bool Do(string line)
	{
		Console.WriteLine("host: > " + line);
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		bool done = true;
		switch (words[0]) {
		case "click":
			done = Click(rest);
			break;
		case "type":
			// The path is the words up to the first one that is not part of an object's path: PATH has no spaces
			// unless the object's name has, so the longest prefix that names an active object is the path.
			done = false;
			for (int cut = rest.Length; cut > 0 && !done; cut = rest.LastIndexOf(' ', cut - 1)) {
				if (GameObject.Find(rest.Substring(0, cut)) != null) {
					done = Type(rest.Substring(0, cut), cut < rest.Length ? rest.Substring(cut + 1) : "");
				}
			}
			if (!done) {
				Console.WriteLine("host: no active input field in " + rest);
			}
			break;
		case "tap":
			Tap();
			break;
		case "wait":
			Wait(float.Parse(rest, CultureInfo.InvariantCulture));
			break;
		case "show":
			Console.WriteLine("host: show " + rest);
			List<string> shown = Shown(rest);
			foreach (string text in shown) {
				Console.WriteLine("  " + text);
			}
			done = GameObject.Find(rest) != null;
			if (!done) {
				Console.WriteLine("host: no active object " + rest);
			}
			break;
		case "link":
			Link(rest);
			break;
		default:
			Console.WriteLine("host: unknown action " + words[0]);
			done = false;
			break;
		}
		Wait(0.5f);
		return done;
	}

	/// <summary>The lines of an actions file that are actions: blank lines and those that begin with # are skipped.</summary>
	public static List<string> Read(IEnumerable<string> lines)
	{
		var actions = new List<string>();
		foreach (string line in lines) {
			if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) {
				actions.Add(line.Trim());
			}
		}
		return actions;
	}
}
