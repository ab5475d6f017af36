using UnityEngine;

/// <summary>
/// The menu's screen scroller. The screens stand side by side, shop (-2), squad (-1), main (0),
/// club (1) and challenges (2), and the menu camera's anchor moves between them; each screen can
/// also scroll down as far as its content reaches (squadMaxY, clubMaxY, shopMaxY, in UI units).
/// </summary>
public class ScreenController : MonoBehaviour {

	public static ScreenController instance = null;

	/// <summary>Screen numbers as MoveToScreen and currentScreen use them.</summary>
	public static class Screen {
		public const int Shop = -2;
		public const int Squad = -1;
		public const int Main = 0;
		public const int Club = 1;
		public const int Challenge = 2;
	}

	public int currentScreen = Screen.Main;

	/// <summary>Distance between two screens, in world units.</summary>
	public float screenWidth = 7.5f;
	/// <summary>Seconds for the camera to reach a screen.</summary>
	public float moveTime = 0.3f;
	/// <summary>World units per UI unit.</summary>
	public float worldToPixelRatio = 0.01f;
	/// <summary>Share of the scroll speed kept after each second.</summary>
	public float verticalDamping = 0.05f;

	public float squadMaxY = 0f;
	public float clubMaxY = 0f;
	public float shopMaxY = 0f;
	public float screenVerticalVelocity = 0f;
	public bool detectOffscreenRelease = true;
	public bool initialiseScreen = false;
	public bool clubScrollDownButtonEnabled = false;
	public bool offscreenDonationIndicatorsEnabled = false;
	public bool topBarVisible = true;

	private Transform cameraAnchor;
	private float moveStartX;
	private float moveProgress = 1f;
	private float topBarShownUntil = 0f;

	void Awake () {
		instance = this;
	}

	void Start () {
		initialiseScreenController();
	}

	/// <summary>Finds the camera anchor once; setting initialiseScreen to false makes it look again.</summary>
	public void initialiseScreenController () {
		if (initialiseScreen) {
			return;
		}
		if (Camera.main != null) {
			cameraAnchor = Camera.main.transform.parent;
		}
		initialiseScreen = true;
	}

	public void MoveToScreen (int screen) {
		initialiseScreenController();
		currentScreen = Mathf.Clamp(screen, Screen.Shop, Screen.Challenge);
		screenVerticalVelocity = 0f;
		if (cameraAnchor != null) {
			moveStartX = cameraAnchor.localPosition.x;
			// Each screen starts at its top.
			cameraAnchor.localPosition = new Vector3(cameraAnchor.localPosition.x, 0f, cameraAnchor.localPosition.z);
		}
		moveProgress = 0f;
	}

	/// <summary>Before the nav bar jumps screens: the view stops scrolling and goes back to the top.</summary>
	public void RepositionAdjacentScreens () {
		screenVerticalVelocity = 0f;
		if (cameraAnchor != null) {
			cameraAnchor.localPosition = new Vector3(cameraAnchor.localPosition.x, 0f, cameraAnchor.localPosition.z);
		}
	}

	/// <summary>Stops any move or scroll and puts the camera exactly on the current screen.</summary>
	public void ResetScreenPositons () {
		screenVerticalVelocity = 0f;
		moveProgress = 1f;
		if (cameraAnchor != null) {
			cameraAnchor.localPosition = new Vector3(currentScreen * screenWidth, cameraAnchor.localPosition.y, cameraAnchor.localPosition.z);
		}
	}

	public void ShowTopBarForDuration (float seconds) {
		topBarShownUntil = Time.time + seconds;
		ChangeTopBarVisibility(true);
	}

	public void ChangeTopBarVisibility (bool visible) {
		topBarVisible = visible;
		GameObject overlayCanvas = GameObject.Find("OverlayCanvas");
		if (overlayCanvas == null) {
			return;
		}
		Transform topBar = overlayCanvas.transform.Find("TopBar2(Clone)");
		if (topBar != null && topBar.GetComponent<CanvasGroup>() != null) {
			topBar.GetComponent<CanvasGroup>().alpha = visible ? 1f : 0f;
		}
	}

	public void SetOffscreenDonationIndicatorsEnabled (bool enabled) {
		offscreenDonationIndicatorsEnabled = enabled;
	}

	/// <summary>How far down the current screen can scroll, in world units.</summary>
	public float CurrentMaxScroll () {
		switch (currentScreen) {
			case Screen.Shop:
				return shopMaxY * worldToPixelRatio;
			case Screen.Squad:
				return squadMaxY * worldToPixelRatio;
			case Screen.Club:
				return clubMaxY * worldToPixelRatio;
			default:
				return 0f;
		}
	}

	void Update () {
		if (cameraAnchor == null) {
			return;
		}
		Vector3 position = cameraAnchor.localPosition;

		// Sideways: glide to the current screen.
		if (moveProgress < 1f) {
			moveProgress = Mathf.Min(1f, moveProgress + Time.deltaTime / moveTime);
			position.x = Mathf.Lerp(moveStartX, currentScreen * screenWidth, moveProgress);
		}

		// Down: the scroll speed fades out and the view stays between the top and the content's end.
		if (screenVerticalVelocity != 0f) {
			position.y += screenVerticalVelocity * Time.deltaTime;
			screenVerticalVelocity *= Mathf.Pow(verticalDamping, Time.deltaTime);
			if (Mathf.Abs(screenVerticalVelocity) < 0.001f) {
				screenVerticalVelocity = 0f;
			}
		}
		if (detectOffscreenRelease) {
			position.y = Mathf.Clamp(position.y, -CurrentMaxScroll(), 0f);
		} else {
			// Skipped for one frame while the club messages change height.
			detectOffscreenRelease = true;
		}
		cameraAnchor.localPosition = position;

		// The top bar shown for a while hides again once the screen is scrolled down.
		if (topBarShownUntil > 0f && Time.time > topBarShownUntil) {
			topBarShownUntil = 0f;
			if (position.y < 0f) {
				ChangeTopBarVisibility(false);
			}
		}
	}
}
