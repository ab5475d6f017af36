/*
 * Renders three modals: a clan leaderboard, a settings form for the player's own clan, and the
 * achievements and challenges panel. The leaderboard reads a cached JSON string from
 * clanLeaderboardData keyed by clan ID, and shows a loading panel when no entry exists. Panel 0
 * shows clan info, join, leave and settings controls, and the member list in server order. Panel 1
 * ranks members by league-pack goal count. Joining, leaving and saving settings each remove that
 * clan's cache entry, so the next call finds nothing and shows the loading panel until new data is
 * stored. The settings modal must copy the player's current clan values into the Clan component's
 * settings fields before it draws them, because its cycle buttons change those same fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;

public partial class ModalController : MonoBehaviour {

	#region CLUBS
	/// <summary>
	/// Fills the "LeaderboardClanModal" scene object in place rather than spawning a modal. panelID
	/// 0 draws the info and members tab and panelID 1 draws the league-pack tab. Any other ID only
	/// sets the tab sprites, sets the shared titles and parses the data. Without a cached entry for
	/// clanID it only shows the loading panel, so callers must call it again once data arrives.
	/// </summary>
	void ShowClanLeaderboard(int clanID, int panelID){
		Util.DebugLog ("###ShowClanLeaderboard()");

		// Assigns the class-level gm field, which the join-button toast lambdas below read when
		// they are clicked later.
		gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		Clan clan = GameObject.Find ("Clan").GetComponent<Clan> ();

		Transform clanLeaderboardModal = GameObject.Find ("LeaderboardClanModal").transform;
		Transform bottomPanel = clanLeaderboardModal.transform.Find ("BottomPanel");
		bottomPanel.gameObject.SetActive(true);
        GameObject loadingPanel = clanLeaderboardModal.transform.Find("LoadingPanel").gameObject;

		GameObject clanInfoPanel = bottomPanel.transform.Find ("ClanInfoPanel").gameObject;
		GameObject joinLeaveButtonPannel = bottomPanel.transform.Find ("Clan-JoinLeaveClanBar").gameObject;
		GameObject playersScrollView = bottomPanel.transform.Find ("PlayersScrollView").gameObject;
		GameObject leaguePackPanel = bottomPanel.transform.Find ("LeaguePackPanel").gameObject;

		List<JSONNode> players = new List<JSONNode> ();

		Transform tabsPanel = clanLeaderboardModal.transform.Find ("TabsPanel");
		GameObject infoButton = tabsPanel.Find("InfoButton").gameObject;
		GameObject packButton = tabsPanel.Find("PackButton").gameObject;
		// Tab highlight follows panelID: 0 lights the info tab, 1 lights the pack tab, and any
		// other value leaves both inactive.
		infoButton.GetComponent<SpriteRenderer>().sprite = panelID == 0 ? gm.activeTabBox : gm.inactiveTabBox;
		packButton.GetComponent<SpriteRenderer>().sprite = panelID == 1 ? gm.activeTabBox : gm.inactiveTabBox;

		if (clanLeaderboardData.ContainsKey (clanID)) {

            loadingPanel.SetActive (false);

			// These titles are set before the panel branch, so they are filled even when the info
			// panel is hidden on tab 1.
			clanInfoPanel.transform.Find ("Clan-ScoreTitle").GetComponent<Text> ().text = Translation.GetText ("club-trophies");
			clanInfoPanel.transform.Find ("Clan-DonatesTitle").GetComponent<Text> ().text = Translation.GetText ("donations-week");
			clanInfoPanel.transform.Find ("Clan-TypeTitle").GetComponent<Text> ().text = Translation.GetText ("type");
			clanInfoPanel.transform.Find ("Clan-RequiredTrophiesTitle").GetComponent<Text> ().text = Translation.GetText ("required-trophies");
			clanInfoPanel.transform.Find ("Clan-LocationTitle").GetComponent<Text> ().text = Translation.GetText ("location");
			clanInfoPanel.transform.Find ("Clan-TagTitle").GetComponent<Text> ().text = Translation.GetText ("club-tag");
			clanInfoPanel.transform.Find ("Members").GetComponent<Text> ().text = Translation.GetText ("members");

			JSONNode clanLeaderboardJson = JSON.Parse (clanLeaderboardData [clanID]);
			JSONNode leaderboardData = clanLeaderboardJson ["LeaderboardData"];
			JSONNode infoData = clanLeaderboardJson ["InfoData"];

            // Numeric fields use SimpleJSON AsInt.
            int requiredTrophies = infoData ["ClanRequiredTrophies"].AsInt;
			int clanType = infoData ["ClanType"].AsInt;
            int clanBadge = infoData["ClanBadgeID"].AsInt;
            int shirt = infoData["ClanHomeKitID"].AsInt;
            int numClanMembers = infoData["NumMembers"].AsInt;
			int clanLocation = infoData ["ClanCountryCode"].AsInt;
			int donations = infoData ["TotalDonationsWeekly"].AsInt;
			// Country code 0 is treated as international. Any other code indexes
			// clan.clanCountries to build a "cn-" translation key, so the code must be in range
			// for that list.
			string location = 0 == clanLocation ? Translation.GetText ("cn-international") : Translation.GetText("cn-" + clan.clanCountries [clanLocation]);
			string clanTag = infoData ["ClanTag"];
			string GoalCountTime = infoData ["GoalCountTime"];
			DateTime GoalCountDateTime;
			// canParse records whether GoalCountTime is a valid date. The pack tab uses it to
			// decide whether late joiners are excluded from the goal ranking.
			bool canParse = DateTime.TryParse (GoalCountTime, out GoalCountDateTime);
			Util.DebugLog ("###ModalController.ShowClanLeaderboard infoData: " + (string)infoData ["ClanName"]);

			// Info tab: hides the pack panel and shows the info panel, the button bar and the
			// member list.
			if (panelID == 0) {

				leaguePackPanel.SetActive (false);

				clanInfoPanel.SetActive (true);
				joinLeaveButtonPannel.SetActive (true);
				playersScrollView.SetActive (true);

				clanInfoPanel.transform.Find ("Clan-NameText").GetComponent<Text> ().text = infoData ["ClanName"];
				clanInfoPanel.transform.Find ("Clan-DescriptionText").GetComponent<Text> ().text = infoData ["ClanDescription"];

				clanInfoPanel.transform.Find ("Clan-ScoreTitle").transform.Find ("Clan-ScoreText").GetComponent<Text> ().text = infoData ["ClanPoints"];
				clanInfoPanel.transform.Find ("Clan-DonatesTitle").transform.Find ("Clan-DonatesText").GetComponent<Text> ().text = donations.ToString();
				clanInfoPanel.transform.Find ("Clan-TypeTitle").transform.Find ("Clan-TypeText").GetComponent<Text> ().text = Translation.GetText(clan.clanTypes [clanType]);
				clanInfoPanel.transform.Find ("Clan-LocationTitle").transform.Find ("Clan-LocationText").GetComponent<Text> ().text = location;
				clanInfoPanel.transform.Find ("Clan-RequiredTrophiesTitle").transform.Find ("Clan-RequiredTrophiesText").GetComponent<Text> ().text = infoData ["ClanRequiredTrophies"];
				clanInfoPanel.transform.Find ("Clan-TagTitle").transform.Find ("Clan-TagText").GetComponent<Text> ().text = clanTag;

				// The member count is shown against a fixed 50, the same ceiling the join and
				// invite checks below use.
				clanInfoPanel.transform.Find ("MembersPanel").Find ("MembersText").GetComponent<Text> ().text = infoData ["NumMembers"] + " / " + 50;

				LoadClanBadge (clanBadge, clanInfoPanel.transform.Find ("ClubLogo"));

				// The home kit ID indexes clan.clanHomeKits directly, so it must be a valid index.
				clanInfoPanel.transform.Find ("ClubShirt").GetComponent<SpriteRenderer> ().sprite = clan.clanHomeKits [shirt];

				// The player's own clan gets leave and, for roles 1 and 2, settings. A player with
				// no clan (ID 0) gets join. Viewing some other clan while already a member shows
				// neither branch.
				if(clanID == gm.gameData.clanData.clanID){
					//We are in that clan so show leave and settings
                    joinLeaveButtonPannel.transform.Find("Clan-LeaveClanButton").gameObject.SetActive(true);

                    joinLeaveButtonPannel.transform.Find("Clan-LeaveClanButton").GetComponentInChildren<Text>().text = Translation.GetText("leave");
                    // Leaving also drops this clan's cache entry, so reopening the leaderboard
                    // shows the loading panel instead of stale member data.
                    joinLeaveButtonPannel.transform.Find("Clan-LeaveClanButton").GetComponent<Button>().onClick.AddListener (() => { clan.LeaveClan (); clanLeaderboardData.Remove(clanID); });

                    // Role IDs 2 and 1 are the ones labelled manager and assistant manager in the
                    // member list below.
                    if (gm.gameData.clubData.clanRoleID == 2 || gm.gameData.clubData.clanRoleID == 1)
                    {
                        joinLeaveButtonPannel.transform.Find("Clan-SettingsBtn").gameObject.SetActive(true);
                        joinLeaveButtonPannel.transform.Find("Clan-SettingsBtn").GetComponent<Button>().onClick.AddListener(()=> 
                        {
                            ShowClanSettingsModal();
                        });

                        joinLeaveButtonPannel.transform.Find("Clan-SettingsBtn").GetComponentInChildren<Text>().text = Translation.GetText("string-settings");
                    }

				}else if(gm.gameData.clanData.clanID == 0) {
					//We are not in any clan so show join
					joinLeaveButtonPannel.transform.Find ("Clan-JoinButton").gameObject.SetActive (true);
                    joinLeaveButtonPannel.transform.Find ("Clan-JoinButton").GetComponentInChildren<Text> ().text = Translation.GetText ("join club");
					// Listeners are cleared first, so the handler attached below is the only one
					// the join button runs.
					joinLeaveButtonPannel.transform.Find ("Clan-JoinButton").GetComponent<Button> ().onClick.RemoveAllListeners ();

					// Below level 2 the join button is hidden entirely. At level 2 or above it is
					// shown, and a click either joins or explains why it can't.
					if (gm.gameData.clubData.level >= 2) {
						//We are not in a clan and have met stadium level 2 so show join button
						if (clan.CheckClanConditionsMet (requiredTrophies, clanType) && numClanMembers < 50) {
							//We meet conditions and in a joinable clan so conditions met show join button
							joinLeaveButtonPannel.transform.Find ("Clan-JoinButton").GetComponent<Button> ().onClick.AddListener (() => { clan.JoinClan (clanID);clanLeaderboardData.Remove(clanID); });
						} else {
							//We don't meet conditions for this clan so show conditions to join
							joinLeaveButtonPannel.transform.Find ("Clan-JoinButton").GetComponent<Button> ().onClick.AddListener (() => {
								// The first failing reason wins, in this order: trophies, then
								// full, then type 1 or 2. For example, with 40 trophies required,
								// 30 held and 50 members, only the trophy toast appears. If none
								// of these matches, the click shows nothing.
								if (requiredTrophies > gm.gameData.clubData.gamePoints) {
									gm.ShowToast (Translation.GetText ("string-not-enough-trophies"), true);
								} else if (numClanMembers >= 50) {
									gm.ShowToast (Translation.GetText ("string-league-full"), true);
								} else if (clanType == 1 || clanType == 2) {
									gm.ShowToast (Translation.GetText ("string-league-locked"), true);
								}
							});
						}
					} else {
						//We are not in a clan and are below stadium level 2 so hide the join button
						joinLeaveButtonPannel.transform.Find ("Clan-JoinButton").gameObject.SetActive (false);
					}
				} 

				//PLAYERS LISTING
				float scrollAreaHeight = playersScrollView.GetComponent<RectTransform>().sizeDelta.y/2; 
				// Asks for content layout 1 sized to half the scroll view's height, then a
				// coroutine sets up the scroll area, so that setup finishes after this method
				// returns.
				GameObject scrollContents = modalContentManager.GetModalContents(1, scrollAreaHeight);
				StartCoroutine(SetupModalScrollArea(scrollContents, playersScrollView, 1));

				Transform rowsContainer = playersScrollView.transform.Find ("ModalHitboxes");
				GameObject defaultHitboxRow = rowsContainer.Find("RowHitBox").gameObject;
				// Clears hitbox rows left from an earlier display but keeps the default RowHitBox.
				DestroyOldModalRows(rowsContainer, defaultHitboxRow);

				//Visual rows
				GameObject headerRow = scrollContents.transform.Find ("RowPanel").gameObject;
				GameObject inviteRow = scrollContents.transform.Find ("InviteRowPanel").gameObject;
				GameObject rankPanel = headerRow.transform.Find ("RankPanel").gameObject;
				Text rankText = rankPanel.transform.Find ("RankText").GetComponent<Text> ();
				Text nameText = headerRow.transform.Find ("NameText").GetComponent<Text> ();
				Text levelText = headerRow.transform.Find ("LevelText").GetComponent<Text> ();
				Text pointsText = headerRow.transform.Find ("PointsText").GetComponent<Text> ();
				Text roleText = headerRow.transform.Find ("ClanRoleText").GetComponent<Text>();
				Text donatedWeeklyText = headerRow.transform.Find ("WeeklyDonated").GetComponent<Text>();
				Color color = headerRow.GetComponent<SpriteRenderer>().color;

				// The invite row appears only for the player's own clan when it has room. It takes
				// row index 0, which is why member rows start at index 1.
				if (numClanMembers < 50 && clanID == gm.gameData.clanData.clanID) {
					GameObject visualInviteRow = GenerateVisualRow (scrollContents, 0, 1);
					GameObject hitboxInviteRow = GenerateHitboxRow (rowsContainer, 0);
					ShareController shareController = GameObject.Find ("MenuGlobals").GetComponent<ShareController>();
					hitboxInviteRow.GetComponent<Button> ().onClick.AddListener (() => {
						shareController.ShareClanLink();
					});
					visualInviteRow.GetComponentInChildren<Text> ().text = Translation.GetText ("invite-friends");
				}
				
				// i is both the displayed rank and the row index, starting at 1 so the invite slot
				// stays free.
				int i = 1;
				// Members are ranked in the order the server sent them; this tab does not sort.
				foreach (JSONNode datum in leaderboardData.Childs) {
					int rank = i;
					int clanRole = datum ["RoleID"].AsInt;
					rankText.text = rank + ".";
					// Falls back to PlatformUsername when Name is missing.
					nameText.text = (datum ["Name"] == null) ? datum ["PlatformUsername"] : datum ["Name"];
					levelText.text = datum["Level"];
					pointsText.text = datum["GamePoints"];
					donatedWeeklyText.text = datum["DonatedWeekly"];

					// Any role other than 2 or 1, including a missing RoleID read as 0, is
					// labelled coach.
					if (clanRole == 2) {
						roleText.text = Translation.GetText ("manager");
					} else if (clanRole == 1) {
						roleText.text = Translation.GetText ("assistant-manager");
					} else {
						roleText.text = Translation.GetText ("coach");
					}

					//row contents
					GameObject visualRow = GenerateVisualRow (scrollContents, i, 0);

					// Each hitbox row drives the animator of its matching visual row, so a press
					// animates the visible row.
					GameObject hitboxRow = GenerateHitboxRow (rowsContainer, i);
					hitboxRow.GetComponent<RemoteButtonAnimator> ().SetupRemoteAnimator (visualRow.GetComponent<Animator> ());
					// The foreach variable is fresh on each pass, so each row's click opens the
					// profile of its own member.
					hitboxRow.GetComponent<Button> ().onClick.AddListener (() => {
						ProfileHandler (datum ["CustomerID"].AsInt);
					});
					// Ranks 1 to 3 get their own cell sprite and a rank-panel tint. Lower ranks
					// get a clear tint and keep whatever sprite the row already has.
					switch (rank) {
					case 1:
						visualRow.GetComponent<SpriteRenderer> ().sprite = gm.TableCellClubFirst;
						visualRow.transform.Find ("RankPanel").GetComponent<SpriteRenderer> ().color = Util.HexToColour ("FFFF8DFF");
						break;
					case 2:
						visualRow.GetComponent<SpriteRenderer> ().sprite = gm.TableCellClubSecond;
						visualRow.transform.Find ("RankPanel").GetComponent<SpriteRenderer> ().color = Util.HexToColour ("8883FFFF");
						break;
					case 3:
						visualRow.GetComponent<SpriteRenderer> ().sprite = gm.TableCellClubThird;
						visualRow.transform.Find ("RankPanel").GetComponent<SpriteRenderer> ().color = Util.HexToColour ("72FF90FF");
						break;
					default:
						visualRow.transform.Find ("RankPanel").GetComponent<SpriteRenderer> ().color = Color.clear;
						break;
					}
					i++;
				}

				playersScrollView.SetActive (true);
				// Hides the templates so only the generated rows are visible.
				headerRow.SetActive (false);
				defaultHitboxRow.SetActive (false);
				inviteRow.SetActive (false);

			} else if (panelID == 1) {

				// Pack tab: shows only the league-pack panel and hides the info panel, the button
				// bar and the member list.
				leaguePackPanel.SetActive (true);

				clanInfoPanel.SetActive (false);
				joinLeaveButtonPannel.SetActive (false);
				playersScrollView.SetActive (false);

				GameObject playersLeaguePackScrollView = leaguePackPanel.transform.Find ("PlayersLeaguePackScrollView").gameObject;
				leaguePackPanel.transform.Find ("LeaguePackPanelCollect").Find ("LeaguePackTotalGoals").GetComponent<Text> ().text = Translation.GetText("string-total-goals") + ": " + infoData ["GoalCountTotal"];
				// The total goal count is shown as text and also passed to DrawClanLeaguePack as
				// an int.
				clan.DrawClanLeaguePack (leaguePackPanel, infoData ["GoalCountTotal"].AsInt);

				//PLAYERS LISTING
				float scrollAreaHeight = playersLeaguePackScrollView.GetComponent<RectTransform>().sizeDelta.y/2; 
				// Uses content layout 2 for the pack list, sized the same way as the member list.
				GameObject scrollContents = modalContentManager.GetModalContents(2, scrollAreaHeight);
				StartCoroutine(SetupModalScrollArea(scrollContents, playersLeaguePackScrollView, 2));

				Transform rowsContainer = playersLeaguePackScrollView.transform.Find ("ModalHitboxes");
				GameObject defaultHitboxRow = rowsContainer.Find("RowHitBox").gameObject;
				DestroyOldModalRows(rowsContainer, defaultHitboxRow);

				//Visual rows
				GameObject packHeaderRow = scrollContents.transform.Find ("RowPanel").gameObject;
				GameObject packRankPanel = packHeaderRow.transform.Find ("RankPanel").gameObject;
				Text cpRankText = packRankPanel.transform.Find ("RankText").GetComponent<Text> ();
				Text cpNameText = packHeaderRow.transform.Find ("NameText").GetComponent<Text> ();
				Text headerPointsText = packHeaderRow.transform.Find ("Panel").Find ("PointsText").GetComponent<Text> ();
				Text headerRoleText = packHeaderRow.transform.Find ("ClanRoleText").GetComponent<Text>();
				Color cpColor = packHeaderRow.GetComponent<SpriteRenderer>().color;

				// Copies the members into a list so they can be sorted without relying on the
				// leaderboard's own order.
				for (int i = 0; i < leaderboardData.Count; i++) {
					players.Add (leaderboardData [i]);
				}

				JSONNode[] arrayPlayers = players.ToArray ();

				// A member whose join date is later than GoalCountTime gets GoalCount "-1", but
				// only when both dates parse. This sets the value on the parsed JSON node, so the
				// next call parses the cached string again and starts from the server values.
				foreach (JSONNode player in arrayPlayers) {
					DateTime ClanJoinDate;
					bool canParseClanDate = DateTime.TryParse (player ["ClanJoinDate"], out ClanJoinDate);
					if (canParseClanDate && canParse && ClanJoinDate > GoalCountDateTime) {
						player ["GoalCount"] = "-1";
					}
				}

				// Sorts by goal count, highest first, so the -1 entries fall to the bottom. For
				// example, counts 3, -1 and 7 become 7, 3, -1. Array.Sort is not stable, so
				// members with equal counts may swap places.
				Array.Sort (arrayPlayers,
					delegate(JSONNode x, JSONNode y) {
						return y ["GoalCount"].AsInt.CompareTo (x ["GoalCount"].AsInt);
					}
				);

				for (int i = 0; i < arrayPlayers.Length; i++) {
					// datum is declared inside the loop, so each click handler captures its own
					// member.
					JSONNode datum = arrayPlayers [i];
					int rank = i + 1;
					int clanRole = datum ["RoleID"].AsInt;
					cpRankText.text = rank + ".";
					cpNameText.text = (datum ["Name"] == null) ? datum ["PlatformUsername"] : datum ["Name"];
					// -1 marks an excluded late joiner and is shown as "-" instead of a number.
					if (datum ["GoalCount"].AsInt == -1) {
						headerPointsText.text = "-";
					} else {
						headerPointsText.text = datum ["GoalCount"];
					}

					if (clanRole == 2) {
						headerRoleText.text = Translation.GetText ("manager");
					} else if (clanRole == 1) {
						headerRoleText.text = Translation.GetText ("assistant-manager");
					} else {
						headerRoleText.text = Translation.GetText ("coach");
					}

					//row contents
					GameObject visualRow = GenerateVisualRow (scrollContents, i,0);
					GameObject hitboxRow = GenerateHitboxRow (rowsContainer, i);

					hitboxRow.GetComponent<RemoteButtonAnimator> ().SetupRemoteAnimator (visualRow.GetComponent<Animator> ());
					hitboxRow.GetComponent<Button> ().onClick.AddListener (() => {
						ProfileHandler (datum ["CustomerID"].AsInt);
					});

					// Same top-three styling as the info tab but with the search-table sprites.
					// Unlike the info tab, ranks below 3 get the blank sprite set explicitly.
					switch (rank) {
					case 1:
						visualRow.GetComponent<SpriteRenderer> ().sprite = gm.TableCellSearchFirst;
						visualRow.transform.Find ("RankPanel").GetComponent<SpriteRenderer> ().color = Util.HexToColour ("FFFF8DFF");
						break;
					case 2:
						visualRow.GetComponent<SpriteRenderer> ().sprite = gm.TableCellSearchSecond;
						visualRow.transform.Find ("RankPanel").GetComponent<SpriteRenderer> ().color = Util.HexToColour ("8883FFFF");
						break;
					case 3:
						visualRow.GetComponent<SpriteRenderer> ().sprite = gm.TableCellSearchThird;
						visualRow.transform.Find ("RankPanel").GetComponent<SpriteRenderer> ().color = Util.HexToColour ("72FF90FF");
						break;
					default:
						visualRow.transform.Find ("RankPanel").GetComponent<SpriteRenderer> ().color = Color.clear;
						visualRow.GetComponent<SpriteRenderer> ().sprite = gm.TableCellClubBlank;
						break;
					}
				}
				packHeaderRow.SetActive (false);
				defaultHitboxRow.SetActive (false);
			}
		} else {
			// No cached data for this clan, so only the loading panel is shown and nothing else is
			// updated.
			loadingPanel.SetActive(true);
        }
	}

    /// <summary>
    /// Opens the settings modal for the player's own clan. It copies the current clan values into
    /// the Clan component's settings fields, then draws them and wires buttons that cycle or browse
    /// those fields. Saving sends the description text to ChangeClanSettings and closes every
    /// modal.
    /// </summary>
    public void ShowClanSettingsModal()
    {
        GameObject baseModal = displayModal(GetModalPrefab(clanSettingsModal), Translation.GetText("string-settings"), 1, true, false);

        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        Clan clan = GameObject.Find("Clan").GetComponent<Clan>();

        clan.settingsClanType = gm.gameData.clanData.clanType;

        // Finds the index in clan.clanTrophies that matches the required trophy value. If several
        // entries match, the last one wins, and a non-numeric entry makes int.Parse throw.
        int count = -1; 
        for (int i = 0; i < clan.clanTrophies.Count; i++) {

            if (int.Parse(clan.clanTrophies[i]) == gm.gameData.clanData.requiredTrophies)
            {
                count = i;
            }
                
        }

        // If no index matches, settingsClanTrophies keeps whatever value it already had and the
        // mismatch is only logged.
        if(count != -1){
            clan.settingsClanTrophies = count;
        }
        else{
            Util.DebugLog("Can't find the index for a required trophy amount");
        }

        clan.settingsClanCountryCode = gm.gameData.clanData.countryCode;
        clan.settingsClanbadge = gm.gameData.clanData.badgeID;
        clan.settingsClankit = gm.gameData.clanData.homeKitID;

        // Every control below is looked up under BottomPanel/ClanSettingsPanel of the modal just
        // created.
        GameObject bottomPanel = baseModal.transform.Find("BottomPanel").transform.Find("ClanSettingsPanel").gameObject;
        GameObject typeButtonLeft = bottomPanel.transform.Find("Club-TypeButtonLeft").gameObject;
        GameObject typeButtonRight = bottomPanel.transform.Find("Club-TypeButtonRight").gameObject;
        GameObject trophiesButtonLeft = bottomPanel.transform.Find("Club-TrophiesButtonLeft").gameObject;
        GameObject trophiesButtonRight = bottomPanel.transform.Find("Club-TrophiesButtonRight").gameObject;
        GameObject clanBadgeButton = bottomPanel.transform.Find("Club-BadgeImage").gameObject;
        GameObject clanKitButton = bottomPanel.transform.Find("Club-HomeShirtImage").gameObject;
        GameObject countryButton = bottomPanel.transform.Find("Club-LocationBrowseButton").gameObject;
        GameObject saveBtn = bottomPanel.transform.Find("Club-SaveBtn").gameObject;

        bottomPanel.transform.Find("Club-NameHeading").GetComponent<Text>().text = Translation.GetText("club-name");
        bottomPanel.transform.Find("Club-BadgeHeading").GetComponent<Text>().text = Translation.GetText("badge");
        bottomPanel.transform.Find("Club-DescriptionHeading").GetComponent<Text>().text = Translation.GetText("description");
        // Sets the first Text found under the description input. The real description is put into
        // the InputField a few lines below.
        bottomPanel.transform.Find("Club-DescriptionInput").GetComponentInChildren<Text>().text = Translation.GetText("enter-text");
        bottomPanel.transform.Find("Club-TypeHeading").GetComponent<Text>().text = Translation.GetText("type");
        bottomPanel.transform.Find("Club-TrophiesHeading").GetComponent<Text>().text = Translation.GetText("required-trophies");
        bottomPanel.transform.Find("Club-LocationHeading").GetComponent<Text>().text = Translation.GetText("location");
        bottomPanel.transform.Find("Club-LocationBrowseButton").GetComponentInChildren<Text>().text = Translation.GetText("browse");
        saveBtn.GetComponentInChildren<Text>().text = Translation.GetText("save-dp");

        Text typeText = bottomPanel.transform.Find("Club-TypeSelected").GetComponentInChildren<Text>();
        Text trophiesText = bottomPanel.transform.Find("Club-TrophiesSelected").GetComponentInChildren<Text>();
        Text locationText = bottomPanel.transform.Find("Club-LocationSelected").GetComponentInChildren<Text>();
        InputField clanDescriptionInput = bottomPanel.transform.Find("Club-DescriptionInput").GetComponent<InputField>();

        clanDescriptionInput.text = gm.gameData.clanData.description;
        bottomPanel.transform.Find("Club-Name").GetComponent<Text>().text = gm.gameData.clanData.clanName;

        LoadClanBadge(clan.settingsClanbadge, clanBadgeButton.transform);
        // The kit and country values index clan.clanHomeKits and clan.clanCountries directly, so
        // they must be valid indices.
        clanKitButton.GetComponent<Image>().sprite = clan.clanHomeKits[clan.settingsClankit];
        typeText.text = Translation.GetText (clan.clanTypes[clan.settingsClanType]);
        locationText.text = Translation.GetText("cn-" + clan.clanCountries[clan.settingsClanCountryCode]);
        // Shows the raw required-trophy value, not the looked-up index, so the label is right even
        // when the index search failed.
        trophiesText.text = gm.gameData.clanData.requiredTrophies.ToString();

        typeButtonLeft.GetComponent<Button>().onClick.AddListener(() =>
        {
            // CycleClanType returns the label to display, so each click updates the field and the
            // text together.
            typeText.text = clan.CycleClanType(Clan.OptionButtons.leftButton, false);
        });

        typeButtonRight.GetComponent<Button>().onClick.AddListener(() =>
        {
            typeText.text = clan.CycleClanType(Clan.OptionButtons.rightButton, false);
        });

        trophiesButtonLeft.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Cycling trophies works the same way as cycling the type and returns the new label.
            trophiesText.text = clan.CycleClanTrophies(Clan.OptionButtons.leftButton, false, false);
        });

        trophiesButtonRight.GetComponent<Button>().onClick.AddListener(() =>
        {
            trophiesText.text = clan.CycleClanTrophies(Clan.OptionButtons.rightButton, false, false);
        });

        // The badge, kit and country buttons open separate picker modals; false is the flag passed
        // in this settings context.
        clanBadgeButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            Instance().ShowClanBadgeModal(false);
        });

        clanKitButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            Instance().ShowClanHomeKitModal(false);
        });

        countryButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            Instance().ShowClanCountriesModal(false, false, true);
        });

        saveBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The cache entry is removed first, so the leaderboard shows the loading panel until
            // it is refetched after the change.
            clanLeaderboardData.Remove(gm.gameData.clanData.clanID);
            // Only the description is read from the form here. The other choices are the settings
            // fields the buttons changed.
            clan.ChangeClanSettings(clanDescriptionInput.text);
            closeAllModals();
        });
    }

	#endregion
    #region ACHIEVEMENTS / CHALLENGES

    /// <summary>
    /// Draws the challange modal achievement.
    /// </summary>
    /// <param name="Priority">If set to <c>true</c> will show the challenges list if false will show the achievements list.</param>
    /// <param name="ChosenChallengeLevel">If priority == true, which Challenge level range to show</param>
    public void DrawChallangeModalAchievement(bool Priority = false, int ChosenChallengeLevel = 1)
    {
        // Get Instances
        GameManager gameMan = GameObject.Find("GameManager").GetComponent<GameManager>();

        // Display Modal
        Transform ChallengeModal = displayModal(GetModalPrefab(achievementsModal), Translation.GetText("achievement-title"), 2, true, false).transform;
        // Renames the spawned modal so it can later be found by the name "AchievementsModal".
        ChallengeModal.name = "AchievementsModal";

        // Get Sections
        Transform TabSection = ChallengeModal.transform.Find("TabsPanel");
        Transform Goto_ChallengesSection = ChallengeModal.Find("ChallengeArea").transform;
        // The challenge area starts hidden. ShowAchievementListPanel, called at the end, decides
        // what becomes visible.
        Goto_ChallengesSection.gameObject.SetActive(false);
        // The arena level is worked out once from the current game points, and the challenges tab
        // reuses that value on every click.
        int currentArenaLevel = Util.GetArenaLevel(gameMan.gameData.clubData.gamePoints);

        // Add Onclicks
        UnityEngine.UI.Button ChallengeButtonTop = TabSection.Find("ChallengeButton").GetComponent<UnityEngine.UI.Button>();
        ChallengeButtonTop.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("challenges");
        ChallengeButtonTop.onClick.AddListener(() =>
        {
            // The challenges tab always opens at the arena level captured above, not at
            // ChosenChallengeLevel.
            ShowAchievementListPanel(1, currentArenaLevel);
        });

        // Add Onclicks
        UnityEngine.UI.Button AchievementsButtonTop = TabSection.Find("AchievementButton").GetComponent<UnityEngine.UI.Button>();
        AchievementsButtonTop.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("achievement-title");
        AchievementsButtonTop.onClick.AddListener(() =>
        {
            // The achievements list is shown with mode 0 and level 0.
            ShowAchievementListPanel(0, 0);
        });

        // ADD LISTENERS
        Goto_ChallengesSection.Find("ChallengeButtonLeft").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        Goto_ChallengesSection.Find("ChallengeButtonLeft").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            ShowPreviousChallengePanel();
        });

        // ADD LISTENERS
        Goto_ChallengesSection.Find("ChallengeButtonRight").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        Goto_ChallengesSection.Find("ChallengeButtonRight").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            ShowNextChallengePanel();
        });

        // The tab strip is hidden, so the tab listeners above only run if other code shows it
        // again.
        TabSection.gameObject.SetActive(false);


        // Priority picks the first list: challenges at ChosenChallengeLevel, or achievements.
        if (Priority)
        {
            ShowAchievementListPanel(1, ChosenChallengeLevel);
        }
        else
        {
            ShowAchievementListPanel(0, 0);
        }
    }

    #endregion
}
