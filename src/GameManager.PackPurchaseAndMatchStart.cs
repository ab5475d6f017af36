/*
 * Handles in-game purchases of packs and data-pack edit slots, match start, and the screens shown
 * after tutorial stages and matches. Each purchase checks local credits first, then posts to the
 * server through an AjaxRequest component added to this object, and the callback copies the
 * server's JSON into gameData before refreshing the UI. The packReady flag is cleared when a pack
 * purchase begins and set again only after a successful response. drawTutorialStageEndScreen
 * stores its screen in endTutorialStageScreenObj, which the star coroutines and
 * EndTutorialStageContinue later read and destroy. The end-of-match stats are drawn as four
 * panels, each a pair of bars sized by the home side's share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Analytics;

public partial class GameManager : MonoBehaviour
{

    /// <summary>
    /// Opens the pack animation at once, before the server replies; buyPackCallback later fills in
    /// the contents or returns to the main menu on failure.
    /// </summary>
    public void buyPack(int packLevel, int packSlot, int CreditAmount)
    {
        // Price used only for the local credit check. CreditAmount wins when positive; otherwise a
        // positive packSlot means the pack costs nothing here, and only a plain purchase asks Util
        // for a price. Example: packLevel 2, packSlot 0, CreditAmount 0 gives
        // Util.GetBuyPackAmount(2, 0).
        int amount = 0;
        if (CreditAmount > 0)
        {
            amount = CreditAmount;
        }
        else if (packSlot > 0)
        {
            amount = 0;
        }
        else
        {
            amount = Util.GetBuyPackAmount(packLevel, 0);
        }

        if (gameData.clubData.credits >= amount)
        {
            // Cleared here and set back to true only by a successful buyPackCallback.
            packReady = false;
            specialOfferOpenPack = false;

            packOpening.DrawPackOpeningScreen(packLevel, false);
            PlayClip(mac.Pack_Open, false);

            Util.DebugLog("buyPack: pl= " + packLevel + " ps=" + packSlot + " ca=" + CreditAmount);
            // Each request adds a new AjaxRequest component to this GameObject. The raw arguments
            // go to the server, not the locally computed amount.
            AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> _params = new Dictionary<string, string>();
            _params.Add("postaction", "buypack");
            _params.Add("pl", packLevel.ToString());
            _params.Add("ps", packSlot.ToString());
            _params.Add("ca", CreditAmount.ToString());
            ajax.Post(_params, buyPackCallback);

            // Logs CreditAmount as passed, so a slot or priced pack is recorded with its caller's
            // value, often 0, rather than amount.
            Analytics.CustomEvent("InGamePurchase", new Dictionary<string, object>
            {
                { "Type", "PackSlot" },
                { "PackLevel", packLevel },
                { "Amount", CreditAmount }
            });

            AppsFlyer.trackRichEvent("InGamePurchase", new Dictionary<string, string>
            {
                { "Type", "PackSlot" },
                { "PackLevel", packLevel.ToString() },
                { "Amount", CreditAmount.ToString() }
            });
        }
        else
        {
            string titleString = Translation.GetText("not-enough-credits");
            string descString = Translation.GetText("youre-out-of-credits-message");
            string btnString = Translation.GetText("go-to-shop");
            ModalController.Instance().showNoCreditsModal(titleString, descString, btnString);
        }
    }

    #region DATA PACK

    /// <summary>
    /// Only the caller's neededCredits, 100 by default, is checked locally; the server's reply
    /// decides whether a slot was added.
    /// </summary>
    public void buyDataPackSlot(int neededCredits = 100)
    {
        if (gameData.clubData.credits >= neededCredits)
        {
            AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> _params = new Dictionary<string, string>();
            _params.Add("postaction", "buyDataPackSlot");
            ajax.Post(_params, buyDataPackSlotCallback);
        }
        else
        {
            // Other modals are closed first so the no-credits modal is not stacked over them.
            ModalController.Instance().closeAllModals();
            string titleString = Translation.GetText("not-enough-credits");
            string descString = Translation.GetText("youre-out-of-credits-message");
            string btnString = Translation.GetText("go-to-shop");
            ModalController.Instance().showNoCreditsModal(titleString, descString, btnString);
        }
    }

    /// <summary>
    /// A count of zero or less in the reply is treated as a failed purchase, and only a debug line
    /// is logged.
    /// </summary>
    public void buyDataPackSlotCallback(UnityWebRequest response)
    {
        string jsonString = response.downloadHandler.text;
        Util.DebugLog(jsonString);
        BuyDataPackSlotResponse slotGameData = JsonUtility.FromJson<BuyDataPackSlotResponse>(jsonString);

        if (slotGameData.numPackEditSlots > 0)
        {
            /* Update number of Paid Data pack slots in GameData */
            gameData.numPackEditSlots = slotGameData.numPackEditSlots;
            Util.DebugLog("Data pack edit added");

            // GameObject.Find only returns active objects, so the paid-edit panel must still be
            // shown when this reply arrives.
            GameObject DataPackPaidEditPanel = GameObject.Find("DataPackPaidEditPanel");
            DataPackPaidEditPanel.SetActive(false);

            ModalController.Instance().showDataPackEdit();

            /* Log purchase in stats */
            Analytics.CustomEvent("InGamePurchase", new Dictionary<string, object>
            {
                { "Type", "Datapack" }
            });

            AppsFlyer.trackRichEvent("InGamePurchase", new Dictionary<string, string>
            {
                { "Type", "Datapack" }
            });
        }
        else
        {
            Util.DebugLog("Data pack edit not added");
        }
    }

    #endregion

    #region After buying pack

    /// <summary>
    /// Reply to the pack purchase. It updates pack, player, club and clan data, timers, the reward
    /// count and the top-bar balances, then starts the player image downloads.
    /// </summary>
    public void buyPackCallback(UnityWebRequest response)
    {
        string jsonString = response.downloadHandler.text;
        // The reply is parsed again for each field below, so each field comes from its own parsed
        // copy of the same JSON.
        gameData.success = JsonUtility.FromJson<GameData>(jsonString).success;
        if (gameData.success > 0)
        {
            gameData.packData = JsonUtility.FromJson<GameData>(jsonString).packData;
            gameData.playerData = JsonUtility.FromJson<GameData>(jsonString).playerData;
            gameData.playerDataIDs = JsonUtility.FromJson<GameData>(jsonString).playerDataIDs;
            gameData.clubData = JsonUtility.FromJson<GameData>(jsonString).clubData;
            gameData.clanData = JsonUtility.FromJson<GameData>(jsonString).clanData;

            // Update pack timers
            freePackTimer1 = gameData.clubData.freePackDate + 43200;
            freePackTimer2 = gameData.clubData.freePackDate + 86400;
            goalPackTimer1 = gameData.clubData.goalPackDate + 3600;
            slotPackPauseDisplay = false;
            // Redraws the slots with pausing turned off just above, so the new timers show at
            // once.
            drawPackSlots(0, false);

            // Count the rewards in the pack
            gameData.packData.addedPlayersNum = gameData.packData.addedPlayers.Length;
            gameData.packData.levelProgressPlayersNum = gameData.packData.levelProgressPlayers.Length;
            gameData.packData.rewardCount = gameData.packData.addedPlayersNum + gameData.packData.levelProgressPlayersNum;
            if (gameData.packData.CashBonus > 0)
            {
                gameData.packData.rewardCount += 1;
            }
            if (gameData.packData.CreditBonus > 0)
            {
                gameData.packData.rewardCount += 1;
            }
            if (gameData.packData.addedManagerCard > 0)
            {
                gameData.packData.rewardCount += 1;
            }

            // Update Credits and Cash
            GameObject canvas2 = GameObject.Find("OverlayCanvas");
            // The top bar must already be instantiated under OverlayCanvas with these exact names,
            // because a missing child makes Find return null.
            GameObject topBarObject = canvas2.transform.Find("TopBar2(Clone)").gameObject;
            GameObject topBarlayer = topBarObject.transform.Find("TopBarLayer2").gameObject;
            GameObject cashTextObject = topBarlayer.transform.Find("TopBarCashText").gameObject;
            cashTextObject.GetComponent<Text>().text = Util.NumberFormatter(gameData.clubData.cash);
            GameObject creditObject = topBarlayer.transform.Find("TopBarCoinsText").gameObject;
            creditObject.GetComponent<Text>().text = Util.NumberFormatter(gameData.clubData.credits);

            packReady = true;

            if (gameData.packData.addedPlayersNum > 0)
            {
                // Tell ImageFetcher to get the images for all possible cases
                for (int i = 0; i < gameData.packData.addedPlayersNum; i++)
                {
                    int arrayIndex = Array.IndexOf(gameData.playerDataIDs, gameData.packData.addedPlayers[i]);
                    // Two fetches per new player: the second, with the third argument true, is for
                    // the ability image.
                    getPlayerImage(gameData.packData.addedPlayers[i], null, false, false);
                    getPlayerImage(gameData.packData.addedPlayers[i], null, true, false); // Ability
                }
            }
            else
            {
            }

            // Reset so the next tap on the opened pack is handled as the first one.
            firstClickOnPack = true;

            if (tutorialMode)
            {
                // In the tutorial, the pointing hand moves from the pack to the squad button.
                tutorialHandPack = false;
                tutorialHandSquad = true;
            }
        }
        else
        {
            // Any success value of zero or less abandons the pack screen opened in buyPack.
            ShowToast(Translation.GetText("error-error"), false);
            packOpening.ReturnToMainMenu();
        }
    }

    #endregion

    #region Match

    // ------------------ MATCH CONNECTED METHODS ----------------------
    public float[] GetManagerLevelMatchData(int level)
    {
        // level is 1-based: level 1 reads index 0 of each config array, and level 0 or above the
        // array length throws. Order is goal width, goal height, fitness regain, ability cooldown.
        float[] data = new float[]
        {
            configData.configManagerLevel.goalWidth[level - 1],
            configData.configManagerLevel.goalHeight[level - 1],
            configData.configManagerLevel.fitnessRegain[level - 1],
            configData.configManagerLevel.abilityCooldown[level - 1]
        };
        return data;
    }

    public void SaveDeckInUse()
    {
        // The response is ignored, since SaveTacticsCallback has an empty body.
        AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> _params = new Dictionary<string, string>();
        _params.Add("postaction", "saveDeck");
        _params.Add("deckid", gameData.clubData.deckIDInUse.ToString());
        ajax.Post(_params, SaveTacticsCallback);
    }

    public void SaveTactics()
    {
        // A Unity object converts to true when it exists, so the lineup is saved only while no
        // MatchCanvas is in the scene.
        bool isMatch = GameObject.Find("MatchCanvas");
        if (!isMatch)
        {
            // Rebuilds tacticsData from the current deck before it is serialised into the request.
            gameData.UpdateTacticsDataDeck();
            AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> _params = new Dictionary<string, string>();
            _params.Add("postaction", "saveLineup");
            _params.Add("tacticsdata", JsonUtility.ToJson(gameData.tacticsData));
            ajax.Post(_params, SaveTacticsCallback);
        }
    }

    void SaveTacticsCallback(UnityWebRequest response)
    {
    }

    public void startMatch()
    {
        // Set before the simulation is loaded, while resetMatchFlags clears it again at the end.
        inMatch = true;

        // Create the MatchSim (simulation_engine)
        GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        GameData myGameData = gameManager.gameData;
        SeUtil seUtil = new SeUtil();
        // Ticks are non-negative, so the seed falls between 0 and 65535 and fits an int.
        int simSeed = (int)(DateTime.Now.Ticks % 65536L);
        // The loaded simulation state is stored on the GameManager found by name, using that
        // object's gameData.
        gameManager.g_fixInfo = seUtil.GAME_loadToSE(myGameData, 0, 0, simSeed);

        // Saves the lineup only if no MatchCanvas exists yet, per the check in SaveTactics.
        SaveTactics();
    }

    /// <summary>
    /// Called before EndMatchContinue when the tutorial finishes. It leaves the match state and
    /// pauses the goal-pack countdown and slot drawing.
    /// </summary>
    private void resetMatchFlags()
    {
        inMatch = false;
        arenaJustChangedLevel = false;
        matchJustFinished = true;
        pauseGoalPackCountdown = true;
        pauseDrawPackSlots = true;
        loadingBarFinished = false;
        goalsJustScored = 0;
    }

    #endregion

    #region TutorialVers

    public void drawTutorialStageEndScreen(int progress, bool tutorialComplete)
    {
        RectTransform matchCanvasRT = (RectTransform)(GameObject.Find("MatchCanvas").transform);
        // The screen is parented to MatchCanvas and then stretched to the canvas size and centred,
        // so MatchCanvas must exist.
        endTutorialStageScreenObj = Instantiate(endTutorialStageScreen, (matchCanvasRT), false);
        endTutorialStageScreenObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(matchCanvasRT.rect.width, matchCanvasRT.rect.height);
        endTutorialStageScreenObj.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        endTutorialStageScreenObj.transform.Find("ContinueButton").Find("Text").GetComponent<Text>().text = Translation.GetText("match-continue");
        // The lambda keeps this call's tutorialComplete value for the button press.
        endTutorialStageScreenObj.transform.Find("ContinueButton").GetComponent<Button>().onClick.AddListener(() => { EndTutorialStageContinue(tutorialComplete); });

        GameObject progressBarObject = endTutorialStageScreenObj.transform.Find("TutorialProgressBar").gameObject;
        RectTransform progressBarRT = progressBarObject.GetComponent<RectTransform>();
        float progressBarWidth = progressBarRT.GetComponent<RectTransform>().rect.width;
        RectTransform progressBarIndicatorRT = progressBarObject.transform.Find("Tutorial-ProgressInner").GetComponent<RectTransform>();
        
        float progressBarPercent = 1;
        // Progress is counted out of 2 stages, and a full bar is capped at 0.96. Example: progress
        // 1 gives 0.5, while 2 or 3 give 0.96 of the bar width.
        progressBarPercent = progress / 2f;

        progressBarPercent = progressBarPercent >= 1 ? 0.96f : progressBarPercent;
        progressBarIndicatorRT.sizeDelta = new Vector2(progressBarWidth * progressBarPercent, progressBarIndicatorRT.sizeDelta.y);
        // The sprite renderer is resized too, so its drawn width matches the RectTransform.
        progressBarIndicatorRT.GetComponent<SpriteRenderer>().size = new Vector2(progressBarWidth * progressBarPercent, progressBarIndicatorRT.GetComponent<SpriteRenderer>().size.y);
        progressBarObject.transform.Find("Tutorial-ProgressText").GetComponent<Text>().text = progress + " / " + 2;



        // The three stars appear half a second apart. Each coroutine reads
        // endTutorialStageScreenObj when it resumes, so it acts on whatever screen that field then
        // holds.
        StartCoroutine(updateTutorialStars(0.5f, "TutStar1"));
        StartCoroutine(updateTutorialStars(1f, "TutStar2"));
        StartCoroutine(updateTutorialStars(1.5f, "TutStar3"));
        
        if (tutorialComplete)
        {
            Analytics.CustomEvent("TutorialCompleted", new Dictionary<string, object>
            {
                { "Completed", true }
            });

            AppsFlyer.trackRichEvent("TutorialCompleted", new Dictionary<string, string>
            {
                { "Completed", "true" }
            });

            endTutorialStageScreenObj.transform.Find("MainText").GetComponent<Text>().text = Translation.GetText("tutorial-heading-stage4");
            // The stage-four description is shown only while the club's stored tutorialComplete is
            // still 0. Otherwise the text is blanked.
            if (gameData.clubData.tutorialComplete == 0)
            {
                endTutorialStageScreenObj.transform.Find("DescriptionText").GetComponent<Text>().text = Translation.GetText("tutorial-desc-stage4");
            }
            else
            {
                endTutorialStageScreenObj.transform.Find("DescriptionText").GetComponent<Text>().text = string.Empty;
            }
        }
        else
        {
            // Headings count down as progress rises: 1 shows stage 3, 2 shows stage 2, 3 shows
            // stage 1. Any other value leaves the prefab's texts unchanged.
            switch (progress)
            {
                case 1:
                    endTutorialStageScreenObj.transform.Find("MainText").GetComponent<Text>().text = Translation.GetText("tutorial-heading-stage3");
                    endTutorialStageScreenObj.transform.Find("DescriptionText").GetComponent<Text>().text = Translation.GetText("tutorial-desc-stage2");
                    break;
                case 2:
                    endTutorialStageScreenObj.transform.Find("MainText").GetComponent<Text>().text = Translation.GetText("tutorial-heading-stage2");
                    endTutorialStageScreenObj.transform.Find("DescriptionText").GetComponent<Text>().text = Translation.GetText("tutorial-desc-stage2");
                    break;
                case 3:
                    endTutorialStageScreenObj.transform.Find("MainText").GetComponent<Text>().text = Translation.GetText("tutorial-heading-stage1");
                    endTutorialStageScreenObj.transform.Find("DescriptionText").GetComponent<Text>().text = Translation.GetText("tutorial-desc-stage3");
                    break;
            }
        }                
    }

    IEnumerator updateTutorialStars(float delayTime, string objectName)
    {
        yield return new WaitForSeconds(delayTime);

        // Each star is switched on before its bounce trigger fires, so the animator runs on an
        // active object.
        endTutorialStageScreenObj.transform.Find(objectName).gameObject.SetActive(true);
        endTutorialStageScreenObj.transform.Find(objectName).GetComponent<Animator>().SetTrigger("startbounce");
    }

    /// <summary>
    /// Called by the continue button. A finished tutorial resets the match flags and goes through
    /// the normal end-of-match path, while an unfinished one hands control back to the Photon
    /// multiplayer script for the next stage.
    /// </summary>
    public void EndTutorialStageContinue(bool tutorialComplete, bool tutorialSkipped = false)
    {
        if (tutorialComplete)
        {
            resetMatchFlags();
            EndMatchContinue(tutorialComplete, tutorialSkipped);
        }
        else
        {                        
            PhotonMultiplayer multiplayerScript = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
            multiplayerScript.TutorialContinue();
        }
        // The screen is destroyed on both paths after the next step has been started.
        Destroy(endTutorialStageScreenObj);
    }

    #endregion

    #region EndMatchScreen

    void drawEndMatchScreenStatsPanel(int panelIndex, float homeStat, float awayStat, string title, bool displayPercentSymbol = false)
    {
        // panelIndex picks the scene container named MatchStats plus the number, so panels 1 to 4
        // need MatchStats1 to MatchStats4.
        GameObject _endMatchStatsPanel = Instantiate(endMatchStatsPanel, GameObject.Find("MatchStats" + panelIndex.ToString()).transform, false);

        RectTransform endMatchStatsPanelRT = _endMatchStatsPanel.transform.GetComponent<RectTransform>();
        endMatchStatsPanelRT.anchoredPosition = new Vector2(0, -(endMatchStatsPanelRT.rect.height / 2));

        Animator anim = _endMatchStatsPanel.GetComponent<Animator>();

        string homeStatString, awayStatString;
        float intPart = 0; float fractPart = 0;

        // MainModule is a struct, but its setters write through to the particle system, so the
        // startColor changes further down take effect.
        ParticleSystem.MainModule fireworksHome = _endMatchStatsPanel.transform.Find("FireWorksHomeController/Fireworks Home").GetComponent<ParticleSystem>().main;
        ParticleSystem.MainModule fireworksAway = _endMatchStatsPanel.transform.Find("FireWorksAwayController/Fireworks Away").GetComponent<ParticleSystem>().main;
        Transform fireworksHomeGameObject = _endMatchStatsPanel.transform.Find("FireWorksHomeController/Fireworks Home");
        Transform fireworksAwayGameObject = _endMatchStatsPanel.transform.Find("FireWorksAwayController/Fireworks Away");


        // Possession arrives as fractions and is shown as whole percentages. Math.Round rounds
        // halves to even: 0.625 and 0.375 become 62 and 38.
        if (panelIndex == 1) // Possession special rule
        {
            intPart = (int)( Math.Round(homeStat * 100, 0) );
            fractPart = (int)( Math.Round(awayStat * 100, 0) );

            homeStatString = intPart.ToString();
            awayStatString = fractPart.ToString();
        }
        else
        {
            homeStatString = homeStat.ToString();
            awayStatString = awayStat.ToString();
        }

        if (displayPercentSymbol)
        {
            homeStatString = homeStatString + "%";
            awayStatString = awayStatString + "%";
        }

        _endMatchStatsPanel.transform.Find("HomeStat").GetComponent<Text>().text = homeStatString;
        _endMatchStatsPanel.transform.Find("AwayStat").GetComponent<Text>().text = awayStatString;
        _endMatchStatsPanel.transform.Find("Name").GetComponent<Text>().text = title;

        float homeProportion = 0.5f;
        // With both stats zero the split stays even, which avoids dividing by zero.
        if (homeStat > 0 || awayStat > 0)
        {
            homeProportion = homeStat / (homeStat + awayStat);
        }
        // The share is clamped to 0.08–0.92 so the losing bar stays visible. Example: 10 shots to
        // 0 gives 1.0, drawn as 0.92.
        if (homeProportion < 0.08f)
        {
            homeProportion = 0.08f;
        }
        else if (homeProportion > 0.92f)
        {
            homeProportion = 0.92f;
        }

        float barWidth = _endMatchStatsPanel.GetComponent<RectTransform>().rect.width;
        // The extra unit on each bar makes the two widths overlap slightly where they meet.
        float homeWidth = barWidth * homeProportion + 1;
        float awayWidth = barWidth * (1 - homeProportion) + 1;
        RectTransform homeProportionRT = _endMatchStatsPanel.transform.Find("HomeProportion").GetComponent<RectTransform>();
        RectTransform awayProportionRT = _endMatchStatsPanel.transform.Find("AwayProportion").GetComponent<RectTransform>();

        homeProportionRT.sizeDelta = new Vector2(homeWidth, homeProportionRT.sizeDelta.y);
        awayProportionRT.sizeDelta = new Vector2(awayWidth, awayProportionRT.sizeDelta.y);

        // Each bar is shifted by half its own width, the home bar to the right and the away bar to
        // the left.
        homeProportionRT.anchoredPosition = new Vector2(homeProportionRT.rect.width / 2, 0);
        awayProportionRT.anchoredPosition = new Vector2(-awayProportionRT.rect.width / 2, 0);


        //Change bar and FireworksControllers color
        MPClubData HomeClubData = gameData.mpData.GetHomeClubData();
        // Bar and firework colours come from each club's kit text colour.
        KitData HomekitData = GetKitData(HomeClubData.kitID);
        MPClubData AwayClubData = gameData.mpData.GetAwayClubData();
        KitData AwaykitData = GetKitData(AwayClubData.kitID);

        homeProportionRT.GetComponent<Image>().color = Util.HexToColour(HomekitData.TextColour);
        awayProportionRT.GetComponent<Image>().color = Util.HexToColour(AwaykitData.TextColour);
        
        fireworksHome.startColor = Util.HexToColour(HomekitData.TextColour);
        fireworksAway.startColor = Util.HexToColour(AwaykitData.TextColour);

        RectTransform controllerHomeRT = _endMatchStatsPanel.transform.Find("FireWorksHomeController").GetComponent<RectTransform>();
        RectTransform controllerAwayRT = _endMatchStatsPanel.transform.Find("FireWorksAwayController").GetComponent<RectTransform>();

        // Both controllers get the same x, the sum of the two bar offsets. Example: width 400 and
        // share 0.6 give 120.5 and -80.5, so both sit at 40.
        controllerHomeRT.anchoredPosition = new Vector2(homeProportionRT.anchoredPosition.x + awayProportionRT.anchoredPosition.x, 0);
        controllerAwayRT.anchoredPosition = new Vector2( awayProportionRT.anchoredPosition.x + homeProportionRT.anchoredPosition.x, 0);

        // Fireworks play on the side with the higher stat, and on both sides for a tie.
        if (homeStat > awayStat)
        {
            fireworksHomeGameObject.gameObject.SetActive(true);
            fireworksAwayGameObject.gameObject.SetActive(false);
        }
        else if (awayStat > homeStat)
        {           
            fireworksAwayGameObject.gameObject.SetActive(true);
            fireworksHomeGameObject.gameObject.SetActive(false);
        }
        else if (homeStat == awayStat)
        {
            fireworksAwayGameObject.gameObject.SetActive(true);
            fireworksHomeGameObject.gameObject.SetActive(true);
        }

        StartCoroutine(ChooseAnimation(panelIndex, anim));
    }

    IEnumerator ChooseAnimation(int panelIndex, Animator anim)
    {
        yield return 3f;
        // Panels 1 and 3 play the first animation, and panels 2 and 4 play the second.
        if (panelIndex == 1 || panelIndex == 3)
        {
            anim.Play("EndMatchScreenPanel1");
        }
        else
        {
            anim.Play("EndMatchScreenPanel2");
        }
    }

    void drawEndMatchScreenStats()
    {
        // The home share of possession time, with away taking the rest. The panel for possession
        // then rounds both to whole percentages.
        float homePossessionPercent = (gameData.mpData.matchStats.homePossession / (gameData.mpData.matchStats.homePossession + gameData.mpData.matchStats.awayPossession));
        float awayPossessionPercent = 1 - homePossessionPercent;
        float intPart = (int)(Math.Round(homePossessionPercent * 100, 0));
        float fractPart = (int)(Math.Round(awayPossessionPercent * 100, 0));

        // Panels are drawn in a fixed order, 1 to 4: possession with a percent sign, then
        // attempts, shots on target and challenges won as raw counts.
        drawEndMatchScreenStatsPanel(1, homePossessionPercent, awayPossessionPercent, Translation.GetText("stats-possession"), true);
        drawEndMatchScreenStatsPanel(2, gameData.mpData.matchStats.homeShots, gameData.mpData.matchStats.awayShots, Translation.GetText("stats-attempts"));
        drawEndMatchScreenStatsPanel(3, gameData.mpData.matchStats.homeShotsOnTarget, gameData.mpData.matchStats.awayShotsOnTarget, Translation.GetText("stats-ontarget"));
        drawEndMatchScreenStatsPanel(4, gameData.mpData.matchStats.homeWonTackle, gameData.mpData.matchStats.awayWonTackle, Translation.GetText("stats-challengeswon"));
    }

    #endregion
}
