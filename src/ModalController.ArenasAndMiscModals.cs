/*
 * Builds and fills the game's modal dialogs: friendly-match invites, a Facebook friend list, an
 * arena browser with pack and reward info, app rating, device account linking, and a
 * cross-promotion prompt. Each Show method creates a prefab through
 * displayModal(GetModalPrefab(...)), finds children by hierarchy name, writes translated strings
 * from Translation.GetText and attaches button listeners that open further modals or call
 * closeModal. The arena browser is redrawn in place by DrawArenaModalContent, whose arrow buttons
 * call it again with the level shifted by one. Several methods look objects up with
 * GameObject.Find by fixed names, so those objects must exist and be active when the method runs.
 */
using System;
using System.Text.RegularExpressions;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public partial class ModalController : MonoBehaviour {

    /// <summary>
    /// Fills a friendly-match invite with the sender's name, message, game points and bet, and
    /// stores the sender's club ID as text inside the modal so it stays with the modal's objects.
    /// Only the cancel button gets a listener in this method.
    /// </summary>
    public void ShowGameInviteModal(string message, string playerName, int GamePoints, int betAmount, int HiddenPlayerClubID)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        GameObject genericModal = displayModal(GetModalPrefab(gameInviteModal), string.Empty, 1, false, false);
        Transform menuModal = genericModal.transform;
        // The new name replaces the default "(Clone)" name, so any lookup by the fixed name
        // GameInviteModal finds this instance.
        menuModal.name = "GameInviteModal";

        GameObject BottomPanel = menuModal.transform.Find("BottomPanel").gameObject;

        GameObject FriendlyUserMessagePanel = BottomPanel.transform.Find("FriendlyUserMessagePanel").gameObject;

        GameObject PointsPanel = BottomPanel.transform.Find("PointsPanel").gameObject;
        GameObject FriendlyMatchPlayButton = BottomPanel.transform.Find("FriendlyMatchPlayButton").gameObject;
        GameObject FriendlyMatchPlayButtonDisabled = BottomPanel.transform.Find("FriendlyMatchPlayButtonDisabled").gameObject;
        GameObject FriendlyMatchCancelButton = BottomPanel.transform.Find("FriendlyMatchCancelButton").gameObject;
        GameObject FriendlyMatchCancelButtonDisabled = BottomPanel.transform.Find("FriendlyMatchCancelButtonDisabled").gameObject;

        BottomPanel.transform.Find("PlayerName").GetComponent<Text>().text = playerName;
        BottomPanel.transform.Find("PlayerClubIDHidden").GetComponent<Text>().text = HiddenPlayerClubID.ToString();
        FriendlyUserMessagePanel.transform.Find("Text").GetComponent<Text>().text = message;
        PointsPanel.transform.Find("GamesPoints").GetComponent<Text>().text = GamePoints.ToString();
        FriendlyMatchPlayButton.transform.Find("AmountText").GetComponent<Text>().text = betAmount.ToString();

        FriendlyMatchPlayButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("String-Join-Match");
        // Text and BetText get the same join label; the betAmount branch below decides which of
        // the two is visible.
        FriendlyMatchPlayButton.transform.Find("BetText").GetComponent<Text>().text = Translation.GetText("String-Join-Match");
        FriendlyMatchCancelButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("String-Cancel-Match");
        FriendlyMatchCancelButtonDisabled.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("String-Cancel-Match");

        // A nonzero bet, for example 50, shows BetText and the coin image next to the "50" written
        // into AmountText; a zero bet shows only the plain label. Both the enabled and disabled
        // play buttons get the same layout, so swapping between them keeps the same look.
        if (betAmount != 0)
        {
            FriendlyMatchPlayButton.transform.Find("Text").gameObject.SetActive(false);
            FriendlyMatchPlayButton.transform.Find("BetText").gameObject.SetActive(true);
            FriendlyMatchPlayButton.transform.Find("CoinImage").gameObject.SetActive(true);

            FriendlyMatchPlayButtonDisabled.transform.Find("Text").gameObject.SetActive(false);
            FriendlyMatchPlayButtonDisabled.transform.Find("BetText").gameObject.SetActive(true);
            FriendlyMatchPlayButtonDisabled.transform.Find("CoinImage").gameObject.SetActive(true);
        }
        else
        {
            FriendlyMatchPlayButton.transform.Find("Text").gameObject.SetActive(true);
            FriendlyMatchPlayButton.transform.Find("BetText").gameObject.SetActive(false);
            FriendlyMatchPlayButton.transform.Find("CoinImage").gameObject.SetActive(false);

            FriendlyMatchPlayButtonDisabled.transform.Find("Text").gameObject.SetActive(true);
            FriendlyMatchPlayButtonDisabled.transform.Find("BetText").gameObject.SetActive(false);
            FriendlyMatchPlayButtonDisabled.transform.Find("CoinImage").gameObject.SetActive(false);
        }

        // The listener is added to a freshly created modal, so it does not pile up across invites.
        FriendlyMatchCancelButton.GetComponent<Button>().onClick.AddListener(delegate { closeModal(); });
    }

    /// <summary>
    /// Reuses an open FacebookFriendModal if there is one and creates it otherwise, then appends
    /// one row parsed from jsonDataStr. Repeated calls therefore add rows to a single modal instead
    /// of opening new ones.
    /// </summary>
    public void ShowFacebookFriendModal(string jsonDataStr)
    {
        GameObject modal = getOpenModal("FacebookFriendModal");

        if(modal == null)
        {
            string title = Translation.GetText("facebook-friends-string");
            // The translated title holds a {Facebook} placeholder that is filled with the platform
            // name.
            title = title.Replace("{Facebook}", "Facebook");

            modal = displayModal(GetModalPrefab(facebookFriendModal), title, 1, false, false);
            modal.name = "FacebookFriendModal";
            // Init runs only when the modal is created, so rows added by earlier calls are kept.
            modal.GetComponent<FacebookFriendModal>().Init();
        }

        modal.GetComponent<FacebookFriendModal>().AddRow(jsonDataStr);
    }

    /// <summary>
    /// Shows pack and reward details for one arena on top of the arena browser. ArenaLevel must be
    /// at least 1, because arenaData is indexed with ArenaLevel - 1; the arena browser only wires
    /// its info button for levels above 0.
    /// </summary>
    public void ShowPackInfoModal(int ArenaLevel)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        GameObject menuModal = displayModal(GetModalPrefab(arenasInfoModal), Util.GetArenaLevelName(ArenaLevel), 2, false, false);
        // Hides the arena list under the open arenas modal while this modal is showing.
        // GameObject.Find returns null if no active object has this path, so an ArenasModal(Clone)
        // must already be open.
        GameObject.Find("ArenasModal(Clone)/BottomPanel/ScrollView/ArenasPanel").SetActive(false);

        GameObject BottomPanel = menuModal.transform.Find("BottomPanel").gameObject;
        BottomPanel.transform.Find("MatchRewardsTitle").Find("PackInfo-NameText").GetComponent<Text>().text = Translation.GetText("rewards");
        BottomPanel.transform.Find("DonationsTitle").Find("PackInfo-NameText").GetComponent<Text>().text = Translation.GetText("donation-donate") + " / " + Translation.GetText("requests-capacity");

        // Covers CardPackPanel1 through CardPackPanel7. The loop variable is copied into packLevel
        // because a C# for-loop variable is shared by every iteration; a lambda capturing i would
        // see its final value, 8, in every listener.
        for (int i = 1; i < 8; i++)
        {
            BottomPanel.transform.Find("CardPackPanel" + i).Find("CardAmount").GetComponent<Text>().text = "+" + Util.NumberFormatter(Util.GetPackCardTotal(i, ArenaLevel)) + " " + Translation.GetText("string-xp");
            int packLevel = i;
            BottomPanel.transform.Find("CardPackPanel" + i).GetComponent<Button>().onClick.AddListener(delegate { showPackModal(packLevel, 0, 0, 5, ArenaLevel); });

            //Hide Card booster pack stuff :)
            BottomPanel.transform.Find("CardPackPanel" + i).Find("InfoPanel").gameObject.SetActive(false);
            // The amount text is written above and then hidden here, so only the panel's button
            // and its pack modal listener stay in use.
            BottomPanel.transform.Find("CardPackPanel" + i).Find("CardAmount").gameObject.SetActive(false);
            BottomPanel.transform.Find("CardPackPanel" + i).Find("Image").gameObject.SetActive(false);
        }
        BottomPanel.transform.Find("Victory Gold").Find("heading").GetComponent<Text>().text = Translation.GetText("shopScreen-cash") + ":";
        BottomPanel.transform.Find("Victory Gold").Find("coinamount").GetComponent<Text>().text = "+" + Util.GetArenaLevelCashWin(ArenaLevel) + " " + Translation.GetText("per-win");
        // The "x20" prefix and the day label are written as fixed text next to the per-win cash
        // amount.
        BottomPanel.transform.Find("Victory Gold").Find("heading(1)").GetComponent<Text>().text = "x20 " + Translation.GetText("string-time-Day");

        BottomPanel.transform.Find("Requests").Find("heading").GetComponent<Text>().text = Translation.GetText("requests-capacity");
        // configPackData rows 2 and 3 give the Requests good and superb amounts and rows 4 and 5
        // the Donations amounts; each row's arenaData holds one value per arena, so arena 1 reads
        // element 0.
        BottomPanel.transform.Find("Requests").Find("goodamount").GetComponent<Text>().text = "+" + gm.configData.configPackData[2].arenaData[ArenaLevel - 1].ToString() + Translation.GetText("string-xp");
        BottomPanel.transform.Find("Requests").Find("good").GetComponent<Text>().text = Translation.GetText("card-level-good");
        BottomPanel.transform.Find("Requests").Find("or").GetComponent<Text>().text = Translation.GetText("string-or");
        BottomPanel.transform.Find("Requests").Find("superbamount").GetComponent<Text>().text = "+" + gm.configData.configPackData[3].arenaData[ArenaLevel - 1].ToString() + Translation.GetText("string-xp");
        BottomPanel.transform.Find("Requests").Find("superb").GetComponent<Text>().text = Translation.GetText("card-level-superb");

        BottomPanel.transform.Find("Donations").Find("heading").GetComponent<Text>().text = Translation.GetText("donation-donate");
        BottomPanel.transform.Find("Donations").Find("goodamount").GetComponent<Text>().text = "+" + gm.configData.configPackData[4].arenaData[ArenaLevel - 1].ToString() + Translation.GetText("string-xp");
        BottomPanel.transform.Find("Donations").Find("good").GetComponent<Text>().text = Translation.GetText("card-level-good");
        BottomPanel.transform.Find("Donations").Find("or").GetComponent<Text>().text = Translation.GetText("string-or");
        BottomPanel.transform.Find("Donations").Find("superbamount").GetComponent<Text>().text = "+" + gm.configData.configPackData[5].arenaData[ArenaLevel - 1].ToString() + Translation.GetText("string-xp");
        BottomPanel.transform.Find("Donations").Find("superb").GetComponent<Text>().text = Translation.GetText("card-level-superb");
    }

    /// <summary>
    /// Opens the arena browser without its standard top panel and disables the Button on the
    /// modal's parent so clicks on that parent do nothing, then draws the requested level.
    /// </summary>
    public void ShowArenasModal(int ArenaLevel)
    {
        GameObject modal = displayModal(GetModalPrefab(arenasModal), string.Empty, 1, false, false);
        modal.transform.Find("TopPanel").Find("ModalTopPanel").gameObject.SetActive(false);
        modal.transform.parent.GetComponent<Button>().enabled = false;

        DrawArenaModalContent(modal, ArenaLevel);
    }

    /// <summary>
    /// Rebuilds the arena browser for one level, recreating the arena row, its unlock panel and a
    /// grid of player cards. The arrow buttons call this method again, so each arrow press is a
    /// complete redraw.
    /// </summary>
    public void DrawArenaModalContent(GameObject modal, int ArenaLevel)
    {
        // Redraws only the arenas modal itself, and only when no player card, pack info or pack
        // modal is open, so arrow presses and swipes are ignored while one of those sits on top.
        if (modal.name == "ArenasModal(Clone)" && GameObject.Find("PlayerCardModal(Clone)") == null && GameObject.Find("PackInfoModal(Clone)") == null && GameObject.Find("PackModal(Clone)") == null)
        {
            Util.DebugLog("###DrawArenaModalContent() ArenaLevel " + ArenaLevel);
            // Wraps the level into 0..9: any value above 9 becomes 0 and any value below 0 becomes
            // 9. For example, pressing left at level 0 asks for -1 and shows level 9.
            if (ArenaLevel > 9)
            {
                ArenaLevel = 0;
            }

            if (ArenaLevel < 0)
            {
                ArenaLevel = 9;
            }

            // The swiper component keeps the shown level so it can step from it.
            modal.GetComponent<ArenaModalSwiper>().ArenaLevel = ArenaLevel;

            Transform topPanel = modal.transform.Find("TopPanel");
            Transform bottomPanel = modal.transform.Find("BottomPanel");
            GameObject bottomScollView = bottomPanel.Find("ScrollView").gameObject;
            // Half the scroll view's height is passed to the content manager as the top offset for
            // the generated content.
            float cardsTop = bottomScollView.GetComponent<RectTransform>().sizeDelta.y / 2f;
            GameObject arenaContent = modalContentManager.GetModalContents(12, cardsTop);

            // Runs as a coroutine, so the scroll area is set up over later frames while the rest
            // of this method fills the content now.
            StartCoroutine(SetupModalScrollArea(arenaContent, bottomScollView, 12));

            Transform ArenasPanel = bottomScollView.transform.Find("ArenasPanel");
            GameObject rowPanel = ArenasPanel.Find("RowPanel").gameObject;
            GameObject activeRowPanel = ArenasPanel.Find("ActiveRowPanel").gameObject;
            Transform rowHolder = arenaContent.transform;
            // These four children of the generated content are templates: they are turned on
            // before cloning and off again at the end, so the clones come out active while the
            // templates stay hidden.
            GameObject arenaRow = rowHolder.Find("RowPanel").gameObject;
            GameObject activeArenaRow = rowHolder.Find("ActiveRowPanel").gameObject;
            GameObject unlockPanel = rowHolder.Find("UnlockedCardsPanel").gameObject;
            GameObject dividerPanel = rowHolder.Find("DividerPanel").gameObject;

            modal.transform.Find("ClosePanel").Find("CloseButton").Find("Text").GetComponent<Text>().text = Translation.GetText("close");
            activeArenaRow.transform.Find("YourArena").GetComponent<Text>().text = Translation.GetText("arenaName-YourArena");

            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            // The player's own arena comes from the club's game points, independent of the level
            // being browsed.
            int yourArenaLevel = Util.GetArenaLevel(gm.gameData.clubData.gamePoints);

            // Clears the cards left in the scroll view's cards panel by the previous draw.
            DestroyOldModalRows(bottomPanel.transform.Find("ScrollView/ArenasPanel/UnlockedCardsPanel/CardsPanel"),
                bottomPanel.transform.Find("ScrollView/ArenasPanel/UnlockedCardsPanel/CardsPanel/PlayerCard").gameObject);

            topPanel.Find("ArenaLevelText").GetComponent<Text>().text = Util.GetArenaLevelName(ArenaLevel);

            // Listeners are removed before adding new ones, so repeated redraws do not stack
            // handlers. Each new handler captures the already wrapped ArenaLevel, so pressing
            // right at level 9 asks for 10, which wraps to 0.
            topPanel.Find("ArenaButtonLeft").GetComponent<Button>().onClick.RemoveAllListeners();
            topPanel.Find("ArenaButtonLeft").GetComponent<Button>().onClick.AddListener(delegate { DrawArenaModalContent(modal, ArenaLevel - 1); });

            topPanel.Find("ArenaButtonRight").GetComponent<Button>().onClick.RemoveAllListeners();
            topPanel.Find("ArenaButtonRight").GetComponent<Button>().onClick.AddListener(delegate { DrawArenaModalContent(modal, ArenaLevel + 1); });

            // The arrow buttons are hidden whenever the GameManager's isInWayOfArena flag is set.
            if (gm.isInWayOfArena)
            {
                topPanel.Find("ArenaButtonLeft").gameObject.SetActive(false);
                topPanel.Find("ArenaButtonRight").gameObject.SetActive(false);
            }
            else
            {
                topPanel.Find("ArenaButtonLeft").gameObject.SetActive(true);
                topPanel.Find("ArenaButtonRight").gameObject.SetActive(true);
            }

            float totalHeight = 0f;
            dividerPanel.SetActive(true);
            unlockPanel.SetActive(true);
            activeArenaRow.SetActive(true);
            activeRowPanel.SetActive(true);
            arenaRow.SetActive(true);

            // Removes the rows left by the previous draw. Unity's Destroy takes effect at the end
            // of the frame, so the old rows still exist briefly next to the new ones that share
            // their names.
            for (int i = 0; i < 10; i++)
            {
                if (GameObject.Find("ArenaDisplay" + i) != null)
                {
                    Destroy(GameObject.Find("ArenaDisplay" + i));
                }
                if (GameObject.Find("ArenaDisplayUnlocks" + i) != null)
                {
                    Destroy(GameObject.Find("ArenaDisplayUnlocks" + i));
                }
            }

            bool firstPass = false;
            ConfigData configData = gm.configData;
            // Only the iteration where i equals ArenaLevel builds anything, so exactly one arena
            // row is created per draw.
            for (int i = 0; i < 10; i++)
            {

                if (ArenaLevel == i)
                {
                    GameObject clone = GameObject.Instantiate(arenaRow, rowHolder, false);
                    // A second copy of the row template goes into the scroll view's arena panel.
                    // CloneHolder keeps only the newest copy; the previous one is destroyed, so
                    // copies do not build up across redraws.
                    GameObject mirrorclone = GameObject.Instantiate(rowPanel, ArenasPanel, false);

                    if (CloneHolder != null)
                    {
                        Destroy(CloneHolder);
                        CloneHolder = mirrorclone;
                    }
                    else
                    {
                        CloneHolder = mirrorclone;
                    }

                    //Setup clone
                    clone.name = "ArenaDisplay" + i;
                    clone.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

                    // Arena 0 hides the info button, which keeps ShowPackInfoModal from being
                    // called with level 0. Other levels open the pack info modal and switch off
                    // the current modal camera.
                    if (ArenaLevel == 0)
                    {
                        clone.transform.Find("InfoButton").gameObject.SetActive(false);
                    }
                    else
                    {
                        mirrorclone.transform.Find("InfoButton").GetComponent<Button>().onClick.AddListener(delegate { ShowPackInfoModal(ArenaLevel); SetActiveCurrentModalCamera(false); });
                    }

                    Transform ArenaNamePanel = clone.transform.Find("ArenaNamePanel");
                    ArenaNamePanel.Find("ArenaName").GetComponent<Text>().text = Util.GetArenaName(i);

                    clone.transform.Find("Image").GetComponent<ArenaImageController>().LoadArenaImageLandscape(i);

                    clone.transform.Find("ArenaLevel").GetComponent<Text>().text = Util.GetArenaLevelName(i);


                    // Arena 0 shows a fixed cash-per-win label and hides its points range and
                    // icons. Other arenas show the cash per win and the point range from this
                    // level's threshold to the next, for example level 2 shows the level 2 points
                    // followed by the level 3 points.
                    if (ArenaLevel > 0)
                    {

                        firstPass = false;
                        clone.transform.Find("ArenaCash").GetComponent<Text>().text = Util.GetArenaLevelCashWin(i).ToString() + " " + Translation.GetText("per-win");
                        clone.transform.Find("ArenaPoints").GetComponent<Text>().text = Util.GetArenaPointsLevel(i) + " - " + Util.GetArenaPointsLevel(i + 1);
                    }
                    else
                    {
                        firstPass = true;
                        clone.transform.Find("ArenaCash").GetComponent<Text>().text = "3 " + Translation.GetText("per-win");
                        clone.transform.Find("ArenaPoints").gameObject.SetActive(false);
                        clone.transform.Find("TrophyImage").gameObject.SetActive(false);
                        clone.transform.Find("ArenaPtsImg").gameObject.SetActive(false);
                    }

                    GameObject cloneUnlocked = GameObject.Instantiate(unlockPanel, rowHolder, false);
                    cloneUnlocked.name = "ArenaDisplayUnlocks" + i;
                    RectTransform arenaHeight = clone.transform.GetComponent<RectTransform>();
                    // The unlock panel is moved down by the arena row's height so it sits just
                    // below the row.
                    cloneUnlocked.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -arenaHeight.rect.height);

                    cloneUnlocked.transform.Find("CardUnlocksText").GetComponent<Text>().text = Translation.GetText("string-card-unlocks");
                    Transform cloneCardsPanel = cloneUnlocked.transform.Find("CardsPanel");
                    GameObject playerCardObj = cloneCardsPanel.transform.Find("PlayerCard").gameObject;
                    cloneUnlocked.GetComponent<Image>().color = clone.GetComponent<Image>().color;
                    Vector2 cardsPanelArea = cloneCardsPanel.GetComponent<RectTransform>().sizeDelta;
                    Vector2 cardsPanelPos = cloneCardsPanel.GetComponent<RectTransform>().position;
                    Vector2 playerCardSize = cloneCardsPanel.GetComponent<RectTransform>().sizeDelta;

                    int unlockedCount = 0;
                    int playerCount = 0;
                    int cardRows = 0;
                    int cardPos = 0;
                    int cardRow = 0;
                    int xPos = 0;
                    int yPos = 0;

                    Transform sourceBase = bottomPanel.transform.Find("ScrollView/ArenasPanel/UnlockedCardsPanel/CardsPanel");
                    Util.DebugLog("###ModalController.ShowArenasModal.gm.gameData.allPlayerData.Length = " + gm.gameData.allPlayerData.Length);
                    // Adds one card for every player whose arena level equals this arena and whose
                    // retired field is not "Y"; every other player is skipped.
                    for (int j = 0; j < gm.gameData.allPlayerData.Length; j++)
                    {
                        if (gm.gameData.allPlayerData[j].arenaLevel == i && gm.gameData.allPlayerData[j].retired != "Y")
                        {
                            playerCount += 1;
                            GameObject playerCard = Instantiate(playerCardObj, cloneCardsPanel, false);
                            playerCard.GetComponent<PlayerCard>().PlayerData = gm.gameData.allPlayerData[j];
                            playerCard.GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.SmallCardTemplate, false);
                            playerCard.SetActive(true);

                            // Each card gets a separate clickable hitbox built from the scroll
                            // view's cards panel, and the hitbox receives the player modal
                            // listener.
                            GameObject cardButton = GenerateHitboxRow(sourceBase, j);

                            //Check if player is unlocked
                            int found = Array.IndexOf(gm.gameData.playerDataIDs, gm.gameData.allPlayerData[j].playerDataID);

                            // A player whose ID is missing from the owned playerDataIDs list is
                            // tinted with a fixed hex colour on both card sprites; found players
                            // count toward the unlocked total.
                            if (found == -1)
                            {
                                playerCard.transform.Find("CardTemplate-Image").GetComponent<SpriteRenderer>().color = Util.HexToColour("777777B1");
                                playerCard.transform.Find("CardTemplate-Background").GetComponent<SpriteRenderer>().color = Util.HexToColour("777777B1");
                            }
                            else
                            {
                                unlockedCount += 1;
                            }

                            // Lays cards in rows of four, 93 units apart horizontally and 120
                            // units apart vertically. The first four cards sit at x 0, 93, 186 and
                            // 279 with y 0; on the fifth, cardPos is 4, so the row advances, y
                            // becomes -120 and x returns to 0.
                            if (cardPos % 4 == 0 && cardPos > 0)
                            {
                                cardRow += 1;
                                yPos = -(120 * cardRow);
                                cardPos = 0;
                            }

                            xPos = 93 * cardPos;

                            RectTransform playerCardArea = playerCardObj.transform.GetComponent<RectTransform>();
                            // Half the template's width and height is added so the computed x and
                            // y mark the card's top-left corner instead of its centre.
                            playerCard.transform.GetComponent<RectTransform>().anchoredPosition =
                                new Vector2(xPos + (playerCardArea.rect.width / 2), yPos - (playerCardArea.rect.height / 2));

                            RectTransform cardButtonArea = cardButton.transform.GetComponent<RectTransform>();
                            cardButton.transform.GetComponent<RectTransform>().anchoredPosition =
                                new Vector2(xPos + (cardButtonArea.rect.width / 2), yPos - (cardButtonArea.rect.height / 2));

                            //Add Player Modal Event
                            PlayerData playerData = gm.gameData.allPlayerData[j];
                            // playerData is declared inside the loop, so each button's lambda
                            // captures its own player instead of one shared value.
                            cardButton.GetComponent<Button>().onClick.AddListener(delegate { Instance().showPlayerModal(playerData, PlayerModalType.Normal); });

                            cardPos += 1;
                            cardRows += 1;
                        }

                        if (yourArenaLevel > 1)
                        {
                            totalHeight += 50f;
                            //Make room for Arena-Rows 1 thru 9
                            totalHeight += 250f;
                        }
                    }
                    // Appends the counts to the translated heading, for example 3 unlocked out of
                    // 7 players gives ": 3 / 7".
                    Text CardUnlocksText = cloneUnlocked.transform.Find("CardUnlocksText").GetComponent<Text>();
                    string text = CardUnlocksText.text;
                    CardUnlocksText.text = text + ": " + unlockedCount + " / " + playerCount;
                }
            }

            // Templates are turned off again so they don't appear next to the clones.
            // ActiveRowPanel under the arena panel is left on.
            dividerPanel.SetActive(false);
            unlockPanel.SetActive(false);
            activeArenaRow.SetActive(false);
            activeRowPanel.SetActive(true);
            arenaRow.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the rate prompt unless the RATE_DONT_SHOW_STATUS preference holds a nonzero value. An
    /// unset key reads as 0, which converts to false, so the prompt shows by default.
    /// </summary>
    public void ShowRateAppModal()
    {
        if (Convert.ToBoolean(PlayerPrefs.GetInt("RATE_DONT_SHOW_STATUS")) != true)
        {
            GameObject rateAppModal = displayRateModal(GetModalPrefab(this.rateAppModal));
            // The NotNowRate button is found by name, so it has to be active once displayRateModal
            // returns.
            Button notNow = GameObject.Find("NotNowRate").GetComponent<Button>();
            notNow.onClick.AddListener(delegate { closeModal(); });
        }
    }

    /// <summary>
    /// Opens a chooser for linking this device to an account: OldDevice opens the code display and
    /// NewDevice opens code entry.
    /// </summary>
    public void ShowOldNewDeviceModal()
    {
        GameObject deviceInitializationModal = displayModal(GetModalPrefab(newOrOldDeviceModal), string.Empty, 2, true, false);
        // Lifts the modal by a quarter of the settings modal prefab's height, for example 200
        // units for a height of 800. The other link modals below use the same offset.
        deviceInitializationModal.transform.localPosition = new Vector3(0, GetModalPrefab(settingsModal).GetComponent<RectTransform>().rect.height / 4, 0);
        deviceInitializationModal.transform.Find("DetailsPanel/LinkDeviceDesc").GetComponent<Text>().text = Translation.GetText("link-account-description");
        Button showCodeModal = GameObject.Find("OldDevice").GetComponent<Button>();
        showCodeModal.onClick.AddListener(delegate { ShowCodeModal(); });
        deviceInitializationModal.transform.Find("DetailsPanel/OldDevice/Text").GetComponent<Text>().text = Translation.GetText("link-account-get");
        Button showenterLinkCodeModal = GameObject.Find("NewDevice").GetComponent<Button>();
        showenterLinkCodeModal.onClick.AddListener(delegate { ShowEnterLinkCodeModal(); });
        deviceInitializationModal.transform.Find("DetailsPanel/NewDevice/Text").GetComponent<Text>().text = Translation.GetText("link-account-enter");
    }

    /// <summary>
    /// Opens the link-code modal and writes its description and timer label.
    /// </summary>
    public void ShowCodeModal()
    {
        GameObject linkCodeModal = displayModal(GetModalPrefab(this.linkCodeModal), string.Empty, 2, true, false);
        linkCodeModal.transform.localPosition = new Vector3(0, GetModalPrefab(settingsModal).GetComponent<RectTransform>().rect.height / 4, 0);
        linkCodeModal.transform.Find("CodePanel/LinkDeviceDesc").GetComponent<Text>().text = Translation.GetText("link-account-description3");
        linkCodeModal.transform.Find("CodePanel/TimerLabel").GetComponent<Text>().text = Translation.GetText("link-account-timer");
    }

    /// <summary>
    /// Opens the promoted game's store page with Application.OpenURL, using the Android market
    /// address or the App Store address according to the PlatformType comparison.
    /// </summary>
    private void OpenCrossPromoTarget()
    {
        Debug.Log("OpenCrossPromoTarget()");

        if (PlatformType.Android.Equals(PlatformType.Android))
        {
            Application.OpenURL("market://details?id=com.example.promogame");
        }
        else if (PlatformType.Android.Equals(PlatformType.IOS))
        {
            Application.OpenURL("https://itunes.apple.com/us/app/promo-game/id000000000");
        }
    }

    /// <summary>
    /// Shows the cross-promotion modal at most once per device. It needs the platform and publish
    /// checks to pass, a club level of at least 3, a positive CrossPromoPopup setting and an unset
    /// shown flag.
    /// </summary>
    public void ShowCrossPromoModal()
    {

        bool isNativePlatform = PlatformType.Android.Equals(PlatformType.Android) || PlatformType.Android.Equals(PlatformType.IOS) || PlatformType.Android.Equals(PlatformType.Steam);

        if (isNativePlatform == true && Util.IsSoccerManagerPublished() == true)
        {
            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            Debug.Log("ShowCrossPromoModal(). gm.gameData.settingsData.CrossPromoPopup: " + gm.gameData.settingsData.CrossPromoPopup);
            // An absent flag reads as 0 through the default argument, which allows the modal to
            // show.
            if (gm.gameData.clubData.level >= 3 && gm.gameData.settingsData.CrossPromoPopup > 0 && PlayerPrefs.GetInt("ASDFLKJASFD2321-Oasfsad6asdfBBEEYABasdPROMOfDLD1", 0) == 0)
            {
                GameObject crossPromoModal = displayModal(GetModalPrefab(this.crossPromoModal), Translation.GetText("cross-promo-title"), 2, false, false);
                crossPromoModal.transform.localPosition = new Vector3(0, 0, 0);
                crossPromoModal.transform.Find("DetailsPanel/PlayNow/Text").GetComponent<Text>().text = Translation.GetText("cross-promo-button");
                crossPromoModal.transform.Find("DetailsPanel/PlayNow").GetComponent<Button>().onClick.AddListener(delegate { OpenCrossPromoTarget(); });
                // Setting the flag right after showing means every later call skips the modal as
                // long as the flag stays set.
                PlayerPrefs.SetInt("ASDFLKJASFD2321-Oasfsad6asdfBBEEYABasdPROMOfDLD1", 1);
            }
        }
    }

    /// <summary>
    /// Opens the Android-or-other device chooser, in which only the OtherLink button gets a
    /// listener here, opening the link-code modal.
    /// </summary>
    public void ShowAndroidOrOtherModal()
    {
        GameObject androidOrOtherDeviceModal = displayModal(GetModalPrefab(this.androidOrOtherDeviceModal), string.Empty, 2, true, false);
        androidOrOtherDeviceModal.transform.localPosition = new Vector3(0, GetModalPrefab(settingsModal).GetComponent<RectTransform>().rect.height / 4, 0);
        Button showCodeModal = GameObject.Find("OtherLink").GetComponent<Button>();
        showCodeModal.onClick.AddListener(delegate { ShowCodeModal(); });
    }

    /// <summary>
    /// Opens the code-entry modal and writes its description, its submit label and an input
    /// placeholder that ends in "...".
    /// </summary>
    public void ShowEnterLinkCodeModal()
    {
        GameObject enterLinkCodeModal = displayModal(GetModalPrefab(this.enterLinkCodeModal), string.Empty, 2, true, false);
        enterLinkCodeModal.transform.Find("EnterDetailsPanel/EnterDesc").GetComponent<Text>().text = Translation.GetText("link-account-enter");
        enterLinkCodeModal.transform.Find("EnterDetailsPanel/SubmitLinkCode/Text").GetComponent<Text>().text = Translation.GetText("link-account-submit");
        enterLinkCodeModal.transform.Find("EnterDetailsPanel/CodeInput/Placeholder").GetComponent<Text>().text = Translation.GetText("enter-text") + "...";

        // The position is set after the texts; it uses the same quarter-height offset as the other
        // link modals.
        enterLinkCodeModal.transform.localPosition = new Vector3(0, GetModalPrefab(settingsModal).GetComponent<RectTransform>().rect.height / 4, 0);
    }

}
