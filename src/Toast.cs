/*
 * Shows short text messages. ShowTop activates this panel with a child's text and hides it after
 * five seconds. Show clones this object beside itself and animates the clone's Text. The limiter,
 * clone and coroutine fields track the one running toast, so a new Show cancels it and restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
	private bool limiter;
	private Coroutine toastTransisition;
	private Text toastDisplayed;
	private string toastText;

	public void ShowTop (string toast)
	{
		var toastPanel = gameObject.GetComponent<Image> ();
		var toastPanelText = gameObject.transform.Find ("TopToastText").GetComponent<Text> ();
		// While the panel is already active, the new message is dropped.
		if (!gameObject.activeSelf) {
			toastPanelText.text = toast;
			gameObject.SetActive (true);
			StartCoroutine (HideTopToastAfterDuration (5.0f, gameObject));
		}
	}

	private IEnumerator HideTopToastAfterDuration (float showDuration, GameObject panel)
	{
		yield return new WaitForSeconds (showDuration);
		panel.SetActive (false);
	}

	public void ShowSelf ()
	{
		Show ();
	}

	public void Show (string toast = null)
	{
		toastText = toast;
		if (!limiter) {
			limiter = true;

			// duplicate game object
			var copy = Instantiate (gameObject);
			copy.transform.SetParent (transform.parent);
			copy.transform.localScale = transform.localScale;
			copy.transform.position = transform.position;

			toastDisplayed = copy.GetComponent<Text> ();

			if (toast != null) {
				toastDisplayed.text = toast;
				toastText = toast;
			}

			toastTransisition = StartCoroutine (PerformToastEffects (0.75f, 2f, toastDisplayed));
		} else {
			// A toast is running, so cancel it and clear limiter; the recursive call then builds a
			// fresh clone using toastText, or keeps the copied text when toastText is null.
			StopCoroutine (toastTransisition);
			Destroy (toastDisplayed.transform.gameObject);
			limiter = false;
			Show (toastText);
		}
	}

	public IEnumerator PerformToastEffects (float speed, float holdingDuration, Text t)
	{

		t.color = new Color (t.color.r, t.color.g, t.color.b, 0f);
		while (t.color.a < 1) {
			// Alpha rises by deltaTime/speed each frame, so a speed of 0.75 fades in over about
			// 0.75 seconds while the text moves up speed units per frame.
			t.color = new Color (t.color.r, t.color.g, t.color.b, t.color.a + Time.deltaTime / speed);
			t.transform.localPosition = new Vector3 (t.transform.localPosition.x, t.transform.localPosition.y + speed);
			yield return null;
		}

		yield return new WaitForSeconds (holdingDuration);

		t.color = new Color (t.color.r, t.color.g, t.color.b, 1f);
		while (t.color.a > 0) {
			t.color = new Color (t.color.r, t.color.g, t.color.b, t.color.a - Time.deltaTime / speed);
			yield return null;
		}

        Destroy(t.transform.gameObject);
		limiter = false;
	}
}
