using UnityEngine;

/// <summary>
/// The object the Loader puts in the first scene once; it stays through every scene after.
/// </summary>
public class GameControl : MonoBehaviour {

	public static GameControl instance = null;

	void Awake () {
		// A second copy (a scene loaded again) removes itself, so one instance lives on.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else if (instance != this) {
			Destroy(gameObject);
		}
	}
}
