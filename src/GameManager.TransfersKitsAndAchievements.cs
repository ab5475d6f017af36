/*
 * Runs the server round-trips for club actions and then updates the UI. The actions are upgrading,
 * buying and releasing players, refreshing the transfer list, buying kits, claiming arena nodes
 * and reporting achievements. Each request method adds a new AjaxRequest component and posts a
 * dictionary whose "postaction" entry names the server operation, along with a callback that reads
 * the response body as JSON. Most callbacks copy selected fields of the parsed GameData into the
 * shared gameData, check its success value, and redraw the squad, transfer list, top bar or modals
 * only when it is positive. The overlay helpers create prefabs sized to the OverlayCanvas, and the
 * toast helpers pick a canvas from a flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Analytics;
using System;
using ArenaScene;

public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// Converts manager points into a level and animates the gain. If points reach the threshold
    /// for the current level, the level goes up by one and the threshold is subtracted; with a
    /// threshold of 100, points of 130 give one level up with 30 carried over. Only one level is
    /// crossed per call, so 250 against 100 leaves 150. EventFirer keeps the last non-null source,
    /// so a null eventSource reuses the previous one as the start point of the flying particles.
    /// </summary>
    public void UpdateLevelPointsFeedback(int points, int newPoints, GameObject eventSource=null)
    {
        if (eventSource != null)
        {
            EventFirer = eventSource;
        }

        int levelPointsThreshold = Util.GetNextManagerLevelXP(gameData.clubData.level);
        if (points >= levelPointsThreshold)
        {
            gameData.clubData.level++;
            points = points - levelPointsThreshold;
        }
        PlayClip(mac.Upgrade_03,false);
        // The top bar animates over 5 seconds to the carried-over points and the possibly raised
        // level.
        GameObject.Find("TopBarLevelPanel").GetComponent<ManagerPointsController>().StartManagerPointsTransition(points, gameData.clubData.level, 5f);
        MenuPrefabController canvasController = GameObject.Find("SceneManager").GetComponent<MenuPrefabController>();
        MatchPrefabController controller = GameObject.Find("PersistantCanvas/PrefabController").GetComponent<MatchPrefabController>();
        // The flying effect is parented under the top bar level image, and its world position is
        // then moved onto the event source.
        GameObject cash = Instantiate(controller.ManagerPointsFlying, canvasController.GetFromDictionary("topBar").transform.Find("TopBarLayer1").Find("TopBarLevelButtonImage").transform, false);
        cash.transform.position = EventFirer.transform.position;
        // Below 50 new points the emission is set from the point count through
        // SetParticleEmission; from 50 up, the prefab's own emission is left unchanged.
        if (newPoints < 50)
        {
            ParticleSystem ps = cash.GetComponent<ParticleSystem>();
            SetParticleEmission(ps, newPoints);
        }
        // Each toast found under the source is shown and moves the particle start onto itself;
        // when both toasts exist, the MP toast is handled last and decides the final position.
        if (eventSource != null)
        {
            Transform levelToast = eventSource.transform.Find("RewardsPanel");
            if (levelToast && levelToast.Find("LevelTextToast"))
            {
                GameObject tt = levelToast.Find("LevelTextToast").gameObject;
                tt.GetComponent<Text>().color = Util.HexToColour("FFFFFF00");
                tt.GetComponent<Toast>().ShowSelf();
                cash.transform.position = tt.transform.position;
            }

            Transform MPToast = eventSource.transform.Find("MPTextToast");
            if (MPToast)
            {
                GameObject tt = MPToast.gameObject;
                tt.GetComponent<Text>().color = Util.HexToColour("FFFFFF00");
                tt.GetComponent<Toast>().ShowSelf();
                cash.transform.position = tt.transform.position;
            }
        }
    }


    /// <summary>
    /// Coroutine that downloads an image with the legacy WWW API and must be started with
    /// StartCoroutine. Only when no error is reported does it build a sprite covering the whole
    /// texture, with a centred pivot, and set it on the club's CardTemplate-Club image; on error
    /// the existing sprite stays.
    /// </summary>
    IEnumerator updateClubImage(string url, GameObject club)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            // The 0x0 texture is only a holder: LoadImageIntoTexture resizes it to the downloaded
            // image, so the sprite Rect below takes the real size.
            Texture2D texture = new Texture2D(0, 0);
            www.LoadImageIntoTexture(texture);
            Sprite flagSprite = Sprite.Create(texture, new Rect(new Vector2(0f, 0f), new Vector2(texture.width, texture.height)), new Vector2(0.5f, 0.5f));
            club.transform.Find("CardTemplate-Club").GetComponent<Image>().sprite = flagSprite;
        }
    }

    /// <summary>
    /// The waiting flag stays true until PlayerUpgradeCallback clears it. The server is told only
    /// the playerDataID.
    /// </summary>
    public void MakePlayerUpgradeRequest(PlayerData playerData)
    {
        playerUpgradeRequestWaiting = true;
        AjaxRequest handler = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("postaction", "upgradeplayer");
        dict.Add("pid", playerData.playerDataID.ToString());
        handler.Post(dict, new AjaxRequestWWWCallback(PlayerUpgradeCallback));
    }

    /// <summary>
    /// Clears the waiting flag before anything else, so it is reset even when the upgrade fails. It
    /// then replaces club data, player data, the player ID list and success from the response. On
    /// success the squad is rebuilt from this fresh data: the spawned list is synced, player
    /// objects are switched on, the upgraded player is added to the spawned array and the squad
    /// screen is redrawn.
    /// </summary>
    public void PlayerUpgradeCallback(UnityWebRequest response)
    {
        playerUpgradeRequestWaiting = false;
        string rawResponse = response.downloadHandler.text;
        gameData.clubData = JsonUtility.FromJson<GameData>(rawResponse).clubData;
        gameData.playerData = JsonUtility.FromJson<GameData>(rawResponse).playerData;
        gameData.playerDataIDs = JsonUtility.FromJson<GameData>(rawResponse).playerDataIDs;
        gameData.success = JsonUtility.FromJson<GameData>(rawResponse).success;
        int success = 0;
        if (gameData.success == 1)
        {
            // From here success holds the upgraded player's ID, taken from the UpgradePlayer
            // component rather than from the response.
            success = GetComponent<UpgradePlayer>().GetUpgradingPlayerID();
            syncSquadSpawnedList();
            toggleAllPlayerObjects(true);
            addPlayerToSpawnedArray(success, false);
            redrawSquadScreen(true);

            //redraw transfer list, also because we use the players list to buy the player
            drawTransferList(gameData.transferData);

            //update the donation feedback in the clan screen.
            GameObject.Find("Clan").GetComponent<Clan>().updateDonationMessageXP(success, 0, 0);

            // Cash is shown from the clubData that the response just supplied.
            GameObject.Find("TopBarCashText").GetComponent<Text>().text = Util.NumberFormatter(gameData.clubData.cash);

            Analytics.CustomEvent("PlayerUpgrade", new Dictionary<string, object> { { "PlayerDataId", success } });
            AppsFlyer.trackRichEvent("PlayerUpgrade", new Dictionary<string, string>() { { "PlayerDataId", success.ToString() } });
        }
    }

    /// <summary>
    /// Finds the overlay by the exact name DrawLoadingActionScreen gives it and does nothing if
    /// there is none. GameObject.Find returns a single match, so each call removes at most one
    /// overlay.
    /// </summary>
    public void RemoveLoadingActionScreen()
    {
        GameObject loadingScreen = GameObject.Find("LoadingActionScreen");
        if (loadingScreen != null)
            Destroy(loadingScreen);
    }

    /// <summary>
    /// Creates the loading overlay under OverlayCanvas and keeps it in loadingScreen. It fills the
    /// overlay's text from Util.GetLoadingText, sets its size to the canvas rect's width and
    /// height, and places it at anchored position zero.
    /// </summary>
    public void DrawLoadingActionScreen()
    {
        RectTransform canvasRect = (RectTransform)GameObject.Find("OverlayCanvas").transform;
        loadingScreen = Instantiate(loadingActionScreen, canvasRect, false);
        loadingScreen.transform.Find("Panel").Find("LoadingPanel").Find("LoadingText").GetComponent<Text>().text = Util.GetLoadingText();
        // Renaming drops Unity's "(Clone)" suffix; RemoveLoadingActionScreen searches for this
        // exact name.
        loadingScreen.transform.name = "LoadingActionScreen";
        loadingScreen.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(canvasRect.rect.width, canvasRect.rect.height);
        loadingScreen.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Shows the manager level-up overlay for startLevel, sized like the loading overlay and stored
    /// in levelUpScreen, which replaces any earlier reference. Swipe input is switched off while
    /// the overlay is open. The background SpriteRenderer is enabled only when
    /// is19by8ResolutionDevice is set.
    /// </summary>
    public void DrawManagerLevelUpScreen(int startLevel)
    {
        RectTransform canvasRect = (RectTransform)GameObject.Find("OverlayCanvas").transform;
        levelUpScreen = Instantiate(managerLevelUpScreen, canvasRect, false);
        levelUpScreen.GetComponent<ManagerLevelUpScreen>().DrawLevelUpScreen(startLevel);
        levelUpScreen.transform.name = "ManagerLevelUpScreen";
        levelUpScreen.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(canvasRect.rect.width, canvasRect.rect.height);
        levelUpScreen.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(false);

        if (is19by8ResolutionDevice)
        {
            levelUpScreen.transform.Find("BackgroundManager").GetComponent<SpriteRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// Built the same way as DrawManagerLevelUpScreen, with the same name and field, but the
    /// component runs DrawScreen instead of DrawLevelUpScreen. A lookup by the name
    /// ManagerLevelUpScreen finds either variant.
    /// </summary>
    public void DrawManagerScreen(int startLevel)
    {
        RectTransform canvasRect = (RectTransform)GameObject.Find("OverlayCanvas").transform;
        levelUpScreen = Instantiate(managerLevelUpScreen, canvasRect, false);
        levelUpScreen.GetComponent<ManagerLevelUpScreen>().DrawScreen(startLevel);
        levelUpScreen.transform.name = "ManagerLevelUpScreen";
        levelUpScreen.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(canvasRect.rect.width, canvasRect.rect.height);
        levelUpScreen.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(false);

        if (is19by8ResolutionDevice)
        {
            levelUpScreen.transform.Find("BackgroundManager").GetComponent<SpriteRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// Only posts the sell request; local data changes when ReleasePlayerCallback handles the
    /// reply.
    /// </summary>
    public void ReleasePlayer(int playerDataID)
    {
        AjaxRequest handler = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("postaction", "sellplayer");
        dict.Add("pid", playerDataID.ToString());
        handler.Post(dict, new AjaxRequestWWWCallback(ReleasePlayerCallback));
    }

    /// <summary>
    /// Hides the shop cards before requesting a fresh list. getTransferNewData stays true until
    /// fillTransferData has finished.
    /// </summary>
    public void getNewTransferData()
    {
        ResetShopCardsToHidden();
        getTransferNewData = true;
        AjaxRequest handler = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("postaction", "getTransferList");
        handler.Post(dict, new AjaxRequestWWWCallback(fillTransferData));
    }


    /// <summary>
    /// Expects the response to be a PlayerDataArray. The first entry's TransferTime becomes the
    /// shared TransferTimer, so the list needs at least one entry or the index lookup throws.
    /// </summary>
    public void fillTransferData(UnityWebRequest response)
    {
        string rawResponse = response.downloadHandler.text;

        //serrialize the response and apply the values
        PlayerDataArray jsonObject = JsonUtility.FromJson<PlayerDataArray>(rawResponse);
        gameData.transferData = jsonObject.PlayerData;
        TransferTimer = gameData.transferData[0].TransferTime;
        
        //redraw the transfer list
        drawTransferList(gameData.transferData);

        if (GameObject.Find("ScreenScroller").GetComponent<ScreenController>().currentScreen == ScreenController.Screen.Shop)
        {
            //turn the cards around only if the player is currently in transfer screen so we can wait full 5 seconds
            TurnShopPlayerCards();
        }
        // Both flags change only after the list has been drawn, so the transfer timer restarts
        // once the new cards are in place.
        getTransferNewData = false;
        transferTimerStart = true;

    }

    /// <summary>
    /// Replaces the whole gameData with the parsed response rather than copying single fields. Any
    /// field the server leaves out takes the default of a newly created GameData.
    /// </summary>
    public void ReleasePlayerCallback(UnityWebRequest response)
    {

        string rawResponse = response.downloadHandler.text;
        gameData = JsonUtility.FromJson<GameData>(rawResponse);

        if (gameData.success > 0) //if there is an actual playerDataID then it was sold
        {
            //first, remove the player (and it's tactics) from the pitch
            int playerDataID = gameData.success;

            //sync the squad spawned list
            syncSquadSpawnedList();

            //find the position of the playerDataID in the playerDataIDs array
            int numInList = Array.IndexOf(gameData.playerDataIDs, playerDataID);

            //find the squad and tactics points with the playerDataID and destroy them
            toggleAllPlayerObjects(true);
            // Objects are named by prefix plus ID, so ID 42 gives squad42 and tactics42.
            // GameObject.Find returns only active objects.
            string findSquadString = "squad" + playerDataID.ToString();
            string findTacticsString = "tactics" + playerDataID.ToString();
            Destroy(GameObject.Find(findSquadString));
            Destroy(GameObject.Find(findTacticsString));

            //redraw screen
            redrawSquadScreen(false);

            //redraw transfer list because we added a new player
            drawTransferList(gameData.transferData);
        }
    }

    /// <summary>
    /// Checks the local credit balance before contacting the server. With enough credits, it
    /// removes BuyKitButton's listeners so a second tap cannot post again, and BuyKitCallback
    /// attaches the select action later. Without enough credits, it shows a no-credits modal with
    /// translated texts and sends nothing. The price is only checked locally; the server receives
    /// just the kit ID.
    /// </summary>
    public void BuyKit(int kitID, int price)
    {
        if (gameData.clubData.credits >= price)
        {
            GameObject.Find("BuyKitButton").GetComponent<Button>().onClick.RemoveAllListeners();

            AjaxRequest handler = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("postaction", "buyKit");
            dict.Add("kitid", kitID.ToString());
            handler.Post(dict, new AjaxRequestWWWCallback(BuyKitCallback));

        }
        else
        {
            string title = Translation.GetText("not-enough-credits");
            string message = Translation.GetText("youre-out-of-credits-message");
            string continueText = Translation.GetText("string-continue");
            ModalController.Instance().showNoCreditsModal(title, message, continueText);

        }
    }


    /// <summary>
    /// On success, clubKits comes from the typed parse, while kitId and credits come from a
    /// SimpleJSON parse of the same text. The kit is then unlocked and the coin counter animates
    /// from the old to the new credits over 2 seconds. The open BuyKitModal switches to a select
    /// state: effects play, the price and coin icon hide, and the button now calls
    /// switchKitSelector. On failure nothing changes and the button keeps no listeners.
    /// </summary>
    public void BuyKitCallback(UnityWebRequest response)
    {

        string rawResponse = response.downloadHandler.text;

        gameData.success = JsonUtility.FromJson<GameData>(rawResponse).success;

        if (gameData.success > 0)
        {
            gameData.clubKits = JsonUtility.FromJson<GameData>(rawResponse).clubKits;
            var jsonResponse = SimpleJSON.JSON.Parse(response.downloadHandler.text);
            int kitId = jsonResponse["kitId"].AsInt;

            int old_credits = gameData.clubData.credits;
            int new_credits = jsonResponse["credits"].AsInt;
            // The new balance is taken from the server, not computed by subtracting the price
            // locally.
            gameData.clubData.credits = new_credits;

            UnlockKit(kitId);

            Util.updateIntTextAnimationCoins(old_credits, new_credits, 2f, GameObject.Find("TopBarCoinsText"));
            PlayClip(mac.CashBuy,false);

            GameObject modal = GameObject.Find("BuyKitModal(Clone)").gameObject;
            modal.transform.Find("BottomPanel").Find("ParticlesFireflies-BuyKit").GetComponent<ParticleSystem>().Play();
            modal.transform.Find("BottomPanel").Find("KitImage").GetComponent<Animator>().SetTrigger("startbounce");
            modal.transform.Find("BottomPanel").Find("BuyKit").Find("BuyKitButton").GetComponent<Button>().onClick.AddListener(() => switchKitSelector());
            modal.transform.Find("BottomPanel").Find("BuyKit").Find("KitPrice").gameObject.SetActive(false);
            modal.transform.Find("BottomPanel").Find("BuyKit").Find("CoinImage").gameObject.SetActive(false);
            modal.transform.Find("BottomPanel").Find("BuyKit").Find("SelectKit").GetComponent<Text>().text = Translation.GetText("select");
            modal.transform.Find("BottomPanel").Find("BuyKit").Find("SelectKit").gameObject.SetActive(true);

            Util.DebugLog("Successfully bought kit!");
        }

    }


    /// <summary>
    /// Closes all modals, scrolls to the Squad screen and only then opens the kit chooser, so the
    /// chooser is not among the modals being closed.
    /// </summary>
    public void switchKitSelector()
    {
        ModalController.Instance().closeAllModals();
        GameObject.Find("ScreenScroller").GetComponent<ScreenController>().MoveToScreen(ScreenController.Screen.Squad);
        ModalController.Instance().ShowChooseKitModal();

    }

    /// <summary>
    /// Both buy buttons are disabled before posting, and BuyPlayerCallback enables them again as
    /// its first step, whatever the result. multiBuy is sent as bool.ToString(), which gives "True"
    /// or "False".
    /// </summary>
    public void BuyPlayer(int playerDataID, bool multiBuy)
    {
        //Disable Buy Player Buttons
        GameObject.Find("BuyPlayerMulti").transform.Find("Image").GetComponent<Button>().interactable = false;
        GameObject.Find("BuyPlayer").transform.Find("Image").GetComponent<Button>().interactable = false;

        AjaxRequest handler = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("postaction", "buyplayer");
        dict.Add("multiBuy", multiBuy.ToString());
        dict.Add("pid", playerDataID.ToString());
        handler.Post(dict, new AjaxRequestWWWCallback(BuyPlayerCallback));
    }

    /// <summary>
    /// Posts a claim for a single node; the reply carries the claimed node ID in success.
    /// </summary>
    public void ClaimArenaNode(int nodeID)
    {
        Debug.Log("ClaimArenaNode: " + nodeID);
        AjaxRequest handler = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("postaction", "claimarenanode");
        dict.Add("nid", nodeID.ToString());
        handler.Post(dict, new AjaxRequestWWWCallback(ClaimArenaNodeCallback));
    }

    /// <summary>
    /// Old cash and credits are stored before parsing so the reward can be shown as a change. On
    /// success, several fields are refreshed and the reward icons are hidden on the node named
    /// ArenaNode plus the success value, for example ArenaNode7. The reward kind is checked in
    /// order: cash bonus, then credit bonus, then players. Only the first matching branch runs, and
    /// only the cash and credit branches turn off SceneChangerBlocker.
    /// </summary>
    public void ClaimArenaNodeCallback(UnityWebRequest response)
    {

        string rawResponse = response.downloadHandler.text;
        int old_cash = gameData.clubData.cash;
        int old_credits = gameData.clubData.credits;
        gameData.success = JsonUtility.FromJson<GameData>(rawResponse).success;

        if(gameData.success > 0)
        {
            //read new data
            gameData.packData = JsonUtility.FromJson<GameData>(rawResponse).packData;
            gameData.playerData = JsonUtility.FromJson<GameData>(rawResponse).playerData;
            gameData.playerDataIDs = JsonUtility.FromJson<GameData>(rawResponse).playerDataIDs;
            gameData.clubData = JsonUtility.FromJson<GameData>(rawResponse).clubData;
            gameData.extraInfo = JsonUtility.FromJson<GameData>(rawResponse).extraInfo;
            gameData.arenaLevelCustomerData = JsonUtility.FromJson<GameData>(rawResponse).arenaLevelCustomerData;

            GameObject levelGO = GameObject.Find("ArenaNode" + gameData.success);
            levelGO.transform.Find("Info/PlayerCard").gameObject.SetActive(false);
            levelGO.transform.Find("Info/Coins").gameObject.SetActive(false);
            levelGO.transform.Find("Info/Cash").gameObject.SetActive(false);

            if (gameData.packData.CashBonus > 0)
            {
                //reward is money, show the correct acheivement screen
                UpdateCashBalanceFeedback(old_cash, gameData.clubData.cash, levelGO);
                GameObject.Find("TopBarCoinsText").GetComponent<Text>().text = Util.NumberFormatter(gameData.clubData.credits);
                ArenaSceneController.instance.SceneChangerBlocker.SetActive(false);
            }
            else if(gameData.packData.CreditBonus > 0)
            {
                //reward is credits
                int diff = gameData.clubData.credits - old_credits;
                UpdateCreditsBalanceFeedback(gameData.clubData.credits, diff, levelGO);
                ArenaSceneController.instance.SceneChangerBlocker.SetActive(false);
            }
            else if (gameData.packData.addedPlayers.Length > 0 || gameData.packData.levelProgressPlayers.Length > 0)
            {
                // A player reward leaves the arena view: the light is switched off, isInWayOfArena
                // is set, the top bar is switched and the menu scene loads. The pack opening
                // screen is then drawn, and buyPackCallback processes this same response.
                GameObject.Find("Directional-Light-WOTA").GetComponent<Light>().enabled = false;

                isInWayOfArena = true;
                GameObject.Find("ArenaSceneController").GetComponent<ArenaSceneController>().setTopBarMainMenu();

                // Both pack flags are cleared before buyPackCallback runs, the same way the
                // BuyPlayerCallback path does.
                packReady = false;
                specialOfferOpenPack = false;
                //switch to menu scene without changing screen:
                GetComponent<MenuSceneChanger>().ChangeToMenuScene(MenuSceneChanger.SceneSource.WAYOFARENA_SCENE);

                packOpening.DrawPackOpeningScreen(10, false);
                PlayClip(mac.Pack_Open, false);
                buyPackCallback(response);
            }
        }
    }

    /// <summary>
    /// Enables the buttons first, so they come back even after a failed response. On success,
    /// success holds the bought player's ID. If the pack added players, the pack opening flow runs,
    /// the card progress bar animates, and the method returns before the squad refresh. Otherwise
    /// the purchase raised an existing player's XP: a toast shows, cash updates, and then the
    /// squad, particles, progress bar and transfer list are refreshed.
    /// </summary>
    public void BuyPlayerCallback(UnityWebRequest response)
    {
        //Enable Buy Player Buttons
        GameObject.Find("BuyPlayerMulti").transform.Find("Image").GetComponent<Button>().interactable = true;
        GameObject.Find("BuyPlayer").transform.Find("Image").GetComponent<Button>().interactable = true;

        string rawResponse = response.downloadHandler.text;

        gameData.success = JsonUtility.FromJson<GameData>(rawResponse).success;

        if (gameData.success > 0) //if there is an actual playerDataID then it was sold
        {
            gameData.packData = JsonUtility.FromJson<GameData>(rawResponse).packData;
            gameData.playerData = JsonUtility.FromJson<GameData>(rawResponse).playerData;
            gameData.playerDataIDs = JsonUtility.FromJson<GameData>(rawResponse).playerDataIDs;
            gameData.clubData = JsonUtility.FromJson<GameData>(rawResponse).clubData;
            gameData.extraInfo = JsonUtility.FromJson<GameData>(rawResponse).extraInfo;
            
            int playerID = gameData.success;

            if (gameData.packData.addedPlayers.Length > 0)
            {
                Analytics.CustomEvent("InGamePurchase", new Dictionary<string, object> { { "Type", "NewPlayer" }, { "PlayerDataId", playerID } });
                AppsFlyer.trackRichEvent("InGamePurchase", new Dictionary<string, string>() { { "Type", "NewPlayer" }, { "PlayerDataId", playerID.ToString() } });

                packReady = false;
                specialOfferOpenPack = false;
                packOpening.DrawPackOpeningScreen(10, false);
                PlayClip(mac.Pack_Open,false);
                buyPackCallback(response);
                // playerData is read at the same position as the ID in playerDataIDs; IndexOf
                // returns -1 when the ID is absent.
                int index = Array.IndexOf(gameData.playerDataIDs, playerID);
                int target = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetLevelProgressTarget(gameData.playerData[index].level, gameData.playerData[index].rating);
                // The bar starts at levelProgress minus extraInfo; with progress 80 and extraInfo
                // 30, it animates from 50 to 80 against the level target.
                GameObject.Find("PlayerCardShopModal").transform.Find("CardTemplate-ProgressBar").Find("CardTemplateProgressBar(Clone)").Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().startProgressBarTransition(gameData.playerData[index].levelProgress - gameData.extraInfo, gameData.playerData[index].levelProgress, target, 1f);
                return;
            }
            else
            {
                ShowToast(Translation.GetText("buyplayer-increased-XP"));

                Analytics.CustomEvent("InGamePurchase", new Dictionary<string, object> { { "Type", "PlayerXP" }, { "PlayerDataId", playerID } });
                AppsFlyer.trackRichEvent("InGamePurchase", new Dictionary<string, string>() { { "Type", "NewPlayer" }, { "PlayerDataId", playerID.ToString() } });

                GameObject.Find("TopBarCashText").GetComponent<Text>().text = Util.NumberFormatter(gameData.clubData.cash);
            }
            
            //redraw squad BUT tactics have to be adjusted to any new player in game structure
            int spawnedSquadIndex = 0;

            toggleAllPlayerObjects(true);

            syncSquadSpawnedList();
            // The index comes from the freshly parsed playerDataIDs, and the player is added to
            // the spawned array afterwards.
            spawnedSquadIndex = Array.IndexOf(gameData.playerDataIDs, playerID);
            addPlayerToSpawnedArray(playerID, false);

            //update the donation feedback in the clan screen.
            GameObject.Find("Clan").GetComponent<Clan>().updateDonationMessageXP(playerID, 0, 0);

            // Card type 0, 1 or 2 chooses the firefly colour; any other value plays no particles.
            int type = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType(gameData.playerData[spawnedSquadIndex].rating, "N");
            if (type == 0)
            {
                GameObject.Find("ParticlesFireflies-BuyPlayer").GetComponent<ParticleSystem>().Play();
                GameObject.Find("ParticlesFireflies-BuyPlayer").GetComponent<ParticleSystem>().startColor = new UnityEngine.Color(1f, 0.7f, 0.27f, 0.5f);
            }
            if (type == 1)
            {
                GameObject.Find("ParticlesFireflies-BuyPlayer").GetComponent<ParticleSystem>().Play();
                GameObject.Find("ParticlesFireflies-BuyPlayer").GetComponent<ParticleSystem>().startColor = new UnityEngine.Color(0, 1, 1, 0.5f);
            }
            if (type == 2)
            {
                GameObject.Find("ParticlesFireflies-BuyPlayer").GetComponent<ParticleSystem>().Play();
                GameObject.Find("ParticlesFireflies-BuyPlayer").GetComponent<ParticleSystem>().startColor = new UnityEngine.Color(1, 0, 1, 0.5f);
            }

            int target2 = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetLevelProgressTarget(gameData.playerData[spawnedSquadIndex].level, gameData.playerData[spawnedSquadIndex].rating);
            GameObject.Find("PlayerCardShopModal").transform.Find("CardTemplate-ProgressBar").Find("CardTemplateProgressBar(Clone)").Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().startProgressBarTransition(gameData.playerData[spawnedSquadIndex].levelProgress - gameData.extraInfo, gameData.playerData[spawnedSquadIndex].levelProgress, target2, 1f);

            // Upgrade availability is checked again against the new player data before the squad
            // and transfer list are redrawn.
            CheckForUpgradablePlayers(gameData.playerData);

            redrawSquadScreen(true);
            drawTransferList(gameData.transferData);
        }
    }

    /// <summary>
    /// Shows the translated sensitive-words message, on the modal canvas when modal is true.
    /// </summary>
    public void ShowBannedWordToast(bool modal)
    {
        ShowToast(Translation.GetText("sensitive-words"),modal);
    }


    /// <summary>
    /// Uses ToastText under either ModalGeneralCanvas or GeneralCanvas. The chosen canvas and its
    /// ToastText child must exist, because the Find results are used directly.
    /// </summary>
    public void ShowToast(string message, bool modal=false)
    {
        GameObject toast;
        if (modal)
        {
            toast = GameObject.Find("ModalGeneralCanvas").transform.Find("ToastText").gameObject;
        }

        else
        {
            toast = GameObject.Find("GeneralCanvas").transform.Find("ToastText").gameObject;
        }
        toast.GetComponent<Toast>().Show(message);
    }

    /// <summary>
    /// Shows the top toast and switches its icon by type: "donation" shows the donation image,
    /// "achievement" shows the standard image. Any other type leaves the icon that was last set.
    /// </summary>
    public void ShowTopToast(string message, string type)
    {
        GameObject toast = GameObject.Find("GeneralCanvas").transform.Find("TopToastPanel").gameObject;
        toast.GetComponent<Toast>().ShowTop(message);
        if (type == "donation")
        {
            toast.transform.Find("TopToastImage").gameObject.SetActive(false);
            toast.transform.Find("TopToastImageDonation").gameObject.SetActive(true);

        }
        else if (type == "achievement")
        {
            toast.transform.Find("TopToastImage").gameObject.SetActive(true);
            toast.transform.Find("TopToastImageDonation").gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Reports the achievement only when gameData.achievementsData has no entry with the same
    /// integer type. This method does not update the local list; AchievementAchievedCallback
    /// replaces it from the reply. A second call made before that reply arrives therefore posts
    /// again.
    /// </summary>
    public void AchievementAchieved(Achievement.type achievementType)
    {
        //check If we alre havs achievement achieved
        bool PresentInList = false;
        for (int i = 0; i < gameData.achievementsData.Length; i++)
        {
            if (gameData.achievementsData[i].achievementType ==(int)achievementType)
            {
                PresentInList = true;
                break;
            }
        }

        //if it is not present already make a call back 
        if (!PresentInList)
        {
            AjaxRequest handler = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("postaction", "achievementmade");
            dict.Add("achievementtype", ((int)achievementType).ToString());
            handler.Post(dict, new AjaxRequestWWWCallback(AchievementAchievedCallback));

        }

    }

    /// <summary>
    /// Takes the achievement type from the reply's AchievementType field. The local achievements
    /// list is replaced only when the reply parses and contains one. The toast, the
    /// unclaimed-achievements check and the analytics event run either way.
    /// </summary>
    public void AchievementAchievedCallback(UnityWebRequest response)
    {
        var jsonResponse = SimpleJSON.JSON.Parse(response.downloadHandler.text);
        Achievement.type achievementType = (Achievement.type)jsonResponse["AchievementType"].AsInt;

        GameData gameData2 = JsonUtility.FromJson<GameData>(response.downloadHandler.text);
        if (gameData2 != null)
        {
            if (gameData2.achievementsData != null)
            {
                gameData.achievementsData = gameData2.achievementsData;
            }
        }

        ShowTopToast(Translation.GetText("completed") + " " + Achievement.GetAchievementName(achievementType), "achievement");
        checkUnClaimedAchievements();

        Analytics.CustomEvent("AchievementAchieved", new Dictionary<string, object>
        {
            {"Achievement", Achievement.GetAchievementName(achievementType) },
        });
    }

    /// <summary>
    /// Removes the button's listeners before posting so the same achievement cannot be claimed
    /// twice from it. The credit and manager point amounts sent come from the client-side
    /// Achievement object, and the reply goes to AchievementClaimedCallback.
    /// </summary>
    public void AchievementClaimed(GameObject greenButton, Achievement achievement)
    {
        greenButton.GetComponent<Button>().onClick.RemoveAllListeners();
        AjaxRequest handler = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("postaction", "achievementclaimed");
        dict.Add("achievementtype", ((int)achievement.AchievementType).ToString());
        dict.Add("credits", achievement.CreditsReward.ToString());
        dict.Add("managerpoints", achievement.ManagerPointsReward.ToString());
        handler.Post(dict, new AjaxRequestWWWCallback(AchievementClaimedCallback));
    }
}
