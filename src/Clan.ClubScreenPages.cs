/*
 * Builds the club screen's social tab, club search panel and club message overlay. It finds UI
 * objects by their hierarchy paths, fills labels with Translation text and binds button listeners
 * to other Clan methods such as showSocialpage, ChangeClanTab, the search methods and the
 * ModalController modals. Several objects it finds, including the social panels, scroll views,
 * friendly-match button and non-mobile message bar, are stored in class members so they outlive
 * each draw call. DrawSearchClanPage reads the searchPanel member, so searchPanel must be assigned
 * first, and it leaves that panel hidden when it finishes.
 */
using System;
using System.Security.Cryptography;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public partial class Clan : MonoBehaviour {

    // Draw the socialpage tab when the club page loads
    public void DrawSocialPage(bool inClub) {
        Debug.Log("DrawSocialPage() inClub: " + inClub);
        // This local gm hides the class member of the same name for the rest of the method, and it
        // is read only for FacebookSkipToggle below.
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        // make sure the users friends are up to date
        if (socket.GetSocketConnected()) {
            // The friend list is sent only while the socket is connected; otherwise the page is
            // drawn without that refresh.
            socket.SendFriendList();
        }

        // cache references
        GameObject ClubsScreen = GameObject.Find("GameCanvas/ScreenScroller/ClubsScreen");
        GameObject ClubTabs = ClubsScreen.transform.Find("Club-Tabs").gameObject;
        GameObject ClubSubTabs;
        GameObject ClanTabs;
        GameObject SocialTabs;

        // in club?
        if (inClub) {
            // The inClub flag only decides where the sub-tab row is found: in ClubOverlay on the
            // OverlayCanvas when true, under ClubsScreen otherwise. The social tab buttons below
            // are bound on whichever SocialTabs this branch picks.
            ClubSubTabs = GameObject.Find("OverlayCanvas/ClubOverlay/Club-SubTabs").gameObject; 
            ClanTabs = ClubSubTabs.transform.Find("ClanTabs").gameObject;
            SocialTabs = ClubSubTabs.transform.Find("SocialTabs").gameObject; 
        } else {
            ClubSubTabs = ClubsScreen.transform.Find("Club-SubTabs").gameObject; 
            ClanTabs = ClubSubTabs.transform.Find("ClanTabs").gameObject;
            SocialTabs = ClubSubTabs.transform.Find("SocialTabs").gameObject; 
        }
        // The social panels are always looked up under ClubsScreen, whatever the value of inClub.
        GameObject SocialScreenPanel = ClubsScreen.transform.Find("SocialScreenPanel").gameObject;
        GameObject SocialPanel = SocialScreenPanel.transform.Find("SocialPanel").gameObject;
        GameObject SocialSearch = SocialScreenPanel.transform.Find("SocialSearch").gameObject;
        // These are assigned to class members rather than locals, so the panels found here stay
        // available after this method returns.
        BottomPanel = SocialScreenPanel.transform.Find("BottomPanel").gameObject;
        ConnectContainer = SocialPanel.transform.Find("ConnectContainer").gameObject;
        UserConnectedContainer = SocialPanel.transform.Find("UserConnectedContainer").gameObject;
        facebookConnectRewardPanel = ConnectContainer.transform.Find("FacebookScreen").gameObject;
        facebookConnectPanel = ConnectContainer.transform.Find("FacebookConnectPanel").gameObject;
        facebookInviteButton = UserConnectedContainer.transform.Find("InviteButton").gameObject;
        facebookInviteText = UserConnectedContainer.transform.Find("InviteText").gameObject;
        facebookFriendsHeading = UserConnectedContainer.transform.Find("FriendsHeading").gameObject;
        SearchingText = UserConnectedContainer.transform.Find("Searching");
        LoaderImage = UserConnectedContainer.transform.Find("LoaderImage");


        // These are the three lists inside BottomPanel, one each for friends, search results and
        // challenges.
        friendscrollView = BottomPanel.transform.Find("FriendsScrollView").gameObject;
        searchscrollView = BottomPanel.transform.Find("SearchListScrollView").gameObject;
        challengeScrollView = BottomPanel.transform.Find("ChallengeScrollView").gameObject;

        BottomPanel.transform.Find("LoadingPanel/Text").GetComponent<Text>().text = Translation.GetText("loading") + ". . .";


        // cache tab buttons
        Button FriendsTab = SocialTabs.transform.Find("FriendsButton").GetComponent<Button>();
        FriendsTab.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("string-friends");
        // Clearing first keeps redraws from stacking handlers; without it, each earlier draw would
        // add one more showSocialpage call per click.
        FriendsTab.onClick.RemoveAllListeners();
        // Tab indexes passed to showSocialpage are 0 for friends, 1 for search and 2 for
        // challenge, and each lambda captures inClub so the tab reopens in the context it was
        // drawn in.
        FriendsTab.onClick.AddListener(() => { showSocialpage(0, inClub, true); });

        Button FriendsSearchTab = SocialTabs.transform.Find("FriendsSearchTabButton").GetComponent<Button>();
        FriendsSearchTab.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("dp-sp");
        FriendsSearchTab.onClick.RemoveAllListeners();
        FriendsSearchTab.onClick.AddListener(() => { showSocialpage(1, inClub, true); });

        Button FriendsChallengeTab = SocialTabs.transform.Find("FriendsChallengeButton").GetComponent<Button>();
        FriendsChallengeTab.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("challenge");
        FriendsChallengeTab.onClick.RemoveAllListeners();
        FriendsChallengeTab.onClick.AddListener(() => { showSocialpage(2, inClub, true); });

        // cache references           
        GameObject bellaLixInviteButton = UserConnectedContainer.transform.Find("InviteButton").gameObject;
        bellaLixInviteButton.gameObject.GetComponentInChildren<Text>().text = Translation.GetText("invite-friends");
        bellaLixInviteButton.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        // The ShareController is looked up once per draw, and the click handler keeps using that
        // captured instance.
        var shareController = GameObject.Find("MenuGlobals").GetComponent<ShareController>();

        bellaLixInviteButton.GetComponent<Button>().onClick.AddListener(() => {
            shareController.ShareFriendLink();
        });

        bellaLixInviteButton.gameObject.GetComponentInChildren<Text>().text = Translation.GetText("invite-friends");
        Debug.Log("DrawSocialFriendsTab() IsLoggedIn: " + FB.IsLoggedIn);

        // check if the user is logged in
        if (FB.IsLoggedIn || gm.FacebookSkipToggle) {
            Debug.Log("DrawSocialFriendsTab() facebookStarted: " + facebookStarted);
            // The skip toggle also bypasses the facebookStarted check, so a skipped user never
            // reaches GetFacebookDataForLeaderboard.
            if (facebookStarted || gm.FacebookSkipToggle) {
                if (viewFriendlyPickerIntent) {
                    showSocialpage(2, inClub, true);
                } else {
                    showSocialpage(0, inClub, true);
                }
            } else {
                GetFacebookDataForLeaderboard();
            }
        } else {
            // hide search bar
            SocialSearch.SetActive(false);

            // make sure the facebook login button is added to the tab
            ShowFriendsTabFacebookLogin(true);
        }
    }

    /// <summary>
    /// The advanced options and the button that opens them are always set to opposite states, so
    /// only one of the two is visible.
    /// </summary>
    private void ShowAdvancedSearchPanel(bool show) {
        var panel = searchPanel.transform.Find("AdvancedSearchOptions").gameObject;
        panel.SetActive(show);

        var advSearchBtn = searchPanel.transform.Find("AdvancedSearchBar").transform.Find("ShowAdvancedSearchBtn").gameObject;
        advSearchBtn.SetActive(!show);
    }

    /// <summary>
    /// Needs searchPanel already assigned. The three Text components found here are captured by the
    /// click handlers, so each search reads their values at click time, not at draw time.
    /// </summary>
    private void DrawSearchClanPage(GameObject clubScreen) {

        var advSearchPanel = searchPanel.transform.Find("AdvancedSearchOptions").gameObject;
        var searchBtn = searchPanel.transform.Find("SearchButton").gameObject;
        var searchInputField = searchPanel.transform.Find("InputField").GetComponent<InputField>();

        var clanTrophiesBtnText = advSearchPanel.transform.Find("Search-MinClanPoints").GetComponentInChildren<Text>();
        var clanMinMembersBtnText = advSearchPanel.transform.Find("MembersMinValue").GetComponentInChildren<Text>();
        var clanMaxMembersBtnText = advSearchPanel.transform.Find("MembersMaxValue").GetComponentInChildren<Text>();

        // Show Advanced Search Panel Button
        searchPanel.transform.Find("AdvancedSearchBar/ShowAdvancedSearchBtn").GetComponent<Button>().onClick.AddListener(() => { ShowAdvancedSearchPanel(true); });
        searchPanel.transform.Find("AdvancedSearchBar/AdvancedSearchText").GetComponent<Text>().text = Translation.GetText("advanced-search");

        // Main Search Button
        searchPanel.transform.Find("SearchButton").GetComponentInChildren<Text>().text = Translation.GetText("search");




        // Close advanced search panel btn
        advSearchPanel.transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(() => { ShowAdvancedSearchPanel(false); });

        // Min Clan Trophies
        advSearchPanel.transform.Find("ClanPoints-LeftBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // CycleMinClanTrophies returns the new minimum, and its text form is the value the
            // advanced search later reads from this label.
            clanTrophiesBtnText.text = CycleMinClanTrophies(Clan.OptionButtons.leftButton).ToString();
        });
        advSearchPanel.transform.Find("ClanPoints-RightBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            clanTrophiesBtnText.text = CycleMinClanTrophies(Clan.OptionButtons.rightButton).ToString();
        });



        // Choose Clan Location
        advSearchPanel.transform.Find("SelectLocationBtn").GetComponent<Button>().onClick.AddListener(() => {
            // The location picked in this modal is not read here; the search button reads
            // searchClanCountryCode when it is clicked.
            ModalController.Instance().ShowClanCountriesModal(true, false, false);
        }
        );

        advSearchPanel.transform.Find("SelectLocationBtn").GetComponentInChildren<Text>().text = Translation.GetText("select");
        advSearchPanel.transform.Find("SearchLocationTitle").GetComponent<Text>().text = Translation.GetText("club-location");
        advSearchPanel.transform.Find("SearchMembersTitle").GetComponent<Text>().text = Translation.GetText("members");
        advSearchPanel.transform.Find("SearchClanPointsTitle").GetComponent<Text>().text = Translation.GetText("min-club-points");

        // Search for a club
        searchBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The open state of the advanced panel picks the search mode. When it is open, the
            // input field, the three label values and the country code go to
            // AdvancedSearchForClan, and the panel is then closed. When it is closed, a plain name
            // search runs only for non-empty text, and empty text shows a toast instead.
            if (advSearchPanel.activeSelf)
            {
                AdvancedSearchForClan(searchInputField, clanTrophiesBtnText.text, clanMinMembersBtnText.text, clanMaxMembersBtnText.text, searchClanCountryCode.ToString());
                ShowAdvancedSearchPanel(false);
            } else
            {
                if(searchInputField.text != String.Empty) {
                    SearchForClan(searchInputField.text);
                } else {
                    gm.ShowToast(Translation.GetText("enter-text"), false);
                }              
            }
        });

        // Clear 'fake' search results
        searchPanel.transform.Find("SearchListContainer/SearchListScrollView/SearchListPanel/SearchListRow").gameObject.SetActive(false);


        // Hidden once its wiring is done, so the panel starts closed until something else shows
        // it.
        searchPanel.SetActive(false);
        advSearchPanel.transform.Find("AdvancedSearchOptionsText").GetComponent<Text>().text = Translation.GetText("advanced-search");

        // advanced search clan setup (members min & max)

        advSearchPanel.transform.Find("MembersMin-LeftBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The label text is parsed back to an int on every click, so these member labels must
            // always hold integer text; CycleNumClanMembers returns the new value already as a
            // string.
            clanMinMembersBtnText.text = CycleNumClanMembers(OptionButtons.leftButton, int.Parse(clanMinMembersBtnText.text));

        });

        // if min number > max number, increase max number
        advSearchPanel.transform.Find("MembersMin-RightBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            clanMinMembersBtnText.text = CycleNumClanMembers(OptionButtons.rightButton, int.Parse(clanMinMembersBtnText.text));
            // Keeps min no greater than max by pushing max up. Example: if min becomes 15 while
            // max shows 10, max is set to 15.
            if(int.Parse(clanMinMembersBtnText.text) > int.Parse(clanMaxMembersBtnText.text))
            {
                clanMaxMembersBtnText.text = clanMinMembersBtnText.text;
            }
        });

        advSearchPanel.transform.Find("MembersMax-LeftBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            clanMaxMembersBtnText.text = CycleNumClanMembers(OptionButtons.leftButton, int.Parse(clanMaxMembersBtnText.text));
            // The mirror rule pulls min down. Example: if max drops to 10 while min shows 15, min
            // is set to 10.
            if (int.Parse(clanMaxMembersBtnText.text) < int.Parse(clanMinMembersBtnText.text))
            {
                clanMinMembersBtnText.text = clanMaxMembersBtnText.text;
            }
        });

        // No order check follows this button or MembersMin-LeftBtn; only the other two member
        // buttons restore min ≤ max.
        advSearchPanel.transform.Find("MembersMax-RightBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            clanMaxMembersBtnText.text = CycleNumClanMembers(OptionButtons.rightButton, int.Parse(clanMaxMembersBtnText.text));
        });
    }

    /// <summary>
    /// Sets up the club overlay: sub-tabs, heading, tab buttons, chat bar and the message list, all
    /// filled from gm.gameData.clanData.
    /// </summary>
    private void DrawClanMessageScreen(GameObject clubScreen) {
        var overlayCanvas = GameObject.Find("OverlayCanvas");
        GameObject clubOverlay = overlayCanvas.transform.Find("ClubOverlay").gameObject;

        var clanIconPanel = clubOverlay.transform.Find("ClubHeading").gameObject;      
        var messageBar = clubOverlay.transform.Find("Club-MessageBar").gameObject;
        var clubTabs = clubOverlay.transform.Find("TabsPanel").gameObject;

        GameObject subTabsPanel = clubOverlay.transform.Find("Club-SubTabs").gameObject;
        GameObject clanSubTabs = subTabsPanel.transform.Find("ClanTabs").gameObject;
        GameObject socialSubTabs = subTabsPanel.transform.Find("SocialTabs").gameObject;
        // The overlay opens on the clan sub-tabs, with the social sub-tabs hidden.
        clanSubTabs.SetActive(true);
        socialSubTabs.SetActive(false);

        GameObject FriendlyMatchBtn = clanIconPanel.transform.Find("Club-FriendlyMatch").gameObject ;
        if (FriendlyMatchBtn != null) {
            FriendlyMatchBtn.GetComponentInChildren<Text>().text = Translation.GetText("friendly-match");
            // Kept in a class member so the friendly-match button can be reached after this draw.
            clanPageFriendlyButton = FriendlyMatchBtn;
        }

        Button clubBtn = clanIconPanel.transform.Find("Club-FriendlyMatch").GetComponent<Button>();
        clubBtn.onClick.RemoveAllListeners();
        clubBtn.onClick.AddListener(() => {
            ModalController.Instance().ShowFriendlyModal(false, 0);
        });

        // Gives the Club tab the active tab sprite, so it looks selected when the overlay opens.
        clubTabs.transform.Find("ClubButton").GetComponent<SpriteRenderer>().sprite = gm.activeTabBox;

        // ChangeClanTab indexes used on this screen are 3 for club, 4 for friends and 2 for
        // search.
        clubTabs.transform.Find("ClubButton").GetComponent<Button>().onClick.AddListener(() => { ChangeClanTab(3); });
        clubTabs.transform.Find("ClubButton").GetComponentInChildren<Text>().text = Translation.GetText("club");

        // On platforms without friends support, the Friends tab is hidden and gets no listener.
        if (gm.PlatformHasFriendsFunctionality) {
            clubTabs.transform.Find("FriendsButton").GetComponent<Button>().onClick.AddListener(() => { ChangeClanTab(4); });
            clubTabs.transform.Find("FriendsButton").GetComponentInChildren<Text>().text = Translation.GetText("string-friends");

        } else {
            clubTabs.transform.Find("FriendsButton").gameObject.SetActive(false);
        }

        // Search Tabs
        clanSubTabs.transform.Find("SearchClubTab").GetComponent<Button>().onClick.AddListener(() => { ChangeClanTab(2); });
        clanSubTabs.transform.Find("SearchClubTab").GetComponentInChildren<Text>().text = Translation.GetText("search");

        GameObject defaultHeading = clanIconPanel.transform.Find("ClubHeading-Default").gameObject;
        defaultHeading.transform.Find("Club-TrophiesTitle").GetComponent<Text>().text = Translation.GetText("club-trophies");

        // Club Icon & Heading
        defaultHeading.transform.Find("Club-OnlineTitle").GetComponent<Text>().text = Translation.GetText("string-online");
        // Shows online members over total members, so 5 online in a 20-member club reads "5/20".
        defaultHeading.transform.Find("Club-OnlineTitle").Find("Club-OnlineText").GetComponent<Text>().text = gm.gameData.clanData.onlineCount.ToString() + "/" + gm.gameData.clanData.numClanMembers.ToString();
        LoadClanBadge(gm.gameData.clanData.badgeID, defaultHeading.transform.Find("BadgeImage"));
        defaultHeading.transform.Find("Club-NameText").GetComponent<Text>().text = gm.gameData.clanData.clanName;
        defaultHeading.transform.Find("Club-Trophies").GetComponent<Text>().text = gm.gameData.clanData.clanScore.ToString();

        // Scoreboard button
        defaultHeading.transform.Find("Club-InfoButton").GetComponent<Button>().onClick.RemoveAllListeners();
        // The lambda reads clanID when clicked, so it follows whatever club data gm holds at that
        // moment.
        defaultHeading.transform.Find("Club-InfoButton").GetComponent<Button>().onClick.AddListener(() => { ModalController.Instance().ShowClanLeaderboardModal(gm.gameData.clanData.clanID); });

        // Chat Panel
        nonMobileMessageBar = messageBar.transform.Find("Club-NonMobileSendMessage").gameObject;
        // The non-mobile send bar starts hidden; messages are written through the mobile message
        // button, which on the desktop (Steam) build opens the non-mobile send bar.
        nonMobileMessageBar.SetActive(false);

        // The platform is checked on each click, not once at draw time.
        messageBar.transform.Find("Club-MessageButton").GetComponent<Button>().onClick.AddListener(() => { if (Platform.type == PlatformType.Steam) ShowNonMobileClanMessageEntryField(true); else WriteMobileClanMessage();});
        messageBar.transform.Find("Club-MessageButton").GetComponentInChildren<Text>().text = Translation.GetText("message");

        // request players
        messageBar.transform.Find("Club-DonateButton").GetComponent<Button>().onClick.RemoveAllListeners();
        messageBar.transform.Find("Club-DonateButton").GetComponent<Button>().onClick.AddListener(() => { ModalController.Instance().showRequestPlayersModal(); });

        // The disabled variant of the request button only explains the wait through a toast and
        // never opens the request modal.
        messageBar.transform.Find("Club-DonateButton-disabled").GetComponent<Button>().onClick.AddListener(() => { 
            gm.ShowToast(Translation.GetText("wait-request-player"), false); 
        });

        messageBar.transform.Find("Club-DonateButton").GetComponentInChildren<Text>().text = Translation.GetText("request-players");

        // The scroll-down button moves the screen controller to the Club screen.
        messageBar.transform.Find("Club-ScrollDown").GetComponent<Button>().onClick.AddListener(() => { screenController.MoveToScreen(ScreenController.Screen.Club); });

        // Draw Clan League Pack Panel
        DrawClanLeaguePack(clubOverlay, -1);
        // Messages are drawn after the league pack panel, from the club data's message list.
        DrawClanMessages(gm.gameData.clanData.clanMessages, false);

        // ensure donation progress is enabled, this can get overridden via player history messages
        GameObject.Find("ScreenScroller").transform.GetComponent<ScreenController>().SetOffscreenDonationIndicatorsEnabled(true);
    }
} // end class
