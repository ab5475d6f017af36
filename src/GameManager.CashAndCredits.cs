/*
 * Keeps the squad screen's player cards, the cash and credit balances and their reward animations
 * in step with the shared gameData after each local change or server reply. Player changes flow
 * from addPlayerToSpawnedArray into CheckForUpgradablePlayers, which recounts affordable upgrades
 * and new players and then refreshes the shimmer on cards through setShimmerOnUpgradablePlayers.
 * Purchases, reward videos and pack unlocks post a request through an AjaxRequest component added
 * to this object; the named callback overwrites parts of gameData from the JSON reply and diffs
 * old and new balances to drive toasts, particles, analytics and achievements. The goal-pack and
 * slot-pack animations run as coroutines, and UpdateCashBalanceFeedback ends by re-running the
 * upgrade check because a cash change alters which upgrades are affordable.
 */
using BRITEVEX.Player.PlayerFunctions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using SimpleJSON;

public partial class GameManager : MonoBehaviour
{

    // ADD NEW PLAYER CARD IN SPAWN ARRAYS

    public void addPlayerToSpawnedArray(int playerdataID, bool newplayer)
    {


        // Index of the new card within spawnedPlayerCards; only the new-player branch sets it.
        int playerCardIndex = 0;

        // If new player, add new prefab 

        int gameDataID = Array.IndexOf(gameData.playerDataIDs, playerdataID);

        // For an existing player, the card is found by its GameObject name rather than by
        // position, and is refilled in place. The name prefix must match the one given when the
        // card was spawned ("squad" + id for squad cards).
        if (!newplayer) // New Player == false
        {
            // A player in the tactics lineup has a tactics card; any other player has a squad
            // card. Only lineup membership matters here, not the position in it.
            int tacticsPlayerCount = Array.IndexOf(gameData.tacticsData.lineup, gameData.playerData[gameDataID].playerDataID);

            //Tactics Player Card
            if (tacticsPlayerCount >= 0)
            {
                // Stops at the first card whose name matches. If no card has the name, nothing is
                // updated.
                for (int i = 0; i < spawnedTacticsCards.Count; i++)
                {
                    if (spawnedTacticsCards[i].name == "tactics" + gameData.playerData[gameDataID].playerDataID.ToString())
                    {
                        // When squadViewStats is true, the level and progress bar children are
                        // active while FillPlayerCard runs and are hidden again afterwards. When
                        // it is false, their active state is left as it was.
                        if (squadViewStats == true)
                        {
                            spawnedTacticsCards[i].transform.Find("CardTemplate-Level").gameObject.SetActive(true);
                            spawnedTacticsCards[i].transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(true);
                        }
                        // The card gets the gameData entry itself, so the fill reads the current
                        // values.
                        spawnedTacticsCards[i].GetComponent<PlayerCard>().PlayerData = gameData.playerData[gameDataID];
                        spawnedTacticsCards[i].GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.TacticsPlayer, false);

                        if (squadViewStats == true)
                        {
                            spawnedTacticsCards[i].transform.Find("CardTemplate-Level").gameObject.SetActive(false);
                            spawnedTacticsCards[i].transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(false);
                        }
                        break;
                    }
                }
            }
            else
            {
                //Regular Player Card
                for (int i = 0; i < spawnedPlayerCards.Count; i++)
                {
                    if (spawnedPlayerCards[i].name == "squad" + gameData.playerData[gameDataID].playerDataID.ToString())
                    {
                        // Squad cards toggle only the progress bar, not the level child that
                        // tactics cards also toggle.
                        if (squadViewStats == true)
                        {
                            spawnedPlayerCards[i].transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(true);
                        }

                        spawnedPlayerCards[i].GetComponent<PlayerCard>().PlayerData = gameData.playerData[gameDataID];
                        spawnedPlayerCards[i].GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.SquadPlayer, false);

                        if (squadViewStats == true)
                        {
                            spawnedPlayerCards[i].transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(false);
                        }
                        break;
                    }

                }
            }

        }
        else
        {
            // Player 
            squadList = GameObject.Find("SquadScreen").transform.Find("ScrollView").Find("Viewport").Find("Content").Find("SquadList");

            // A new player always gets a squad card, even if the id is already in the tactics
            // lineup. The card is named "squad" + id, so later calls with newplayer false can find
            // it.
            spawnedPlayerCards.Add(Instantiate(PlayerCard));
            playerCardIndex = spawnedPlayerCards.Count - 1;
            spawnedPlayerCards[playerCardIndex].name = "squad" + gameData.playerData[gameDataID].playerDataID.ToString();
            spawnedPlayerCards[playerCardIndex].GetComponent<PlayerCard>().PlayerData = gameData.playerData[gameDataID];
            spawnedPlayerCards[playerCardIndex].GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.SquadPlayer, false);
            spawnedPlayerCards[playerCardIndex].transform.Find("CardTemplate-Fitness").gameObject.SetActive(true);

            // Fitness is shown as five FitnessLevelN sprites, where N runs 1 to 5. Level k is
            // enabled when fitness is above k-1. For example, fitness 3 enables levels 1 to 3 and
            // disables 4 and 5. A value of 0 or below shows none, and a value of 5 or more shows
            // all five.
            int playerFitnessLvl = gameData.playerData[gameDataID].playerFitness;

            for (int lvlCounter = 0; lvlCounter < 5; lvlCounter++)
            {
                if (playerFitnessLvl > lvlCounter)
                {
                    spawnedPlayerCards[playerCardIndex].transform.Find("CardTemplate-Fitness").Find("FitnessLevel" + (lvlCounter + 1)).GetComponent<SpriteRenderer>().enabled = true;
                }
                else
                {
                    spawnedPlayerCards[playerCardIndex].transform.Find("CardTemplate-Fitness").Find("FitnessLevel" + (lvlCounter + 1)).GetComponent<SpriteRenderer>().enabled = false;
                }
            }

            // SetParent with worldPositionStays false keeps the prefab's local layout under
            // SquadList. The anchored position is then set to half the width and minus half the
            // height, so a 200x300 card sits at (100, -150).
            spawnedPlayerCards[playerCardIndex].transform.SetParent(squadList, false);
            RectTransform spr = spawnedPlayerCards[playerCardIndex].transform.GetComponent<RectTransform>();
            spr.anchoredPosition = new Vector2(spr.rect.width / 2, -spr.rect.height / 2);

        }


        // Runs in both branches, so counts, the notification image and shimmers reflect the
        // changed card.
        CheckForUpgradablePlayers(gameData.playerData);
    }

    /// <summary>
    /// Turns the upgrade shimmer on a card on or off for each player in squadList. It keeps two
    /// running counters, one for tactics cards and one for squad cards, and advances the matching
    /// counter per player. This assumes both spawned lists hold their cards in the same order as
    /// the players in squadList.
    /// </summary>
    public void setShimmerOnUpgradablePlayers(PlayerData[] squadList)
    {
        // With no children under SquadList, the method does nothing.
        if (GameObject.Find("SquadList").transform.childCount > 0)  // This has to be done differently because I cannot guarantee that the Prefabs will actually be preloaded
        {
            int tacticsIndex = 0;
            int playerIndex = 0;

            for (int gameDataPlayerIndex = 0; gameDataPlayerIndex < squadList.Length; gameDataPlayerIndex++)
            {
                // Determine if player is a member of tactics squad
                int tacticsPlayerCount = Array.IndexOf(gameData.tacticsData.lineup, squadList[gameDataPlayerIndex].playerDataID);

                if (tacticsPlayerCount >= 0)
                {
                    // Like the squad branch, tacticsIndex is bounds-checked against
                    // spawnedTacticsCards.Count, so lineup players beyond the spawned tactics
                    // cards are skipped.
                    if (tacticsIndex < spawnedTacticsCards.Count && spawnedTacticsCards[tacticsIndex] != null)
                    {
                        // Each matching card's shimmer is switched off first, so a card whose
                        // player can no longer upgrade or afford it loses a shimmer set earlier.
                        // Tactics cards use the small progress bar child; squad cards use the
                        // full-size one.
                        spawnedTacticsCards[tacticsIndex].transform.Find("CardTemplate-ProgressBar").Find("CardTemplateProgressBarSmall(Clone)").Find("Shimmer").gameObject.SetActive(false);
                    }

                    if (PlayerFunctions.IsUpgradeAvailable(squadList[gameDataPlayerIndex].level, squadList[gameDataPlayerIndex].rating, squadList[gameDataPlayerIndex].levelProgress, squadList[gameDataPlayerIndex].retired))
                    {

                        int levelCost = PlayerFunctions.GetLevelUpgradeCost(squadList[gameDataPlayerIndex].level, squadList[gameDataPlayerIndex].rating);
                        // The shimmer is on only when an upgrade is available and the club cash
                        // covers its cost. For example, 900 cash against a cost of 1000 leaves it
                        // off.
                        if (gameData.clubData.cash >= levelCost && tacticsIndex < spawnedTacticsCards.Count && spawnedTacticsCards[tacticsIndex] != null)
                        {
                            spawnedTacticsCards[tacticsIndex].transform.Find("CardTemplate-ProgressBar").Find("CardTemplateProgressBarSmall(Clone)").Find("Shimmer").gameObject.SetActive(true);
                        }
                    }

                    // The counter advances for every lineup player, whether or not a card exists
                    // at that position.
                    tacticsIndex++;
                }
                else
                {
                    if (playerIndex < spawnedPlayerCards.Count)
                    {
                        if (spawnedPlayerCards[playerIndex] != null)
                        {
                            spawnedPlayerCards[playerIndex].transform.Find("CardTemplate-ProgressBar").Find("CardTemplateProgressBar(Clone)").Find("Shimmer").gameObject.SetActive(false);
                        }

                        if (PlayerFunctions.IsUpgradeAvailable(squadList[gameDataPlayerIndex].level, squadList[gameDataPlayerIndex].rating, squadList[gameDataPlayerIndex].levelProgress, squadList[gameDataPlayerIndex].retired))
                        {

                            int levelCost = PlayerFunctions.GetLevelUpgradeCost(squadList[gameDataPlayerIndex].level, squadList[gameDataPlayerIndex].rating);
                            if (gameData.clubData.cash >= levelCost && spawnedPlayerCards[playerIndex] != null)
                            {
                                spawnedPlayerCards[playerIndex].transform.Find("CardTemplate-ProgressBar").Find("CardTemplateProgressBar(Clone)").Find("Shimmer").gameObject.SetActive(true);
                            }
                        }
                    }
                    // Advances even when playerIndex is already past the list, so later squad
                    // players are skipped too.
                    playerIndex++;
                }
            }

        }
    }

    /// <summary>
    /// Recomputes newPlayerUpgrades and newPlayerCount from scratch, which is why both are zeroed
    /// first. An upgrade is counted only if the club can pay for it. In tutorial mode, however, the
    /// hand hints are set for any available upgrade, whether affordable or not.
    /// </summary>
    public void CheckForUpgradablePlayers(PlayerData[] squadList)
    {
        gameData.clubData.newPlayerUpgrades = 0;
        gameData.clubData.newPlayerCount = 0;

        for (int x = 0; x < squadList.Length; x++)
        {
            if (PlayerFunctions.IsUpgradeAvailable(squadList[x].level, squadList[x].rating, squadList[x].levelProgress, squadList[x].retired))
            {
                int levelCost = PlayerFunctions.GetLevelUpgradeCost(squadList[x].level, squadList[x].rating);
                if (gameData.clubData.cash >= levelCost)
                {
                    gameData.clubData.newPlayerUpgrades++;
                }
                if (tutorialMode == true)
                {
                    tutorialHandPlayer = true;
                    tutorialHandSquad = true;
                }
            }

            // Only the value 1 counts as a new player.
            if (squadList[x].newPlayer == 1)
            {
                gameData.clubData.newPlayerCount++;
            }
        }

        // Both UI refreshes run after the loop, so they see the final counts.
        UpdateSquadNotificationImg();
        setShimmerOnUpgradablePlayers(squadList);


    }

    /// <summary>
    /// Reports the player id to the server under the setNewPlayer action. The result is not applied
    /// to local data.
    /// </summary>
    public void SetNewPlayer(int PlayerDataID)
    {
        AjaxRequest ajaxReq = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("postaction", "setNewPlayer");
        post.Add("pid", PlayerDataID.ToString());

        ajaxReq.Post(post, SetNewPlayerCallback);
    }

    /// <summary>
    /// Ignores the response body and recounts from the local gameData.playerData as it stands.
    /// </summary>
    private void SetNewPlayerCallback(UnityWebRequest response)
    {
        CheckForUpgradablePlayers(gameData.playerData);
    }











    /// <summary>
    ///  Buy Cash Button
    /// </summary>
    /// <param name="cashLevel"></param>
    public void buyCash(int cashLevel)
    {

        int cashCost = 0;

        // Credit price per cash pack: level 1 costs 60, level 2 costs 500, and level 3 costs 4500.
        // Any other level leaves cashCost at 0, so the check below passes for any non-negative
        // credit balance.
        switch (cashLevel)
        {
            case 1:
                cashCost = 60;
                break;
            case 2:
                cashCost = 500;
                break;
            case 3:
                cashCost = 4500;
                break;

        }
        // The credit check is local. The actual exchange happens in the server reply handled by
        // buyCashCallback.
        if (gameData.clubData.credits >= cashCost)
        {
            AjaxRequest ajaxReq = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("postaction", "buycash");
            post.Add("pl", cashLevel.ToString());

            ajaxReq.Post(post, buyCashCallback);

            // The buy sound plays as soon as the request is posted, before any reply.
            PlayClip(mac.CashBuy);
        }
        else
        {
            string title = Translation.GetText("not-enough-credits");
            string msg = Translation.GetText("youre-out-of-credits-message");
            string buyCreditLabel = Translation.GetText("go-to-shop");
            ModalController.Instance().showNoCreditsModal(title, msg, buyCreditLabel);
        }
    }

    public void buyCashCallback(UnityWebRequest response)
    {
        string responsetext = response.downloadHandler.text;
        // The pre-reply cash balance is the start point for the count-up animation and for the
        // amount logged below.
        int oldCashAmount = gameData.clubData.cash; // save original cash balance. This feedback will then be used for the small animation

        // success doubles as the slot number: any value above 0 means the purchase went through
        // and selects the "Shop-CashSlot" + success object as the animation source. A value of 0
        // or less leaves gameData.clubData untouched.
        gameData.success = JsonUtility.FromJson<GameData>(responsetext).success;
        if (gameData.success > 0)
        {
            gameData.clubData = JsonUtility.FromJson<GameData>(responsetext).clubData;
            GameObject source = GameObject.Find("Shop-CashSlot" + gameData.success);
            UpdateCashBalanceFeedback(oldCashAmount, gameData.clubData.cash, source);
            // The reply's clubData also carries the reduced credit balance, so the coin text is
            // refreshed here alongside the cash.
            GameObject.Find("TopBarCoinsText").GetComponent<UnityEngine.UI.Text>().text = Util.NumberFormatter(gameData.clubData.credits);
            // Track Logging
            int cashAmount = gameData.clubData.cash - oldCashAmount;
            Analytics.CustomEvent("InGamePurchase", new Dictionary<string, object>
                    {
                        { "Type", "Cash" },
                        { "Amount", cashAmount }
                    });

            AppsFlyer.trackRichEvent("InGamePurchase", new Dictionary<string, string>(){
                    { "Type", "Cash" },
                    { "Amount", cashAmount.ToString() }
            });
        }
    }




    /// <summary>
    ///  Buy Coins Button
    /// </summary>
    /// <param name="product"></param>
    /// <param name="purchaseToken"></param>
    /// <param name="userID"></param>
    public void buyCoins(UnityEngine.Purchasing.Product product, string purchaseToken, string userID = null)
    {
        // EventFirer is set to the scene object named after the store product id. The later
        // feedback can use it as the animation origin.
        Util.DebugLog("###GameManager.buyCoins() unityProductID: " + product.definition.id);
        EventFirer = GameObject.Find(product.definition.id);
        AjaxRequest ajaxReq = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("postaction", "buycredits");
        post.Add("productid", product.definition.id);
        // The purchase token, store transaction id and receipt are forwarded for the server to
        // verify. The callback acts only on its verified flag.
        post.Add("transactionid", purchaseToken);
        post.Add("localprice", product.metadata.localizedPrice.ToString());
        post.Add("currencycode", product.metadata.isoCurrencyCode);
        post.Add("orderid", product.transactionID);
        post.Add("receipt", product.receipt);
        post.Add("applicationidentifier", Application.identifier);
        // userid is included only when the caller supplies one.
        if (userID != null)
        {
            post.Add("userid", userID);
        }

        ajaxReq.Post(post, buyCoinsCallback);
    }

    public void buyCoinsCallback(UnityWebRequest response)
    {
        JSONNode res = JSON.Parse(response.downloadHandler.text);
        // An unverified purchase changes nothing locally and only shows a toast.
        bool verified = res["verified"].AsBool;

        if (verified)
        {

            // The first-purchase events fire only when the reply carries a firstpurchase field
            // that reads true.
            if (res["firstpurchase"] != null)
            {

                bool firstPurchase = res["firstpurchase"].AsBool;

                if (firstPurchase)
                {
                    Analytics.CustomEvent("1stTimePurchase");
                    AppsFlyer.trackEvent("1stTimePurchase", gameData.clubData.customerID.ToString());
                }
            }

            // Old credit and cash values are captured before clubData is replaced, so the deltas
            // below are what this purchase added.
            int oldCredits = gameData.clubData.credits;
            Util.DebugLog("buyCoinsCallback: oldCredits" + oldCredits);
            int oldCash = gameData.clubData.cash;
            string responsetext = response.downloadHandler.text;
            // Each field is read from a separate parse of the same reply. Club, pack and player
            // data, player ids and offer time are all replaced together, so playerData and
            // playerDataIDs stay aligned.
            gameData.clubData = JsonUtility.FromJson<GameData>(responsetext).clubData;
            gameData.success = JsonUtility.FromJson<GameData>(responsetext).success;
            gameData.packData = JsonUtility.FromJson<GameData>(responsetext).packData;
            gameData.playerData = JsonUtility.FromJson<GameData>(responsetext).playerData;
            gameData.playerDataIDs = JsonUtility.FromJson<GameData>(responsetext).playerDataIDs;
            gameData.offerTime = JsonUtility.FromJson<GameData>(responsetext).offerTime;

            int newCredits = gameData.clubData.credits - oldCredits;
            Util.DebugLog("buyCoinsCallback: newcredits" + newCredits);
            int newCash = (gameData.clubData.cash - oldCash);

            GameObject CashSection = GameObject.Find("CoinsBuySection");

            // VALID IAP
            // Log the result   
            string productIDSource = res["productid"].Value;
            string localPriceSource = res["localprice"].Value;
            string currencyCodeSource = res["currencycode"].Value;
            string receipt = res["receipt"].Value;

            Util.DebugLog("buyCoinsCallback() data: ");
            Util.DebugLog("productID: " + productIDSource);
            Util.DebugLog("localPrice: " + localPriceSource);
            Util.DebugLog("currencyCode: " + currencyCodeSource);

            // The price string from the reply is parsed here as a decimal and further down as a
            // float. A reply whose price is missing or non-numeric throws at this line, before any
            // of the logging or UI below runs.
            decimal localPriceDecimal = decimal.Parse(localPriceSource);

            // The purchase was valid!
            Analytics.Transaction(productIDSource, localPriceDecimal, currencyCodeSource, receipt, null);

            // Any exception from the Facebook call is swallowed, so the AppsFlyer event and the
            // pack or credit feedback still run.
            try
            {
                // INFO: http://developers.facebook.com/docs/ios/payments#logpurch 
                // - should be intentionally logged upon confirmation from your server that the purchase has gone through

                Facebook.Unity.FB.LogPurchase(float.Parse(localPriceSource), currencyCodeSource);
            }
            catch (Exception)
            {
            }


            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("af_currency", currencyCodeSource);
            eventValues.Add("af_revenue", localPriceSource);
            AppsFlyer.trackRichEvent("af_purchase", eventValues);

            // A pack purchase, one with a cash bonus, opens the pack screen. Any other purchase
            // just animates the credit gain from the coins section.
            if (gameData.packData.CashBonus > 0)
            {

                // In this reply, success carries the pack level that DrawPackOpeningScreen
                // receives.
                packLevel = res["success"].AsInt;

                specialOfferOpenPack = true;
                specialOfferCashAmount = newCash;
                specialOfferCreditAmount = newCredits;
                Util.DebugLog("buyCoinsCallback: specialOfferCreditAmount" + specialOfferCreditAmount);
                // packReady stays false while the screen is drawn and the reward count is built,
                // and becomes true once the count is complete.
                packReady = false;
                HideShopSpecialOffer();

                packOpening.DrawPackOpeningScreen(packLevel);
                PlayClip(mac.Pack_Open, false);

                // rewardCount adds one per added player, one per level-progress player, and one
                // each for a cash bonus, a credit bonus and a manager card. The two player counts
                // are stored on the way. For example, 2 added players, 1 progressed player and a
                // cash bonus give 4. The cash bonus always counts here, because this branch is
                // entered only when it is positive.
                gameData.packData.rewardCount = gameData.packData.addedPlayersNum = gameData.packData.addedPlayers.Length;
                gameData.packData.rewardCount += (gameData.packData.levelProgressPlayersNum = gameData.packData.levelProgressPlayers.Length);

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

                //Make Pack ready for reward popup

                packReady = true;


                // Download Player Images
                if (gameData.packData.addedPlayersNum > 0)
                {
                    // Each added player's image is requested twice, once with the last flag false
                    // and once with it true.
                    for (int x = 0; x < gameData.packData.addedPlayersNum; x++)
                    {
                        int gameDataID = Array.IndexOf(gameData.playerDataIDs, gameData.packData.addedPlayers[x]);

                        getPlayerImage(gameData.packData.addedPlayers[x], null, false);
                        getPlayerImage(gameData.packData.addedPlayers[x], null, true);

                    }

                }

                firstClickOnPack = true;



            }
            else
            {

                Util.DebugLog("buyCoinsCallback: gameData.clubData.credits" + gameData.clubData.credits + "newcredits" + newCredits);
                // The credit animation counts up from the old balance to the new one, using the
                // delta newCredits.
                UpdateCreditsBalanceFeedback(gameData.clubData.credits, newCredits, CashSection);
            }

            // Pack slots are redrawn after any verified purchase, pack or not.
            drawPackSlots();

        }
        else
        {
            ShowToast(Translation.GetText("purchase-could-not-be-verified"));
        }

    }

    /// <summary>
    /// Coroutine that waits waitTime seconds, shows the top bar for 5 seconds and then plays the
    /// cash feedback. It must be started with StartCoroutine.
    /// </summary>
    public IEnumerator WaitAndUpdateCash(float waitTime, int startCash, int endCash, GameObject go)
    {
        yield return new WaitForSeconds(waitTime);
        GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ShowTopBarForDuration(5f);
        UpdateCashBalanceFeedback(startCash, endCash, go);
    }



    /// <summary>
    ///  Reward Video
    /// </summary>
    /// <param name="name"></param>
    public void giveRewardVideoCash(string name)
    {
        Util.DebugLog("###GameManager.giveRewardVideoCash()");
        AjaxRequest ajaxReq = gameObject.AddComponent<AjaxRequest>();

        // Only the Match scene sends MatchTrophiesExtra; every other scene sends 0. The button
        // name lets the server tell reward buttons apart.
        float matchreward = 0;
        if (SceneManager.GetActiveScene().name == "Match")
        {
            matchreward = MatchTrophiesExtra;
        }

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("postaction", "rewardvideo");
        post.Add("matchreward", matchreward.ToString());
        post.Add("buttonname", name);
        ajaxReq.Post(post, giveRewardVideoCashCallback);
    }

    public void giveRewardVideoCashCallback(UnityWebRequest response)
    {
        // Old cash and gamePoints are captured before clubData is replaced. The differences are
        // the reward just granted.
        int oldCash = gameData.clubData.cash;
        int oldCoins = gameData.clubData.gamePoints;
        string responsetext = response.downloadHandler.text;
        gameData.clubData = JsonUtility.FromJson<GameData>(responsetext).clubData;
        gameData.success = JsonUtility.FromJson<GameData>(responsetext).success;
        int newCash = gameData.clubData.cash - oldCash;
        int newCoins = gameData.clubData.gamePoints - oldCoins;

        // In the Match scene, the gamePoints change is shown with trophy particles from the
        // trophies panel towards the continue button. Elsewhere, the cash change is shown from the
        // ad button recorded in UnityRewardAdsState.activeButton.
        if (SceneManager.GetActiveScene().name == "Match")
        {
            GameObject go = GameObject.Find("ContinueButton");
            Transform TrophyFlyingOrigin = GameObject.Find("TrophiesPanel").transform.Find("TrophyImage").transform;
            gameData.mpData.gamePointsWon = newCoins;
            MatchPrefabController prefabController = GameObject.Find("PersistantCanvas/PrefabController").GetComponent<MatchPrefabController>();
            GameObject TrophysFlying = Instantiate(prefabController.TrophysFlying, TrophyFlyingOrigin, false);
            // A negative change is flipped to a positive particle amount, while the text keeps its
            // sign. For example, -5 shows "-5". Zero also takes this path and shows "0".
            if (newCoins > 0)
            {
                ShowCashFlying(newCoins, TrophysFlying, go);
                GameObject.Find("TrophiesPanel").transform.Find("TrophiesText").GetComponent<Text>().text = "+" + gameData.mpData.gamePointsWon;
            }
            else
            {
                ShowCashFlying(newCoins * -1, TrophysFlying, go);
                GameObject.Find("TrophiesPanel").transform.Find("TrophiesText").GetComponent<Text>().text = "" + gameData.mpData.gamePointsWon;
            }
        }
        else
        {
            GameObject parentGO = GameObject.Find(UnityRewardAdsState.activeButton);

            UpdateCashBalanceFeedback(oldCash, gameData.clubData.cash, parentGO);

        }

        //Track Logging
        Analytics.CustomEvent("RewardVideo", new Dictionary<string, object>
            {
                { "Amount", newCash }
            });

        AppsFlyer.trackRichEvent("RewardVideo", new Dictionary<string, string>(){
                    { "Amount", newCash.ToString() }
            });
    }

    // Pack Won Animation
    public void ShowSlotPackWonAnimation()
    {
        // Starts the routine below, so callers return at once.
        StartCoroutine(ShowSlotPackWonAnimationRoutine());
    }

    /// <summary>
    /// After 1.5 seconds, plays the pack-won animation only if a slot and a pack level above 0 were
    /// recorded and a SceneManager object with a packReward prefab exists. Otherwise the slots are
    /// simply redrawn with drawPackSlots(0, false).
    /// </summary>
    IEnumerator ShowSlotPackWonAnimationRoutine()
    {
        yield return new WaitForSeconds(1.5f);
        bool success = false;
        if (gameData.mpData.packSlot > 0 && gameData.mpData.packLevelWon > 0 && GameObject.Find("SceneManager") != null)
        {
            MenuPrefabController prefabController = GameObject.Find("SceneManager").GetComponent<MenuPrefabController>();
            if (prefabController.packReward != null)
            {
                GameObject packAnimObj = Instantiate(prefabController.packReward);
                packAnimObj.name = "packAnimObj";
                packAnimObj.transform.SetParent(GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents").transform, false);
                packAnimObj.transform.Find("PackImageAnimate").GetComponent<PackImageController>().LoadPackImage(gameData.mpData.packLevelWon);
                // The animator's SlotNumber integer picks the slot the pack flies to. The pack
                // image is loaded for the won level first.
                packAnimObj.transform.Find("PackImageAnimate").GetComponent<Animator>().SetInteger("SlotNumber", gameData.mpData.packSlot);
                success = true;
            }
        }

        if (!success)
        {
            drawPackSlots(0, false);
        }

    }


    /// <summary>
    /// A goal count of 0 or less starts nothing.
    /// </summary>
    public void ShowGoalPackAnimation(int numberGoals)
    {
        if (numberGoals > 0)
        {
            StartCoroutine(GoalPackAnimationRoutine(numberGoals));
        }
    }

    /// <summary>
    /// pauseGoalPackCountdown stays true for the whole routine, until the balls are destroyed.
    /// </summary>
    IEnumerator GoalPackAnimationRoutine(int numberGoals)
    {
        pauseGoalPackCountdown = true;
        List<GameObject> ballObjects = new List<GameObject>();
        // The goal pack caps at 20, so the count is cut to what fits. For example, a previous
        // level of 17 with 5 goals becomes 3, and a previous level of 20 becomes 0.
        if (previousGoalPackLevel + numberGoals > 20)
        {
            numberGoals = 20 - previousGoalPackLevel;
        }

        // Setup Goal Toast
        Transform goalToast = GameObject.Find("MainScreen/Panel/ArenaInfo").transform.Find("GoalTextToast");
        goalToast.GetComponent<Text>().text = "+" + numberGoals;
        goalToast.GetComponent<Toast>().ShowSelf();

        // Start Flying Ball's
        for (int i = 0; i <= numberGoals; i++)
        {

            if (i < numberGoals)
            {
                var flyingBall = GoalPackAnimation();
                ballObjects.Add(flyingBall);
            }

            if (i == 0)
            {
                yield return new WaitForSeconds(0.8f);
            }
            else
            {
                var borderGlow = GameObject.Find("GoalPack").transform.Find("borderglow").gameObject;
                borderGlow.SetActive(true);
                yield return new WaitForSeconds(0.5f);
                borderGlow.SetActive(false);
                yield return new WaitForSeconds(0.3f);
            }


            // Set Slider
            if (i < numberGoals && previousGoalPackLevel + i + 1 <= 20)
            {
                // The slider always moves after that pass's wait, so each step lands when its
                // ball's delay has elapsed.
                setGoalPackProgress(previousGoalPackLevel + i + 1);
            }

        }

        //Clean up
        foreach (GameObject ball in ballObjects)
        {
            Destroy(ball);
        }
        pauseGoalPackCountdown = false;

        // Achievements are checked after the animation, and the arena modal opens 0.5 seconds
        // later only if arenaJustChangedLevel is set.
        CheckMatchDayAchievements();

        if (arenaJustChangedLevel)
        {
            yield return new WaitForSeconds(0.5f);
            ModalController.Instance().ShowArenasModal(Util.GetArenaLevel(gameData.clubData.gamePoints));
        }

    }

    /// <summary>
    /// The checks are nested, so passing a higher threshold also awards the lower ones. For
    /// example, 120 wins award NovicePlayer and SupremePlayer. Arena level 2, 4 or 9 and upward
    /// award Arena2, Arena4 and Arena9.
    /// </summary>
    void CheckMatchDayAchievements()
    {
        // Arenas
        int arenaLevel = Util.GetArenaLevel(gameData.clubData.gamePoints);
        if (arenaLevel >= 2)
        {
            AchievementAchieved(Achievement.type.Arena2);
            if (arenaLevel >= 4)
            {
                AchievementAchieved(Achievement.type.Arena4);
                if (arenaLevel >= 6)
                {
                    if (arenaLevel >= 9)
                    {
                        AchievementAchieved(Achievement.type.Arena9);
                    }
                }
            }
        }

        // Wins
        if (gameData.clubData.wins >= 1)
        {
            if (gameData.clubData.wins >= 5)
            {
                AchievementAchieved(Achievement.type.NovicePlayer);
                if (gameData.clubData.wins >= 25)
                {
                    if (gameData.clubData.wins >= 100)
                    {
                        AchievementAchieved(Achievement.type.SupremePlayer);
                        if (gameData.clubData.wins >= 500)
                        {
                            if (gameData.clubData.wins >= 1000)
                            {
                                AchievementAchieved(Achievement.type.UltimatePlayer);
                            }
                        }
                    }
                }
            }
        }

        if (gameData.clubData.winsThreeGoal >= 1)
        {
            AchievementAchieved(Achievement.type.ThreeGoalWin);
        }

        // Five consecutive three-goal wins award Attacker; ten also award SuperAttacker.
        if (gameData.clubData.consecutiveWinsThreeGoal >= 5)
        {
            AchievementAchieved(Achievement.type.Attacker);
            if (gameData.clubData.consecutiveWinsThreeGoal >= 10)
            {
                AchievementAchieved(Achievement.type.SuperAttacker);
            }
        }

        if (gameData.clubData.cleanSheets >= 1)
        {
            AchievementAchieved(Achievement.type.CleanSheet);
        }

        if (gameData.clubData.consecutiveCleanSheets >= 5)
        {
            AchievementAchieved(Achievement.type.TightAtTheBack);
        }

        // Win streaks of 5, 10 and 20 award WinningStreak, Unbeatable and Invincible, each
        // including the ones below.
        if (gameData.clubData.consecutiveWin >= 5)
        {
            AchievementAchieved(Achievement.type.WinningStreak);
            if (gameData.clubData.consecutiveWin >= 10)
            {
                AchievementAchieved(Achievement.type.Unbeatable);
                if (gameData.clubData.consecutiveWin >= 20)
                {
                    AchievementAchieved(Achievement.type.Invincible);
                }
            }
        }
    }



    /// <summary>
    /// Spawns one flying-ball prefab under ArenaInfo and returns it, so the goal routine can
    /// destroy it afterwards.
    /// </summary>
    GameObject GoalPackAnimation()
    {
        var prefabController = GameObject.Find("SceneManager").GetComponent<MenuPrefabController>();
        GameObject ballObject = Instantiate(prefabController.ballFlying);
        ballObject.transform.SetParent(GameObject.Find("ArenaInfo").transform, false);
        Animator bigBallComp = ballObject.transform.Find("Ball-Animation").GetComponent<Animator>();
        GameObject goalObj = GameObject.Find("ArenaInfo");
        return ballObject;
    }



    /// <summary>
    /// EventFirer is replaced only when a source is given, so a null source keeps the previous one.
    /// </summary>
    public void UpdateCashBalanceFeedback(int startCash, int balance, GameObject eventSource = null)
    {
        if (eventSource != null)
        {
            EventFirer = eventSource;
        }
        PlayClip(mac.CashBuy);
        // The text animation runs from startCash to balance over 2 seconds. The final formatted
        // balance is also written directly.
        Util.updateIntTextAnimation(startCash, balance, 2.0f, GameObject.Find("TopBarCashText"));
        GameObject.Find("TopBarCashText").GetComponent<Text>().text = Util.NumberFormatter(balance);
        Transform TrophyFlyingOrigin = GameObject.Find("TopBar2(Clone)").transform.Find("TopBarLayer1").Find("TopBarCashImage").transform;
        // Particles are sized by the gain. A gain of 50 or more keeps the prefab's own emission
        // (see ShowCashFlying).
        int newCash = balance - startCash;
        MatchPrefabController prefabController = GameObject.Find("PersistantCanvas/PrefabController").GetComponent<MatchPrefabController>();
        GameObject CashFlying = Instantiate(prefabController.CashFlying, TrophyFlyingOrigin, false);
        ShowCashFlying(newCash, CashFlying, eventSource);

        // Balances of 10000, 50000 and 100000 award Saver, SuperSaver and Hoarder, each including
        // the ones below. For example, 60000 awards the first two.
        if (balance >= 10000)
        {
            AchievementAchieved(Achievement.type.Saver);
            if (balance >= 50000)
            {
                AchievementAchieved(Achievement.type.SuperSaver);
                if (balance >= 100000)
                {
                    AchievementAchieved(Achievement.type.Hoarder);
                }
            }
        }
        // Re-run because the new balance changes which upgrades are affordable.
        CheckForUpgradablePlayers(gameData.playerData);
    }

    /// <summary>
    /// For amounts under 50, the emission rate is set from the amount, so 20 cash gives fewer
    /// particles than 40. Larger amounts leave the prefab's emission alone.
    /// </summary>
    public void ShowCashFlying(int cashAmount, GameObject cashFlyingObject, GameObject sourceObject)
    {
        if (cashAmount < 50)
        {
            ParticleSystem CashFlow = cashFlyingObject.GetComponent<ParticleSystem>();
            SetParticleEmission(CashFlow, cashAmount);
        }

        // The start position falls back in order: the source's CashTextToast child, which also
        // shows "+amount", then the source itself, then the screen centre.
        if (sourceObject != null)
        {
            Transform cashToastField = sourceObject.transform.Find("CashTextToast");
            if (cashToastField)
            {
                cashToastField.GetComponent<Text>().text = "+" + cashAmount;
                GameObject cashToast = cashToastField.gameObject;
                cashToast.GetComponent<Toast>().ShowSelf();
                cashFlyingObject.transform.position = cashToast.transform.position;
            }
            else
            {
                cashFlyingObject.transform.position = sourceObject.transform.position;
            }
        }
        else
        {
            cashFlyingObject.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }

    }

    /// <summary>
    /// Same as ShowCashFlying without a toast: the start is the source's position, or the screen
    /// centre when there is none.
    /// </summary>
    public void ShowTrophyFlying(int cashAmount, GameObject trophyFlyingObject, GameObject sourceObject)
    {
        if (cashAmount < 50)
        {
            ParticleSystem TrophyWin = trophyFlyingObject.GetComponent<ParticleSystem>();
            SetParticleEmission(TrophyWin, cashAmount);
        }

        if (sourceObject != null)
        {
            trophyFlyingObject.transform.position = sourceObject.transform.position;
        }
        else
        {
            trophyFlyingObject.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }


    }

    public void UpdateCreditsBalanceFeedback(int balance, int newCredits = 0, GameObject eventSource = null)
    {

        PlayClip(mac.CoinsBuy);
        // Counts up from the pre-purchase credits, which is balance minus newCredits, to balance.
        // A newCredits of 0 gives no visible change.
        Util.updateIntTextAnimationCoins(balance - newCredits, balance, 2.0f, GameObject.Find("TopBarCoinsText"));
        var prefabController = GameObject.Find("SceneManager").GetComponent<MenuPrefabController>();
        MatchPrefabController matchPrefabController = GameObject.Find("PersistantCanvas/PrefabController").GetComponent<MatchPrefabController>();
        GameObject CoinsFlying = Instantiate(matchPrefabController.CoinsFlying, prefabController.GetFromDictionary("topBar").transform.Find("TopBarLayer1").Find("TopBarCoinImage").transform, false);

        if (newCredits < 50)
        {
            ParticleSystem CoinSpray = CoinsFlying.GetComponent<ParticleSystem>();
            SetParticleEmission(CoinSpray, newCredits);
        }

        // Positions are applied in order, so the last one found wins. The source itself comes
        // first, then a RewardsPanel/CreditsTextToast child, then a direct CreditsTextToast child.
        if (eventSource != null)
        {
            EventFirer = eventSource;
            CoinsFlying.transform.position = EventFirer.transform.position;
        }
        else
        {
            CoinsFlying.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }

        if (eventSource != null)
        {
            Transform rewardsToastField = eventSource.transform.Find("RewardsPanel");
            if (rewardsToastField)
            {
                // When RewardsPanel exists, it must contain a CreditsTextToast child, because
                // gameObject is read from the Find result without a null check.
                GameObject rewardsToast = rewardsToastField.Find("CreditsTextToast").gameObject;
                rewardsToast.GetComponent<Toast>().ShowSelf();
                CoinsFlying.transform.position = rewardsToast.transform.position;
            }



            Transform cashToastField = eventSource.transform.Find("CreditsTextToast");
            if (cashToastField)
            {
                GameObject cashToast = cashToastField.gameObject;
                cashToast.GetComponent<Toast>().ShowSelf();
                CoinsFlying.transform.position = cashToast.transform.position;
            }

        }
    }


    // Particle Handling
    void SetParticleEmission(ParticleSystem ps, int particleCount)
    {

        // Emission per second equals the particle count divided by the system's duration, plus an
        // eighth. For example, 40 particles over a 2-second duration gives 20 plus 2.5, which is
        // 22.5 per second.
        ParticleSystem.MinMaxCurve rate;
        rate = new ParticleSystem.MinMaxCurve();
        rate.constantMax = particleCount / ps.main.duration;
        rate.constantMax = rate.constantMax + (rate.constantMax / 8);
        var emission = ps.emission;
        emission.rate = rate;
    }
}
