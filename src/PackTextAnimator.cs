/*
 * Shows a message in the "NoPackText" Text for three seconds. The colour holds for the first three
 * quarters and then fades toward clear. DisplayText restarts the timer and colour, and Update
 * advances them each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackTextAnimator : MonoBehaviour {
	private GameObject textObj;
	private bool doDisplayText;
	private string textToDisplay = string.Empty;
	private float timeToDisplay = 3.0f;
	private float timeDisplayed;
	private Color startColor;
	private Color currentColor;
	
	void Start () {
		GameObject txtObj = GameObject.Find("NoPackText");
		if(txtObj!= null) {
			textObj = txtObj.gameObject;
			textObj.GetComponent<Text>().text = string.Empty;
			startColor = textObj.GetComponent<Text>().color;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(doDisplayText) {    
			if(timeDisplayed < timeToDisplay) {
				timeDisplayed += Time.deltaTime;
				// With timeToDisplay 3, fading starts at 2.25 s. Lerping by 2*deltaTime each frame
				// moves toward clear gradually, so the text may not be fully clear at 3 s.
				if(timeDisplayed >= timeToDisplay * 0.75f) {
					currentColor = Color.Lerp(currentColor, Color.clear, 2.0f*Time.deltaTime);
					textObj.GetComponent<Text>().color = currentColor;
				}
				else {
					currentColor = startColor;
					textObj.GetComponent<Text>().color = startColor;
				}
			}
			else {
				// Only the internal state resets here; the Text keeps its last content and colour.
				doDisplayText = false;
				textToDisplay = string.Empty;
			}
		}
	}
	
	public void DisplayText (string text) {
		doDisplayText = true;
		// The stored string is also copied to the Text component when it was found.
		textToDisplay = text;
		if(textObj != null) {
			textObj.GetComponent<Text>().text = textToDisplay;
		}
		timeDisplayed = 0;
		currentColor = startColor;
	}
}
