/*
 * Runs the clan (club) and friends features of the client. Clan actions are built as string
 * dictionaries keyed by "postaction" and sent over the socket client, while searches and the
 * best-clans list go through an AjaxRequest component. Replies and pushed messages are written
 * into the shared gm.gameData, and the affected UI is redrawn by finding scene objects by name.
 * Leaving a clan, changing settings and donating XP change local state at once, before any reply
 * arrives. For donations, the server's reply later overwrites that state on success or rolls it
 * back on failure. Donation taps are batched per message in donationBuffer and sent by a coroutine
 * once half a second passes with no new tap.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Text;
using BRITEVEX.Player.PlayerFunctions;
using System;
using UnityEngine.Analytics;
using SimpleJSON;


public partial class Clan : MonoBehaviour
{
    /// <summary>
    /// Shared game state, read and written throughout. FindReferences fills it from the
    /// "GameManager" object when it is not set on the component.
    /// </summary>
    public GameManager gm;
    /// <summary>
    /// Carries every clan action built here: join, leave, settings, roles, kicks, messages,
    /// friendlies and donations. Searches use AjaxRequest instead.
    /// </summary>
    public SocketClient socket;
    /// <summary>
    /// Used here to test whether the Club screen is showing when pushed messages arrive. Other
    /// methods find "ScreenScroller" by name instead.
    /// </summary>
    public ScreenController screenController;
    /// <summary>
    /// Found at "OverlayCanvas/ModalController(Clone)" when not set. The methods shown call
    /// ModalController.Instance() rather than this field.
    /// </summary>
    public ModalController modalControl;

    // Panels of the clubs screen, set on the component.
    public GameObject socialPanel;
    /// <summary>
    /// Root for the "SearchListContainer/SearchListScrollView/SearchListPanel" path that
    /// SearchForClanCallback fills with rows.
    /// </summary>
    public GameObject searchPanel;
    public GameObject nonMobileMessageBar;
    public GameObject leaguePackRewardTooltip;
    public GameObject clanPageFriendlyButton;
    public Sprite clickedButton;
    public Sprite nonClickedButton;
    public Sprite[] rowBackgrounds;
    public Color activeTabColour = Color.white;
    public Color inactiveTabColour = Color.grey;

    // Social (friends) screen parts, looked up when the social page is drawn.
    public GameObject BottomPanel;
    /// <summary>
    /// SearchForFriendsCallBack looks up "SearchListScrollView" under this, so it must be assigned
    /// before a friend search reply is handled.
    /// </summary>
    public Transform CurrentBottomPanel;
    public GameObject ConnectContainer;
    public GameObject UserConnectedContainer;
    /// <summary>
    /// Hidden again by the friend search callback, whether results came back or not.
    /// </summary>
    public Transform LoaderImage;
    public Transform SearchingText;
    public GameObject friendscrollView;
    public GameObject searchscrollView;
    public GameObject challengeScrollView;
    public GameObject facebookConnectPanel;
    public GameObject facebookConnectRewardPanel;
    public GameObject facebookFriendsHeading;
    public GameObject facebookInviteButton;
    public GameObject facebookInviteText;
    /// <summary>
    /// Cleared in RewardFacebookInvitersDataHandler once an accepted invite has been recorded.
    /// </summary>
    public bool facebookStarted = false;
    public int numFacebookInvitesReceived = 0;
    /// <summary>
    /// Set in Awake to a "facebookImages" folder under Application.persistentDataPath.
    /// </summary>
    public string facebookImgDir;
    public bool viewFriendlyPickerIntent = false;

    // Choices for creating a clan, its settings and the clan search. clanTypes and clanTrophies
    // are cycled through by index (CycleClanType, CycleClanTrophies); clanCountries holds the
    // country keys ("cn-" + key is the name), index 0 international; clanHomeKits the shirt
    // sprites by kit id.
    public List<string> clanTypes = new List<string> { "open", "invite-only", "private" };
    /// <summary>
    /// Kept as strings because the chosen entry is sent as it stands. ChangeClanSettings also
    /// int.Parses it into requiredTrophies, so every entry must be an integer string. Index 3 gives
    /// "750".
    /// </summary>
    public List<string> clanTrophies = new List<string> { "0", "250", "500", "750", "1000", "1500", "2000", "2500", "3000", "4000", "5000" };
    public List<string> clanCountries = new List<string> { "international" };
    public Sprite[] clanHomeKits;
    public int createClanType = 0;
    public int createClanTrophies = 0;
    public int createClanCountry = 999;
    public int createClanBadge = 1;
    public int createClanKit = 0;
    /// <summary>
    /// settingsClanTrophies is an index into clanTrophies. The other settings fields are sent as
    /// plain values by ChangeClanSettings.
    /// </summary>
    public int settingsClanType = 0;
    public int settingsClanTrophies = 0;
    public int settingsClanCountryCode = 0;
    public int settingsClanbadge = 0;
    public int settingsClankit = 0;
    public int searchClanTrophies = 0;
    public int minClanTrophySearch = 0;
    public int searchClanCountryCode = 0;

    public int currentClanTab = 3;
    public bool hostingFriendly = false;
    public bool disableBounce = false;
    /// <summary>
    /// Text sent by SendClanMessage, so it has to be filled before that call.
    /// </summary>
    public string message = string.Empty;
    public TouchScreenKeyboard keyboard;
    public bool keyboardOpen = false;
    public float lastClubY = 0f;
    public float timeSinceLastMessageUpdate = 0f;
    public int onlineCount = 0;
    public Dictionary<string, GameObject> sharedResultsDictionary;
    /// <summary>
    /// Maps a messageID string to a complete sendPlayerDonation post whose "xp" grows by 25 per
    /// tap. It is created on first use and emptied after each send.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> donationBuffer;
    /// <summary>
    /// Handle to the pending send, kept so that a new tap can stop it and restart the half-second
    /// wait.
    /// </summary>
    public IEnumerator sendPlayerDonationCoroutine;
    /// <summary>
    /// The Unix epoch in UTC. LeaveClan subtracts it from UtcNow to get whole seconds.
    /// </summary>
    public DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Sets the static instance and the image folder, then tries the reference lookups for the
    /// first time.
    /// </summary>
    void Awake()
    {
        instance = this;
        facebookImgDir = System.IO.Path.Combine(Application.persistentDataPath, "facebookImages");
        FindReferences();
    }

    void Start()
    {
        // Second lookup, for objects that did not exist yet when Awake ran.
        FindReferences();
    }

    /// <summary>
    /// The game manager, the socket client and the modal controller; any that is not there yet at
    /// Awake is looked up again at Start.
    /// </summary>
    void FindReferences()
    {
        // Each line looks up its object only while its field is null and the named object exists.
        // References set on the component are kept, and an object that is missing leaves the field
        // null for callers to handle.
        GameObject found;
        if (gm == null && (found = GameObject.Find("GameManager")) != null) gm = found.GetComponent<GameManager>();
        if (socket == null && (found = GameObject.Find("SocketClient")) != null) socket = found.GetComponent<SocketClient>();
        if (modalControl == null && (found = GameObject.Find("OverlayCanvas/ModalController(Clone)")) != null) modalControl = found.GetComponent<ModalController>();
    }

    /// <summary>
    /// Changes the shown online count of the clan by change (a member came or went).
    /// </summary>
    public void ModifyOnlineCount(int change)
    {
        // Clamped at zero, so a stray -1 can never show a negative count. Example: 0 + (-1) gives
        // max(0, -1) = 0.
        gm.gameData.clanData.onlineCount = Mathf.Max(0, gm.gameData.clanData.onlineCount + change);
        // The stored count changes even when the label is absent; the label is rewritten only if
        // "Club-OnlineText" is in the scene, e.g. "12/30".
        GameObject onlineText = GameObject.Find("Club-OnlineText");
        if (onlineText != null)
        {
            onlineText.GetComponent<Text>().text = gm.gameData.clanData.onlineCount.ToString() + "/" + gm.gameData.clanData.numClanMembers.ToString();
        }
    }

    /// <summary>
    /// Redraws the donation requests after XP moved: the request of message messageID gains the
    /// XP donated to it (xpChange, negative when sent by this player), and every drawn request for
    /// player pid shows the new XP held. pid 0 redraws every request.
    /// </summary>
    public void updateDonationMessageXP(int pid, int messageID, int xpChange)
    {
        // i is the list index, and it is passed to drawDonationCard as a string.
        for (int i = 0; i < gm.gameData.clanData.clanMessages.Count; i++)
        {
            ClanMessages clanMessage = gm.gameData.clanData.clanMessages[i];
            // Only donation messages that carry a requested player can be redrawn as donation
            // cards.
            if ((ClanMessageType)clanMessage.type != ClanMessageType.DonationMessage || clanMessage.requestedPlayer == null)
            {
                continue;
            }
            // Messages without a drawn "Message{id}" object are skipped, so no progress is added
            // for them either.
            GameObject messageObject = GameObject.Find("Message" + clanMessage.clanMessageID);
            if (messageObject == null)
            {
                continue;
            }
            if (messageID > 0 && clanMessage.clanMessageID == messageID)
            {
                // Abs makes the donor's own -25 and a receiver's +25 both raise the request's
                // progress. Example: xpChange -25 adds 25 to donateProgress.
                clanMessage.requestedPlayer.donateProgress += Mathf.Abs(xpChange);
            }
            // pid 0 redraws every drawn request. The request named by messageID is also redrawn
            // even when its player differs from pid.
            if (pid == 0 || clanMessage.requestedPlayer.playerDataID == pid || clanMessage.clanMessageID == messageID)
            {
                drawDonationCard(messageObject.transform.Find("DonateCardMessage").gameObject, clanMessage.customerID.ToString(), i.ToString(), clanMessage.clanMessageID);
            }
        }
    }

    /// <summary>
    /// Sends the join request and closes all modals; no local clan data changes here.
    /// </summary>
    public void JoinClan(int clanID)
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "joinClan");
        postData.Add("clanId", clanID.ToString());
        postData.Add("clubName", gm.gameData.clubData.clubName);
        socket.SendCommandToSocket(postData);
        ModalController.Instance().closeAllModals();
    }

    /// <summary>
    /// Leaves the clan: the server is told, and this club is shown as in no clan at once. The
    /// leave time starts the donation cooldown (clubData.clanLeaveDate).
    /// </summary>
    public void LeaveClan()
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "leaveClan");
        postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
        postData.Add("clubName", gm.gameData.clubData.clubName);
        socket.SendCommandToSocket(postData);

        // Local clan state is cleared at once, without waiting for the server.
        inAClan = false;
        // Seconds since the epoch by the device clock, shifted by gm.serverTimeDifference.
        // Example: 1,000,000 device seconds plus a difference of 30 stores 1,000,030.
        gm.gameData.clubData.clanLeaveDate = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds + gm.serverTimeDifference;
        gm.gameData.clanData.clanID = 0;
        gm.gameData.clanData.clanName = Translation.GetText("no-club");
        gm.gameData.clanData.clanMessages.Clear();
        gm.gameData.clanData.badgeID = 0;
        gm.gameData.clubData.clanName = Translation.GetText("no-club");
        gm.gameData.clubData.clanRoleID = 0;
        ModalController.Instance().closeAllModals();
        // The clan page is redrawn from the cleared data first, then the screen scroller positions
        // are reset.
        gm.DrawClanPage();
        GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ResetScreenPositons();
    }

    /// <summary>
    /// Saves the settings chosen in the clan settings modal (settingsClan* fields) with the new
    /// description, both on the server and in the local clan data.
    /// </summary>
    public void ChangeClanSettings(string clanDescription)
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "changeClanSettings");
        postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
        postData.Add("clanType", settingsClanType.ToString());
        // Sends the entry at the chosen index, not the index itself. Example: settingsClanTrophies
        // 2 sends "500".
        postData.Add("clanTrophies", clanTrophies[settingsClanTrophies]);
        postData.Add("clanCountryCode", settingsClanCountryCode.ToString());
        postData.Add("clanBadgeID", settingsClanbadge.ToString());
        postData.Add("clanHomeKitID", settingsClankit.ToString());
        postData.Add("clanDescription", clanDescription);
        socket.SendCommandToSocket(postData);

        // The local copy is updated right after the send, without waiting for a reply, and the
        // page is redrawn from it.
        gm.gameData.clanData.clanType = settingsClanType;
        gm.gameData.clanData.requiredTrophies = int.Parse(clanTrophies[settingsClanTrophies]);
        gm.gameData.clanData.countryCode = settingsClanCountryCode;
        gm.gameData.clanData.badgeID = settingsClanbadge;
        gm.gameData.clanData.homeKitID = settingsClankit;
        gm.gameData.clanData.description = clanDescription;
        gm.DrawClanPage();
    }

    /// <summary>
    /// Searches players by name; SearchForFriendsCallBack draws the results.
    /// </summary>
    public void SearchForFriends(string searchText)
    {
        // Each search adds a new AjaxRequest component to this GameObject for its post.
        AjaxRequest request = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "searchFriends");
        postData.Add("searchText", searchText);
        request.Post(postData, SearchForFriendsCallBack);
    }

    public void SearchForClan(string clanName)
    {
        AjaxRequest request = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "searchClan");
        postData.Add("clanName", clanName);
        request.Post(postData, SearchForClanCallback);
    }

    /// <summary>
    /// The advanced search: name (may be empty), minimum clan trophies, member range and country.
    /// </summary>
    public void AdvancedSearchForClan(InputField nameInput, string minClanTrophies, string minMembers, string maxMembers, string countryCode)
    {
        // The field's text is read when the method is called. An empty field sends an empty
        // clanName with the other filters.
        AjaxRequest request = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "advancedSearchClan");
        postData.Add("clanName", nameInput.text);
        postData.Add("minClanTrophies", minClanTrophies);
        postData.Add("minMembers", minMembers);
        postData.Add("maxMembers", maxMembers);
        postData.Add("clanCountryCode", countryCode);
        request.Post(postData, SearchForClanCallback);
    }

    /// <summary>
    /// Lists the clans found ("searchData": ClanID, ClanName, NumMembers, ClanPoints, ClanBadgeID,
    /// ClanType) as copies of the SearchListRow template; a row opens that clan's leaderboard.
    /// </summary>
    private void SearchForClanCallback(UnityWebRequest response)
    {
        // A reply without "searchData" is caught by the null check below.
        JSONNode results = JSON.Parse(response.downloadHandler.text)["searchData"];
        Transform listPanel = searchPanel.transform.Find("SearchListContainer/SearchListScrollView/SearchListPanel");
        GameObject template = listPanel.Find("SearchListRow").gameObject;
        // Rows from earlier searches are destroyed before anything else, so a search with no
        // results leaves the list empty.
        foreach (Transform child in listPanel)
        {
            if (child.gameObject != template)
            {
                Destroy(child.gameObject);
            }
        }
        if (results == null || results.Count == 0)
        {
            gm.ShowToast(Translation.GetText("search-no-results"), false);
            template.SetActive(false);
            return;
        }
        for (int i = 0; i < results.Count; i++)
        {
            JSONNode result = results[i];
            int clanId = result["ClanID"].AsInt;
            // Each result gets a copy of the template parented to the list panel. Passing false
            // keeps the template's local layout.
            GameObject row = Instantiate(template, listPanel, false);
            row.name = "SearchListRow" + clanId;
            row.transform.Find("NameText").GetComponent<Text>().text = result["ClanName"];
            // Capacity is shown against a fixed 50. Example: 23 members reads "23/50".
            row.transform.Find("CapacityPanel/CapacityText").GetComponent<Text>().text = result["NumMembers"].AsInt + "/" + 50;
            // The padlock shows only for clans whose ClanType equals ClanType.Private.
            row.transform.Find("CapacityPanel/Padlock").gameObject.SetActive(result["ClanType"].AsInt == (int)ClanType.Private);
            row.transform.Find("PointsPanel/PointsText").GetComponent<Text>().text = result["ClanPoints"];
            LoadClanBadge(result["ClanBadgeID"].AsInt, row.transform.Find("Club-ClubBadge"));
            // clanId is declared inside the loop, so each row's listener opens the leaderboard of
            // its own clan.
            row.GetComponent<Button>().onClick.AddListener(() => { ModalController.Instance().ShowClanLeaderboardModal(clanId); });
            row.SetActive(true);
        }
        // The template stays hidden after the copies are shown.
        template.SetActive(false);
    }


    #region Searching for a League Among Leagues

    /// <summary>
    /// Writes each result's texts into the template row and then copies it, so each copy keeps that
    /// result's values. Afterwards the template is hidden and the copies are activated. Old copies
    /// are removed by comparing names with the template.
    /// </summary>
    private void SearchForFriendsCallBack(UnityWebRequest response)
    {
		Dictionary<string, string> badgeIDLookup = new Dictionary<string, string> ();

        GameObject searchFriends = CurrentBottomPanel.Find("SearchListScrollView").gameObject;
        GameObject friendsPanel = searchFriends.transform.Find("FriendsPanel").gameObject;
        GameObject friendRow = friendsPanel.transform.Find("FriendsRow").gameObject;
        GameObject friend = friendsPanel.transform.Find("FriendsRow").gameObject;
        GameObject rankpanel = friend.transform.Find("RankPanel").gameObject;
        Text rank = rankpanel.transform.Find("RankText").GetComponent<Text>();
        Text userName = friend.transform.Find("NameText").GetComponent<Text>();
        Text clubName = friend.transform.Find("ClanText").GetComponent<Text>();
        Text levelText = friend.transform.Find("LevelText").GetComponent<Text>();
        Text pointsText = friend.transform.Find("PointsText").GetComponent<Text>();

        JSONNode reply = JSON.Parse(response.downloadHandler.text);
        JSONNode searchData = reply["searchData"];
        // When there are no results, this returns before the old rows are cleared, so rows from
        // the last search stay in place.
        if ((searchData.Count == 0) || (searchData == null))
        {
            gm.ShowToast(Translation.GetText("search-no-results"), false);
            friendRow.SetActive(false);
            LoaderImage.gameObject.SetActive(false);
            SearchingText.gameObject.SetActive(false);
            return;
        }


        // Unity names copies "FriendsRow(Clone)", so every copy differs from the template's name
        // and is destroyed, while the template is kept.
        foreach (Transform child in friendsPanel.transform)
        {
            if (child.name != friend.name)
            {
                Destroy(child.gameObject);
            }
        }

		for (int i = 0; i < searchData.Count; i++){
			string tmpClanName = searchData[i]["ClanName"];
			int custId = searchData[i]["CustomerID"].AsInt;
            string tmpBadgeID = searchData[i]["FacebookID"];
            // One-based position in the order the server returned. It decides the tint of the rank
            // panel below.
            int rankNumber = i + 1;


            rank.text = rankNumber.ToString() + ".";
            // Uses PlatformUsername when the reply has no Name.
            userName.text = (searchData[i]["Name"] == null) ? searchData[i]["PlatformUsername"] : searchData[i]["Name"];
            clubName.text = searchData[i]["ClanName"] == null ? "No club" : tmpClanName;
            levelText.text = searchData[i]["Level"];
            pointsText.text = searchData[i]["GamePoints"];

            //adjust name and league text distances
            userName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-63f, userName.GetComponent<RectTransform>().anchoredPosition.y);
            clubName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-63f, clubName.GetComponent<RectTransform>().anchoredPosition.y);

            // The copy is made only after the template's texts are set for this result.
            GameObject player = Instantiate(friend, friendsPanel.transform);

            // An image load starts only for Facebook IDs already present in facebookImageUrl, and
            // it targets this copy's FacebookImage.
            if (facebookImageUrl.ContainsKey(tmpBadgeID))
            {
                string fileName = GetFacebookImageName(tmpBadgeID, facebookImageUrl[tmpBadgeID]);

                Image tmpBadgeImage = player.transform.Find("FacebookImage").GetComponent<Image>();

                GetFacebookImage(facebookImageUrl[tmpBadgeID], tmpBadgeID, fileName, tmpBadgeImage);
            }

            player.transform.Find("RewardPanel").gameObject.SetActive(false);
            player.transform.Find("FacebookImage").gameObject.SetActive(false);

            player.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ProfileHandler(custId);
             
            });

            // Rank 1 is tinted yellow and rank 3 red. Rank 2 keeps the template's colour, and
            // every later rank is made fully transparent.
            switch (rankNumber)
            {
                case 1:
                    player.transform.Find("RankPanel").GetComponent<SpriteRenderer>().color = new Color(1f, 0.92f, 0.016f, 1f);
                    break;
                case 2:
                    break;
                case 3:
                    player.transform.Find("RankPanel").GetComponent<SpriteRenderer>().color = Color.red;
                    break;
                default:
                    player.transform.Find("RankPanel").GetComponent<SpriteRenderer>().color = Color.clear;
                    break;
            }
        }
        // The template is hidden while the copies made above are switched on.
        friendRow.SetActive(false);
        LoaderImage.gameObject.SetActive(false);
        SearchingText.gameObject.SetActive(false);
        searchFriends.SetActive(true);

        foreach (Transform child in friendsPanel.transform)
        {
            if (child.name != friend.name)
            {
                child.gameObject.SetActive(true);
            }
        }
    }


    #endregion

    #region Club Promotions and Demotions

    /// <summary>
    /// Role 1 first asks for confirmation through a yes/no modal, with {Name} replaced by clubName.
    /// Any other role is sent at once.
    /// </summary>
    public void PromoteClanMember(int customerID, int clanRoleID, string clubName)
    {
        if (clanRoleID == 1)
        {
            string tmp = Translation.GetText("clan-promote-leader-message");
            tmp = tmp.Replace("{Name}", clubName);

            ModalController.Instance().ShowGenericModal
            (
                tmp,
                delegate {
                    DoPromoteClanMember(customerID, clanRoleID, clubName);
                },
                Translation.GetText("string-yes"),
                Translation.GetText("string-no")
            );

        }
        else
        {
            DoPromoteClanMember(customerID, clanRoleID, clubName);
        }
    }

    private void DoPromoteClanMember(int customerID, int clanRoleID, string clubName)
    {
        // This also closes the confirmation modal before the request goes out.
        ModalController.Instance().closeAllModals();

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "promoteClanMember");
        postData.Add("custIdRoles", customerID.ToString());
        postData.Add("clanRoleID", clanRoleID.ToString());
        // The promoter's own role ID is sent along with the target's new role.
        postData.Add("clanRoleIdPromoter", gm.gameData.clubData.clanRoleID.ToString());        
        postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
        postData.Add("clubName", clubName);
        postData.Add("clubNamePromoter", gm.gameData.clubData.clubName);
        socket.SendCommandToSocket(postData);
    }

    /// <summary>
    /// Only logs the raw reply.
    /// </summary>
    public void PromoteClanMemberCallback(UnityWebRequest response)
    {
        Util.DebugLog(response.downloadHandler.text);
        return;
    }

    /// <summary>
    /// Sends the demotion without confirmation after closing all modals.
    /// </summary>
    public void DemoteClanMember(int customerID, int clanRoleID, string clubName)
    {
        ModalController.Instance().closeAllModals();

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "demoteClanMember");
        postData.Add("custIdRoles", customerID.ToString());
        postData.Add("clanRoleID", clanRoleID.ToString());
        postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
        postData.Add("clubName", clubName);
        postData.Add("clubNameDemoter", gm.gameData.clubData.clubName);
        socket.SendCommandToSocket(postData);
    }

    public void DemoteClanMemberCallback(UnityWebRequest response)
    {
        Util.DebugLog(response.downloadHandler.text);
        return;
    }
    #endregion

    #region Club Kick Member
    /// <summary>
    /// Only sends the kick. Nothing is removed from the local member list here.
    /// </summary>
    public void KickClanMember(int customerID, string clubName)
    {

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "kickClanMember");
        postData.Add("kickedCustId", customerID.ToString());
        postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
        postData.Add("clubName", clubName);
        postData.Add("clubNameKicker", gm.gameData.clubData.clubName);
        socket.SendCommandToSocket(postData);

    }

    public void KickClanMemberCallback(UnityWebRequest response)
    {
        Util.DebugLog(response.downloadHandler.text);
        return;
    }
    #endregion


    #region Friendly
    /// <summary>
    /// roomID and betAmount are sent alongside the text, so the server can link the message to a
    /// friendly room and stake.
    /// </summary>
    public void CreateFriendlyMessage(string roomID, string message, int betAmount)
    {

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "createFriendlyMessage");
        postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
        postData.Add("messageClubName", gm.gameData.clubData.clubName);
        postData.Add("clanMessage", message);
        postData.Add("roomID", roomID);
        postData.Add("betAmount", betAmount.ToString());
        socket.SendCommandToSocket(postData);


    }

    /// <summary>
    /// Sends the deletion for clubID within the current clan. No local messages are removed here.
    /// </summary>
    public void DeleteFriendlyMessage(long clubID)
    {

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "deleteFriendlyMessages");
        postData.Add("clubID", clubID.ToString());
        postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
        socket.SendCommandToSocket(postData);

    }

    #endregion

    /// <summary>
    /// Sends the message field as it stands, so it must be set first.
    /// </summary>
    void SendClanMessage()
    {

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "sendClanMessage");
        postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
        postData.Add("messageClubName", gm.gameData.clubData.clubName);
        postData.Add("clanMessage", message);
        socket.SendCommandToSocket(postData);

    }

    public void LogCallback(UnityWebRequest response)
    {
        JSONNode tmp = JSON.Parse(response.downloadHandler.text);
        Util.DebugLog(response.downloadHandler.text);
    }

    /// <summary>
    /// Strips double quotes, so a JSON-quoted id such as "\"42\"" parses as 42. int.Parse throws on
    /// any other text that is not a number.
    /// </summary>
    public void DestroyMessageObject(string messageID)
    {
        messageID = messageID.Replace("\"", string.Empty);
        StartCoroutine(DeleteClanMessage(int.Parse(messageID)));
    }      

    /// <summary>
    /// Parses the push as a GameData wrapper and keeps only its clanData. The new messages are
    /// appended and drawn, and the notification blob is bumped only when the Club screen is not
    /// showing and at least one message came.
    /// </summary>
    public void PushedClanMessageHandler(string messageDataJson, bool updateClanLeaderboard = false)
    {
        Util.DebugLog("Clan.PushedClanMessageHandler() messageDataJson: " + messageDataJson);

        ClanData clanData = JsonUtility.FromJson<GameData>(messageDataJson).clanData;

        // The cached leaderboard of the current clan is replaced with the whole push JSON.
        if (updateClanLeaderboard)
        {
            JSONNode xx = JSON.Parse(messageDataJson);
            ModalController.Instance().ReplaceCachedClanLeaderboardData(gm.gameData.clanData.clanID, messageDataJson);
        }

        gm.gameData.clanData.clanMessages.AddRange(clanData.clanMessages);
        DrawClanMessages(clanData.clanMessages, false);

        if (screenController.currentScreen != ScreenController.Screen.Club && clanData.clanMessages.Count > 0)
        {
            gm.UpdateClanMessageNotificationBlob(gm.clanMsgBlobRequestState, clanData.clanMessages.Count);
        }
    }

    /// <summary>
    /// Compares the kicked custID with the value stored under that PlayerPrefs key, parsed as an
    /// int. On a match, this client's clan state is cleared as in LeaveClan; otherwise the push is
    /// shown as a clan message and one is taken off the online count.
    /// </summary>
    public void PushedClanKickMessageUpdatedHandler(string messageDataJson)
    {

        JSONNode jsonNode = JSON.Parse(messageDataJson);
        int custID = jsonNode["custID"].AsInt;

        if (custID == int.Parse(PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk")))
        {
            inAClan = false;
            gm.ShowToast(Translation.GetText("string-league-kicked"), false);
            gm.gameData.clanData.clanID = 0;
            gm.gameData.clanData.clanName = Translation.GetText("no-club");
            gm.gameData.clanData.clanMessages.Clear();
            gm.gameData.clubData.clanName = Translation.GetText("no-club");
            gm.gameData.clanData.badgeID = 0;
            gm.gameData.clanData.clanID = 0;
            gm.gameData.clubData.clanRoleID = 0;
            gm.DrawClanPage();
            GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ResetScreenPositons();
        }
        else
        {
            PushedClanMessageHandler(messageDataJson, true);
            ModifyOnlineCount(-1);
        }
    }

    /// <summary>
    /// Only the customerID of the first message in the push decides which friendly message is
    /// deleted.
    /// </summary>
    public void DeleteFriendlyMessageHandler(string messageDataJson)
    {

        Util.DebugLog("Clan.DeleteFriendlyMessageHandler() messageDataJson: " + messageDataJson);


        ClanData clanData = JsonUtility.FromJson<GameData>(messageDataJson).clanData;
        if (clanData.clanMessages.Count > 0)
        {
            int custID = clanData.clanMessages[0].customerID;

            Util.DebugLog("DeleteFriendlyMessage customer ID = " + custID);

            StartCoroutine(DeleteClanFriendlyMessage(custID));
        }
        else
        {
            Util.DebugLog("Clan messages empty");
        }
    }

    /// <summary>
    /// Reads customerID straight from the push and starts the same deletion coroutine as
    /// DeleteFriendlyMessageHandler.
    /// </summary>
    public void PushedClanFriendlyMessageDeletedHandler(string messageDataJson)
    {
        Util.DebugLog("Clan.PushedClanFriendlyMessageDeletedHandler() messageDataJson: " + messageDataJson);

        JSONNode jsonNode = JSON.Parse(messageDataJson);

        int custID = jsonNode["customerID"].AsInt;

        StartCoroutine(DeleteClanFriendlyMessage(custID));

    }

    /// <summary>
    /// Updates the progress bar of the donation card for MessageID. Where the stored PlayerPrefs
    /// value equals RequestCustomerID, the donated XP is also added to the player and shown in a
    /// toast.
    /// </summary>
    public void PushedReceivedDonationHandler(string messageDataJson)
    {
        Util.DebugLog("Clan.PushedReceivedDonationHandler() messageDataJson: " + messageDataJson);

        JSONNode jsonNode = JSON.Parse(messageDataJson);

        float xpMax = jsonNode["XPMax"].AsFloat;
        int xpAlreadyDonatedTotal = jsonNode["XPAlreadyDonatedTotal"].AsInt;
        int messageID = jsonNode["MessageID"].AsInt;
        string receivedFrom = jsonNode["ReceivedFrom"];
        int requestCustomerID = jsonNode["RequestCustomerID"].AsInt;
        int xpReceived = jsonNode["XPReceived"].AsInt;
        int pid = jsonNode["PlayerDataID"].AsInt;
        int removeMessage = jsonNode["RemoveMessage"].AsInt;

        Transform cardTemplate = GameObject.Find("ClubsScreen").transform.Find("Club-InClubScreen").Find("ScrollView").Find("Viewport").Find("Content").Find("Message" + messageID).Find("DonateCardMessage");

        cardTemplate.Find("DonationTemplateProgressBarLarge").Find("CardTemplate-LevelProgress").GetComponent<Text>().text = xpAlreadyDonatedTotal + " / " + xpMax;

        RectTransform RectTransContainer = cardTemplate.Find("DonationTemplateProgressBarLarge").Find("CardTemplate-LevelOutterImage").GetComponent<RectTransform>();
        RectTransform ContainerOuter = cardTemplate.Find("DonationTemplateProgressBarLarge").Find("CardTemplate-LevelOutterImage").Find("ProgressBarInner").GetComponent<RectTransform>();

        float xOfContainer = RectTransContainer.GetComponent<RectTransform>().rect.width;
        float progressValue = 1.0f;

        // Fraction of the goal reached, capped at 0.96 of the bar width. Example: 150 of 200 gives
        // 0.75 of the container width; 200 of 200 gives 0.96.
        progressValue = xpAlreadyDonatedTotal / (float)xpMax;
        progressValue = (progressValue >= 1.0f) ? 0.96f : progressValue;


        // Both the RectTransform and the SpriteRenderer are resized, so the drawn sprite matches
        // the layout width.
        ContainerOuter.sizeDelta = new Vector2(xOfContainer * progressValue, ContainerOuter.sizeDelta.y);
        ContainerOuter.GetComponent<SpriteRenderer>().size = new Vector2(xOfContainer * progressValue, ContainerOuter.GetComponent<SpriteRenderer>().size.y);

        if (PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk").Equals(requestCustomerID.ToString()))
        {
            Util.DebugLog("Clan.PushedReceivedDonationHandler is requester");
            // The player is looked up in playerDataIDs. A key of -1 means this client does not
            // hold that player.
            int key = System.Array.IndexOf(gm.gameData.playerDataIDs, pid);

            Util.DebugLog("player found? key:" + key);

            if (key >= 0)
            {
                String toastMessage = " x" + xpReceived.ToString() + Translation.GetText("string-xp") + " " + gm.getPlayerName(pid, string.Empty) + " " + Translation.GetText("donation-received-from") + " " + receivedFrom;

                gm.ShowTopToast(toastMessage, "donation");

                // The received XP is added to levelProgress before the cards and squad are redrawn
                // from it.
                gm.gameData.playerData[key].levelProgress = gm.gameData.playerData[key].levelProgress + xpReceived;

                updateDonationMessageXP(pid, messageID, xpReceived);
            

                gm.toggleAllPlayerObjects(true);
                gm.addPlayerToSpawnedArray(pid, false);
                gm.redrawSquadScreen(false);
                gm.drawTransferList(gm.gameData.transferData);
                gm.CheckForUpgradablePlayers(gm.gameData.playerData);
            }
            else
            {
                Util.DebugLog("Clan.PushedReceivedDonationHandler is NOT the requester");
            }
        }

        // The deletion runs whether or not this client is the requester.
        if (removeMessage == 1)
        {
            StartCoroutine(DeleteClanMessage(messageID));
        }
    }

    /// <summary>
    /// Shows the count of accepted invite request IDs on the friends tab badge and bumps the clan
    /// blob. With none, both the friends badge and the navigation bar club badge are hidden.
    /// </summary>
    public void UpdateMsgNotificationImageForFacebook()
    {
        GameObject clubsScreen = GameObject.Find("ClubsScreen");
        GameObject GameCanvas = GameObject.Find("OverlayCanvas");

        GameObject NotificationFriendsImage = clubsScreen.transform.Find("Club-Tabs/FriendsClubTab/FBNotificationImage").gameObject;

        int FacebookInvitesReward = GameManager.instance.gameData.facebookIncentiveData.acceptedInvites.requestID.Count;
        if (FacebookInvitesReward > 0)
        {//Populate received facebook invitations
            NotificationFriendsImage.GetComponentInChildren<Text>().text = FacebookInvitesReward.ToString();
            NotificationFriendsImage.SetActive(true);
            gm.UpdateClanMessageNotificationBlob(gm.clanMsgBlobRequestState, FacebookInvitesReward);
        }
        else
        {
            NotificationFriendsImage.SetActive(false);
            GameObject NavBar = GameObject.Find("NavigationBarSlide");
            GameObject NotificationsClubImage = NavBar.transform.Find("NavImageLayer").transform.Find("ClubImage").transform.Find("MsgNotificationImage").gameObject;
            NotificationsClubImage.SetActive(false);
        }
    }

    /// <summary>
    /// Each tap updates the UI at once, adds 25 XP to this message's buffered post, and restarts a
    /// half-second timer. Taps in quick succession therefore go out as one post per message.
    /// </summary>
    public void sendPlayerDonation(int pid, string messageID, string customerID, int clanMessageID)
    {

        GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ShowTopBarForDuration(5f);
        instantlyUpdateDonation(pid, messageID, customerID, clanMessageID);

        // Stopping the pending coroutine is what makes the half-second wait restart on every tap.
        if (sendPlayerDonationCoroutine != null)
        {
            StopCoroutine(sendPlayerDonationCoroutine);
        }

        if (donationBuffer == null)
        {
            donationBuffer = new Dictionary<string, Dictionary<string, string>>();
        }

        // The post for a message is built once. Later taps on the same messageID add only XP and
        // keep the pid and customerID of the first tap.
        if (!donationBuffer.ContainsKey(messageID))
        {
            Dictionary<string, string> dicNew = new Dictionary<string, string>();
            dicNew.Add("postaction", "sendPlayerDonation");
            dicNew.Add("clanId", gm.gameData.clanData.clanID.ToString());
            dicNew.Add("pid", pid.ToString());
            dicNew.Add("mdID", clanMessageID.ToString());
            dicNew.Add("viewingCustomerID", customerID);
            dicNew.Add("clubName", gm.gameData.clubData.clubName);
            dicNew.Add("xp", "0");
            donationBuffer.Add(messageID, dicNew);
        }

        // Example: three taps raise "xp" from "0" to "25", "50" and then "75".
        int xp = int.Parse(donationBuffer[messageID]["xp"]);
        donationBuffer[messageID]["xp"] = (xp + 25).ToString();


        sendPlayerDonationCoroutine = SendPlayerDonationCoroutine();
        StartCoroutine(sendPlayerDonationCoroutine);
        return;

    }


    IEnumerator SendPlayerDonationCoroutine()
    {
        // Waits half a second, then sends one post per buffered message and empties the buffer.
        yield return new WaitForSeconds(0.5f);

        foreach (KeyValuePair<string, Dictionary<string, string>> kvp in donationBuffer)
        {
            socket.SendCommandToSocket(kvp.Value);
        }

        donationBuffer.Clear();
    }


    /// <summary>
    /// Gives the donor's side of a donation right away. It records 25 XP against the request, pays
    /// the cash and manager points, takes 25 XP off the donor's own copy of the player, and redraws
    /// the requests.
    /// </summary>
    public void instantlyUpdateDonation(int pid,string messageID, string customerID, int clanMessageID)
    {

        GameObject cardTemplate = GameObject.Find("Message" + clanMessageID).transform.Find("DonateCardMessage").gameObject;

        // donationData keeps parallel lists (clanMessageID, playerRequestID, xPSent), so an index
        // found in one is used in the others.
        int key = gm.gameData.donationData.clanMessageID.FindIndex(delegate (int xx) { return xx == clanMessageID; });
        Debug.Log("donationkey " + key);
        if (key >= 0)
        {
            Debug.Log("donationkey FOUND!!");
            gm.gameData.donationData.xPSent[key] = gm.gameData.donationData.xPSent[key] + 25;
        }
        else
        {
            Debug.Log("donationkey NO!!");
            gm.gameData.donationData.clanMessageID.Add(clanMessageID);
            gm.gameData.donationData.playerRequestID.Add(pid);
            gm.gameData.donationData.xPSent.Add(25);
        }

        PlayerData playerData = cardTemplate.transform.Find("DonateCardTemplate").GetComponent<PlayerCard>().PlayerData;

        // Card type from the player's rating with "N". Type 0 pays 5 cash and 1 manager point and
        // adds 25 to donatedDaily; any other type pays 50 and 10 and adds 250.
        int cardType = PlayerFunctions.GetPlayerCardType(playerData.rating, "N");
        // The balance is taken before the increase, so the feedback can run from the old value to
        // the new one.
        int cashBalance = gm.gameData.clubData.cash;

        int cashIncrease = 5;
        int managerPointsIncrease = 1;

        if (cardType == 0)
        {
            cashIncrease = 5;
            managerPointsIncrease = 1;
            gm.gameData.clubData.donatedDaily = gm.gameData.clubData.donatedDaily + 25;
        }
        else
        {
            cashIncrease = 50;
            managerPointsIncrease = 10;
            gm.gameData.clubData.donatedDaily = gm.gameData.clubData.donatedDaily + 250;
        }

        //update UI
        gm.gameData.clubData.cash += cashIncrease;
        gm.gameData.clubData.managerPoints += managerPointsIncrease;
        cardTemplate.transform.Find("CashTextToast").GetComponent<Text>().text = "+" + cashIncrease.ToString();
        gm.UpdateCashBalanceFeedback(cashBalance, gm.gameData.clubData.cash, cardTemplate);
        cardTemplate.transform.Find("MPTextToast").GetComponent<Text>().text = "+" + managerPointsIncrease.ToString();
        gm.UpdateLevelPointsFeedback(gm.gameData.clubData.managerPoints, managerPointsIncrease, cardTemplate);

        Util.DebugLog("!!!! calling updateDonationMessageXP!!");

        int playerKey = System.Array.IndexOf(gm.gameData.playerDataIDs, pid);
        if (playerKey >= 0)
        {
            gm.gameData.playerData[playerKey].levelProgress = gm.gameData.playerData[playerKey].levelProgress - 25;
            // Donation stops only when levelProgress lands on exactly 0. Example: 50 takes two
            // taps: 50 to 25, then 25 to 0.
            if (gm.gameData.playerData[playerKey].levelProgress == 0)
            {
                DonateCardData donateCardData = cardTemplate.GetComponent<DonateCardData>();
                if (donateCardData != null)
                {
                    donateCardData.canDonate = false;
                }
            }
        }

        // Passing -25 still adds 25 to the request's progress, because updateDonationMessageXP
        // uses the absolute value.
        updateDonationMessageXP(pid, clanMessageID, -25);
    }

    /// <summary>
    /// stateCustomer false treats the data as a received-donation push. true treats it as the
    /// donor's own reply, whose donationData replaces the local copy in both the success and
    /// failure branches.
    /// </summary>
    public void sendPlayerDonationCallBack(string data, bool stateCustomer)
    {
        Debug.Log("ResponseDataHandler() IN!:: sendPlayerDonation: ");

        if (!stateCustomer)
        {
            this.PushedReceivedDonationHandler(data);
        }
        else
        {
            GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ShowTopBarForDuration(5f);

            GameData gameDataNew = JsonUtility.FromJson<GameData>(data);
            gm.gameData.donationData = gameDataNew.donationData;

            // The total is read before clubData is replaced. The achievements below therefore test
            // the total from before this donation.
            int oldClubDonatedTotal = gm.gameData.clubData.donatedTotal;

            JSONNode jsonNode = JSON.Parse(data);
            int success = jsonNode["success"].AsInt;
            int removeMessage = jsonNode["removeMessage"].AsInt;
            JSONNode message = jsonNode["message"];

            int clanMessageID = jsonNode["clanMessageID"].AsInt;
            int customerID = jsonNode["customerID"].AsInt;
            int pid = jsonNode["PlayerDataID"].AsInt;

            Util.DebugLog("!!!! sendPlayerDonationCallBack success==" + success.ToString());
            if (success == 1)
            {
                GameObject go = GameObject.Find("Message" + clanMessageID).transform.Find("DonateCardMessage").gameObject;

                int cashBalance = gm.gameData.clubData.cash;
                gm.gameData.clubData = gameDataNew.clubData;
                gm.CheckForUpgradablePlayers(gm.gameData.playerData);

                // The three checks are independent. Example: an earlier total of 7000 fires
                // FriendInNeed and GreatFriend.
                if (oldClubDonatedTotal >= 600)
                {
                    gm.AchievementAchieved(Achievement.type.FriendInNeed);
                }

                if (oldClubDonatedTotal >= 6000)
                {
                    gm.AchievementAchieved(Achievement.type.GreatFriend);
                }

                if (oldClubDonatedTotal >= 60000)
                {
                    gm.AchievementAchieved(Achievement.type.SuperFriend);
                }

                int key = System.Array.IndexOf(gm.gameData.playerDataIDs, pid);

                gm.toggleAllPlayerObjects(true);
                gm.addPlayerToSpawnedArray(pid, false);
                gm.redrawSquadScreen(true);
                gm.drawTransferList(gm.gameData.transferData);

                if (removeMessage == 1)
                {
                    StartCoroutine(DeleteClanMessage(clanMessageID));
                }

                Analytics.CustomEvent("DonationSent", new Dictionary<string, object>
                {
                     { "PlayerDataID", pid }
                });

                AppsFlyer.trackRichEvent("DonationSent", new Dictionary<string, string>
                {
                     { "PlayerDataID", pid.ToString() }
                });
            }
            else
            {
                //Rollback
                gm.gameData.clubData = gameDataNew.clubData;
                gm.gameData.clanData = gameDataNew.clanData;
                gm.gameData.playerData = gameDataNew.playerData;
                gm.gameData.playerDataIDs = gameDataNew.playerDataIDs;

                GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Panel/TopBarLevelPanel").GetComponent<ManagerPointsController>().SetManagerPoints(gm.gameData.clubData.level, gm.gameData.clubData.managerPoints);
                GameObject.Find("TopBarCashText").GetComponent<Text>().text = Util.NumberFormatter(gm.gameData.clubData.cash);
                // pid 0 with messageID 0 redraws every donation card without adding progress to
                // any.
                updateDonationMessageXP(pid, 0, 0);
                if (removeMessage == 1)
                {
                    StartCoroutine(DeleteClanMessage(clanMessageID));
                }
                gm.ShowToast(message, false);
            }
        }
    }

    private void updatePlayerDonationSent(GameObject go, int PlayerDataID, int customerID, int clanMessageID, int xpChange)
    {
        int level = 1;
        int levelProgressTotal = 0;

        int key = System.Array.IndexOf(gm.gameData.playerDataIDs, PlayerDataID);

        if (key >= 0)
        {
            level = gm.gameData.playerData[key].level;
            gm.gameData.playerData[key].levelProgress = gm.gameData.playerData[key].levelProgress - xpChange;
            levelProgressTotal = gm.gameData.playerData[key].levelProgress;
        }

        PlayerData playerData = go.transform.Find("DonateCardTemplate").GetComponent<PlayerCard>().PlayerData;
        playerData.donateProgress = playerData.donateProgress + xpChange;

        drawDonationCard(go, customerID.ToString(), clanMessageID.ToString(), clanMessageID);
    }

    /// <summary>
    /// Closes only the current modal, sends the donation request for pid and logs analytics events
    /// for it.
    /// </summary>
    public void sendPlayerRequestMessage(string pid)
    {
        ModalController.Instance().closeModal();

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "sendPlayerRequestMessage");
        postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
        postData.Add("pid", pid);
        postData.Add("clubName", gm.gameData.clubData.clubName);
        socket.SendCommandToSocket(postData);

        Analytics.CustomEvent("DonationRequest", new Dictionary<string, object>
        {
                     { "PlayerDataID",pid }
        });

        AppsFlyer.trackRichEvent("DonationRequest", new Dictionary<string, string>
        {
                     { "PlayerDataID", pid }
        });
    }


    /// <summary>
    /// The requester's own reply also carries SlotData, which restarts the request timer and clears
    /// the blob. Every reply's MessageData is then shown through PushedClanMessageHandler.
    /// </summary>
    public void SendPlayerRequestDataHandler(string data, bool stateCustomer)
    {



        JSONNode jsonNode = JSON.Parse(data);
        // ToString turns the node back into JSON text, because PushedClanMessageHandler parses a
        // string.
        string tmpMessageJSON = jsonNode["MessageData"].ToString();

        if (stateCustomer)
        {
            string tmpSlotDataJSON = jsonNode["SlotData"].ToString();
            PackSlotDataDownload packSlotData = JsonUtility.FromJson<PackSlotDataDownload>(tmpSlotDataJSON);
            gm.updatePlayerRequestTimer(packSlotData);
            gm.UpdateClanMessageNotificationBlob(false, 0);
        }


        PushedClanMessageHandler(tmpMessageJSON);
    }


    /// <summary>
    /// Copies the friends array into a list, appends the new friend and stores it back as an array.
    /// A repeated push adds a second entry for the same friend.
    /// </summary>
    public void FriendAcceptDataHandler(string data)
    {
        JSONNode jsonNode = JSON.Parse(data);

        string ClanName = (string)jsonNode["ClanName"];
        int CustomerID = jsonNode["CustomerID"].AsInt;
        string FacebookID = (string)jsonNode["FacebookID"];
        string Name = (string)jsonNode["Name"];
        string PlatformUsername = (string)jsonNode["PlatformUsername"];
        int Level = jsonNode["Level"].AsInt;
        int GamePoints = jsonNode["GamePoints"].AsInt;

        List<FriendData> tmpList = new List<FriendData>(gm.gameData.friendsList);
        FriendData tmpFriendData = new FriendData();

        tmpFriendData.ClanName = ClanName;
        tmpFriendData.CustomerID = CustomerID;
        tmpFriendData.FacebookID = FacebookID;
        tmpFriendData.Name = Name;
        tmpFriendData.PlatformUsername = PlatformUsername;
        tmpFriendData.Level = Level;
        tmpFriendData.GamePoints = GamePoints;

        tmpList.Add(tmpFriendData);
        gm.gameData.friendsList = tmpList.ToArray();
    }

    /// <summary>
    /// Same append-by-copy as the friend list, then the info blob is refreshed. Repeated invites
    /// are kept as separate entries.
    /// </summary>
    public void ClanInviteDataHandler(string data)
    {

        JSONNode jsonNode = JSON.Parse(data);

        string SenderClubName = (string)jsonNode["SenderClubName"];
        int ClanID = jsonNode["ClanID"].AsInt;
        string ClanName = (string)jsonNode["ClanName"];

        int Date = jsonNode["Date"].AsInt;

        List<ClanInviteData> tmpList = new List<ClanInviteData>(gm.gameData.clanInviteData);
        ClanInviteData tmpClanInviteData = new ClanInviteData();

        tmpClanInviteData.SenderClubName = SenderClubName;
        tmpClanInviteData.ClanID = ClanID;
        tmpClanInviteData.ClanName = ClanName;
        tmpClanInviteData.Date = Date;

        tmpList.Add(tmpClanInviteData);
        gm.gameData.clanInviteData = tmpList.ToArray();

        gm.UpdateInfoBlob();
    }

    /// <summary>
    /// Appends the invite by copy and refreshes the info blob.
    /// </summary>
    public void FriendInviteDataHandler(string data)
    {

        JSONNode jsonNode = JSON.Parse(data);

        string SenderClubName = (string)jsonNode["SenderClubName"];
        int SenderCustomerID = jsonNode["SenderCustomerID"].AsInt;
        int ReceiverCustomerID = jsonNode["ReceiverCustomerID"].AsInt;
        string ClanName = (string)jsonNode["ClanName"];

        int Date = jsonNode["Date"].AsInt;

        List<FriendInviteData> tmpList = new List<FriendInviteData>(gm.gameData.friendInviteData);
        FriendInviteData tmpFriendInviteData = new FriendInviteData();

        tmpFriendInviteData.SenderClubName = SenderClubName;
        tmpFriendInviteData.SenderCustomerID = SenderCustomerID;
        tmpFriendInviteData.ReceiverCustomerID = ReceiverCustomerID;
        tmpFriendInviteData.Date = Date;

        tmpList.Add(tmpFriendInviteData);
        gm.gameData.friendInviteData = tmpList.ToArray();

        gm.UpdateInfoBlob();
    }

    /// <summary>
    /// Uses the AjaxRequest already on this GameObject rather than adding one, so a component must
    /// be present.
    /// </summary>
    public void GetBestClansList()
    {
        AjaxRequest com = GetComponent<AjaxRequest>();
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "topClans");
        com.Post(postData, BestClansListCallback);
    }

    void BestClansListCallback(UnityWebRequest response)
    {
        // Only bestSuitedClans is taken from the reply. The not-in-club screen is then redrawn
        // with it.
        gm.gameData.bestSuitedClans = JsonUtility.FromJson<GameData>(response.downloadHandler.text).bestSuitedClans;
        DrawBestSuitedClansPage(GameObject.Find("ClubsScreen").transform.Find("Club-NotInClubScreen").gameObject);
    }

  
    /// <summary>
    /// Records the request ID and Facebook ID in parallel lists, then refreshes the badge, which
    /// counts requestID.
    /// </summary>
    public void RewardFacebookInvitersDataHandler(string data)
    {
        JSONNode jsonNode = JSON.Parse(data);
        string requestId = (string)jsonNode["requestID"];
        string facebookId = (string)jsonNode["facebookID"];

        GameManager gm = GameManager.instance;
        FacebookAcceptedInvites tmpFacebookAcceptedInvites = gm.gameData.facebookIncentiveData.acceptedInvites;
        tmpFacebookAcceptedInvites.requestID.Add(requestId);
        tmpFacebookAcceptedInvites.facebookID.Add(facebookId);

        UpdateMsgNotificationImageForFacebook();

        facebookStarted = false;
    }
}
