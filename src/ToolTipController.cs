using UnityEngine;
using UnityEngine.UI;

public class ToolTipController : MonoBehaviour
{
	private GameObject currentToolTip;
	private float lastHide;
	private bool isVisible;

	private static ToolTipController toolTip;

	private void Awake(){
	}

	/// <summary>
	/// The instance is looked up lazily and cached; when none is active this logs an error and
	/// returns null.
	/// </summary>
	public static ToolTipController Instance(){
		if(!toolTip){
			toolTip = FindObjectOfType(typeof(ToolTipController)) as ToolTipController;
			if(!toolTip){
				Debug.LogError("There needs to be one active ToolTip script on a GameObject in your scene.");
			}
		}

		return toolTip;
	}


	private void Update()
	{
		if (isVisible) {
			// a click anywhere hides the tooltip
			if (Input.GetMouseButtonDown (0)){
				// Recording the hide time lets ShowToolTip ignore the same click that dismissed
				// the tooltip.
				lastHide = Time.time;
				Hide();
			}
		}
	}

	/// <summary>
	/// Can be used to only create a toolTip object. ShowToolTip will also return this object
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="parent">Parent.</param>
	public GameObject CreateToolTip(string text, Transform parent){
		// Create the text tool tip (set the parent object to the dyanmicButtons panel) because we need it to not be scrollable
		GameObject ttGo = Instantiate(transform.Find("TextToolTip").gameObject, parent, false);
		ttGo.SetActive (false);
		ttGo.name = "NewToolTip";
		ttGo.transform.Find ("TTPanel").GetComponentInChildren<Text> ().text = text;
		return ttGo;
	}

	/// <summary>
	/// Can be used to only create a toolTip object. ShowToolTip will also return this object
	/// </summary>
	/// <returns>The tool tip.</returns>
	/// <param name="parent">Parent.</param>
	/// Creates an emptyToolTip gameobject. Does not give it any text content.
	public GameObject CreateToolTip(Transform parent, int width){
		GameObject ttGo = Instantiate(transform.Find("TextToolTip").gameObject, parent, false);
		ttGo.SetActive (false);
		ttGo.name = "NewToolTip";
		RectTransform ttTransSize = ttGo.GetComponent <RectTransform> ();
		RectTransform childTransSize = ttGo.transform.Find ("TTPanel").GetComponent <RectTransform> ();
		ttTransSize.sizeDelta = new Vector2(width, ttTransSize.rect.height);
		childTransSize.sizeDelta = new Vector2(width, childTransSize.rect.height);
		// Only the text child is removed; the panel stays for the caller to fill.
		Destroy (ttGo.transform.Find ("TTPanel").GetComponentInChildren<Text> ().gameObject);
		return ttGo;
	}

	public void ShowToolTip(GameObject toolTip, Transform buttonTrans){
		bool below = true;
		ShowToolTip (toolTip, buttonTrans, below);
	}
	public void ShowToolTip(GameObject toolTip, Transform buttonTrans, bool below){
		float currentTime = Time.time;
		float timeSinceHide = currentTime - lastHide;

		// A request within 0.25 seconds of a hide is ignored, so the dismissing click cannot
		// reopen a tooltip at once.
		if (timeSinceHide < 0.25f) {
			return;
		}
		// The clone is parented to this controller rather than to the button, so it is placed in
		// this overlay's space.
		if (currentToolTip) {
			Destroy (currentToolTip);
		}
		currentToolTip = Instantiate (toolTip, transform, false);
		currentToolTip.gameObject.SetActive (true);
		CanvasGroup tooltip_canvas = currentToolTip.GetComponent<CanvasGroup> ();
		tooltip_canvas.alpha = 1f;
		isVisible = true;
		PositionToolTip (buttonTrans, below);
	}

	public void Hide(){
		Destroy (currentToolTip);
		isVisible = false;
	}

	// ------------------------------------------------------------------------------------------------------
	// Some calibration notes: check the anchored position is relative to the pivot: 
	// e.g. the rectWidth is 100, the pivot is in the centre of the panel, so we need to offset by 50
	// in the first check, we're checking the left position of the panel against zero
		// the panel has been placed at the centre of the button; so its left position needs to add the buttonWidth
		// and then subtract 50 because the pivot is in the centre.
		// the result will be negative, and if this is greater than zero, we're offset, so subtract it from the centre
	// in the second check, we're checking the right position against screenWidth
		// in this case, it needs to make sure to not add only the buttonWidth, and then subtract 50, since the
		// pivot is 50 units right of the panel-posititon -- we just add the rectWidth - a button width, since it's ol
		//. centered.
	// so, we're starting at the middle, then checking our left position - and taking away the difference if we're left
	// we check our right position - and take away the differnece if we're right of half the screen

	// below is the same principlem but with height instead of width.

	// our tooltip panel is positioned so that the lower left corner is at the centre of the button
	// so,we need to offset the anchoredPosition by the height of the button we're anchored to, plus half the tooltip panel.
	private void PositionToolTip (Transform buttonTrans, bool below){
		float buttonHeight = buttonTrans.GetComponent<RectTransform> ().rect.height;
		// Position
		Vector3 buttonPosition = buttonTrans.position;
		RectTransform ttPanel = currentToolTip.GetComponent<RectTransform>();
		ttPanel.position = buttonPosition;
		// The tooltip takes the button's height, so the offsets checked below follow from the
		// button's size.
		ttPanel.sizeDelta = new Vector2 (ttPanel.sizeDelta.x, buttonHeight);

		Debug.Log("lower left: offsetMin.x = " + ttPanel.offsetMin.x + " offsetMin.y = " + ttPanel.offsetMin.y);
		Debug.Log("upper right: offsetMax.x = " + ttPanel.offsetMax.x + " offsetMax.y = " + ttPanel.offsetMax.y);

		RectTransform overlayScreen = GetComponentInParent<RectTransform>();
		// Half the overlay width is the distance from its centre pivot to either edge; a width of
		// 800 gives 400.
		float screenWidth = overlayScreen.rect.width * 0.5f; // the screens pivot is at the centre 
		Debug.Log("overlayScreen screenWidth = " + screenWidth);

		// the bottom left offset is always relative to the screen position and will work with a pivot of (0.5,0);
		float offsetLeft = Mathf.Abs(ttPanel.offsetMin.x) - screenWidth; // the rectTransform is less than zero, so take it off the centre position

		// A positive value is the overshoot past the left edge; the panel is moved right by that
		// much.
		if (offsetLeft > 0) {
			Debug.Log ("Taking " + offsetLeft + " from the leftPos");
			ttPanel.localPosition = new Vector3 (ttPanel.localPosition.x + offsetLeft, ttPanel.localPosition.y, ttPanel.localPosition.z);
		}

		float offsetRight = Mathf.Abs(ttPanel.offsetMax.x) - screenWidth; // the rectTransform is less than zero, so take it off the centre position

		// The same check for the right edge; here the panel is moved left.
		if (offsetRight > 0) {
			Debug.Log ("Taking " + offsetRight + " from the rightPos");
			ttPanel.localPosition = new Vector3 (ttPanel.localPosition.x - offsetRight, ttPanel.localPosition.y, ttPanel.localPosition.z);
		}

		// now set the textpanel position
		if (below) {
			// The text panel is placed below the button's height plus a 3-unit gap.
			var panelPos = new Vector2 (0.0f, -buttonHeight - 3.0f);
			RectTransform toolTipPanel = ttPanel.Find("TTPanel").GetComponent<RectTransform>();
			toolTipPanel.anchoredPosition = panelPos;
		} else {
			// move the panel up by its height plus a bit to center on the button
			RectTransform toolTipPanel = ttPanel.Find("TTPanel").GetComponent<RectTransform>();
			VerticalLayoutGroup vlg = toolTipPanel.GetComponent<VerticalLayoutGroup>();

			// calc height
			float childHeight = vlg.padding.top + vlg.padding.bottom;
			// The height adds the padding, one spacing per gap between children, and each child's
			// preferred height; each child needs a LayoutElement.
			childHeight += (toolTipPanel.childCount - 1) * vlg.spacing;
			foreach (Transform child in ttPanel.Find("TTPanel")) {
				childHeight += child.GetComponent<LayoutElement> ().preferredHeight;
			}
			var panelPos = new Vector2(0f, (float) childHeight + 3.0f ); // up amount just a scaled button in height + extra for spacing
			toolTipPanel.anchoredPosition = panelPos;

		}
	}
}
