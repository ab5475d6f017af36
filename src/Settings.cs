/*
 * Handles the settings screen. The preference toggles each flip a PlayerPrefs value between 0 and
 * 1 and relabel the button passed in. Club-name changes and redeem codes are posted through the
 * AjaxRequest component on this object and finish in callbacks that update GameManager data and
 * close the modal. Social sign-in, Facebook connection and a credits panel are also handled here.
 * Unless assigned in the Inspector, gm and clan are filled from the singletons on the first
 * Update, and the methods that use them need that to have happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
	public GameManager gm;

	public Clan clan;

	public GameObject creditsPanel;

	/// <summary>
	/// These flags make each singleton lookup run only once. If the singleton is still null on that
	/// frame, the field stays null.
	/// </summary>
	private bool gmLookedUp;

	private bool clanLookedUp;

	/// <summary>
	/// These values are what SwapAbilitySide stores in the AbilitySide preference.
	/// </summary>
	public const int ABILITY_BUTTON_RIGHT = 0;

	public const int ABILITY_BUTTON_LEFT = 1;

	private void Awake()
	{
		// Requests 60 frames per second for the whole application, not just this screen.
		Application.targetFrameRate = 60;
	}

	private void Update()
	{
		if (gm == null && !gmLookedUp)
		{
			gm = GameManager.instance;
			gmLookedUp = true;
		}
		if (clan == null & !clanLookedUp)
		{
			clan = Clan.instance;
			clanLookedUp = true;
		}
	}

	public void ChangeNameRequest(string text, int creditAmount)
	{
		string shownName = GameObject.Find("Name").GetComponent<Text>().text;
		// Submitting the name already shown closes the modal without sending a request.
		if (text == shownName)
		{
			ModalController.Instance().closeModal();
			return;
		}
		// Example: "Ab" is refused with the minimum-letters toast, while "Abc" goes on to the
		// credit check.
		if (text.Length < 3)
		{
			GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
			gameManager.ShowToast(Translation.GetText("settings-minimum-letters"), false);
		}
		else if (gm.gameData.clubData.credits >= creditAmount)
		{
			// The credit check uses the local balance; ChangeNameCallBack later takes the new
			// balance from the server reply.
			AjaxRequest ajaxRequest = base.gameObject.GetComponent<AjaxRequest>();
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("postaction", "changeClubName");
			dictionary.Add("clubName", text);
			dictionary.Add("creditAmountChangeName", creditAmount.ToString());
			ajaxRequest.Post(dictionary, ChangeNameCallBack);
		}
		else
		{
			gm.ShowToast(Translation.GetText("not-enough-credits"), false);
		}
	}

	public void ChangeNameCallBack(UnityWebRequest response)
	{
		SimpleJSON.JSONNode jSONNode = SimpleJSON.JSON.Parse(response.downloadHandler.text);
		GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// A reply without the club's fields (a refused change or an error) leaves the name and the
		// counters as they were.
		if (jSONNode["ClubName"] != null)
		{
			gameManager.gameData.clubData.clubName = jSONNode["ClubName"];
			gameManager.gameData.clubData.changeNameCounter = jSONNode["ChangeNameCounter"].AsInt;
			gameManager.gameData.clubData.credits = jSONNode["credits"].AsInt;
		}
		// Runs even when the reply lacks the club fields, so the balance display and name label
		// are refreshed from the stored values.
		gameManager.UpdateCreditsBalanceFeedback(gameManager.gameData.clubData.credits, 0, null);
		GameObject.Find("Name").GetComponent<Text>().text = gameManager.gameData.clubData.clubName;
		ModalController.Instance().closeModal();
	}

	public void ClaimRedeemCode(string text)
	{
		AjaxRequest component = base.gameObject.GetComponent<AjaxRequest>();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("postaction", "claimRedeemCode");
		dictionary.Add("rdc", text);
		component.Post(dictionary, redeemPackCallBack);
	}

	public void redeemPackCallBack(UnityWebRequest response)
	{
		GameManager component = GameObject.Find("GameManager").GetComponent<GameManager>();
		SimpleJSON.JSONNode jSONNode = SimpleJSON.JSON.Parse(response.downloadHandler.text);
		// A missing success field reads as 0 and takes the failure path.
		int asInt = jSONNode["success"].AsInt;
		if (asInt > 0)
		{
			component.packReady = false;
			component.specialOfferOpenPack = false;
			// The pack screen is drawn before buyPackCallback handles the same response.
			component.packOpening.DrawPackOpeningScreen(10, false);
			component.buyPackCallback(response);
			ModalController.Instance().closeModal();
			return;
		}
		int asInt2 = jSONNode["failureID"].AsInt;
		string s = string.Empty;
		// Failure ids 0 to 3 each show the wrong-code toast. Any other id shows nothing, and the
		// modal stays open.
		switch (asInt2)
		{
		case 0:
			s = Translation.GetText("link-wrong-code");
			component.ShowToast(s, false);
			break;
		case 1:
			s = Translation.GetText("link-wrong-code");
			component.ShowToast(s, false);
			break;
		case 2:
			s = Translation.GetText("link-wrong-code");
			component.ShowToast(s, false);
			break;
		case 3:
			s = Translation.GetText("link-wrong-code");
			component.ShowToast(s, false);
			break;
		}
	}

	public void MusicEnabled(Button musicBtn)
	{
		string text = string.Empty;
		Color color = new Color(0f, 1f, 0f);
		// Any stored value other than 1, including the unset default 0, switches music on.
		if (PlayerPrefs.GetInt("Music") == 1)
		{
			PlayerPrefs.SetInt("Music", 0);
			text = Translation.GetText("settings-off");
			color = new Color(1f, 0f, 0f);
		}
		else
		{
			PlayerPrefs.SetInt("Music", 1);
			text = Translation.GetText("settings-on");
		}
		// The volume follows the new value: 1 gives 0.5 and 0 mutes. This line needs MainScreen to
		// have an Audio Source child.
		GameObject.Find("MainScreen").transform.Find("Audio Source").GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("Music") * 0.5f;
		musicBtn.transform.Find("MusicEnabledText").GetComponentInChildren<Text>().text = text;
		musicBtn.GetComponent<SpriteRenderer>().color = color;
	}

	public void SfxEnabled(Button sfxBtn)
	{
		string text = string.Empty;
		Color color = new Color(0f, 1f, 0f);
		// Same toggle as music, but no audio source is changed here.
		if (PlayerPrefs.GetInt("Sfx") == 1)
		{
			PlayerPrefs.SetInt("Sfx", 0);
			text = Translation.GetText("settings-off");
			color = new Color(1f, 0f, 0f);
		}
		else
		{
			PlayerPrefs.SetInt("Sfx", 1);
			text = Translation.GetText("settings-on");
		}
		sfxBtn.transform.Find("SfxEnabledText").GetComponentInChildren<Text>().text = text;
		sfxBtn.GetComponent<SpriteRenderer>().color = color;
	}

	public void ControlsEnabled(Button controlsBtn)
	{
		string text = string.Empty;
		// The stored value runs opposite to the label: storing 1 shows off, and storing 0 shows
		// on.
		if (PlayerPrefs.GetInt("Controls") == 0)
		{
			PlayerPrefs.SetInt("Controls", 1);
			text = Translation.GetText("settings-off");
		}
		else
		{
			PlayerPrefs.SetInt("Controls", 0);
			text = Translation.GetText("settings-on");
		}
		controlsBtn.transform.Find("ControlsEnabledText").GetComponentInChildren<Text>().text = text;
	}

	public void SwapAbilitySide(Button abilityButton)
	{
		string text = string.Empty;
		// Example: an unset or 0 value becomes 1 (ABILITY_BUTTON_LEFT), labelled left; 1 becomes 0
		// (ABILITY_BUTTON_RIGHT), labelled right.
		if (PlayerPrefs.GetInt("AbilitySide") == 0)
		{
			PlayerPrefs.SetInt("AbilitySide", 1);
			text = Translation.GetText("left");
		}
		else
		{
			PlayerPrefs.SetInt("AbilitySide", 0);
			text = Translation.GetText("right");
		}
		abilityButton.transform.Find("ControlsEnabledText").GetComponent<Text>().text = text;
	}

	public void LeftyEnabled(Button leftyButton)
	{
		string text = string.Empty;
		Color color = new Color(0f, 1f, 0f);
		// A MatchHand value of 1 is shown as on in green; 0 is shown as off in red.
		if (PlayerPrefs.GetInt("MatchHand") == 1)
		{
			PlayerPrefs.SetInt("MatchHand", 0);
			text = Translation.GetText("settings-off");
			color = new Color(1f, 0f, 0f);
		}
		else
		{
			PlayerPrefs.SetInt("MatchHand", 1);
			text = Translation.GetText("settings-on");
		}
		leftyButton.transform.Find("AbilitiesLeftRightText").GetComponentInChildren<Text>().text = text;
		leftyButton.GetComponent<SpriteRenderer>().color = color;
	}

	public void SocialUserConnectToggle(Button playServicesBtn)
	{
		// When already authenticated, only the button is relabelled as disconnected and turned
		// red; the authentication state is not changed here.
		if (Social.localUser.authenticated)
		{
			Debug.Log("Settings.SocialUserConnect user is authenticated, signing them out");
			playServicesBtn.transform.Find("PlayServicesConnectedText").GetComponent<Text>().text = Translation.GetText("settings-disconnected");
			playServicesBtn.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f);
		}
		else
		{
			// The button is updated only when authentication succeeds; a failure leaves it as it
			// was.
			Social.localUser.Authenticate(delegate(bool success)
			{
				Debug.Log("Settings.SocialUserConnect authenticated success: " + success);
				if (success)
				{
					playServicesBtn.transform.Find("PlayServicesConnectedText").GetComponent<Text>().text = Translation.GetText("settings-connected");
					playServicesBtn.GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 0f);
				}
			});
		}
	}

	public void FacebookConnectToggle(Button facebookBtn)
	{
		GameObject clubsScreen = GameObject.Find("ClubsScreen");
		GameObject clubTabs = clubsScreen.transform.Find("Club-Tabs").gameObject;
		GameObject clubSubTabs = clubsScreen.transform.Find("Club-SubTabs").gameObject;
		GameObject clanTabs = clubSubTabs.transform.Find("ClanTabs").gameObject;
		GameObject socialTabs = clubSubTabs.transform.Find("SocialTabs").gameObject;
		// The user counts as connected when the stored value parses to a non-zero number.
		if (PlayerPrefs.HasKey("234asdf2143sadfb1") && long.Parse(PlayerPrefs.GetString("234asdf2143sadfb1")) != 0)
		{
			Debug.Log("Settings.FacebookConnectToggle user is connected, signing them out");
			// The button is relabelled only after the disconnect succeeds and the server replies.
			// If the disconnect fails, the server is not told.
			FacebookManager.Disconnect(delegate(bool success, object result)
			{
				if (success)
				{
					Dictionary<string, string> dictionary = new Dictionary<string, string>();
					dictionary.Add("postaction", "disconnectFacebook");
					AjaxRequest component = base.gameObject.GetComponent<AjaxRequest>();
					component.Post(dictionary, delegate(UnityWebRequest response)
					{
						facebookBtn.transform.Find("FacebookConnectedText").GetComponent<Text>().text = Translation.GetText("settings-disconnected");
						facebookBtn.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f);
					});
				}
			});
			// Set at once, before the asynchronous disconnect completes.
			gm.FacebookSkipToggle = false;
		}
		else if (GameManager.instance.HasEverConnectedFacebook())
		{
			Debug.Log("Settings.FacebookConnectToggle user is not connected, signing them in");
			// Both not-connected paths close every modal and hide the social sub-tabs. They then
			// switch to the clan social tab and draw the social page, passing whether the club has
			// a clan (clanID not 0).
			ModalController.Instance().closeAllModals();
			gm.FacebookSkipToggle = false;
			clan.viewFriendlyPickerIntent = false;
			socialTabs.SetActive(false);
			GameManager.instance.SwitchToClanSocialTab();
			clan.DrawSocialPage(gm.gameData.clanData.clanID != 0);
		}
		else
		{
			Debug.Log("Settings.FacebookConnectToggle user is not connected, nor previously, taking them to the clan social page");
			ModalController.Instance().closeAllModals();
			gm.FacebookSkipToggle = false;
			clan.viewFriendlyPickerIntent = false;
			socialTabs.SetActive(false);
			GameManager.instance.SwitchToClanSocialTab();
			clan.DrawSocialPage(gm.gameData.clanData.clanID != 0);
		}
	}

	public void ShowCredits()
	{
		GameObject gameObject = GameObject.Find("OverlayCanvas");
		// Each call adds a new clone under OverlayCanvas, and clicking the panel itself destroys
		// that clone.
		GameObject creditPanelClone = UnityEngine.Object.Instantiate(creditsPanel, gameObject.transform, false);
		Button component = creditPanelClone.GetComponent<Button>();
		component.onClick.AddListener(delegate
		{
			DestroyCreditPanel(creditPanelClone);
		});
		Button component2 = creditPanelClone.transform.Find("Names/CreditsButton").GetComponent<Button>();
		component2.onClick.AddListener(delegate
		{
			// The credits button opens an external disclaimer page in the browser.
			Application.OpenURL("http://sports-game.example/disclaimer");
		});
	}

	private void DestroyCreditPanel(GameObject creditPanelClone)
	{
		UnityEngine.Object.Destroy(creditPanelClone);
	}
}
