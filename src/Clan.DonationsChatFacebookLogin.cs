/*
 * Builds and refreshes the clan screen's donation cards, chat messages and social panels.
 * drawDonationCard draws each card's progress bar and runs an ordered chain of checks against
 * config tables and saved game data, which decides whether the donate button sends a donation or
 * shows the reason it can't; fillDonationMessage calls it after filling the card. Update drives
 * the recurring work: it sends the text of a finished touch keyboard, rewrites message age labels
 * about every ten seconds, and recomputes the scrollable height, which starts a delayed coroutine
 * that moves the camera. The delete coroutines take entries out of clanMessages at once, then
 * bounce and destroy the matching objects half a second apart. The Facebook methods switch which
 * social containers are active, log the player in and report sent invites to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public partial class Clan : MonoBehaviour
{
    /// <summary>
    /// Tints the named background sprite with the kit's text colour and turns the named Text black
    /// when that colour is light. A kitID of 0 or below, or a kit with no data, leaves both
    /// untouched, and a dark colour leaves the text at whatever colour it already had.
    /// </summary>
    private void SetClanMessageTeamColours(GameObject messageGameObject, int kitID, string backgroundObjName, string textName)
    {
        if (kitID > 0)
        {
            KitData kitData = this.gm.GetKitData(kitID);
            if (kitData != null)
            {
                Color textColour = Util.HexToColour(kitData.TextColour);
                messageGameObject.transform.Find(backgroundObjName).GetComponent<SpriteRenderer>().color = textColour;

                //If the text colour is too white, colour it in a nice black
                if (textColour.grayscale > 0.65f)//At this %, the text would be very hard to read, and thus not show the correct team colours
                {
                    messageGameObject.transform.Find(textName).GetComponent<Text>().color = Color.black;
                }
            }
        }
    }

    /// <summary>
    /// The card receives its PlayerData before anything else because drawDonationCard reads the
    /// data back from this PlayerCard component. The customer id is stored by renaming the first
    /// child of the CustomerID object.
    /// </summary>
    private void fillDonationMessage(GameObject messageGameObject, string clubName, string customerID, string messageIndex, int clanMessageID, PlayerData playerdata)
    {
        //Fill donation title
        messageGameObject.transform.Find("DonateCardTemplate").GetComponent<PlayerCard>().PlayerData = playerdata;
        messageGameObject.transform.Find("DonateCardTemplate").GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.DonationCard, false);
        messageGameObject.transform.Find("Donate-ClubName").GetComponent<Text>().text = clubName;
        messageGameObject.transform.Find("CustomerID").GetChild(0).name = customerID;

        drawDonationCard(messageGameObject, customerID, messageIndex, clanMessageID);

        //Info Button Pop Up
        var infoButton = messageGameObject.transform.Find("Donate-InfoButton");
        // Listeners are cleared before one is added, so a refilled message object doesn't stack
        // tooltip handlers from earlier fills.
        infoButton.GetComponent<Button>().onClick.RemoveAllListeners();
        infoButton.GetComponent<Button>().onClick.AddListener(() => { this.ShowDonateLimitTooltip(infoButton); });
    }

    void ShowDonateLimitTooltip(Transform parent)
    {
        // The daily limit is read from the config table at arena level minus one, so arena level 1
        // reads arenaData[0]. With donatedDaily 3 and a limit of 10, the tooltip ends with "3/10".
        int playerDailyDonationLimit = this.gm.configData.configPackData[(int)ConfigData.CONFIG_PACK.CLAN_DONATION_PER_DAY_MAX].arenaData[Util.GetArenaLevel(this.gm.gameData.clubData.gamePoints) - 1];
        string tooltipInfoText = Translation.GetText("requests-daily-donations") + System.Environment.NewLine + System.Environment.NewLine;
        tooltipInfoText += Translation.GetText("requests-value-donated") + ": " + this.gm.gameData.clubData.donatedDaily + "/" + playerDailyDonationLimit;
        GameObject go = ToolTipController.Instance().CreateToolTip(tooltipInfoText, parent);
        ToolTipController.Instance().ShowToolTip(go, parent);
    }


    /// <summary>
    /// Expects PlayerData to be set on DonateCardTemplate already, as fillDonationMessage does. The
    /// method can be called again on an existing message, because it replaces the button's listener
    /// and reuses the DonateCardData component.
    /// </summary>
    public void drawDonationCard(GameObject go, string customerID, string messageIndex, int clanMessageID)
    {
        // Seconds since epochStart, shifted by this.gm.serverTimeDifference. UpdateMessageDate
        // uses the same formula, so both compare stored timestamps on the same clock.
        int unixTimestamp = (int)(System.DateTime.UtcNow - this.epochStart).TotalSeconds + this.gm.serverTimeDifference;
        var playerdata = go.transform.Find("DonateCardTemplate").GetComponent<PlayerCard>().PlayerData;

        RectTransform donateTransform = go.transform.Find("DonationTemplateProgressBarLarge").Find("CardTemplate-LevelOutterImage").GetComponent<RectTransform>();
        RectTransform donateTransform2 = go.transform.Find("DonationTemplateProgressBarLarge").Find("CardTemplate-LevelOutterImage").Find("ProgressBarInner").GetComponent<RectTransform>();
        float totalWidth = donateTransform.GetComponent<RectTransform>().rect.width;
        float percentDone = 1f;
        // The cast makes this a float division: a progress of 30 on a target of 50 gives 0.6. Any
        // ratio of 1 or more is drawn at 0.96 instead of the full width.
        percentDone = (float)playerdata.donateProgress / playerdata.donateTarget;
        percentDone = percentDone >= 1.0f ? 0.96f : percentDone;
        // The RectTransform width and the SpriteRenderer size are both set to the same value, so
        // the layout rect and the drawn sprite stay the same length.
        donateTransform2.sizeDelta = new Vector2(totalWidth * percentDone, donateTransform2.sizeDelta.y);
        donateTransform2.GetComponent<SpriteRenderer>().size = new Vector2(totalWidth * percentDone, donateTransform2.GetComponent<SpriteRenderer>().size.y);
        go.transform.Find("DonationTemplateProgressBarLarge").Find("CardTemplate-LevelProgress").GetComponent<Text>().text = playerdata.donateProgress + " / " + playerdata.donateTarget;

        // Step 1. Find out how much XP does the player have
        int lvl = 1;
        int lvlProg = 0;

        // Looks for the local player's own copy of this player by id. If it isn't found, index is
        // -1, lvl stays 1 and lvlProg stays 0, and the checks below end with the
        // "requests-no-player" message.
        int index = System.Array.IndexOf(this.gm.gameData.playerDataIDs, playerdata.playerDataID);
        Util.DebugLog("player found? key:" + index);
        if (index >= 0)
        {
            lvl = this.gm.gameData.playerData[index].level;
            lvlProg = this.gm.gameData.playerData[index].levelProgress;
        }

        //Get the Upgrade target
        int lvlProgTarget = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetLevelProgressTarget(lvl, playerdata.rating);

        // A target of 0 shows the bare XP count without a denominator.
        if (lvlProgTarget == 0)
        {
            go.transform.Find("Donate-CardsYouHaveBar").Find("Donate-CardYouHaveText").GetComponent<Text>().text = lvlProg.ToString();
        }
        else
        {
            go.transform.Find("Donate-CardsYouHaveBar").Find("Donate-CardYouHaveText").GetComponent<Text>().text = lvlProg + " / " + lvlProgTarget;
        }

        go.transform.Find("Donate-YouHaveText").GetComponent<Text>().text = Translation.GetText("donation-your-xp") + ":";
        go.transform.Find("Donate-ReceivedText").GetComponent<Text>().text = Translation.GetText("donation-received") + ":";
        bool canDonate = true;
        string errorMessage = string.Empty;

        // Only the first failing check sets the message, in this order: own request, request
        // already filled, leave cooldown, daily limit, minimum XP, per-request cap. A request
        // whose customerID equals the value stored under this PlayerPrefs key can't be donated to;
        // FacebookInvite sends the same value as the inviter's customer id.
        if (customerID == PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk"))
        {
            canDonate = false;
            errorMessage = Translation.GetText("requests-self-donate");
        }
        else if (index >= 0)
        {
            int arenaLevel = Util.GetArenaLevel(this.gm.gameData.clubData.gamePoints);

            // A request whose progress has reached or passed its target is treated as no longer
            // available.
            if (playerdata.donateTarget - playerdata.donateProgress <= 0)
            {
                canDonate = false;
                errorMessage = Translation.GetText("requests-no-longer-find");
            }
            else if (this.gm.gameData.clubData.clanLeaveDate + 28800 > unixTimestamp && this.gm.gameData.clubData.clanLeaveDate > 0)
            {
                canDonate = false;
                errorMessage = Translation.GetText("requests-donation-cooldown");
            }
            else if (this.gm.gameData.clubData.donatedDaily < this.gm.configData.configPackData[(int)ConfigData.CONFIG_PACK.CLAN_DONATION_PER_DAY_MAX].arenaData[arenaLevel - 1])
            {
                if (lvlProg >= 25) // Donation minimum is 25 XP
                {
                    // Finds this request in the player's donation history. At -1 there has been no
                    // earlier donation to it, so the per-request cap isn't checked and donation
                    // stays allowed.
                    int position = this.gm.gameData.donationData.clanMessageID.FindIndex(a => a == clanMessageID);
                    //Check if per-request donation limit has been met
                    if (position >= 0)
                    {
                        int sentAmount = this.gm.gameData.donationData.xPSent[position];

                        int playerCardType = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType(playerdata.rating, "N");//0 is non-champ and 1 is champ

                        int maxDonation = 25;
                        // The per-request cap comes from the non-champ or the champ config table,
                        // at the same arena index as the daily limit. The 25 set above is replaced
                        // in both branches.
                        if (playerCardType == 0)
                        {
                            maxDonation = this.gm.configData.configPackData[(int)ConfigData.CONFIG_PACK.XP_DONATION_PER_REQUEST_NON_CHAMP].arenaData[arenaLevel - 1];
                        }
                        else
                        {
                            maxDonation = this.gm.configData.configPackData[(int)ConfigData.CONFIG_PACK.XP_DONATION_PER_REQUEST_CHAMP].arenaData[arenaLevel - 1];
                        }

                        if (sentAmount >= maxDonation)
                        {
                            canDonate = false;
                            string reply = Translation.GetText("requests-maxdonataion");
                            // The "{20}" placeholder in the translated text is replaced with the
                            // cap. For example, a cap of 40 shows 40.
                            errorMessage = reply.Replace("{20}", maxDonation.ToString());
                        }
                    }
                }
                else
                {
                    canDonate = false;
                    errorMessage = Translation.GetText("requests-no-xp");
                }
            }
            else
            {
                canDonate = false;
                string reply = Translation.GetText("requests-max-daily");
                errorMessage = reply.Replace("{20}", this.gm.gameData.clubData.donatedDaily.ToString());
            }
        }
        else
        {
            canDonate = false;
            errorMessage = Translation.GetText("requests-no-player");
        }

        // Each branch adds exactly one handler after the clear, so the button always reacts. The
        // button sprite shows the player which of the two actions it will take.
        go.transform.Find("DonateButton").GetComponent<Button>().onClick.RemoveAllListeners();
        go.transform.Find("DonateButton").Find("Text").GetComponent<Text>().text = Translation.GetText("donation-donate");
        if (canDonate)
        {
            // The closure captures playerdata, messageIndex, customerID and clanMessageID as they
            // are at draw time. A redraw replaces it with current values.
            go.transform.Find("DonateButton").GetComponent<Button>().onClick.AddListener(delegate { this.sendPlayerDonation(playerdata.playerDataID, messageIndex, customerID.ToString(), clanMessageID); });
            go.transform.Find("DonateButton").GetComponent<SpriteRenderer>().sprite = this.nonClickedButton;
        }
        else
        {
            go.transform.Find("DonateButton").GetComponent<Button>().onClick.AddListener(delegate { this.playerDonationErrorMsg(errorMessage); });
            go.transform.Find("DonateButton").GetComponent<SpriteRenderer>().sprite = this.clickedButton;
        }

        // The outcome is stored on the message object's DonateCardData component, which is added
        // on the first draw and reused after that.
        DonateCardData donateCardData = go.GetComponent<DonateCardData>();

        if (donateCardData == null)
        {
            donateCardData = go.AddComponent<DonateCardData>();
        }

        donateCardData.canDonate = canDonate;
    }

    /// <summary>
    /// Removes every FriendlyRequestedMessage from the given customer out of clanMessages and
    /// collects their on-screen objects, named "Message" plus the clanMessageID. An object named
    /// "Message0" is also collected when it exists.
    /// </summary>
    public IEnumerator DeleteClanFriendlyMessage(int customerId)
    {
        GameObject clubScreen = GameObject.Find("ClubsScreen/Club-InClubScreen/ScrollView/Viewport/Content").gameObject;
        var messagesToDestroy = new List<GameObject>();
        int messageID = 0;

        if (clubScreen.transform.Find("Message" + messageID.ToString()) != null)
        {
            messagesToDestroy.Add(clubScreen.transform.Find("Message" + messageID.ToString()).gameObject);
        }

        // The loop runs backwards so that Remove doesn't shift entries that haven't been visited
        // yet.
        for (int i = gm.gameData.clanData.clanMessages.Count - 1; i >= 0; i--)
        {
            if (gm.gameData.clanData.clanMessages[i].customerID == customerId && gm.gameData.clanData.clanMessages[i].type == (int)ClanMessageType.FriendlyRequestedMessage)
            {
                messageID = gm.gameData.clanData.clanMessages[i].clanMessageID;
                gm.gameData.clanData.clanMessages.Remove(gm.gameData.clanData.clanMessages[i]);
                if (clubScreen.transform.Find("Message" + messageID.ToString()) != null)
                {
                    messagesToDestroy.Add(clubScreen.transform.Find("Message" + messageID.ToString()).gameObject);
                }
            }
        }

        yield return DestroyMessages(messagesToDestroy);
    }

    /// <summary>
    /// Removes only the first data entry with this id, because of the break, and the object named
    /// "Message" plus the id. The data changes at once, while the object disappears after the 0.5
    /// second bounce.
    /// </summary>
    public IEnumerator DeleteClanMessage(int messageID)
    {
        GameObject clubScreen = GameObject.Find("ClubsScreen/Club-InClubScreen/ScrollView/Viewport/Content").gameObject;
        var messagesToDestroy = new List<GameObject>();

        Util.DebugLog("Message" + messageID.ToString());
        if (clubScreen.transform.Find("Message" + messageID.ToString()) != null)
        {
            messagesToDestroy.Add(clubScreen.transform.Find("Message" + messageID.ToString()).gameObject);
        }

        for (int i = gm.gameData.clanData.clanMessages.Count - 1; i >= 0; i--)
        {
            if (gm.gameData.clanData.clanMessages[i].clanMessageID == messageID)
            {
                gm.gameData.clanData.clanMessages.Remove(gm.gameData.clanData.clanMessages[i]);
                break;
            }
        }

        yield return DestroyMessages(messagesToDestroy);
    }

    /// <summary>
    /// Runs the objects one after another: each gets the "startbounce" trigger, and it is destroyed
    /// 0.5 seconds later, so three objects take 1.5 seconds. Each object needs an Animator in its
    /// children.
    /// </summary>
    IEnumerator DestroyMessages(List<GameObject> messagesToDestroy)
    {
        for (int j = 0; j < messagesToDestroy.Count; j++)
        {
            messagesToDestroy[j].transform.GetComponentInChildren<Animator>().SetTrigger("startbounce");
            yield return new WaitForSeconds(0.5f);
            Destroy(messagesToDestroy[j].gameObject);
        }
    }

    /// <summary>
    /// The message button holds a single listener that alternates between opening the bar and
    /// sending, and its label alternates with it. While the bar is open, scrolling the club down
    /// and the offscreen donation indicators are turned off. The screenController member is looked
    /// up again here.
    /// </summary>
    public void ShowNonMobileClanMessageEntryField(bool show)
    {
        nonMobileMessageBar.SetActive(show);

        Button messageButton = GameObject.Find("Club-MessageBar/Club-MessageButton").GetComponent<Button>();
        Text messageButtonText = GameObject.Find("Club-MessageBar/Club-MessageButton/Club-MessageText").GetComponent<Text>();

        screenController = GameObject.Find("ScreenScroller").GetComponent<ScreenController>();
        messageButton.onClick.RemoveAllListeners();
        if (show)//max height to show the message box
        {
            screenController.clubScrollDownButtonEnabled = false;
            screenController.SetOffscreenDonationIndicatorsEnabled(false);
            var clubScrollDownObj = GameObject.Find("Club-ScrollDown");
            // Club-ScrollDown is hidden only when it is found. The hide branch doesn't turn it
            // back on.
            if (clubScrollDownObj != null)
                clubScrollDownObj.SetActive(false);
            messageButton.onClick.AddListener(() => { SendNonMobileClanMessage(); });
            messageButtonText.text = Translation.GetText("send");
        }
        else//max height to not show the message box
        {
            screenController.clubScrollDownButtonEnabled = true;
            screenController.SetOffscreenDonationIndicatorsEnabled(true);
            messageButton.onClick.AddListener(() => { ShowNonMobileClanMessageEntryField(true); });
            messageButtonText.text = Translation.GetText("message");
        }
    }

    /// <summary>
    /// Opens the system keyboard with empty text. Update then polls it while keyboardOpen is set
    /// and sends the text once the keyboard is done, not cancelled and not empty.
    /// </summary>
    public void WriteMobileClanMessage()
    {
        Util.DebugLog("open keyboard");
        message = string.Empty;
        keyboard = TouchScreenKeyboard.Open(message, TouchScreenKeyboardType.Default, false, false, false, false, " ");
        keyboardOpen = true;
    }

    /// <summary>
    /// Sends only input that isn't empty, then clears the field. The bar always closes, and closing
    /// it rewires the button back to opening the bar.
    /// </summary>
    public void SendNonMobileClanMessage()
    {
        string inputMessage = nonMobileMessageBar.transform.Find("Club-NonMobileMessageInputField").GetComponent<InputField>().text;
        if (inputMessage.Length > 0)
        {
            message = inputMessage;
            this.SendClanMessage();
            nonMobileMessageBar.transform.Find("Club-NonMobileMessageInputField").GetComponent<InputField>().text = string.Empty;
        }
        ShowNonMobileClanMessageEntryField(false);
    }

    /// <summary>
    /// Rewrites each drawn message's age label. The absolute difference is split into whole days,
    /// hours, minutes and seconds. For 93784 seconds: 1 day, leaving 7384; 2 hours, leaving 184; 3
    /// minutes, leaving 4 seconds.
    /// </summary>
    private void UpdateMessageDate()
    {
        int unixTimestamp = (int)(System.DateTime.UtcNow - this.epochStart).TotalSeconds + this.gm.serverTimeDifference;
        for (int i = gm.gameData.clanData.clanMessages.Count - 1; i >= 0; i--)
        {
            string messageID = gm.gameData.clanData.clanMessages[i].clanMessageID.ToString();
            ClanMessages cm = gm.gameData.clanData.clanMessages[i];
            string timestring = string.Empty;
            cm.date += (int)Time.deltaTime;
            float t = Mathf.Abs(unixTimestamp - cm.date);
            float days = Mathf.Floor(t / 86400);
            t -= days * 86400;
            float hours = Mathf.Floor(t / 3600) % 24;
            t -= hours * 3600;
            float minutes = Mathf.Floor(t / 60) % 60;
            t -= minutes * 60;
            float seconds = Mathf.Floor(t % 60);
            // The label shows only the two largest units. With at least a day it shows days and
            // hours, as "1 Days 2 H"; with an hour, hours and two-digit minutes, as "2 H 03 Min";
            // otherwise minutes, or seconds under a minute.
            if (days == 0)
            {
                if (hours == 0)
                {
                    if (minutes == 0)
                    {
                        timestring = seconds + " " + Translation.GetText("string-time-sec");
                    }
                    else
                    {
                        timestring = minutes.ToString() + " " + Translation.GetText("string-time-Min");
                    }
                }
                else
                {
                    timestring = hours + " " + Translation.GetText("string-time-H") + " " + minutes.ToString("00") + " " + Translation.GetText("string-time-Min");
                }
            }
            else
            {
                timestring = days + " " + Translation.GetText("string-time-Days") + " " + hours + " " + Translation.GetText("string-time-H");
            }

            // Only messages whose object exists with a Message-Date under its first child get a
            // new label. Undrawn messages are skipped.
            if ((GameObject.Find("Message" + messageID) != null) &&
                (GameObject.Find("Message" + messageID).transform.GetChild(0)
                .transform.Find("Message-Date") != null))
            {
                GameObject.Find("Message" + messageID)
                .transform.GetChild(0)
                .transform.Find("Message-Date")
                .GetComponent<Text>().text = timestring;
            }
        }
    }

    /// <summary>
    /// After the delay, sets the camera parent's y to the negated clubMaxY, scaled by
    /// worldToPixelRatio. The move is forced when the camera sits at or below the previous bottom
    /// plus 50 scaled units, so a reader near the bottom follows new messages. The camera moves
    /// only on the Club screen while in a clan and on the message screen.
    /// </summary>
    IEnumerator UpdateMessageScrolling(float secondsDelay, bool scrollToBottom, float lastClubY = 0f)
    {

        yield return new WaitForSeconds(secondsDelay);

        ScreenController sc = GameObject.Find("ScreenScroller")
                .GetComponent<ScreenController>();
        float adjustedClubMaxY = -sc.clubMaxY * sc.worldToPixelRatio;
        float lastAdjustedClubMaxY = -lastClubY * sc.worldToPixelRatio;
        if (lastAdjustedClubMaxY + 50 * sc.worldToPixelRatio >= Camera.main.transform.parent.localPosition.y)//Allow over scrolling into allowed height
        {
            scrollToBottom = true; //force scrolling from 1 screen bottom limit to the 2nd screen anyway
        }

        if (scrollToBottom && this.screenController.currentScreen == ScreenController.Screen.Club && Clan.inAClan && Clan.onMessageScreen)
        {
            Camera.main.transform.parent.localPosition =
            new Vector3(Camera.main.transform.parent.localPosition.x, adjustedClubMaxY, Camera.main.transform.parent.localPosition.z);
        }
    }

    /// <summary>
    /// Runs every frame from Update while in a clan. The scrollable height is the content height
    /// minus the viewport height, clamped at 0: content 1200 and viewport 800 give 400. A change
    /// stops vertical velocity, sets clubMaxY and schedules UpdateMessageScrolling after 0.1
    /// seconds.
    /// </summary>
    public void CalculateClubScreenHeight(bool forceScrollToBottom = false)
    {
        if (GameObject.Find("ClubsScreen/Club-InClubScreen/ScrollView") != null)
        {
            Transform content = GameObject.Find("ClubsScreen/Club-InClubScreen/ScrollView/Viewport/Content").transform;
            Transform scrollviewObj = GameObject.Find("ClubsScreen/Club-InClubScreen/ScrollView").transform;
            float cHeight = content.GetComponent<RectTransform>().rect.height;
            float svHeight = scrollviewObj.GetComponent<RectTransform>().rect.height;
            cHeight -= svHeight;
            if (cHeight < 0f)
            {
                cHeight = 0f;
            }
            if (forceScrollToBottom)
            {
                // The extra 1 makes the comparison below differ even when the height is unchanged.
                // For example, a previous height of 400 becomes 401, the 400 just measured no
                // longer matches, and lastClubY is set back to 400 before it is passed on.
                lastClubY += 1f; //add 1f to lastClubY so that if new message come in when user scrolls  up the new message appears above    
            }
            if (cHeight != lastClubY)//Scrollview height changed, add or remove is happened on Update
            {
                lastClubY -= 1f;
                GameObject.Find("ScreenScroller").GetComponent<ScreenController>().clubMaxY = cHeight;
                GameObject.Find("ScreenScroller").GetComponent<ScreenController>().screenVerticalVelocity = 0f;
                GameObject.Find("ScreenScroller").GetComponent<ScreenController>().detectOffscreenRelease = false;//skip detect this time
                //apply the height update after frame stop the contetn is not stop, only after stop all content together   

                float lastHeight = lastClubY;
                StartCoroutine(UpdateMessageScrolling(0.1f, forceScrollToBottom, lastHeight));
            }
            lastClubY = cHeight;
        }
    }

    /// <summary>
    /// Passes the call to the ClanImageController found on the MenuGlobals object.
    /// </summary>
    public void LoadClanBadge(int badgeId, Transform target)
    {
        GameObject.Find("MenuGlobals").GetComponent<ClanImageController>().LoadClanBadge(badgeId, target);
    }

    void Update()
    {
        // screenController is looked up again whenever it is null, because the methods below read
        // it.
        if (this.screenController == null)
        {
            this.screenController = GameObject.Find("ScreenScroller").GetComponentInChildren<ScreenController>();
        }

        // keyboardOpen is cleared after sending, so one finished keyboard sends only one message.
        if (keyboardOpen && keyboard != null && keyboard.done && !keyboard.wasCanceled && keyboard.text != string.Empty)
        {
            message = keyboard.text;
            this.SendClanMessage();
            keyboardOpen = false;
        }

        if (Clan.inAClan)
        {
            if (this.timeSinceLastMessageUpdate > 10f) // update the message data every 10 seconds but not immediately
            {
                this.UpdateMessageDate();
                this.timeSinceLastMessageUpdate = 0f;
            }
            else
            {
                this.timeSinceLastMessageUpdate += Time.deltaTime;
            }
            this.CalculateClubScreenHeight();
        }
    }

    /// <summary>
    /// Does nothing unless the player is logged in to Facebook. The request is offered only to
    /// app_non_users, and its data is a JSON object carrying the inviter value from PlayerPrefs.
    /// </summary>
    public void FacebookInvite()
    {
        if (FB.IsLoggedIn)
        {
            string inviteMessage = Translation.GetText("invite-message");
            List<object> filters = new List<object>() { "app_non_users" };
            FB.AppRequest(inviteMessage, null, filters, null, null, "{\"inviter\": " + PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk") + "}", null, (IAppRequestResult result) =>
            {
                if (!result.Cancelled)
                {
                    IDictionary<string, object> resultDictionary = result.ResultDictionary;
                    string requestID = resultDictionary["request"].ToString();
                    List<object> recipients = resultDictionary["to"] as List<object>;
                    string recipientIDs = string.Empty;
                    Util.DebugLog("num recipients = " + recipients.Count);
                    // Joins the recipient ids with commas, so ["a","b"] becomes "a,b". The count
                    // goes into the toast's {Number} placeholder.
                    for (int i = 0; i < recipients.Count; i++)
                    {
                        string recipientID = recipients[i] as string;
                        Util.DebugLog("invitee = " + recipientID);
                        if (i > 0)
                        {
                            recipientIDs += ",";
                        }
                        recipientIDs += recipientID;
                    }

                    string successText = Translation.GetText("invite-friends-success");
                    string toastText = successText.Replace("{Number}", recipients.Count.ToString());
                    GameManager.instance.ShowToast(toastText, false);

                    AjaxRequest ajaxRequest = this.gameObject.GetComponent<AjaxRequest>();
                    Dictionary<string, string> postData = new Dictionary<string, string>();
                    postData.Add("postaction", "facebookinvite");
                    postData.Add("requestid", requestID);
                    postData.Add("requestto", recipientIDs);
                    // Reports the request id and recipients to the server with postaction
                    // "facebookinvite". The response is ignored.
                    ajaxRequest.Post(postData, (UnityEngine.Networking.UnityWebRequest response) => { });

                    // Records the same invite count with two analytics services, under the event
                    // name FacebookInvitesSent.
                    UnityEngine.Analytics.Analytics.CustomEvent("FacebookInvitesSent", new Dictionary<string, object>()
                    {
                        { "InviterCustId", PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk") },
                        { "NumInvites", recipients.Count },
                        { "Platform", 1 }
                    });
                    AppsFlyer.trackRichEvent("FacebookInvitesSent", new Dictionary<string, string>()
                    {
                        { "InviterCustId", PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk") },
                        { "NumInvites", recipients.Count.ToString() },
                        { "Platform", PlatformType.Android.ToString() }
                    });
                }
            });
        }
    }

    /// <summary>
    /// Logs the login state, then draws the social page. A nonzero clanID stands for membership in
    /// a clan.
    /// </summary>
    public void FacebookStartup()
    {
        Debug.Log("FacebookStartup() IsLoggedIn: " + FB.IsLoggedIn);
        Debug.Log("FacebookStartup() gm.matchJustFinished: " + this.gm.matchJustFinished);
        Debug.Log("FacebookStartup() IsInitialized: " + FB.IsInitialized);

        DrawSocialPage(gm.gameData.clanData.clanID != 0);
    }
    /// <summary>
    /// Sets viewFriendlyPickerIntent, so the skip button in the login prompt opens social page 2
    /// instead of page 0.
    /// </summary>
    public void ShowFriendliesPicker()
    {
        viewFriendlyPickerIntent = true;
        DrawSocialPage(gm.gameData.clanData.clanID != 0);
    }

    /// <summary>
    /// Sorts at once, then sorts again after delaySecs.
    /// </summary>
    private IEnumerator OrderLeaderboardByOnlineUsersAfterDelay(float delaySecs)
    {
        OrderLeaderboardByOnlineUsers();
        yield return new WaitForSeconds(delaySecs);
        OrderLeaderboardByOnlineUsers();
    }

    /// <summary>
    /// A true value shows the Facebook login prompt with a skip button; false shows the connected
    /// containers. Inside a clan, the sub tab objects are taken from the overlay canvas instead of
    /// ClubsScreen.
    /// </summary>
    public void ShowFriendsTabFacebookLogin(bool show)
    {
        Debug.Log("ShowFriendsTabFacebookLogin() show: " + show);

        var screenScroll = GameObject.Find("GameCanvas/ScreenScroller/ClubsScreen");

        var clubTabs = screenScroll.transform.Find("Club-Tabs").gameObject;

        var subClanTab = screenScroll.transform.Find("Club-SubTabs").gameObject;
        var SocialScreen = screenScroll.transform.Find("SocialScreenPanel").gameObject;
        var SearchWindow = SocialScreen.transform.Find("SocialSearch").gameObject;
        var clanTabs = subClanTab.transform.Find("ClanTabs").gameObject;
        var socialTabs = subClanTab.transform.Find("SocialTabs").gameObject;

        // Runs before the reassignment below, so it hides the ClanTabs under ClubsScreen, not the
        // overlay copy.
        if (SocialScreen.GetActive())
        {
            Debug.Log("ShowFriendsTabFacebookLogin: SubClanTabs truning off  ");
            clanTabs.SetActive(false);
        }

        if (gm.gameData.clanData.clanID != 0)
        {
            subClanTab = GameObject.Find("OverlayCanvas/ClubOverlay/Club-SubTabs").gameObject;
            clanTabs = subClanTab.transform.Find("ClanTabs").gameObject;
            socialTabs = subClanTab.transform.Find("SocialTabs").gameObject;
        }

        SearchWindow.SetActive(false);

        if (show) // only show all this if the player has no Facebook friends otherwise, stuck showing "Loading friends"
        { // Player not logged in Scenario
            socialTabs.SetActive(false);

            //multiple instance of socialscreen
            UserConnectedContainer.SetActive(false);
            BottomPanel.SetActive(false);
            ConnectContainer.SetActive(true);

            // Show free pack information
            facebookConnectRewardPanel.SetActive(GameManager.instance.IsFacebookConnectFreePackAvailable());
            facebookConnectRewardPanel.transform.Find("FreePackText").GetComponent<Text>().text =
                (Translation.GetText("free") + " " + Translation.GetText("champions-pack")).ToUpper();

            // Show skip button
            ConnectContainer.transform.Find("SkipLoginButton").gameObject.SetActive(true);
            ConnectContainer.transform.Find("SkipLoginButton/Text").GetComponent<Text>().text =
                Translation.GetText("string-continue");

            ConnectContainer.transform.Find("SkipLoginButton").GetComponent<Button>().onClick.RemoveAllListeners();
            ConnectContainer.transform.Find("SkipLoginButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Skipping sets FacebookSkipToggle on this.gm, then opens page 2 if the friend
                // picker was asked for, or page 0 if not.
                this.gm.FacebookSkipToggle = true;

                if (viewFriendlyPickerIntent)
                {
                    showSocialpage(2, gm.gameData.clanData.clanID != 0 ? true : false, true);
                }
                else
                {
                    showSocialpage(0, gm.gameData.clanData.clanID != 0 ? true : false, true);
                }
            });
            //end multiple instance on SocialScreen

            facebookConnectPanel.SetActive(true);
            facebookConnectPanel.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
            facebookConnectPanel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Login is refused while the arena level is 0; a tutorial toast is shown instead.
                if (Util.GetArenaLevel(gm.gameData.clubData.gamePoints) == 0)//no win yet
                {
                    gm.ShowToast(Translation.GetText("tutorial-play"), false);
                    return;
                }
                this.FacebookLogin();
            });

            facebookConnectPanel.transform.Find("Button").GetComponentInChildren<Text>().text = ("Facebook " + Translation.GetText("string-login")).ToUpper();
            facebookConnectPanel.transform.Find("Text").GetComponentInChildren<Text>().text = Translation.GetText("facebook-friends");
        }
        else
        {
            UserConnectedContainer.SetActive(true);
            BottomPanel.SetActive(true);
        }
    }

    /// <summary>
    /// firstTimeLogin is read before TryFBLogin, so it reflects the stored key before this login.
    /// After a successful login, the email from the initial data is saved only on a first-time
    /// login, and only when the result contains an email.
    /// </summary>
    public void FacebookLogin()
    {
        bool firstTimeLogin = !PlayerPrefs.HasKey("234asdf2143sadfb1") || PlayerPrefs.GetString("234asdf2143sadfb1") == "0";
        FacebookManager.TryFBLogin((success, result) =>
        {
            if (success)
            {
                this.GetFacebookDataForLeaderboard();
                this.gm.DrawMainScreenFacebookButton();

                FacebookManager.GetGameroomInitialData((bool dataSuccess, object dataResult) =>
                {
                    var graphResult = (IGraphResult)dataResult;
                    var dict = graphResult.ResultDictionary;

                    if (firstTimeLogin)
                    {
                        if (dict.ContainsKey("email"))
                        {
                            string email = dict["email"] as string;
                            FacebookManager.SaveFacebookEmailAddress(email);
                        }
                    }
                });
            }
        });
    }    

    /// <summary>
    /// These locals hide the same-named members used in ShowFriendsTabFacebookLogin and are found
    /// by path here. Both branches show the loading panel in place of the friends list. A player
    /// who has never connected fetches the invites-received count; any other player fetches the
    /// profile picture.
    /// </summary>
    private void GetFacebookDataForLeaderboard()
    {
        var BottomPanel = GameObject.Find("GameCanvas/ScreenScroller/ClubsScreen/SocialScreenPanel/BottomPanel");
        var ConnectContainer = GameObject.Find("GameCanvas/ScreenScroller/ClubsScreen/SocialScreenPanel/SocialPanel/ConnectContainer");
        var UserConnectedContainer = GameObject.Find("GameCanvas/ScreenScroller/ClubsScreen/SocialScreenPanel/SocialPanel/UserConnectedContainer");

        if (!GameManager.instance.HasEverConnectedFacebook())
        {
            ConnectContainer.gameObject.SetActive(false);
            BottomPanel.SetActive(true);
            BottomPanel.transform.Find("LoadingPanel").gameObject.SetActive(true);
            BottomPanel.transform.Find("FriendsScrollView").gameObject.SetActive(false);
            this.GetNumFacebookInvitesReceived();
        }
        else
        {
            ConnectContainer.gameObject.SetActive(false);
            BottomPanel.SetActive(true);
            BottomPanel.transform.Find("LoadingPanel").gameObject.SetActive(true);
            BottomPanel.transform.Find("FriendsScrollView").gameObject.SetActive(false);
            this.GetUserFacebookPicture();
        }
    }

}
