/*
 * Builds the TV modal's fixture list for one arena level and opens the clan leaderboard modal,
 * backed by a per-clan cache of JSON text. ShowTVFixtureListPanel wraps the level into 1–9 and
 * destroys the previous rows. It points the arrow buttons back at itself with the level one lower
 * or higher. When fixture data is present it builds a visible row inside the scroll content and a
 * separate hitbox row in the fixtures panel for each matching fixture. For the leaderboard,
 * ShowClanLeaderboardModal builds the modal once and calls GetClanLeaderboardData, which either
 * reuses the clanLeaderboardData entry or posts a request. The request's callback stores the reply
 * and then shows the INFO tab.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class ModalController : MonoBehaviour {

    void ShowTVFixtureListPanel(int ArenaLevel)
    {
        //loop through certan ArenaLevels
        //9 is highest it goes, 1 is lowest, loop back around
        if (ArenaLevel > 9) ArenaLevel = 1;
        if (ArenaLevel < 1) ArenaLevel = 9;

        //clean up old fixtures
        for (int i = 1; i < 21; i++)
        {
            // Only names 1 through 20 are searched, which matches the naming below because
            // fixtureStringCounter numbers the rows from 1 with no gaps.
            if (GameObject.Find("TVModalFixture" + i) != null)
            {
                Destroy(GameObject.Find("TVModalFixture" + i));
            }

            if (GameObject.Find("TVModalHitbox" + i) != null)
            {
                Destroy(GameObject.Find("TVModalHitbox" + i));
            }
        }

        //set up the ArenaLevel text label
        GameObject.Find("TVArenaLevel").GetComponent<Text>().text = Util.GetArenaLevelName(ArenaLevel);

        //set up the left Arrow
        GameObject.Find("TVButtonLeft").GetComponent<Button>().onClick.RemoveAllListeners();
        // RemoveAllListeners comes first so that repeated calls do not stack handlers. The lambda
        // captures the already wrapped ArenaLevel, so the next call's argument is always one step
        // from a valid level.
        GameObject.Find("TVButtonLeft").GetComponent<Button>().onClick.AddListener(() => ShowTVFixtureListPanel(ArenaLevel - 1));

        //set up the right Arrow
        GameObject.Find("TVButtonRight").GetComponent<Button>().onClick.RemoveAllListeners();
        GameObject.Find("TVButtonRight").GetComponent<Button>().onClick.AddListener(() => ShowTVFixtureListPanel(ArenaLevel + 1));

        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        var clan = GameObject.Find("Clan").GetComponent<Clan>();

        var tvModal = GameObject.Find("TVModal").transform;
        var tabsPanel = tvModal.transform.Find("TabsPanel");
        Transform bottomPanel = tvModal.transform.Find("BottomPanel");
        GameObject loadingPanel = bottomPanel.transform.Find("LoadingPanel").gameObject;
        GameObject scrollView = bottomPanel.transform.Find("FixturesScrollView").gameObject;
        // Current time in whole seconds since the epochStart field (UTC), shifted by the game
        // manager's server time offset. It is used both for the replay window and for the
        // displayed time distance.
        var now = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds + gm.serverTimeDifference;
        string time = string.Empty;
        var fixtureStringCounter = 1;
        var fixturesPanel = scrollView.transform.Find("FixturesPanel");

        // The field tvFixtureData only gates between the list and the loading panel; the rows
        // themselves are read from gm.gameData.tvFixtureData.
        if (tvFixtureData != null)
        {            
            loadingPanel.SetActive(false);
            // Half of the scroll view's height is passed on as the height argument for the modal
            // contents.
            float modalHeight = scrollView.GetComponent<RectTransform>().sizeDelta.y / 2;

            GameObject content = modalContentManager.GetModalContents(8, modalHeight);            
            StartCoroutine(SetupModalScrollArea(content, scrollView, 8));

            //fill content
            //Go through the list of fixtures, check if in TV fixtureArea of ArenaLevel
            DestroyOldModalHitBoxes(fixturesPanel);
            // title is never changed, so every row's TitleText is set to an empty string.
            var title = string.Empty;
            for (int counter = 0; counter < gm.gameData.tvFixtureData.Length; counter++)
            {
                if (gm.gameData.tvFixtureData[counter].ArenaLevel == ArenaLevel)
                {                    
                    // The visible row goes into the scrolling content and the clickable hitbox
                    // into fixturesPanel. RemoteButtonAnimator links each hitbox button to the
                    // animator on the matching visible button.
                    GameObject clone = Instantiate(GetModalPrefab(fixtureRow), content.transform, false);
                    GameObject cloneHitbox = Instantiate(GetModalPrefab(fixtureRowHitbox), fixturesPanel.transform, false);
                    clone.name = "TVModalFixture" + fixtureStringCounter;
                    cloneHitbox.name = "TVModalHitbox" + fixtureStringCounter;
                    clone.transform.Find("TitleText").GetComponent<Text>().text = title;
                    clone.transform.Find("ScoreText").GetComponent<Text>().text = gm.gameData.tvFixtureData[counter].HomeScore + " - " + gm.gameData.tvFixtureData[counter].AwayScore;
                    clone.transform.Find("HomeManagerPanel").Find("HomeManagerName").GetComponent<Text>().text = gm.gameData.tvFixtureData[counter].HomeManagerName;
                    clone.transform.Find("HomeManagerPanel").Find("HomeClanName").GetComponent<Text>().text = gm.gameData.tvFixtureData[counter].HomeClanName;
                    clone.transform.Find("HomeManagerPanel").Find("HomeManagerPoints").GetComponent<Text>().text = Util.NumberFormatter(gm.gameData.tvFixtureData[counter].HomeGamePoints);
                    LoadClanBadge(gm.gameData.tvFixtureData[counter].HomeBadgeID, clone.transform.Find("HomeManagerPanel").Find("HomeManagerBadge"));
                    clone.transform.Find("HomeFormation").GetComponent<Text>().text = Util.getFormationName(gm.gameData.tvFixtureData[counter].HomeFormationID);

                    clone.transform.Find("AwayManagerPanel").Find("AwayManagerName").GetComponent<Text>().text = gm.gameData.tvFixtureData[counter].AwayManagerName;
                    clone.transform.Find("AwayManagerPanel").Find("AwayClanName").GetComponent<Text>().text = gm.gameData.tvFixtureData[counter].AwayClanName;
                    clone.transform.Find("AwayManagerPanel").Find("AwayManagerPoints").GetComponent<Text>().text = Util.NumberFormatter(gm.gameData.tvFixtureData[counter].AwayGamePoints);
                    LoadClanBadge(gm.gameData.tvFixtureData[counter].AwayBadgeID, clone.transform.Find("AwayManagerPanel").Find("AwayManagerBadge"));
                    clone.transform.Find("AwayFormation").GetComponent<Text>().text = Util.getFormationName(gm.gameData.tvFixtureData[counter].AwayFormationID);
                    // Copied into locals so that the watch lambda keeps this fixture's IDs rather
                    // than reading the data again when clicked.
                    var fixtureId = gm.gameData.tvFixtureData[counter].ParsedFixtureID;
                    var roomId = gm.gameData.tvFixtureData[counter].RoomID;
                    Transform fixtureWatchButton = clone.transform.Find("FixtureWatchButton");
                    Transform fixtureShareButton = clone.transform.Find("FixtureShareButton");
                    Transform replayNotAvailableText = clone.transform.Find("ReplayNotAvailable");
                    Transform fixtureShareButtonDisabled = clone.transform.Find("FixtureShareButtonDisabled");
                    Transform clickButtonTrans = cloneHitbox.transform.Find("FixtureWatchButton");
                    Transform clickShareButtonTrans = cloneHitbox.transform.Find("FixtureShareButton");
                    Transform clickShareDisabledButtonTrans = cloneHitbox.transform.Find("FixtureShareButtonDisabled");

                    var homekit = gm.GetKitData(gm.gameData.tvFixtureData[counter].HomeKitID);
                    var awaykit = gm.GetKitData(gm.gameData.tvFixtureData[counter].AwayKitID);
                    // The background is tinted with the kit's TextColour only when kit data is
                    // found; otherwise the prefab's colour stays.
                    if (homekit !=null)clone.transform.Find("HomeManagerPanel/HomeManagerBackground").GetComponent<SpriteRenderer>().color = Util.HexToColour(homekit.TextColour);
                    if (awaykit != null) clone.transform.Find("AwayManagerPanel/AwayManagerBackground").GetComponent<SpriteRenderer>().color = Util.HexToColour(awaykit.TextColour);
                    var timeSinceFixture = now - gm.gameData.tvFixtureData[counter].FixtureTime;
                    // 259200 is 3 × 86400 seconds. A fixture time later than now gives a negative
                    // difference and also takes this branch.
                    if (timeSinceFixture < 259200)//3days
                    {
                        replayNotAvailableText.gameObject.SetActive(false);
                        // The watch handler starts the replay through PhotonMultiplayer and then
                        // closes every modal.
                        PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
                        clickButtonTrans.GetComponent<Button>().onClick.AddListener(() => {
                            mp.PlayReplay(fixtureId, roomId);
                            closeAllModals();
                        });
                        clickButtonTrans.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(fixtureWatchButton.GetComponent<Animator>());

                        fixtureWatchButton.Find("FixtureWatchText").GetComponent<Text>().text = Translation.GetText("fixture-watch");
                        clone.transform.Find("FixtureShareButtonDisabled").Find("FixtureShareText").GetComponent<Text>().text = Translation.GetText("fixture-share");
                        clone.transform.Find("FixtureShareButton").Find("FixtureShareText").GetComponent<Text>().text = Translation.GetText("fixture-share");
                        // Share controls are shown only when the player belongs to a clan (clanID
                        // above 0); otherwise all four share objects, visible and hitbox, are
                        // hidden.
                        if (gm.gameData.clanData.clanID > 0)
                        {
                            // A per-iteration copy is needed because C# shares one for-loop
                            // variable across iterations. Capturing counter directly would make
                            // every share button read the index left over after the loop.
                            int Fixture = counter;

                            // showFixtureShareButton chooses between the working share pair and
                            // the disabled pair; the pair not chosen is hidden, both visual and
                            // hitbox.
                            if (showFixtureShareButton)
                            {
                                clickShareButtonTrans.GetComponent<Button>().onClick.AddListener(() => ShowShareFixtureModal(gm.gameData.tvFixtureData[Fixture].ParsedFixtureID));
                                clickShareButtonTrans.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(fixtureShareButtonDisabled.GetComponent<Animator>());
                                fixtureShareButtonDisabled.gameObject.SetActive(false);
                                clickShareDisabledButtonTrans.gameObject.SetActive(false);
                            } else
                            {
                                clickShareDisabledButtonTrans.GetComponent<Button>().onClick.AddListener(() => disabledShareFixture());
                                clickShareDisabledButtonTrans.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(fixtureShareButtonDisabled.GetComponent<Animator>());
                                fixtureShareButton.gameObject.SetActive(false);
                                clickShareButtonTrans.gameObject.SetActive(false);
                            }
                            
                        } else
                        {
                            fixtureShareButton.gameObject.SetActive(false);
                            clickShareButtonTrans.gameObject.SetActive(false);
                            fixtureShareButtonDisabled.gameObject.SetActive(false);
                            clickShareDisabledButtonTrans.gameObject.SetActive(false);
                        }

                    } else 
                    {
                        // Past the three-day window only the "replay not available" text remains,
                        // and every watch and share object is hidden.
                        fixtureWatchButton.gameObject.SetActive(false);
                        clickButtonTrans.gameObject.SetActive(false);
                        fixtureShareButton.gameObject.SetActive(false);
                        clickShareButtonTrans.gameObject.SetActive(false);
                        fixtureShareButtonDisabled.gameObject.SetActive(false);
                        clickShareDisabledButtonTrans.gameObject.SetActive(false);
                        replayNotAvailableText.GetComponent<Text>().text = Translation.GetText("fixture-replay-not-available");
                    }

                    // The absolute value lets past and future fixtures use the same breakdown.
                    // Example: 90061 seconds gives days 1, then 3661 left, hours 1, then 61 left,
                    // minutes 1, seconds 1.
                    float timeLeft = Mathf.Abs(gm.gameData.tvFixtureData[counter].FixtureTime - now);
                    float days = Mathf.Floor(timeLeft / 86400);
                    timeLeft -= days * 86400;
                    float hours = Mathf.Floor(timeLeft / (3600)) % 24;
                    timeLeft -= hours * 3600;
                    float minutes = Mathf.Floor(timeLeft / 60) % 60;
                    timeLeft -= minutes * 60;
                    float seconds = Mathf.Floor(timeLeft % 60);
                    // The format narrows as units reach zero. Days above zero show days and hours,
                    // as in "1 Days 1 H" for the example above. Otherwise hours and minutes are
                    // shown, then minutes and seconds when hours is 0 (125 s shows as 2 Min 5
                    // sec), and seconds alone when minutes is also 0.
                    if (days == 0)
                    {
                        time = hours + " " + Translation.GetText("string-time-H") + " " + minutes + " " + Translation.GetText("string-time-Min");

                        if (hours == 0)
                        {
                            time = minutes + " " + Translation.GetText("string-time-Min") + " " + seconds + " " + Translation.GetText("string-time-sec");
                            if (minutes == 0)
                            {
                                time = seconds + " " + Translation.GetText("string-time-sec") + " ";
                            }
                        }
                    } else
                    {
                        time =  days + " " + Translation.GetText("string-time-Days") + " " + hours + " " + Translation.GetText("string-time-H");
                    }

                    clone.transform.Find("GameDate").GetComponent<Text>().text = time;
                    //home players
                    var playerIDs = gm.gameData.tvFixtureData[counter].HomePlayerDataIDs.Split(',');
                    GameObject homePlayersPanel = clone.transform.Find("HomePlayers").gameObject;
                    // Exactly five rows are always made, so HomePlayerDataIDs must split into at
                    // least five integer strings. Fewer entries throw IndexOutOfRangeException,
                    // and non-numeric entries throw from Convert.ToInt32.
                    for (int i = 0; i < 5; i++)  //5 players listed
                    {
                        GameObject playerClone = Instantiate(GetModalPrefab(playerRow), homePlayersPanel.transform, false);                        
                        playerClone.transform.Find("PlayerName").GetComponent<Text>().text = gm.getPlayerName(Convert.ToInt32(playerIDs[i]));
                    }
                    //away players
                    playerIDs = gm.gameData.tvFixtureData[counter].AwayPlayerDataIDs.Split(',');
                    GameObject awayPlayersPanel = clone.transform.Find("AwayPlayers").gameObject;

                    for (int i = 0; i < 5; i++)  //5 players listed
                    {
                        GameObject playerClone = Instantiate(GetModalPrefab(playerRow), awayPlayersPanel.transform, false);
                        // Away names are right-aligned so that the two columns mirror each other.
                        playerClone.transform.Find("PlayerName").GetComponent<Text>().alignment = TextAnchor.MiddleRight;
                        playerClone.transform.Find("PlayerName").GetComponent<Text>().text = gm.getPlayerName(Convert.ToInt32(playerIDs[i]));
                    }
                    //get next fixture
                    fixtureStringCounter++;
                }
            }
        }
        else
        {
            // Old rows have already been destroyed above, so while data is missing only the
            // loading panel shows.
            loadingPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Remove followed by Add overwrites any existing entry for clanID. Remove on a missing key
    /// does nothing, so Add never meets a duplicate here.
    /// </summary>
    public void ReplaceCachedClanLeaderboardData(int clanID, string jsonData)
    {
        if (null == clanLeaderboardData)
        {
            clanLeaderboardData = new Dictionary<int, string>();
        }
        clanLeaderboardData.Remove(clanID);
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        clanLeaderboardData.Add(clanID, jsonData);
    }

    /// <summary>
    /// The dictionary is created lazily here as well. This lets callers, including
    /// GetClanLeaderboardDataCallback, use clanLeaderboardData right after this check without a
    /// null test.
    /// </summary>
    bool HasClanLeaderboardDataKey(int clanID)
    {
        if (null == clanLeaderboardData)
        {
            clanLeaderboardData = new Dictionary<int, string>();
        }
        return clanLeaderboardData.ContainsKey(clanID);
    }

    /// <summary>
    /// On a cache hit the INFO tab is shown straight away. On a miss, an AjaxRequest component is
    /// added to this GameObject for each request and the reply goes to
    /// GetClanLeaderboardDataCallback.
    /// </summary>
    void GetClanLeaderboardData(int clanID)
    {
        if (!HasClanLeaderboardDataKey(clanID))
        {
            AjaxRequest ajaxRequest = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("postaction", "clanleaderboarddata");
            parameters.Add("clanId", clanID.ToString());
            ajaxRequest.Post(parameters, GetClanLeaderboardDataCallback);
        }
        else
        {
            ShowClanLeaderboard(clanID, (int)LeaderboardTabMode.INFO_TAB);
        }
    }

    /// <summary>
    /// The cache key comes from the reply's ClanID field, not from the ID that was requested. If an
    /// entry already exists for that ID, it is kept and the new text is dropped, so the first
    /// stored reply wins.
    /// </summary>
    void GetClanLeaderboardDataCallback(UnityWebRequest response)
    {
        Util.DebugLog("###GetClanLeaderboardDataCallback()");
        JSONNode clandataJSON = JSON.Parse(response.downloadHandler.text);
        int clanID = clandataJSON["ClanID"].AsInt;
        if (!HasClanLeaderboardDataKey(clanID))
        {
            clanLeaderboardData.Add(clanID, response.downloadHandler.text);
        }
        ShowClanLeaderboard(clanID, (int)LeaderboardTabMode.INFO_TAB);
    }

    void HideAllModals()
    {
        // Each window is only deactivated; modalStack itself is left unchanged.
        foreach (GameObject modalWindow in modalStack)
        {
            modalWindow.SetActive(false);
        }
    }
    
    /// <summary>
    /// The modal is built only when no object named LeaderboardClanModal exists; if one is already
    /// open, the call does nothing, even for a different clanID.
    /// </summary>
    public void ShowClanLeaderboardModal(int clanID)
    {
        Util.DebugLog("###ShowClanLeaderboardModal()");
        
        GameObject modalObject = GameObject.Find("LeaderboardClanModal");
        if (null == modalObject)
        {
            modalObject = displayModal(GetModalPrefab(clanModal), Translation.GetText("club"), 1, true);
            modalObject.name = "LeaderboardClanModal";
            var tabsPanel = modalObject.transform.Find("TabsPanel");
            Transform bottomPanel = modalObject.transform.Find("BottomPanel");
            // The bottom panel starts hidden and the loading panel visible until the data fetch at
            // the end leads to ShowClanLeaderboard.
            bottomPanel.gameObject.SetActive(false);
            var infoButton = tabsPanel.Find("InfoButton").GetComponent<Button>();
            infoButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("string-info");
            // Both tab listeners capture the clanID given here, so the tabs stay bound to this
            // clan for the life of the modal object.
            infoButton.onClick.AddListener(() => ShowClanLeaderboard(clanID, (int)LeaderboardTabMode.INFO_TAB));
            var packButton = tabsPanel.Find("PackButton").GetComponent<Button>();
            packButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("string-pack");
            packButton.onClick.AddListener(() => ShowClanLeaderboard(clanID, (int)LeaderboardTabMode.PACK_TAB));
            GameObject loadingPanel = modalObject.transform.Find("LoadingPanel").gameObject;
            loadingPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("loading") + "...";
            loadingPanel.SetActive(true);
            // This comes last so that a cache hit, which calls ShowClanLeaderboard at once, finds
            // the tabs and loading panel already set up.
            GetClanLeaderboardData(clanID);
        }
    }

}
