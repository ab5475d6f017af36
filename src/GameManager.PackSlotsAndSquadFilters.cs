/*
 * Draws the four pack slots on the main screen from the club's slot data, and drives the squad
 * screen's card lists and its filter, order and stats-flip buttons. For each pack slot,
 * drawPackSlots picks one of four prefabs (open, counting down, locked or tap-to-unlock) from the
 * slot's level, start date and the current server-adjusted time, and stores the single active
 * countdown in shared fields for updateslotPackCountDown. syncSquadSpawnedList rebuilds
 * spawnedTacticsCards and spawnedPlayerCards in gameData.playerData order, split by lineup
 * membership. toggleSquadCardsStats relies on that same order when it walks the lists with running
 * counters. The filter and order buttons re-register their own listener after each click, so
 * repeated taps cycle through the options.
 */
using BRITEVEX.Player.PlayerFunctions;
using Newtonsoft.Json;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

using UnityEngine.Purchasing;

using UnityEngine.Purchasing.Extension;

public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the pack prefab in every slot except the one given by packSlotHide, which is
    /// 1-based, with 0 meaning none is skipped. forceOpen draws any slot that has a start date as
    /// ready to open, whatever its remaining time.
    /// </summary>
    public void drawPackSlots(int packSlotHide = 0, bool forceOpen = false)
    {
        // While pauseDrawPackSlots is set, the call returns before anything is destroyed or
        // created, so the slots keep whatever is already drawn.
        if (pauseDrawPackSlots)
        {
            return;
        }

        // Converts the slot to a 0-based index. For example, 3 becomes 2 and skips "PackSlot3",
        // while the default 0 becomes -1, which matches no loop index, so all four slots are
        // drawn.
        packSlotHide = packSlotHide - 1;

        int packLevelVar = 0;
        int packArenaVar = 0;

        double packDateVar = 0;
        string packSlotString = string.Empty;

        int packTime = 0;

        bool packCountDown = false;
        bool packsAllLocked = false;

        int packCreditAmount = 0;

        int PackSlotHide = packSlotHide;

        // Current time as whole UTC seconds since epochStart, shifted by serverTimeDifference.
        // Every ready time below is compared against this one value.
        int dateNow = (int)(DateTime.UtcNow - epochStart).TotalSeconds + serverTimeDifference;

        // A fresh array each call. Objects drawn by an earlier call are not reached through it;
        // they are removed by the childCount check inside the loop.
        packSlotPacks = new GameObject[4];

        // packsAllLocked ends up true when no slot has a start date, or when every started pack
        // has already passed its ready time. Unstarted slots then get the tap-to-unlock prefab
        // instead of the plain locked one.
        if (gameData.clubData.slot1PackDate <= 0 && gameData.clubData.slot2PackDate <= 0 && gameData.clubData.slot3PackDate <= 0 && gameData.clubData.slot4PackDate <= 0)
        {
            packsAllLocked = true;
        }
        else
        {
            packsAllLocked = false;

            // A slot's ready time is its start date plus the wait from GetPackOpenNowTime(level,
            // arena). For example, a start of 1000 with a 3600 wait gives 4600; if dateNow is
            // 2000, a countdown is still running.
            if (gameData.clubData.slot1PackDate > 0)
            {
                packTime = Util.GetPackOpenNowTime(gameData.clubData.slot1PackLevel, gameData.clubData.slot1PackArena);
                packDateVar = gameData.clubData.slot1PackDate + packTime;

                if (packDateVar > dateNow)
                {
                    packCountDown = true;
                }
            }

            if (gameData.clubData.slot2PackDate > 0)
            {
                packTime = Util.GetPackOpenNowTime(gameData.clubData.slot2PackLevel, gameData.clubData.slot2PackArena);
                packDateVar = gameData.clubData.slot2PackDate + packTime;

                if (packDateVar > dateNow)
                {
                    packCountDown = true;
                }
            }

            if (gameData.clubData.slot3PackDate > 0)
            {
                packTime = Util.GetPackOpenNowTime(gameData.clubData.slot3PackLevel, gameData.clubData.slot3PackArena);
                packDateVar = gameData.clubData.slot3PackDate + packTime;

                if (packDateVar > dateNow)
                {
                    packCountDown = true;
                }
            }

            if (gameData.clubData.slot4PackDate > 0)
            {
                packTime = Util.GetPackOpenNowTime(gameData.clubData.slot4PackLevel, gameData.clubData.slot4PackArena);
                packDateVar = gameData.clubData.slot4PackDate + packTime;

                if (packDateVar > dateNow)
                {
                    packCountDown = true;
                }
            }

            // With no countdown running, the started packs are all ready, so the empty slots are
            // offered for unlocking as if nothing had started.
            if (!packCountDown)
            {
                packsAllLocked = true;
            }
        }

        for (int setSlot = 0; setSlot < 4; setSlot++)
        {
            if (PackSlotHide == setSlot)
            {
                continue;
            }

            // Loads the slot's level, start date and arena into the shared loop variables, along
            // with the name of its child under CardSlots. These variables carry over from the
            // previous iteration and are fully overwritten here.
            switch (setSlot)
            {
                case 0:
                    packLevelVar = gameData.clubData.slot1PackLevel;
                    packDateVar = gameData.clubData.slot1PackDate;
                    packArenaVar = gameData.clubData.slot1PackArena;
                    packSlotString = "PackSlot1";
                    break;
                case 1:
                    packLevelVar = gameData.clubData.slot2PackLevel;
                    packDateVar = gameData.clubData.slot2PackDate;
                    packArenaVar = gameData.clubData.slot2PackArena;
                    packSlotString = "PackSlot2";
                    break;
                case 2:
                    packLevelVar = gameData.clubData.slot3PackLevel;
                    packDateVar = gameData.clubData.slot3PackDate;
                    packArenaVar = gameData.clubData.slot3PackArena;
                    packSlotString = "PackSlot3";
                    break;
                case 3:
                    packLevelVar = gameData.clubData.slot4PackLevel;
                    packDateVar = gameData.clubData.slot4PackDate;
                    packArenaVar = gameData.clubData.slot4PackArena;
                    packSlotString = "PackSlot4";
                    break;
            }

            //if closing a pack need to delete existing
            if (gameCanvas.transform.Find("ScreenScroller").Find("MainScreen").Find("CardSlots").Find(packSlotString).childCount > 1)
            {
                // A slot normally holds only its placeholder Text child. A second child is the
                // pack drawn by an earlier call, found by the name set at the end of this loop,
                // and it is destroyed before a new one is instantiated.
                Destroy(gameCanvas.transform.Find("ScreenScroller").Find("MainScreen").Find("CardSlots").Find(packSlotString).Find("packSlotTemplate").gameObject);
            }

            Util.DebugLog(packSlotString + "packLevelVar: " + packLevelVar + "packDateVar: " + packDateVar);

            // A level of 0 means the slot is empty, and only its placeholder Text is shown (see
            // the else branch at the end).
            if (packLevelVar > 0)
            {

                gameCanvas.transform.Find("ScreenScroller").Find("MainScreen").Find("CardSlots").Find(packSlotString).Find("Text").gameObject.SetActive(false);

                //calculate wait until this pack can be opened now from the pack level and arena
                packTime = Util.GetPackOpenNowTime(packLevelVar, packArenaVar);
                packCreditAmount = Util.GetPackOpenNowCredits(packLevelVar); ;

                Util.DebugLog(packSlotString + "date_now: " + dateNow + "packDateVar: " + packDateVar);

                if (packDateVar > 0)
                {
                    // packDateVar now holds the ready time, not the start date. The countdown
                    // fields below use this value.
                    packDateVar = packDateVar + packTime;
                    //if this pack exists in this slot and its opening time is in the past, or opening is forced
                    if (packDateVar <= dateNow || forceOpen)
                    {
                        Util.DebugLog(packSlotString + "ready to open ");

                        // The open prefab's ShopBuyPack receives the pack level and the 1-based
                        // slot number.
                        packSlotPacks[setSlot] = Instantiate(packSlotOpen, gameCanvas.transform.Find("ScreenScroller").Find("MainScreen").Find("CardSlots").Find(packSlotString), false);
                        packSlotPacks[setSlot].transform.GetComponent<ShopBuyPack>().packLevel = packLevelVar;
                        packSlotPacks[setSlot].transform.GetComponent<ShopBuyPack>().packSlot = setSlot + 1;

                        packSlotPacks[setSlot].transform.Find("Text").GetComponent<Text>().text = Translation.GetText("pack-open").ToUpper();

                        if (tutorialMode)
                        {
                            // Set only in tutorial mode, whenever an openable pack is drawn.
                            tutorialHandPack = true;
                        }
                    }
                    else
                    {
                        Util.DebugLog(packSlotString + "counting down pack ");
                        //put count down pack here
                        packSlotPacks[setSlot] = Instantiate(packSlotCountDown, gameCanvas.transform.Find("ScreenScroller").Find("MainScreen").Find("CardSlots").Find(packSlotString), false);
                        packSlotPacks[setSlot].transform.Find("OpenNowText").GetComponent<Text>().text = Translation.GetText("pack-open-now");

                        // These fields describe a single countdown, not one per slot. If several
                        // slots are counting down, they end up pointing at the last one drawn in
                        // the loop.
                        slotPackStart = true;
                        slotPackTimer1 = packDateVar;

                        slotPackLevel = packLevelVar;

                        slotPackCreditAmount = packSlotPacks[setSlot].transform.Find("CreditText").gameObject;
                        slotPackTimerMinuteOutter = packSlotPacks[setSlot].transform.Find("Pack-Timer-Digital").gameObject;
                        slotPackTimerSecondsOutter = packSlotPacks[setSlot].transform.Find("Pack-Timer-Digital-Seconds").gameObject;

                        // In paused display mode, the countdown card is stripped of its clock,
                        // credit, open-now and panel parts, its timers are hidden and its button
                        // is disabled. The immediate timer update below is also skipped.
                        if(slotPackPauseDisplay)
                        {
                            packSlotPacks[setSlot].transform.Find("Panel").gameObject.SetActive(false);

                            slotPackTimerMinuteOutter.SetActive(false);
                            slotPackTimerSecondsOutter.SetActive(false);

                            Destroy(packSlotPacks[setSlot].transform.Find("Clockface").gameObject);
                            Destroy(packSlotPacks[setSlot].transform.Find("CreditImage").gameObject);
                            Destroy(packSlotPacks[setSlot].transform.Find("OpenNowText").gameObject);
                            Destroy(packSlotPacks[setSlot].transform.Find("BackPanelImage").gameObject);

                            slotPackCreditAmount.GetComponent<Text>().text = string.Empty;

                            packSlotPacks[setSlot].GetComponent<Button>().enabled = false;
                        }
                        else
                        {
                            //level 1 packs count down 5 seconds and cannot be opened early
                            if (packLevelVar == 1)
                            {
                                // Removing PackModalController means tapping cannot open the
                                // pay-to-open modal. The timer is then reset to five seconds from
                                // now, ignoring the stored start date.
                                Destroy(packSlotPacks[setSlot].transform.GetComponent<PackModalController>());
                                slotPackTimer1 = dateNow + 5;

                                Destroy(packSlotPacks[setSlot].transform.Find("CreditImage").gameObject);
                                Destroy(packSlotPacks[setSlot].transform.Find("OpenNowText").gameObject);
                                Destroy(packSlotPacks[setSlot].transform.Find("BackPanelImage").gameObject);
                                slotPackCreditAmount.GetComponent<Text>().text = string.Empty;
                            }
                            else
                            {
                                //get seconds
                                float deltaSecs = Mathf.Abs((float)(dateNow - slotPackTimer1));

                                Util.DebugLog("delta left:" + deltaSecs);
                                //get min
                                float mins_left = Mathf.Floor(deltaSecs / 60);

                                Util.DebugLog("mins left:" + mins_left);
                                //one credit per started 10 minutes
                                float skip_left = Mathf.Ceil(mins_left / 10);

                                //at least one credit
                                if (skip_left < 1)
                                {
                                    skip_left = 1;
                                }

                                Util.DebugLog("20 mins left:" + skip_left);

                                slotPackCreditAmount.GetComponent<Text>().text = skip_left.ToString();
                                //show the cost in red when the club can't afford it
                                if (skip_left > gameData.clubData.credits)
                                {
                                    slotPackCreditAmount.GetComponent<Text>().color = Util.HexToColour("FF0000");
                                }

                                // The modal controller receives the level, the 1-based slot and
                                // the same credit cost shown on the card, so the displayed cost
                                // and the charged cost match.
                                packSlotPacks[setSlot].transform.GetComponent<PackModalController>().packLevel = packLevelVar;
                                packSlotPacks[setSlot].transform.GetComponent<PackModalController>().packSlot = setSlot + 1;
                                packSlotPacks[setSlot].transform.GetComponent<PackModalController>().CreditAmount = (int)skip_left;
                            }

                            // Called with the same dateNow so the minute and second texts are
                            // filled from the fields just set.
                            updateslotPackCountDown(dateNow);
                        }
                    }
                }
                else
                {
                    //draw locked pack if the pack date is 0
                    GameObject slotType; 

                    // Tap-to-unlock only when no countdown is running, as worked out before the
                    // loop; otherwise the plain locked card.
                    if (packsAllLocked)
                    {
                        slotType = packSlotUnlock;
                    }
                    else
                    {
                        slotType = packSlotLocked;
                    }

                    packSlotPacks[setSlot] = Instantiate(slotType, gameCanvas.transform.Find("ScreenScroller").Find("MainScreen").Find("CardSlots").Find(packSlotString), false);
                    // Both locked prefabs carry a PackModalController, which receives the 1-based
                    // slot and the level.
                    packSlotPacks[setSlot].transform.GetComponent<PackModalController>().packSlot = setSlot + 1;
                    packSlotPacks[setSlot].transform.GetComponent<PackModalController>().packLevel = packLevelVar;

                    // The arena label stays hidden until the club has at least two tutorial wins.
                    if (!(gameData.clubData.tutorialWins >= 2))
                        packSlotPacks[setSlot].transform.Find("ArenaText").gameObject.SetActive(false);
                    else
                        packSlotPacks[setSlot].transform.Find("ArenaText").GetComponent<Text>().text = Translation.GetText("string-arena") + " " + packArenaVar.ToString();

                    if (packsAllLocked)
                    {
                        Util.DebugLog(packSlotString + "not started opening yet packsAllLocked==true");
                        packSlotPacks[setSlot].transform.Find("StartUnlockImage").Find("Text").GetComponent<Text>().text = Translation.GetText("pack-tap-unlock");
                    }
                    else
                    {
                        Util.DebugLog(packSlotString + "not started opening yet packsAllLocked==false");
                        packSlotPacks[setSlot].transform.Find("Text (1)").GetComponent<Text>().text = Translation.GetText("pack-locked");
                    }
                    packSlotPacks[setSlot].transform.Find("PackLocked-Hour-letter").GetComponent<Text>().text = Translation.GetText("string-time-H");
                    packSlotPacks[setSlot].transform.Find("PackLocked-Sec-letter").GetComponent<Text>().text = Translation.GetText("string-time-sec");

                    // Level 1 packs show their wait in seconds, with the hour fields blanked.
                    // Their modal is removed only while another pack is counting down, so they can
                    // still be started when everything is locked.
                    if (packLevelVar == 1)
                    {
                        //use packtime to display seconds instead of hours
                        if (!packsAllLocked)
                        {
                            Destroy(packSlotPacks[setSlot].transform.GetComponent<PackModalController>());
                        }

                        packSlotPacks[setSlot].transform.Find("PackLocked-Hour").GetComponent<Text>().text = string.Empty;
                        packSlotPacks[setSlot].transform.Find("PackLocked-Hour-letter").GetComponent<Text>().text = string.Empty;

                        packSlotPacks[setSlot].transform.Find("PackLocked-Sec").GetComponent<Text>().text = packTime.ToString();
                    }
                    else
                    {
                        packSlotPacks[setSlot].transform.Find("PackLocked-Sec").GetComponent<Text>().text = string.Empty;
                        packSlotPacks[setSlot].transform.Find("PackLocked-Sec-letter").GetComponent<Text>().text = string.Empty;

                        // packTime is an int, so both divisions truncate. For example, 1800 shows
                        // "30" with the minute letter, and 5400 shows "1" with the hour letter.
                        if (packTime < 3600)
                        {
                            packSlotPacks[setSlot].transform.Find("PackLocked-Hour-letter").GetComponent<Text>().text = Translation.GetText("string-time-Min");
                            packSlotPacks[setSlot].transform.Find("PackLocked-Hour").GetComponent<Text>().text = (packTime / 60).ToString();
                        }
                        else
                        {
                            packSlotPacks[setSlot].transform.Find("PackLocked-Hour").GetComponent<Text>().text = (packTime / 60 / 60).ToString();
                        }
                    }
                }
                // This name is what the Find before the next redraw uses to locate and destroy
                // this pack.
                packSlotPacks[setSlot].name = "packSlotTemplate";
                // The pack image is loaded from the level for every kind of slot prefab.
                packSlotPacks[setSlot].transform.Find("PackImage").GetComponent<PackImageController>().LoadPackImage(packLevelVar);
                // Zeroing anchoredPosition places the new pack exactly on its anchors inside the
                // slot.
                packSlotPacks[setSlot].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }
            else
            {
                // An empty slot only shows its placeholder Text; no prefab is created, and its
                // packSlotPacks entry stays null.
                gameCanvas.transform.Find("ScreenScroller").Find("MainScreen").Find("CardSlots").Find(packSlotString).Find("Text").gameObject.SetActive(true);
            }
        }
    }

    void recreateGameCanvas()
    {
        if (gameCanvas == null)
        {
        }
    }

    /// <summary>
    /// Sets the active state of every tracked tactics and squad card; the lists themselves are not
    /// changed.
    /// </summary>
    public void toggleAllPlayerObjects(bool display)
    {
        for (int x = 0; x < spawnedPlayerCards.Count; x++)
        {
            spawnedPlayerCards[x].SetActive(display);
        }

        for (int x = 0; x < spawnedTacticsCards.Count; x++)
        {
            spawnedTacticsCards[x].SetActive(display);
        }
    }

    /// <summary>
    /// Rebuilds both card lists in gameData.playerData order. Lineup members are looked up as
    /// "tactics" plus the player ID, and all others as "squad" plus the ID.
    /// </summary>
    public void syncSquadSpawnedList()
    {
        PlayerData[] squadPlayerData = gameData.playerData;

        // GameObject.Find only finds active objects, so the previously tracked cards are shown
        // first; otherwise cards hidden by a filter would not be found again.
        toggleAllPlayerObjects(true);

        spawnedPlayerCards.Clear();

        spawnedTacticsCards.Clear();

        for (int i = 0; i < squadPlayerData.Length; i++)
        {
            int tacticsPlayerIndex = Array.IndexOf(gameData.tacticsData.lineup, squadPlayerData[i].playerDataID);

            if (tacticsPlayerIndex >= 0)
            {
                string tacticscardId = "tactics" + squadPlayerData[i].playerDataID.ToString();
                // A name that Find cannot match adds null. This keeps each list position aligned
                // with the running counters in toggleSquadCardsStats.
                spawnedTacticsCards.Add(GameObject.Find(tacticscardId));
            }
            else
            {
                string cardId = "squad" + squadPlayerData[i].playerDataID.ToString();
                spawnedPlayerCards.Add(GameObject.Find(cardId));
            }


        }

    }
    /// <summary>
    /// Sets the position filter to 0 (all) through 4 (forwards). Values above 4 wrap to 0, while a
    /// negative value is stored as-is and leaves the label empty.
    /// </summary>
    public void toggleSquadFilter(int showPlayers, bool redraw)
    {
            if (showPlayers > 4)
            {
                showPlayers = 0;
            }

            squadFilter = showPlayers;
            GameObject ButtonFilter = GameObject.Find("ButtonPosition");
            // Old listeners are cleared before one is added, so each click triggers exactly one
            // cycle step.
            ButtonFilter.GetComponent<Button>().onClick.RemoveAllListeners();


            string buttonLabal = string.Empty;
            string position = Translation.GetText("squad-filter-viewall");

            switch (squadFilter)
            {
                case 0:
                        buttonLabal = Translation.GetText("squad-filter-viewall");
                    break;
                case 1:
                        buttonLabal = Translation.GetText("squad-filter-goalkeepers");
                    break;
                case 2:
                        buttonLabal = Translation.GetText("squad-filter-defenders");
                    break;
                case 3:
                        buttonLabal = Translation.GetText("squad-filter-midfielders");
                    break;
                case 4:
                        buttonLabal = Translation.GetText("squad-filter-forwards");
                    break;
            }

            ButtonFilter.transform.Find("Text").GetComponent<Text>().text = buttonLabal;

            // The lambda reads squadFilter when clicked, so each tap advances one step from the
            // current value: 4 becomes 5, which wraps to 0.
            ButtonFilter.GetComponent<Button>().onClick.AddListener(() => toggleSquadFilter(squadFilter + 1, true));

            if (redraw)
            {
                // redraw is false when only the button needs setting up; otherwise the squad
                // screen is rebuilt for the new filter.
                redrawSquadScreen(false);
            }


    }

    /// <summary>
    /// Flips squad cards between the standard face and the reverse attributes panel. With
    /// PlayerDataID &gt; 0 only that player's card changes and the button is left alone. With
    /// setButtons true, only the button is updated. Both card lists must already be built by
    /// syncSquadSpawnedList.
    /// </summary>
    public void toggleSquadCardsStats(bool showStats, bool setButtons = false, int PlayerDataID = -1)
    {
        PlayerData[] squadPlayerData = gameData.playerData;

        Transform content = GameObject.Find("SquadScreen").transform.Find("ScrollView").Find("Viewport").Find("Content");
        Vector2 sqlpos = squadList.GetComponent<RectTransform>().position;

        int addCardSize = squadPlayerData.Length;

        // A single-card update runs the loop once and never touches the flip button.
        if (PlayerDataID > 0)
        {
            addCardSize = 1;
        }
        else
        {

            GameObject ButtonCardFlip = GameObject.Find("ButtonCardFlip");
            ButtonCardFlip.GetComponent<Button>().onClick.RemoveAllListeners();

            // The button's listener always requests the opposite view, so each tap toggles between
            // the two.
            if (showStats)
            {
                squadViewStats = true;
                ButtonCardFlip.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("squad-view-statistics");

                ButtonCardFlip.GetComponent<Button>().onClick.AddListener(() => toggleSquadCardsStats(false));
            }
            else
            {
                squadViewStats = false;
                ButtonCardFlip.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("squad-view-standard");
                ButtonCardFlip.GetComponent<Button>().onClick.AddListener((() => toggleSquadCardsStats(true)));
            }

            if (setButtons)
            {
                return;
            }
        }

        int bestAttackerAttValue = 0;
        int bestMidfieldPassAttValue = 0;
        int bestDefenderDefValue = 0;
        int bestDefenderPhyValue = 0;
        int bestGKDefValue = 0;
        RectTransform cardBack;
        // Both counters start at -1 and are incremented before use, so the first card of each kind
        // is index 0.
        int tacCnt = -1;
        int mainCnt = -1;

        int i3 = 0;

        for (int i = 0; i < addCardSize; i++)
        {
            if (PlayerDataID > 0)
            {
                // Counts the tactics and squad players that come before the target, so the
                // counters reach the target's index in its list. For example, with [A in lineup, B
                // squad, C target], A gives tacCnt 0, B gives mainCnt 0, and the line after this
                // loop raises mainCnt to 1, which is C's squad card.
                for(int x = 0;x < squadPlayerData.Length; x++)
                {
                    if(squadPlayerData[x].playerDataID == PlayerDataID)
                    {
                        i3 = x;
                        break;
                    }
                    else if (Array.IndexOf(gameData.tacticsData.lineup, squadPlayerData[x].playerDataID) >= 0)
                    {
                        tacCnt++;
                    }
                    else
                    {
                        mainCnt++;
                    }
                }
            }
            else
            {
                i3 = i;
            }

            // The counter for the current player's kind is raised here, in both the full pass and
            // the single-card pass.
            int tacticsPlayerIndex = Array.IndexOf(gameData.tacticsData.lineup, squadPlayerData[i3].playerDataID);
            if (tacticsPlayerIndex >= 0)
            {
                tacCnt++;
            }
            else
            {
                mainCnt++;
            }


            if (showStats)
            {
                // positionID 1 uses the goalkeeper attributes panel; every other position uses the
                // outfield panel.
                if (squadPlayerData[i3].positionID == 1)
                {

                    if (tacticsPlayerIndex >= 0)
                    {
                        spawnedTacticsCards[tacCnt].transform.Find("CardTemplateAttributesGKSquadReverse").gameObject.SetActive(true);
                    }
                    else
                    {
                        spawnedPlayerCards[mainCnt].transform.Find("CardTemplateAttributesGKSquadReverse").gameObject.SetActive(true);
                    }

                }
                else
                {
                    if (tacticsPlayerIndex >= 0)
                    {
                        spawnedTacticsCards[tacCnt].transform.Find("CardTemplateAttributesOutfieldSquadReverse").gameObject.SetActive(true);
                    }
                    else
                    {
                        spawnedPlayerCards[mainCnt].transform.Find("CardTemplateAttributesOutfieldSquadReverse").gameObject.SetActive(true);
                    }

                }

   
                // Tactics cards name their picture child "ImageHolder", while squad cards use
                // "CardTemplate-Image", so the two branches differ only in that name.
                if (tacticsPlayerIndex >= 0)
                {
           

                    spawnedTacticsCards[tacCnt].transform.Find("ImageHolder").gameObject.SetActive(false);
                    spawnedTacticsCards[tacCnt].transform.Find("CardTemplate-Level").gameObject.SetActive(false);
                    spawnedTacticsCards[tacCnt].transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(false);
                    spawnedTacticsCards[tacCnt].transform.Find("Ability1").gameObject.SetActive(false);
                    spawnedTacticsCards[tacCnt].transform.Find("CardTemplate-Position").gameObject.SetActive(false);
                    spawnedTacticsCards[tacCnt].transform.Find("CardTemplate-Fitness").gameObject.SetActive(false);
                }
                else
                {
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-Image").gameObject.SetActive(false);
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-Level").gameObject.SetActive(false);
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(false);
                    spawnedPlayerCards[mainCnt].transform.Find("Ability1").gameObject.SetActive(false);
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-Position").gameObject.SetActive(false);
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-Fitness").gameObject.SetActive(false);
                    // The new-player badge is hidden while stats are shown and is restored in the
                    // standard view.
                    if (squadPlayerData[i3].newPlayer == 1)
                        spawnedPlayerCards[mainCnt].transform.Find("NewCard").gameObject.SetActive(false);
                }


            }
            else
            {

                if (squadPlayerData[i3].positionID == 1)
                {

                    if (tacticsPlayerIndex >= 0)
                    {
                        spawnedTacticsCards[tacCnt].transform.Find("CardTemplateAttributesGKSquadReverse").gameObject.SetActive(false);
                    }
                    else
                    {
                        spawnedPlayerCards[mainCnt].transform.Find("CardTemplateAttributesGKSquadReverse").gameObject.SetActive(false);
                    }



                }
                else
                {
                    if (tacticsPlayerIndex >= 0)
                    {
                        spawnedTacticsCards[tacCnt].transform.Find("CardTemplateAttributesOutfieldSquadReverse").gameObject.SetActive(false);
                    }
                    else
                    {
                        spawnedPlayerCards[mainCnt].transform.Find("CardTemplateAttributesOutfieldSquadReverse").gameObject.SetActive(false);
                    }

                }

                int _playerCardType = PlayerFunctions.GetPlayerCardType(squadPlayerData[i3].rating);

                if (tacticsPlayerIndex >= 0)
                {


                    spawnedTacticsCards[tacCnt].transform.Find("ImageHolder").gameObject.SetActive(true);
                    spawnedTacticsCards[tacCnt].transform.Find("CardTemplate-Level").gameObject.SetActive(true);
                    spawnedTacticsCards[tacCnt].transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(true);
                    spawnedTacticsCards[tacCnt].transform.Find("Ability1").gameObject.SetActive(true);
                    spawnedTacticsCards[tacCnt].transform.Find("CardTemplate-Position").gameObject.SetActive(true);
                    spawnedTacticsCards[tacCnt].transform.Find("CardTemplate-Fitness").gameObject.SetActive(true);
                }
                else
                {
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-Image").gameObject.SetActive(true);
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-Level").gameObject.SetActive(true);
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(true);
                    spawnedPlayerCards[mainCnt].transform.Find("Ability1").gameObject.SetActive(true);
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-Position").gameObject.SetActive(true);
                    spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-Fitness").gameObject.SetActive(true);

                    // For new players, the standard view shows the badge again and hides the level
                    // progress inside the progress bar's cloned child.
                    if (squadPlayerData[i3].newPlayer == 1)
                    {
                        spawnedPlayerCards[mainCnt].transform.Find("NewCard").gameObject.SetActive(true);
                        spawnedPlayerCards[mainCnt].transform.Find("CardTemplate-ProgressBar/" + "CardTemplateProgressBar(Clone)/CardTemplate-LevelProgress").gameObject.SetActive(false); ;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the squad sort order to 0 (position), 1 (card type) or 2 (arena), wrapping values above
    /// 2 to 0. The filter button then cycles through these orders the same way the position filter
    /// does.
    /// </summary>
    public void toggleSquadOrder(int orderPlayers, bool redraw)
    {
        if (orderPlayers > 2)
        {
            orderPlayers = 0;
        }

        // Saved in PlayerPrefs under "squadOrder", so the chosen order persists across sessions.
        PlayerPrefs.SetInt("squadOrder", orderPlayers);

        squadOrder = orderPlayers;
        GameObject ButtonFilter = GameObject.Find("ButtonFilter");
        ButtonFilter.GetComponent<Button>().onClick.RemoveAllListeners();

        string buttonLabal = string.Empty;
        string position = Translation.GetText("squad-order-position");
        switch (squadOrder)
        {
            case 0:
                buttonLabal = Translation.GetText("squad-order-position");
                break;
            case 1:
                buttonLabal = Translation.GetText("card-type");
                break;
            case 2:
                buttonLabal = Translation.GetText("squad-order-arena");
                break;
        }

        ButtonFilter.transform.Find("Text").GetComponent<Text>().text = buttonLabal;

        ButtonFilter.GetComponent<Button>().onClick.AddListener(() => toggleSquadOrder(squadOrder + 1, true));

        // The button image is chosen from the new order value.
        ButtonFilter.transform.Find("Image").GetComponent<CardImageController>().LoadSquadFilterButton(orderPlayers);

        if (redraw)
        {
            redrawSquadScreen(false);
        }
    }
}
