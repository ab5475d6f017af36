/*
 * Builds the post-match result screen and handles leaving it. drawEndMatchScreen instantiates the
 * screen under the match canvas and fills in scores, the winner label, penalties, kit colours,
 * rewards and trophies from gameData.mpData. It then wires the continue button to
 * EndMatchContinue, to the video-ad offer (whose decline button rewires it back), or, in
 * tournaments, to a countdown coroutine. EndMatchContinue posts to the server, and
 * EndMatchContinueCallback copies the reply into gameData before loading the menu scene. The
 * endMatchScreenContinued flag is shared by the continue path and the countdown, so the countdown
 * stops and does not continue a second time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;
using Facebook.Unity;

/*
* GameManager.cs contains data which is stored throughout a users session, this includes the current data of players in this club and the different levels. It also sends the match data to the server.
*/

public partial class GameManager : MonoBehaviour
{
	/**
		This method is called at the end of a match.
		Prepare and draw the End Match Screen here.
	*/
	public void drawEndMatchScreen()
	{
		resetMatchFlags();
		RectTransform		matchCanvas = (RectTransform)GameObject.Find("MatchCanvas").transform;
		// Passing false keeps the prefab's local layout under the canvas; the screen is then sized
		// to the canvas rect and placed at the anchored origin.
		GameObject 			endMatchScreenObj = Instantiate(endMatchScreen, matchCanvas, false);
		endMatchScreenObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(matchCanvas.rect.width, matchCanvas.rect.height);
		endMatchScreenObj.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
		// The challenge panel starts hidden and is shown only in the challenge branch of the
		// reward section.
		GameObject			challengePanel = endMatchScreenObj.transform.Find("ChallengePanel").gameObject;
		challengePanel.transform.Find("Challenge").GetComponent<Text>().text = Translation.GetText("match-challenge");
		challengePanel.SetActive(false);
		GameObject			tauntButton = GameObject.Find("TauntButton");
		if (tauntButton != null){
			Vector2 tauntButtonPos = tauntButton.transform.GetComponent<RectTransform>().anchoredPosition;
		}

		drawEndMatchScreenStats();

		// Set separate text translations
		endMatchScreenObj.transform.Find("BottomPanel").transform.Find("ContinueButton").Find("Text").GetComponent<Text>().text = Translation.GetText("match-continue");
		endMatchScreenObj.transform.Find("TrophiesPanel").Find("Trophies").GetComponent<Text>().text = Translation.GetText("match-trophies");
		GameObject 			rewardPanel = endMatchScreenObj.transform.Find("RewardPanel").gameObject;
		GameObject 			cashWonPanel = rewardPanel.transform.Find("CashWonPanel").gameObject;
		GameObject 			goalsScoredPanel = rewardPanel.transform.Find("GoalsScoredPanel").gameObject;
		GameObject 			packWonPanel = rewardPanel.transform.Find("PackWon").gameObject;
		// The credits panel starts hidden and is shown only for friendlies whose creditsWon is not
		// zero.
		GameObject 			creditsWonPanel = endMatchScreenObj.transform.Find("CreditsWonPanel").gameObject;
		creditsWonPanel.SetActive(false);
		Transform 			teamPanel = endMatchScreenObj.transform.Find("HomePanel");
		Transform	 		oppTeamPanel = endMatchScreenObj.transform.Find("AwayPanel");
		cashWonPanel.transform.Find("RewardText").GetComponent<Text>().text = Translation.GetText ("match-reward");
		goalsScoredPanel.transform.Find("LeagueGoalsText").GetComponent<Text>().text = Translation.GetText ("match-league-goals");
		// The daily-limit overlay and text start hidden; they are shown only when a non-friendly
		// win paid no cash.
		GameObject 			limitOverlay = cashWonPanel.transform.Find("LimitOverlay").gameObject;
		GameObject 			limitText = cashWonPanel.transform.Find("LimitText").gameObject;
		limitText.GetComponent<Text>().text = Translation.GetText("match-dailylimit");
		limitOverlay.SetActive(false);
		limitText.SetActive(false);
		// The three result labels (home winner, away winner, draw) get their text here; the
		// branches below deactivate the ones that do not apply.
		GameObject 			homeWinner = teamPanel.transform.Find("HomeWinner").gameObject;
		homeWinner.transform.GetComponent<Text>().text = Translation.GetText("match-winner");
		GameObject 			awayWinner = oppTeamPanel.transform.Find("AwayWinner").gameObject;
		awayWinner.transform.GetComponent<Text>().text = Translation.GetText("match-winner");
		GameObject 			drawWinner = endMatchScreenObj.transform.Find("DrawText").gameObject;
		drawWinner.transform.GetComponent<Text>().text = Translation.GetText("match-draw");
		
		// Populate the End Match Screen with relevant data
		Transform 			imgTransf = packWonPanel.transform.Find("PackImage");
		PackImageController packImage = imgTransf.GetComponent<PackImageController>();
		MPClubData 			homeClubData = gameData.mpData.GetHomeClubData();
		MPClubData 			awayClubData = gameData.mpData.GetAwayClubData();
		int 				homeScore = gameData.mpData.finalHomeScore;
		int 				oppScore =  gameData.mpData.finalAwayScore;
		// This component supplies coinFlipWinner, which the winner branches read as 0 for home, 1
		// for away and -1 for no coin-flip winner, and it also supplies the penalty shootout
		// score.
		MatchPenaltiesBars 	matchPenaltiesBar = GameObject.Find("MatchCanvas/PenaltiesHeader").GetComponent<MatchPenaltiesBars>();
		
		// determines who is the winner (or draw), taking the coin flip into account
		if (homeScore > oppScore || matchPenaltiesBar.coinFlipWinner == 0)
		{
			awayWinner.SetActive(false);
			drawWinner.SetActive(false);
		}
		else if (homeScore == oppScore && matchPenaltiesBar.coinFlipWinner == -1)
		{
			homeWinner.SetActive(false);
			awayWinner.SetActive(false);
		}
		else if (homeScore < oppScore || matchPenaltiesBar.coinFlipWinner == 1)
		{
			homeWinner.SetActive(false);
			drawWinner.SetActive(false);
		}

		// Home values go to the home panel and away values to the away panel, whichever side the
		// user played.
		teamPanel.Find("HomeScore").GetComponent<Text>().text = homeScore.ToString();
		oppTeamPanel.Find("AwayScore").GetComponent<Text>().text = oppScore.ToString();
		teamPanel.Find("HomeName").GetComponent<Text>().text = homeClubData.clubName;
		oppTeamPanel.Find("AwayName").GetComponent<Text>().text = awayClubData.clubName;
		GameObject 			penaltiesScore = endMatchScreenObj.transform.Find("PenaltiesScore").gameObject;
		if (matchPenaltiesBar != null){
			if (matchPenaltiesBar.WentToPenalties() == true){
				// Index 0 holds the home shootout goals and index 1 the away goals, so 4 and 3 are
				// shown as "(4 - 3)" under the main score.
				int[] penaltiesAmmount = matchPenaltiesBar.GetHomeAndAwayScore();
				penaltiesScore.GetComponent<Text>().text = "("+penaltiesAmmount[0]+" - "+penaltiesAmmount[1]+")";
			} else {
				penaltiesScore.SetActive(false);
			}
		} else { penaltiesScore.SetActive(false); }



		// Set new colours for this screen
		MPClubData 			homeClub = gameData.mpData.GetHomeClubData();
		KitData 			homeKit = GetKitData(homeClub.kitID);
		MPClubData 			awayClub = gameData.mpData.GetAwayClubData();
		KitData 			awayKit = GetKitData(awayClub.kitID);
		// Each side's panel and fireworks are tinted with the hex text colour of that club's kit.
		teamPanel.GetComponent<SpriteRenderer>().color = Util.HexToColour(homeKit.TextColour);
		oppTeamPanel.GetComponent<SpriteRenderer>().color = Util.HexToColour(awayKit.TextColour);

		// MainModule is a struct, but its property setters write through to the particle system,
		// so assigning startColor on the local copy changes the fireworks.
		ParticleSystem.MainModule 	mainPS = homeWinner.transform.Find("Fireworks").GetComponent<ParticleSystem>().main;
		mainPS.startColor =  Util.HexToColour(homeKit.TextColour);
		ParticleSystem.MainModule 	mainPS2 = awayWinner.transform.Find("Fireworks").GetComponent<ParticleSystem>().main;
		mainPS2.startColor =  Util.HexToColour(awayKit.TextColour);

		// Draw reward panel
		if (gameData.mpData.isChallenge == true)
		{
			// Challenge matches show challenge progress instead of rewards. Values 0 to 3 of
			// challengeResult pick the failed, no-progress, progress or complete text; any other
			// value leaves the text empty.
			challengePanel.SetActive(true);
			rewardPanel.SetActive(false);
			
			string 			challengeProgressText = string.Empty;

			switch(gameData.mpData.challengeResult){
				case 0:	challengeProgressText =  Translation.GetText("match-failed"); break;
				case 1:	challengeProgressText =  Translation.GetText("match-noprogress"); break;
				case 2:	challengeProgressText =  Translation.GetText("match-progress"); break;
				case 3:	challengeProgressText =  Translation.GetText("match-complete"); break;
			}
			challengePanel.transform.Find("ChallengeText").GetComponent<Text>().text = challengeProgressText;
		

		}
		else if (gameData.mpData.isSpectating == false && !gameData.mpData.isTraining && !gameData.mpData.isReplay && !gameData.mpData.isTournament)
		{
			// This branch runs only for a played match that is not a challenge, spectated match,
			// training, replay or tournament; those other cases hide the reward panel.
			MPClubData 		myClubData = gameData.mpData.GetUserClubData();

			//Start of League
			if (gameData.mpData.isFriendly == false && myClubData.score > 0 && leaguePackCollect == true)
			{
				// The user's goals appear with a plus sign, e.g. a score of 3 shows "+3". This
				// happens only in league matches where the user scored and leaguePackCollect is
				// set.
				goalsScoredPanel.transform.Find("GoalsScoredText").GetComponent<Text>().text = "+" + myClubData.score.ToString();
			}
			else
			{
				goalsScoredPanel.SetActive(false);
			}
			
			if (gameData.mpData.result == MatchResult.Win)
			{
				// The reward panel slides in only on a win. On a loss or draw its cash and pack
				// panels are hidden, but the goals panel keeps its state.
				rewardPanel.GetComponent<PanelSlideAnimator>().StartAnimation();

				//Start of define reward (packs, gold, silver)
				if (gameData.mpData.packLevelWon > 0 ) 
				{
					packImage.LoadPackImage(gameData.mpData.packLevelWon);
					
					GameObject noPackOverlay = packWonPanel.transform.Find("NoPackOverlay").gameObject;
					noPackOverlay.SetActive(false);
					packWonPanel.transform.Find("PackText").GetComponent<Text>().text = Util.GetPackName(gameData.mpData.packLevelWon, false);
				}
				else
				{
					if (gameData.mpData.isFriendly == false)
					{
						// A non-friendly win without a pack still shows the panel with the "no
						// pack" text and the level-1 pack image.
						packWonPanel.transform.Find("PackText").GetComponent<Text>().text = Translation.GetText("match-nopack");
						packImage.LoadPackImage(1);
					}
					else 
					{
						packWonPanel.SetActive(false);
					}
				}
				
				if (gameData.mpData.cashWon > 0)
				{
					Transform cashWonTextTrans = cashWonPanel.transform.Find("CashWonText");
					cashWonTextTrans.GetComponent<Text>().text  = "+" + gameData.mpData.cashWon.ToString();
				}
				else 
				{
					if (gameData.mpData.isFriendly == false)
					{
						// A non-friendly win with no cash replaces the amount with the daily-limit
						// overlay and text.
						cashWonPanel.transform.Find("CashWonText").gameObject.SetActive(false);
						limitOverlay.SetActive(true);
						cashWonPanel.transform.Find("LimitText").gameObject.SetActive(true);
					}
					else 
					{
						cashWonPanel.SetActive(false);
					}
				}
			}
			else
			{
				cashWonPanel.SetActive(false);
				packWonPanel.SetActive(false);
			}

			// A friendly with non-zero credits shows the amount, including a negative one. Only
			// one of the win and loss labels is shown, and a draw shows neither.
			if (gameData.mpData.isFriendly == true && gameData.mpData.creditsWon != 0)
			{
				creditsWonPanel.SetActive(true);
				creditsWonPanel.transform.Find("CreditsWonText").GetComponent<Text>().text = gameData.mpData.creditsWon.ToString();
				creditsWonPanel.transform.Find("WinText").gameObject.SetActive(gameData.mpData.result == MatchResult.Win);
				creditsWonPanel.transform.Find("LoseText").gameObject.SetActive(gameData.mpData.result == MatchResult.Loss);
			}
		}
		else
		{
			rewardPanel.SetActive(false);
		}

		GameObject 			continueButton = endMatchScreenObj.transform.Find("BottomPanel").transform.Find("ContinueButton").gameObject;
		continueButton.GetComponent<PanelSlideAnimator>().StartAnimation();
		// The flag is cleared before any continue path can start; EndMatchContinue sets it and the
		// tournament countdown checks it.
		endMatchScreenContinued = false;
		if(gameData.mpData.isTournament){
			// Tournament rounds get no click handler: the button sprite is hidden, the countdown
			// is shown, the round is reported complete, and the timeout coroutine continues
			// automatically.
			continueButton.GetComponent<SpriteRenderer>().enabled = false;
			continueButton.transform.Find("CountDownObject").gameObject.SetActive(true);
			Tournaments.instance.TournamentRoundComplete();
			StartCoroutine(TournamentContinueTimeout());
		} else {
			// This handler can be replaced below, because the trophies branch removes all
			// listeners and attaches its own.
			continueButton.transform.GetComponent<Button>().onClick.AddListener(delegate { EndMatchContinue(); } );
		}

		GameObject 			trophiesPanel = endMatchScreenObj.transform.Find("TrophiesPanel").gameObject;
		GameObject 			trophiesText = trophiesPanel.transform.Find("TrophiesText").gameObject;
		// Hide the trophies panel for friendlies and other non-league matches
		if (gameData.mpData.isFriendly  == true || gameData.mpData.isSpectating == true || gameData.mpData.isChallenge || gameData.mpData.isTraining || gameData.mpData.isReplay || gameData.mpData.isTournament || gameData.clubData.tutorialComplete == 0)
		{
			// In this branch the continue button keeps the single handler set above, or none for
			// tournaments.
			trophiesPanel.SetActive(false);
		} else {
			string			prefix = string.Empty;
			bool			won = false;

			// Only a positive change gets a "+" sign; a negative one prints with its own minus,
			// e.g. -12 as "-12", and zero as "0".
			if (gameData.mpData.gamePointsWon > 0)
			{
				prefix = "+";
				won = true;
			}
			// EndMatchContinueCallback reads this flag to set endOfMatchGoBackToWayOfTheArena.
			isInWayOfArena = true;
			trophiesText.GetComponent<Text>().text = prefix + gameData.mpData.gamePointsWon.ToString();
			// Clearing the listeners drops the default handler, so exactly one of the handlers
			// below is attached.
			continueButton.transform.GetComponent<Button>().onClick.RemoveAllListeners();

			// The ad offer is used only when trophies changed, the club has fewer than 4000 game
			// points and the total is even. For example, 1200 points shows the ad, while 1201 or
			// 4000 continues directly.
			if (gameData.mpData.gamePointsWon == 0)
			{
				continueButton.transform.GetComponent<Button>().onClick.AddListener(delegate { EndMatchContinue(); });

			} 
			else if (gameData.clubData.gamePoints >= 4000) 
			{ 
				continueButton.transform.GetComponent<Button>().onClick.AddListener(delegate { EndMatchContinue(); });
			
			} 
			else if (gameData.clubData.gamePoints % 2 == 0) 
			{
				continueButton.transform.GetComponent<Button>().onClick.AddListener(delegate { showMatchAdPanel(endMatchScreenObj, gameData.mpData.gamePointsWon, won ); });
			
			} 
			else 
			{
				continueButton.transform.GetComponent<Button>().onClick.AddListener(delegate { EndMatchContinue(); });

			}
		
			// Match ending, determine if arena has been changed
			int newArenaLevel;
			// clubData.gamePoints is treated as the total before this match, so adding
			// gamePointsWon gives the total after it. A change in arena level between the two sets
			// arenaJustChangedLevel.
			int oldArenaLevel = Util.GetArenaLevel(gameData.clubData.gamePoints);
			newArenaLevel = Util.GetArenaLevel(gameData.clubData.gamePoints + gameData.mpData.gamePointsWon);
			if (newArenaLevel != oldArenaLevel)
			{
				arenaJustChangedLevel = true;
			}

			//Crate goal pack stuff
			if (gameData.clubData.tutorialComplete == 1)
			{
				//Handle the Goal Pack stuff
				int scoreToUse = 0;
				// scoreToUse takes the larger score and oppScoreToUse the smaller; on a tie both
				// are equal.
				if (homeScore > oppScore)
				{
					scoreToUse = homeScore;
				} else {
					scoreToUse = oppScore;
				}
				int oppScoreToUse = 0;
				if (homeScore > oppScore){
					oppScoreToUse = oppScore;
				} else {
					oppScoreToUse = homeScore;
				}

				//Set up the pack conditions for league
				if (gameData.mpData.result == MatchResult.Win)
				{
					// On a win, goalsJustScored is the larger score and otherwise the smaller. For
					// example, a 1-3 win by the away user gives 3, and a 2-4 loss gives 2.
					goalsJustScored = scoreToUse;
				} 
				else
				{ 
					goalsJustScored = oppScoreToUse;
				}
				
				// The goal-pack state and level are recorded here, before the server reply
				// replaces clubData in EndMatchContinueCallback.
				previousGoalPackState = goalPackState;
				previousGoalPackLevel = gameData.clubData.goalPackLevel;
			}
		}
		stopAllTimers();
	}


	/*
		Show the video ad panel on the end match screen, offering extra trophies for watching an ad.
	*/
	public void showMatchAdPanel(GameObject endMatchScreenObj, int trophiesChange, bool won){
		// The bottom and reward panels are hidden while the ad panel is up; hideMatchAdPanel
		// restores them.
		endMatchScreenObj.transform.Find("BottomPanel").gameObject.SetActive(false);
		endMatchScreenObj.transform.Find("RewardPanel").gameObject.SetActive(false);
		GameObject			ads = endMatchScreenObj.transform.Find("VideoAdPanel").gameObject;
		
		ads.SetActive(true);
		ads.transform.Find("Title").GetComponent<Text>().text = Translation.GetText("match-adstext");
		// MatchTrophiesExtra is reset, then set from the trophy change and the bonus percentage in
		// settingsData.
		MatchTrophiesExtra = 0;
		
		if(won){
			// Only English gets a description text; every other language gets an empty
			// description.
			if(Translation.GetSavedLanguage() == "English"){
				ads.transform.Find("Description").GetComponent<Text>().text = Translation.GetText("video-win");
			} else {
				ads.transform.Find("Description").GetComponent<Text>().text ="";
			}
			// The bonus is a percentage of the trophies won, rounded up. For example, 30 trophies
			// with a 20 percent bonus gives Ceil(6.0) = 6.
			MatchTrophiesExtra = Mathf.Ceil((trophiesChange) * (gameData.settingsData.VideoWinTrophyBonus / 100.0f));
			ads.transform.Find("Text").GetComponent<Text>().text = "+"+ MatchTrophiesExtra.ToString();
		} else {
			if(Translation.GetSavedLanguage() == "English"){
				ads.transform.Find("Description").GetComponent<Text>().text = Translation.GetText("video-lose");
			} else {
				ads.transform.Find("Description").GetComponent<Text>().text ="";
			}
			// On a loss, trophiesChange is negative, so it is negated first. For example, -25 with
			// a 40 percent bonus gives Ceil(10.0) = 10, shown as "+10".
			MatchTrophiesExtra = Mathf.Ceil((trophiesChange * -1) * (gameData.settingsData.VideoLoseTrophyBonus / 100.0f));
			ads.transform.Find("Text").GetComponent<Text>().text = "+"+ MatchTrophiesExtra.ToString();
		}

		GameObject			playVideoButton = ads.transform.Find("AdsButtonEndMatch").gameObject;
		if (Translation.GetSavedLanguage() == "English"){
			playVideoButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("video-watch");
		} else {
			playVideoButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("string-continue");
		}
		// The decline button calls hideMatchAdPanel, which puts the plain continue handler back.
		ads.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate { hideMatchAdPanel(endMatchScreenObj); } );
		if (Translation.GetSavedLanguage() == "English"){
			ads.transform.Find("Button/Text").GetComponent<Text>().text = Translation.GetText("video-no-thanks");
		} else {
			ads.transform.Find("Button/Text").GetComponent<Text>().text = Translation.GetText("close");
		}
	}


	/// <summary>
	/// Undoes showMatchAdPanel's panel changes. It swaps the continue button's ad handler for
	/// EndMatchContinue, so the next tap leaves the screen.
	/// </summary>
	public void hideMatchAdPanel(GameObject endMatchScreenObj) {
		Util.DebugLog("hideMatchAdPanel");
		endMatchScreenObj.transform.Find("BottomPanel").gameObject.SetActive(true);
		endMatchScreenObj.transform.Find("RewardPanel").gameObject.SetActive(true);
		endMatchScreenObj.transform.Find("VideoAdPanel").gameObject.SetActive(false);
		GameObject continueButton = endMatchScreenObj.transform.Find("BottomPanel").transform.Find("ContinueButton").gameObject;
		continueButton.GetComponent<Button>().onClick.RemoveAllListeners();
		continueButton.transform.GetComponent<Button>().onClick.AddListener(delegate { EndMatchContinue(); });
	}

	/**
		Tournament Functions
	*/
	private IEnumerator TournamentContinueTimeout(){
		// The countdown object is found by its full path under the instantiated screen's clone
		// name, and the button's own label is blanked so only the countdown shows.
		GameObject 			countdownObject = GameObject.Find("MatchEndScreen(Clone)/BottomPanel/ContinueButton/CountDownObject").gameObject;
		GameObject.Find("MatchEndScreen(Clone)/BottomPanel/ContinueButton/Text").GetComponent<Text>().text = string.Empty;
		
		// The loop shows 5 down to 0 with a one-second wait after each, so about six seconds pass
		// before it continues automatically. It ends early if continuing has already started, or
		// at once if the countdown object was not found.
		for(int i = 5; i >= 0; i--){ 
			if(endMatchScreenContinued == false && countdownObject != null){
				countdownObject.transform.Find("TournamentCountdownText").GetComponent<Text>().text = i.ToString();
				yield return new WaitForSeconds(1);
			} else {
				break;
			}
		}
		// Continues only if nothing else has set endMatchScreenContinued meanwhile.
		if(endMatchScreenContinued == false){
			EndMatchContinue();
		}
	}

	/**
		Called to continue 
	*/
	private void EndMatchContinue(bool endOfTutorial = false, bool tutorialSkipped = false)
	{
		// The flag is set first, so a running tournament countdown stops and does not call this
		// method again.
		endMatchScreenContinued = true;

		if(GameObject.Find("TauntCanvas/TauntButton") != null){
			GameObject.Find("TauntCanvas/TauntButton").SetActive(false);
		}

		gameData.mpData.isRejoining = false; // used only to set the game speed back to normal once the match is concluded

		// A temporary init screen with a loading bar covers the wait for the server reply.
		GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().ShowTempInitScreen();
		setupLoadingBar("TempInitScreen");
		
		// Both default parameters are false, so the button handlers take the last branch. A
		// skipped tutorial disconnects and posts skipTutorial. A finished tutorial sends its
		// finished message and posts matchEndData without disconnecting. Every branch ends in
		// EndMatchContinueCallback.
		if(endOfTutorial && tutorialSkipped){
			GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().Disconnect();
			var webRequest2 = gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> postData2 = new Dictionary<string, string>();
			postData2.Add("postaction", "skipTutorial");
			webRequest2.Post(postData2, new AjaxRequestWWWCallback(EndMatchContinueCallback));
		} else if(endOfTutorial) {
			GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().SendTutorialFinishedMessage();
			var webRequest2 = gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> postData2 = new Dictionary<string, string>();
			postData2.Add("postaction", "matchEndData");
			webRequest2.Post(postData2, new AjaxRequestWWWCallback(EndMatchContinueCallback));
		} else {
			GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().Disconnect();
			var webRequest2 = gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> postData2 = new Dictionary<string, string>();
			postData2.Add("postaction", "matchEndData");
			webRequest2.Post(postData2, new AjaxRequestWWWCallback(EndMatchContinueCallback));
		}
	}

	/// <summary>
	/// Waits five seconds, then posts the same matchEndData request with the same callback as
	/// EndMatchContinue.
	/// </summary>
	IEnumerator waitEndmacthContinue() {
		yield return new WaitForSeconds(5f);
		var webRequest2 = gameObject.AddComponent<AjaxRequest>();
		Dictionary<string, string> postData2 = new Dictionary<string, string>();
		postData2.Add("postaction", "matchEndData");
		webRequest2.Post(postData2, new AjaxRequestWWWCallback(EndMatchContinueCallback));
	}

	/**
		Process the Server Response for a match END
		GameManager is updated with the match end data here, a callback function
	*/
	private void EndMatchContinueCallback(UnityEngine.Networking.UnityWebRequest response){
		// The response body is deserialized into a GameData once per field, and only the listed
		// fields are copied into gameData.
		string 				responseData 				= response.downloadHandler.text;
		gameData.clubData 			= JsonUtility.FromJson<GameData>(responseData).clubData;
		gameData.tacticsDataDecks 	= JsonUtility.FromJson<GameData>(responseData).tacticsDataDecks;
		// deckIDInUse counts from 1, so deck 1 selects index 0 of tacticsDataDecks.
		gameData.SetTacticsDataFromDeck(gameData.tacticsDataDecks[gameData.clubData.deckIDInUse-1]);
		gameData.playerData 		= JsonUtility.FromJson<GameData>(responseData).playerData;
		gameData.playerDataIDs 		= JsonUtility.FromJson<GameData>(responseData).playerDataIDs;
		gameData.clanData 			= JsonUtility.FromJson<GameData>(responseData).clanData;
		gameData.clanData 			= JsonUtility.FromJson<GameData>(responseData).clanData;
		gameData.challengeData 		= JsonUtility.FromJson<GameData>(responseData).challengeData;
		gameData.donationMessageData = JsonUtility.FromJson<GameData>(responseData).donationMessageData;
		gameData.activeDirectFriendlyRequest 
									= JsonUtility.FromJson<GameData>(responseData).activeDirectFriendlyRequest;

		// Update arena level to get correct info for next match (specifically how the opponents get chosen)
		gameData.arenaLevelCustomerData = JsonUtility.FromJson<GameData>(responseData).arenaLevelCustomerData;
		// The body is parsed again with SimpleJSON so that tournament data is handled only when
		// the reply contains a tournamentData entry.
		JSONNode parsedTData = JSON.Parse(response.downloadHandler.text);

		if (parsedTData["tournamentData"] != null) {
			Tournaments.instance.ParseTournamentData(parsedTData["tournamentData"].ToString());
			gameData.worldCupWins = JsonUtility.FromJson<GameData>(responseData).worldCupWins;
		}

		// The arena flag set during drawEndMatchScreen becomes the flag that sends the user back
		// to that view after the scene change.
		if(isInWayOfArena){
			endOfMatchGoBackToWayOfTheArena = true;
		}

		StartCoroutine(ChangeScene("GeneratedMenu"));


	}

	// Called whenever a match ends abruptly (aka an error)
	public void EndMatchAbrupt()
	{
		// Any bad-connection feedback is hidden and match flags are reset. The server is asked for
		// match-end data only when the menu scene is not already active, and it is handled by the
		// same callback as a normal finish.
		ToggleBadConnectionFeedback(false);
		resetMatchFlags();

		if(SceneManager.GetActiveScene().name != "GeneratedMenu")
		{
			ResetOverlayFrame(true);

			var webRequest2 = gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> postData2 = new Dictionary<string, string>();
			postData2.Add("postaction", "matchEndData");
			webRequest2.Post(postData2, new AjaxRequestWWWCallback(EndMatchContinueCallback));
		}
	}

	//Called whenever a user has been reconnected after an abrupt disconnection
	public void RejoinMatchAfterDisconnect()
	{
		// matchJustFinished and rejoiningMatchAfterDisconnection are set after EndMatchAbrupt
		// returns, so any value its flag reset gives them is overwritten.
		ResetOverlayFrame(false);
		StartCoroutine(ChangeScene("GeneratedMenu"));
		EndMatchAbrupt();
		matchJustFinished = false; // dont draw post-match card, as user isn't done with the match yet
		rejoiningMatchAfterDisconnection = true; // used to reconnect to the match
	}

	/// <summary>
	/// Waits delayTime seconds, then hands the count-up animation to Util; the public method below
	/// does the same with Util's non-coin variant.
	/// </summary>
	IEnumerator updateIntTextAnimationCoins(float delayTime, int startAmount, int endAmount, float time, GameObject componentName)
	{
		yield return new WaitForSeconds (delayTime);
		Util.updateIntTextAnimationCoins(startAmount, endAmount, time, componentName);
	}

	public IEnumerator updateIntTextAnimation(float delayTime, int startAmount, int endAmount, float time, GameObject componentName)
	{
		yield return new WaitForSeconds (delayTime);
		Util.updateIntTextAnimation(startAmount, endAmount, time, componentName);
	}
	
	/*
		Special Behaviour for onboarding new users
	*/
	public void setupInitialPack()
	{
		// packReady stays false while the pack-opening screen is drawn and is set to true only
		// after the reward count is filled in.
		int 				rewardReel = 4;
		packReady = false;
		specialOfferOpenPack = false;
		packOpening.DrawPackOpeningScreen(rewardReel, true);

		slotPackPauseDisplay = false;
		// The reward count equals the number of player IDs the club owns; FinishOpeningPack resets
		// it to 0.
		gameData.packData.rewardCount = gameData.playerDataIDs.Length;
		packReady = true;
		firstClickOnPack = true;
		// Swiping is turned off while the first pack is opened.
		GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(false);
		
		// Analytics
		Analytics.CustomEvent("NewUser");
		AppsFlyer.trackEvent("NewUser","true");

	}

	public void FinishOpeningPack()
	{
		// The counterpart of setupInitialPack: it clears the reward count, then redraws the squad,
		// transfer list and upgrade checks from the current gameData.
		gameData.packData.rewardCount = 0;
		toggleAllPlayerObjects(true);
		syncSquadSpawnedList();
		redrawSquadScreen(true);
		drawTransferList(gameData.transferData);
		CheckForUpgradablePlayers(gameData.playerData);
		// A failure here is only logged, so the pack state below is still updated.
		try { 
			GameObject.Find("Clan").GetComponent<Clan>().updateDonationMessageXP(0,0,0); // this is just to trigger a "Claim Reward" event, receiving 0 XP
		} catch (System.Exception ex) {
			Util.DebugLog("Error with updating donation messages when opening a pack. Exception: " + ex.Message);
		}

		if (specialOfferOpenPack)
		{
			// Balance feedback for a special-offer purchase is shown once; the flag is then
			// cleared so a later pack does not repeat it.
			GameObject			buySection = GameObject.Find("CoinsBuySection");
			UpdateCreditsBalanceFeedback(gameData.clubData.credits, specialOfferCreditAmount, buySection);
			UpdateCashBalanceFeedback(specialOfferCashAmount, gameData.clubData.cash, buySection);
			specialOfferOpenPack = false;
		}

		//Draw the goal pack level on the GUI
		int 				packLevel = gameData.clubData.goalPackLevel;
		// The goal-pack progress display is redrawn from the club's current goalPackLevel.
		setGoalPackProgress(packLevel);
		
		// Clear the stored pack data, making sure that it is not drawn anymore
		previousPack = null;

	}

}
