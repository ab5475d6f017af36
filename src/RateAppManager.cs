/*
 * Drives a five-star rating panel. Start finds the panel's buttons by object name, sets their
 * translated labels, wires every white and gold star to ChangeRating with its position, and builds
 * the GoldStars and WhiteStars arrays that ChangeRating indexes. ChangeRating records the rating
 * in a static field and shows gold stars up to it. Once a rating is chosen, RedirectUserToRate
 * closes the modal, sends ratings of 4 or more to the store page and thanks the rest. Like
 * DontAskAgain, it then sets the RATE_DONT_SHOW_STATUS preference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RateAppManager : MonoBehaviour
{
	/// <summary>
	/// All references are static, so they are shared by every instance and overwritten by the
	/// latest Start.
	/// </summary>
	private static Button FirstStarWhite;

	private static Button SecondStarWhite;

	private static Button ThirdStarWhite;

	private static Button FourthStarWhite;

	private static Button FifthStarWhite;

	private static Button FirstStarGold;

	private static Button SecondStarGold;

	private static Button ThirdStarGold;

	private static Button FourthStarGold;

	private static Button FifthStarGold;

	private static Button RateButton;

	private static Button DontAskButton;

	private static Button[] GoldStars;

	private static Button[] WhiteStars;

	/// <summary>
	/// Static and never reset by Start, so a rating picked earlier in the same run carries over to
	/// a later panel.
	/// </summary>
	private static int currentRating = 0;

	private void Start()
	{
		// GameObject.Find returns null for a missing or inactive object, so each of these lines
		// throws if the named button is not active in the scene when Start runs.
		FirstStarWhite = GameObject.Find("FirstStarWhite").GetComponent<Button>();
		SecondStarWhite = GameObject.Find("SecondStarWhite").GetComponent<Button>();
		ThirdStarWhite = GameObject.Find("ThirdStarWhite").GetComponent<Button>();
		FourthStarWhite = GameObject.Find("FourthStarWhite").GetComponent<Button>();
		FifthStarWhite = GameObject.Find("FifthStarWhite").GetComponent<Button>();
		FirstStarGold = GameObject.Find("FirstStarGold").GetComponent<Button>();
		SecondStarGold = GameObject.Find("SecondStarGold").GetComponent<Button>();
		ThirdStarGold = GameObject.Find("ThirdStarGold").GetComponent<Button>();
		FourthStarGold = GameObject.Find("FourthStarGold").GetComponent<Button>();
		FifthStarGold = GameObject.Find("FifthStarGold").GetComponent<Button>();
		RateButton = GameObject.Find("RateButton").GetComponent<Button>();
		DontAskButton = GameObject.Find("DontAskButton").GetComponent<Button>();
		GameObject.Find("DPDesc").GetComponentInChildren<Text>().text = Translation.GetText("rate-app-question");
		GameObject.Find("RateButton").GetComponentInChildren<Text>().text = Translation.GetText("rate-app");
		GameObject.Find("NotNowRate").GetComponentInChildren<Text>().text = Translation.GetText("rate-app-later");
		GameObject.Find("DontAskButton").GetComponentInChildren<Text>().text = Translation.GetText("rate-app-no");
		// The white star and the gold star at the same position set the same rating, so a click
		// works whichever of the pair is visible.
		FirstStarWhite.onClick.AddListener(delegate
		{
			ChangeRating(1);
		});
		SecondStarWhite.onClick.AddListener(delegate
		{
			ChangeRating(2);
		});
		ThirdStarWhite.onClick.AddListener(delegate
		{
			ChangeRating(3);
		});
		FourthStarWhite.onClick.AddListener(delegate
		{
			ChangeRating(4);
		});
		FifthStarWhite.onClick.AddListener(delegate
		{
			ChangeRating(5);
		});
		FirstStarGold.onClick.AddListener(delegate
		{
			ChangeRating(1);
		});
		SecondStarGold.onClick.AddListener(delegate
		{
			ChangeRating(2);
		});
		ThirdStarGold.onClick.AddListener(delegate
		{
			ChangeRating(3);
		});
		FourthStarGold.onClick.AddListener(delegate
		{
			ChangeRating(4);
		});
		FifthStarGold.onClick.AddListener(delegate
		{
			ChangeRating(5);
		});
		RateButton.onClick.AddListener(delegate
		{
			RedirectUserToRate();
		});
		DontAskButton.onClick.AddListener(delegate
		{
			DontAskAgain();
		});
		// Index i holds the star for rating i+1. ChangeRating depends on this order and on both
		// arrays having the same length.
		Button[] array = new Button[5];
		array[0] = FirstStarGold;
		array[1] = SecondStarGold;
		array[2] = ThirdStarGold;
		array[3] = FourthStarGold;
		array[4] = FifthStarGold;
		GoldStars = array;
		array = new Button[5];
		array[0] = FirstStarWhite;
		array[1] = SecondStarWhite;
		array[2] = ThirdStarWhite;
		array[3] = FourthStarWhite;
		array[4] = FifthStarWhite;
		WhiteStars = array;
		foreach (Button button in WhiteStars)
		{
			// Moving the white stars last among their siblings makes uGUI draw them after any gold
			// stars that share their parent.
			button.transform.SetAsLastSibling();
		}
	}

	private void Update()
	{
	}

	public void ChangeRating(int rating)
	{
		currentRating = rating;
		// Example with rating 3: indices 0–2 show gold and hide white, and indices 3–4 show white.
		// Rating 0 shows all white, and any rating of 5 or more shows all gold.
		for (int num = GoldStars.Length - 1; num >= 0; num--)
		{
			if (num < rating)
			{
				GoldStars[num].gameObject.SetActive(true);
				WhiteStars[num].gameObject.SetActive(false);
			}
			else
			{
				GoldStars[num].gameObject.SetActive(false);
				WhiteStars[num].gameObject.SetActive(true);
			}
		}
	}

	public void RedirectUserToRate()
	{
		// Without a chosen rating the modal stays open and the question is shown again as a toast.
		if (currentRating == 0)
		{
			GameManager component = GameObject.Find("GameManager").GetComponent<GameManager>();
			component.ShowToast(Translation.GetText("rate-app-question"), false);
		}
		else
		{
			ModalController.Instance().closeModal();
			// Ratings of 4 or 5 lead to the store page for this application identifier, and lower
			// ones to a thank-you toast. An exception from opening the link is only logged.
			try
			{
				if (PlatformType.Android.Equals(PlatformType.IOS))
				{
					Application.OpenURL("https://itunes.apple.com/us/app/soccer-manager-arena/idYOUR_APP_STORE_ID");
				}
				else if (currentRating >= 4)
				{
					if (PlatformType.Android.Equals(PlatformType.Android))
					{
						Util.DebugLog("redirect to the page android");
						Application.OpenURL("market://details?id=" + Application.identifier);
					}
					else if (PlatformType.Android.Equals(PlatformType.Amazon))
					{
						Util.DebugLog("redirect to the page amazon");
						Application.OpenURL("amzn://apps/android?p=" + Application.identifier);
					}
				}
				else
				{
					GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
					gameManager.ShowToast(Translation.GetText("taunt-thanks"), false);
				}
			}
			catch (Exception ex)
			{
				Util.DebugLog(ex.ToString());
			}
			// Set after every rated attempt, including one whose link failed, so the panel is
			// marked as not to be shown again whichever branch ran.
			PlayerPrefs.SetInt("RATE_DONT_SHOW_STATUS", 1);
		}
	}

	public void DontAskAgain()
	{
		// Sets the same preference as a completed rating, without recording any rating.
		ModalController.Instance().closeModal();
		PlayerPrefs.SetInt("RATE_DONT_SHOW_STATUS", 1);
	}
}
