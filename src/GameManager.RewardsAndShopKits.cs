/*
 * Applies the results of reward events to the menu scene: a claimed achievement's server reply,
 * post-match trophy, cash and credit animations, notification badges, and the paginated kit shop.
 * Almost every method reaches the UI through GameObject.Find and Transform.Find by name, so it
 * relies on that hierarchy being loaded when called. Shared state lives in gameData, with club
 * totals in clubData and the last match's winnings in mpData, plus flags such as
 * arenaJustChangedLevel, pauseGoalPackCountdown and pauseDrawPackSlots. The reward methods show
 * mpData's won cash and credits and then zero them. The kit page buttons built by
 * DrawShopKitPageButtons call DrawShopKits with their own page index.
 */
using System;
using System.Linq;
using System.Security;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public partial class GameManager : MonoBehaviour
{
	//-----------------------
	// Start of Achievements
	//-----------------------

	public void AchievementClaimedCallback(UnityEngine.Networking.UnityWebRequest response)
	{
		// Handles the server reply to an achievement claim. It reads the claimed type and the
		// server's achievement states, rebuilds which row of each reward chain is visible along
		// with its stars, and marks the claimed row. It then adds the rewards to the local totals
		// and starts the reward animation and the analytics event.
		JSONNode jsonContent = JSON.Parse(response.downloadHandler.text);

		// The reply text is parsed twice: here with SimpleJSON for the single AchievementType
		// field, which is cast to the enum, and below with JsonUtility as a whole GameData.
		Achievement.type claimedAchievementType = (Achievement.type)jsonContent["AchievementType"].AsInt;

		// Update the gameData with the updated one from the server!!!
		GameData serverGameData = JsonUtility.FromJson<GameData>(response.downloadHandler.text);
		// Only the achievements array is copied from the server object. If it is missing, the
		// local array stays in place and drives the loop below.
		if (serverGameData != null && serverGameData.achievementsData != null)
		{
			gameData.achievementsData = serverGameData.achievementsData;
		}

		// This fresh Achievements instance is used only to look up the claimed achievement's
		// credit and manager point rewards.
		Achievements achievements = new Achievements();
		Achievement claimedAchievement = achievements.List[claimedAchievementType];

		// rowPanel and hitbox start as the claimed achievement's own row. They are replaced if
		// another row becomes newly visible, and fireAcievementIcons later uses rowPanel for its
		// toasts.
		GameObject rowPanel = GameObject.Find("AchievementsRows(Clone)/VisualRow" + (int)claimedAchievementType);
		GameObject hitbox = GameObject.Find("HitboxRow" + (int)claimedAchievementType);

		ServerAchievement[] allAchievements = gameData.achievementsData;

		// A second Achievements instance takes the achieved and claimed flags from gameData. Its
		// List is what the loop walks, so the rows reflect server state.
		Achievements serverAchievements = new Achievements();
		for (int i = 0; i < allAchievements.Length; i++)
		{
			ServerAchievement sa = allAchievements[i];
			Util.DebugLog("###ShowAchievementsModal.sa[" + i + "].achievementType = " + sa.achievementType);
			Util.DebugLog("###ShowAchievementsModal.sa[" + i + "].achieved = " + sa.achieved);
			Util.DebugLog("###ShowAchievementsModal.sa[" + i + "].claimed = " + sa.claimed);

			serverAchievements.SetAchieved((Achievement.type)sa.achievementType, Convert.ToBoolean(sa.achieved));
			serverAchievements.SetClaimed((Achievement.type)sa.achievementType, Convert.ToBoolean(sa.claimed));
		}
		// Achievements form chains that share a ParentReward, with ParentOrder running from 1 to
		// ChildrenNumber. The rules below assume each chain's members are enumerated together and
		// in order, because previousAchievementClaimed carries the previous member's state
		// forward.
		int previousReward = 0;
		bool previousAchievementClaimed = false;
		bool showReward = true;
		string showRewardReason = String.Empty;
		bool newlyDisplayedRow = false;
		int showNum = 1;
		// Worked example, a 3-chain where #1 is claimed and #2 is achieved but not claimed. #1
		// matches no branch and is hidden. #2 is a middle child whose predecessor was claimed, so
		// it is shown. #3 follows an unclaimed #2 and is hidden. If all three are claimed, only #3
		// is shown, through the last-child branch.
		foreach (KeyValuePair<Achievement.type, Achievement> item in serverAchievements.List)
		{
			// A change of ParentReward starts a new chain. The reset stops the last member of the
			// previous chain from unlocking the first middle child of this one.
			if (previousReward != item.Value.ParentReward)
			{
				previousReward = item.Value.ParentReward;
				previousAchievementClaimed = false; // reset it since for a new reward its never been claimed
			}

			// Each item starts hidden and becomes visible only if one of the branches below sets
			// showReward.
			showReward = false;
			showRewardReason = String.Empty;
					
			// show single children
			if (item.Value.ChildrenNumber == 1)
			{
				// show child no matter what
				showReward = true;
				showRewardReason = " only child ";
			}
			// last child? (not first child, so definitely claimed at this point)
			else if (item.Value.Claimed && item.Value.ParentOrder == item.Value.ChildrenNumber)
			{
				// show if last child
				showReward = true;
				showRewardReason = " claimed and last one ";
			}
			// first child?
			else if (!item.Value.Claimed && item.Value.ParentOrder == 1)
			{
				// always show if first child
				showReward = true;
				showRewardReason = " not claimed and first one ";
			}
			// Middle child? (not last child so definitely claimed and not first child)
			else if (item.Value.ChildrenNumber > 1 && item.Value.ParentOrder > 1)
			{
				showRewardReason = " more than one child and not first child. ";
				// show if previous reward achieved but not claimed...
				if (previousAchievementClaimed && item.Value.Claimed == false)
				{
					showReward = true;
					showRewardReason += " last one claimed and this one not calimed ";
				}
			}

			// Row and hitbox names are keyed by the AchievementType value. The increment at the
			// end of the loop is overwritten here on the next pass.
			showNum = (int)item.Value.AchievementType;
			Util.DebugLog("Start ShowAchievements Num[" + showNum + "].showReward = " + showReward + " " + showRewardReason);

			// Transform.Find also returns inactive children, so rows hidden on earlier passes or
			// calls can still be found and re-shown. The outer GameObject.Find calls need the
			// achievements modal to be open and active.
			GameObject rowPanelToShow = GameObject.Find("AchievementsRows(Clone)").transform.Find("VisualRow" + showNum).gameObject;
			GameObject hitboxToShow = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/AchievementsModal/BottomPanel/AcievementScrollView/ModalHitboxes").transform.Find("HitboxRow" + showNum).gameObject;
			
			// set correct stars shown
			// Single Child
			if (item.Value.ChildrenNumber == 1)
			{
				// A single-child chain uses only the middle star, gold once claimed.
				rowPanelToShow.transform.Find("StarGold1").gameObject.SetActive(false);
				rowPanelToShow.transform.Find("StarWhite1").gameObject.SetActive(false);
				rowPanelToShow.transform.Find("StarGold2").gameObject.SetActive(item.Value.Claimed); // can hide or show child
				rowPanelToShow.transform.Find("StarWhite2").gameObject.SetActive(!item.Value.Claimed);// can hide or show child
				rowPanelToShow.transform.Find("StarGold3").gameObject.SetActive(false);
				rowPanelToShow.transform.Find("StarWhite3").gameObject.SetActive(false);
			}
			else
			{
				// In a multi-child chain, stars before ParentOrder are gold, the star at
				// ParentOrder is gold only if claimed, and later stars are white. For example,
				// ParentOrder 2 unclaimed gives gold, white, white. Any ParentOrder above 3 leaves
				// the stars untouched.
				switch (item.Value.ParentOrder)
				{
					case 1: // first child
						rowPanelToShow.transform.Find("StarGold1").gameObject.SetActive(item.Value.Claimed); // can hide or show child
						rowPanelToShow.transform.Find("StarWhite1").gameObject.SetActive(!item.Value.Claimed);// can hide or show child
						rowPanelToShow.transform.Find("StarGold2").gameObject.SetActive(false);
						rowPanelToShow.transform.Find("StarWhite2").gameObject.SetActive(true);
						rowPanelToShow.transform.Find("StarGold3").gameObject.SetActive(false);
						rowPanelToShow.transform.Find("StarWhite3").gameObject.SetActive(true);
						break;
					case 2: // second child
						rowPanelToShow.transform.Find("StarGold1").gameObject.SetActive(true);
						rowPanelToShow.transform.Find("StarWhite1").gameObject.SetActive(false);
						rowPanelToShow.transform.Find("StarGold2").gameObject.SetActive(item.Value.Claimed); // can hide or show child
						rowPanelToShow.transform.Find("StarWhite2").gameObject.SetActive(!item.Value.Claimed); // can hide or show
						rowPanelToShow.transform.Find("StarGold3").gameObject.SetActive(false);
						rowPanelToShow.transform.Find("StarWhite3").gameObject.SetActive(true);
						break;
					case 3: // third child
						rowPanelToShow.transform.Find("StarGold1").gameObject.SetActive(true);
						rowPanelToShow.transform.Find("StarWhite1").gameObject.SetActive(false);
						rowPanelToShow.transform.Find("StarGold2").gameObject.SetActive(true);
						rowPanelToShow.transform.Find("StarWhite2").gameObject.SetActive(false);
						rowPanelToShow.transform.Find("StarGold3").gameObject.SetActive(item.Value.Claimed); // can hide or show child
						rowPanelToShow.transform.Find("StarWhite3").gameObject.SetActive(!item.Value.Claimed); // can hide or show child
						break;
				}
			}

			Util.DebugLog("ShowAchievements Num[" + showNum + "].showReward = " + showReward + " " + showRewardReason);

			// A hidden row also hides its hitbox. A row that should show and is already active is
			// left unchanged, so only a row going from inactive to active is treated as newly
			// displayed.
			if (showReward == false) 
			{
				rowPanelToShow.SetActive (false); 
				hitboxToShow.SetActive(false);
			}
			else if(!rowPanelToShow.activeSelf)
			{
				// The newly shown row, typically the next step of the claimed chain, becomes the
				// target for the bounce and toasts. Its toast text shows the rewards of the
				// achievement just claimed, not of this row.
				Util.DebugLog("newly displayed ROW!!!");
				newlyDisplayedRow = true;
				rowPanelToShow.SetActive(true);
				hitboxToShow.SetActive(true);
				rowPanelToShow.GetComponent<Animator>().SetTrigger("startbounce");
				rowPanel = rowPanelToShow;
				hitbox = hitboxToShow;

				Transform rewardsPanel = rowPanelToShow.transform.Find("RewardsPanel");
				GameObject coinToast = rewardsPanel.Find("CreditsTextToast").GetComponent<Text>().gameObject;
				coinToast.GetComponent<Text>().text = "+" + claimedAchievement.CreditsReward.ToString();
				GameObject levelFlag = rewardsPanel.Find("LevelTextToast").GetComponent<Text>().gameObject;
				levelFlag.GetComponent<Text>().text = "+" + claimedAchievement.ManagerPointsReward.ToString();
			}

			// previousAchievementClaimed ends up true only when this item is both achieved and
			// claimed, which is what unlocks the next middle child.
			if(item.Value.Achieved == true)
			{
				if(item.Value.Claimed == true)
				{
					previousAchievementClaimed = true;
				}
				else
				{
					previousAchievementClaimed = false;
				}
			}
			else
			{
				previousAchievementClaimed = false;
			}
			
			showNum++;
		}

		// If no row appeared, for example a single child or the last in a chain, the claimed row
		// itself switches to its done look: green button hidden, tick shown, and the hitbox button
		// disabled. The null check covers the Find call returning nothing.
		if (!newlyDisplayedRow && ((rowPanel != null)))
		{
			Transform rewardsPanel = rowPanel.transform.Find("RewardsPanel");

			rewardsPanel.Find("GreenButton").gameObject.SetActive(false);
			rewardsPanel.Find("tick").gameObject.SetActive(true);

			Transform hitboxGreenButton = hitbox.transform.Find("GreenButton");
			hitboxGreenButton.gameObject.SetActive(false);

			rowPanel.GetComponent<Animator>().SetTrigger("startbounce");

			GameObject coinToast = rewardsPanel.Find("CreditsTextToast").GetComponent<Text>().gameObject;
			coinToast.GetComponent<Text>().text = "+" + claimedAchievement.CreditsReward.ToString();
			GameObject levelFlag = rewardsPanel.Find("LevelTextToast").GetComponent<Text>().gameObject;
			levelFlag.GetComponent<Text>().text = "+" + claimedAchievement.ManagerPointsReward.ToString();
		}

		// The totals are raised before the coroutine runs. fireAcievementIcons subtracts the
		// reward back out to get the starting value of its count-up.
		gameData.clubData.credits += claimedAchievement.CreditsReward;
		gameData.clubData.managerPoints += claimedAchievement.ManagerPointsReward;

		// animate rewards on the top bar
		StartCoroutine(fireAcievementIcons(claimedAchievement, rowPanel));
		checkUnClaimedAchievements();

		Analytics.CustomEvent("AchievementClaimed", new Dictionary<string, object>
		{
			{ "Achievement", Achievement.GetAchievementName(claimedAchievementType) }
		});
	}

	/// <summary>
	/// Runs half a second after the claim. It plays the upgrade sound, counts the top bar coins up
	/// from the pre-claim balance, shows the reward toasts, and pushes the new manager points and
	/// level to the top bar panel.
	/// </summary>
	private IEnumerator fireAcievementIcons(Achievement achievement, GameObject rowPanel)
	{
		yield return new WaitForSeconds(0.5f);

		PlayClip(mac.Upgrade_03, false);

		// coins
		int balance = gameData.clubData.credits;
		int newCredits = achievement.CreditsReward;
		// balance already includes the reward. For example, balance 500 and reward 50 animate from
		// 450 to 500.
		Util.updateIntTextAnimationCoins(balance - newCredits, balance, 2, GameObject.Find("TopBarCoinsText"));

		Transform rewardsPanel = rowPanel.transform.Find("RewardsPanel"); 
		// Unity's bool conversion of a Transform is false when Find returned null, so the toasts
		// are skipped when the row has no RewardsPanel.
		if (rewardsPanel)
		{
			GameObject rewardsObject = rewardsPanel.Find("CreditsTextToast").gameObject;
			rewardsObject.GetComponent<Toast>().ShowSelf();
		}

		int points = gameData.clubData.managerPoints;
		int newPoints = achievement.ManagerPointsReward;
		int pointsNextLevel = Util.GetNextManagerLevelXP(gameData.clubData.level);
		// At most one level is added per call. For example, 120 points against a 100 threshold
		// gives level +1 with 20 points carried into the transition.
		if (points >= pointsNextLevel)
		{
			gameData.clubData.level += 1;
			points -= pointsNextLevel;
		}
		GameObject.Find("TopBarLevelPanel").GetComponent<ManagerPointsController>().StartManagerPointsTransition(points, gameData.clubData.level, 5f);

		if (rewardsPanel && rewardsPanel.Find("LevelTextToast"))
		{
			GameObject rewardsObject = rewardsPanel.Find("LevelTextToast").gameObject;
			rewardsObject.GetComponent<Toast>().ShowSelf();
		}
	}

	//-----------------------
	// End of Achievements
	//-----------------------

	IEnumerator updateTrophyText()
	{
		// Counts the trophy box up from the pre-match total to the current one over four seconds
		// while trophies fly from the player's arena node.
		int currentNode = Util.getArenaLevelNode(gameData.clubData.gamePoints);
		GameObject sourceObject = GameObject.Find("ArenaNode" + currentNode);

		GameObject TrohyBox = GameObject.Find("ArenaOverlayCanvas").transform.Find("UiOverlay(Clone)/TrophiesBox").gameObject;
	
		// currentTrophies is the pre-match count, and target comes back to gamePoints. For
		// example, 700 points with 40 won counts from 660 to 700.
		int currentTrophies = gameData.clubData.gamePoints - gameData.mpData.gamePointsWon;
		int target = currentTrophies + gameData.mpData.gamePointsWon;

		float animationDuration = 4;
		float timer = 0;
		
		// Trophies    
		MatchPrefabController prefabs = GameObject.Find("PersistantCanvas/PrefabController").GetComponent<MatchPrefabController>();
		GameObject trophyAnimationObject = Instantiate(prefabs.TrophysFlying, TrohyBox.transform, false);
		ShowCashFlying(gameData.mpData.gamePointsWon, trophyAnimationObject, sourceObject);
		while (timer < animationDuration)
		{
			float progress = timer / animationDuration;
			int finalScore = (int)Mathf.Lerp(currentTrophies, gameData.clubData.gamePoints, progress);
			TrohyBox.transform.Find("Trophy-Amount").GetComponent<Text>().text = finalScore.ToString();
			yield return null;
			timer += Time.deltaTime;
		}

		TrohyBox.transform.Find("Trophy-Amount").GetComponent<Text>().text = target.ToString();
	}

	public IEnumerator MatchRewardsAnimationWayofArena()
	{
		// Defers the scene lookups to the end of the current frame.
		yield return new WaitForEndOfFrame();

		// assuming current trophies are 6:52, ArenaInfoNode = 6:53, till ArenaInfoNode = 7:33, so it means playerWon +40;
		// currentNode = being my own arena node
		int currentNode = Util.getArenaLevelNode(gameData.clubData.gamePoints) + 1; // json is from 0, but my image are from 1...
		// Example: a node index of 10 becomes 11, then 9 if the arena just changed level. The 72
		// cap bounds the lookup of ArenaNode objects. currentNode is used only as the source
		// object for the cash feedback.
		if (currentNode > 72) { 
			currentNode = 72; // never happen, cus when you're in legend division...
		}

		// when you start the match, you just won and you're at the first node of the new arena, so we need to go back a couple of nodes....
		if (arenaJustChangedLevel)
		{
			currentNode -= 2; // to have some visual space above before the node actually filled and pop...
		}

		// The trophy count-up runs only when trophies were won. Otherwise the box is set straight
		// to the current total.
		if (gameData.mpData.gamePointsWon > 0)
		{
			StartCoroutine(updateTrophyText());
		}
		else
		{
			GameObject.Find("ArenaOverlayCanvas").transform.Find("UiOverlay(Clone)/TrophiesBox/Trophy-Amount").GetComponent<Text>().text = gameData.clubData.gamePoints.ToString();
		}

		// Each won amount is shown once and then zeroed, so a later call does not replay the same
		// feedback.
		if (gameData.mpData.cashWon > 0)
		{
			GameObject cashCurrentNode = GameObject.Find("ArenaNode" + currentNode);
			UpdateCashBalanceFeedback(gameData.clubData.cash - gameData.mpData.cashWon, gameData.clubData.cash, cashCurrentNode);
			gameData.mpData.cashWon = 0;
		}

		if (gameData.mpData.creditsWon > 0)
		{
			GameObject coinsTopbarIconObject = GameObject.Find("TopBar2(Clone)").transform.Find("TopBarLayer1").Find("TopBarCashImage").gameObject;
			UpdateCashBalanceFeedback(gameData.clubData.cash - gameData.mpData.creditsWon, gameData.clubData.cash, coinsTopbarIconObject);
			gameData.mpData.creditsWon = 0;
		}

		// Both pause flags are cleared before their redraws, and drawPackSlots is called with slot
		// 0 here.
		pauseGoalPackCountdown = false;
		CheckMatchDayAchievements();

		pauseDrawPackSlots = false;
		drawPackSlots(0);

		// The scroll to the new arena waits three seconds in MoveToArenaDelay. The flag is cleared
		// so only this call triggers it.
		if (arenaJustChangedLevel)
		{
			StartCoroutine(MoveToArenaDelay());
			arenaJustChangedLevel = false;
		}
	}

	IEnumerator MoveToArenaDelay()
	{
		yield return new WaitForSeconds(3);
		// MoveToArena takes a zero-based index, hence the arena level minus one.
		ArenaScreenScroller.instance.MoveToArena(Util.GetArenaLevel(gameData.clubData.gamePoints) - 1);
	}

	/// <summary>
	/// The non-arena version of the post-match rewards: it shows cash and credit feedback, may open
	/// the rate app modal, runs the goal pack or achievement checks, and redraws the pack slots.
	/// </summary>
	public void MatchRewardsAnimation()
	{
		if (gameData.mpData.cashWon > 0)
		{
			GameObject cashBalanceObject = GameObject.Find("ArenaInfo");
			UpdateCashBalanceFeedback(gameData.clubData.cash - gameData.mpData.cashWon, gameData.clubData.cash, cashBalanceObject);
			gameData.mpData.cashWon = 0;

			// The rate prompt is reached only after cash was won, at least 10 matches were played,
			// and the arena did not just change level.
			if (gameData.clubData.matchesPlayed >= 10 && !arenaJustChangedLevel)
			{
				// process for showing "rate us to review" modal BUT ONLY if we have won some cash (i.e. state when cashBalanceObject found not null)
				ModalController.Instance().ShowRateAppModal();
			}
		}

		if (gameData.mpData.creditsWon > 0)
		{
			GameObject coinsTopbarIconObject = GameObject.Find("TopBar2(Clone)").transform.Find("TopBarLayer1").Find("TopBarCashImage").gameObject;
			UpdateCashBalanceFeedback(gameData.clubData.cash - gameData.mpData.creditsWon, gameData.clubData.cash, coinsTopbarIconObject);
			gameData.mpData.creditsWon = 0;
		}

		// GoalPack Animations if goals were scored during game
		if (goalsJustScored > 0 && previousGoalPackState == GoalPackState.NeedMoreGoals &&
			!gameData.mpData.isTraining && !gameData.mpData.isFriendly)
		{
			// if goals were scored and last loop goal pack was still counting then show goal pack animations and THEN draw countdown state
			ShowGoalPackAnimation(goalsJustScored);
		}
		else
		{
			// With no goal pack animation to play, the countdown is unpaused and the achievement
			// check runs immediately. The animation branch leaves pauseGoalPackCountdown as it
			// was.
			pauseGoalPackCountdown = false;
			CheckMatchDayAchievements();
		}

		// A positive packSlot means a pack was won into that slot. The slot is drawn with it and
		// then the won animation plays. Otherwise the slots are redrawn with their default
		// argument.
		if (gameData.mpData.packSlot > 0)
		{
			pauseDrawPackSlots = false;
			drawPackSlots(gameData.mpData.packSlot);
			ShowSlotPackWonAnimation();
		}
		else
		{
			pauseDrawPackSlots = false;
			drawPackSlots();
		}
	}

	IEnumerator ShowArenasModalAfterDelay(float delaySecs)
	{
		yield return new WaitForSeconds(delaySecs);
		// The arena level passed to the modal is computed after the delay, from the trophies held
		// at that moment.
		ModalController.Instance().ShowArenasModal(Util.GetArenaLevel(gameData.clubData.gamePoints));
	}

    /// <summary>
    /// Zeroes the support message count and refreshes every badge that may be on screen. The main
    /// screen badge is required, with no null check. The profile modal, settings and help badges
    /// are updated only if those objects exist.
    /// </summary>
    public void ResetSupportNotificationCount()
	{
		gameData.numSupportMsgs = 0;

		GameObject mainContentsInfoObject = GameObject.Find("MainScreen/MainContents/UserInfo");	
		UpdateSupportNotificationImage(mainContentsInfoObject.transform);

		GameObject modalPanel = GameObject.Find("ModalPanel(Clone)");
		Transform profileModal = modalPanel != null ? modalPanel.transform.Find("PlayerProfileModal(Clone)") : null;
		if (profileModal != null)
		{
			UpdateSupportNotificationImage(profileModal.Find("TopPanel"));
		}

		GameObject settingsPanel = GameObject.Find("SettingsPanel");
		if (settingsPanel != null)
		{
			UpdateSupportNotificationImage(settingsPanel.transform);
		}

		GameObject helpScreen = GameObject.Find("HelpScreen(Clone)");
		if (helpScreen != null)
		{
			UpdateSupportNotificationImage(helpScreen.transform.Find("TopPanel"));
		}
    }

	/// <summary>
	/// The parent must have a direct child named SupportNotificationImage. The count text is
	/// written only when it is above zero.
	/// </summary>
	public void UpdateSupportNotificationImage(Transform parent)
	{
		Transform mainContentNotificationImageTransform = parent.Find("SupportNotificationImage");
		if (gameData.numSupportMsgs > 0)
		{
			mainContentNotificationImageTransform.gameObject.SetActive(true);
			mainContentNotificationImageTransform.GetComponentInChildren<Text>().text = gameData.numSupportMsgs.ToString();
		}
		else
		{
			mainContentNotificationImageTransform.gameObject.SetActive(false);
		}
	}

	void UpdateShopSpecialOfferdNotificationImg(bool validOffer)
	{
		// The label is always written, and validOffer alone decides whether the badge is visible.
		GameObject navBarSlideObject = GameObject.Find("NavigationBarSlide");

		GameObject notificationImageObject = navBarSlideObject.transform.Find("NavImageLayer").transform.Find("ShopImage").transform.Find("ShopNotificationImage").gameObject;

		notificationImageObject.GetComponentInChildren<Text>().text = Translation.GetText("shop-offer-title");
		notificationImageObject.SetActive(validOffer);
	}

	public void ShowJoinClubSpeechBubbleIfRequired()
	{
		// Applies only to a player with no clan (clanID 0) at club level 2 or above.
		if (gameData.clanData.clanID == 0 && gameData.clubData.level >= 2)
		{
			int hint = PlayerPrefs.GetInt("ASDFLKJASFD2321-O6000zk", 0);
			// The bubble shows while the stored counter is below 3, or is a multiple of 5 up to
			// 15. The counter increases only on the calls that show the bubble.
			if (hint <= 15 && (hint < 3 || hint % 5 == 0))
            {                
				GameObject navBarSlideObject = GameObject.Find("NavigationBarSlide");
				GameObject buttonObject = navBarSlideObject.transform.Find("NavImageLayer").transform.Find("ClubImage").transform.Find("JoinNotificationImage").gameObject;
				buttonObject.GetComponentInChildren<Text>().text = Translation.GetText("achievement-description-1");
				buttonObject.SetActive(true);
				PlayerPrefs.SetInt("ASDFLKJASFD2321-O6000zk", hint + 1);
            }
		}
	}

	void UpdateSquadNotificationImg()
	{
		GameObject navBarSlideObject = GameObject.Find("NavigationBarSlide");
		GameObject notificationImageObject = navBarSlideObject.transform.Find("NavImageLayer")
													   .transform.Find("SquadImage")
													   .transform.Find("NewPlayerNotificationImage")
													   .gameObject;
		// whether to show or hide
		notificationImageObject.GetComponentInChildren<Text>().text = "0";
		// The badge counts new players plus player upgrades and is hidden at zero.
		int total = gameData.clubData.newPlayerCount + gameData.clubData.newPlayerUpgrades;
		notificationImageObject.GetComponentInChildren<Text>().text = total.ToString();
		if (total > 0)
		{
			notificationImageObject.SetActive(true);
		}
		else
		{
			notificationImageObject.SetActive(false);
		}
	}

	public void ToggleNavBarSlideEnabled(bool enabled)
	{
		// When disabled, the bar is drawn at half alpha and ignores input, and horizontal swipes
		// are turned off too, so the enabled state covers both.
		float alpha = enabled ? 1.0f : 0.5f;
		GameObject.Find("OverlayCanvas").transform.Find("NavigationBarSlide").GetComponent<CanvasGroup>().alpha = alpha;
		GameObject.Find("OverlayCanvas").transform.Find("NavigationBarSlide").GetComponent<CanvasGroup>().interactable = enabled;
        GameObject.Find("TouchInput").GetComponent<MobileInput>().SetHorizontalSwipeState(enabled);
	}

    public void SetClubBadge(GameObject imageObjectToSet, int badgeId)
	{
		ClanImageController cic = GameObject.Find("MenuGlobals").GetComponent<ClanImageController>();
		// A badgeId at or above the number of loaded badges is ignored, leaving the image as it
		// was.
		if (badgeId < cic.clanBadges.Length)
		{
			cic.LoadClanBadge(badgeId, imageObjectToSet.transform);
		}
	}

	public int GetMPArenaLevel()
	{
		// The first matching mode wins: training or interactive tutorial, then replay, friendly,
		// challenge, tournament. Only for normal matches does the level come from arena nodes or
		// trophies.
		int arenaLevel = 0;

		if (gameData.mpData.isTraining || gameData.mpData.isInteractiveTutorial)
		{
			arenaLevel = 1;
		}
		else if (gameData.mpData.isReplay)
		{
			arenaLevel = gameData.mpData.replayArenaLevel;
		}
		else if (gameData.mpData.isFriendly)
		{
			arenaLevel = gameData.mpData.friendlyArenaLevel;
		}
		else if (gameData.mpData.isChallenge)
		{
			arenaLevel = Util.GetChallengeArenaLevel(gameData.mpData.challengeID);
		}
		else if (gameData.mpData.isTournament)
		{
			arenaLevel = Tournaments.instance.TournamentType.ArenaLevel;
			// Without a configured tournament arena, the last digit of tournamentID is used, with
			// 0 mapped to 1. For example, ID 37 gives 7 and ID 40 gives 1.
			if (arenaLevel <= 0)
			{
				arenaLevel = gameData.clubData.tournamentID % 10;
				if (arenaLevel == 0)
				{
					arenaLevel += 1;
				}
			}
		}
		else
		{
			MPClubData homeClubData = gameData.mpData.GetHomeClubData();
			if (homeClubData != null)
			{
				// The player's own side picks the node. It is the home node when the player's club
				// is home and the away node otherwise, with a node ID of 0 or less falling back to
				// the player's current trophies.
				if (homeClubData.clubID == gameData.clubData.clubID)
				{
					if (gameData.mpData.homeNodeID > 0)
					{
						arenaLevel = Util.GetArenaLevel(Util.getArenaNodeTrophies(gameData.mpData.homeNodeID));
					}
					else
					{
						arenaLevel = Util.GetArenaLevel(gameData.clubData.gamePoints);
					}
				}
				else
				{
					if (gameData.mpData.awayNodeID > 0)
					{
						arenaLevel = Util.GetArenaLevel(Util.getArenaNodeTrophies(gameData.mpData.awayNodeID));
					}
					else
					{
						arenaLevel = Util.GetArenaLevel(gameData.clubData.gamePoints);
					}
				}
			}
			else
			{
				arenaLevel = Util.GetArenaLevel(gameData.clubData.gamePoints);
			}
		}
		return arenaLevel;
	}

	public void SetOverlayFrameForMatch()
	{
		// Only the left frame is tested. The right one is assumed to exist alongside it.
		if (GameObject.Find("FrameImageLeft") != null)
		{
			GameObject.Find("FrameImageLeft").GetComponent<Animator>().SetBool("SlideOut", true);
			GameObject.Find("FrameImageRight").GetComponent<Animator>().SetBool("SlideOut", true);
			GameObject.Find("FrameImageLeft").GetComponent<Animator>().SetBool("SlideIn", false);
			GameObject.Find("FrameImageRight").GetComponent<Animator>().SetBool("SlideIn", false);
		}
	}

	public void ResetOverlayFrame(bool instant = false)
	{
		if (GameObject.Find("FrameImageLeft") != null)
		{
			GameObject.Find("FrameImageLeft").GetComponent<Animator>().SetBool("SlideOut", false);
			GameObject.Find("FrameImageRight").GetComponent<Animator>().SetBool("SlideOut", false);
			// instant fires the Reset trigger in place of the SlideIn animation, and both clear
			// SlideOut first.
			if (instant)
			{
				GameObject.Find("FrameImageLeft").GetComponent<Animator>().SetTrigger("Reset");
				GameObject.Find("FrameImageRight").GetComponent<Animator>().SetTrigger("Reset");
			}
			else
			{
				GameObject.Find("FrameImageLeft").GetComponent<Animator>().SetBool("SlideIn", true);
				GameObject.Find("FrameImageRight").GetComponent<Animator>().SetBool("SlideIn", true);
			}
		}
	}

    public void UpdateCredits(int newCreditsTotal)
	{
		// hack - newCreditsTotal is already known as this has just been paid for new item so just update the amounts in the UI, do not go back to the server here
		int previousCreditsTotal = gameData.clubData.credits;
		gameData.clubData.credits = newCreditsTotal;
		// The difference can be negative after a spend and is passed to the feedback as is, unlike
		// GetCreditsCallBack.
		int creditIncrease = newCreditsTotal - previousCreditsTotal;
		GameObject eventSource = GameObject.Find("CoinsBuySection");
		UpdateCreditsBalanceFeedback(gameData.clubData.credits, creditIncrease, eventSource);
	}

  	public void GetCredits()
	{
		// Each call adds a new AjaxRequest component to this GameObject and posts getCredits, and
		// the reply goes to GetCreditsCallBack.
		AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
		Dictionary<string, string> postParameters = new Dictionary<string, string>();
		postParameters.Add("postaction", "getCredits");
		ajax.Post(postParameters, GetCreditsCallBack);
	}

	public void GetCreditsCallBack(UnityWebRequest response)
	{
		Util.DebugLog("GetCreditsCallBack");
		JSONNode jsonContent = JSON.Parse(response.downloadHandler.text);
        int newCreditsTotal = jsonContent["credits"].AsInt;
		int previousCreditsTotal = gameData.clubData.credits;
		gameData.clubData.credits = newCreditsTotal;

		Util.DebugLog("GetCreditsCallBack newCreditsTotal = " + newCreditsTotal + " previousCreditsTotal = " + previousCreditsTotal);

		int creditIncrease = newCreditsTotal - previousCreditsTotal;
		Util.DebugLog("GetCreditsCallBack creditIncrease = " + creditIncrease);

		// The stored total always takes the server's value, but feedback plays only for a gain, so
		// a lower total updates silently.
		if (creditIncrease > 0)
		{
			GameObject eventSource = GameObject.Find("CoinsBuySection");
			UpdateCreditsBalanceFeedback(gameData.clubData.credits, creditIncrease, eventSource);
		}
	}

	void UnlockKit(int kitID)
	{
		// Switches a kit slot to its owned look and clears its click listeners, so the buy modal
		// cannot be opened again. The slot must exist under the name DrawShopKits gives it.
		Transform kitBuySlotTransform = GameObject.Find("KitBuySlot" + kitID).transform;
		kitBuySlotTransform.Find("LockedImage").gameObject.SetActive(false);
		kitBuySlotTransform.Find("Unlocked").gameObject.SetActive(true);
		kitBuySlotTransform.Find("Text").gameObject.SetActive(false);
		kitBuySlotTransform.Find("CoinImage").gameObject.SetActive(false);
		kitBuySlotTransform.GetComponent<Button>().interactable = false;
		kitBuySlotTransform.GetComponent<Button>().onClick.RemoveAllListeners();
	}

	void DrawShopKitPageButtons()
	{
		GameObject kitsPagination = GameObject.Find("KitBuySection/KitsPagination");
		// Buttons are built only when the pagination holds none, so repeat calls keep the existing
		// set.
		if (kitsPagination.transform.childCount == 0)
		{	
			List <KitData> availableKits = GetShopKitData();
			if (availableKits.Count > 0) 
			{
				// Pages hold six kits, rounded up. For example, 13 kits gives 13/6 = 2, and since
				// 13 > 12 that becomes 3 pages.
				int numPages = availableKits.Count / 6;
				if (availableKits.Count > numPages * 6)
				{
					numPages++;
				}
				for (int i = 0; i < numPages; ++i)
				{
					GameObject myIcon = Instantiate(kitPageIcon, kitsPagination.transform);
					// Copying i into a loop-local variable gives each listener its own page number
					// in the closure.
					int onClickPage = i;
					myIcon.GetComponent<Button>().onClick.AddListener(() => DrawShopKits(onClickPage));
					myIcon.GetComponentInChildren<Text>().text = (i + 1).ToString();
				}
			}
		}
	}

	List<KitData> GetShopKitData()
	{
		List<KitData> availableKits = new List<KitData>();
		// Only kits flagged IsAvailableInShop == 1 are kept, in gameData order. A null kitData
		// yields an empty list.
		if (gameData.kitData != null)
		{
			foreach (KitData storeKit in gameData.kitData)
			{
				if(storeKit.IsAvailableInShop == 1)
				{
					availableKits.Add(storeKit);
				}
			}
		}
		return availableKits;
	}

	void DrawShopKits(int pageNumber = 0)
	{
		// Page n shows list items n*6 to n*6+5. For example, page 1 shows items 6 to 11, and the
		// first three go into row 1 and the rest into row 2.
		int itemNumber = pageNumber * 6;

		GameObject kitsRow1 = GameObject.Find("KitBuySection/KitsRow1");
		GameObject kitsRow2 = GameObject.Find("KitBuySection/KitsRow2");
		GameObject kitsPagination = GameObject.Find("KitBuySection/KitsPagination");
		for (int i = 0; i < kitsPagination.transform.childCount; i++)
		{
			Transform item = kitsPagination.transform.GetChild(i);
			// The current page's button gets the kitPageIconOff sprite, and all others get the
			// normal icon.
			if (i == pageNumber)
			{
				item.GetComponent<SpriteRenderer>().sprite = kitPageIconOff.GetComponent<SpriteRenderer>().sprite;
			}
			else
			{
				item.GetComponent<SpriteRenderer>().sprite = kitPageIcon.GetComponent<SpriteRenderer>().sprite;
			}
		}

		// remove all
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in kitsRow1.transform)
		{
			children.Add(child.gameObject);
		}
		// Destroy is deferred until the end of the frame, so the old slots remain in the hierarchy
		// while the new ones are instantiated this frame.
		children.ForEach(child => Destroy(child));

		foreach (Transform child in kitsRow2.transform)
		{
			children.Add(child.gameObject);
		}
		children.ForEach(child => Destroy(child));

		List<KitData> availableKits = GetShopKitData();

		int numInRow = 0;
		if (availableKits.Count > 0)
		{
			for (int i = itemNumber; i < itemNumber + 6; ++i)
			{
				if (i < availableKits.Count)
				{
					int kitID = availableKits[i].KitID;
					int coinAmount = availableKits[i].CoinAmount;
					Transform myParent = kitsRow1.transform;
					if (numInRow > 2)
					{
						myParent = kitsRow2.transform;
					}
					GameObject myKit = Instantiate(kitBuySlot, myParent);
					myKit.name = "KitBuySlot" + kitID;
					Transform mySlot = myKit.transform.Find("KitImage");
					GameObject.Find("MenuGlobals").GetComponent<KitImageController>().LoadKitImage(kitID, mySlot);
					numInRow++;

					// Kits the club already owns show no lock, coin or price and get no click
					// handler. Unowned kits open the buy modal with their ID and price, captured
					// per iteration.
					if (gameData.clubKits.Contains(kitID))
					{
						myKit.transform.Find("LockedImage").gameObject.SetActive(false);
						myKit.transform.Find("CoinImage").gameObject.SetActive(false);
						myKit.transform.Find("Text").gameObject.SetActive(false);
					}
					else
					{
						myKit.GetComponent<Button>().onClick.AddListener(() => ModalController.Instance().ShowBuyKitModal(kitID, coinAmount));
						myKit.transform.Find("Text").GetComponent<Text>().text = coinAmount.ToString();
						myKit.transform.Find("Unlocked").gameObject.SetActive(false);
					}
				}
			}
		}
		else
		{
			// With no shop kits at all, the whole kit section and the choose kit button are
			// hidden.
			GameObject.Find("KitBuySection").SetActive(false);
			GameObject.Find("ChooseKitButton").SetActive(false);
		}
	}

    public KitData GetKitData(int kitID)
    {
        // Returns the first kit with a matching ID, or null if none matches. Unlike
        // GetShopKitData, it requires gameData.kitData to be non-null.
        KitData selectedKitData = null;
        foreach (KitData kitData in gameData.kitData)
        {
            if (kitData.KitID == kitID)
            {
                selectedKitData = kitData;
                break;
            }
        }
        return selectedKitData;
    }
}
