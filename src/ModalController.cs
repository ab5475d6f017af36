using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms.GameCenter;

public partial class ModalController : MonoBehaviour {

	void HostFriendly(int arenaLevel, bool directRequest, int requestedId = 0)
	{
		GameManager gm = GameObject.Find ("GameManager").GetComponent<GameManager>();
		string message = string.Empty;
		GameObject messageContainer = GameObject.Find ("FriendlyModalMessage");
		if (messageContainer != null) {
			message = messageContainer.transform.Find ("Text").GetComponent<Text> ().text;
		}
			
		int betAmount = 0;
		// The fee applies only while the bet panel is shown. When it is hidden the match is hosted
		// free, whatever index is selected.
		if (betPanel.activeInHierarchy) {
            betAmount = betAmounts[selectedBetAmountIndex];
		}


            // A fee of zero always passes, so a free friendly never needs cash. Otherwise the fee
            // must not exceed the club's cash; 500 against 500 cash is allowed.
            if (betAmount == 0 || betAmount <= gm.gameData.clubData.cash) {

			if (directRequest) {
				SendDirectFriendlyRequest (requestedId, betAmount);
			} else {
				// Club-wide friendlies go through Clan and then switch to screen 1. Direct
				// requests keep the modal open and show the loading panel instead.
				GameObject clubGo = GameObject.Find ("Clan");
				Clan club = clubGo.GetComponent<Clan> ();
				club.HostFriendlyGame (selectedFriendlyArena, message, betAmount);
				closeModal ();
				if (GameObject.Find ("ScreenScroller").GetComponent<ScreenController> ().currentScreen != 1) {
					GameObject.Find ("ScreenScroller").GetComponent<ScreenController> ().MoveToScreen (1);
				}
			}

		} else {
			string title = Translation.GetText("not-enough-cash");
			string message2 = Translation.GetText("youre-out-of-cash-message");
			string positiveButtonMessage = Translation.GetText("go-to-shop");

			showNoCreditsModal(title, message2, positiveButtonMessage); 
		} 
	}

	private void SendDirectFriendlyRequest(int requestedId, int betAmount) {
		friendlyRequestedCid = requestedId;

		// The arena and fee controls are hidden so they can't be changed while the request is
		// pending.
		GameObject.Find ("FriendlyModal(Clone)").transform.Find ("BottomPanel").gameObject.SetActive(false);
		GameObject.Find ("FriendlyModal(Clone)").transform.Find ("InfoText").gameObject.SetActive(false);
		GameObject.Find ("FriendlyModal(Clone)").transform.Find ("FriendlyModalArenaLevelText").gameObject.SetActive(false);
		friendlyModalLoadingPanel.SetActive (true);
		// A listener is added on every call and never removed. Each extra call adds another
		// cancel-and-close handler to the same button.
		friendlyModalLoadingPanel.transform.Find ("LoadingCancelButton").GetComponent<Button> ().onClick.AddListener(delegate {CancelDirectFriendlyGame();closeModal();});

		friendlyModalLoadingPanel.transform.Find ("LoadingCancelButton").GetComponentInChildren<Text>().text = Translation.GetText("j-cancel");
		friendlyModalLoadingPanel.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText("loading");

        PhotonMultiplayer multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
        multiplayer.HostFriendlyGame(selectedFriendlyArena, string.Empty, betAmount, FriendlyGameType.Direct, requestedId);
	}

	void SendDirectFriendlyRequestCallback(UnityWebRequest response)
	{

	}

	void RejectDirectFriendlyGame() {
		PhotonMultiplayer multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

		// With no requester id (zero or less), no reject is posted.
		if (friendlyRequesterCid > 0) {
			AjaxRequest request  = this.gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> args = new Dictionary<string, string> ();
			args.Add ("postaction", "rejectDirectFriendly");
			args.Add ("requesterCid", friendlyRequesterCid.ToString());

            request.Post(args, CancelDirectFriendlyGameCallback);

		}
	}

	void CancelDirectFriendlyGame() {


		PhotonMultiplayer multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

		// Only a direct friendly has a server-side request to withdraw. For any other game type
		// this does nothing, not even the Photon cancel.
		if (multiplayer.FriendlyGameType == FriendlyGameType.Direct) {
			// The server is told only when a target club id was set (greater than zero). The
			// Photon game is cancelled either way.
			if (friendlyRequestedCid > 0) {
				AjaxRequest request  = this.gameObject.AddComponent<AjaxRequest>();
				Dictionary<string, string> args = new Dictionary<string, string> ();
				args.Add ("postaction", "cancelDirectFriendly");
				args.Add ("requestedCid", friendlyRequestedCid.ToString());

                request.Post(args, CancelDirectFriendlyGameCallback);

			}
			multiplayer.CancelFriendlyGame();
		}
	}

	void CancelDirectFriendlyGameCallback(UnityWebRequest response) {

	}

	/// <summary>
	/// The index is clamped to 0..Count-1 and doesn't wrap. At either end the same amount is shown
	/// again.
	/// </summary>
	void SelectNextFriendlyBetAmount(bool previous) {
		if (previous) {
			if (selectedBetAmountIndex > 0) {                
                selectedBetAmountIndex--;
            }
            
        } else {
            if (selectedBetAmountIndex < betAmounts.Count-1) {                
                selectedBetAmountIndex++;
            }
		}

        SelectBetAmount(selectedBetAmountIndex);
	}

	void SelectBetAmount(int index) {
        int betAmount = betAmounts[index];        

        betPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("entry-fee") + ": " + betAmount.ToString();
	}
		
	void SelectFriendlyArena(int level) {
		string arenaName = Util.GetArenaName(level);
		string arenaLevel = Util.GetArenaLevelName(level);
		GameObject.Find ("OverlayCanvas/ModalPanel(Clone)/FriendlyModal(Clone)/BottomPanel/FriendlyModalArenaName").GetComponentInChildren<Text>().text = arenaName;
		GameObject.Find ("OverlayCanvas/ModalPanel(Clone)/FriendlyModal(Clone)/FriendlyModalArenaLevelText").GetComponentInChildren<Text>().text = arenaLevel;
		// The arena is stored only after both labels are set, so HostFriendly sends the arena that
		// is shown.
		selectedFriendlyArena = level;
	}

	/// <summary>
	/// The arena wraps between 1 and the level reached from gamePoints. For example, with level 4,
	/// next from 4 gives 1 and previous from 1 gives 4.
	/// </summary>
	void SelectNextFriendlyArena(bool previousArena) {
		GameObject gameManagerGo = GameObject.Find ("GameManager");
		GameManager gameManager = gameManagerGo.GetComponent<GameManager> ();

		int arenaLevel = Util.GetArenaLevel (gameManager.gameData.clubData.gamePoints);
		if (previousArena) {
			if (selectedFriendlyArena == 1) {
				selectedFriendlyArena = arenaLevel;
			} else {
				selectedFriendlyArena--;
			}
		} else {
			if (selectedFriendlyArena == arenaLevel) {
				selectedFriendlyArena = 1;
			} else {
				selectedFriendlyArena++;
			}
		}
		SelectFriendlyArena (selectedFriendlyArena);
	}

	void PlayReplay(int index) {
		PhotonMultiplayer multiplayer = GameObject.Find ("Multiplayer").GetComponent<PhotonMultiplayer> ();

		// The index must be within fixtureData. It selects the fixture whose ParsedFixtureID and
		// RoomID are replayed.
		multiplayer.PlayReplay (gm.gameData.fixtureData [index].ParsedFixtureID,gm.gameData.fixtureData[index].RoomID);
	}
		
	/// <summary>
	/// Tries the app deep link first, then waits one second. If the app opened, OnApplicationPause
	/// sets leftApp while the game is paused. If it is still false, the browser page is opened
	/// instead.
	/// </summary>
	IEnumerator OpenFacebookPage(){
		Util.DebugLog ("OpenFacebookPage ");

		if (Util.IsGameLevelOnePublished ()) {
			Application.OpenURL ("fb://page/100000000000001");
		} else {
			Application.OpenURL("fb://page/100000000000002");
		}
		// The wait has to be long enough for the OS to pause the game when it switches to the app.
		// A slower switch would also open the browser page.
		yield return new WaitForSeconds(1);
        
        if (leftApp) { // Facebook app is open
            Util.DebugLog ("leftApp == true ");
			leftApp = false;
		} else { // Facebook app is not installed
            Util.DebugLog ("leftApp == false ");
			if (Util.IsGameLevelOnePublished()) {				
				Application.OpenURL("https://www.facebook.com/examplepageone/");
			} else {				
				Application.OpenURL("https://www.facebook.com/examplepagetwo");
			}            
        }
	}

    /// <summary>
    /// Any pause sets this flag, not only one caused by a deep link. The Open*Page coroutines read
    /// it after their one-second wait and reset it to false.
    /// </summary>
    void OnApplicationPause()
    {
        leftApp = true;
    }

	IEnumerator OpenTwitterPage(){
		Application.OpenURL("twitter://user?screen_name=examplepagethree");
        yield return new WaitForSeconds(1);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://www.twitter.com/examplepagethree");
        }
    }

	IEnumerator OpenInstagramPage(){
        if (Util.IsGameLevelOnePublished()){
		    Application.OpenURL("instagram://user?username=examplepageone");
        }else{
            Application.OpenURL("instagram://user?username=examplepagetwo");
        }
        yield return new WaitForSeconds(1);
        if (leftApp) { // Instagram app is open
            Util.DebugLog("leftApp == true ");
            leftApp = false;
        } else { // Instagram app is not installed
            Util.DebugLog("leftApp == false ");
			if (Util.IsGameLevelOnePublished()) {				
                Application.OpenURL("https://www.instagram.com/examplepageone");
            } else {				
                Application.OpenURL("https://www.instagram.com/examplepagetwo/");
            }  
		}
	}

	public void OpenYoutubePage(){
		Application.OpenURL ("https://www.youtube.com/channel/UCexamplechannel0000000/featured");
	}

	public void OpenPage(string VideoUrl) {
		Application.OpenURL (VideoUrl);
	
	}


}
