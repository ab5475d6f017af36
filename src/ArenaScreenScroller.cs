using UnityEngine;

/// <summary>
/// Scrolls the Way of the Arena view: arena n (0-based) sits n * arenaHeight above the first, and
/// MoveToArena glides there.
/// </summary>
public class ArenaScreenScroller : MonoBehaviour {

	public static ArenaScreenScroller instance = null;

	public float arenaHeight = 10f;
	public float scrollTime = 1f;

	private float startY;
	private float targetY;
	private float progress = 1f;

	void Awake () {
		instance = this;
		targetY = transform.localPosition.y;
	}

	public void MoveToArena (int arenaIndex) {
		startY = transform.localPosition.y;
		// The view moves down as the arenas go up.
		targetY = -arenaIndex * arenaHeight;
		progress = 0f;
	}

	void Update () {
		if (progress < 1f) {
			progress = Mathf.Min(1f, progress + Time.deltaTime / scrollTime);
			Vector3 position = transform.localPosition;
			transform.localPosition = new Vector3(position.x, Mathf.Lerp(startY, targetY, progress), position.z);
		}
	}
}
