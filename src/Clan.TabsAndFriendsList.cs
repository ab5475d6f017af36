/*
 * Switches the club and friends screens between tabs, keeps the values of the club create,
 * settings and search forms, and rebuilds the friends and challenge lists. Tab changes find
 * GameObjects by hierarchy path, swap tab sprites between gm.activeTabBox and gm.inactiveTabBox,
 * and turn panels on or off. SetupInClanScreens draws the pages and then calls ChangeClanTab(3).
 * ChangeClanTab and LockedClanTabs both end in LoadFacebookLeaderboardForSocialScreen, which
 * starts Facebook only for tab 4. The Cycle methods step an index or count, either wrapping or
 * clamping, and store it in fields. showSocialpage fills container fields and clones a template
 * row once for each entry of gm.gameData.friendsList.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;
using System.Security;
using System.Security.Cryptography;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;



public partial class Clan : MonoBehaviour {
	#region New Stuff


	/// <summary>
	/// Tab 5 shows the locked and can't-join screens, and tab 4 shows the social panel. Any other
	/// value sets both tab sprites to inactive and hides LockedScreen and the leaderboard panel,
	/// but leaves the sub-tabs and the can't-join screen as they were. GameObject.Find only returns
	/// active objects, so a missing or inactive "ClubsScreen" throws at the first .gameObject
	/// access.
	/// </summary>
	public void LockedClanTabs(int tabClicked){
		GameObject ClubScreen = GameObject.Find ("ClubsScreen").gameObject;
		GameObject CantJoinScreen = ClubScreen.transform.Find ("Club-CantJoinScreen").gameObject;
		GameObject TabButtonGroup = GameObject.Find ("ClubsScreen/Club-Tabs").gameObject;
		GameObject LockedScreen = CantJoinScreen.transform.Find ("ClubsLockedScreen").gameObject;
		// "this." is required here, because the local socialPanel declared below is in scope for
		// the whole method body and would otherwise be used before it is declared.
		GameObject leaderboardPanel = this.socialPanel;
		GameObject notInClanPanel = GameObject.Find ("ClubsScreen").transform.Find ("Club-NotInClubScreen").gameObject;
		GameObject SubTabs = ClubScreen.transform.Find ("Club-Tabs").gameObject;
		GameObject SubTabGroup = ClubScreen.transform.Find ("Club-SubTabs").gameObject;
		GameObject clanSubTabs = SubTabGroup.transform.Find ("ClanTabs").gameObject;
		GameObject socialSubTabs = SubTabGroup.transform.Find ("SocialTabs").gameObject;
		GameObject cantJoinScreen = ClubScreen.transform.Find ("Club-CantJoinScreen").gameObject;
		GameObject socialPanel = ClubScreen.transform.Find ("SocialScreenPanel").gameObject;
		GameObject socialScrollView = socialPanel.transform.Find ("SocialPanel").gameObject;
		GameObject userConnectedSocialPanel = socialScrollView.transform.Find ("UserConnectedContainer").gameObject;
		GameObject userNotConnectedSocialPanel = socialScrollView.transform.Find ("ConnectContainer").gameObject;

		TabButtonGroup.transform.Find ("ClubsTab").GetComponent<Image> ().sprite = (tabClicked == 5) ? gm.activeTabBox : gm.inactiveTabBox;
		TabButtonGroup.transform.Find ("FriendsClubTab").GetComponent<Image> ().sprite = (tabClicked == 4) ? gm.activeTabBox : gm.inactiveTabBox;
		LockedScreen.SetActive (tabClicked == 5);
		leaderboardPanel.SetActive (tabClicked == 4);


		if (tabClicked == 5) {
			clanSubTabs.SetActive (false);
			socialSubTabs.SetActive (false);
			ClubScreen.transform.Find ("SocialScreenPanel").gameObject.SetActive (false);
			cantJoinScreen.SetActive (true);
		} else if (tabClicked == 4) {
			Debug.Log ("LockedClanTabs() SubClanTabs turning off" + 4);
			clanSubTabs.SetActive (false);
			// The social sub-tabs appear only if the user-connected container is already active.
			// While the connect prompt is showing they stay hidden.
			socialSubTabs.SetActive ((userConnectedSocialPanel.activeSelf) ? true : false);
			ClubScreen.transform.Find ("SocialScreenPanel").gameObject.SetActive (true);
			cantJoinScreen.SetActive (false);
		}

		LoadFacebookLeaderboardForSocialScreen (tabClicked);
	}

	/// <summary>
	/// Returns true only when the player's gamePoints reach requiredTrophies and clanType is
	/// neither 1 nor 2. For example, 1200 points against 1000 required gives true for type 0 and
	/// false for type 1. Any failure logs both arguments.
	/// </summary>
	public bool CheckClanConditionsMet(int requiredTrophies, int clanType){
		if (gm.gameData.clubData.gamePoints >= requiredTrophies && clanType != 2 && clanType != 1) {
			return true;
		} else {
			Util.DebugLog (requiredTrophies + " " + clanType);
			return false;
		}
	}

	/// <summary>
	/// Tab 3 shows the club message screen, tab 4 the social panel and tab 2 the search panel. The
	/// tab buttons and sub-tabs come from OverlayCanvas/ClubOverlay, while the scroll view comes
	/// from the ClubsScreen hierarchy.
	/// </summary>
	public void ChangeClanTab(int tabClicked){
		currentClanTab = tabClicked;
		GameObject OverlayCanvas = GameObject.Find ("OverlayCanvas");
		GameObject ClubOverlay = OverlayCanvas.transform.Find ("ClubOverlay").gameObject;
		GameObject messageScreenHeader = ClubOverlay.transform.Find ("Club-MessageBar").gameObject;
		GameObject TabButtonGroup = ClubOverlay.transform.Find ("TabsPanel").gameObject;
		GameObject SubTabGroup = ClubOverlay.transform.Find ("Club-SubTabs").gameObject;
		GameObject clanSubTabs = SubTabGroup.transform.Find ("ClanTabs").gameObject;
		GameObject socialSubTabs = SubTabGroup.transform.Find ("SocialTabs").gameObject;

		Debug.Log ("ChangeClanTab() tabClicked=" + tabClicked);
		TabButtonGroup.transform.Find ("ClubButton").GetComponent<SpriteRenderer> ().sprite = (tabClicked == 3) ? gm.activeTabBox : gm.inactiveTabBox;
		TabButtonGroup.transform.Find ("FriendsButton").GetComponent<SpriteRenderer> ().sprite = (tabClicked == 4) ? gm.activeTabBox : gm.inactiveTabBox;

		clanSubTabs.SetActive (tabClicked == 3);
		socialSubTabs.SetActive (tabClicked == 4);

		GameObject InClubScreen = GameObject.Find ("ClubsScreen/Club-InClubScreen");
		GameObject messageScreenHeader2 = ClubOverlay.transform.Find ("ClubHeading").gameObject;
		GameObject messageScreen = ClubOverlay.transform.Find ("Club-MessageBar").gameObject;
		GameObject clubInfoPanel = ClubOverlay.transform.Find ("Panel").gameObject;
		GameObject leaguePackPanelCollect = ClubOverlay.transform.Find ("LeaguePackPanelCollect").gameObject;
		GameObject leaguePackPanelOpen = ClubOverlay.transform.Find ("LeaguePackPanelOpen").gameObject;
		GameObject leaguePackPanelCountdown = ClubOverlay.transform.Find ("LeaguePackPanelCountdown").gameObject;

		// Kept in the onMessageScreen field, so it still holds the message-tab state after this
		// call returns.
		onMessageScreen = tabClicked == 3;
		InClubScreen.transform.Find ("ScrollView").gameObject.SetActive (onMessageScreen);
		messageScreenHeader2.SetActive (onMessageScreen);
		messageScreen.SetActive (onMessageScreen);
		clubInfoPanel.SetActive (onMessageScreen);

		// Leaving the message tab hides all three league pack panels, and nothing here shows them
		// again on return. Only the message scrolling coroutine is started.
		if (!onMessageScreen) {
			leaguePackPanelCollect.SetActive (false);
			leaguePackPanelOpen.SetActive (false);
			leaguePackPanelCountdown.SetActive (false);
		} else {
			StartCoroutine (UpdateMessageScrolling (0.1f, true, 0f));
		}
		searchPanel.SetActive (tabClicked == 2);

		socialPanel.SetActive (tabClicked == 4);
		// Screen positions are reset after the panels are toggled, so the reset sees the final set
		// of active panels.
		GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ResetScreenPositons();
		LoadFacebookLeaderboardForSocialScreen (tabClicked);
	}

	/// <summary>
	/// Only tab 4 calls FacebookStartup. Every other value does nothing.
	/// </summary>
	public void LoadFacebookLeaderboardForSocialScreen(int tabClicked){
		if (tabClicked == 4) {
			this.FacebookStartup();
		}
	}



	/// <summary>
	/// Used by every Cycle method: Decrement steps back, and Increment steps forward. The left and
	/// right arrow buttons pass leftButton and rightButton, the same two values.
	/// </summary>
	public enum OptionButtons {Decrement,Increment,leftButton = Decrement,rightButton = Increment};

	/// <summary>
	/// The index is read from createClanType or settingsClanType, depending on create, and written
	/// back to that same field. It wraps at both ends: with three clan types, Decrement from 0
	/// gives 2 and Increment from 2 gives 0. clanTypes must not be empty. The returned text is
	/// translated.
	/// </summary>
	public string CycleClanType(OptionButtons buttonPressed, bool create){
		int clubType = (create) ? createClanType : settingsClanType;
    
		if (buttonPressed == OptionButtons.Decrement) {
			if (clubType == 0) {
				clubType = clanTypes.Count - 1;
			} else {
				clubType--;
			}
		} else {
			if (clubType == clanTypes.Count - 1) {
				clubType = 0;
			} else {
				clubType++;
			}
		}

		if (create) {
			createClanType = clubType;
			Util.DebugLog ("create" + createClanType);
		} else {
			settingsClanType = clubType;
			Util.DebugLog ("settings" + settingsClanType);
		}

		return Translation.GetText (clanTypes [clubType]);
	}

	/// <summary>
	/// Unlike the other Cycle methods, this one clamps instead of wrapping. Starting from a
	/// multiple of 500, Decrement at 0 stays 0, Increment at 199500 gives 200000, and Increment at
	/// 200000 stays 200000.
	/// </summary>
	public int CycleMinClanTrophies(OptionButtons buttonPressed){
		if (buttonPressed == OptionButtons.Decrement) {
			if (minClanTrophySearch >= 500) {
				minClanTrophySearch -= 500;
			}
		} else {
			if (minClanTrophySearch < 200000) {
				minClanTrophySearch += 500;
			}
		} 
		return minClanTrophySearch;
	}

	/// <summary>
	/// The index is read from searchClanTrophies when search is set, otherwise from
	/// createClanTrophies or settingsClanTrophies. It wraps like CycleClanType. The entry is
	/// returned untranslated.
	/// </summary>
	public string CycleClanTrophies(OptionButtons buttonPressed, bool create, bool search){
		int clubTrophies = 0;
		if (search) {
			clubTrophies = searchClanTrophies;
		} else {
			if (create) {
				clubTrophies = createClanTrophies;
			} else {
				clubTrophies = settingsClanTrophies;
			}
		}

		if (buttonPressed == OptionButtons.Decrement) {
			if (clubTrophies == 0) {
				clubTrophies = clanTrophies.Count - 1;
			} else {
				clubTrophies--;
			}
		} else {
			if (clubTrophies == clanTrophies.Count - 1) {
				clubTrophies = 0;
			} else {
				clubTrophies++;
			}
		}

		// The new index is stored by checking create first, then search, and otherwise in
		// settingsClanTrophies.
		if (create) {
			createClanTrophies = clubTrophies;
		} else {
			if (search) {
				searchClanTrophies = clubTrophies;
			} else {
				settingsClanTrophies = clubTrophies;
			}
		}

		return clanTrophies [clubTrophies];
	}

	/// <summary>
	/// Clamps the count to 1 through 50 without wrapping and stores nothing. The caller gets only
	/// the string, so 50 with Increment returns "50" and 10 returns "11".
	/// </summary>
	private string CycleNumClanMembers(OptionButtons buttonPressed,int membersToChange){

		if (buttonPressed == OptionButtons.Decrement) {
			if (membersToChange > 1) {
				membersToChange--;
			}
		} else {
			if (membersToChange < 50) {
				membersToChange++;
			}
		}

		return membersToChange.ToString ();
	}



	/// <summary>
	/// Marks the player as in a clan and draws the message, search and social pages before
	/// switching to tab 3.
	/// </summary>
	public void SetupInClanScreens() {
		inAClan = true;
		GameObject ClubOverlay = GameObject.Find ("ClubsScreen").transform.Find ("Club-InClubScreen").gameObject;

		DrawClanMessageScreen (ClubOverlay);
		DrawSearchClanPage (ClubOverlay);
		// DrawSocialPage receives true only when the stored clanID is nonzero.
		DrawSocialPage (gm.gameData.clanData.clanID != 0);

		//set inclan page as default otherwise the sizes are off for scroll
		socialPanel.SetActive (false);
		ChangeClanTab (3);
	}


	/// <summary>
	/// ScreenType 0 builds the friends list, 1 opens friend search and 2 builds the challenge list.
	/// inClub decides whether the tab and sub-tab objects come from the overlay canvas or from
	/// ClubsScreen. The social panel itself is always taken from ClubsScreen.
	/// </summary>
	public void showSocialpage(int ScreenType, bool inClub, bool changeSubTabs = true){

		Debug.Log("showSocialpage() ScreenType: " + ScreenType);

		FacebookAcceptedInvites acceptedInvites = gm.gameData.facebookIncentiveData.acceptedInvites;

		Dictionary<string, string> customerFacebookID = new Dictionary<string, string>();
		GameObject globalLeaderboardTab = GameObject.Find ("GameCanvas/ScreenScroller/ClubsScreen");
		GameObject tabPanel, subTabPanel, clanSubTabs, socialSubTabs;

		if (inClub) {
			GameObject ClubOverlay = GameObject.Find ("OverlayCanvas/ClubOverlay");
			tabPanel = ClubOverlay.transform.Find ("TabsPanel").gameObject;
			subTabPanel = ClubOverlay.transform.Find ("Club-SubTabs").gameObject;
			clanSubTabs = subTabPanel.transform.Find ("ClanTabs").gameObject;
			socialSubTabs = subTabPanel.transform.Find ("SocialTabs").gameObject;

		} else {
			tabPanel = globalLeaderboardTab.transform.Find ("Club-Tabs").gameObject;
			subTabPanel = globalLeaderboardTab.transform.Find ("Club-SubTabs").gameObject;
			clanSubTabs = subTabPanel.transform.Find ("ClanTabs").gameObject;
			socialSubTabs = subTabPanel.transform.Find ("SocialTabs").gameObject;
		}

		GameObject SocialPanel = globalLeaderboardTab.transform.Find ("SocialScreenPanel").gameObject;
		GameObject socialSearch = SocialPanel.transform.Find ("SocialSearch").gameObject;
		GameObject socialScrollView = SocialPanel.transform.Find ("SocialPanel").gameObject;
		// social Stuff
		BottomPanel = SocialPanel.transform.Find ("BottomPanel").gameObject;
		// These containers are kept in fields, so the switch below and later calls reuse the same
		// objects.
		ConnectContainer = socialScrollView.transform.Find ("ConnectContainer").gameObject;
		UserConnectedContainer = socialScrollView.transform.Find ("UserConnectedContainer").gameObject;
		facebookConnectRewardPanel = ConnectContainer.transform.Find ("FacebookScreen").gameObject;
		facebookConnectPanel = ConnectContainer.transform.Find ("FacebookConnectPanel").gameObject;
		facebookInviteButton = UserConnectedContainer.transform.Find ("InviteButton").gameObject;
		facebookInviteText = UserConnectedContainer.transform.Find ("InviteText").gameObject;
		facebookFriendsHeading = UserConnectedContainer.transform.Find ("FriendsHeading").gameObject;
		Transform noFriendsText = UserConnectedContainer.transform.Find ("NoFriendsText");
		

		GameObject friendsButtonTab = socialSubTabs.transform.Find ("FriendsButton").gameObject;
		GameObject searchTabButton = socialSubTabs.transform.Find ("FriendsSearchTabButton").gameObject;
		GameObject challengeButton = socialSubTabs.transform.Find ("FriendsChallengeButton").gameObject;
		
		CurrentBottomPanel = BottomPanel.transform;
		friendsButtonTab.GetComponent<Image> ().sprite = (ScreenType == 0) ? gm.activeTabBox : gm.inactiveTabBox;
		searchTabButton.GetComponent<Image> ().sprite = (ScreenType == 1) ? gm.activeTabBox : gm.inactiveTabBox;
		challengeButton.GetComponent<Image> ().sprite = (ScreenType == 2) ? gm.activeTabBox : gm.inactiveTabBox;
		// All three sub-tab buttons are always shown. Only the scroll view that matches ScreenType
		// is active, so any other value hides all three.
		friendsButtonTab.SetActive(true);
		searchTabButton.SetActive(true);
		challengeButton.SetActive(true);
		friendscrollView.SetActive (ScreenType == 0);
		searchscrollView.SetActive (ScreenType == 1);
		challengeScrollView.SetActive (ScreenType == 2);
		
		// The clan sub-tabs are swapped for the social ones only when the social panel object is
		// itself active. Otherwise the sub-tabs are left unchanged.
		if (SocialPanel.GetActive()) {
			Debug.Log("showSocialpage() SubClanTabs turning off" + ScreenType);
			clanSubTabs.SetActive(false);
			socialSubTabs.SetActive(true);
		} else {
			Debug.Log("showSocialpage() SubClanTabs turning on" + 4);
		}

		switch (ScreenType) {
		case 0:
			// False keeps rank and points visible and hides each row's challenge reward panel.
			viewFriendlyPickerIntent = false;
			// The list is built when the stored preference key exists or the Facebook skip toggle
			// is set. Otherwise only the Facebook login prompt is shown.
			if (PlayerPrefs.HasKey ("234asdf2143sadfb2") || gm.FacebookSkipToggle) {
				if (PlayerPrefs.HasKey ("234asdf2143sadfb2")) {
					var N = SimpleJSON.JSON.Parse (PlayerPrefs.GetString ("234asdf2143sadfb2"));
					SimpleJSON.JSONNode FBFriendList = N ["FacebookLeaderboardData"];
					string dis = Translation.GetText ("facebook-friends-string");
					dis = dis.Replace ("{Facebook}", "Facebook");
				}
				this.ConnectContainer.gameObject.SetActive (false);
				this.BottomPanel.gameObject.SetActive (true);
				socialSearch.gameObject.SetActive (false);
				tabPanel.gameObject.SetActive(true);
				this.UserConnectedContainer.gameObject.SetActive (true);
				UserConnectedContainer.transform.Find ("InviteText").gameObject.SetActive (false);
				UserConnectedContainer.transform.Find ("InviteButton").gameObject.SetActive (true);
				// The FriendsRow child is the template, and friendRow and clone both refer to it.
				// Its Text fields are filled before each Instantiate, so every copy carries that
				// friend's values.
				GameObject panel = friendscrollView.transform.Find ("FriendsPanel").gameObject;
				GameObject friendRow = panel.transform.Find ("FriendsRow").gameObject;
				GameObject clone = panel.transform.Find ("FriendsRow").gameObject;
				GameObject rankTextPanel = clone.transform.Find ("RankPanel").gameObject;
				rankTextPanel.SetActive(!viewFriendlyPickerIntent);
				Text rankText = rankTextPanel.transform.Find ("RankText").GetComponent<Text> ();
				Text facebookName = clone.transform.Find ("NameText").GetComponent<Text> ();
				Text facebookClan = clone.transform.Find ("ClanText").GetComponent<Text> ();
				Text facebookLevel = clone.transform.Find ("LevelText").GetComponent<Text> ();
				Text facebookPoints = clone.transform.Find ("PointsText").GetComponent<Text> ();
				facebookPoints.gameObject.SetActive (!viewFriendlyPickerIntent);

				// Removes the rows from an earlier call and keeps only the template, since cloned
				// rows are named "FacebookFriend-<id>". Destroy takes effect at the end of the
				// frame, so removing children while iterating does not disturb the loop.
				foreach (Transform child in panel.transform) {
					if (child.name != clone.name) {
						Destroy (child.gameObject);
					}
				}
				// Rank follows list order. The name falls back to PlatformUsername when Name is
				// null, and a null clan shows the untranslated text "No club".
				for (int i = 0; i < gm.gameData.friendsList.Length; i++) {
					string thisClanName = gm.gameData.friendsList [i].ClanName;
					int thisCustomerID = gm.gameData.friendsList [i].CustomerID;
					string thisFacebookId = gm.gameData.friendsList [i].FacebookID;
					int rank = i + 1;
					rankText.text = rank.ToString () + ".";
					facebookName.text = (gm.gameData.friendsList [i].Name == null) ? gm.gameData.friendsList [i].PlatformUsername : gm.gameData.friendsList [i].Name;
					facebookClan.text = (gm.gameData.friendsList [i].ClanName == null) ? "No club" : gm.gameData.friendsList [i].ClanName;
					facebookLevel.text = gm.gameData.friendsList [i].Level.ToString ();
					facebookPoints.text = gm.gameData.friendsList [i].GamePoints.ToString ();
					// After the first call the template is inactive, so new copies start inactive
					// and are switched on by the loop near the end of this case.
					GameObject clone2 = Instantiate (clone, panel.transform);
					clone2.name = "FacebookFriend-" + thisCustomerID;

					// With the skip toggle set, a clan badge is loaded, with ID 0 when the friend
					// has no badge. Otherwise the Facebook picture is fetched only if its URL is
					// already in Clan.facebookImageUrl, and if not the row keeps the template's
					// image.
					if (gm.FacebookSkipToggle) {
						if (gm.gameData.friendsList [i].ClanBadgeID != 0) {
							LoadClanBadge (gm.gameData.friendsList [i].ClanBadgeID, clone2.transform.Find ("FacebookImage"));
						}else{
							LoadClanBadge (0, clone2.transform.Find ("FacebookImage"));
						}
					} else {
						if (Clan.facebookImageUrl.ContainsKey (thisFacebookId)) {
							string thisUrl = Clan.facebookImageUrl [thisFacebookId];
							Image fbImg = clone2.transform.Find ("FacebookImage").GetComponent<Image> ();
							GetFacebookImage (thisUrl, thisFacebookId, GetFacebookImageName (thisFacebookId, thisUrl), fbImg);
						}
					}

					// The delegate captures thisCustomerID, a fresh local on each iteration, so
					// each row opens its own profile. Capturing the shared loop variable i would
					// not do this.
					clone2.GetComponent<Button> ().onClick.AddListener (delegate {
						ModalController.Instance ().ProfileHandler (thisCustomerID);
					});

					// Ranks 1 to 3 get the TableCellClub background, and every rank gets a clear
					// RankPanel colour.
					switch (rank) {
					case 1:
						clone2.GetComponent<Image> ().sprite = gm.TableCellClub;
						clone2.transform.Find ("RankPanel").GetComponent<Image> ().color = Color.clear;
						break;
					case 2:
						clone2.GetComponent<Image> ().sprite = gm.TableCellClub;
						clone2.transform.Find ("RankPanel").GetComponent<Image> ().color = Color.clear;
						break;
					case 3:
						clone2.GetComponent<Image> ().sprite = gm.TableCellClub;
						clone2.transform.Find ("RankPanel").GetComponent<Image> ().color = Color.clear;
						break;
					default:
						clone2.transform.Find ("RankPanel").GetComponent<Image> ().color = Color.clear;
						break;
					}
					clone2.transform.Find ("Online").gameObject.SetActive (false);
					clone2.transform.Find ("PointsText").gameObject.SetActive (!viewFriendlyPickerIntent);
					clone2.transform.Find ("RewardPanel").gameObject.SetActive (viewFriendlyPickerIntent);
					clone2.transform.Find ("RewardPanel/RewardText").GetComponent<Text> ().text = Translation.GetText ("challenge");

				}
				// An empty friends list shows the translated no-friends message in place of rows.
				if (gm.gameData.friendsList.Length <= 0) {
					noFriendsText.gameObject.SetActive (true);
					noFriendsText.GetComponent<Text> ().text = Translation.GetText ("facebook-friends");
				} else {
					noFriendsText.gameObject.SetActive (false);
				}

				// The template is hidden once cloning is finished, so it never shows as a row of
				// its own.
				clone.SetActive (false);
				socialSearch.gameObject.SetActive (false);
				ShowFriendsTabFacebookLogin (false);


				foreach (Transform child in panel.transform) {
					if (child.name != clone.name) {
						child.gameObject.SetActive (true);
					}
				}
			} else {
				socialSearch.gameObject.SetActive (false);
				ShowFriendsTabFacebookLogin (true);
			}

			break;
		case 1:

			this.ConnectContainer.gameObject.SetActive (false);
			this.BottomPanel.gameObject.SetActive (true);
			tabPanel.gameObject.SetActive(true);
			this.UserConnectedContainer.gameObject.SetActive (true);
			socialSearch.gameObject.SetActive (true);
			noFriendsText.gameObject.SetActive (false);
			// Results stay hidden until a search runs, and the "searching" text is prepared ahead
			// of time.
			searchscrollView.SetActive (false);
			SearchingText.GetComponent<Text> ().text = Translation.GetText ("searching");
			UserConnectedContainer.transform.Find ("InviteText").gameObject.SetActive (false);
			UserConnectedContainer.transform.Find ("InviteButton").gameObject.SetActive (true);

			GameObject searchButton = socialSearch.transform.Find ("SearchButton").gameObject;
			socialSearch.transform.Find ("InputField/Placeholder").GetComponent<Text> ().text = Translation.GetText ("enter-friend-name");
			InputField searchInput = socialSearch.transform.Find ("InputField").GetComponent<InputField> ();
			socialSearch.transform.Find ("SearchButton").GetComponentInChildren<Text> ().text = Translation.GetText ("search");

			// Listeners from earlier openings are cleared, then one is added each time this tab is opened.
			searchButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
			searchButton.GetComponent<Button> ().onClick.AddListener (delegate {

				// The input is read when the button is clicked, not when the tab opens. Text made
				// only of spaces is not empty and is sent to SearchForFriends as it is.
				if (searchInput.text != string.Empty) {
					searchscrollView.SetActive (false);
					LoaderImage.gameObject.SetActive (true);
					SearchingText.gameObject.SetActive (true);
					SearchForFriends (searchInput.text);
					return;
				} else {
					gm.ShowToast (Translation.GetText ("enter-text"), false);
				}


			});

			break;
		case 2:
			// True hides the rank panel and points, and shows each row's challenge reward panel.
			viewFriendlyPickerIntent = true;
			if (PlayerPrefs.HasKey ("234asdf2143sadfb2") || gm.FacebookSkipToggle) {
				if (PlayerPrefs.HasKey ("234asdf2143sadfb2")) {
					var N = SimpleJSON.JSON.Parse (PlayerPrefs.GetString ("234asdf2143sadfb2"));
					SimpleJSON.JSONNode FBFriendList = N ["FacebookLeaderboardData"];
					string dis = Translation.GetText ("facebook-friends-string");
					dis = dis.Replace ("{Facebook}", "Facebook");
				}
				this.ConnectContainer.gameObject.SetActive (false);
				this.BottomPanel.gameObject.SetActive (true);
				socialSearch.gameObject.SetActive (false);
				tabPanel.gameObject.SetActive(true);
				this.UserConnectedContainer.gameObject.SetActive (true);
				UserConnectedContainer.transform.Find ("InviteText").gameObject.SetActive (false);
				UserConnectedContainer.transform.Find ("InviteButton").gameObject.SetActive (true);
				// Builds rows the same way as case 0, but into the challenge scroll view.
				GameObject panel = challengeScrollView.transform.Find ("FriendsPanel").gameObject;
				GameObject friendRow = panel.transform.Find ("FriendsRow").gameObject;
				GameObject clone = panel.transform.Find ("FriendsRow").gameObject;
				GameObject rankTextPanel = clone.transform.Find ("RankPanel").gameObject;
				rankTextPanel.SetActive(!viewFriendlyPickerIntent);
				Text rankText = rankTextPanel.transform.Find ("RankText").GetComponent<Text> ();
				Text facebookName = clone.transform.Find ("NameText").GetComponent<Text> ();
				Text facebookClan = clone.transform.Find ("ClanText").GetComponent<Text> ();
				Text facebookLevel = clone.transform.Find ("LevelText").GetComponent<Text> ();
				Text facebookPoints = clone.transform.Find ("PointsText").GetComponent<Text> ();
				facebookPoints.gameObject.SetActive (!viewFriendlyPickerIntent);

				foreach (Transform child in panel.transform) {
					if (child.name != clone.name) {
						Destroy (child.gameObject);
					}
				}
				for (int i = 0; i < gm.gameData.friendsList.Length; i++) {
					string thisClanName = gm.gameData.friendsList [i].ClanName;
					int thisCustomerID = gm.gameData.friendsList [i].CustomerID;
					string thisFacebookId = gm.gameData.friendsList [i].FacebookID;
					int rank = i + 1;
					rankText.text = rank.ToString () + ".";
					facebookName.text = (gm.gameData.friendsList [i].Name == null) ? gm.gameData.friendsList [i].PlatformUsername : gm.gameData.friendsList [i].Name;
					facebookClan.text = (gm.gameData.friendsList [i].ClanName == null) ? "No club" : gm.gameData.friendsList [i].ClanName;
					facebookLevel.text = gm.gameData.friendsList [i].Level.ToString ();
					facebookPoints.text = gm.gameData.friendsList [i].GamePoints.ToString ();
					// The player's own entry is skipped by comparing against the customer ID
					// stored in preferences, which is parsed on every iteration and must be a
					// valid int. Ranks still follow list indexes: if the player is at index 0, the
					// friends after them get ranks 2 and 3.
					if (thisCustomerID != int.Parse (PlayerPrefs.GetString ("ASDFLKJASFD2321-S01zk"))) {
						GameObject clone2 = Instantiate (clone, panel.transform);
						clone2.name = "FacebookFriend-" + thisCustomerID;
						if (gm.FacebookSkipToggle) {
							if (gm.gameData.friendsList [i].ClanBadgeID != 0) {
								LoadClanBadge (gm.gameData.friendsList [i].ClanBadgeID, clone2.transform.Find ("FacebookImage"));
							}else{
								LoadClanBadge (0, clone2.transform.Find ("FacebookImage"));
							}
						} else {
							if (Clan.facebookImageUrl.ContainsKey (thisFacebookId)) {
								string thisUrl = Clan.facebookImageUrl [thisFacebookId];
								Image fbImg = clone2.transform.Find ("FacebookImage").GetComponent<Image> ();
								GetFacebookImage (thisUrl, thisFacebookId, GetFacebookImageName (thisFacebookId, thisUrl), fbImg);
							}
						}


						clone2.GetComponent<Button> ().onClick.AddListener (delegate {
							ModalController.Instance ().ProfileHandler (thisCustomerID);
						});
						// The rows are fresh clones, so each reward button gets exactly one
						// listener. It closes every modal and then opens the friendly-match modal
						// for that friend.
						clone2.transform.Find ("RewardPanel").GetComponent<Button> ().onClick.AddListener (delegate {

							ModalController.Instance ().closeAllModals ();
							ModalController.Instance ().ShowFriendlyModal (true, thisCustomerID);

						});

						switch (rank) {
						case 1:
							clone2.GetComponent<Image> ().sprite = gm.TableCellClub;
							clone2.transform.Find ("RankPanel").GetComponent<Image> ().color = Color.clear;
							break;
						case 2:
							clone2.GetComponent<Image> ().sprite = gm.TableCellClub;
							clone2.transform.Find ("RankPanel").GetComponent<Image> ().color = Color.clear;
							break;
						case 3:
							clone2.GetComponent<Image> ().sprite = gm.TableCellClub;
							clone2.transform.Find ("RankPanel").GetComponent<Image> ().color = Color.clear;
							break;
						default:
							clone2.transform.Find ("RankPanel").GetComponent<Image> ().color = Color.clear;
							break;
						}
						clone2.transform.Find ("Online").gameObject.SetActive (false);
						clone2.transform.Find ("PointsText").gameObject.SetActive (!viewFriendlyPickerIntent);
						clone2.transform.Find ("RewardPanel").gameObject.SetActive (viewFriendlyPickerIntent);
						clone2.transform.Find ("RewardPanel/RewardText").GetComponent<Text> ().text = Translation.GetText ("challenge");
					}

				}
				if (gm.gameData.friendsList.Length <= 0) {
					noFriendsText.gameObject.SetActive (true);
					noFriendsText.GetComponent<Text> ().text = Translation.GetText ("facebook-friends");
				} else {
					noFriendsText.gameObject.SetActive (false);
				}

				clone.SetActive (false);


				foreach (Transform child in panel.transform) {
					if (child.name != clone.name) {
						child.gameObject.SetActive (true);
					}
				}
				// Only the challenge list starts this reordering coroutine, and it does so after
				// all its rows are active.
				StartCoroutine (OrderLeaderboardByOnlineUsersAfterDelay (2f));
				ShowFriendsTabFacebookLogin (false);


			} else {
				ShowFriendsTabFacebookLogin (true);
			}

			break;

		}

	}

		#endregion new

}
