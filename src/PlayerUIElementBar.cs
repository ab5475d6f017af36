/*
 * Shows or hides the player bar by setting its CanvasGroup's alpha, raycast blocking and
 * interactivity together.
 */
using UnityEngine;

public class PlayerUIElementBar : MonoBehaviour {

	public void ShowContents(bool state) {
		CanvasGroup canvasGroup = transform.GetComponent<CanvasGroup> ();
		if (state) {
			canvasGroup.alpha = 1.0f;
			canvasGroup.blocksRaycasts = true;
			canvasGroup.interactable = true;
		} else {
			canvasGroup.alpha = 0.0f;
			canvasGroup.blocksRaycasts = false;
			canvasGroup.interactable = false;
		}
	}
}
