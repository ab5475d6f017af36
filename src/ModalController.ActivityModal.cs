/*
 * Fills the activity modal for the tab chosen by panelType: 0 shows news with clan and friend
 * invites and social links, 1 shows daily logins, and 3 shows fixture replays for one arena level.
 * Every call re-highlights the tabs, re-wires the social buttons and switches which content views
 * are visible, then builds rows only for the selected tab. Replay and invite rows are created in
 * pairs: a visible row under the scroll content and a hitbox row under a separate parent that
 * receives the clicks. The hitbox buttons' RemoteButtonAnimator is handed the visible button's
 * Animator. State shared with the rest of the class includes replayArena, tvFixtureData,
 * epochStart, showFixtureShareButton, currentMaxInfoPanels and currentNewsArticle. The replay list
 * is drawn only once tvFixtureData is non-null; until then the loading panel stays up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public partial class ModalController : MonoBehaviour {

    //Replay panel
    private void ShowFixtureListPanel(int panelType, int ArenaLevel)
    {
        // Kept in a field, not a local, so the value outlives this call; it is wrapped into the
        // range 1 to 9 further down only when panelType is 3.
        replayArena = ArenaLevel;
        // Every lookup here is by scene object name or child path. Find returns null for a missing
        // name, so renaming any of these objects makes the following GetComponent or gameObject
        // access throw.
        var gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        var Modal = GameObject.Find("ActivityModal").transform;
        var tabsContainer = Modal.transform.Find("TabsPanel");
        Transform bottomContainer = Modal.transform.Find("BottomPanel");
        Transform topNavContainer = Modal.transform.Find("ReplayButtonPanel");

        GameObject infoTab = tabsContainer.Find("NewsButton").gameObject;
        GameObject dailyTab = tabsContainer.Find("DailyLoginsButton").gameObject;
        GameObject replayTab = tabsContainer.Find("ReplaysButton").gameObject;

        //Active/inactive tab set from here
        infoTab.GetComponent<SpriteRenderer>().sprite = (panelType == 0) ? gm.activeTabBox : gm.inactiveTabBox;
        // Tab codes are 0 for news, 1 for daily logins and 3 for replays. Any other value, such as
        // 2, leaves all three tabs inactive and hides every content view below.
        dailyTab.GetComponent<SpriteRenderer>().sprite = (panelType == 1) ? gm.activeTabBox : gm.inactiveTabBox;
        replayTab.GetComponent<SpriteRenderer>().sprite = (panelType == 3) ? gm.activeTabBox : gm.inactiveTabBox;

        //Check which panel should be displayed
        GameObject LoadingPanel = bottomContainer.Find("LoadingPanel").gameObject;
        GameObject replayScrollView = bottomContainer.Find("ReplaysScrollView").gameObject;
        GameObject infoScrollView = bottomContainer.Find("InfoScrollView").gameObject;
        GameObject dailyLoginView = bottomContainer.Find("DailyLoginContent").gameObject;
        GameObject rewardsView = bottomContainer.Find("RewardsContent").gameObject;

        GameObject socialMediaContainer = bottomContainer.Find("SocialMediaContainer").gameObject;
        GameObject youtubeContainer = socialMediaContainer.transform.Find("followYoutubeLink").gameObject;
        GameObject twitterContainer = socialMediaContainer.transform.Find("followTwitterLink").gameObject;
        GameObject facebookContainer = socialMediaContainer.transform.Find("followFBLink").gameObject;
        GameObject instagramContainer = socialMediaContainer.transform.Find("followInstagramLink").gameObject;

        Button fbButton = facebookContainer.GetComponent<Button>();
        // This method runs every time a tab is opened, so existing runtime listeners are cleared
        // before adding one. Without this, each reopening would stack another listener and a
        // single click would open the page several times.
        fbButton.onClick.RemoveAllListeners();
        fbButton.onClick.AddListener(() => StartCoroutine(OpenFacebookPage()));

        Button twitterButton = twitterContainer.GetComponent<Button>();
        twitterButton.onClick.RemoveAllListeners();
        twitterButton.onClick.AddListener(() => StartCoroutine(OpenTwitterPage()));

        Button instagramButton = instagramContainer.GetComponent<Button>();
        instagramButton.onClick.RemoveAllListeners();
        instagramButton.onClick.AddListener(() => StartCoroutine(OpenInstagramPage()));

        Button youtubeButton = youtubeContainer.GetComponent<Button>();
        youtubeButton.onClick.RemoveAllListeners();
        youtubeButton.onClick.AddListener(() => OpenYoutubePage());

        // The social links appear only on the news tab. Twitter and YouTube also depend on
        // Util.IsAlleVioPublished.
        socialMediaContainer.SetActive(panelType == 0);
        twitterContainer.SetActive(panelType == 0 && Util.IsAlleVioPublished());
        youtubeContainer.SetActive(panelType == 0 && Util.IsAlleVioPublished());
        facebookContainer.SetActive(panelType == 0);
        instagramContainer.SetActive(panelType == 0);

        // The replay view and its top navigation follow code 3, the info view follows 0 and the
        // daily view follows 1. The replay branch hides the top navigation again until fixture
        // data is present.
        replayScrollView.SetActive((panelType == 3));
        topNavContainer.gameObject.SetActive((panelType == 3));
        infoScrollView.SetActive(panelType == 0);
        dailyLoginView.SetActive(panelType == 1);

        DateTime epochDate = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        // Current time in Unix seconds, measured from the UTC epochStart field and shifted by
        // gm.serverTimeDifference, so it is on the server's clock. Fixture times are compared
        // against it below.
        int currentEpochTime = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds + gm.serverTimeDifference;
        string timeAgo = string.Empty;

        // Row counter used only to name created objects, starting at 1. It advances only for
        // fixtures that match the arena, so names run 1, 2, 3 with no gaps.
        int iRows = 1;
        Clan Clan = GameObject.Find("Clan").GetComponent<Clan>();

        // Hidden by default; only the replay branch turns it on, so every other tab never shows a
        // stale spinner.
        LoadingPanel.SetActive(false);

        if (panelType == 3)
        {

            // The loading panel is shown first and stays up unless the data check below finds
            // fixtures already loaded.
            LoadingPanel.SetActive(true);

            if (tvFixtureData == null)
            {
                // Called only when no fixture data is held yet. This call does not build the list
                // itself; rows are created further down only if tvFixtureData is non-null at that
                // point.
                GetTVFixtureListData();
            }

            // Arena levels wrap around in both directions. A request for 10 becomes 1 and a
            // request for 0 becomes 9, so stepping past either end cycles through the nine arenas.
            if (replayArena > 9)
            {
                replayArena = 1;
            }

            if (replayArena < 1)
            {
                replayArena = 9;
            }

            // Hidden until data is confirmed below, so the arena header never appears over an
            // empty list.
            topNavContainer.gameObject.SetActive(false);
            GameObject ChallengeArenaLevelText = topNavContainer.transform.Find("ChallengeArenaLevel").gameObject;
            GameObject ChallengeArenaNameText = topNavContainer.transform.Find("ChallengeArenaName").gameObject;
            GameObject ChallengeArenaImage = topNavContainer.transform.Find("ChallengeArenaImage").gameObject;
            GameObject ChallengesHeadingInfoText = topNavContainer.transform.Find("ChallengesHeadingInfo").gameObject;
            GameObject PrevReplayPanel = topNavContainer.transform.Find("TVButtonLeft").gameObject;
            GameObject NextReplayPanel = topNavContainer.transform.Find("TVButtonRight").gameObject;

            // The header always reflects the wrapped replayArena value, even while the loading
            // panel is showing.
            ChallengeArenaLevelText.GetComponent<Text>().text = Util.GetArenaLevelName(replayArena);
            ChallengeArenaNameText.GetComponent<Text>().text = Util.GetArenaName(replayArena);
            ChallengeArenaImage.GetComponent<ArenaImageController>().LoadArenaImageLandscape(replayArena);
            ChallengesHeadingInfoText.GetComponent<Text>().text = string.Empty;

            // Cleared first for the same reason as the social buttons: repeated opens would
            // otherwise make one press step through the arenas several times.
            PrevReplayPanel.GetComponent<Button>().onClick.RemoveAllListeners();
            PrevReplayPanel.GetComponent<Button>().onClick.AddListener(() => ShowPreivousReplayPanel());

            NextReplayPanel.GetComponent<Button>().onClick.RemoveAllListeners();
            NextReplayPanel.GetComponent<Button>().onClick.AddListener(() => ShowNextReplayPanel());

            if (tvFixtureData != null)
            {
                LoadingPanel.SetActive(false);
                topNavContainer.gameObject.SetActive(true);
              
                // Half of the replay scroll view's height is passed as the button height for
                // content set 8. The same id is used when setting up the scroll area below.
                float modalButtonHeight = replayScrollView.GetComponent<RectTransform>().sizeDelta.y / 2;
                GameObject scrollViewItem = modalContentManager.GetModalContents(8, modalButtonHeight);


                StartCoroutine(SetupModalScrollArea(scrollViewItem, replayScrollView, 8));

                Transform hitboxPanel = replayScrollView.transform.Find("ModalHitboxes");
                // Removes hitboxes left from a previous build before the new ones are added, so
                // the clickable areas do not pile up over the new rows.
                DestroyOldModalHitBoxes(hitboxPanel);

                string timeAgoText = string.Empty;

                // Walks every fixture but builds rows only for the selected arena level; fixtures
                // from other arenas are skipped.
                for (int i = 0; i < gm.gameData.tvFixtureData.Length; i++)
                {
                    //arena level
                    if (gm.gameData.tvFixtureData[i].ArenaLevel == replayArena)
                    {

                        // Each fixture gets two objects: a visible row in the scroll content and a
                        // matching hitbox row in the hitbox panel. Both are parented without
                        // keeping world position, the last argument being false.
                        GameObject rowPanel = Instantiate(GetModalPrefab(fixtureRow), scrollViewItem.transform, false);
                        GameObject rowPanelHitbox = Instantiate(GetModalPrefab(fixtureRowHitbox), hitboxPanel.transform, false);

                        // Matching numeric suffixes tie each visible row to its hitbox, for
                        // example TVModalFixture2 and TVModalHitbox2.
                        rowPanel.name = "TVModalFixture" + iRows;
                        rowPanelHitbox.name = "TVModalHitbox" + iRows;

                        rowPanel.transform.Find("TitleText").GetComponent<Text>().text = timeAgoText;
                        rowPanel.transform.Find("ScoreText").GetComponent<Text>().text = gm.gameData.tvFixtureData[i].HomeScore + " - " + gm.gameData.tvFixtureData[i].AwayScore;

                        //Home Panel
                        rowPanel.transform.Find("HomeManagerPanel").Find("HomeManagerName").GetComponent<Text>().text = gm.gameData.tvFixtureData[i].HomeManagerName;
                        rowPanel.transform.Find("HomeManagerPanel").Find("HomeClanName").GetComponent<Text>().text = gm.gameData.tvFixtureData[i].HomeClanName;
                        rowPanel.transform.Find("HomeManagerPanel").Find("HomeManagerPoints").GetComponent<Text>().text = Util.NumberFormatter(gm.gameData.tvFixtureData[i].HomeGamePoints);
                        LoadClanBadge(gm.gameData.tvFixtureData[i].HomeBadgeID, rowPanel.transform.Find("HomeManagerPanel").Find("HomeManagerBadge"));
                        rowPanel.transform.Find("HomeFormation").GetComponent<Text>().text = Util.getFormationName(gm.gameData.tvFixtureData[i].HomeFormationID);

                        //Away Panel
                        rowPanel.transform.Find("AwayManagerPanel").Find("AwayManagerName").GetComponent<Text>().text = gm.gameData.tvFixtureData[i].AwayManagerName;
                        rowPanel.transform.Find("AwayManagerPanel").Find("AwayClanName").GetComponent<Text>().text = gm.gameData.tvFixtureData[i].AwayClanName;
                        rowPanel.transform.Find("AwayManagerPanel").Find("AwayManagerPoints").GetComponent<Text>().text = Util.NumberFormatter(gm.gameData.tvFixtureData[i].AwayGamePoints);
                        LoadClanBadge(gm.gameData.tvFixtureData[i].AwayBadgeID, rowPanel.transform.Find("AwayManagerPanel").Find("AwayManagerBadge"));
                        rowPanel.transform.Find("AwayFormation").GetComponent<Text>().text = Util.getFormationName(gm.gameData.tvFixtureData[i].AwayFormationID);

                        //Game ID
                        long fixtureId = gm.gameData.tvFixtureData[i].ParsedFixtureID;
                        // Copied into locals inside the loop body, so the watch lambda below
                        // captures this fixture's id and room, not the values of a later
                        // iteration.
                        string roomId = gm.gameData.tvFixtureData[i].RoomID;

                        //Fixture Action Buttons
                        Transform fixtureWatchButton = rowPanel.transform.Find("FixtureWatchButton");
                        Transform fixtureShareButton = rowPanel.transform.Find("FixtureShareButton");
                        Transform fixtureReplayUnavailableText = rowPanel.transform.Find("ReplayNotAvailable");
                        Transform fixtureShareButtonDisabled = rowPanel.transform.Find("FixtureShareButtonDisabled");

                        //Hit Box Buttons
                        Transform fixtureWatchButtonHitBox = rowPanelHitbox.transform.Find("FixtureWatchButton");
                        // Click listeners go on these hitbox buttons, not on the visible buttons.
                        // The visible buttons' Animators are passed to RemoteButtonAnimator so a
                        // press on a hitbox can drive them.
                        Transform fixtureShareButtonHitbox = rowPanelHitbox.transform.Find("FixtureShareButton");
                        Transform fixtureShareButtonDisabledHitbox = rowPanelHitbox.transform.Find("FixtureShareButtonDisabled");

                        //Tint the response panel below the team colours.
                        var kitData = gm.GetKitData(gm.gameData.tvFixtureData[i].HomeKitID);
                        var awayKitData = gm.GetKitData(gm.gameData.tvFixtureData[i].AwayKitID);
                        // When no kit is found for the ID, the background keeps the colour from
                        // the prefab.
                        if(kitData != null){
                          rowPanel.transform.Find("HomeManagerPanel/HomeManagerBackground").GetComponent<SpriteRenderer>().color = Util.HexToColour(kitData.TextColour);
                        }
                        if(awayKitData != null){
                            rowPanel.transform.Find("AwayManagerPanel/AwayManagerBackground").GetComponent<SpriteRenderer>().color = Util.HexToColour(awayKitData.TextColour);
                        }

                        //3 Days
                        var timePassed = currentEpochTime - gm.gameData.tvFixtureData[i].FixtureTime;       
                        // 259200 seconds is three days. A fixture played 2 days ago gives 172800,
                        // which is less, so it can be watched. One played 4 days ago gives 345600
                        // and falls to the unavailable branch.
                        if (timePassed < 259200)
                        { //60 * 60 * 24 * 3 

                            fixtureReplayUnavailableText.gameObject.SetActive(false);
                            // Looked up once per playable row. The reference is captured by the
                            // watch lambda.
                            PhotonMultiplayer multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
                            
                            //Viewing Button
                            fixtureWatchButtonHitBox.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                // Starts the replay for this fixture's id and room, then closes
                                // every modal so the replay is not hidden behind the activity
                                // panel.
                                multiplayer.PlayReplay(fixtureId, roomId);
                                closeAllModals();
                            });

                            //Wacth button
                            fixtureWatchButtonHitBox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(fixtureWatchButton.GetComponent<Animator>());
                            // Watch and share labels are filled from translation keys each time a
                            // row is built, not taken from the prefab.
                            fixtureWatchButton.Find("FixtureWatchText").GetComponent<Text>().text = Translation.GetText("fixture-watch");

                            //Share Buttons - These will always be the same except for the id of the game so just change the text
                            fixtureShareButtonDisabled.Find("FixtureShareText").GetComponent<Text>().text = Translation.GetText("fixture-share");
                            fixtureShareButton.Find("FixtureShareText").GetComponent<Text>().text = Translation.GetText("fixture-share");

                            // Sharing is offered only when the player belongs to a clan, which
                            // means a clan ID greater than zero. Otherwise every share control is
                            // hidden.
                            if (gm.gameData.clanData.clanID > 0)
                            {
                               
                                // A for-loop variable is shared by all iterations in C# closures.
                                // Without this copy, the share lambda would read i after the loop
                                // ended, which equals the array length and is out of range.
                                var tempIterator = i;//For the onClick listener.
                                // The showFixtureShareButton field decides between a working share
                                // button and a disabled one. Whichever pair is not used is
                                // deactivated, so exactly one share button and its hitbox remain
                                // active.
                                if (showFixtureShareButton)
                                {
                                    //Share button
                                    fixtureShareButtonHitbox.GetComponent<Button>().onClick.AddListener(() => ShowShareFixtureModal(gm.gameData.tvFixtureData[tempIterator].ParsedFixtureID));
                                    fixtureShareButtonHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(fixtureShareButton.GetComponent<Animator>());
                                    fixtureShareButtonDisabled.gameObject.SetActive(false);
                                    fixtureShareButtonDisabledHitbox.gameObject.SetActive(false);
                                }
                                else
                                {
                                    //Share xbutton disabled
                                    fixtureShareButtonDisabledHitbox.GetComponent<Button>().onClick.AddListener(() => disabledShareFixture());
                                    fixtureShareButtonDisabledHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(fixtureShareButtonDisabled.GetComponent<Animator>());
                                    fixtureShareButton.gameObject.SetActive(false);
                                    fixtureShareButtonHitbox.gameObject.SetActive(false);
                                }
                            }
                            else
                            {
                                // Not in a clan: all four share objects, visible and hitbox, are
                                // hidden.
                                fixtureShareButton.gameObject.SetActive(false);
                                fixtureShareButtonHitbox.gameObject.SetActive(false);
                                fixtureShareButtonDisabled.gameObject.SetActive(false);
                                fixtureShareButtonDisabledHitbox.gameObject.SetActive(false);
                            }
                            

                        }
                        else
                        {
                            // Replays older than three days show no watch or share controls, only
                            // the translated not-available message. These rows never get click
                            // listeners.
                            fixtureWatchButton.gameObject.SetActive(false);
                            fixtureWatchButtonHitBox.gameObject.SetActive(false);
                            fixtureShareButton.gameObject.SetActive(false);
                            fixtureShareButtonHitbox.gameObject.SetActive(false);
                            fixtureShareButtonDisabled.gameObject.SetActive(false);
                            fixtureShareButtonDisabledHitbox.gameObject.SetActive(false);
                            fixtureReplayUnavailableText.GetComponent<Text>().text = Translation.GetText("fixture-replay-not-available");
                        }

                        // Splits the absolute difference into days, hours, minutes and seconds.
                        // For example, 93784 seconds gives d = 1, leaving 7384; then h = 2,
                        // leaving 184; then m = 3 and s = 4.
                        float timePasted = Mathf.Abs(gm.gameData.tvFixtureData[i].FixtureTime - currentEpochTime);
                        float d = Mathf.Floor(timePasted / 86400);
                        timePasted -= d * 60 * 60 * 24;
                        float h = Mathf.Floor(timePasted / 3600) % 24;
                        timePasted -= h * 60 * 60;
                        float m = Mathf.Floor(timePasted / 60) % 60;
                        timePasted -= m * 60;
                        float s = Mathf.Floor(timePasted % 60);

                        // The label keeps only the two largest units. 93784 seconds shows days and
                        // hours, "1 Days 2 H". 3725 seconds shows "1 H 2 Min". 125 seconds shows
                        // "2 Min 5 sec". 4 seconds shows "4 sec" alone. The unit words come from
                        // translation keys.
                        if( d== 0)
                        {
                            timeAgo = h + " " + Translation.GetText("string-time-H") + " " + m + " " + Translation.GetText("string-time-Min");
                            if(h == 0)
                            {
                                timeAgo = m + " " + Translation.GetText("string-time-Min") + " " + s + " " + Translation.GetText("string-time-sec");
                                 if (m == 0)
                                {
                                    timeAgo = s + " " + Translation.GetText("string-time-sec") + " "; 
                                }
                            }
                        }
                        else
                        {
                            timeAgo = d + " " + Translation.GetText("string-time-Days") + " " + h + " " + Translation.GetText("string-time-H");
                        }

                        
                       
                        // timeAgo is declared outside the loop but is reassigned on every path
                        // above, so each row gets its own value.
                        rowPanel.transform.Find("GameDate").GetComponent<Text>().text = timeAgo;

                        // players
                        string[] players = gm.gameData.tvFixtureData[i].HomePlayerDataIDs.Split(","[0]);

                        GameObject parentPanel = rowPanel.transform.Find("HomePlayers").gameObject;

                        // Exactly five player names are shown per side. The comma-split ID string
                        // must hold at least five entries, each parsable by Convert.ToInt32;
                        // otherwise indexing or conversion throws and the remaining rows are not
                        // built.
                        for (var k = 0; k < 5; k++)
                        {
                            GameObject playerPanel = Instantiate(GetModalPrefab(playerRow), parentPanel.transform, false);
                            playerPanel.transform.Find("PlayerName").GetComponent<Text>().text = gm.getPlayerName(Convert.ToInt32(players[k]), string.Empty);

                        }

                        // The same five-entry rule applies to the away side's ID string.
                        players = gm.gameData.tvFixtureData[i].AwayPlayerDataIDs.Split(","[0]);

                        parentPanel = rowPanel.transform.Find("AwayPlayers").gameObject;

                        for (var k = 0; k < 5; k++)
                        {
                            GameObject playerPanel = Instantiate(GetModalPrefab(playerRow), parentPanel.transform, false);
                            // Away names are right-aligned to mirror the left-aligned home names
                            // in the default prefab.
                            playerPanel.transform.Find("PlayerName").GetComponent<Text>().alignment = TextAnchor.MiddleRight;
                            playerPanel.transform.Find("PlayerName").GetComponent<Text>().text = gm.getPlayerName(Convert.ToInt32(players[k]), string.Empty);

                        }

                        // Advanced only inside the arena match, after both objects of the pair
                        // have been named.
                        iRows++;
                    }
                }
            }

        }
        else if (panelType == 0)
        {
            Util.DebugLog("###ShowFixtureListPanel() panelType " + panelType);
            // The news tab uses content set 9, sized the same way as the replay list: half the
            // view's height.
            float modalButtonHeight = infoScrollView.GetComponent<RectTransform>().sizeDelta.y / 2;
            GameObject scrollViewItem = modalContentManager.GetModalContents(9, modalButtonHeight);
            StartCoroutine(SetupModalScrollArea(scrollViewItem, infoScrollView, 9));

            Transform hitBoxParent = infoScrollView.transform.Find("InfoPanel");
            // Rows are built only when the content object has no children. If it already holds
            // rows, the old hitboxes are kept, nothing below runs, and invites and news are not
            // rebuilt.
            if (scrollViewItem.transform.childCount == 0)
            {
                DestroyOldModalHitBoxes(hitBoxParent);
            }


            if (scrollViewItem.transform.childCount == 0)
            {
                // Opening the news tab with pending notifications records the server-adjusted
                // current time as infoViewedDate. SetInfoDate and UpdateInfoBlob are then called
                // in that order.
                if (gm.infoNotificationCount > 0)
                {
                    gm.gameData.clubData.infoViewedDate = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds + gm.serverTimeDifference;
                    SetInfoDate();
                    gm.UpdateInfoBlob();
                }

                // One visible row and one hitbox row per clan invite, placed before the friend
                // requests and news articles in build order.
                for (int i = 0; i < gm.gameData.clanInviteData.Length; i++)
                {
                    //Main row
                    GameObject rowPanel = Instantiate(GetModalPrefab(clanInviteRow), scrollViewItem.transform, false);
                    GameObject rowPanelHitbox = Instantiate(GetModalPrefab(clanInviteRowHitbox), hitBoxParent.transform, false);


                    rowPanel.transform.Find("Heading/TitleText").GetComponent<Text>().text = Translation.GetText("invite");

                    string tempFixtureText = Translation.GetText("clan-invite-message");
                    // Placeholders in the translated template are replaced with the sender's club
                    // name and the clan name. If a template lacks a placeholder, Replace leaves
                    // the text unchanged.
                    tempFixtureText = tempFixtureText.Replace("{Friend Name}", gm.gameData.clanInviteData[i].SenderClubName);
                    tempFixtureText = tempFixtureText.Replace("{AlleVio}", gm.gameData.clanInviteData[i].ClanName);


                    // Declared inside the loop body, so each row's accept and reject lambdas
                    // capture their own clan ID.
                    int clanID = gm.gameData.clanInviteData[i].ClanID;
                    rowPanel.transform.Find("Heading/AcceptButton/Text").GetComponent<Text>().text = Translation.GetText("dp-conf");
                    rowPanel.transform.Find("Heading/RejectButton/Text").GetComponent<Text>().text = Translation.GetText("dp-canc");
                    //Add triggers
                    rowPanelHitbox.transform.Find("Heading/AcceptButton").GetComponent<Button>().onClick.AddListener(() => AcceptClanInvite(rowPanel, rowPanelHitbox, clanID));
                    // Both handlers receive the visible row and its hitbox along with the clan ID,
                    // so the pair can be handled together.
                    rowPanelHitbox.transform.Find("Heading/RejectButton").GetComponent<Button>().onClick.AddListener(() => RejectClanInvite(rowPanel, rowPanelHitbox, clanID));

                    RectTransform bodyText = rowPanel.transform.Find("BodyTextContainer/BodyText").GetComponent<RectTransform>();
                    RectTransform bodyHitboxText = rowPanelHitbox.transform.Find("BodyTextContainer/BodyText").GetComponent<RectTransform>();

                    rowPanel.transform.Find("BodyTextContainer/BodyText").GetComponent<Text>().text = tempFixtureText;
                    // The height coroutines are started only after the body text is assigned,
                    // because the sizes depend on the text they measure. The hitbox body text is
                    // passed alongside the visible one.
                    StartCoroutine(SetMessageHeight(rowPanel.GetComponent<SpriteRenderer>(), rowPanel.GetComponent<RectTransform>()));
                    StartCoroutine(SetTextHeight(bodyHitboxText, bodyText));

                }


                // Friend requests follow the same paired-row pattern, with a third button that
                // opens the sender's profile.
                for (int i = 0; i < gm.gameData.friendInviteData.Length; i++)
                {
                    //Main row
                    GameObject rowPanel = Instantiate(GetModalPrefab(friendRequestRow), scrollViewItem.transform, false);
                    GameObject invitesPanelHitBox = Instantiate(GetModalPrefab(friendRequestRowHitBox), hitBoxParent.transform, false);

                    rowPanel.transform.Find("Heading/TitleText").GetComponent<Text>().text = Translation.GetText("friend-request-title");

                    string tempFixtureText = Translation.GetText("friend-request");
                    tempFixtureText = tempFixtureText.Replace("{Person From Name}", gm.gameData.friendInviteData[i].SenderClubName);

                    // The sender's customer ID is captured per row and shared by the accept,
                    // reject and view-profile lambdas.
                    int fromPlayerId = gm.gameData.friendInviteData[i].SenderCustomerID;

                    rowPanel.transform.Find("Heading/AcceptButton/Text").GetComponent<Text>().text = Translation.GetText("accept");
                    rowPanel.transform.Find("Heading/RejectButton/Text").GetComponent<Text>().text = Translation.GetText("reject");
                    rowPanel.transform.Find("Heading/ViewProfileButton/Text").GetComponent<Text>().text = Translation.GetText("player-profile");
                    //Add triggers
                    invitesPanelHitBox.transform.Find("Heading/AcceptButton").GetComponent<Button>().onClick.AddListener(() => AcceptFriendRequestInvite(rowPanel, invitesPanelHitBox, fromPlayerId));
                    invitesPanelHitBox.transform.Find("Heading/RejectButton").GetComponent<Button>().onClick.AddListener(() => RejectFriendRequestInvite(rowPanel, invitesPanelHitBox, fromPlayerId));
                    invitesPanelHitBox.transform.Find("Heading/ViewProfileButtonHitBox").GetComponent<Button>().onClick.AddListener(() => ViewFriendRequestProfile(fromPlayerId));

                    RectTransform bodyText = rowPanel.transform.Find("BodyTextContainer/BodyText").GetComponent<RectTransform>();
                    RectTransform bodyHitboxText = invitesPanelHitBox.transform.Find("BodyTextContainer/BodyText").GetComponent<RectTransform>();

                    rowPanel.transform.Find("BodyTextContainer/BodyText").GetComponent<Text>().text = tempFixtureText;
                    StartCoroutine(SetMessageHeight(rowPanel.GetComponent<SpriteRenderer>(), rowPanel.GetComponent<RectTransform>()));
                    StartCoroutine(SetTextHeight(bodyHitboxText, bodyText));

                }

                // At most three news articles are shown at first. Five articles give 3, two give
                // 2, and none gives 0. The article index restarts at 0 before the news rows are
                // built.
                currentMaxInfoPanels = gm.gameData.infoData.Length > 3 ? 3 : gm.gameData.infoData.Length;
                currentNewsArticle = 0;
                // News rows are appended after the invite rows, into the same content and hitbox
                // parents, using epochDate as the time base.
                reGenerateNewsArticles(epochDate, scrollViewItem, hitBoxParent);

            }
        }
        else if (panelType == 1)
        {
            // The daily tab hands the whole modal object to DailyLogin, which draws its own
            // content. This method builds no rows for it.
            var dailyLogin = new DailyLogin(Modal.gameObject);
            dailyLogin.DrawDailyLoginContent();
        }
    }
}
