/*
 * Builds the club screens: the best-suited clubs list, the create-club form and its server
 * request, and the clan message feed. The list and the feed are made by filling an inactive
 * template object in the scene and cloning it. Redraws first destroy the clones that are still
 * active, and leave the inactive templates in place. Create-club choices live in the shared
 * createClan* fields. The form resets them, the option buttons change them, and CreateClan reads
 * them when posting. In the feed, each message's clanMessageID gives its clone a name, so later
 * draws add only messages not yet shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public partial class Clan : MonoBehaviour
{
    private void DrawBestSuitedClansPage(GameObject clubScreen)
    {
        GameObject bestSuitedClubObj = clubScreen.transform.Find("Club-BestClubs").gameObject;
        bestSuitedClubObj.gameObject.SetActive(true);
        // GameObject.Find only returns active objects, so the parent page is switched on above
        // before this panel is looked up by name.
        GameObject bestClubsObj = GameObject.Find("BestClubsPanel");

        GameObject bestClubsRow = bestClubsObj.transform.Find("BestClubsRow").gameObject;
        Text clubNameText = bestClubsRow.transform.Find("NameText").GetComponent<Text>();
        Text membersCountText = bestClubsRow.transform.Find("CapacityPanel/CapacityText").GetComponent<Text>();
        GameObject padlockIconObj = bestClubsRow.transform.Find("CapacityPanel/Padlock").gameObject;
        Text pointsText = bestClubsRow.transform.Find("PointsPanel").transform.Find("PointsText").GetComponent<Text>();
        Transform badge = bestClubsRow.transform.Find("Club-ClubBadge");

        bestSuitedClubObj.transform.Find("Club-BestClubHeading").GetComponentInChildren<Text>().text = Translation.GetText("club-heading");
        bestSuitedClubObj.transform.Find("Club-BestClubHeadingDescription").GetComponentInChildren<Text>().text = Translation.GetText("club-heading-description");

        // Active children are the clones from an earlier draw and are destroyed. The template row
        // is inactive after the first draw, so it is skipped. Unity runs Destroy at the end of the
        // frame.
        foreach (Transform child in bestClubsObj.transform)
        {
            if (child.gameObject.activeSelf)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        // Each pass writes one clan into the template row and then clones it, so every clone keeps
        // that clan's texts and badge. The member text is shown against a fixed 50, so 12 members
        // reads "12/50". clanType 2 shows the padlock.
        for (int i = 0; i < gm.gameData.bestSuitedClans.Length; i++)
        {
            ClanData bestClan = gm.gameData.bestSuitedClans[i];
            // Copied into a local inside the loop so that each row's click handler opens its own
            // clan's leaderboard and not the last one's.
            int clanId = bestClan.clanID;
            int clanBadgeId = bestClan.badgeID;
            clubNameText.text = bestClan.clanName;
            membersCountText.text = bestClan.numClanMembers.ToString() + "/" + 50;
            padlockIconObj.SetActive(bestClan.clanType == 2);
            pointsText.text = bestClan.clanScore.ToString();

            LoadClanBadge(clanBadgeId, badge);

            GameObject entry = UnityEngine.Object.Instantiate(bestClubsRow);
            // SetParent keeps world position by default, which can change the clone's scale under
            // the new parent, so the template's local scale is set again.
            entry.transform.SetParent(bestClubsObj.transform);
            entry.transform.localScale = bestClubsRow.transform.localScale;

            entry.GetComponent<Button>().onClick.AddListener(() => { 
                ModalController.Instance().ShowClanLeaderboardModal(clanId); 
            });
            entry.SetActive(true);
        }
        // The template is hidden after cloning, so it is not shown as a row and is skipped by the
        // cleanup above on the next draw.
        bestClubsRow.SetActive(false);

    }

    /// <summary>
    /// Resets the create-club form to its defaults and connects its option buttons and create
    /// button. The form object is switched off again at the end.
    /// </summary>
    private void DrawCreateClanPage(GameObject clubScreen)
    {
        GameObject createClanObj = clubScreen.transform.Find("Club-CreateClub").gameObject;
        GameObject typeButtonLeftObj = createClanObj.transform.Find("Club-TypeButtonLeft").gameObject;
        GameObject typeButtonRightObj = createClanObj.transform.Find("Club-TypeButtonRight").gameObject;
        GameObject trophiesButtonLeftObj = createClanObj.transform.Find("Club-TrophiesButtonLeft").gameObject;
        GameObject trophiesButtonRightObj = createClanObj.transform.Find("Club-TrophiesButtonRight").gameObject;
        GameObject badgeImageObj = createClanObj.transform.Find("Club-BadgeImage").gameObject;
        GameObject homeShirtImageObj = createClanObj.transform.Find("Club-HomeShirtImage").gameObject;
        GameObject locationBrowseButtonObj = createClanObj.transform.Find("Club-LocationBrowseButton").gameObject;
        GameObject createClanBtn = createClanObj.transform.Find("Club-CreateClubButton").gameObject;
        Sprite[] badges = GameObject.Find("MenuGlobals").GetComponent<ClanImageController>().clanBadges;

        Text countryText = createClanObj.transform.Find("Club-LocationSelected").GetComponentInChildren<Text>();
        Text typeText = createClanObj.transform.Find("Club-TypeSelected").GetComponentInChildren<Text>();
        Text trophiesText = createClanObj.transform.Find("Club-TrophiesSelected").GetComponentInChildren<Text>();

        InputField clanNameInput = createClanObj.transform.Find("Club-NameInput").GetComponent<InputField>();
        InputField clanDescriptionInput = createClanObj.transform.Find("Club-DescriptionInput").GetComponent<InputField>();

        for (int i = 1; i < badges.Length; i++)
        {
            Sprite badge = badges[i];
        }

        // The form starts on badge index 1, which matches the createClanBadge reset below.
        createClanObj.transform.Find("Club-BadgeImage").GetComponent<Image>().sprite = badges[1];

        //Update invites notification
        gm.UpdateClanMessageNotificationBlob(false, 0);

        clanNameInput.text = string.Empty;
        clanDescriptionInput.text = string.Empty;

        // Defaults for each new form: trophy option 0, country code 999 (labelled international),
        // type 0 (labelled open) and badge 1. createClanKit is not reset here.
        createClanTrophies = 0;
        trophiesText.text = "0";
        createClanCountry = 999;
        createClanType = 0;
        createClanBadge = 1;

        countryText.text = Translation.GetText("cn-international");
        typeText.text = Translation.GetText("open");
        createClanBtn.GetComponentInChildren<Text>().text = Translation.GetText("create") + " " + gm.gameData.settingsData.ClanCreatePrice;

        // Each button's earlier listeners are cleared before adding, so a redraw keeps one call
        // per click.
        typeButtonLeftObj.GetComponent<Button>().onClick.RemoveAllListeners();
        typeButtonRightObj.GetComponent<Button>().onClick.RemoveAllListeners();

        typeButtonLeftObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The cycle helpers return the label to show, and the button writes it into the
            // selected-value text.
            typeText.text = CycleClanType(OptionButtons.leftButton, true);
        });

        typeButtonRightObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            typeText.text = CycleClanType(OptionButtons.rightButton, true);
        });

		trophiesButtonLeftObj.GetComponent<Button>().onClick.RemoveAllListeners();
		trophiesButtonRightObj.GetComponent<Button>().onClick.RemoveAllListeners();

        trophiesButtonLeftObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            trophiesText.text = CycleClanTrophies(OptionButtons.leftButton, true, false);
        });

        trophiesButtonRightObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            trophiesText.text = CycleClanTrophies(OptionButtons.rightButton, true, false);
        });

        badgeImageObj.GetComponent<Button>().onClick.RemoveAllListeners();
        homeShirtImageObj.GetComponent<Button>().onClick.RemoveAllListeners();
        locationBrowseButtonObj.GetComponent<Button>().onClick.RemoveAllListeners();

        badgeImageObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            ModalController.Instance().ShowClanBadgeModal(true);
        });

        homeShirtImageObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            ModalController.Instance().ShowClanHomeKitModal(true);
        });

        locationBrowseButtonObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            ModalController.Instance().ShowClanCountriesModal(false, true, true);
        });

        createClanBtn.GetComponent<Button>().interactable = true;

		createClanBtn.GetComponent<Button>().onClick.RemoveAllListeners();

        // The name, description, trophy index and type are read when the button is clicked, not
        // when the page is drawn. Edits and cycling made after drawing are therefore sent. The
        // trophy value sent is the clanTrophies entry at the current index.
        createClanBtn.GetComponent<Button>().onClick.AddListener(() => 
        {
            CreateClan(createClanBtn, clanNameInput.text, clanTrophies[createClanTrophies], createClanType, clanDescriptionInput.text);
        });

        createClanObj.SetActive(false);
    }

    /// <summary>
    /// Sends a create-clan request only when credits cover ClanCreatePrice and the name is not
    /// empty. Otherwise it shows a toast for the empty name or a no-credits modal.
    /// </summary>
    public void CreateClan(GameObject createClanBtn, string clanName, string requiredTrophies, int clanType, string clanDescription)
    {
        if (gm.gameData.clubData.credits >= gm.gameData.settingsData.ClanCreatePrice)
        {
            if (clanName != string.Empty)
            {
                // The button is shown as pressed and made non-interactive before posting, so
                // further clicks do nothing while the request is in flight.
                createClanBtn.GetComponent<Image>().sprite = clickedButton;
                createClanBtn.GetComponent<Button>().interactable = false;

                AjaxRequest request = base.GetComponent<AjaxRequest>();
                Dictionary<string, string> postParams = new Dictionary<string, string>();
                postParams.Add("postaction", "createClan");
                postParams.Add("createClanName", clanName);
                postParams.Add("clanTrophies", requiredTrophies);
                postParams.Add("clanType", clanType.ToString());
                // Country, badge and home kit come from the shared createClan* fields, which the
                // modals and the form set, rather than from the parameters.
                postParams.Add("clanCountryCode", createClanCountry.ToString());
                postParams.Add("clanDescription", clanDescription);
                postParams.Add("clanBadgeID", createClanBadge.ToString());
                postParams.Add("clanHomeKitID", createClanKit.ToString());
                // CreateClanCallback runs when the response arrives.
                request.Post(postParams, CreateClanCallback);

            }
            else
            {
                gm.ShowToast(Translation.GetText("enter-club-name"), false);
            }
        }
        else
        {
            string modalHeading = Translation.GetText("not-enough-credits");
            string modalMessage = Translation.GetText("youre-out-of-credits-message");
            string modalBtn = Translation.GetText("go-to-shop");

            ModalController.Instance().showNoCreditsModal(modalHeading, modalMessage, modalBtn);
        }
    }

    private void CreateClanCallback(UnityEngine.Networking.UnityWebRequest response)
    {

        string responseStr = response.downloadHandler.text;

        // The same response body is read twice: once as GameData for the clan data, and once as
        // ClubData for the player's role. JsonUtility fills only fields whose names match, so one
        // body can serve both.
        gm.gameData.clanData = JsonUtility.FromJson<GameData>(response.downloadHandler.text).clanData;
        gm.gameData.clubData.clanRoleID = JsonUtility.FromJson<ClubData>(response.downloadHandler.text).clanRoleID;
        // The clan page is redrawn with the new data, and then the achievement and the purchase
        // events for both analytics services are recorded.
        gm.DrawClanPage();

        gm.AchievementAchieved(Achievement.type.TeamPlayer);

        Analytics.CustomEvent("InGamePurchase", new Dictionary<string, object>
            {
                { "Type", "CreateClan" }
            });

        AppsFlyer.trackRichEvent("InGamePurchase", new Dictionary<string, string>()
        {
            { "Type", "CreateClan" }
        });
    }


    /// <summary>
    /// Shows a donation error text from the caller as a toast.
    /// </summary>
    public void playerDonationErrorMsg(string errorMsg)
    {
        gm.ShowToast(errorMsg, false);
    }

    /// <summary>
    /// Adds message cards to the in-club scroll content. When onResume is true, every active card
    /// is destroyed first and every message is drawn again. Otherwise, only messages whose card
    /// name is not already present are added.
    /// </summary>
    public void DrawClanMessages(List<ClanMessages> messages, bool onResume)
    {
        Transform contentGameObject = GameObject.Find("ClubsScreen").transform.Find("Club-InClubScreen").transform.Find("ScrollView").transform.Find("Viewport").transform.Find("Content");

        if (onResume)
        {
            foreach (Transform child in contentGameObject)
            {
                // The templates used by GetMessageType are children of this same Content object.
                // Only active children are destroyed, so the templates must stay inactive to
                // survive.
                if (child.gameObject.activeSelf)
                {
                    UnityEngine.Object.Destroy(child.gameObject);
                }
            }
        }

        Debug.Log("Clan.DrawClanMessages() messages count: " + messages.Count);

        for (int i = 0; i < messages.Count; i++)
        {
            if (messages[i] == null) { continue; }

            ClanMessageType msgType = (ClanMessageType)messages[i].type;
            // A completed friendly with no home score is skipped, unless disableBounce is set for
            // this draw.
            if (msgType == ClanMessageType.FriendlyMatchCompleteMessage && messages[i].homeScore == null && !disableBounce)
            {
                continue;
            }

            // The card name is the key for skipping duplicates. Message ID 42 gives "Message42",
            // and a later non-resume draw that finds that child adds no second copy.
            string respectiveGameObjectName = "Message" + messages[i].clanMessageID.ToString();
            if (onResume || contentGameObject.Find(respectiveGameObjectName) == null)
            {
                // The template chosen for the message type is cloned under Content, keeping its
                // local layout (worldPositionStays false). Every fill method then works on the
                // clone's first child.
                GameObject respectiveGameObject = UnityEngine.Object.Instantiate(GetMessageType((ClanMessageType)messages[i].type, messages[i].customerID), contentGameObject, false);
                respectiveGameObject.SetActive(true);
                respectiveGameObject.name = respectiveGameObjectName;

                switch (msgType)
                {
                    case ClanMessageType.GeneralMessage:
                        fillGeneralMessage(respectiveGameObject.transform.GetChild(0).gameObject, messages[i].customerID.ToString(), messages[i].message, messages[i].clubName);
                        break;
                    case ClanMessageType.JoinMessage:
                    case ClanMessageType.LeaveMessage:
                        fillJoinLeaveMessage(respectiveGameObject.transform.GetChild(0).gameObject, messages[i].message);
                        break;
                    case ClanMessageType.DonationMessage:
                        fillDonationMessage(respectiveGameObject.transform.GetChild(0).gameObject, Util.GetClubNameOfClanMember(messages[i].customerID.ToString()), messages[i].customerID.ToString(), i.ToString(), messages[i].clanMessageID, messages[i].requestedPlayer);
                        break;
                    case ClanMessageType.SharedMatchMessage:
                        fillMatchResultsMessage(respectiveGameObject.transform.GetChild(0).gameObject, messages[i], (ClanMessageType)messages[i].type);
                        break;
                    case ClanMessageType.FriendlyMatchCompleteMessage:
                        fillMatchResultsMessage(respectiveGameObject.transform.GetChild(0).gameObject, messages[i], (ClanMessageType)messages[i].type);
                        break;
                    case ClanMessageType.FriendlyRequestedMessage:
                        fillHostedFriendlyMessage(respectiveGameObject.transform.GetChild(0).gameObject, messages[i], false);
                        break;
                    case ClanMessageType.FriendlyStartedMessage:
                        fillMatchResultsMessage(respectiveGameObject.transform.GetChild(0).gameObject, messages[i], (ClanMessageType)messages[i].type);
                        break;
                    case ClanMessageType.PromoteMessage:
                        FillPromoteMessage(respectiveGameObject.transform.GetChild(0).gameObject, messages[i].message);
                        break;
                    case ClanMessageType.DemoteMessage:
                        FillDemoteMessage(respectiveGameObject.transform.GetChild(0).gameObject, messages[i].message);
                        break;
                    case ClanMessageType.KickMessage:
                        FillKickMessage(respectiveGameObject.transform.GetChild(0).gameObject, messages[i].message);
                        break;
                }
                // Newly added cards play the bounce animation unless disableBounce is set. The
                // flag is cleared after the loop, so it affects only one draw.
                if (!disableBounce)
                {
                    respectiveGameObject.GetComponentInChildren<Animator>().SetTrigger("startbounce");
                }
            }
        }
        disableBounce = false;

        UpdateMessageDate();
    }

    /// <summary>
    /// Scales an object from its current scale toward targetScale over about 0.5 seconds. time
    /// advances by deltaTime/0.5 each frame. At 60 fps that is about 0.033 per frame, or roughly 30
    /// frames.
    /// </summary>
    IEnumerator ExpandMessage(GameObject messageBox, Vector3 targetScale)
    {
        var oldScale = messageBox.transform.localScale;
        float scaleDuration = 0.5f;
        float time = 0f;
        while (time < 1f)
        {
            messageBox.transform.localScale = Vector3.Lerp(oldScale, targetScale, time);
            yield return null;
            time += Time.deltaTime / scaleDuration;
        }
    }

    /// <summary>
    /// Maps a message type to its inactive template under Content. Types without a template return
    /// null. Started and completed friendlies share one template.
    /// </summary>
    private GameObject GetMessageType(ClanMessageType type, int customerID)
    {
        GameObject contentGameObject = GameObject.Find("Club-InClubScreen").transform.Find("ScrollView").transform.Find("Viewport").transform.Find("Content").gameObject;
        switch (type)
        {
            case ClanMessageType.GeneralMessage:
                {
                    // A general message uses the right-hand bubble when its customerID equals the
                    // string stored under this PlayerPrefs key, and the left-hand bubble
                    // otherwise.
                    if (PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk") == customerID.ToString())
                    {
                        return contentGameObject.transform.Find("MessageRight").gameObject;
                    }
                    else
                    {
                        return contentGameObject.transform.Find("MessageLeft").gameObject;
                    }
                }
            case ClanMessageType.JoinMessage:
                return contentGameObject.transform.Find("MessageJoin").gameObject;
            case ClanMessageType.LeaveMessage:
                return contentGameObject.transform.Find("MessageLeave").gameObject;
            case ClanMessageType.DonationMessage:
                return contentGameObject.transform.Find("MessageRequestPlayer").gameObject;
            case ClanMessageType.FriendlyMatchCompleteMessage:
                return contentGameObject.transform.Find("MessageFriendlyCompleted").gameObject;
            case ClanMessageType.SharedMatchMessage:
                return contentGameObject.transform.Find("MessageSharedFixture").gameObject;
            case ClanMessageType.FriendlyRequestedMessage:
                return contentGameObject.transform.Find("MessageFriendlyMatchRequest").gameObject;
            case ClanMessageType.FriendlyStartedMessage:
                return contentGameObject.transform.Find("MessageFriendlyCompleted").gameObject;
            case ClanMessageType.PromoteMessage:
                return contentGameObject.transform.Find("MessagePromote").gameObject;
            case ClanMessageType.DemoteMessage:
                return contentGameObject.transform.Find("MessageDemote").gameObject;
            case ClanMessageType.KickMessage:
                return contentGameObject.transform.Find("MessageKick").gameObject;
            default:
                return null;
        }
    }

    private void fillGeneralMessage(GameObject messageGameObject, string customerID, string messageText, string clubName)
    {
        // The club name is clickable and opens that customer's profile. The ID string is parsed to
        // an int only when clicked.
        messageGameObject.transform.Find("Message-ClubName").GetComponent<Button>().onClick.AddListener(() =>
        {
            ModalController.Instance().ProfileHandler(int.Parse(customerID));
        });

        messageGameObject.transform.Find("Message-Text").GetComponent<Text>().text = messageText;
        messageGameObject.transform.Find("Message-ClubName").GetComponent<Text>().text = clubName;

        // The bubble's height is set in a coroutine, after the text has been assigned.
        StartCoroutine(SetMessageHeight(messageGameObject.GetComponent<SpriteRenderer>(), messageGameObject.GetComponent<RectTransform>()));
    }

    /// <summary>
    /// Waits 0.3 seconds rather than reading the rect in the same frame, and then sizes the sprite
    /// to the rect's height plus 15. A rect 80 high gives a sprite 95 high, and the width is kept.
    /// </summary>
    private IEnumerator SetMessageHeight(SpriteRenderer image, RectTransform rect)
    {
        yield return new WaitForSeconds(0.3f);

        image.size = new Vector2(image.size.x, rect.sizeDelta.y + 15);
    }

    private void fillJoinLeaveMessage(GameObject messageGameObject, string messageText)
    {
        messageGameObject.GetComponentInChildren<Text>().text = messageText;
    }

    private void FillPromoteMessage(GameObject messageGameObject, string messageText)
    {
        messageGameObject.GetComponentInChildren<Text>().text = messageText;
    }

    private void FillDemoteMessage(GameObject messageGameObject, string messageText)
    {
        messageGameObject.GetComponentInChildren<Text>().text = messageText;
    }

    private void FillKickMessage(GameObject messageGameObject, string messageText)
    {
        messageGameObject.GetComponentInChildren<Text>().text = messageText;
    }

    /// <summary>
    /// Fills a friendly-match request card and connects its join or watch button. The only call in
    /// DrawClanMessages passes hasStarted as false.
    /// </summary>
    private void fillHostedFriendlyMessage(GameObject messageGameObject, ClanMessages clanMessage, bool hasStarted)
    {
        PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

        messageGameObject.transform.Find("PlayerName").GetComponent<Text>().text = clanMessage.clubName;
        messageGameObject.transform.Find("FriendlyUserMessagePanel").GetComponentInChildren<Text>().text = clanMessage.message;

        messageGameObject.transform.Find("PointsPanel").Find("GamePoints").GetComponent<Text>().text = clanMessage.gamePoints.ToString();

        messageGameObject.transform.Find("FriendlyMatchText").GetComponent<Text>().text = Translation.GetText("fixture-lookingforfriendly-title");

        // The club ID is written into a hidden text and parsed back as a long further down, so
        // that value is what the button handlers receive.
        messageGameObject.transform.Find("PlayerClubIDHidden").GetComponent<Text>().text = clanMessage.clubID.ToString();


        GameObject friendlyMatchButton = messageGameObject.transform.Find("FriendlyMatchButton").gameObject;
        GameObject friendlyMatchButtonDisabled = messageGameObject.transform.Find("FriendlyMatchButtonDisabled").gameObject;
        // With a bet, both the enabled and disabled buttons show the amount and the join label,
        // and the plain text is hidden. Without a bet (0 or less), the coin, amount and bet label
        // are hidden and the plain text shows the join label.
        if (clanMessage.betAmount > 0)
        {
            friendlyMatchButton.transform.Find("AmountText").GetComponent<Text>().text = clanMessage.betAmount.ToString();
            friendlyMatchButton.transform.Find("BetText").GetComponent<Text>().text = Translation.GetText("fixture-join");

            friendlyMatchButtonDisabled.transform.Find("AmountText").GetComponent<Text>().text = clanMessage.betAmount.ToString();
            friendlyMatchButtonDisabled.transform.Find("BetText").GetComponent<Text>().text = Translation.GetText("fixture-join");

            friendlyMatchButton.transform.Find("Text").gameObject.SetActive(false);
            friendlyMatchButtonDisabled.transform.Find("Text").gameObject.SetActive(false);

        }
        else
        {
            friendlyMatchButton.transform.Find("BetText").gameObject.SetActive(false);
            friendlyMatchButton.transform.Find("AmountText").gameObject.SetActive(false);
            friendlyMatchButton.transform.Find("CoinImage").gameObject.SetActive(false);

            friendlyMatchButtonDisabled.transform.Find("BetText").gameObject.SetActive(false);
            friendlyMatchButtonDisabled.transform.Find("AmountText").gameObject.SetActive(false);
            friendlyMatchButtonDisabled.transform.Find("CoinImage").gameObject.SetActive(false);

            string joinfriendlyText = Translation.GetText("fixture-join");
            friendlyMatchButton.transform.Find("Text").GetComponent<Text>().text = joinfriendlyText;
            friendlyMatchButtonDisabled.transform.Find("Text").GetComponent<Text>().text = joinfriendlyText;
        }

        // Disable button if it's their own message or they don't have enough credits to join friendly
        if (clanMessage.customerID.ToString() == PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk") || gm.gameData.clubData.credits < clanMessage.betAmount)
        {
            friendlyMatchButton.SetActive(false);
            friendlyMatchButtonDisabled.SetActive(true);
        }
        else
        {
            long clubID = long.Parse(messageGameObject.transform.Find("PlayerClubIDHidden").GetComponent<Text>().text);

            // Change button to 'watch' if the match has started already
            if (hasStarted)
            {
                friendlyMatchButtonDisabled.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("fixture-watch");
                friendlyMatchButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("fixture-watch");

                // Listeners are cleared before adding, so exactly one handler runs. The closures
                // capture this message and the parsed club ID.
                friendlyMatchButton.GetComponent<Button>().onClick.RemoveAllListeners();
                friendlyMatchButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    mp.SpectateMatch(clanMessage.roomID, GameType.Friendly, clubID);
                });
            }
            else
            {
                friendlyMatchButton.GetComponent<Button>().onClick.RemoveAllListeners();
                friendlyMatchButton.GetComponent<Button>().onClick.AddListener(() => mp.JoinFriendlyGame(clubID, clanMessage.roomID, clanMessage.betAmount));
            }
        }
    }

    /// <summary>
    /// Fills a shared-match or friendly-match card with titles, badges, names, scores and team
    /// colours, and connects its watch button. Started friendlies hide the scores and offer
    /// spectating. Other cards offer a replay only while the fixture is under three days old.
    /// </summary>
    private void fillMatchResultsMessage(GameObject messageGameObject, ClanMessages clanMessage, ClanMessageType messageType)
    {
        GameObject bottomBar = messageGameObject.transform.Find("BottomBar").gameObject;
        Text matchResultsText = messageGameObject.transform.Find("MatchResultsText").GetComponent<Text>();

        // check if live or finished
        if ((messageType == ClanMessageType.FriendlyStartedMessage) || (messageType == ClanMessageType.FriendlyMatchCompleteMessage))
        {
            matchResultsText.text = Translation.GetText("fixture-friendlymatchinprogress-title");

            if (messageType == ClanMessageType.FriendlyMatchCompleteMessage)
            {
                matchResultsText.text = Translation.GetText("fixture-friendlymatchresult-title");
            }
        }
        else
        {
            matchResultsText.text = clanMessage.clubName + " " + Translation.GetText("fixture-sharedmatch-title");

            // For shared matches, the key is the card child's name plus the fixture ID. A child
            // named X and fixture 77 give "X_77". The renamed object is not the one cloned later,
            // so the same fixture always produces the same key.
            string fingerprint = messageGameObject.name + "_" + clanMessage.fixtureID;

            // Initial safety checks
            if (sharedResultsDictionary == null)
            {
                sharedResultsDictionary = new Dictionary<string, GameObject>();
            }
            // If this fixture was already shared, the earlier card's parent (its whole clone) is
            // destroyed and its entry replaced. Only the newest card per fixture stays.
            if (sharedResultsDictionary.ContainsKey(fingerprint))
            {
                GameObject oldMessage = sharedResultsDictionary[fingerprint];
                if (oldMessage != null)
                {
                    UnityEngine.Object.Destroy(oldMessage.transform.parent.gameObject);
                }
                sharedResultsDictionary.Remove(fingerprint);
            }

            messageGameObject.name = fingerprint;
            sharedResultsDictionary.Add(fingerprint, messageGameObject);
        }
        if (messageType == ClanMessageType.SharedMatchMessage)
        {
            messageGameObject.transform.Find("SharedFixtureUserText").transform.Find("Text").GetComponent<Text>().text = clanMessage.message;
        }

        LoadClanBadge(clanMessage.homeBadgeID, messageGameObject.transform.Find("HomeBadge"));
        LoadClanBadge(clanMessage.awayBadgeID, messageGameObject.transform.Find("AwayBadge"));

        messageGameObject.transform.Find("AwayTeam").GetComponent<Text>().text = clanMessage.awayClubName;
        messageGameObject.transform.Find("HomeTeam").GetComponent<Text>().text = clanMessage.homeClubName;
        messageGameObject.transform.Find("AwayTeam").GetComponent<Text>().text = clanMessage.awayClubName;

        // A started match has no score yet, so both score texts and the image between them are
        // hidden.
        if (messageType == ClanMessageType.FriendlyStartedMessage)
        {
            messageGameObject.transform.Find("HomeScore").gameObject.SetActive(false);
            messageGameObject.transform.Find("AwayScore").gameObject.SetActive(false);
            messageGameObject.transform.Find("Image (1)").gameObject.SetActive(false);
        }
        else
        {
            messageGameObject.transform.Find("HomeScore").GetComponent<Text>().text = clanMessage.homeScore;
            messageGameObject.transform.Find("AwayScore").GetComponent<Text>().text = clanMessage.awayScore;
        }
        messageGameObject.transform.Find("HomeClan").GetComponent<Text>().text = clanMessage.homeClanName;
        messageGameObject.transform.Find("AwayClan").GetComponent<Text>().text = clanMessage.awayClanName;

        if (messageType == ClanMessageType.FriendlyStartedMessage) // Match started
        {
            long clubID = long.Parse(clanMessage.clubID.ToString());
            bottomBar.transform.Find("FixtureWatchButton").GetComponent<Button>().onClick.AddListener(() => GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().SpectateMatch(clanMessage.roomID, GameType.Friendly, clubID));
        }
        else if (clanMessage.fixtureDate != null)
        {
            // Age is measured from the parsed fixture date to the current UTC time. A fixture two
            // days old gets a replay button, and one four days old gets a white-tinted button that
            // shows a "replay not available" toast.
            DateTime fixtureDate = DateTime.Parse(clanMessage.fixtureDate);
            TimeSpan offset = DateTime.UtcNow - fixtureDate;
            PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

            if (offset < new TimeSpan(3, 0, 0, 0))
            {
                bottomBar.transform.Find("FixtureWatchButton").GetComponent<Button>().onClick.AddListener(() => mp.PlayReplay(clanMessage.ParsedFixtureID, clanMessage.roomID));
            }
            else
            {
                bottomBar.transform.Find("FixtureWatchButton").GetComponent<SpriteRenderer>().color = Color.white;
                bottomBar.transform.Find("FixtureWatchButton").GetComponent<Button>().onClick.AddListener(() => gm.ShowToast(Translation.GetText("fixture-replay-not-available"), false));
            }
        }

        // Colours the home and away sides from their kit IDs, using the named backgrounds and team
        // texts.
        SetClanMessageTeamColours(messageGameObject, clanMessage.homeKitID, "homeback", "HomeTeam");
        SetClanMessageTeamColours(messageGameObject, clanMessage.awayKitID, "awayback", "AwayTeam");

        bottomBar.transform.Find("FixtureWatchButton").Find("FixtureWatchText").GetComponent<Text>().text = Translation.GetText("fixture-watch");
        bottomBar.transform.Find("Views").GetComponent<Text>().text = clanMessage.views.ToString() + " " + Translation.GetText("fixture-views");
    }
}
