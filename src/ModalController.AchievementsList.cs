/*
 * Builds the two tabs of the achievements modal from game data held by the GameManager: an
 * achievements list (panelType 0) and a per-arena challenges list (panelType 1). For each entry it
 * clones a visual row and a matching hitbox row, fills texts, stars, progress flags and rewards,
 * and wires click listeners on the hitbox copy. The visual buttons only show state, while clicks
 * land on the hitbox layer. The challengeArena field is shared with the next and previous
 * handlers, which step it through arenas 1 to 9 and redraw the challenges tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class ModalController : MonoBehaviour {

	/// <summary>
	/// Redraws the modal for one tab. panelType 0 shows achievements, panelType 1 shows challenges,
	/// and any other value only switches the tab visuals. ArenaLevelCurrent is used only by the
	/// challenges branch.
	/// </summary>
	private void ShowAchievementListPanel(int panelType, int ArenaLevelCurrent) {

		Transform AchievementsModel = GameObject.Find ("AchievementsModal").transform;

		GameManager gm = GameObject.Find ("GameManager").GetComponent<GameManager>();

		Transform TabsPanel = AchievementsModel.transform.Find ("TabsPanel");
		Transform BottomPanel = AchievementsModel.transform.Find ("BottomPanel");
		Transform ChallengeArea = AchievementsModel.Find ("ChallengeArea").transform;

		Button buttonAchievements = TabsPanel.Find ("AchievementButton").GetComponent<Button> ();
		Button buttonChallenges = TabsPanel.Find ("ChallengeButton").GetComponent<Button> ();

		GameObject buttonListAchievements = BottomPanel.Find ("AcievementScrollView").gameObject;
		GameObject buttonListChallenges = BottomPanel.Find ("ChallengeScrollView").gameObject;

		// The arena header area belongs to the challenges tab only, so it is hidden whenever
		// achievements are shown.
		ChallengeArea.gameObject.SetActive( panelType == 1 ? true : false );

		// Tab highlighting is done by swapping sprites on each tab button's SpriteRenderer rather
		// than through the Button's own transition.
		buttonAchievements.GetComponent<SpriteRenderer>().sprite = (panelType == 0 ? gm.activeTabBox : gm.inactiveTabBox);
		buttonChallenges.GetComponent<SpriteRenderer>().sprite = (panelType == 1 ? gm.activeTabBox : gm.inactiveTabBox);

		buttonListAchievements.SetActive( panelType == 0 );
		buttonListChallenges.SetActive( panelType == 1 );

		if (panelType == 0) {
			//==================
			// ACHIEVEMENTS
			//==================

			ServerAchievement[] a = gm.gameData.achievementsData;
			// Server rows are merged into a fresh Achievements collection, so the display always
			// starts from local definitions overlaid with the server's achieved and claimed flags
			// for each type.
			Achievements achievementNew = new Achievements();
			for (int i = 0; i < a.Length; i++) {
				ServerAchievement sa = a[i];
				Util.DebugLog ("###ShowAchievementsModal.sa[" + i + "].achievementType = " + sa.achievementType);
				Util.DebugLog ("###ShowAchievementsModal.sa[" + i + "].achieved = " + sa.achieved);
				Util.DebugLog ("###ShowAchievementsModal.sa[" + i + "].claimed = " + sa.claimed);
				// The server's integer achievementType is cast straight to the enum, so server ids
				// must line up with Achievement.type values.
				achievementNew.SetAchieved ( (Achievement.type)sa.achievementType, Convert.ToBoolean (sa.achieved));
				achievementNew.SetClaimed ( (Achievement.type)sa.achievementType, Convert.ToBoolean (sa.claimed));
			}

			// Half of the scroll view's height is what gets passed to the contents manager,
			// together with the fixed layout id used for the achievements list.
			float containerHeight = buttonListAchievements.GetComponent<RectTransform>().sizeDelta.y / 2;
			GameObject ModalContentsRowPanel = modalContentManager.GetModalContents (10, containerHeight); // get achievement rows from the prefab

			// Runs as a coroutine, so the scroll area is finished on a later frame while the rows
			// below are built now.
			StartCoroutine (SetupModalScrollArea(ModalContentsRowPanel, buttonListAchievements, 10));

			// Clean up any old rows objects
			Transform modalHitboxes = buttonListAchievements.transform.Find("ModalHitboxes");
			GameObject RowHitBoxPrefab = modalHitboxes.Find("RowHitBox").gameObject;

			// Old rows are removed before new ones are generated, so reopening the tab does not
			// stack duplicate rows and hitboxes.
			DestroyOldModalRows(modalHitboxes, RowHitBoxPrefab);

			// set up our prefab. The prefab is configured to be on both the layer plane and the hitbox plane so we can make sure we have interactivity and correct layering to work on small screens
			GameObject RowsPrefab = ModalContentsRowPanel.transform.Find("RowPanel").gameObject;
			// prevId, lastClaimed and showRow carry state from one list entry to the next. They
			// only work if entries of one ParentReward group come consecutively in ParentOrder
			// order, because lastClaimed is reset only when ParentReward changes.
			int prevId = 0;
			bool lastClaimed = false;
			bool showRow = true;
			string slots = string.Empty;
			int typeID = 1;
			// One visual row and one hitbox row are generated for every achievement, and rows that
			// should not be visible are deactivated at the end of the loop rather than skipped.
			foreach (var ach in achievementNew.List) {

				if (prevId != ach.Value.ParentReward) {
					prevId = ach.Value.ParentReward;
					lastClaimed = false;
				}

				// Example for a group of three children in which only the first is claimed. Order
				// 1 is claimed but neither first-unclaimed nor last, so it is hidden and sets
				// lastClaimed. Order 2 is unclaimed after a claimed one, so it shows and clears
				// lastClaimed. Order 3 is hidden. The result is a single visible row per group.
				showRow = false;
				slots = string.Empty;
				// Cases
				// 1) First in group (show always) - ParentOrder == 1
				// 2) only child. we don't want to show any others
				// 3) last one claimed. we don't want to show any others - claimed == true && ParentOrder == ChildrenNumber
				// 4) intermediate only if last one was claimed and current not

				if (ach.Value.ChildrenNumber == 1) {
					// The slots strings only label which case matched and are not read anywhere
					// below.
					showRow = true;
					slots = " only child ";
				} else if (ach.Value.Claimed == true && ach.Value.ParentOrder == ach.Value.ChildrenNumber) {
					showRow = true;
					slots = " claimed and last one ";
				} else if (ach.Value.Claimed == false && ach.Value.ParentOrder == 1) {
					showRow = true;
					slots = " not claimed and first one ";
				} else if (ach.Value.ChildrenNumber > 1 && ach.Value.ParentOrder > 1) {
					slots = " more than one child and not first child. ";
					if (lastClaimed == true && ach.Value.Claimed == false) {
						showRow = true;
						slots += " last one claimed and this one not calimed ";
					}
				}

				// Each row is built from the prefab entry that matches the achievement's enum
				// value.
				typeID = (int)ach.Value.AchievementType; // this is now set up to match the prefab listing

				GameObject RowInstance = GenerateVisualRow( ModalContentsRowPanel, typeID, 0);
				GameObject RowHitBoxInstance = GenerateHitboxRow( modalHitboxes, typeID);

				// A single-step achievement uses only the middle star. A chain uses all three
				// stars, with earlier steps drawn gold and the current step gold only if claimed.
				// For example, ParentOrder 2 unclaimed gives gold, white, white. A ParentOrder
				// above 3 leaves the stars as the prefab had them.
				if (ach.Value.ChildrenNumber == 1) {
					RowInstance.transform.Find("StarGold1").gameObject.SetActive(false);
					RowInstance.transform.Find("StarWhite1").gameObject.SetActive(false);

					RowInstance.transform.Find("StarGold2").gameObject.SetActive(ach.Value.Claimed);
					RowInstance.transform.Find("StarWhite2").gameObject.SetActive(!ach.Value.Claimed);

					RowInstance.transform.Find("StarGold3").gameObject.SetActive(false);
					RowInstance.transform.Find("StarWhite3").gameObject.SetActive(false);
				} else {
					switch (ach.Value.ParentOrder) {
					case 1:
						RowInstance.transform.Find("StarGold1").gameObject.SetActive(ach.Value.Claimed);
						RowInstance.transform.Find("StarWhite1").gameObject.SetActive(!ach.Value.Claimed);

						RowInstance.transform.Find("StarGold2").gameObject.SetActive(false);
						RowInstance.transform.Find("StarWhite2").gameObject.SetActive(true);

						RowInstance.transform.Find("StarGold3").gameObject.SetActive(false);
						RowInstance.transform.Find("StarWhite3").gameObject.SetActive(true);
						break;
					case 2:
						RowInstance.transform.Find("StarGold1").gameObject.SetActive(true);
						RowInstance.transform.Find("StarWhite1").gameObject.SetActive(false);

						RowInstance.transform.Find("StarGold2").gameObject.SetActive(ach.Value.Claimed);
						RowInstance.transform.Find("StarWhite2").gameObject.SetActive(!ach.Value.Claimed);

						RowInstance.transform.Find("StarGold3").gameObject.SetActive(false);
						RowInstance.transform.Find("StarWhite3").gameObject.SetActive(true);
						break;
					case 3:
						RowInstance.transform.Find("StarGold1").gameObject.SetActive(true);
						RowInstance.transform.Find("StarWhite1").gameObject.SetActive(false);

						RowInstance.transform.Find("StarGold2").gameObject.SetActive(true);
						RowInstance.transform.Find("StarWhite2").gameObject.SetActive(false);

						RowInstance.transform.Find("StarGold3").gameObject.SetActive(ach.Value.Claimed);
						RowInstance.transform.Find("StarWhite3").gameObject.SetActive(!ach.Value.Claimed);
						break;
					}
				}

				// The title and description are taken as they come from the achievement. Only the
				// button labels and the rewards heading go through Translation.
				RowInstance.transform.Find("TitleText").GetComponent<Text>().text = ach.Value.AchievementName;
				RowInstance.transform.Find("DescriptionText").GetComponent<Text>().text = ach.Value.AchievementDescription;

				Transform RewardsPanel = RowInstance.transform.Find("RewardsPanel");
				RewardsPanel.Find("RewardsText").GetComponent<Text>().text = Translation.GetText("rewards");
				GameObject RewardsPanelGreenButton = RewardsPanel.Find("GreenButton").gameObject;
				GameObject RewardsPanelTick = RewardsPanel.transform.Find("tick").gameObject;

				// Apply achievement button ClaimButton logic

				RewardsPanelGreenButton.SetActive(ach.Value.Achieved);
				// The visual green button and its hitbox twin are kept in step throughout, so what
				// the player sees always matches what is clickable.
				RowHitBoxInstance.transform.Find("GreenButton").gameObject.SetActive(ach.Value.Achieved);

				// lastClaimed becomes true only when an entry is both achieved and claimed. That
				// lets the next sibling in the group decide whether it is the one to show.
				if (ach.Value.Achieved == true) {
					if (ach.Value.Claimed == true) {
						lastClaimed = true;
						RewardsPanelGreenButton.SetActive(false);
						RowHitBoxInstance.transform.Find("GreenButton").gameObject.SetActive(false);
						RewardsPanelTick.SetActive(true);
					} else { // ready to claim, show the green claim button
						lastClaimed = false;

						Achievement achievement = ach.Value;
						// The hitbox button drives the visual button's Animator through
						// RemoteButtonAnimator, so pressing the invisible hitbox animates the
						// visible button.
						RowHitBoxInstance.transform.Find("GreenButton").GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator (RewardsPanelGreenButton.GetComponent<Animator>());
						RowHitBoxInstance.transform.Find("GreenButton").GetComponent<Button>().onClick.AddListener (
							() => {
								gm.AchievementClaimed(RewardsPanelGreenButton, achievement);
							}
						);
						RewardsPanelGreenButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("claim");
					}
				} else {
					lastClaimed = false;
				}

				GameObject RewardsPanelGreyButton = RewardsPanel.Find("GreyButton").gameObject;
				// The toast listener is attached on every row. The grey button is deactivated
				// below for achieved rows, so the toast can only be reached on rows not yet
				// achieved.
				RowHitBoxInstance.transform.Find("GreyButton").GetComponent<Button>().onClick.AddListener (
					() => {
						gm.ShowToast(Translation.GetText("achievements-earn-first"), true);
					}
				);
				RewardsPanelGreyButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("claim");
				
				RewardsPanelGreyButton.SetActive(!ach.Value.Achieved);
				RowHitBoxInstance.transform.Find("GreyButton").gameObject.SetActive(!ach.Value.Achieved);
				
				RewardsPanel.Find("CreditsText").GetComponent<Text>().text = ach.Value.CreditsReward.ToString();
				RewardsPanel.Find("CreditsTextToast").GetComponent<Text>().text = "+" + ach.Value.CreditsReward.ToString();

				RewardsPanel.Find("LevelText").GetComponent<Text>().text = ach.Value.ManagerPointsReward.ToString();
				RewardsPanel.Find("LevelTextToast").GetComponent<Text>().text = "+" + ach.Value.ManagerPointsReward.ToString();

				// The row's contents are filled even when the row will be hidden, and both the
				// visual row and its hitbox are turned off together.
				if (showRow == false) {
					RowInstance.SetActive(false);
					RowHitBoxInstance.SetActive(false);
				}

				typeID++;
			}

			// Clean up input row prefab
			RowsPrefab.SetActive(false);
			RowHitBoxPrefab.SetActive(false);


		} else if (panelType == 1) {
			//==================
			// CHALLENGES
			//==================
			
			if (ArenaLevelCurrent == 0) {
				// An arena of 0 is treated as arena 1, which keeps the challengeData index
				// computed below from going negative.
				ArenaLevelCurrent = 1;
			}
			
			// The arena is stored in the shared field so the next and previous handlers can step
			// from it.
			challengeArena = ArenaLevelCurrent;

			ChallengeArea.gameObject.SetActive(true);

			ChallengeArea.Find("ChallengeArenaLevel").GetComponent<Text>().text = Util.GetArenaLevelName(challengeArena);
			ChallengeArea.Find("ChallengeArenaName").GetComponent<Text>().text = Util.GetArenaName(challengeArena);
			ChallengeArea.Find("ChallengeArenaImage").GetComponent<ArenaImageController>().LoadArenaImageLandscape(challengeArena);
			ChallengeArea.Find("ChallengesHeadingInfo").GetComponent<Text>().text = string.Empty;


			// Only this branch looks the contents manager up again. The achievements branch relies
			// on whatever modalContentManager already holds.
			modalContentManager = GameObject.Find("ModalCanvas").transform.Find ("ModalContents").GetComponent<ModalContentsManager>();
			
			float containerHeight = buttonListChallenges.GetComponent<RectTransform>().sizeDelta.y / 2;

			GameObject ModalContentsRowPanel = modalContentManager.GetModalContents (18, containerHeight);
			StartCoroutine (SetupModalScrollArea(ModalContentsRowPanel, buttonListChallenges, 18));

			// Clean up any old rows objects
			Transform modalHitboxes = buttonListChallenges.transform.Find("ModalHitboxes");
			GameObject RowHitBoxPrefab = modalHitboxes.Find("RowHitBox").gameObject;

			DestroyOldModalRows(modalHitboxes, RowHitBoxPrefab);
			
			GameObject RowsPrefab = ModalContentsRowPanel.transform.Find("RowPanel").gameObject;
			
			// Each arena owns six consecutive challengeData entries. For example, arena 3 gives
			// indices 12 to 17, so challengeData must hold at least 6 × arena entries.
			int challengeBegin = (challengeArena - 1) * 6;
			int currentChallengeID = 1;
			int currentFlagID = 1;

			int pointReward = 0;
			int creditsReward = 0;

			int drawFlags = 0;
			int drawFlagStart = 0;

			// currentChallengeID runs from 1 to 6 within the arena and selects the reward and flag
			// layout. i is the global challengeData index used for the data and the claim calls.
			for (int i = challengeBegin; i < challengeBegin + 6; i++) {

				GameObject RowInstance = GenerateVisualRow(ModalContentsRowPanel, 0, 0);
				RowInstance.name = "Challenge" + currentChallengeID;

				GameObject RowHitBoxInstance = GenerateHitboxRow( modalHitboxes, 0);
				RowHitBoxInstance.name = "ChallengeHitBox" + currentChallengeID;
				
				Transform ProgressFlags = RowInstance.transform.Find("ChallengeProgressPanel");
				
				// The flag image id is 2k−1 for completed challenge k and 2k otherwise. For
				// example, challenge 3 loads image 5 when completed and image 6 when not.
				if (gm.gameData.challengeData[i].completed == 1) {
					// Challenge completed
					ProgressFlags.gameObject.SetActive(false);
					RowInstance.transform.Find("CompleteText").GetComponent<Text>().text = Translation.GetText("completed");
					RowInstance.transform.Find("StarGold").GetComponent<ChallengeImageController>().LoadChallengeImage(currentFlagID);
				} else {
					// Challenge not started or in progress
					RowInstance.transform.Find("CompleteText").gameObject.SetActive(false);
					RowInstance.transform.Find("StarGold").GetComponent<ChallengeImageController>().LoadChallengeImage(currentFlagID+1);
				}
				
				// This advances by two so every challenge keeps its own pair of image ids.
				currentFlagID += 2;
				
				RowInstance.transform.Find("TitleText").GetComponent<Text>().text = Util.GetChallengeName(currentChallengeID);
				RowInstance.transform.Find("DescriptionText").GetComponent<Text>().text = Util.GetChallengeManagersName(currentChallengeID);
				
				Transform RewardsPanel = RowInstance.transform.Find("RewardsPanel");
				
				// Each case sets the progress target (drawFlags), the rewards scaled by arena, and
				// which of the eleven ChallengeProgressImage slots are used. Result characters
				// fill consecutive slots from a start slot, and unused slots are set to the blank
				// colour.
				switch (currentChallengeID) {
				case 1:
					drawFlags = 2;
					drawFlagStart = 3;
					// In arena 2, challenges 1 to 3 give 6 credits and 10 points, challenge 4
					// gives 8 and 12, challenge 5 gives 10 and 14, and challenge 6 gives 12 and
					// 16.
					creditsReward = (3*challengeArena);
					pointReward = (5*challengeArena);
					
					drawFlagStart = 5;
					
					// Each form character paints one slot, with 'W' getting one colour and any
					// other character another. Starting at slot 5, the form may hold at most seven
					// characters, because slot names past ChallengeProgressImage11 are not found.
					if (gm.gameData.challengeData[i].form.Length > 0) {
						for (int k = 0; k < gm.gameData.challengeData[i].form.Length; k++) {
							if (gm.gameData.challengeData[i].form[k] == 'W') {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("78BD56FF");
							} else {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("EC265BFF");
							}
							drawFlagStart++;
						}
					}
					
					// The slots outside the range used here are blanked after the form is painted,
					// so they do not keep their prefab colour.
					ProgressFlags.Find("ChallengeProgressImage1").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage2").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage3").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage4").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage8").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage9").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage10").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage11").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					
					break;
				case 2:
					drawFlags = 1;
					drawFlagStart = 1;
					creditsReward = (3*challengeArena);
					pointReward = (5*challengeArena);
					
					// Challenge 2 has no form string and marks a single middle slot when progress
					// equals 1. Every other slot is blanked.
					if (gm.gameData.challengeData[i].progress == 1) {
						ProgressFlags.Find("ChallengeProgressImage6").GetComponent<SpriteRenderer>().color = Util.HexToColour("78BD56FF");
					}
					
					ProgressFlags.Find("ChallengeProgressImage1").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage2").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage3").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage4").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage5").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage7").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage8").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage9").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage10").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage11").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					
					break;
				case 3:
					drawFlags = 4;
					drawFlagStart = 7;
					creditsReward = (3*challengeArena);
					pointReward = (5*challengeArena);
					
					// Challenge 3 writes from slot 3 and leaves slots 1, 2, 10 and 11 blank.
					drawFlagStart = 3;
					
					if (gm.gameData.challengeData[i].form.Length > 0) {
						for (int k = 0; k < gm.gameData.challengeData[i].form.Length; k++) {
							if (gm.gameData.challengeData[i].form[k] == 'W') {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("78BD56FF");
							} else {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("EC265BFF");
							}
							drawFlagStart++;
						}
					}
					
					ProgressFlags.Find("ChallengeProgressImage1").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage2").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage10").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage11").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					
					break;
				case 4:
					drawFlags = 3;
					drawFlagStart = 3;
					creditsReward = (4*challengeArena);
					pointReward = (6*challengeArena);
					
					drawFlagStart = 5;
					
					if (gm.gameData.challengeData[i].form.Length > 0) {
						for (int k = 0; k < gm.gameData.challengeData[i].form.Length; k++) {
							if (gm.gameData.challengeData[i].form[k] == 'W') {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("78BD56FF");
							} else {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("EC265BFF");
							}
							drawFlagStart++;
						}
					}
					
					ProgressFlags.Find("ChallengeProgressImage1").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage2").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage3").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage4").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage8").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage9").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage10").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage11").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					
					break;
				case 5:
					drawFlags = 6;
					drawFlagStart = 11;
					creditsReward = (5*challengeArena);
					pointReward = (7*challengeArena);
					
					// Challenge 5 writes from slot 1 and blanks nothing, so all eleven slots can
					// hold results.
					drawFlagStart = 1;
					
					if (gm.gameData.challengeData[i].form.Length > 0) {
						for (int k = 0; k < gm.gameData.challengeData[i].form.Length; k++) {
							if (gm.gameData.challengeData[i].form[k] == 'W') {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("78BD56FF");
							} else {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("EC265BFF");
							}
							drawFlagStart++;
						}
					}
					
					break;
				case 6:
					drawFlags = 5;
					drawFlagStart = 5;
					creditsReward = (6*challengeArena);
					pointReward = (8*challengeArena);
					
					// Challenge 6 writes from slot 4 and blanks slots 1 to 3 and 9 to 11.
					drawFlagStart = 4;
					
					if (gm.gameData.challengeData[i].form.Length > 0) {
						for (int k = 0; k < gm.gameData.challengeData[i].form.Length; k++) {
							if (gm.gameData.challengeData[i].form[k] == 'W') {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("78BD56FF");
							} else {
								ProgressFlags.Find("ChallengeProgressImage"+drawFlagStart).GetComponent<SpriteRenderer>().color = Util.HexToColour("EC265BFF");
							}
							drawFlagStart++;
						}
					}
					
					ProgressFlags.Find("ChallengeProgressImage1").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage2").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage3").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage9").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage10").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					ProgressFlags.Find("ChallengeProgressImage11").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFF00");
					
					break;
				}
				
				// After the switch, the reward values are written from whatever the matching case
				// set.
				RewardsPanel.Find("CreditsText").GetComponent<Text>().text = creditsReward.ToString();
				RewardsPanel.Find("LevelText").GetComponent<Text>().text = pointReward.ToString();
				RewardsPanel.Find("RewardsText").GetComponent<Text>().text = Translation.GetText("rewards");
				GameObject RewardsPanelGreenButton = RewardsPanel.Find("GreenButton").gameObject;
				GameObject RewardsPanelLockedButton = RewardsPanel.Find("LockedButton").gameObject;

				// Hitboxes
				GameObject RewardsHitPanelGreenButton = RowHitBoxInstance.transform.Find("GreenButtonHitBox").gameObject;
				GameObject RewardsHitPanelLockedButton = RowHitBoxInstance.transform.Find("LockedButtonHitBox").gameObject;
				
				// The arena the player has reached is worked out from the club's game points.
				// Challenges in any higher arena are shown locked.
				int arenaCurrent = Util.GetArenaLevel(gm.gameData.clubData.gamePoints);
				
				// There are four outcomes. A row is locked if its arena is not yet reached,
				// claimable if not completed and progress has reached drawFlags, playable if not
				// completed and below target, and has no buttons if already completed.
				if (challengeArena > arenaCurrent) {
					// Locked, arena not reached
					RewardsPanelGreenButton.SetActive(false);
					RewardsHitPanelGreenButton.SetActive(false);
					RewardsHitPanelLockedButton.GetComponent<Button>().onClick.AddListener(
						() => {
							gm.ShowToast(Translation.GetText("challenges-reach-arena"), true);
						}
					);
					RewardsPanelLockedButton.SetActive(true);
				} else {
					// Arena reached, check challenge status
					
					if (gm.gameData.challengeData[i].completed == 0) {
						// Not completed
						RewardsPanelLockedButton.SetActive(false);
						
						int challengeID = i; //lambda can't capture the iterator
						
						// Progress is compared to the drawFlags target set in the switch. For
						// example, challenge 4 becomes claimable once progress reaches 3.
						if (gm.gameData.challengeData[i].progress >= drawFlags) {
							// Claim
							RewardsPanelLockedButton.SetActive(false);
							RewardsHitPanelLockedButton.SetActive(false);
							RewardsPanelGreenButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("claim");
							RewardsPanelGreenButton.GetComponent<SpriteRenderer>().sprite = gm.GreenButton;
							// The claim passes the global challengeData index, not the 1 to 6
							// position within the arena.
							RewardsHitPanelGreenButton.transform.GetComponent<Button>().onClick.AddListener(
								() => {
									gm.ChallengeClaimed(RewardsPanelGreenButton, challengeID);
								}
							);
						} else {
							// Challenge
							
							RewardsPanelLockedButton.SetActive(false);
							RewardsHitPanelLockedButton.SetActive(false);
							RewardsPanelGreenButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("challenge");

							// Starting a challenge asks the multiplayer component for a ladder
							// game using the global challenge index, then closes the modal.
							RewardsHitPanelGreenButton.transform.GetComponent<Button>().onClick.AddListener(
								() => {
									GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().FindLadderGame(challengeID, 0);
									closeModal();
								}
							);
						}
					} else {
						// Already completed, don't need to claim
						RewardsPanelLockedButton.SetActive(false);
						RewardsHitPanelLockedButton.SetActive(false);
						RewardsPanelGreenButton.SetActive(false);
						RewardsHitPanelGreenButton.SetActive(false);
					}
					
				} // if (challengeArena > arenaCurrent)
				
				currentChallengeID++;
				
			} // for
			
			// Clean up input row prefab
			RowsPrefab.SetActive(false);
			RowHitBoxPrefab.SetActive(false);
		}
	}

	/// <summary>
	/// The arena steps forward with wraparound, so moving on from 9 goes back to 1. The challenges
	/// tab is then rebuilt for the new arena.
	/// </summary>
	private void ShowNextChallengePanel() {
		challengeArena++;
		if (challengeArena > 9) {
			challengeArena = 1;
		}
		ShowAchievementListPanel(1, challengeArena);
	}

	/// <summary>
	/// The arena steps back with wraparound, so moving back from 1 goes to 9. The challenges tab is
	/// then rebuilt.
	/// </summary>
	private void ShowPreviousChallengePanel() {
		challengeArena--;
		if (challengeArena < 1) {
			challengeArena = 9;
		}
		ShowAchievementListPanel(1, challengeArena);
	}

}
