/*
 * Shop prices, the info badge count, the shop's special-offer layout, the Facebook connect
 * incentive, challenge reward claims and several countdown timers for the GameManager. Most
 * methods read and write the shared gameData, and find their UI by scene hierarchy path, so they
 * depend on those object names and on which objects are active. Server calls go through an
 * AjaxRequest component added to this GameObject, and its callback writes the reply back into
 * gameData before the screen is redrawn. The countdown methods take the current time as whole
 * seconds in date_now and compare it with stored timer fields, splitting the gap into days, hours,
 * minutes and seconds for display.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class GameManager : MonoBehaviour {

    /// <summary>
    /// Coroutine that waits three seconds of scaled game time and then calls goToWayofArena on the
    /// gotoWayOfArena singleton. It must be started with StartCoroutine, because calling it
    /// directly only creates the iterator and runs nothing.
    /// </summary>
    System.Collections.IEnumerator changeToWayofArenaDelay()
    {
        yield return new WaitForSeconds(3.0f);
        gotoWayOfArena.instance.goToWayofArena();
    }

  /// <summary>
  /// Maps a shop product id to its credit amount in gameData.shopCreditAmounts, using indices 0 to
  /// 5 in the same order as the draw methods below. For example "credits_vault" returns entry 4.
  /// Any unknown id falls through to the default label, which shares the fistful case, so it
  /// returns entry 0.
  /// </summary>
  public int GetShopProductCreditsAmount(string id) {

    switch(id) {
			case "credits_fistful":
      default:
        return gameData.shopCreditAmounts[0];
			case "credits_wallet":
        return gameData.shopCreditAmounts[1];
			case "credits_stack":
        return gameData.shopCreditAmounts[2];
			case "credits_briefcase":
        return gameData.shopCreditAmounts[3];
			case "credits_vault":
        return gameData.shopCreditAmounts[4];
			case "credits_mountain":
        return gameData.shopCreditAmounts[5];
    }
  }

  /// <summary>
  /// The six ids and indices here match GetShopProductCreditsAmount. The index picks both the price
  /// entry and the translation key "credits1" to "credits6".
  /// </summary>
  void DrawShopPricesNonMobile () {
    DrawShopPriceNonMobile("credits_fistful", 0);
    DrawShopPriceNonMobile("credits_wallet", 1);
    DrawShopPriceNonMobile("credits_stack", 2);
    DrawShopPriceNonMobile("credits_briefcase", 3);
    DrawShopPriceNonMobile("credits_vault", 4);
    DrawShopPriceNonMobile("credits_mountain", 5);
  }

  /// <summary>
  /// Looks up the shop section by its full path on every call. The title is always set. The price
  /// text is only written when shopPricesData has an entry at priceIndex, so a null or short array
  /// leaves the old price text unchanged. For example, priceIndex 2 uses the key "credits3".
  /// </summary>
  void DrawShopPriceNonMobile (string creditsName, int priceIndex) {
    
    Transform CoinsBuySection = GameObject.Find("GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content/CoinsBuySection").transform;
    Transform priceElement = CoinsBuySection.Find(creditsName);

    Text title = priceElement.Find("TitleText").GetComponent<Text>();
    title.text = Translation.GetText("credits" + (priceIndex+1).ToString());

    if (gameData.shopPricesData != null && gameData.shopPricesData.Length > priceIndex) {

      string currency = "";
			// Chooses a symbol to put before the number. USD, GBP and EUR get "$", "£" and "€",
			// while KRD and any code not listed get no prefix, so only the number is shown. For
			// example USD with a price of 4.99 gives "$4.99".
			switch (gameData.currencyCode) {
				case "USD":
					currency = "$";
					break;
				case "GBP":
					currency = "£";
					break;
				case "EUR":
					currency = "€";
					break;
				case "KRD":
					currency = "";
					break;
			}

      Text price = priceElement.Find("PriceText").GetComponent<Text> ();
      price.text = currency + gameData.shopPricesData[priceIndex].ToString();

    }
  }

  /// <summary>
  /// Facebook variant of the price drawing. It uses the same ids and indices but shows the number
  /// followed by the user's currency code instead of a symbol prefix.
  /// </summary>
  void DrawShopPricesFacebook () {
		DrawShopPriceFacebook ("credits_fistful", 0);
		DrawShopPriceFacebook ("credits_wallet", 1);
		DrawShopPriceFacebook ("credits_stack", 2);
		DrawShopPriceFacebook ("credits_briefcase", 3);
		DrawShopPriceFacebook ("credits_vault", 4);
		DrawShopPriceFacebook ("credits_mountain", 5);
  }

  /// <summary>
  /// Finds the same title and price elements as the non-mobile version, and also skips the price
  /// when shopPricesData has no entry at priceIndex.
  /// </summary>
  void DrawShopPriceFacebook (string creditsName, int priceIndex) {
    
    Transform CoinsBuySection = GameObject.Find("GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content/CoinsBuySection").transform;
    Transform priceElement = CoinsBuySection.Find(creditsName);

    Text title = priceElement.Find("TitleText").GetComponent<Text>();
    title.text = Translation.GetText("credits" + (priceIndex+1).ToString());

    if (gameData.shopPricesData != null && gameData.shopPricesData.Length > priceIndex) {

      float value = gameData.shopPricesData[priceIndex];

      // Convert from USD to FB user's currency.
      if ( (fbUserCurrency != "USD") && (fbUserCurrency != "GBP") && (fbUserCurrency != "EUR")) {
        // Multiplies by fbUsdExchangeInverse and rounds to two decimals, in double precision
        // before casting back to float. For example a price of 2 with an inverse of 1.5 shows as
        // "3" followed by the code.
        value = (float) System.Math.Round((value * fbUsdExchangeInverse), 2);
      }

      Text price = priceElement.Find("PriceText").GetComponent<Text> ();
      price.text = value.ToString() + " " + fbUserCurrency;

    }
  }

  /// <summary>
  /// Counts items dated after clubData.infoViewedDate across news items, clan invites and friend
  /// invites. The count is reset at the start, so each call recounts everything instead of adding
  /// to an earlier total.
  /// </summary>
  public void UpdateInfoBlob () {
    infoNotificationCount = 0;

    // The first news entry acts as a gate. The loop only runs when infoData[0] is newer than the
    // viewed date, so later entries are counted only in that case.
    if (gameData.infoData.Length > 0 && gameData.clubData.infoViewedDate < gameData.infoData[0].InfoDate) {
      for (int i = 0; i < gameData.infoData.Length; i++) {
        if (gameData.clubData.infoViewedDate < gameData.infoData[i].InfoDate) {
          infoNotificationCount++;
        }
      }
      
    }

    // Clan invites and friend invites use the same cutoff date but have no gate, so every entry
    // newer than it is counted.
    if (gameData.clanInviteData.Length > 0) {
      for (int i = 0; i < gameData.clanInviteData.Length; i++) {
        if (gameData.clubData.infoViewedDate < gameData.clanInviteData[i].Date) {
          infoNotificationCount++;
        }
      }
    }

    if (gameData.friendInviteData.Length > 0) {
      for (int i = 0; i < gameData.friendInviteData.Length; i++) {
        if (gameData.clubData.infoViewedDate < gameData.friendInviteData[i].Date) {
          infoNotificationCount++;
        }
      }
    }

    // The badge is hidden when there is nothing new, so a zero count is never shown. It is found
    // through its button, as GameObject.Find does not find it once hidden.
    if (infoNotificationCount > 0) {
      GameObject.Find ("GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/UpdatesButton").transform.Find ("InfoNotification").gameObject.SetActive (true);
      // This path lookup only works because the badge was activated on the line above:
      // GameObject.Find skips inactive objects, so these two lines must stay in this order.
      GameObject.Find ("GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/UpdatesButton/InfoNotification/Text").GetComponent<Text> ().text = infoNotificationCount.ToString ();
    } else {
      GameObject.Find ("GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/UpdatesButton").transform.Find ("InfoNotification").gameObject.SetActive (false);
    }
  }

  /// <summary>
  /// Hides the special offer and moves the shop sections to fixed anchored y positions, keeping
  /// their x positions. GameObject.Find only returns active objects, so the offer object must still
  /// be active when this is called.
  /// </summary>
  public void HideShopSpecialOffer() {

    GameObject.Find("ShopSpecialOffer").SetActive(false);
    
    RectTransform CoinsBuySection = GameObject.Find("CoinsBuySection").GetComponent<RectTransform>();
		CoinsBuySection.anchoredPosition = new Vector2(CoinsBuySection.anchoredPosition.x, -167);

		RectTransform CashBuySection = GameObject.Find("CashBuySection").GetComponent<RectTransform>();
		CashBuySection.anchoredPosition = new Vector2(CashBuySection.anchoredPosition.x, -550);

		RectTransform CardPacksSection = GameObject.Find("CardPacksSection").GetComponent<RectTransform>();
		CardPacksSection.anchoredPosition = new Vector2(CardPacksSection.anchoredPosition.x, 198.70f);

		// The kit section is optional. Its y position depends on whether the watch button under
		// CashBuySection is active in the hierarchy: -880 when it is shown and -800 when it is
		// not, an 80-unit shift.
		GameObject KitBuySection = GameObject.Find("KitBuySection");
		if (KitBuySection != null) {
			RectTransform KitBuySectionTransform = KitBuySection.GetComponent<RectTransform>();

			// Check the watch button is visible in the cash buy section
			Transform WatchButtonShopBottom = GameObject.Find("CashBuySection").transform.Find("WatchButtonShopBottom");
			if (WatchButtonShopBottom != null && WatchButtonShopBottom.gameObject.activeInHierarchy) {
				KitBuySectionTransform.anchoredPosition = new Vector2(KitBuySectionTransform.anchoredPosition.x, -880);
			} else {
				KitBuySectionTransform.anchoredPosition = new Vector2 (KitBuySectionTransform.anchoredPosition.x, -800);
			}
		}

  }

  /// <summary>
  /// Posts the "shopoffer" action to the server. Every call adds a new AjaxRequest component to
  /// this GameObject.
  /// </summary>
  void FireShopOfferShown() {
    GameManager GMscript = GameObject.Find("GameManager").GetComponent<GameManager>();

    AjaxRequest ajaxComp = gameObject.AddComponent<AjaxRequest>();
    Dictionary<string, string> args = new Dictionary<string, string>();
    args.Add("postaction", "shopoffer");
    ajaxComp.Post(args, FireShopOfferShownCallback);
  }
  
  /// <summary>
  /// Only logs a message; the response body is not read.
  /// </summary>
  void FireShopOfferShownCallback(UnityWebRequest response){
    print("OFFER DATE SET");
  }

  /// <summary>
  /// Always relabels the main-screen watch button and then hides it. The Facebook button is set up
  /// only when the platform has friend features and the connect pack is still available; in every
  /// other case it is hidden.
  /// </summary>
  public void DrawMainScreenFacebookButton() {

    GameObject obj = GameObject.Find("Vid-FacebookButtons").transform.Find("WatchButtonMainScreen").gameObject;
    Transform t1 = obj.transform.Find("Connect Text");
    t1.GetComponent<Text>().text = Translation.GetText("free-cash");
    obj.SetActive(false);
    if ( PlatformHasFriendsFunctionality ) {
      if ( gameData.facebookIncentiveData.connectFreePackAvailable) {
        Settings settings = GameObject.Find("Settings").GetComponent<Settings>();
        // The old listeners are removed before the new one is added, so calling this again does
        // not stack extra click handlers.
        mainScreenFacebookBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        // The delegate keeps the Settings component found above and looks up the Button again each
        // time it is clicked.
        mainScreenFacebookBtn.GetComponent<Button>().onClick.AddListener(delegate {settings.FacebookConnectToggle(mainScreenFacebookBtn.GetComponent<Button>()); } );
        Transform t = mainScreenFacebookBtn.transform.Find("Connect Text");
        t.GetComponent<Text>().text = Translation.GetText("free") + " " + Translation.GetText("champions-pack");
        Transform t2 = mainScreenFacebookBtn.transform.Find("Image (2)");
        t2.gameObject.SetActive(true);
      }else {
        mainScreenFacebookBtn.SetActive(false);
      }
    } else {
      mainScreenFacebookBtn.SetActive(false);
    }
  }

  /// <summary>
  /// Opens tab 4 of the club screen. A clanID of 0 means the player has no clan: then the locked
  /// tabs are shown below club level 2, and the not-in-clan tabs from level 2 up. Players in a clan
  /// get the normal tab change.
  /// </summary>
  public void SwitchToClanSocialTab() {
    if(this.gameData.clanData.clanID == 0) {
      if(gameData.clubData.level < 2) {
        this.clan.LockedClanTabs(4);
      }else {
        this.clan.SwitchNotInClanTabs(4);
      }
      
    }else {
      this.clan.ChangeClanTab(4);
    }
    // The screen move runs in all three cases, after the tab has been chosen.
    GameObject.Find("ScreenScroller").GetComponent<ScreenController>().MoveToScreen(ScreenController.Screen.Club);
  }

  public bool HasEverConnectedFacebook() {
    return gameData.facebookIncentiveData.hasConnectedFacebook;
  }

  public void SetConnectedFacebook() {
    gameData.facebookIncentiveData.hasConnectedFacebook = true;
  }

  public bool IsFacebookConnectFreePackAvailable() {
    return gameData.facebookIncentiveData.connectFreePackAvailable;
  }

  public bool IsFacebookConnectFreePackUnlocked() {
    return gameData.facebookIncentiveData.connectFreePackUnlocked;
  }

  /// <summary>
  /// The connect pack goes through three states: available, then unlocked, then claimed. Each
  /// setter clears the flags of the earlier states, so at most one of available and unlocked is
  /// true after either call.
  /// </summary>
  public void SetFacebookConnectFreePackUnlocked () {
    gameData.facebookIncentiveData.connectFreePackAvailable = false;
    gameData.facebookIncentiveData.connectFreePackUnlocked = true;
  }

  public void SetFacebookConnectFreePackClaimed () {
    gameData.facebookIncentiveData.connectFreePackAvailable = false;
    gameData.facebookIncentiveData.connectFreePackUnlocked = false;
    
    gameData.facebookIncentiveData.connectFreePackClaimed = true;

    // Remove the watchbutton from MainScreen
    DrawMainScreenFacebookButton();
  }

	
	/// <summary>
	/// Static, so it finds the GameManager by name. The bool cast on a UnityEngine.Object is false
	/// when the object is missing, and then nothing happens. Each object tagged CardTemplate gets
	/// its player name and image from the PlayerCard found in its children.
	/// </summary>
	public static void updateDPPlayerImages(){
		GameObject GM = GameObject.Find("GameManager");
		if((bool)GM){
			GameManager GMscript = GM.GetComponent<GameManager>();
			GameObject[] images = GameObject.FindGameObjectsWithTag("CardTemplate");
			
			foreach(GameObject obj in images)
			{
				bool Active = true;

				// Objects that are not active in the hierarchy are turned on while the name is
				// written and turned off again right after, before the image lookup.
				if (!obj.activeInHierarchy) {
					obj.SetActive(true);
					Active = false;
				}

				PlayerCard pc = obj.GetComponentInChildren<PlayerCard> ();
				int mod_player_id = pc.PlayerData.playerDataID;

				Transform CardTemplateName = pc.transform.Find("CardTemplate-Name");
				GameObject CardTemplateText = CardTemplateName.gameObject;
				Text CardTemplateTextText = CardTemplateText.GetComponent<Text>();
        CardTemplateTextText.text = GMscript.getPlayerName(mod_player_id, string.Empty);

				if (!Active) {
					obj.SetActive (false);
				}
				// CardTemplateImage:
				Transform CardTemplateImageOuter = pc.transform.Find("CardTemplate-Image");
				// Cards come in two layouts: the image is either a direct child or sits under
				// "ImageHolder". The direct child is tried first.
				if (CardTemplateImageOuter == null) {
					CardTemplateImageOuter = pc.transform.Find ("ImageHolder").Find ("CardTemplate-Image");
				}
				GameObject CardTemplateImage = CardTemplateImageOuter.gameObject;
				
				GMscript.getPlayerImage(mod_player_id, CardTemplateImage, true, false);
				
			}
		}
	}
  /// <summary>
  /// Only the tournaments tab is handled. Its background is tinted 3798E6 when it is selected and
  /// white otherwise, and the tournaments panel is shown only for that tab.
  /// </summary>
  void ChangeChallengeScreenTab(int tab) {
    Transform TabsPanel = GameObject.Find("ChallengeScreen/TabsPanel").transform;

    Color activeColor = Util.HexToColour ("3798E6");
    Color notActiveColor = Util.HexToColour ("FFFFFF");

    // Change the tab backgrounds
    TabsPanel.Find ("TournamentsTab").GetComponent<SpriteRenderer> ().color = (tab == TOURNAMENTS_TAB) ? activeColor : notActiveColor;
    
    tournamentsPanel.SetActive((tab == TOURNAMENTS_TAB));
  }
    /// <summary>
    /// Despite the bool-like name, this returns the lowest ArenaLevel in gameData.tournamentList,
    /// capped at 9. For example levels 4 and 7 give 4, while an empty list, or one where every
    /// level is 9 or more, gives 9.
    /// </summary>
    public int isTournamentsOpen(){
    int minTournamentLevel = 9;
    foreach(TournamentTypeData type in gameData.tournamentList){
        if(type.ArenaLevel < minTournamentLevel){
            minTournamentLevel = type.ArenaLevel;
        }
    }
    return minTournamentLevel;
  }

  /// <summary>
  /// Compares the arena level worked out from the club's gamePoints with the lowest tournament
  /// level. At or above it, the tournaments are drawn; below it, the unlock message is shown with
  /// the name of the arena where tournaments unlock.
  /// </summary>
  void DrawChallengeScreen () {
    tournamentsPanel = GameObject.Find("TournamentsPanel");
    int minTournamentType = isTournamentsOpen();
    
    if(Util.GetArenaLevel(gameData.clubData.gamePoints) >= minTournamentType){
      GameObject.Find("ScreenScroller/ChallengeScreen").transform.Find("BottomPanel").gameObject.SetActive(false);
      Tournaments.instance.DrawTournamentScreen();
      // Transform.Find also reaches inactive children, so this lookup still works after
      // BottomPanel was hidden above.
      GameObject.Find("ScreenScroller/ChallengeScreen").transform.Find("BottomPanel/ScrollView").Find("NoChallengePanel").gameObject.SetActive(false);
    }else{
      GameObject.Find("ScreenScroller/ChallengeScreen").transform.Find("BottomPanel").gameObject.SetActive(true);
      // GameObject.Find needs the whole path to be active, so BottomPanel must be activated on the
      // line before this one.
      GameObject.Find("ScreenScroller/ChallengeScreen/BottomPanel/ScrollView").transform.Find("NoChallengePanel").gameObject.SetActive(true);
      GameObject.Find ("ScreenScroller/ChallengeScreen/BottomPanel/ScrollView/NoChallengePanel").transform.Find ("ChallengeUnlocksText").GetComponent<Text>().text = Translation.GetText("unlocks-tournaments");
      GameObject.Find ("ScreenScroller/ChallengeScreen/BottomPanel/ScrollView/NoChallengePanel").transform.Find ("ChallengeUnlocksText1").GetComponent<Text>().text = Util.GetArenaLevelName(minTournamentType);
      
      GameObject.Find ("ScreenScroller").transform.Find("ChallengeScreen").Find("Tournaments").gameObject.SetActive(false);
      GameObject.Find ("ScreenScroller").transform.Find("ChallengeScreen").Find("TabsPanel").gameObject.SetActive(false);
    }
    

  }

  public void ChallengeClaimed (GameObject greenButton, int challengeID) {

    // The listeners are removed before the request is sent, so later clicks on this button do
    // nothing and no second claim is posted from it.
    greenButton.GetComponent<Button>().onClick.RemoveAllListeners();

    AjaxRequest ajaxComp = gameObject.AddComponent<AjaxRequest>();
    Dictionary<string, string> args = new Dictionary<string, string>();
    args.Add("postaction", "challengeclaimed");
    args.Add("challengeID", challengeID.ToString());
    ajaxComp.Post(args, GetChallengeClaimedCallback);
  }

  /// <summary>
  /// Parses the reply as a GameData object. A success value of 0 or more means the claim worked,
  /// and the same number also selects which challenge on screen to update.
  /// </summary>
  public void GetChallengeClaimedCallback(UnityWebRequest response) {

    string jsonResponse = response.downloadHandler.text;
    Util.DebugLog("###GetChallengeClaimedCallback: " + response.downloadHandler.text);
    GameData gameDataObject = JsonUtility.FromJson<GameData>(jsonResponse);

    if (gameDataObject.success >= 0) {
      Util.DebugLog("###GetChallengeClaimedCallback: data OK");
      // The old balances are saved before clubData is replaced as a whole, because the reward
      // amounts are worked out as the difference between the new and old values.
      int oldCreditBalance = gameData.clubData.credits;
      int oldMpBalance = gameData.clubData.managerPoints;

      gameData.challengeData = gameDataObject.challengeData;
      gameData.clubData = gameDataObject.clubData;

      int success = gameDataObject.success;

      // Puts success into bands of six: 0 to 5 gives group 1 and so on up to 48 to 53 for group 9.
      // Values of 54 and above keep the starting value of 1.
      int currentGroup = 1;
      if (success < 6) {
        currentGroup = 1;
      } else if (success < 12) {
        currentGroup = 2;
      } else if (success < 18) {
        currentGroup = 3;
      } else if (success < 24) {
        currentGroup = 4;
      } else if (success < 30) {
        currentGroup = 5;
      } else if (success < 36) {
        currentGroup = 6;
      } else if (success < 42) {
        currentGroup = 7;
      } else if (success < 48) {
        currentGroup = 8;
      } else if (success < 54) {
        currentGroup = 9;
      }

      // Position within a group of six. For example success 14 gives 14 % 6 = 2, so the object
      // "Challenge3" is used, and its star image index is 2 * 2 + 1 = 5.
      int selectedChallenge = success % 6;

      GameObject challengeObj = GameObject.Find("Challenge" + (selectedChallenge + 1).ToString());

      // For example, a credit balance going from 100 to 150 shows "+50" on the toast.
      int creditsDelta = gameData.clubData.credits - oldCreditBalance;
      int mpDelta = gameData.clubData.managerPoints - oldMpBalance;

      // The visual changes only happen when the challenge object is found. The balance feedback
      // calls below run either way, even when challengeObj is null.
      if (challengeObj != null) {

        challengeObj.GetComponent<Animator>().SetTrigger("startbounce");


        // Change the img
        Transform imageObj = challengeObj.transform.Find("StarGold");
        imageObj.GetComponent<ChallengeImageController>().LoadChallengeImage((selectedChallenge * 2) + 1);


        Transform rewardsPanelObj = challengeObj.transform.Find("RewardsPanel");
        Transform greenButtonObj = rewardsPanelObj.Find("GreenButton");
        greenButtonObj.gameObject.SetActive(false);

        // Toast rewards
        rewardsPanelObj.Find("CreditsTextToast").GetComponent<Text>().text = "+" + creditsDelta.ToString();

        challengeObj.transform.Find("MPTextToast").GetComponent<Text>().text = "+" + mpDelta.ToString();

        // Toast "complete"
        challengeObj.transform.Find("ChallengeProgressPanel").gameObject.SetActive(false);
        challengeObj.transform.Find("CompleteText").gameObject.SetActive(true);
        challengeObj.transform.Find("CompleteText").GetComponent<Text>().text = Translation.GetText("completed");

      }
      // update the credit and level indicator in the top panel
      // update the credit list in credit player

      UpdateCreditsBalanceFeedback(gameData.clubData.credits, creditsDelta, challengeObj);

      UpdateLevelPointsFeedback(gameData.clubData.managerPoints, mpDelta, challengeObj);
    }
  }

  /// <summary>
  /// Returns early when the timer text object has not been set. When slotPackTimer1 has been
  /// reached the countdown is over, so the flag is cleared and the slots are redrawn; otherwise,
  /// unless the display is paused, the time left is shown.
  /// </summary>
  public void updateslotPackCountDown(int date_now){
    if (slotPackTimerMinuteOutter == null) {
      return;
    }
    
    if(slotPackTimer1 <= date_now){
      slotPackStart = false;
      drawPackSlots(0, true);
    }else{
      if (slotPackPauseDisplay == false) {
        // Breaks the remaining seconds into parts. Whole days are taken off but not shown, so the
        // display is HH:MM followed by .SS. For example 3725 seconds gives "01:02" and ".05".
        float delta = Mathf.Abs((float)(slotPackTimer1 - date_now));

        float minutesToSkip = Mathf.Floor(delta / 60.0f);

        float days = Mathf.Floor(delta / 86400.0f);
        delta -= days * 86400;
        float hours = Mathf.Floor(delta / 3600.0f) % 24;
        delta -= hours * 3600; 
        float minutes = Mathf.Floor(delta / 60.0f) % 60;
        delta -= minutes * 60;
        float seconds = Mathf.Floor(delta % 60);

        slotPackTimerMinuteOutter.SetActive(true);
        slotPackTimerSecondsOutter.SetActive(true);
        slotPackTimerMinuteOutter.transform.GetComponent<Text>().text = hours.ToString("00") + ":" + minutes.ToString("00");
        slotPackTimerSecondsOutter.transform.GetComponent<Text>().text = "." + seconds.ToString("00");

        // Credit cost to skip time
        if (slotPackLevel != 1) {
          // The skip cost is one credit for each started block of ten whole minutes, with a
          // minimum of one. For example 3725 seconds is 62 minutes, and ceil(6.2) gives 7 credits.
          // No cost is shown when slotPackLevel is 1.
          float creditsToSkipTime = Mathf.Ceil(minutesToSkip/10.0f);
          if (creditsToSkipTime < 1) creditsToSkipTime = 1;
          slotPackCreditAmount.GetComponent<Text>().text = creditsToSkipTime.ToString();
          if (creditsToSkipTime > gameData.clubData.credits) {
            // The cost turns red when it is more than the club's credits.
            slotPackCreditAmount.GetComponent<Text>().color = Util.HexToColour("FF0000");
          }
        } 
      }
    }
  }

  //update goal pack countdown
  public void updateGoalPackCountDown(int date_now){
    GameObject PackObject = GameObject.Find("GoalPack");
    // Redraws with the current goal level, not the previous one, unless the countdown is paused.
    if(!pauseGoalPackCountdown){
      drawGoalPackButton(date_now, false);
    }
  }

  //draw the goal pack button, ball, progress bar, countdown, timer, etc
  public void drawGoalPackButton(int date_now, bool drawPreviousGoalCount){
    // drawPreviousGoalCount swaps in previousGoalPackLevel before the state is chosen. The method
    // returns without changes when the pack object or the timer text is missing.
    GameObject PackObject = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/MainPacks/GoalPack");
    int goalPackLevel = gameData.clubData.goalPackLevel;

    //have to stay one behind so the ball doesn't change before the pack is opened
    if(drawPreviousGoalCount){
      goalPackLevel = previousGoalPackLevel;
    }

    if (PackObject == null || goalPackTimerMinuteOutter == null) {
      return;
    }

    //check the goal pack state
    if(goalPackLevel >= 20){
      // Twenty goals fill a pack. With fewer, the pack needs more goals once its timer has passed
      // or when any goals are stored; otherwise the player waits for the timer.
      goalPackState = GoalPackState.GoalPackAvailable;
    }else if(goalPackTimer1 < date_now || gameData.clubData.goalPackLevel > 0){
      // This test reads clubData.goalPackLevel directly, not the local copy, so it sees the stored
      // level even when the previous level is being drawn.
      goalPackState = GoalPackState.NeedMoreGoals;
    }else{
      goalPackState = GoalPackState.WaitForNextPack;
    }

    //update the button they click at the bottom
    if(goalPackState == GoalPackState.GoalPackAvailable){
      // An available pack gets the free-pack background and a full-colour image; every other state
      // gets the empty background and a 0.5 grey tint.
      Sprite FreePackBkgnd = PackObject.GetComponent<PackOnClick>().freePackBkgnd;
      PackObject.transform.GetComponent<SpriteRenderer>().sprite = FreePackBkgnd;
      PackObject.transform.Find ("GoalPackImage").GetComponent<SpriteRenderer> ().color = new Color(1,1,1);
    }else{
      Sprite NoPackBkgnd = PackObject.GetComponent<PackOnClick>().noPackBkgnd;
      PackObject.GetComponent<SpriteRenderer>().sprite = NoPackBkgnd;
      PackObject.transform.Find("GoalPackImage").GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
    }

    //update the count down display
    if(goalPackState == GoalPackState.NeedMoreGoals) {
      // Needing more goals shows the progress ball, the bar and the goal counter, hides the timer,
      // and dims the open button to 35% alpha.
      goalPackTimerMinuteOutter.SetActive(false);
      goalPackTimerSecondsOutter.SetActive(false);
      gpOpen.SetActive(false);
      gpOpenButton.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.35f);
      gpNextIn.SetActive(true);
      gpNextInText.SetActive(false);
      gpToOpenText.SetActive(false);
      gpProgressBall.SetActive(true);
      gpProgressBar.SetActive(true);

		} else if (goalPackState == GoalPackState.WaitForNextPack) {

      goalPackTimerMinuteOutter.SetActive(true);
      goalPackTimerSecondsOutter.SetActive(true);
      gpOpen.SetActive(false);
      gpOpenButton.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.35f);
      gpNextInText.SetActive(true);
      gpToOpenText.SetActive(false);
      gpNextIn.SetActive(false);
      gpProgressBall.SetActive(false);
      gpProgressBar.SetActive(false);

      // The absolute value makes the result the same whichever of the two times is larger. The
      // same HH:MM.SS split as the slot pack timer follows, with days dropped.
      float delta = Mathf.Abs((float) (date_now - goalPackTimer1));
      float days = Mathf.Floor(delta / 86400.0f);
      delta -= days * 86400.0f;

      float hours = Mathf.Floor(delta / 3600.0f) % 24;
      delta -= hours * 3600;
        
      float minutes = Mathf.Floor(delta / 60.0f) % 60;
      delta -= minutes * 60;
        
      float seconds = Mathf.Floor(delta % 60);

      goalPackTimerMinuteOutter.transform.GetComponent<Text>().text = hours.ToString("00")+":"+minutes.ToString("00");
      goalPackTimerSecondsOutter.transform.GetComponent<Text>().text = "."+seconds.ToString("00");

		} else {
		  // Available state: the open button becomes fully opaque and every counter, timer and
		  // progress element is hidden.
		  goalPackTimerMinuteOutter.SetActive(false);
      goalPackTimerSecondsOutter.SetActive(false);
      gpOpen.SetActive(true);
      gpOpenButton.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
      gpNextIn.SetActive(false);
      gpProgressBall.SetActive(false);
      gpProgressBar.SetActive(false);
      gpNextInText.SetActive(false);
      gpToOpenText.SetActive(false);
    }
  }

  //update the progress bar count on the goal pack button
  public void setGoalPackProgress(int goalPackLevel){

    // Writes the "n / 20" counter and sizes the inner bar as a share of the grid size less one
    // unit. For example a grid 201 wide at level 10 gives 200 * 10 / 20 = 100. Levels above 20
    // make it wider than the grid.
    Image img = gpProgressInner.GetComponent<Image>();

    gpNextIn.GetComponent<Text>().text = goalPackLevel + " / " + 20;
    
    float width = gpProgressGrid.GetComponent<RectTransform>().rect.width - 1.0f;//getting 1f diff
    float height = gpProgressGrid.GetComponent<RectTransform>().rect.height - 1.0f;//getting 1f diff
    // Dividing by 20f makes this a float division; with two ints any level below 20 would give
    // zero.
    width *= goalPackLevel / (20f);
    gpProgressInner.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    img.rectTransform.sizeDelta = new Vector2(width, height);


    // Saves the current fill as the start point and turns on the animation that
    // UpdateGoalPackProgress carries out.
    startAmountGoals = img.fillAmount;
    startTransistion = true;
  }

  /// <summary>
  /// Looks up the inner bar each call and, while a transition is running, lerps its fillAmount from
  /// startAmountGoals by the factor e. Because e grows by half of Time.deltaTime per call, it takes
  /// about two seconds of frame time to reach 1, and then the transition flag is cleared. The grid
  /// is hidden while this runs.
  /// </summary>
  public void UpdateGoalPackProgress()
  {
 	int goalPackLevel = gameData.clubData.goalPackLevel;
    gpProgressInner = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/MainPacks/GoalPack/GoalPack-ProgressBar/GoalPack-ProgressInner");
		if (gpProgressInner != null)
		{
			Image _gpProgressInner = gpProgressInner.GetComponent<Image>();
			if (_gpProgressInner != null)
			{
					
          float newValue = ((float)goalPackLevel)/goalPackLevel;
				if (startTransistion)
				{  
					_gpProgressInner.fillAmount = Mathf.Lerp(startAmountGoals, newValue, e);
					gpProgressGrid.gameObject.SetActive( false );
					if (e<1)
					{
						e += (Time.deltaTime / 2 );
					}else{
						startTransistion = false;
					}
				}
				
			}
		}
		
	  }
  //update transer center data
  public void updateTransferCountDown(int date_now){
    // Returns when ShopHeading1Text is not found, which is the case when it is not active in the
    // scene. Once TransferTimer has passed, new transfer data is requested and the timer flag is
    // cleared.
    GameObject ShopHeading1Text = GameObject.Find("ShopHeading1Text");
    if (ShopHeading1Text == null) {
      return;
    }
    if(TransferTimer < date_now){
      getNewTransferData();
      transferTimerStart = false;
    }else{

      // delta, days, hours, minutes and seconds are not declared here, so they are class fields
      // that every call overwrites. The display uses the same HH:MM.SS format as the other timers.
      delta = Mathf.Abs((float)(TransferTimer - date_now));
        
      days = Mathf.Floor(delta / 86400.0f);
      delta -= days * 86400.0f;

      hours = Mathf.Floor(delta / 3600.0f) % 24;
      delta -= hours * 3600;
        
      minutes = Mathf.Floor(delta / 60.0f) % 60;
      delta -= minutes * 60;
        
      seconds = Mathf.Floor(delta % 60);

      TransferTimerMinuteOutter.SetActive(true);
      TransferTimerSecondsOutter.SetActive(true);

      TransferTimerMinuteOutter.transform.GetComponent<Text>().text = hours.ToString("00")+":"+minutes.ToString("00");
      TransferTimerSecondsOutter.transform.GetComponent<Text>().text = "."+seconds.ToString("00");
    } 
  }

  /// <summary>
  /// True only when mpData exists and the match is spectated, a training match or a replay, or is
  /// the interactive tutorial after the tutorial has been completed and is not being forced.
  /// </summary>
  public bool shouldShowMatchleaveButton() {
    bool showMatchleave = false;
    if (gameData.mpData != null) {
      if (gameData.mpData.isSpectating || gameData.mpData.isTraining || gameData.mpData.isReplay || (gameData.mpData.isInteractiveTutorial && gameData.clubData.tutorialComplete == 1 && gameData.clubData.forceTutorial == 0)) {
        showMatchleave = true;
      }
    }
    return showMatchleave;
  }

  public void updateDivisionCountDown(int date_now)
  {
    if(clan != null && clan.currentClanTab != 3)
    {
    }

    string divisionCounter = string.Empty;
    int _day = 86400;
    // A division ends eight days (691200 seconds) after divisionTimer. At or after that moment the
    // counter stays empty, and the empty text is still written below.
    double interval = divisionTimer + (8*_day);
		if (date_now < interval)
		{
      float deltaDiv = Mathf.Abs((float)(divisionTimer + (8*_day) - date_now));
      // A TimeSpan built from seconds alone splits them into days, hours, minutes and seconds. The
      // int cast drops any fraction of a second.
      TimeSpan diff = new TimeSpan(0, 0, (int)deltaDiv);
        
      string daysText = Translation.GetText("friendly-match");

      // Shows the two largest units. For example 93784 seconds is 1 day 2 hours 3 minutes 4
      // seconds, which takes the single-day branch and shows the day and hour parts.
      if (diff.Days > 1)
      {
        divisionCounter = diff.Days.ToString("0") + " " + Translation.GetText("string-time-Days") + " " + diff.Hours.ToString("0") + " " + Translation.GetText("string-time-H");
      }
      else if (diff.Days == 1)
      {
        divisionCounter =  diff.Days.ToString("0") + " " + Translation.GetText("string-time-Day") + " " + diff.Hours.ToString("0") + " " + Translation.GetText("string-time-H");
      }
      else if (diff.Hours >= 1)
      {
        divisionCounter =  diff.Hours.ToString("0") + " " + Translation.GetText("string-time-H") + " " + diff.Minutes.ToString("0") + " " + Translation.GetText("string-time-Min");
      }
      else if (diff.Minutes >= 1)
      {
        divisionCounter = diff.Minutes.ToString("0") + " " + Translation.GetText("string-time-Min") + " " + diff.Seconds.ToString("0") + " " + Translation.GetText("string-time-sec");
      }
      else
      {
        // Below one minute only seconds are shown, without a space before the unit.
        divisionCounter = diff.Seconds.ToString("0") + Translation.GetText("string-time-sec");
      }
		} 
      
      divisionTimerText.GetComponent<Text>().text = divisionCounter;

      //Updating Division Modal and League Timer
      if(GameObject.Find ("DivisionModal/Currentleaguepanel/TimeRemaining") != null)
      {
        // The division modal's time text mirrors the same counter when the modal is found.
        GameObject.Find ("DivisionModal/Currentleaguepanel/TimeRemaining").GetComponent<Text>().text = divisionCounter;

        // The modal's image is turned on when it is inactive while the time text is active.
        if(!GameObject.Find("DivisionModal/Currentleaguepanel").transform.Find("Image").gameObject.GetActive() && GameObject.Find("DivisionModal/Currentleaguepanel/TimeRemaining").GetActive())
        {
          GameObject.Find ("DivisionModal/Currentleaguepanel").transform.Find("Image").gameObject.SetActive(true);
        }
      }
  }
}
