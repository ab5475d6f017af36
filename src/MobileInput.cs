using UnityEngine;

/// <summary>
/// On the TouchInput object: turns drags on the menu into screen changes (sideways) and scrolling
/// (up and down). A drag picks its direction once it has moved swipeThreshold pixels, and
/// lockDirection tells others which one (0 none yet, 1 sideways, 2 up and down).
/// </summary>
public class MobileInput : MonoBehaviour {

	public bool swipeEnabled = true;
	public bool horizontalSwipeEnabled = true;
	public bool verticalSwipeEnabled = true;
	public int lockDirection = 0;
	public float swipeThreshold = 40f;

	private bool pressed = false;
	private Vector3 pressPosition;
	private Vector3 lastPosition;

	public void SetSwipeState (bool enabled) {
		swipeEnabled = enabled;
		if (!enabled) {
			pressed = false;
			lockDirection = 0;
		}
	}

	public void SetHorizontalSwipeState (bool enabled) {
		horizontalSwipeEnabled = enabled;
	}

	public void SetVerticalSwipeState (bool enabled) {
		verticalSwipeEnabled = enabled;
	}

	void Update () {
		if (!swipeEnabled) {
			return;
		}
		GameObject scroller = GameObject.Find("ScreenScroller");
		ScreenController screenController = scroller != null ? scroller.GetComponent<ScreenController>() : null;

		if (Input.GetMouseButtonDown(0)) {
			pressed = true;
			pressPosition = Input.mousePosition;
			lastPosition = pressPosition;
			lockDirection = 0;
		} else if (pressed && Input.GetMouseButton(0)) {
			Vector3 position = Input.mousePosition;
			Vector3 moved = position - pressPosition;
			if (lockDirection == 0) {
				if (horizontalSwipeEnabled && Mathf.Abs(moved.x) >= swipeThreshold && Mathf.Abs(moved.x) > Mathf.Abs(moved.y)) {
					lockDirection = 1;
				} else if (verticalSwipeEnabled && Mathf.Abs(moved.y) >= swipeThreshold) {
					lockDirection = 2;
				}
			}
			// Dragging up moves the view down the screen, as fast as the finger.
			if (lockDirection == 2 && screenController != null && Time.deltaTime > 0f) {
				screenController.screenVerticalVelocity = -(position.y - lastPosition.y) * screenController.worldToPixelRatio / Time.deltaTime;
			}
			lastPosition = position;
		} else if (pressed) {
			// Released: a sideways drag to the left goes to the screen on the right, and back.
			if (lockDirection == 1 && screenController != null) {
				Vector3 moved = lastPosition - pressPosition;
				screenController.MoveToScreen(screenController.currentScreen + (moved.x < 0f ? 1 : -1));
			}
			pressed = false;
			lockDirection = 0;
		}
	}
}
