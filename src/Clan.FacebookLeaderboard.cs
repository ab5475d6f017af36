/*
 * Links the player's Facebook account to the friends screen. A chain of Graph API calls runs in
 * order: the invite count, the player's own picture, then the friends list. Each callback starts
 * the next step. The friends step posts the friend data to the game server and caches both the
 * request data and the reply in PlayerPrefs. DrawFacebookLeaderboard builds friend rows from
 * gm.gameData.friendsList, and OrderLeaderboardByOnlineUsers later moves rows for online
 * associates to the top. The callbacks and the drawing code share the facebookImageUrl map
 * (Facebook id to picture URL), numFacebookInvitesReceived and viewFriendlyPickerIntent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;
using System.Text;
using UnityEngine.Advertisements;
using Facebook.Unity;
using UnityEngine.Analytics;
using SimpleJSON;

public partial class Clan : MonoBehaviour {

    /// <summary>
    /// First step of the Facebook chain. If the SDK is not initialized or the user is not logged
    /// in, nothing is requested and none of the later steps (picture, friends, leaderboard post)
    /// run.
    /// </summary>
    private void GetNumFacebookInvitesReceived() {
        Util.DebugLog("GetNumFacebookInvitesReceived()");
        if (FB.IsInitialized && FB.IsLoggedIn) {
            Util.DebugLog("GetNumFacebookInvitesReceived() - apprequests api call...");
            FB.API("/me/apprequests", HttpMethod.GET, NumFacebookInvitesReceivedCallback);
        }
    }

    /// <summary>
    /// Stores the count of pending app requests and then always moves on to the picture request,
    /// even on error. On error, numFacebookInvitesReceived keeps whatever value it had before.
    /// </summary>
    private void NumFacebookInvitesReceivedCallback(IGraphResult result) {
        if (result.Error == null) {
            IDictionary<string, object> resultsDict = result.ResultDictionary;
            // The Graph reply is expected to carry a "data" list; each entry counts as one
            // received invite.
            List<object> inviteData = resultsDict["data"] as List<object>;
            Util.DebugLog("NumFacebookInvitesReceivedCallback() - inviteData: " + resultsDict);
            // FacebookConnectActions reads this count later to decide whether to send the inviter
            // reward command.
            numFacebookInvitesReceived = inviteData.Count;
        } else {
            Util.DebugLog("NumFacebookInvitesReceivedCallback() - error: " + result.Error);
        }

        // Called outside the if/else so the chain goes on whether or not the invite request
        // failed.
        GetUserFacebookPicture();
    }


    /// <summary>
    /// Second step of the chain. It asks only for the id and picture fields of the current user.
    /// </summary>
    private void GetUserFacebookPicture() {
        Debug.Log("GetFacebookFriends()");
        // As in the first step, a logged-out or uninitialized SDK stops the chain here.
        if (FB.IsInitialized && FB.IsLoggedIn) {
            FB.API("/me?fields=id,picture", HttpMethod.GET, UserFacebookPictureCallback);
        }
    }

    /// <summary>
    /// When the request failed, the picture is skipped and the chain goes on to GetFacebookFriends.
    /// </summary>
    private void UserFacebookPictureCallback(IGraphResult result) {
        if (result.Error != null) {
            Util.DebugLog("UserFacebookPictureCallback() - error: " + result.Error);
            GetFacebookFriends();
            return;
        }
        // The reply is nested as picture -> data -> url, so the URL is reached through two
        // dictionary casts.
        IDictionary<string, object> resultsDict = result.ResultDictionary;        
        string Facebookid = resultsDict["id"].ToString();
        Dictionary<string, object> pictureDict = (Dictionary<string, object>)resultsDict["picture"];
        Dictionary<string, object> pictureData = (Dictionary<string, object>)pictureDict["data"];
        string url = pictureData["url"].ToString();
        // Indexer assignment, so a repeat login overwrites the stored URL for this id instead of
        // throwing on a duplicate key.
        facebookImageUrl[Facebookid] = url;
        GetFacebookFriends();
    }

    /// <summary>
    /// Third step. It asks for each friend's id and picture in a single request.
    /// </summary>
    private void GetFacebookFriends() {
        Debug.Log("GetFacebookFriends()");
        if (FB.IsInitialized && FB.IsLoggedIn) {
            FB.API("/me/friends?fields=id,picture", HttpMethod.GET, FacebookFriendsCallback);
        }
    }

    /// <summary>
    /// On success, records each friend's picture URL, caches the raw friends JSON, posts it to the
    /// server and runs the connect actions. On error, it falls back to the cached JSON so the
    /// leaderboard request still goes out.
    /// </summary>
    private void FacebookFriendsCallback(IGraphResult result) {
        if (result.Error != null) {
            Util.DebugLog("FacebookFriendsCallback() - error: " + result.Error);
            // The default "[]" means that when nothing is cached yet, the server receives an empty
            // friends array rather than an empty string.
            GetFacebookLeaderboard(PlayerPrefs.GetString("234asdf2143sadfb3", "[]"));
            FacebookConnectActions();
            return;
        }
        Debug.Log("88--8-8-8-8-8-8 - FacebookFriendsCallback data: ");
        IDictionary<string, object> resultsDict = result.ResultDictionary;
        // Each entry has the same id / picture.data.url shape as the user's own picture reply.
        List<object> friendsList = (List<object>)resultsDict["data"];
        List<string> friendsIdList = new List<string>();
        foreach (object user in friendsList) {
            Dictionary<string, object> userDict = (Dictionary<string, object>)user;
            string Facebookid = userDict["id"].ToString();
            Dictionary<string, object> pictureDict = (Dictionary<string, object>)userDict["picture"];
            Dictionary<string, object> pictureData = (Dictionary<string, object>)pictureDict["data"];
            string url = pictureData["url"].ToString();
            // Friend pictures share the facebookImageUrl map with the player's own picture.
            // DrawFacebookLeaderboard looks rows up in this map by FacebookID to load their
            // images.
            facebookImageUrl[Facebookid] = url;
            friendsIdList.Add(Facebookid);
            
        }

        // The raw reply is parsed again with SimpleJSON so the "data" array can be sent on as JSON
        // text; the SDK dictionaries above are not serialized back.
        JSONNode resultWrapper = JSON.Parse(result.RawResult);
        string friendsListJson = resultWrapper["data"].ToString();

        // Written under the same key the error branch reads, so a later failed request can reuse
        // this list.
        PlayerPrefs.SetString("234asdf2143sadfb3", friendsListJson);

        // GetFacebookLeaderboard runs first because it fills the stored Facebook user id when that
        // is empty, and FacebookConnectActions reads that id.
        GetFacebookLeaderboard(friendsListJson);

        FacebookConnectActions();
    }

    /// <summary>
    /// Two one-time actions. On the first ever connect it marks the account connected and, if
    /// invites were counted, asks the server to reward the inviters and logs analytics. Separately,
    /// if the connect free pack is still available, it marks it unlocked and starts the claim
    /// coroutine.
    /// </summary>
    public void FacebookConnectActions() {
        GameManager gm = GameManager.instance;
        Util.DebugLog("FacebookConnectActions()");
        // SetConnectedFacebook runs before the reward logic, so the reward command is sent at most
        // once per HasEverConnectedFacebook state, even if the count is zero this time.
        if (!gm.HasEverConnectedFacebook()) {
            gm.SetConnectedFacebook();
            Util.DebugLog("FacebookConnectActions() HasEverConnectedFacebook = false");
            // facebook connect invite rewards
            if (numFacebookInvitesReceived > 0) {
                // Read from the key that GetFacebookLeaderboard fills from the access token when
                // it is empty.
                string facebookUserID = PlayerPrefs.GetString("234asdf2143sadfb1");
                string fbAccessToken = AccessToken.CurrentAccessToken.TokenString;
                Dictionary<string, string> dict = new Dictionary<string, string>();

                dict.Add("postaction", "rewardFacebookInviters");
                dict.Add("facebookuserid", facebookUserID);
                dict.Add("accesstokenfb", fbAccessToken);
                // The loop only logs the outgoing fields; the access token value is printed as
                // "***".
                foreach (KeyValuePair<string, string> item in dict) {
                    Util.DebugLog("###socket::SendCommandToSocket() key = " + item.Key + ", value = " + (item.Key == "accesstokenfb" ? "***" : item.Value));
                }

                // Sent over the socket rather than the AjaxRequest used for the leaderboard post.
                socket.SendCommandToSocket(dict);

                Analytics.CustomEvent("FacebookInviteAccepted", new Dictionary<string, object> {
                { "NumInvites", numFacebookInvitesReceived},
                { "Platform", PlatformType.Android }

                });
                AppsFlyer.trackRichEvent("FacebookInviteAccepted", new Dictionary<string, string>(){
                        {"NumInvites", numFacebookInvitesReceived.ToString()},
                        {"Platform", PlatformType.Android.ToString()}});
            }
        }
        // The pack is marked unlocked before the claim coroutine starts, so a second call while
        // the claim is running sees it as no longer available.
        if (gm.IsFacebookConnectFreePackAvailable()) {
            gm.SetFacebookConnectFreePackUnlocked();
            StartCoroutine(ClaimFBPackCoroutine());
        }
    }
    
    /// <summary>
    /// Posts the friends JSON, the Facebook user id and the current access token to the server.
    /// FacebookLeaderboardCallback receives the reply. It needs AccessToken.CurrentAccessToken to
    /// be set, because its TokenString and UserId are read here.
    /// </summary>
    public void GetFacebookLeaderboard(string friendsData) {
        Debug.Log($"88--8-8-8-8-8-8 - FacebookLoginCallback friendsData is: {friendsData}");
        string facebookUserID = PlayerPrefs.GetString("234asdf2143sadfb1");
        string fbAccessToken = AccessToken.CurrentAccessToken.TokenString;

        // On the first run the stored id is empty, so it is taken from the access token and saved
        // for later calls, including FacebookConnectActions.
        if (facebookUserID == string.Empty) {
            AccessToken aToken = AccessToken.CurrentAccessToken;
            PlayerPrefs.SetString("234asdf2143sadfb1", aToken.UserId);
            facebookUserID = aToken.UserId;
        }

        // The AjaxRequest component must sit on the same GameObject as this Clan component.
        AjaxRequest ajax = this.gameObject.GetComponent<AjaxRequest>();
        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict.Add("postaction", "facebookleaderboard");
        dict.Add("facebookuserid", facebookUserID);
        dict.Add("accesstokenfb", fbAccessToken);
        dict.Add("friendsdata", friendsData);
        // The server reply is passed to FacebookLeaderboardCallback as a UnityWebRequest.
        ajax.Post(dict, new AjaxRequestWWWCallback(FacebookLeaderboardCallback));
    }

    /// <summary>
    /// Handles the server reply for both the Facebook login path and the friend link invite path.
    /// It caches the raw text, copies the friends list into game data, swaps the loading panel for
    /// the friends list and reopens the social page.
    /// </summary>
    private void FacebookLeaderboardCallback(UnityWebRequest response) {
        Debug.Log($"88--8-8-8-8-8-8 - FacebookLeaderboardCallback() response.downloadHandler.text: {response.downloadHandler.text}");
        this.facebookStarted = true;
        // DrawFacebookLeaderboard checks this key with HasKey, so once any reply has been stored,
        // the friends tab shows the list instead of the login prompt.
        PlayerPrefs.SetString("234asdf2143sadfb2", response.downloadHandler.text);
        string nowPlayingData = response.downloadHandler.text;
        string nowPlayingDataStyled = response.downloadHandler.text;
        // JsonUtility fills only the GameData fields present in the reply. Only friendsList is
        // copied into the live game data; the other fields are discarded.
        GameData gameData = JsonUtility.FromJson<GameData>(nowPlayingDataStyled);
        // DrawFacebookLeaderboard builds its rows from this array, so it must be set before the
        // social page is shown below.
        this.gm.gameData.friendsList = gameData.friendsList;
        
        // Both panels are looked up by name under BottomPanel; a missing child would throw here.
        BottomPanel.transform.Find("LoadingPanel").gameObject.SetActive(false);
        BottomPanel.transform.Find("FriendsScrollView").gameObject.SetActive(true);


        // Opens page 2 when the challenge picker was the last tab drawn, otherwise page 0. The
        // second argument is true only when the player's clanID is nonzero.
        if (viewFriendlyPickerIntent) {
            showSocialpage(2, gm.gameData.clanData.clanID != 0 ? true : false, true);
        } else {
            showSocialpage(0, gm.gameData.clanData.clanID != 0 ? true : false, true);
        }
    }

    /// <summary>
    /// Draws one of three tabs. panelType 0 is the friends leaderboard, 1 is the name search and 2
    /// is the challenge picker. Tab sprites and scroll views are switched for the chosen type
    /// first. Tabs 0 and 2 then build one row and hitbox per friend from gm.gameData.friendsList,
    /// and tab 1 wires up the search button.
    /// </summary>
    public void DrawFacebookLeaderboard(int panelType) {
        Debug.Log("DrawFacebookLeaderboard()");
        FacebookAcceptedInvites fbIncentives = gm.gameData.facebookIncentiveData.acceptedInvites;
        Dictionary<string, string> dict = new Dictionary<string, string>();
        Transform _friendlyModal = GameObject.Find("FriendsModal").transform;
        modalControl.modalContentManager = GameObject.Find("ModalCanvas").transform.Find("ModalContents").GetComponent<ModalContentsManager>();
        Transform _bottomPanel = _friendlyModal.transform.Find("BottomPanel");
        Transform _topPanel = _friendlyModal.transform.Find("TabsPanel");
        Transform _socialPanel = _friendlyModal.transform.Find("SearchPanel");
        Transform _connectContainer = _friendlyModal.transform.Find("SocialPanel/ConnectContainer");
        Transform _userConnectedContainer = _friendlyModal.transform.Find("SocialPanel/UserConnectedContainer");
        Transform _noFriendsText = _friendlyModal.transform.Find("SocialPanel/UserConnectedContainer/NoFriendsText");
        LoaderImage = _userConnectedContainer.Find("LoaderImage");
        SearchingText = _userConnectedContainer.Find("Searching");
        GameObject _friendsTabButton = _topPanel.Find("FriendsButton").gameObject;
        GameObject _searchTabButton = _topPanel.Find("SearchTabButton").gameObject;
        GameObject _challengeButton = _topPanel.Find("ChallengeButton").gameObject;
        friendscrollView = _bottomPanel.transform.Find("FriendsScrollView").gameObject;
        searchscrollView = _bottomPanel.transform.Find("SearchListScrollView").gameObject;
        challengeScrollView = _bottomPanel.transform.Find("ChallengeScrollView").gameObject;
        CurrentBottomPanel = _bottomPanel;

        // Each tab gets the active sprite only when its index matches panelType; a value outside
        // 0–2 leaves all three inactive.
        _friendsTabButton.GetComponent<SpriteRenderer>().sprite = panelType == 0 ? gm.activeTabBox : gm.inactiveTabBox;
        _searchTabButton.GetComponent<SpriteRenderer>().sprite = panelType == 1 ? gm.activeTabBox : gm.inactiveTabBox;
        _challengeButton.GetComponent<SpriteRenderer>().sprite = panelType == 2 ? gm.activeTabBox : gm.inactiveTabBox;

        // Exactly one scroll view is active for panelType 0, 1 or 2.
        friendscrollView.SetActive(panelType == 0);
        searchscrollView.SetActive(panelType == 1);
        challengeScrollView.SetActive(panelType == 2);
        
        // Any exception while finding objects or building rows is only logged, so a missing child
        // leaves the tab partly drawn instead of crashing.
        try {
            // Resetting the picker intent here controls rank, points and reward visibility for
            // every row built below.
            if (panelType == 0) {
                viewFriendlyPickerIntent = false;
                if (PlayerPrefs.HasKey("234asdf2143sadfb2") || gm.FacebookSkipToggle) {
                    if (PlayerPrefs.HasKey("234asdf2143sadfb2")) {
                        JSONNode WebServices = JSON.Parse( PlayerPrefs.GetString("234asdf2143sadfb2") );
                        JSONNode FacebookLeaderboardData = WebServices["FacebookLeaderboardData"];
                        string facebookFriendsString = Translation.GetText("facebook-friends-string");
                        facebookFriendsString = facebookFriendsString.Replace("{Facebook}", "Facebook");
                    }

                    // The list is drawn when a leaderboard reply has been cached or when
                    // FacebookSkipToggle is set; otherwise the else branch shows the Facebook
                    // login prompt.
                    _connectContainer.gameObject.SetActive(false);
                    _bottomPanel.gameObject.SetActive(true);
                    _socialPanel.gameObject.SetActive(false);
                    _topPanel.gameObject.SetActive(true);
                    _userConnectedContainer.gameObject.SetActive(true);
                    _userConnectedContainer.Find("InviteText").gameObject.SetActive(false);
                    _userConnectedContainer.Find("InviteButton").gameObject.SetActive(true);
                    // Half of the friends scroll view's height is passed with the value 16 to
                    // GetModalContents and SetupModalScrollArea.
                    var totalHeight = friendscrollView.GetComponent<RectTransform>().sizeDelta.y / 2;
                    var rowContents = modalControl.modalContentManager.GetModalContents(16, (float)totalHeight);
                    StartCoroutine(modalControl.SetupModalScrollArea(rowContents, friendscrollView.gameObject, 16));
                    // The RowHitBox and FriendsRow children act as templates. Their fields are
                    // filled before each Generate call and they are hidden after the loop.
                    Transform _scrollviewRowHitBoxes = friendscrollView.transform.Find("ModalHitBoxes");
                    GameObject _destroyableAssetModalhitbox = _scrollviewRowHitBoxes.Find("RowHitBox").gameObject;
                    GameObject _templateFriendsRow = rowContents.transform.Find("FriendsRow").gameObject;
                    GameObject _rowObject = rowContents.transform.Find("FriendsRow").gameObject;
                    GameObject _rankPanel = _rowObject.transform.Find("RankPanel").gameObject;
                    // With viewFriendlyPickerIntent false on this tab, the rank panel and points
                    // text are shown.
                    _rankPanel.SetActive(!viewFriendlyPickerIntent);
                    Text _rankText        = _rankPanel.transform.Find("RankText").GetComponent<Text>();
                    Text _nameText        = _rowObject.transform.Find("NameText").GetComponent<Text>();
                    Text _clanText        = _rowObject.transform.Find("ClanText").GetComponent<Text>();
                    Text _levelText       = _rowObject.transform.Find("LevelText").GetComponent<Text>();
                    Text _pointsText      = _rowObject.transform.Find("PointsText").GetComponent<Text>();
                    _pointsText.gameObject.SetActive(!viewFriendlyPickerIntent);
                    // Old rows are cleared before the loop so redrawing does not leave stale
                    // friend rows.
                    modalControl.DestroyOldModalRows(_scrollviewRowHitBoxes, _destroyableAssetModalhitbox);
                    // Rank comes from list order, so the list is shown in the order the server
                    // returned it. For example, index 0 is labelled "1." and index 2 is labelled
                    // "3.".
                    for (int i = 0; i < gm.gameData.friendsList.Length; i++) {
                        string clanName = gm.gameData.friendsList[i].ClanName;
                        int playerCID = gm.gameData.friendsList[i].CustomerID;
                        string FacebookID = gm.gameData.friendsList[i].FacebookID;
                        int rank = i + 1;

                        string rank_str = rank.ToString();
                        _rankText.text = rank_str + ".";
                        // Falls back to PlatformUsername when Name is null, and shows "No club"
                        // when ClanName is null.
                        _nameText.text = gm.gameData.friendsList[i].Name == null?
                            gm.gameData.friendsList[i].PlatformUsername:
                            gm.gameData.friendsList[i].Name;
                        _clanText.text = gm.gameData.friendsList[i].ClanName == null ? "No club" :
                            gm.gameData.friendsList[i].ClanName;
                        _levelText.text = gm.gameData.friendsList[i].Level.ToString();
                        _pointsText.text = gm.gameData.friendsList[i].GamePoints.ToString();
                        
                        // The template texts set just above are filled before GenerateVisualRow
                        // and GenerateHitboxRow are called for index i.
                        GameObject row = modalControl.GenerateVisualRow(rowContents, i, 0);
                        GameObject hitbox = modalControl.GenerateHitboxRow(_scrollviewRowHitBoxes, i);
                        //Profile pic 
                        row.name = "FacebookFriend-" + playerCID;
                        // The CustomerID suffix in these names is what
                        // OrderLeaderboardByOnlineUsers searches for.
                        hitbox.name = "FacebookFriendHitBox-" + playerCID;
                        // With FacebookSkipToggle set, the friend's clan badge is shown, or badge
                        // 0 when ClanBadgeID is 0. Otherwise the Facebook picture is loaded only
                        // if a URL was recorded for this FacebookID.
                        if(gm.FacebookSkipToggle) {
                            if(gm.gameData.friendsList[i].ClanBadgeID != 0) {
                                LoadClanBadge(gm.gameData.friendsList[i].ClanBadgeID, row.transform.Find("FacebookImage"));
                            } else {
                                LoadClanBadge(0, row.transform.Find("FacebookImage"));
                            }                            
                        } else {
                            if (facebookImageUrl.ContainsKey(FacebookID)) {
                                string urlFb = facebookImageUrl[FacebookID];
                                Image imgFB = row.transform.Find("FacebookImage").GetComponent<Image>();
                                GetFacebookImage(urlFb, FacebookID, GetFacebookImageName(FacebookID, urlFb), imgFB);
                            }
                        }

                       

                        // playerCID is declared inside the loop body, so each listener captures
                        // its own friend's id.
                        hitbox.GetComponent<Button>().onClick.AddListener(delegate {
                            ModalController.Instance().ProfileHandler(playerCID);
                        });
                        // Ranks 1 to 3 get the TableCellClub sprite. Every rank, including these,
                        // gets a transparent rank panel background.
                        switch (rank) {
                            case 1:
                                row.GetComponent<SpriteRenderer>().sprite = gm.TableCellClub;
                                row.transform.Find("RankPanel").GetComponent<Image>().color = Color.clear;
                                break;
                            case 2:
                                row.GetComponent<SpriteRenderer>().sprite = gm.TableCellClub;
                                row.transform.Find("RankPanel").GetComponent<Image>().color = Color.clear;
                                break;
                            case 3:
                                row.GetComponent<SpriteRenderer>().sprite = gm.TableCellClub;
                                row.transform.Find("RankPanel").GetComponent<Image>().color = Color.clear;
                                break;
                            default:
                                row.transform.Find("RankPanel").GetComponent<Image>().color = Color.clear;
                                break;
                        }

                        // The online marker starts hidden and is turned on only by
                        // OrderLeaderboardByOnlineUsers.
                        row.transform.Find("Online").gameObject.SetActive(false);

                        // On this tab, points are shown and the reward panel and reward button are
                        // hidden, because viewFriendlyPickerIntent is false.
                        row.transform.Find("PointsText").gameObject.SetActive(!viewFriendlyPickerIntent);
                        row.transform.Find("RewardPanel").gameObject.SetActive(viewFriendlyPickerIntent);
                        row.transform.Find("RewardPanel/RewardText").GetComponent<Text>().text = Translation.GetText("challenge");

                        hitbox.transform.Find("RewardsPanelButton").gameObject.SetActive(viewFriendlyPickerIntent);
                    }//End of for loop

                    // Shows the no-friends text only when the list is empty.
                    if (gm.gameData.friendsList.Length <= 0) {
                        _noFriendsText.gameObject.SetActive(true);                        
                        _noFriendsText.GetComponent<Text>().text = Translation.GetText("facebook-friends");
                    } else {
                        _noFriendsText.gameObject.SetActive(false);
                    }


                    // Templates are hidden after generation so that only the generated rows show.
                    _destroyableAssetModalhitbox.SetActive(false);
                    _templateFriendsRow.SetActive(false);
                    ShowFriendsTabFacebookLogin(false);
                } else {
                    // Neither a cached reply nor FacebookSkipToggle is set, so the Facebook login
                    // prompt is shown instead.
                    ShowFriendsTabFacebookLogin(true);
                }
            } else if (panelType == 1) {
                // The search tab shows the search panel and hides the no-friends text; results are
                // not built here but by SearchForFriends.
                _connectContainer.gameObject.SetActive(false);
                _bottomPanel.gameObject.SetActive(true);                
                _topPanel.gameObject.SetActive(true);
                _userConnectedContainer.gameObject.SetActive(true);
                _socialPanel.gameObject.SetActive(true);
                _noFriendsText.gameObject.SetActive(false);
                

                SearchingText.GetComponent<Text>().text = Translation.GetText("searching");
                _userConnectedContainer.Find("InviteText").gameObject.SetActive(false);
                _userConnectedContainer.Find("InviteButton").gameObject.SetActive(true);
                GameObject _searchButton = _socialPanel.transform.Find("SearchButton").gameObject;
                Text seachButtonText = _socialPanel.transform.Find("InputField/Placeholder").GetComponent<Text>();
                    seachButtonText.text = Translation.GetText("enter-friend-name");
                InputField searchInput = _socialPanel.transform.Find("InputField").GetComponent<InputField>();
                     _socialPanel.transform.Find("SearchButton").GetComponentInChildren<Text>().text = Translation.GetText("search");
                // A listener is added on each call to this branch.
                _searchButton.GetComponent<Button>().onClick.AddListener(delegate {
                  

                    // An empty query shows a toast and sends no search. Otherwise the results view
                    // is hidden and the loader and searching text stay visible while
                    // SearchForFriends runs.
                    if (searchInput.text != string.Empty) {
                        searchscrollView.SetActive(false);
                        LoaderImage.gameObject.SetActive(true);
                        SearchingText.gameObject.SetActive(true);
                        SearchForFriends(searchInput.text);
                    } else {
                        gm.ShowToast(Translation.GetText("enter-text"), false);
                    }
                });
            } else if (panelType == 2) {
                // Setting the picker intent changes every row below to the challenge layout: no
                // rank or points, and a visible reward panel and button.
                viewFriendlyPickerIntent = true;
                if (PlayerPrefs.HasKey("234asdf2143sadfb2") || gm.FacebookSkipToggle) {
                    if (PlayerPrefs.HasKey("234asdf2143sadfb2")) {
                        JSONNode WebServices = JSON.Parse(PlayerPrefs.GetString("234asdf2143sadfb2"));
                        JSONNode FacebookLeaderboardData = WebServices["FacebookLeaderboardData"];
                        string facebookFriendsString = Translation.GetText("facebook-friends-string");
                        facebookFriendsString = facebookFriendsString.Replace("{Facebook}", "Facebook");
                    }

                    _connectContainer.gameObject.SetActive(false);
                    _bottomPanel.gameObject.SetActive(true);
                    _socialPanel.gameObject.SetActive(false);
                    _topPanel.gameObject.SetActive(true);
                    _userConnectedContainer.gameObject.SetActive(true);
                    _userConnectedContainer.Find("InviteText").gameObject.SetActive(false);
                    _userConnectedContainer.Find("InviteButton").gameObject.SetActive(true);
                    // Same build as the friends tab, but on the challenge scroll view.
                    var totalHeight = challengeScrollView.GetComponent<RectTransform>().sizeDelta.y / 2;
                    var rowContents = modalControl.modalContentManager.GetModalContents(16, (float)totalHeight);
                    StartCoroutine(modalControl.SetupModalScrollArea(rowContents, challengeScrollView.gameObject, 16));
                    Transform _scrollviewRowHitBoxes = challengeScrollView.transform.Find("ModalHitBoxes");
                    GameObject _destroyableAssetModalhitbox = _scrollviewRowHitBoxes.Find("RowHitBox").gameObject;
                    GameObject _templateFriendsRow = rowContents.transform.Find("FriendsRow").gameObject;
                    GameObject _rowObject = rowContents.transform.Find("FriendsRow").gameObject;
                    GameObject _rankPanel = _rowObject.transform.Find("RankPanel").gameObject;
                    // Hidden here, because viewFriendlyPickerIntent was just set to true.
                    _rankPanel.SetActive(!viewFriendlyPickerIntent);
                    Text _rankText = _rankPanel.transform.Find("RankText").GetComponent<Text>();
                    Text _nameText = _rowObject.transform.Find("NameText").GetComponent<Text>();
                    Text _clanText = _rowObject.transform.Find("ClanText").GetComponent<Text>();
                    Text _levelText = _rowObject.transform.Find("LevelText").GetComponent<Text>();
                    Text _pointsText = _rowObject.transform.Find("PointsText").GetComponent<Text>();
                    _pointsText.gameObject.SetActive(!viewFriendlyPickerIntent);
                    // Old challenge rows are removed so rebuilding does not duplicate friends.
                    modalControl.DestroyOldModalRows(_scrollviewRowHitBoxes, _destroyableAssetModalhitbox);
                    for (int i = 0; i < gm.gameData.friendsList.Length; i++) {
                        string clanName = gm.gameData.friendsList[i].ClanName;
                        int playerCID = gm.gameData.friendsList[i].CustomerID;
                        string FacebookID = gm.gameData.friendsList[i].FacebookID;
                        int rank = i + 1;

                        string rank_str = rank.ToString();
                        _rankText.text = rank_str + ".";
                        _nameText.text = gm.gameData.friendsList[i].Name == null ?
                            gm.gameData.friendsList[i].PlatformUsername :
                            gm.gameData.friendsList[i].Name;
                        _clanText.text = gm.gameData.friendsList[i].ClanName == null ? "No club" :
                            gm.gameData.friendsList[i].ClanName;                        
                        _levelText.text = gm.gameData.friendsList[i].Level.ToString();
                        _pointsText.text = gm.gameData.friendsList[i].GamePoints.ToString();
                        
                        GameObject row = modalControl.GenerateVisualRow(rowContents, i, 0);
                        GameObject hitbox = modalControl.GenerateHitboxRow(_scrollviewRowHitBoxes, i);
                        //Profile pic 
                        row.name = "FacebookFriend-" + playerCID;
                        hitbox.name = "FacebookFriendHitBox-" + playerCID;
                        if(gm.FacebookSkipToggle) {
                            if (gm.gameData.friendsList[i].ClanBadgeID != 0) {
                                LoadClanBadge(gm.gameData.friendsList[i].ClanBadgeID, row.transform.Find("FacebookImage"));
                            } else {
                                LoadClanBadge(0, row.transform.Find("FacebookImage"));
                            }
                        } else {
                            if (facebookImageUrl.ContainsKey(FacebookID)) {
                                string urlFb = facebookImageUrl[FacebookID];
                                Image imgFB = row.transform.Find("FacebookImage").GetComponent<Image>();
                                GetFacebookImage(urlFb, FacebookID, GetFacebookImageName(FacebookID, urlFb), imgFB);
                            }
                        }


                        // The stored value is parsed as an int and compared with the friend's
                        // CustomerID. int.Parse throws if it is missing or not numeric, and the
                        // catch block below would then end the drawing.
                        if (playerCID != int.Parse(PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk"))) {
                            hitbox.GetComponent<Button>().onClick.AddListener(delegate {
                                ModalController.Instance().ProfileHandler(playerCID);
                            });
                            hitbox.transform.Find("RewardsPanelButton").GetComponent<Button>().onClick.AddListener(delegate {
                                ModalController.Instance().closeAllModals();
                                ModalController.Instance().ShowFriendlyModal(true, playerCID);
                            });
                        } else {
                            // A friend whose CustomerID matches the stored value gets neither a
                            // row nor a hitbox shown, and no listeners.
                            hitbox.gameObject.SetActive(false);
                            row.gameObject.SetActive(false);
                        }
                       

                        
                        // Same rank styling as the friends tab: TableCellClub for ranks 1 to 3,
                        // and a clear rank background for all ranks.
                        switch (rank) {
                            case 1:
                                row.GetComponent<SpriteRenderer>().sprite = gm.TableCellClub;
                                row.transform.Find("RankPanel").GetComponent<Image>().color = Color.clear;
                                break;
                            case 2:
                                row.GetComponent<SpriteRenderer>().sprite = gm.TableCellClub;
                                row.transform.Find("RankPanel").GetComponent<Image>().color = Color.clear;
                                break;
                            case 3:
                                row.GetComponent<SpriteRenderer>().sprite = gm.TableCellClub;
                                row.transform.Find("RankPanel").GetComponent<Image>().color = Color.clear;
                                break;
                            default:
                                row.transform.Find("RankPanel").GetComponent<Image>().color = Color.clear;
                                break;
                        }

                        row.transform.Find("Online").gameObject.SetActive(false);

                        row.transform.Find("PointsText").gameObject.SetActive(!viewFriendlyPickerIntent);
                        row.transform.Find("RewardPanel").gameObject.SetActive(viewFriendlyPickerIntent);
                        row.transform.Find("RewardPanel/RewardText").GetComponent<Text>().text = Translation.GetText("challenge");

                        hitbox.transform.Find("RewardsPanelButton").gameObject.SetActive(viewFriendlyPickerIntent);
                    }

                    // Friends hidden by the CustomerID check still count toward Length, so a list
                    // holding only that entry shows no rows and no no-friends text.
                    if (gm.gameData.friendsList.Length <= 0) {
                        _noFriendsText.gameObject.SetActive(true);
                        _noFriendsText.GetComponent<Text>().text = Translation.GetText("facebook-friends");
                    } else {
                        _noFriendsText.gameObject.SetActive(false);
                    }
                    _destroyableAssetModalhitbox.SetActive(false);
                    _templateFriendsRow.SetActive(false);
                    // Starts the ordering coroutine with a 2 second argument, after the rows above
                    // have been named for lookup.
                    StartCoroutine(OrderLeaderboardByOnlineUsersAfterDelay(2f));
                    ShowFriendsTabFacebookLogin(false);
                } else {
                    // The login prompt is shown when there is neither a cached reply nor a skip
                    // toggle.
                    ShowFriendsTabFacebookLogin(true);
                }
            }
            
        } catch (Exception e) {
            // Logs the full exception; the UI keeps whatever state it had reached.
            Debug.Log("DrawFacebookLeaderboard exception." + e.ToString());
        }
    }

    /// <summary>
    /// Moves rows of online associates to the top of the challenge list and turns on their online
    /// marker. It runs only while the challenge picker intent is set and the online list is not
    /// empty.
    /// </summary>
    private void OrderLeaderboardByOnlineUsers() {
        if(viewFriendlyPickerIntent && gm.gameData.onlineAssociates.Length > 0) {
            for(int i=0; i < gm.gameData.onlineAssociates.Length; i++) {
               // Full scene paths are used, so these lookups find rows only while the modal
               // hierarchy matches these names, including the "(Clone)" suffixes.
               GameObject scrollviewRow = GameObject.Find("ModalCanvas/ModalContents/FriendsPanel(Clone)/FacebookFriend-" + gm.gameData.onlineAssociates[i] );
               GameObject scrollviewHitbox = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/FriendsModal/BottomPanel/ChallengeScrollView/ModalHitBoxes/FacebookFriendHitBox-" + gm.gameData.onlineAssociates[i]);

                // An associate without both a row and a hitbox, such as one not in the friends
                // list, is skipped.
                if(scrollviewRow != null && scrollviewHitbox != null) {
                    scrollviewRow.transform.Find("Online").gameObject.SetActive(true);
                    // Row and hitbox are moved together to keep them aligned. Each move puts the
                    // entry first, so the last online associate ends at the top. For example, [5,
                    // 9] leaves 9 above 5.
                    scrollviewRow.transform.SetAsFirstSibling();
                    scrollviewHitbox.transform.SetAsFirstSibling();
                }
            }
        }
    }

    /// <summary>
    /// Posts an invite code to the server. The reply goes through the same handler as the Facebook
    /// leaderboard reply.
    /// </summary>
    public void AcceptFriendLinkInvite(string inviteCode) {
        AjaxRequest ajax = this.gameObject.GetComponent<AjaxRequest>();
        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict.Add("postaction", "acceptFriendLinkInvite");

        dict.Add("inviteCode", inviteCode);
        ajax.Post(dict, new AjaxRequestWWWCallback(AcceptFriendLinkInviteCallback));
    }

    /// <summary>
    /// Records the accepted invite in Unity Analytics and AppsFlyer, then handles the reply as a
    /// leaderboard response.
    /// </summary>
    public void AcceptFriendLinkInviteCallback(UnityWebRequest response) {
        Analytics.CustomEvent("AcceptInvite");
        AppsFlyer.trackEvent("AcceptInvite", "true");
        // The reply must have the same shape as the leaderboard reply, because it is cached under
        // the same key and parsed into GameData.friendsList.
        FacebookLeaderboardCallback(response);
    }

    /// <summary>
    /// Builds an image name from the Facebook id plus the last 8 characters of the URL; for example
    /// id "123" and a URL ending "abcd.jpg" give "123abcd.jpg". A URL shorter than 8 characters
    /// makes Substring throw.
    /// </summary>
    public string GetFacebookImageName(string facebookID, string url) {
        return facebookID + url.Substring(url.Length - 8);
    }
}
