/*
 * Builds the main, shop, squad, division and clan screens after the game data has loaded: it sets
 * their translated text, wires their buttons, caches scene objects and seeds the pack, division
 * and transfer countdowns. It works on the shared GameManager state that other parts of the class
 * read later, such as cached transforms, timer values, start flags and sprites. The order of steps
 * matters because later steps read values set earlier: the arena level feeds the arena labels and
 * the promotion lookup, the credit bundle titles feed the special offer, and the main screen
 * social button decides which divisions button is shown. initialScreensDrawn is false for the
 * whole run and becomes true only at the very end.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public partial class GameManager : MonoBehaviour 
{

    /// <summary>
    /// Rebuilds the initial screens from gameData; the comments on pack text say it reruns after a
    /// language change, so each label is assigned again rather than assumed.
    /// </summary>
    public void drawInitialScreens()
    {
		// Both flags are lowered first, so anything reading them while this runs sees the screens
		// as not ready; initialScreensDrawn is raised again only on the last line, and an
		// exception part way through leaves it false.
		initialScreensDrawn = false;
        shopPricesDrawn = false;

        // GameObject.Find only returns active objects, so the button is wired only when it exists
        // and is active in the scene.
        if(GameObject.Find("DisclaimerButton"))
            GameObject.Find("DisclaimerButton").GetComponent<Button>().onClick.AddListener(delegate{Application.OpenURL("http://game.example/disclaimer");});

        UpdateSupportNotificationImage(GameObject.Find("MainScreen/MainContents/UserInfo").transform);

        setupToolTips();


        SetUpShopLinks();
        setupShopCreditAmounts();
        CheckForUpgradablePlayers(gameData.playerData);

        GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().HideTempInitScreen();

        // The AudioPlayer object must carry at least two AudioSource components, because the
        // second one is read by index 1 and a single source would throw IndexOutOfRangeException.
        ap = GameObject.Find("AudioPlayer");
        asource = ap.GetComponent<AudioSource>();	
        asource2 = ap.GetComponents<AudioSource>()[1];
        mac = ap.GetComponent<MatchAudioController>();

        // Button captions are taken from the translation table on every run, so a language switch
        // followed by another call updates them.
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/CareerButton").GetComponentInChildren<Text>().text = Translation.GetText("string-play-match").ToUpper();
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/ComingsoonButton").GetComponentInChildren<Text>().text = Translation.GetText("coming-soon").ToUpper();
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/TournamentsButton").GetComponentInChildren<Text>().text = Translation.GetText("tournament").ToUpper();
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/FriendliesButton").GetComponentInChildren<Text>().text = Translation.GetText("friendly-match").ToUpper();
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/FriendliesButton").GetComponentInChildren<Text>().text = Translation.GetText("friendly-match").ToUpper();

        //Friendlies button is hidden whether or not there is a clan or a friend list
        if (gameData.clubData.clanID > 0 || gameData.friendsList.Length > 0)
        {
            // Both branches deactivate the button, so it ends up hidden whatever the clan or
            // friends data holds.
            GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/FriendliesButton").SetActive(false);
        }
        else
        {
            GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/FriendliesButton").SetActive(false);
        }

        //Tournaments screen
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/TournamentsButton").GetComponent<Button>().onClick.AddListener(delegate
        { 
            // Opens the Challenge screen, the same screen the tournament block near the end moves
            // to when the club is in a tournament.
            GameObject.Find("ScreenScroller").GetComponent<ScreenController>().MoveToScreen(ScreenController.Screen.Challenge);
        }); 

        //Pack slots - reset the text in case of language change
        GameObject cardSlots = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/CardSlots");
        // Every child of CardSlots is treated as a pack slot and must have a Text somewhere
        // beneath it, or GetComponentInChildren returns null and the assignment throws.
        foreach (Transform child in cardSlots.transform)
        {
            Util.DebugLog(child.name);
            child.GetComponentInChildren<Text>().text = Translation.GetText("pack-slot");
        }

        //Main packs - Free & Goal - reset the text in case of language change
        GameObject mainPack = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/MainPacks");
        Transform freePack = mainPack.transform.Find("FreePack");
        Transform goalPack = mainPack.transform.Find("GoalPack");

        freePack.transform.Find("FreePack-Title").GetComponent<Text>().text = Translation.GetText("pack-free-pack");
        freePack.transform.Find("FreePack-Open").GetComponent<Text>().text = Translation.GetText("pack-open").ToUpper();
        freePack.transform.Find("FreePack-NextIn").GetComponent<Text>().text =Translation.GetText("pack-next-in");
        
        goalPack.transform.Find("GoalPack-Title").GetComponent<Text>().text = Translation.GetText("pack-goal-pack");
        goalPack.transform.Find("GoalPack-Open").GetComponent<Text>().text = Translation.GetText("pack-open").ToUpper();
        goalPack.transform.Find("GoalPack-NextInText").GetComponent<Text>().text = Translation.GetText("pack-next-in");
        goalPack.transform.Find("GoalPack-ToOpenText").GetComponent<Text>().text = Translation.GetText("pack-to-open");

        //Get the Facebook Community Icon buttons
        GameObject mainScreen = GameObject.Find("MainScreen");
        GameObject vidFBButtons = mainScreen.transform.Find("Vid-FacebookButtons").gameObject;
        mainScreenFacebookBtn = vidFBButtons.transform.Find("FacebookButton").gameObject;
        DrawMainScreenFacebookButton();

        // The arena level is worked out once from the club's game points and reused below, both in
        // the arena button handler, which captures this local, and in the promotion lookup.
        int ArenaLevel = Util.GetArenaLevel(gameData.clubData.gamePoints);
        //Panel for specific UI elements
        GameObject panel = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel");
        panel.transform.Find("ArenaName").GetComponent<Text>().text = Util.GetArenaName(ArenaLevel);
        panel.transform.Find("ArenaLevel").GetComponent<Text>().text = Util.GetArenaLevelName(ArenaLevel);
        panel.transform.Find("ArenaInfo/ArenaLevel").GetComponent<Text>().text = Util.GetArenaLevelName(ArenaLevel);
        panel.transform.Find("BackgroundArenaImage").GetComponent<ArenaImageController>().LoadArenaImagePortrait(ArenaLevel); // needed for portrait mode
        // Clearing the listeners first keeps exactly one arena modal handler on the button when
        // this method runs more than once.
        panel.transform.Find("ArenaInfo/ArenaImageTemplate").GetComponent<Button>().onClick.RemoveAllListeners();
        panel.transform.Find("ArenaInfo/ArenaImageTemplate").GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().ShowArenasModal(ArenaLevel); });

        //Divisions - has a timer
        GameObject miniDivButton = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Vid-FacebookButtons/MiniDivisionsButton");
        GameObject divButton = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Vid-FacebookButtons/DivisionsButton");
        // divisionTimer, divisionTimerText and the division labels are all set before
        // divisionStart is raised, so the flag only goes up once these fields hold values.
        divisionTimer = gameData.clubData.leagueStartDate;
        divButton.GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().showDivisionModal(); });
        divisionTimerText = divButton.transform.Find("DivisionsTimer").gameObject;
        // The timer label starts empty; this method fills in no countdown text.
        divisionTimerText.GetComponent<Text>().text = string.Empty;

        divButton.transform.Find("DivisionsText").GetComponent<Text>().text = Util.GetDivisionName(gameData.clubData.leagueTypeID);
        divButton.transform.Find("DivisionsButtonText").GetComponent<Text>().text = Translation.GetText("divisions");
        divButton.transform.Find("DivisionPosition").GetComponent<Text>().text = string.Empty; //do nothing

        divButton.transform.Find("Image").GetComponent<ArenaImageController>().LoadDivisionImage(gameData.clubData.leagueTypeID - 1); // minus one because arrays are zero-based

        // Check if we are going up or down or nowhere
        if (gameData.clubData.leaguePosition < Util.GetDivisionPromotion(gameData.clubData.leagueTypeID))
        {
            // Arrows are only switched on here; nothing in this method switches either one off.
            divButton.transform.Find("ArrowUp").gameObject.SetActive(true);
        }
        else if (gameData.clubData.leaguePosition > (100 - Util.GetDivisionRelegated(gameData.clubData.leagueTypeID)))
        {
            divButton.transform.Find("ArrowDown").gameObject.SetActive(true);
        }
        else
        {
            // everything stays as it is.
        }

        divisionStart = true;


        // DrawMainScreenFacebookButton ran above and decides whether this button is active; when
        // it is, the full divisions button is swapped for the mini one, otherwise only the full
        // one remains.
        if (mainScreenFacebookBtn.gameObject.GetActive())
        {
            divButton.SetActive(false);
            miniDivButton.SetActive(true);
            miniDivButton.transform.Find("DivisionsButtonText").GetComponent<Text>().text = Translation.GetText("divisions");
            miniDivButton.GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().showDivisionModal(); });
        }
        else
        {
            miniDivButton.SetActive(false);
        }

        // Achievements and Leaderboards - basically storing them together in the options panel.
        GameObject mainContent = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents");
        // The three option buttons are cleared before new handlers are added, so repeated runs
        // leave one handler per button.
        mainContent.transform.Find("OptionsPanel/AchievementsButton").GetComponent<Button>().onClick.RemoveAllListeners();
        mainContent.transform.Find("OptionsPanel/LeaderboardsButton").GetComponent<Button>().onClick.RemoveAllListeners();
        mainContent.transform.Find("OptionsPanel/UpdatesButton").GetComponent<Button>().onClick.RemoveAllListeners();
        mainContent.transform.Find("OptionsPanel/AchievementsButton").GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().DrawChallangeModalAchievement(false, 1); });
        mainContent.transform.Find("OptionsPanel/LeaderboardsButton").GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().ShowLeaderboardModal(); });
        mainContent.transform.Find("OptionsPanel/UpdatesButton").GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().ShowIntroModal(false); });

        // The green and standard notification sprites are cached in fields so other code can swap
        // blip images later without finding these objects again.
        BlipColourCard = GameObject.Find("OverlayCanvas/NavigationBarSlide/NavImageLayer/ClubImage/MsgNotificationImageGreen").GetComponent<SpriteRenderer>().sprite; //Card Icon
        BlipColourMessage = GameObject.Find("OverlayCanvas/NavigationBarSlide/NavImageLayer/ClubImage/MsgNotificationImage").GetComponent<SpriteRenderer>().sprite; //Message Icon

        //Info blobs - drawn here so the splash screen shows first while this all loads
        UpdateInfoBlob();
        // Runs after UpdateInfoBlob so both notification updates are done before the shop and
        // squad screens are drawn.
        checkUnClaimedAchievements();

        //Social content
        GameObject.Find("OptionsPanel/TVScreenButton").GetComponent<Button>().onClick.RemoveAllListeners();
        // The listeners are cleared through a scene-wide Find but the handler is added through the
        // MainContents path; both resolve to a TVScreenButton under an OptionsPanel.
        mainContent.transform.Find("OptionsPanel/TVScreenButton").GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().ShowFriendsAreaModal(); });


        //Setting text for credit options
        GameObject.Find("ShopCashHeading").GetComponent<Text>().text = Translation.GetText("shopScreen-cash").ToUpper();
        GameObject.Find("GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content/CashBuySection/WatchButtonShopBottom/Connect Text").GetComponent<Text>().text = Translation.GetText("free-cash");

        //Set Cash Slot info
        GameObject.Find("Shop-CashSlot1").transform.Find("CashSlotName").GetComponent<Text>().text = Util.GetCashName(1);
        GameObject.Find("Shop-CashSlot2").transform.Find("CashSlotName").GetComponent<Text>().text = Util.GetCashName(2);
        GameObject.Find("Shop-CashSlot3").transform.Find("CashSlotName").GetComponent<Text>().text = Util.GetCashName(3);

        GameObject.Find("ShopCashHeading").GetComponent<Text>().text = Translation.GetText("shopScreen-cash").ToUpper();
        GameObject.Find("ShopHeadingPlayerCardPacks").GetComponent<Text>().text = Translation.GetText("shopScreen-player-cards").ToUpper();
        GameObject.Find("ShopHeadingCardPacks").GetComponent<Text>().text = Translation.GetText("pack-card-packs").ToUpper();
        GameObject.Find("NewCardTimeTitle").GetComponent<Text>().text = Translation.GetText("shop-card-time-title");
        GameObject.Find("Shop-PackOpeningInfo").GetComponent<Text>().text = Translation.GetText("shop-card-packs-open-title");
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/CardSlots/PackSlot1").GetComponentInChildren<Text>().text = Translation.GetText("pack-slot");
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/CardSlots/PackSlot2").GetComponentInChildren<Text>().text = Translation.GetText("pack-slot");
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/CardSlots/PackSlot3").GetComponentInChildren<Text>().text = Translation.GetText("pack-slot");
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/CardSlots/PackSlot4").GetComponentInChildren<Text>().text = Translation.GetText("pack-slot");

        //Set pack names with translations
        GameObject.Find("Shop-PackSlot1").transform.Find("PackSlot1-Name").GetComponent<Text>().text = Util.GetPackName(5, true).ToUpper();
        GameObject.Find("Shop-PackSlot2").transform.Find("PackSlot2-Name").GetComponent<Text>().text = Util.GetPackName(6, true).ToUpper();
        GameObject.Find("Shop-PackSlot3").transform.Find("PackSlot3-Name").GetComponent<Text>().text = Util.GetPackName(7, true).ToUpper();

        GameObject.Find("Shop-PackSlot1").transform.Find("PackSlot1-Amount").GetComponent<Text>().text = Util.NumberFormatter(Util.GetBuyPackAmount(5, 0));
        GameObject.Find("Shop-PackSlot2").transform.Find("PackSlot2-Amount").GetComponent<Text>().text = Util.NumberFormatter(Util.GetBuyPackAmount(6, 0));
        GameObject.Find("Shop-PackSlot3").transform.Find("PackSlot3-Amount").GetComponent<Text>().text = Util.NumberFormatter(Util.GetBuyPackAmount(7, 0));

        //Set Arena Names and Descriptions
        string an = Util.GetArenaLevelName(Util.GetArenaLevel(gameData.clubData.gamePoints));

        GameObject.Find("Shop-PackSlot1").transform.Find("PackSlot1-ArenaName").GetComponent<Text>().text = an;
        GameObject.Find("Shop-PackSlot2").transform.Find("PackSlot2-ArenaName").GetComponent<Text>().text = an;
        GameObject.Find("Shop-PackSlot3").transform.Find("PackSlot3-ArenaName").GetComponent<Text>().text = an;
       
        GameObject.Find("ShopHeading-Credits").GetComponentInChildren<Text>().text = Translation.GetText("shopScreen-credits").ToUpper();

        //Sprite variables

        activeTabBox = GameObject.Find("GameCanvas/ScreenScroller/ClubsScreen/Club-Tabs/ClubsTabOn").GetComponent<SpriteRenderer>().sprite;
        inactiveTabBox = GameObject.Find("GameCanvas/ScreenScroller/ClubsScreen/Club-Tabs/ClubsTab").GetComponent<SpriteRenderer>().sprite;

        GameObject shopHeaderKits = GameObject.Find("ShopHeading-Kits");
        // This is the only shop label here with a null check; every other Find in this method
        // expects its object to be present and active.
        if (shopHeaderKits != null)
        {
            shopHeaderKits.GetComponentInChildren<Text>().text = Translation.GetText("string-kits");
        }
        // The kit page buttons are drawn before the first page, page 0, is filled.
        DrawShopKitPageButtons();
        
        DrawShopKits(0);

        //check last time client opened shop after last dp change - if after then do not show the notification on Shop button
        System.DateTime start = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // DateTime.Now.Date is local midnight today, and subtracting the UTC epoch ignores the
        // kinds, so this counts seconds from the epoch to today's local midnight as if it were
        // UTC.
        int lastShopKitPack = (int)(System.DateTime.Now.Date - start).TotalSeconds;

        // When the last online timestamp falls before today's midnight mark, the shop tab shows a
        // notification blob with the count 1.
        if (gameData.lastOnlineDateTS < lastShopKitPack)
        {
            GameObject shopShop = GameObject.Find("NavImageLayer").transform.Find("ShopImage").transform.Find("ShopNotificationBlob").gameObject;
            shopShop.gameObject.SetActive(true);
            shopShop.GetComponentInChildren<Text>().text = "1";
        }

        // Credit Titles
        GameObject.Find("credits_fistful").transform.Find("TitleText").GetComponent<Text>().text = Translation.GetText("credits1");
        GameObject.Find("credits_wallet").transform.Find("TitleText").GetComponent<Text>().text = Translation.GetText("credits2");
        GameObject.Find("credits_stack").transform.Find("TitleText").GetComponent<Text>().text = Translation.GetText("credits3");
        GameObject.Find("credits_briefcase").transform.Find("TitleText").GetComponent<Text>().text = Translation.GetText("credits4");
        GameObject.Find("credits_vault").transform.Find("TitleText").GetComponent<Text>().text = Translation.GetText("credits5");
        GameObject.Find("credits_mountain").transform.Find("TitleText").GetComponent<Text>().text = Translation.GetText("credits6");

        //set IAP buttons
        GameObject.Find("credits_fistful").GetComponent<Button>().onClick.AddListener(delegate { iapManager.OnPurchaseClicked("credits_fistful"); });
        GameObject.Find("credits_wallet").GetComponent<Button>().onClick.AddListener(delegate { iapManager.OnPurchaseClicked("credits_wallet"); });
        GameObject.Find("credits_stack").GetComponent<Button>().onClick.AddListener(delegate { iapManager.OnPurchaseClicked("credits_stack"); });
        GameObject.Find("credits_briefcase").GetComponent<Button>().onClick.AddListener(delegate { iapManager.OnPurchaseClicked("credits_briefcase"); });
        GameObject.Find("credits_vault").GetComponent<Button>().onClick.AddListener(delegate { iapManager.OnPurchaseClicked("credits_vault"); });
        GameObject.Find("credits_mountain").GetComponent<Button>().onClick.AddListener(delegate { iapManager.OnPurchaseClicked("credits_mountain"); });

        //Setting up swap text for Manage Squads
        string swapText = Translation.GetText("card-type").ToString() + ": " + Util.ChangeStringColour("#317610", Translation.GetText("card-level-good")) + ", " + Util.ChangeStringColour("#0650A9", (Translation.GetText("card-level-superb"))) + " " + Translation.GetText("string-and") + " " + Util.ChangeStringColour("#740092", Translation.GetText("card-level-elite"));
         
        // The squad screen parts are cached as transforms; transform.Find also reaches inactive
        // children, so these lookups keep working after SwapList is hidden further down.
        swapList = GameObject.Find("SquadScreen").transform.Find("ScrollView").Find("Viewport").Find("Content").Find("SwapList");
        tacticsImage = GameObject.Find("SquadScreen").transform.Find("ScrollView").Find("Viewport").Find("Content").Find("TacticsPitchTemplate");
        subsBench = GameObject.Find("SquadScreen").transform.Find("ScrollView").Find("Viewport").Find("Content").Find("TacticsPitchTemplate").Find("SubBenchImage");
        squadList = GameObject.Find("SquadScreen").transform.Find("ScrollView").Find("Viewport").Find("Content").Find("SquadList");
        squadHeading = GameObject.Find("SquadScreen").transform.Find("ScrollView").Find("Viewport").Find("Content").Find("SquadHeading");
        squadCollectionHeading = GameObject.Find("SquadScreen").transform.Find("ScrollView").Find("Viewport").Find("Content").Find("SquadHeading").Find("SquadCollectionText");

        GameObject.Find("SquadScreen").transform.Find("ScrollView").Find("Viewport").Find("Content").Find("SwapList").Find("SwapBoxText").GetComponent<Text>().text = Translation.GetText("select-player");
        squadCollectionHeading.GetComponentInChildren<Text>().text = swapText;

        tournamentMode = false;
        tournamentModeTypeID = 0;
        // PlayerPrefs.GetInt returns 0 when the key has never been saved, so a first run starts
        // with order 0.
        squadOrder = PlayerPrefs.GetInt("squadOrder");
        // The squad screen is drawn first and the stored filter and order are applied to it
        // afterwards.
        drawSquadScreen(gameData.playerData);
        toggleSquadFilter(squadFilter, false);
        toggleSquadOrder(squadOrder, false);


        // The pack slot display is unpaused before slot 0 is drawn.
        drawTransferList(gameData.transferData);
        slotPackPauseDisplay = false;
        drawPackSlots(0, false);

        Util.DebugLog(gameData.clubData.clanRoleID + " clan role id");
        Clan clanComponent = GameObject.Find("Clan").GetComponent<Clan>();
        clanComponent.UpdateMsgNotificationImageForFacebook();
        DrawClanPage();

        // Hidden only after the squad screen, filter and order have been drawn, since those steps
        // run while the swap list is still active.
        swapList.gameObject.SetActive(false); // we have hide it otherwise there is ghost images of it on the screen like a poltergeist
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Panel/SettingsButton (1)").GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().ShowSettingsModal(); }); //Setting modal loaded here on button click
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info/ProfileButton").GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().ShowPlayerProfileModal(false); }); //Profile modal loaded here on button click
        // Finds the top bar by its instantiated clone name, so the top bar prefab must already
        // have been created under OverlayCanvas before this runs.
        GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarLevelPanel").GetComponent<ManagerPointsController>().SetManagerPoints(gameData.clubData.level, gameData.clubData.managerPoints);


		GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarLayer2/TopBarCashText").GetComponent<Text>().text = Util.NumberFormatter(gameData.clubData.cash);
        GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarLayer2/TopBarCoinsText").GetComponent<Text>().text = Util.NumberFormatter(gameData.clubData.credits);

        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info/TrophyPanel/TrophyPoints").GetComponent<Text>().text = Util.NumberFormatter(gameData.clubData.gamePoints);
        GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info/Name").GetComponent<Text>().text = gameData.clubData.clubName;
        

        //pack timers

        //free packs
        freePackTimer1 = gameData.clubData.freePackDate + 43200;
        freePackTimer2 = gameData.clubData.freePackDate + 86400;

        fpOpen = GameObject.Find("FreePack-Open");
        fpOpenButton = GameObject.Find("FreePack");
        fpNextIn = GameObject.Find("FreePack-NextIn");

        FreePackTimerMinuteOutter = GameObject.Find("FreePack-Timer-Digital");
        FreePackTimerSecondsOutter = GameObject.Find("FreePack-Timer-Digital-seconds");
        // freePackStart is raised only after both deadlines and all free pack objects have been
        // cached.
        freePackStart = true;

		//goal packs
		goalPackTimer1 = gameData.clubData.goalPackDate + 3600;

		gpOpen = GameObject.Find("GoalPack-Open");
		gpOpenButton = GameObject.Find("GoalPack");
		gpNextIn = GameObject.Find("GoalPack-NextIn");
		gpNextInText = GameObject.Find("GoalPack-NextInText");
		gpToOpenText = GameObject.Find("GoalPack-ToOpenText");

		gpProgressBall = GameObject.Find("GoalPack-Ball");
		gpProgressBar = GameObject.Find("GoalPack-ProgressBar");
		gpProgressInner = GameObject.Find("GoalPack-ProgressInner");
		gpProgressGrid = GameObject.Find("GoalPack-ProgressGrid");

		goalPackTimerMinuteOutter = GameObject.Find("GoalPack-Timer-Digital");
		goalPackTimerSecondsOutter = GameObject.Find("GoalPack-Timer-Digital-seconds");
		// goalPackStart is raised after the goal pack's open, progress and timer objects are
		// cached.
		goalPackStart = true;

		//packs slots
		freepackSecController = 0f;
		goalpackSecController = 0f;
		slotpackSecController = 0f;

        //transfer list
        TransferTimer = gameData.transferData[0].TransferTime;
        TransferTimerMinuteOutter = GameObject.Find("Tl-Timer-Digital");
        TransferTimerSecondsOutter = GameObject.Find("Tl-Timer-Digital-Seconds");
        transferSecController = 0f;
        transferTimerStart = true;

        DrawChallengeScreen();
		ShowJoinClubSpeechBubbleIfRequired ();

        //Offer Promotions
        if (gameData.clubData.tutorialWins >= 2 && gameData.rewardOffersOn == 1)
        {
            ShopPromo Promo = Util.GetShopPromotionData(ArenaLevel);
            int current = (int)(System.DateTime.UtcNow - start).TotalSeconds;

            int showTime = 1; //24 hours
            int hideDays = 28; //28 days = 4x weeks
            bool offerOn = false;

            // An arenaToShow of 0 means no promotion for this arena, and offerOn stays false.
            if (Promo.arenaToShow != 0)
            {
                // A start of 0 or less is treated as never shown, so the offer begins now and the
                // shown event fires.
                if (Promo.promoStart <= 0)
                {
                    Promo.promoStart = current;
                    offerOn = true;
                    FireShopOfferShown();
                }
                else if (current >= Promo.promoStart)
                {
                    // Once 28 days have passed since the start, the offer restarts at the current
                    // time and fires the shown event again; for example, with a start of
                    // 1,000,000, any time above 3,419,200 restarts it.
                    if (current > Promo.promoStart + (hideDays * 24 * 60 * 60))
                    {
                        //reset timer for the offer
                        Promo.promoStart = current;
                        offerOn = true;
                        FireShopOfferShown();
                    }
                    else if (current < (Promo.promoStart + (showTime * 24 * 60 * 60)))
                    {
                        offerOn = true;
                    }
                }
            }
            
            if (offerOn)
            {
                // The special offer notification image is updated only once while
                // showSpecialOfferNotification is set; the flag is then cleared, so later runs
                // skip it.
                if (showSpecialOfferNotification)
                {
                    UpdateShopSpecialOfferdNotificationImg(offerOn);
                    showSpecialOfferNotification = false;
                }
                thereisPromo = offerOn;
                // The screen controller is set up again after thereisPromo is set, and the shop
                // scroll limit is set to 1450 only when an offer is shown.
                ScreenController.instance.initialiseScreen = false;
                ScreenController.instance.initialiseScreenController();
                GameObject.Find("ScreenScroller").GetComponent<ScreenController>().shopMaxY = 1450f;

                Transform SpecialOffer = GameObject.Find("ShopSpecialOffer").transform;
                SpecialOffer.Find("Title").GetComponent<Text>().text = Translation.GetText("shop-offer-title");
                SpecialOffer.Find("CardPackItem").Find("CardPackImage").GetComponent<PackImageController>().LoadPackImageSpecialOffer(Promo.packRarity);
                SpecialOffer.Find("CardPackItem").Find("InfoPanel").Find("CardText").GetComponent<Text>().text = Translation.GetText("string-arena") + " " + Promo.arenaToShow;
                SpecialOffer.Find("ValueStar").Find("ValueText").GetComponent<Text>().text = Translation.GetText("player-value");
                SpecialOffer.Find("CardPackItem").Find("ItemName").GetComponent<Text>().text = Util.GetPackName((Promo.packRarity + 4), true);
                // coinLevel and cashLevel are one-based indexes into the bundle name arrays, so
                // level 1 reads index 0; the offer copies the amount and title text already shown
                // on that shop bundle.
                Transform creditBundle = GameObject.Find(creditBundleNames[Promo.coinLevel - 1]).transform;
                SpecialOffer.Find("CoinItem").Find("Image").GetComponent<PackImageController>().LoadCoinImage(Promo.coinLevel);
                SpecialOffer.Find("CoinItem").Find("Amount").GetComponent<Text>().text = creditBundle.Find("CreditsText").GetComponent<Text>().text;
                SpecialOffer.Find("CoinItem").Find("ItemName").GetComponent<Text>().text = creditBundle.Find("TitleText").GetComponent<Text>().text;
                Transform cashBundle = GameObject.Find(cashBundleNames[Promo.cashLevel - 1]).transform;
                SpecialOffer.Find("CashItem").Find("Image").GetComponent<PackImageController>().LoadCashImage(Promo.cashLevel);
                SpecialOffer.Find("CashItem").Find("Amount").GetComponent<Text>().text = cashBundle.Find("CashAmount").GetComponent<Text>().text;
                SpecialOffer.Find("CashItem").Find("ItemName").GetComponent<Text>().text = cashBundle.Find("CashSlotName").GetComponent<Text>().text;

                //if player value star show and value text
                if (Promo.showStar)
                {
                    SpecialOffer.Find("ValueStar").Find("StarAmount").GetComponent<Text>().text = Promo.valueStar.ToString();
                }
                else
                {
                    SpecialOffer.Find("ValueStar").gameObject.SetActive(false);
                }

                //turn off all price points and show the right one to relect an IAP
                SpecialOffer.Find("PriceImage").Find("special_offer_1").gameObject.SetActive(false);
                SpecialOffer.Find("PriceImage").Find("special_offer_2").gameObject.SetActive(false);
                SpecialOffer.Find("PriceImage").Find("special_offer_3").gameObject.SetActive(false);

                SpecialOffer.Find("PriceImage").GetChild(Promo.pricePoint - 1).gameObject.SetActive(true);
                
                //set up offer timer
                SpecialOffer.Find("OfferTimer").GetComponent<CountdownTimer>().SetupTimer(Promo.promoStart + (showTime * 24 * 60 * 60));

                string offerImageTitle = Translation.GetText("shop-offer-name");
                // Arena 1 prefixes the offer name with the translated welcome word; any other
                // arena prefixes it with that arena's name.
                if (Promo.arenaToShow == 1)
                {
                    offerImageTitle = Translation.GetText("welcome") + " " + offerImageTitle;
                }
                else
                {
                    offerImageTitle = Util.GetArenaName(Promo.arenaToShow) + " " + offerImageTitle;
                }

                SpecialOffer.Find("SubHeading").GetComponent<Text>().text = offerImageTitle;
                // The click buys the product named after the price point, so price point 2 buys
                // special_offer_2.
                SpecialOffer.GetComponent<Button>().onClick.AddListener(delegate { iapManager.OnPurchaseClicked("special_offer_" + Promo.pricePoint); });
            }
            else
            {
                HideShopSpecialOffer();
            }
        }
        else
            HideShopSpecialOffer();

        // Premier Ball and timer
        int secs = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
        drawGoalPackButton(secs, true);
        runAllTimers();
        startProgressBarTransition(50, 100, 100, 3.0f);


        /* Add speech bubble help  (available at all times) */
        if (helpScreen == null)
        {
            helpScreen = Instantiate(helpScreenPrefab, GameObject.Find("OverlayCanvas").transform, false);
            helpScreen.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            helpScreen.gameObject.SetActive(false);
        }

        updateDPPlayerImages();

        //Tutorial for new clubs 
        if (gameData.clubData.tutorialWins < 2)
        {
            drawTutorialScreens();
            // At exactly one win the tutorial stays on while there is an upgrade to make or a pack
            // in slot 1; for example, zero upgrades and slot1PackLevel 0 switch tutorialMode
            // straight back off and leave the career button visible.
            if (gameData.clubData.tutorialWins == 1)
            {
                tutorialMode = true;
                if (gameData.clubData.slot1PackLevel > 0)
                {
                    tutorialHandPack = true;
                }

                // Upgradable players are checked again here so the tutorial path has current
                // results before tutorialHandPlayer is read.
                CheckForUpgradablePlayers(gameData.playerData);

                if (tutorialHandPlayer)
                {
                    redrawSquadScreen(false);
                }

                if (gameData.clubData.newPlayerUpgrades > 0 || gameData.clubData.slot1PackLevel > 0)
                {
                    // The career button and the arena fade are hidden so the player is led to the
                    // pending upgrade or pack before playing again.
                    GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/CareerButton").SetActive(false);
                    GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Panel/BackgroundArenaFade").SetActive(false);
                }
                else
                {
                    tutorialMode = false;
                }
            }

            // AppLovin offer choices (datapack.id = 0 for them still)
            if (gameData.clubData.tutorialWins == 3 && gameData.dataPackID == 0 && gameData.dataPackChanged == 0)
            {
                ModalController.Instance().ShowDataPackNoDataPackModal();
            }


            // Club name change requirements
            if (gameData.clubData.tutorialWins == 1 && gameData.clubData.changeNameCounter == 0)
            {
                ModalController.Instance().ShowChangeNameModal(null);
            }
        }
        else
        {
			// A forced tutorial shows a popup with one play button.
			if (gameData.clubData.forceTutorial == 1)
            {
				InfoBoxButton[] infoButtons = new InfoBoxButton[]{ new InfoBoxButton(Translation.GetText("tutorial-play"), 6)  };
                InfoBox.Show(string.Empty, Translation.GetText("tutorial-popup-text"), infoButtons, false, false);
            }
				
			// AppLovin offer choices (datapack.id = 0 for them still)
			if (gameData.dataPackID == 0 && gameData.dataPackChanged == 0)
            {
                ModalController.Instance().ShowDataPackNoDataPackModal();
            }

            //Set Shop to full size as no offers will be loaded
            GameObject.Find("NoShopSection").SetActive(false);

            //hide the you should play here panel
            GameObject.Find("GameCanvas/ScreenScroller/MainScreen/TutorialPanel").SetActive(false);
        }

        //Tournaments
        //initialise if new game or if match just finished should make match just finished = false
        //Check for tourney play match button so not to auto open when a match finished only after
        if (gameData.clubData.tournamentID > 0)
        {
            // The second argument is true only when no match has just finished, and the player is
            // then moved to the Challenge screen.
            Tournaments.instance.InitTournamentTreeScreen(true, !matchJustFinished);
            //Bring player to Tournament Screen
            GameObject.Find("ScreenScroller").GetComponent<ScreenController>().MoveToScreen(ScreenController.Screen.Challenge);
        }
        
        /* keep a reference to the click blocker so it is looked up in one place only */
        ClickBlocker = GameObject.Find("OverlayCanvas/ClickBlock");
        if (!clickBlockToggle)
        {
            ClickBlocker.SetActive(false);
        }

        // Raised last, so a true value means every step above finished.
        initialScreensDrawn = true;

    }


}
