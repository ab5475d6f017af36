/*
 * Drives the club overlay's league pack panels, Facebook pack and invite rewards, clan friendly
 * hosting, and the tabs shown when the player is not in a club. DrawClanLeaguePack turns a goal
 * total into a reward level through the config level tables, then compares server-adjusted Unix
 * time with goalCountTime to pick the collect, open or countdown panel. The open panel's button
 * calls ClaimLeaguePack, whose callback redraws the panels from saved data. Each claim first shows
 * the pack-opening screen, then posts a postaction through this object's AjaxRequest and hands the
 * reply to the game manager. Hosting and cancelling a friendly switch the hostingFriendly flag,
 * the club heading button and every friendly message button together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public partial class Clan : MonoBehaviour {

	/// <summary>
	/// Shows the league pack panel that fits the time window and goal level. A negative
	/// goalCountTotal (the default) reads total, claimed flag, time and count from saved clan data;
	/// a caller-supplied total leaves goalCountClaimed at 1 and goalCount at 0, so the tooltip
	/// setup and the open-pack claim button are never reached. The window start always comes from
	/// saved data. Sets gm.leaguePackCollect and gm.leaguePackStart for other code to read.
	/// </summary>
	public void DrawClanLeaguePack(GameObject clanOverLay, int goalCountTotal = -1){
		DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		// Seconds since the Unix epoch, shifted by gm.serverTimeDifference so they can be compared
		// with the saved goalCountTime.
		int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds + gm.serverTimeDifference;

		int goalCountClaimed = 1;
		int goalCountTime = gm.gameData.clanData.goalCountTime;
		int goalCount = 0;
		bool takeFromSave = true;
		if(goalCountTotal >= 0){
			takeFromSave = false;
		}else{
			goalCountTotal = gm.gameData.clanData.goalCountTotal;
			goalCountClaimed = gm.gameData.clanData.goalCountClaimed;
			goalCountTime = gm.gameData.clanData.goalCountTime;
			goalCount = gm.gameData.clanData.goalCount;
		}

		// Every label below is set on all three panels on each call, whichever panel ends up
		// visible.
		GameObject leaguePackPanelOpen = clanOverLay.transform.Find("LeaguePackPanelOpen").gameObject;
		GameObject leaguePackPanelCollect = clanOverLay.transform.Find("LeaguePackPanelCollect").gameObject;
		GameObject leaguePackPanelCountdown = clanOverLay.transform.Find ("LeaguePackPanelCountdown").gameObject;

		leaguePackPanelCollect.transform.Find ("LeaguePackTitle").GetComponent<Text> ().text = Translation.GetText ("league-pack");
		leaguePackPanelCollect.transform.Find("Ends In Panel").Find("EndsInText").GetComponent<Text> ().text = Translation.GetText ("league-pack-ends-in");
		leaguePackPanelCollect.transform.Find("Rewards").Find("Rewards Text").GetComponent<Text> ().text = Translation.GetText ("league-pack-next-reward");

		leaguePackPanelOpen.transform.Find ("Image").Find ("LeaguePackTitle").GetComponent<Text> ().text = Translation.GetText ("league-pack");
		leaguePackPanelOpen.transform.Find ("Image").Find ("open").GetComponent<Text> ().text = Translation.GetText ("open").ToUpper ();
		leaguePackPanelOpen.transform.Find("Rewards").Find("Rewards Text").GetComponent<Text> ().text = Translation.GetText ("league-pack-your-reward");

		leaguePackPanelCountdown.transform.Find ("LeaguePackTitle").GetComponent<Text> ().text = Translation.GetText ("league-pack");
		leaguePackPanelCountdown.transform.Find ("Starts In Panel").Find ("EndsInText").GetComponent<Text> ().text = Translation.GetText ("league-pack-starts-in");

		bool packPastExpiryTime = false;
		int goals = goalCountTotal;
		int current = 0;
		int displayed = 0;
		// current counts the totalLevel thresholds the goal total strictly exceeds. Example:
		// totalLevel {5, 15, 30} and 20 goals give current 2, because 20 is above 5 and 15 but not
		// 30. A total of 0 or less leaves current at 0.
		if (goals > 0) {
			for (int i = 0; i < gm.configData.configLeaguePackData.totalLevel.Length; i++) {
				if (goals > gm.configData.configLeaguePackData.totalLevel [i]) {
					current++;
				}
			}
		}
		// Starts as the raw total and, further down, becomes the goals earned since the last
		// passed threshold, which feeds the progress text and bar.
		int goalProgressSinceStart = goals;

		// Passing more than 12 thresholds caps the level at 12. The label switches to "your
		// reward", progress is set to a full level, and the pack counts as past expiry, which
		// skips the collect window and lands in the open branch.
		if (current > 12) {
			displayed = 12;
			current = 12;
			leaguePackPanelCollect.transform.Find ("Rewards").Find ("Rewards Text").GetComponent<Text> ().text = Translation.GetText ("league-pack-your-reward");
			goalProgressSinceStart = gm.configData.configLeaguePackData.increaseLevel [current];
			packPastExpiryTime = true;
		} else {
			// displayed is the last level already reached, one below current. Continuing the
			// example, current 2 gives displayed 1 and progress 20 minus 15 = 5, shown against
			// increaseLevel[2]. With current 0 displayed is -1, and every use of displayed below
			// sits behind a check that current is at least 1.
			displayed = current - 1;
			if (current > 0) {
				goalProgressSinceStart = goals - gm.configData.configLeaguePackData.totalLevel [displayed];
			}
		}

		//To draw packs, we need to be within reward window
		if(cur_time < goalCountTime + (3600 * 24 * 3) && !packPastExpiryTime){
			// Collect window: from goalCountTime until 3 days (259200 seconds) after it, while the
			// level cap has not been hit.
			gm.leaguePackCollect = true;
			gm.leaguePackStart = true;

			leaguePackPanelOpen.SetActive(false); //Close Open Panel
			leaguePackPanelCountdown.SetActive(false); //Close Countdown Panel

			Transform infoTrans = leaguePackPanelCollect.transform.Find ("PackImage").transform;

			// The pack image tooltip is only rebuilt from saved data. With no goals yet it
			// explains club goals, with a level reached it lists that level's rewards, and
			// otherwise it names the first threshold.
			if(takeFromSave){

				if(goalCount == 0){

					GameObject leguePackToolTip = ToolTipController.Instance().CreateToolTip(Translation.GetText("league-pack-club-goals"),infoTrans);
					// Old listeners are removed first so redrawing does not stack one more tooltip
					// handler on each call.
					leaguePackPanelCollect.transform.Find ("PackImage").GetComponent<Button>().onClick.RemoveAllListeners();
					leaguePackPanelCollect.transform.Find ("PackImage").GetComponent<Button>().onClick.AddListener(()=>{
						ToolTipController.Instance().ShowToolTip(leguePackToolTip,infoTrans);
					});

				}else if(current > 0){

					GameObject leguePackToolTip = ToolTipController.Instance().CreateToolTip(infoTrans,100);

					// Fills the tooltip with the rewards for the level already reached
					// (displayed), while the panel's own Rewards row further down shows the next
					// level (current).
					GameObject packRewards = Instantiate(leaguePackRewardTooltip,leguePackToolTip.transform.Find("TTPanel"),false);
					leaguePackPanelCollect.transform.Find ("PackImage").GetComponent<Button>().onClick.RemoveAllListeners();
					leaguePackPanelCollect.transform.Find ("PackImage").GetComponent<Button>().onClick.AddListener(()=>{
						ToolTipController.Instance().ShowToolTip(leguePackToolTip,infoTrans);
					});

					packRewards.transform.Find("Rewards Text").GetComponent<Text> ().text = Translation.GetText ("league-pack-your-reward");
					packRewards.transform.Find("ContainsText").GetComponent<Text>().text = Translation.GetText("PackModel-contains-at-least");
					packRewards.transform.Find("Coin Total").GetComponent<Text> ().text = "+" + Util.NumberFormatter(gm.configData.configLeaguePackData.cash[displayed]);
					packRewards.transform.Find("Card Total").GetComponent<Text> ().text = "+" + Util.NumberFormatter(gm.configData.configLeaguePackData.allXP[displayed]);

					// An elite reward above zero uses the panel that shows both elite and superb
					// amounts; otherwise only the superb-only panel is kept.
					if (gm.configData.configLeaguePackData.eliteXP [displayed] > 0) {
						packRewards.transform.Find("SuperbPanel").gameObject.SetActive(false);
						packRewards.transform.Find("SuperbElitePanel").Find("PackModel-CardGuaranteeEliteText").GetComponent<Text> ().text = "+" + Util.NumberFormatter(gm.configData.configLeaguePackData.eliteXP[displayed]);
						packRewards.transform.Find("SuperbElitePanel").Find("PackModel-CardGuaranteeSuperbText").GetComponent<Text>().text = "+" + Util.NumberFormatter(gm.configData.configLeaguePackData.superbXP[displayed]);
					} else {
						packRewards.transform.Find("SuperbElitePanel").gameObject.SetActive(false);
						packRewards.transform.Find("SuperbPanel").Find("PackModel-CardGuaranteeSuperbText").GetComponent<Text>().text = "+" + Util.NumberFormatter(gm.configData.configLeaguePackData.superbXP[displayed]);
					}

				}else{

					string replacementText = Translation.GetText("league-pack-league-goals");
					string output = "";
					// The {number} placeholder in the translated text is replaced with the first
					// threshold, the number of goals needed to earn the first level.
					output = replacementText.Replace("{number}", gm.configData.configLeaguePackData.totalLevel[0].ToString());

					GameObject leguePackToolTip = ToolTipController.Instance().CreateToolTip(output,infoTrans);
					leaguePackPanelCollect.transform.Find ("PackImage").GetComponent<Button>().onClick.RemoveAllListeners();
					leaguePackPanelCollect.transform.Find ("PackImage").GetComponent<Button>().onClick.AddListener(()=>{
						ToolTipController.Instance().ShowToolTip(leguePackToolTip,infoTrans);
					});
				}
			}

			// The Rewards row shows what the next level (index current) would give.
			leaguePackPanelCollect.transform.Find("Rewards").Find("Coin Total").GetComponent<Text> ().text = "+" + Util.NumberFormatter(gm.configData.configLeaguePackData.cash[current]);
			leaguePackPanelCollect.transform.Find("Rewards").Find("Card Total").GetComponent<Text> ().text = "+" + Util.NumberFormatter(gm.configData.configLeaguePackData.allXP[current]);

			if (displayed == current) {
				leaguePackPanelCollect.transform.Find ("CardAmount").GetComponent<Text> ().text = gm.configData.configLeaguePackData.totalLevel.Length.ToString() + "/" + gm.configData.configLeaguePackData.totalLevel.Length.ToString();

				leaguePackPanelCollect.transform.Find ("ProgAmount").GetComponent<Text> ().text = Translation.GetText ("completed");
			} else {
				// Shows levels reached out of the number of levels in totalLevel, and the goals
				// since the last threshold out of the goals that level requires.
				leaguePackPanelCollect.transform.Find ("CardAmount").GetComponent<Text> ().text = current.ToString() + "/" + gm.configData.configLeaguePackData.totalLevel.Length.ToString();

				leaguePackPanelCollect.transform.Find ("ProgAmount").GetComponent<Text> ().text = goalProgressSinceStart.ToString() + " / " + gm.configData.configLeaguePackData.increaseLevel[current].ToString();
			}

			RectTransform leagueProgress = leaguePackPanelCollect.transform.Find("ProgressBarOuter").GetComponent<RectTransform> ();
			RectTransform leagueProgressInner = leaguePackPanelCollect.transform.Find("ProgressBarOuter").Find("Image").GetComponent<RectTransform>();
			float progressWidth = leagueProgress.GetComponent<RectTransform>().rect.width;

			float progressPercent = 1F;
			// Fraction of the current level's goals already earned. For example, 5 of 10 gives
			// 0.5, so the bar is drawn at half the outer bar's width.
			progressPercent = (float)goalProgressSinceStart / gm.configData.configLeaguePackData.increaseLevel[current];
			// A fraction of 1 or more is drawn at 0.96 of the width rather than full width.
			progressPercent = progressPercent >= 1F ? .96F : progressPercent;
			leagueProgressInner.sizeDelta = new Vector2 (progressWidth * progressPercent, leagueProgressInner.sizeDelta.y);
			// The SpriteRenderer size is set to match, since the inner bar's visible width comes
			// from the sprite as well as the RectTransform.
			leagueProgressInner.GetComponent<SpriteRenderer> ().size = new Vector2 (progressWidth * progressPercent, leagueProgressInner.GetComponent<SpriteRenderer> ().size.y);

		} else if (cur_time < goalCountTime + (3600 * 24 * 6) || packPastExpiryTime) {
			gm.leaguePackCollect = false;

			leaguePackPanelCountdown.SetActive(false); //Close Countdown Panel
			leaguePackPanelCollect.SetActive(false); //Close Collect Panel

			// The open panel stays up only for an unclaimed pack with goals above the first
			// threshold. That threshold check makes current at least 1, so displayed is a valid
			// index for the reward amounts.
			if (goalCountClaimed == 0 && goalCountTotal > gm.configData.configLeaguePackData.totalLevel [0] && goalCount > 0) {
				leaguePackPanelOpen.transform.Find("Rewards").Find("Coin Total").GetComponent<Text> ().text = "+" + Util.NumberFormatter(gm.configData.configLeaguePackData.cash[displayed]);
				leaguePackPanelOpen.transform.Find("Rewards").Find("Card Total").GetComponent<Text> ().text = "+" + Util.NumberFormatter(gm.configData.configLeaguePackData.allXP[displayed]);

				Button theButton = leaguePackPanelOpen.transform.Find ("Image").GetComponent<Button> ();
				theButton.onClick.RemoveAllListeners ();
				theButton.onClick.AddListener (() => {
					// The claim goes to the server only when the player presses the pack image.
					this.ClaimLeaguePack ();
				});
			} else {
				leaguePackPanelOpen.SetActive (false);

				// The countdown panel is shown only when the overlay passed in is the one named
				// LeaguePackPanel; for other overlays all three panels stay hidden.
				if (clanOverLay.name == "LeaguePackPanel") {
					leaguePackPanelCountdown.SetActive (true);
				}
			}
		} else {
			// More than 6 days after goalCountTime: both the collect and open panels are hidden.
			gm.leaguePackCollect = false;
			gm.leaguePackStart = true;

			leaguePackPanelCollect.SetActive(false); //Close Collect Panel
			leaguePackPanelOpen.SetActive(false); //Close Open Panel
		}
	}

	public IEnumerator ClaimFBPackCoroutine(){

		// Waits half a second of scaled game time before claiming.
		yield return new WaitForSeconds (0.5f);

		ClaimFBPack ();

	}

	/// <summary>
	/// Clears the pack-ready and special-offer flags and shows the pack-opening screen before the
	/// request is sent, so the animation plays while the server answers.
	/// </summary>
	public void ClaimFBPack(){
		gm.packReady = false;
		gm.specialOfferOpenPack = false;

		gm.packOpening.DrawPackOpeningScreen(5, false);
		gm.PlayClip(gm.mac.Pack_Open,false);

		Util.DebugLog ("ClaimFBPack: sending off request");
		AjaxRequest ajaxRequest = base.gameObject.GetComponent<AjaxRequest> ();
		Dictionary<string, string> postData = new Dictionary<string, string> ();

		postData.Add ("postaction", "claimFBPack");

		// ClaimFBPackCallback receives the reply.
		ajaxRequest.Post (postData, ClaimFBPackCallback);
	}

	public void ClaimFBPackCallback(UnityEngine.Networking.UnityWebRequest response) {
		Util.DebugLog ("ClaimFBPackCallback: back from request");
		// Shows the top bar for 10 seconds so the balance change from the pack is visible.
		GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ShowTopBarForDuration(10f);
		gm.buyPackCallback (response);

		// Marks the Facebook connect free pack as claimed once any reply has come back; the
		// response contents are not checked here.
		GameManager.instance.SetFacebookConnectFreePackClaimed();
	}

	/// <summary>
	/// Asks the server for the reward tied to one accepted invite. The request and invited customer
	/// ids are both sent so the reply can echo them back to the callback.
	/// </summary>
	public void ClaimFBInviteReward(string requestID, string customerID){
		AjaxRequest ajaxRequest = base.gameObject.GetComponent<AjaxRequest> ();
		Dictionary<string, string> postData = new Dictionary<string, string> ();

		postData.Add ("postaction", "claimFBInviteReward");
		postData.Add ("requestid", requestID);
		postData.Add ("invitedcustid", customerID);

		ajaxRequest.Post (postData, ClaimFBInviteRewardCallback);
	}

	public void ClaimFBInviteRewardCallback(UnityEngine.Networking.UnityWebRequest response) {
		// The JSON reply carries success, requestid and invitedcustid; nothing changes unless
		// success is true.
		JSONNode data = JSON.Parse (response.downloadHandler.text);
		string requestid = (string)data ["requestid"];

		if (data ["success"].AsBool == true) {
			// This local gm hides the class field and points at the GameManager singleton.
			GameManager gm = GameManager.instance;

			int previousValue = gm.gameData.clubData.cash;
			// The invite reward is a fixed 250 cash, added locally to the current balance.
			int newValue = previousValue + 250;

			GameObject thePanel = GameObject.Find ("FacebookFriend-" + (string)data ["invitedcustid"]);
			GameObject hitBoxObject = GameObject.Find ("FacebookFriendHitBox-" + (string)data ["invitedcustid"]);
			// The friend row is updated only when both named objects for that customer are in the
			// scene, so the feedback plays only while the friends list is drawn. The saved data
			// below changes either way.
			if (thePanel != null && hitBoxObject != null) {
				GameObject rewardsButtonObject = thePanel.transform.Find ("RewardsPanelButton").gameObject;
				GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ShowTopBarForDuration(5f);
				gm.UpdateCashBalanceFeedback (previousValue, newValue, rewardsButtonObject);

				// Resets the row to the first background and hides its reward panel, so the reward
				// cannot be claimed from this row again.
				hitBoxObject.GetComponent<SpriteRenderer> ().sprite = rowBackgrounds [0];
				hitBoxObject.transform.Find ("RewardPanel").gameObject.SetActive (false);
			}

			FacebookAcceptedInvites acceptedInvites = gm.gameData.facebookIncentiveData.acceptedInvites;

			int removeIndex = -1;
			// requestID and facebookID are parallel lists, so the first matching request id gives
			// the index to remove from both. Removing from only one would shift the pairings. An
			// unknown id removes nothing.
			for(int i = 0; i<acceptedInvites.requestID.Count; i++){
				if(acceptedInvites.requestID [i] == requestid){
					removeIndex = i;
					break;
				}
			}

			if(removeIndex > -1){
				acceptedInvites.requestID.RemoveAt (removeIndex);
				acceptedInvites.facebookID.RemoveAt (removeIndex);
			}

			UpdateMsgNotificationImageForFacebook ();

			// The cash balance is stored last, so the feedback above animates from the old value
			// to the new one.
			gm.gameData.clubData.cash = newValue;
		}
	}

	//CLAIM THE ACTUAL LEAGUE PACK
	public void ClaimLeaguePack(){

		// Same order as ClaimFBPack: clear the pack flags, show the opening screen, then post the
		// request.
		gm.packReady = false;
		gm.specialOfferOpenPack = false;

		gm.packOpening.DrawPackOpeningScreen(10, false);
		gm.PlayClip(gm.mac.Pack_Open,false);

		Util.DebugLog ("ClaimLeaguePack: sending off request");
        AjaxRequest ajaxRequest = base.gameObject.GetComponent<AjaxRequest>();
		Dictionary<string, string> postData = new Dictionary<string, string> ();

		postData.Add ("postaction", "claimLeaguePack");

		ajaxRequest.Post (postData, ClaimLeaguePackCallback);
	}

	public void ClaimLeaguePackCallback(UnityEngine.Networking.UnityWebRequest response) {
		Util.DebugLog ("ClaimLeaguePackCallback: back from request");
		GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ShowTopBarForDuration(10f);
		gm.buyPackCallback (response);
		// Redraws from saved data with no goal total passed, so the panels can leave the open
		// state once the game manager has handled the claim.
		DrawClanLeaguePack (GameObject.Find("OverlayCanvas").transform.Find("ClubOverlay").gameObject);
	}

    /// <summary>
    /// Hosting shows the hosting panel and hides the default heading. The friendly button and nav
    /// bar sliding are turned on only when not hosting.
    /// </summary>
    public void ToggleClubScreenHostingFriendly(bool hosting){
		gm.clanPageHostingFriendly.SetActive(hosting);
		gm.clanPageHeadingDefault.SetActive(!hosting);
        ToggleClubScreenFriendlyInput(!hosting);
    }

    /// <summary>
    /// Points the club heading's friendly button at either opening the friendly modal or cancelling
    /// the hosted game. Listeners are cleared first so only one action is ever attached. Nav bar
    /// sliding follows the same flag, so the player cannot leave the screen while hosting.
    /// </summary>
    void ToggleClubScreenFriendlyInput(bool enabled){
		GameObject clubPageHeading = GameObject.Find("ClubOverlay").transform.Find("ClubHeading").transform.Find("Club-FriendlyMatch").gameObject;
		clubPageHeading.GetComponent<Button>().onClick.RemoveAllListeners();
		if(enabled){
			clubPageHeading.GetComponent<Button>().transform.Find("Text").GetComponent<Text>().text = Translation.GetText("friendly-match");
			clubPageHeading.GetComponent<Button>().onClick.AddListener(() =>
				{ModalController.Instance().ShowFriendlyModal(false,0);}
			);
		}else{
			clubPageHeading.GetComponent<Button>().transform.Find("Text").GetComponent<Text>().text = Translation.GetText("j-cancel");//cancel
			clubPageHeading.GetComponent<Button>().onClick.AddListener(() =>
				{CancelFriendlyGame(true);}
			);
		}
		gm.ToggleNavBarSlideEnabled(enabled);
	}

    /// <summary>
    /// Clears the hosting flag, cancels the Photon game and restores the club heading.
    /// deleteOnServer also deletes the club's friendly message through DeleteFriendlyMessage. The
    /// clan message delete always runs; it needs the PlayerPrefs string under that key to parse as
    /// an int, or int.Parse throws. Finally it turns the other friendly buttons back on.
    /// </summary>
    public void CancelFriendlyGame(bool deleteOnServer){
        hostingFriendly = false;
		GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().CancelFriendlyGame();
        ToggleClubScreenHostingFriendly(false);
        if(deleteOnServer){
			DeleteFriendlyMessage(gm.gameData.clubData.clubID);
        }
		StartCoroutine(DeleteClanFriendlyMessage(int.Parse(PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk"))));
        ToggleAllFriendlyMessageButtons(true);
    }

    /// <summary>
    /// Marks the game as hosted and locks the heading, then draws a local message right away. The
    /// message uses id 0, the current Unix time, the club's name and game points, and the bet
    /// amount. It disables every friendly join button and hands the game to Photon as a clan
    /// friendly.
    /// </summary>
    public void HostFriendlyGame(int arenaLevel, string message, int betAmount){
		hostingFriendly = true;
		ToggleClubScreenHostingFriendly(true);

		List<ClanMessages> messageList = new List<ClanMessages>();
		ClanMessages theMessage = new ClanMessages(
			message, int.Parse(PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk")), 0, gm.gameData.clubData.clubName, (int)(System.DateTime.UtcNow - epochStart).TotalSeconds, 5, null, betAmount
        );
		// The message id is set to 0 after construction, since the constructor does not take it.
		theMessage.clanMessageID = 0;
		theMessage.gamePoints = gm.gameData.clubData.gamePoints;

		messageList.Add(theMessage);
		// The draw call gets a one-item list holding just this message.
		DrawClanMessages (messageList, false);

		ToggleAllFriendlyMessageButtons(false);
		gm.clanPageHostingFriendly.SetActive(true);
		GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().HostFriendlyGame(arenaLevel, message, betAmount, FriendlyGameType.Clan, 0);
	}

    /// <summary>
    /// Swaps the enabled and disabled join buttons on each clan message. Messages without a
    /// FriendlyMatchButton child are skipped.
    /// </summary>
    void ToggleAllFriendlyMessageButtons(bool enable){
		Transform clanMessages = GameObject.Find("ClubsScreen/Club-InClubScreen/ScrollView/Viewport/Content").transform;//Individual Content
		foreach (Transform clanMessage in clanMessages) {
			Transform buttonChild = clanMessage.Find ("FriendlyMatchClanMessage/FriendlyMatchButton");
			if (buttonChild != null) {
                buttonChild.gameObject.SetActive (enable);
				clanMessage.Find("FriendlyMatchClanMessage/FriendlyMatchButtonDisabled").gameObject.SetActive(!enable);
			}
		}
	}

	/// <summary>
	/// Any tab value other than 0, 1, 2 or 4 hides all four panels, marks neither top tab active
	/// and still shows the club sub-tab row.
	/// </summary>
	public void SwitchNotInClanTabs(int tabClicked){
		//tab clicked values: 
		//0 = clubs
		//1 = create
		//2 = search
        //4 = social

		GameObject clubsScreen = GameObject.Find("ClubsScreen");

		GameObject clubTabs 		= clubsScreen.transform.Find("Club-Tabs").gameObject;
		GameObject clubSubTabs 		= clubsScreen.transform.Find("Club-SubTabs").gameObject;
		GameObject subClubTabs 		= clubSubTabs.transform.Find("ClanTabs").gameObject;
		GameObject subSocialTabs 	= clubSubTabs.transform.Find("SocialTabs").gameObject;

		GameObject notInClubScreen 	= clubsScreen.transform.Find("Club-NotInClubScreen").gameObject;
		GameObject bestClubsScreen 	= notInClubScreen.transform.Find("Club-BestClubs").gameObject;
		GameObject createClubScreen 	= notInClubScreen.transform.Find("Club-CreateClub").gameObject;
		GameObject searchClubScreen 	= searchPanel;
        GameObject socialClubScreen = socialPanel;

		clubsScreen.transform.Find("Club-CantJoinScreen").gameObject.SetActive(false);
		clubsScreen.transform.Find("Club-CantJoinScreen/ClubsLockedScreen").gameObject.SetActive(false);

		createClubScreen.transform.Find("Club-CreateClubButton").GetComponent<Image>().sprite = nonClickedButton;
        
		clubTabs.SetActive(true);
		clubSubTabs.SetActive(true);
		subClubTabs.SetActive(true);
		subSocialTabs.SetActive(false);


		// The Clubs top tab covers values 0 to 2, and the Friends tab covers 4.
		clubTabs.transform.Find("ClubsTab").GetComponent<Image>().sprite = tabClicked == 0 || tabClicked == 1 || tabClicked == 2 ? gm.activeTabBox : gm.inactiveTabBox;
		clubTabs.transform.Find("FriendsClubTab").GetComponent<Image>().sprite = tabClicked == 4 ? gm.activeTabBox : gm.inactiveTabBox;

		//Decide whether to show create and search tabs for clubs
		if (gm.gameData.clubData.level < 2) {
			subClubTabs.transform.Find ("ClubsTab").GetComponent<Image> ().sprite = gm.inactiveTabBox;
			subClubTabs.transform.Find ("CreateClubTab").GetComponent<Image> ().sprite = gm.inactiveTabBox;
			subClubTabs.transform.Find ("SearchClubTab").GetComponent<Image> ().sprite = gm.inactiveTabBox;

			subClubTabs.SetActive (false);
		} else {
			subClubTabs.transform.Find ("ClubsTab").GetComponent<Image> ().sprite = tabClicked == 0 ? gm.activeTabBox : gm.inactiveTabBox;
			subClubTabs.transform.Find ("CreateClubTab").GetComponent<Image> ().sprite = tabClicked == 1 ? gm.activeTabBox : gm.inactiveTabBox;
			subClubTabs.transform.Find ("SearchClubTab").GetComponent<Image> ().sprite = tabClicked == 2 ? gm.activeTabBox : gm.inactiveTabBox;
		}

		//Hide screens
        if (tabClicked == 4){
            Debug.Log("SwitchNotInClanTabs: SubClanTabs truning off tabClicked " + 4.ToString());
            notInClubScreen.SetActive(false);
            subClubTabs.SetActive(false);
            subSocialTabs.SetActive(true);
        }else{
            Debug.Log("SwitchNotInClanTabs: SubClanTabs truning ON tabClicked " + 4.ToString());
            notInClubScreen.SetActive(true);
			// Repeats the level check, because the sub-tab row was turned on unconditionally
			// above.
			if (gm.gameData.clubData.level < 2) {
				subClubTabs.SetActive (false);
			} else {
				subClubTabs.SetActive(true);
			}
            
            subSocialTabs.SetActive(false);
        }

		// Exactly one panel is active for each of the values 0, 1, 2 and 4.
		bestClubsScreen.SetActive((tabClicked == 0));
		createClubScreen.SetActive((tabClicked == 1));
		searchClubScreen.SetActive((tabClicked == 2));
        socialClubScreen.SetActive((tabClicked == 4));

        // The tab value is passed on so the social screen's Facebook leaderboard can respond to
        // the selected tab.
        LoadFacebookLeaderboardForSocialScreen(tabClicked);
	}

	/// <summary>
	/// Fills every not-in-club label from Translation and sets the starting tab colours, with Clubs
	/// active and Create and Search inactive. Runs once from SetupNotInClanScreens.
	/// </summary>
	void SetUpNotInClanScreenText(){
		GameObject clubsScreen = GameObject.Find("ClubsScreen");

		GameObject notInClubScreen 	= clubsScreen.transform.Find("Club-NotInClubScreen").gameObject;
		GameObject clubTabs 		= clubsScreen.transform.Find("Club-Tabs").gameObject;
        GameObject clubSubTabs      = clubsScreen.transform.Find("Club-SubTabs").gameObject;
		GameObject subClubTabs 		= clubSubTabs.transform.Find("ClanTabs").gameObject;
        GameObject subSocialTabs    = clubSubTabs.transform.Find("SocialTabs").gameObject;
        // Refers to the same Club-Tabs object as clubTabs.
        GameObject subClubTabs2      = clubsScreen.transform.Find("Club-Tabs").gameObject;


        subClubTabs.transform.Find("ClubsTab").GetComponentInChildren<Text>().text = Translation.GetText("club");//"Clubs";
		subClubTabs.transform.Find("CreateClubTab").GetComponentInChildren<Text>().text = Translation.GetText("create");//"Create";
		subClubTabs.transform.Find("SearchClubTab").GetComponentInChildren<Text>().text = Translation.GetText("search");//"Search";


		subClubTabs2.transform.Find("ClubsTab").GetComponent<SpriteRenderer>().color = activeTabColour;
		subClubTabs.transform.Find("ClubsTab").GetComponent<SpriteRenderer>().color = activeTabColour;
		subClubTabs.transform.Find("CreateClubTab").GetComponent<SpriteRenderer>().color = inactiveTabColour;
		subClubTabs.transform.Find("SearchClubTab").GetComponent<SpriteRenderer>().color = inactiveTabColour;

        // On platforms without friends support the Friends tab is hidden instead of labelled.
        if (gm.PlatformHasFriendsFunctionality)
        {
            subClubTabs2.transform.Find("FriendsClubTab").GetComponentInChildren<Text>().text = Translation.GetText("string-friends");//"Friends";
        }
        else
        {
            subClubTabs2.transform.Find("FriendsClubTab").gameObject.SetActive(false);
        }
        GameObject bestClubsScreen 	= notInClubScreen.transform.Find("Club-BestClubs").gameObject;

		bestClubsScreen.transform.Find("Club-BestClubHeading").GetComponentInChildren<Text>().text = Translation.GetText("club-heading");//"Clubs";
		bestClubsScreen.transform.Find("Club-BestClubHeadingDescription").GetComponentInChildren<Text>().text = Translation.GetText("club-heading-description");

		GameObject createClubScreen 	= notInClubScreen.transform.Find("Club-CreateClub").gameObject;

		createClubScreen.transform.Find("Club-CreateHeading").GetComponentInChildren<Text>().text = Translation.GetText("Club-create-heading");//"Create";
		createClubScreen.transform.Find("Club-NameHeading").GetComponent<Text>().text = Translation.GetText("club-name");//"Club name";
		createClubScreen.transform.Find("Club-NameInput").GetComponentInChildren<Text>().text = Translation.GetText("enter-name");//"Enter name";
		createClubScreen.transform.Find("Club-BadgeHeading").GetComponent<Text>().text = Translation.GetText("badge");//"Badge";
		createClubScreen.transform.Find("Club-HomeKitHeading").GetComponent<Text>().text = Translation.GetText("home-kit");//"Home Kit";
		createClubScreen.transform.Find("Club-DescriptionHeading").GetComponent<Text>().text = Translation.GetText("description");//"description";
		createClubScreen.transform.Find("Club-DescriptionInput").GetComponentInChildren<Text>().text = Translation.GetText("enter-text");//"Enter text";
		createClubScreen.transform.Find("Club-TypeHeading").GetComponent<Text>().text = Translation.GetText("type");//"Type";
		createClubScreen.transform.Find("Club-TrophiesHeading").GetComponent<Text>().text = Translation.GetText("required-trophies");//"Required Trophies";
		createClubScreen.transform.Find("Club-LocationHeading").GetComponent<Text>().text = Translation.GetText("location");//"Location";
		createClubScreen.transform.Find("Club-LocationBrowseButton").GetComponentInChildren<Text>().text = Translation.GetText("browse");//"Browse";


		// The search field's placeholder reuses the enter-name text.
		GameObject placeHolder = searchPanel.transform.Find("InputField").transform.Find("Placeholder").gameObject;

		placeHolder.GetComponent<Text>().text = Translation.GetText("enter-name");//"Enter name";
	}

	/// <summary>
	/// Draws the best-suited, create, search and social pages, then sets their text, then selects
	/// tab 0 last so panel visibility is decided after everything is drawn.
	/// </summary>
	public void SetupNotInClanScreens(){
		GameObject notInClubScreen 	= GameObject.Find("ClubsScreen").transform.Find("Club-NotInClubScreen").gameObject;

		DrawBestSuitedClansPage (notInClubScreen);
		// The best clubs shown are the server's list of the moment (topClans), drawn again when it comes.
		GetBestClansList ();
		DrawCreateClanPage (notInClubScreen);
		DrawSearchClanPage (notInClubScreen);
        // The social page is told whether the player's saved clan id is non-zero.
        DrawSocialPage(gm.gameData.clanData.clanID != 0);

        SetUpNotInClanScreenText ();
		SwitchNotInClanTabs (0);
	}
}
