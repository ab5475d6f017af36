/*
 * Slides the object over half a second, from its position minus the offsets to the position it
 * held when the animation began.
 */
using UnityEngine;

public class PanelSlideAnimator : MonoBehaviour {
	private float t = 0;
	private bool animating = false;
	private float animateTime = 0.5f;
	public float startXOffset;
	public float startYOffset;
	private float startXPos;
	private float startYPos;
	public bool autoStart = true;

	// Use this for initialization
	void Start () {
	}

	void Awake () {
		if (autoStart) {
			animating = true; 
		}
	}

	public void StartAnimation () {
		animating = true;
	}

	// Update is called once per frame
	void Update () {
		if (animating) {
			// The start position is captured only while t is 0, which is the first animated frame.
			if (t == 0) {
				startXPos = transform.localPosition.x;
				startYPos = transform.localPosition.y;
			}
			Vector3 pos = Vector3.Lerp (new Vector3 (startXPos - startXOffset, startYPos - startYOffset), new Vector3 (startXPos, startYPos), t);
			if (t < 1f) {
				// t grows by deltaTime/0.5, so at 60 fps the slide takes about 30 frames.
				t += (Time.deltaTime/animateTime);
			} else {
				// Animation complete
				animating = false;;
			}
			// pos is computed before t advances, and Lerp clamps t at 1, so the final frame lands
			// exactly on the start position.
			transform.localPosition = pos;
		}
	}
}
