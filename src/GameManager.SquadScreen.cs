/*
 * Builds and refreshes the squad screen, and starts pack slots. drawSquadScreen sets the screen's
 * labels, wires its buttons and creates one card per player. Lineup players go on the tactics
 * pitch and the rest go in the squad list, and then it calls redrawSquadScreen. The redraw fills
 * fitness pips, applies tournament rules and the sort and filter settings, lays squad cards out in
 * a three-column grid and sets the scroll limit. Both methods index the two card lists with
 * counters that advance in player order, so both must see the same player order and lineup.
 * startPackSlot stamps a slot with server-adjusted time and posts it, and its callback copies the
 * returned slot data, recomputes timers and redraws the slots.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using System.Runtime.InteropServices;
using UnityEngine.Purchasing;
using BRITEVEX.Player.PlayerFunctions;
using BRITEVEX.Player;
using Newtonsoft.Json;
using Facebook.Unity;


/**
 * This class is the main controller and is present throughout the game often
 * known as a singleton. In this class there are lots of functions for drawing UI
 * elements, getting data from the server etc. It's best to try and use this class
 * rather than duplicating behaviour (but sometimes I have).
 **/
public partial class GameManager : MonoBehaviour {

	/// <summary>
	/// Refreshes cards already created by drawSquadScreen without creating new ones. It walks the
	/// player array once per ordering pass and counts lineup and non-lineup players separately.
	/// Each count is used as an index into spawnedTacticsCards or spawnedPlayerCards, so the arrays
	/// must line up with the ones used to build the cards.
	/// </summary>
	public void redrawSquadScreen (bool initStatsDisplay=false)
	{
		var playerData = this.gameData.playerData;

        // Both lookups go through the fixed SquadScreen/ScrollView/Viewport/Content hierarchy. If
        // any step of that path is missing, they fail.
        Transform tacticsPitchTemplate = GameObject.Find ("SquadScreen").transform.Find ("ScrollView").Find ("Viewport").Find ("Content").Find("TacticsPitchTemplate");
		squadList = GameObject.Find ("SquadScreen").transform.Find ("ScrollView").Find ("Viewport").Find ("Content").Find("SquadList");
        // World position of the squad list. It is used only when a card wraps onto a new row.
        Vector2 bluebox = squadList.GetComponent<RectTransform>().position;

        // Update squad count
        GameObject.Find("SquadCountText").GetComponent<Text>().text = Translation.GetText("card-collection-found") + ": " + playerData.Length + "/" + this.gameData.allPlayerData.Length;

        // row and rowPlace hold the grid cursor, with three cards per row. They are declared
        // outside the pass loop, so cards from later passes carry on the same grid instead of
        // starting again at the top.
        int row = 0;
		int rowPlace = 0;
        int noPlayers = 0;

		// These are fields, not locals, so they are reset here. cardPosY is read again at the end
		// to size the scroll area.
		cardPosX = 0;
		cardPosY = 0;

        // Cleared by any tournament rule broken by any lineup card. At the end it decides whether
        // Join or JoinDisabled is shown.
        bool tournamentValidSquad = true;
        setShimmerOnUpgradablePlayers (playerData);

        int formationID = gameData.tacticsData.formationID;

        RectTransform cardRectTransform;
        // Declared outside the pass loop, so at most one tutorial hand is placed per redraw, on
        // the first upgradable card met.
        bool tutorialHandSpawned = false;
        float cardHeight = 0f;
        Vector3 gameobjectPos = new Vector3(0f, 0f, 0f);
        int formationSquadLoops = 1;
        int cardTypeID = 0;
        int arenaLevelID = 1;

        // squadOrder picks how many passes run. 1 gives five passes, one per card type 0 to 4. 2
        // gives nine passes, one per arena level 1 to 9. Any other value gives a single pass with
        // no grouping.
        if ( this.squadOrder > 0 )
        {
            if (this.squadOrder == 1) { // card type
                formationSquadLoops = 5;
            }
            else if (this.squadOrder == 2) { //arena level
                formationSquadLoops = 9;
            }
        }
        else
        {
        	formationSquadLoops = 1;
        }

        for (int squadLoop = 0; squadLoop < formationSquadLoops; squadLoop++) {

            if (this.squadOrder == 1) { // card type
                // The switch sets cardTypeID to the pass number, 0 to 4. Any other value falls
                // back to 0.
                switch (squadLoop){
                    case 4:
                        cardTypeID = 4;
                    break;
                    case 3:
                        cardTypeID = 3;
                    break;
                    case 2:
                        cardTypeID = 2;
                    break;
                    case 1:
                        cardTypeID = 1;
                    break;
                    case 0:
                    default:
                        cardTypeID = 0;
                    break;
                }               
            }
            else if (this.squadOrder == 2) { //arena level
                // Passes 0 to 8 map to arena levels 1 to 9.
                arenaLevelID = squadLoop + 1;
            }
            
            this.toggleSquadCardsStats (this.squadViewStats, true);

            // Both counters start at -1 and are raised before use, so the first lineup player uses
            // index 0 and the first squad player also uses index 0.
            int tacticsPlayers = -1;
            int squadPlayers = -1;
            int legendCards = 0;
            int eliteCards = 0;
            int superbCards = 0;
            int standardCards = 0;
            // The counters for legend, elite, superb and standard cards are reset on every pass.
            // They only grow on pass 0, which is the only pass that checks lineup cards.
            int currentFitness = 5;

            for (int i = 0; i < playerData.Length; i++) {
                // IndexOf gives the player's slot in the lineup, or -1 if the player is not in it.
                // The slot number then picks the pitch box named "playerbox" plus the slot.
                int formationPositionOfPlayerCard = System.Array.IndexOf (this.gameData.tacticsData.lineup, playerData [i].playerDataID);

                if (formationPositionOfPlayerCard >= 0) {
                    tacticsPlayers += 1;
                } else {
                    squadPlayers += 1;
                }

                if (formationPositionOfPlayerCard >= 0) {
                    // Lineup cards are only refreshed on the first pass. Later passes only advance
                    // tacticsPlayers, to keep the indexes in step.
                    if (squadLoop == 0) {

                        // The warning is cleared first, so only rules broken on this redraw show
                        // it again.
                        this.spawnedTacticsCards [tacticsPlayers].transform.Find("PlayerWarning").gameObject.SetActive(false);

                        spawnedTacticsCards[tacticsPlayers].GetComponent<PlayerCard>().FillCardBackStats();

                        this.spawnedTacticsCards [tacticsPlayers].transform.Find ("CardTemplate-Fitness").gameObject.SetActive (true);

                        currentFitness = playerData[i].playerFitness;

                        // Enables one pip per fitness point. For example, fitness 3 turns on
                        // FitnessLevel1 to FitnessLevel3 and turns off FitnessLevel4 and
                        // FitnessLevel5. A value of 0 or less shows no pips, and a value of 5 or
                        // more shows all five.
                        for (int z = 0; z < 5; z++) {
                            if (currentFitness > z) {
                                this.spawnedTacticsCards [tacticsPlayers].transform.Find ("CardTemplate-Fitness").Find ("FitnessLevel" + (z + 1)).GetComponent<SpriteRenderer> ().enabled = true;
                            }
                            else {
                                this.spawnedTacticsCards [tacticsPlayers].transform.Find ("CardTemplate-Fitness").Find ("FitnessLevel" + (z + 1)).GetComponent<SpriteRenderer> ().enabled = false;
                            }
                        }

                        // In tournament mode the fitness pips are hidden. Each rule is checked
                        // only when it is set: a positive number, or a non-empty country. A
                        // breaking card wobbles, shows its warning and marks the whole squad
                        // invalid.
                        if (this.tournamentMode) {
                            TournamentTypeData ttd = Tournaments.GetTournamentTypeData(this.tournamentModeTypeID);
                            this.spawnedTacticsCards [tacticsPlayers].transform.Find ("CardTemplate-Fitness").gameObject.SetActive (false);

                            // The rule is a maximum: a player whose arena level is above the
                            // tournament's level breaks it.
                            if (ttd.ruleArenaLevel > 0) {
                                if (playerData [i].arenaLevel > ttd.ruleArenaLevel) {
                                    Tactics.TogglePlayerCardWobble(this.spawnedTacticsCards [tacticsPlayers], true);
                                    tournamentValidSquad = false;

                                    this.spawnedTacticsCards[tacticsPlayers].transform.Find("PlayerWarning").gameObject.SetActive(true);
                                }
                            }

                            if (ttd.ruleCountry.Length > 0) {
                                if (playerData [i].countryDataID != ttd.ruleCountry) {
                                   Tactics.TogglePlayerCardWobble(this.spawnedTacticsCards [tacticsPlayers], true);
                                    tournamentValidSquad = false;

                                    this.spawnedTacticsCards[tacticsPlayers].transform.Find("PlayerWarning").gameObject.SetActive(true);
                                }
                            }

                            // The rule is stored one higher than the card type. A rule of 1 only
                            // accepts card type 0.
                            if (ttd.ruleCardType > 0) {
                                if (PlayerFunctions.GetPlayerCardType (playerData [i].rating) + 1 != ttd.ruleCardType) {
                                    Tactics.TogglePlayerCardWobble(this.spawnedTacticsCards [tacticsPlayers], true);
                                    tournamentValidSquad = false;

                                    this.spawnedTacticsCards[tacticsPlayers].transform.Find("PlayerWarning").gameObject.SetActive(true);
                                }
                            }

                            // A player passes if their position equals the rule or is 1, whatever
                            // the rule says.
                            if (ttd.rulePosition > 0) {
                                if (Util.GetPlayerPosition(playerData [i].positionDescription) != ttd.rulePosition 
                                    && Util.GetPlayerPosition(playerData [i].positionDescription) != 1) {
                                    
                                    Tactics.TogglePlayerCardWobble(this.spawnedTacticsCards [tacticsPlayers], true);
                                    tournamentValidSquad = false;

                                    this.spawnedTacticsCards[tacticsPlayers].transform.Find("PlayerWarning").gameObject.SetActive(true);
                                }
                            }

                            // The counts build up in lineup order, so only the card that takes a
                            // type past its limit is flagged. With ruleMaxLegend at 1, the second
                            // legend in the lineup wobbles and the first does not. A negative
                            // limit turns off the check for that type.
                            switch (PlayerFunctions.GetPlayerCardType (playerData [i].rating)) {
                                case 3:
                                    legendCards++;
                                    if (ttd.ruleMaxLegend >= 0) {
                                        if (legendCards > ttd.ruleMaxLegend) {
                                            Tactics.TogglePlayerCardWobble(this.spawnedTacticsCards [tacticsPlayers], true);
                                            tournamentValidSquad = false;

                                            this.spawnedTacticsCards[tacticsPlayers].transform.Find("PlayerWarning").gameObject.SetActive(true);
                                        }
                                    }
                                    break;
                                case 2:
                                    eliteCards++;
                                    if (ttd.ruleMaxElite >= 0) {
                                        if (eliteCards > ttd.ruleMaxElite) {
                                            Tactics.TogglePlayerCardWobble(this.spawnedTacticsCards [tacticsPlayers], true);
                                            tournamentValidSquad = false;

                                            this.spawnedTacticsCards[tacticsPlayers].transform.Find("PlayerWarning").gameObject.SetActive(true);
                                        }
                                    }
                                    break;
                                case 1:
                                    superbCards++;
                                    if (ttd.ruleMaxSuperb >= 0) {
                                        if (superbCards > ttd.ruleMaxSuperb) {
                                            Tactics.TogglePlayerCardWobble(this.spawnedTacticsCards [tacticsPlayers], true);
                                            tournamentValidSquad = false;

                                            this.spawnedTacticsCards[tacticsPlayers].transform.Find("PlayerWarning").gameObject.SetActive(true);
                                        }
                                    }
                                    break;
                                case 0:
                                    standardCards++;
                                    if (ttd.ruleMaxStandard >= 0) {
                                        if (standardCards > ttd.ruleMaxStandard) {
                                            Tactics.TogglePlayerCardWobble(this.spawnedTacticsCards [tacticsPlayers], true);
                                            tournamentValidSquad = false;

                                            this.spawnedTacticsCards[tacticsPlayers].transform.Find("PlayerWarning").gameObject.SetActive(true);
                                        }
                                    }
                                    break;
                            }
                        }
                        else {
                            // Outside tournaments, the wobble a card may have kept from an earlier
                            // tournament redraw is turned off.
                            Tactics.TogglePlayerCardWobble(this.spawnedTacticsCards [tacticsPlayers], false);
                            this.spawnedTacticsCards [tacticsPlayers].transform.Find ("CardTemplate-Fitness").gameObject.SetActive (true);
                        }

                        this.spawnedTacticsCards[tacticsPlayers].SetActive (true);

                        GameManager gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
                        gameManager.getPlayerImage(this.spawnedTacticsCards[tacticsPlayers].transform.GetComponent<PlayerCard>().PlayerData.playerDataID, this.spawnedTacticsCards [tacticsPlayers].transform.Find ("ImageHolder").Find ("CardTemplate-Image").gameObject, true);

                        // Passing false keeps local layout values, so the card takes its place
                        // inside its pitch box and not at its old world position.
                        this.spawnedTacticsCards[tacticsPlayers].transform.SetParent(tacticsPitchTemplate.Find("playerbox" + formationPositionOfPlayerCard), false);
                        this.spawnedTacticsCards[tacticsPlayers].transform.GetComponent<Button>().enabled = true;

                        cardRectTransform = this.spawnedTacticsCards [tacticsPlayers].transform.GetComponent<RectTransform>();
                        // Offsets the card by half its width and half its height from the parent's
                        // anchor point. The tutorial hand below reads the card's position after
                        // this step.
                        cardRectTransform.anchoredPosition = new Vector2 (cardRectTransform.rect.width / 2f, -cardRectTransform.rect.height / 2f);

                        // The hand is placed over the first lineup card whose player can be
                        // upgraded. It sits 15 units left of its own offset and 10 units below the
                        // card's bottom edge.
                        if (this.tutorialMode && !tutorialHandSpawned) {
                            if (PlayerFunctions.IsUpgradeAvailable(playerData[i].level, playerData[i].rating, playerData[i].levelProgress, playerData[i].retired)){
                                Util.DebugLog("hand to upgrade? " + playerData[i].playerName);
                                this.tutorialHandPlayer = true;

                                GameObject tutorialHandPlayerParent = GameObject.Find ("SquadScreen").transform.Find ("ScrollView").Find ("Viewport").Find ("Content").Find ("Parent-TutorialHand-Player").gameObject;
                                tutorialHandPlayerParent.SetActive(true);
                                cardHeight = this.spawnedTacticsCards [tacticsPlayers].transform.GetComponent<RectTransform>().rect.height;
                                gameobjectPos = this.spawnedTacticsCards [tacticsPlayers].transform.position;
                                tutorialHandPlayerParent.GetComponent<RectTransform>().position = gameobjectPos;

                                RectTransform tutorialHandPlayerRectTransform = tutorialHandPlayerParent.transform.Find("TutorialHand-Player").GetComponent<RectTransform>();
                                tutorialHandPlayerRectTransform.anchoredPosition = new Vector2 (tutorialHandPlayerRectTransform.anchoredPosition.x - 15f, -cardHeight - 10f);

                                tutorialHandSpawned = true;
                            }
                        }
                    }

  
                    // The stats view hides fitness on every pass, after the pass-0 refresh has
                    // turned it back on.
                    if (this.squadViewStats) {
                        this.spawnedTacticsCards [tacticsPlayers].transform.Find ("CardTemplate-Fitness").gameObject.SetActive (false);
                    }
                }
                else {
                    //card is not in the squad
                    spawnedPlayerCards[squadPlayers].GetComponent<PlayerCard>().FillCardBackStats();

                    this.spawnedPlayerCards [squadPlayers].transform.Find ("CardTemplate-Fitness").gameObject.SetActive (true);

                    currentFitness = playerData[i].playerFitness;

                    for (int z = 0; z < 5; z++) {
                        if (currentFitness > z) {
                            this.spawnedPlayerCards [squadPlayers].transform.Find ("CardTemplate-Fitness").Find ("FitnessLevel" + (z + 1)).GetComponent<SpriteRenderer> ().enabled = true;
                        }
                        else {
                            this.spawnedPlayerCards [squadPlayers].transform.Find ("CardTemplate-Fitness").Find ("FitnessLevel" + (z + 1)).GetComponent<SpriteRenderer> ().enabled = false;
                        }
                    }

                    // For squad cards, tournament rules hide the card outright, and continue skips
                    // its layout and the stats block below. Card-type limits are only counted for
                    // lineup cards.
                    if (this.tournamentMode) {
                        this.spawnedPlayerCards [squadPlayers].transform.Find ("CardTemplate-Fitness").gameObject.SetActive (false);

                        TournamentTypeData ttd = Tournaments.GetTournamentTypeData (this.tournamentModeTypeID);

                        if (ttd.ruleArenaLevel > 0) {
                            if (playerData [i].arenaLevel > ttd.ruleArenaLevel) {
                                this.spawnedPlayerCards [squadPlayers].SetActive (false);
                                continue;
                            }
                        }

                        if (ttd.ruleCountry.Length > 0) {
                            if (playerData [i].countryDataID != ttd.ruleCountry) {
                                this.spawnedPlayerCards [squadPlayers].SetActive (false);
                                continue;
                            }
                        }

                        if (ttd.ruleCardType > 0) {
                            if (PlayerFunctions.GetPlayerCardType (playerData [i].rating) + 1 != ttd.ruleCardType) {
                                this.spawnedPlayerCards [squadPlayers].SetActive (false);
                                continue;
                            }
                        }

                        if (ttd.rulePosition > 0) {
                            if (Util.GetPlayerPosition(playerData [i].positionDescription) != ttd.rulePosition
                                && Util.GetPlayerPosition(playerData [i].positionDescription) != 1) {
                                    
                                this.spawnedPlayerCards [squadPlayers].SetActive (false);
                                continue;
                            }
                        }
                    }
                    else {
                        this.spawnedPlayerCards [squadPlayers].transform.Find ("CardTemplate-Fitness").gameObject.SetActive (true);
                    }

                    // Within the current pass, a card is laid out only if it matches the pass's
                    // card type or arena level and the position filter. A squadFilter of 0 lets
                    // every position through. A card that misses the type or arena of this pass is
                    // left untouched, so it keeps whatever an earlier pass did to it.
                    if ((cardTypeID == PlayerFunctions.GetPlayerCardType (playerData [i].rating, playerData [i].retired) && this.squadOrder == 1) || this.squadOrder != 1) { // check if card type matches the squad order we are showing
                        if ((arenaLevelID == playerData [i].arenaLevel && this.squadOrder == 2) || this.squadOrder != 2) { // check if arena level matches the squad order we are showing
                            if (Util.GetPlayerPosition(playerData [i].positionDescription) == this.squadFilter || this.squadFilter == 0) { // check if position matches the squad order we are showing
                                
                                this.spawnedPlayerCards [squadPlayers].SetActive (true);
                                this.spawnedPlayerCards [squadPlayers].transform.GetComponent<Button> ().enabled = true;
                                this.spawnedPlayerCards [squadPlayers].transform.Find ("NewCard").Find ("NewCardText").GetComponent<Text> ().text = Translation.GetText ("new-card").ToUpper ();

                                // Wraps every three cards. For example, the fourth card laid out
                                // raises row to 1, sets cardPosY to -180 and resets rowPlace to 0.
                                // Its x is then 0 and the fifth card's x is 125.
                                if (rowPlace % 3 == 0 && rowPlace > 0) {
                                    row += 1;
                                    cardPosY = -(180 * row);
                                    rowPlace = 0;

                                    cardRectTransform = this.spawnedPlayerCards [squadPlayers].transform.GetComponent<RectTransform> ();
                                    cardRectTransform.anchoredPosition = new Vector2 (bluebox.x + (cardRectTransform.rect.width / 2f), cardPosY - cardRectTransform.rect.height / 2f);
                                }

                                // Columns are 125 units apart and rows 180 units apart. Half the
                                // card's size is added so the card's corner sits at the grid
                                // point.
                                cardPosX = 125 * rowPlace;

                                cardRectTransform = this.spawnedPlayerCards [squadPlayers].transform.GetComponent<RectTransform> ();
                                // SetParent here keeps the world position, unlike the lineup
                                // cards, but the anchored position set just after overrides it.
                                cardRectTransform.SetParent (squadList);
                                cardRectTransform.anchoredPosition = new Vector2 (cardPosX + (cardRectTransform.rect.width / 2f), cardPosY - (cardRectTransform.rect.height / 2f));    

                                // A new card shows its badge in place of the level progress bar.
                                if (playerData[i].newPlayer == 1) {
                                    this.spawnedPlayerCards[squadPlayers].transform.Find("NewCard").gameObject.SetActive(true);
                                    this.spawnedPlayerCards[squadPlayers].transform.Find("CardTemplate-ProgressBar/CardTemplateProgressBar(Clone)/CardTemplate-LevelProgress").gameObject.SetActive(false);
                                }                             

                                // Same tutorial hand as for lineup cards, but with the hand
                                // lowered by half the card's height. Lineup players met earlier in
                                // the array take priority.
                                if (this.tutorialMode && !tutorialHandSpawned) {
                                    if (PlayerFunctions.IsUpgradeAvailable(playerData[i].level, playerData[i].rating, playerData[i].levelProgress, playerData[i].retired)){
                                        Util.DebugLog("hand to upgrade? " + playerData[i].playerName);
                                        this.tutorialHandPlayer = true;
                                        GameObject tutorialHandPlayerParent = GameObject.Find ("SquadScreen").transform.Find ("ScrollView").Find ("Viewport").Find ("Content").Find ("Parent-TutorialHand-Player").gameObject;
                                        tutorialHandPlayerParent.SetActive(true);
                                        cardHeight = this.spawnedPlayerCards [squadPlayers].transform.GetComponent<RectTransform>().rect.height;
                                        gameobjectPos = this.spawnedPlayerCards [squadPlayers].transform.position;
                                        tutorialHandPlayerParent.GetComponent<RectTransform>().position = gameobjectPos;

                                        RectTransform tutorialHandPlayerRectTransform = tutorialHandPlayerParent.transform.Find("TutorialHand-Player").GetComponent<RectTransform>();
                                        tutorialHandPlayerRectTransform.anchoredPosition = new Vector2 (tutorialHandPlayerRectTransform.anchoredPosition.x, cardHeight / -2f);

                                        tutorialHandSpawned = true;
                                    }
                                }

                                rowPlace++;
                                // Counts only squad cards laid out across all passes. Lineup cards
                                // never count toward the "no players" message.
                                noPlayers++;
                            }
                            else {
                                //card does not match the filter
                                this.spawnedPlayerCards [squadPlayers].SetActive (false);
                            }
                        } // card does not match the current arena
                    } //card does not match the current order


                    if (this.squadViewStats) {
                        this.spawnedPlayerCards [squadPlayers].transform.Find ("CardTemplate-Fitness").gameObject.SetActive (false);
                        this.spawnedPlayerCards [squadPlayers].transform.Find ("NewCard").gameObject.SetActive (false);
                    }
                }
            }
        }

        // Shown when no squad card got through the order and position filters, even if the lineup
        // is full.
        if (noPlayers == 0) {
            GameObject.Find ("SquadHeading").transform.Find ("SquadFilterNoPlayerText").gameObject.SetActive (true);  
        }
        else {
            GameObject.Find ("SquadHeading").transform.Find ("SquadFilterNoPlayerText").gameObject.SetActive (false);
        }

        // Join is offered only when no lineup card broke a tournament rule. Outside tournaments
        // both buttons are left as they are.
        if (this.tournamentMode) {
            if (tournamentValidSquad) {
                GameObject.Find ("TacticsPitchTemplate").transform.Find ("Join").gameObject.SetActive (true);
                GameObject.Find ("TacticsPitchTemplate").transform.Find ("JoinDisabled").gameObject.SetActive (false);
            }
            else {
                GameObject.Find ("TacticsPitchTemplate").transform.Find ("Join").gameObject.SetActive (false);
                GameObject.Find ("TacticsPitchTemplate").transform.Find ("JoinDisabled").gameObject.SetActive (true);
            }
        }

        Tactics tactics = GameObject.Find ("GameManager").GetComponent<Tactics> ();
        // Called with the current formation id after the lineup cards are in their pitch boxes.
        tactics.changeFormation(gameData.tacticsData.formationID);

		ScreenController squadScreenController = GameObject.Find ("ScreenScroller").transform.GetComponent<ScreenController> ();
        // The scroll limit is the lowest row's depth plus 200. For example, seven laid-out cards
        // fill rows 0 to 2, so cardPosY is -360 and squadMaxY becomes 560.
        squadScreenController.squadMaxY = Math.Abs(cardPosY) + 200f;

    }

	// This will take all Player Data and create the card game objects for the squad screen
	public void drawSquadScreen (PlayerData[] squadPlayers)
	{
		// Found by object name. It is only used to read whether the tutorial is complete.
		var gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();

		GameObject.Find ("CardCollectionHeadingText").GetComponent<Text>().text = Translation.GetText("card-collection").ToUpper();
		GameObject.Find ("SquadFilterNoPlayerText").GetComponent<Text>().text = Translation.GetText("no-players");

        GameObject.Find("TacticsHeadingText").GetComponent<Text>().text = Translation.GetText("squadscreen-tactics").ToUpper();
		GameObject.Find ("SubsHeading").GetComponent<Text> ().text = Translation.GetText ("squadscreen-substitutes").ToUpper ();
        // The new-feature tag is cleared, and the heading above it is set to the kits label.
        GameObject.Find("GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content/TacticsPitchTemplate/TacticsHeading/Panel/NewFeature-NewText").GetComponent<Text>().text = string.Empty;
        GameObject.Find("GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content/TacticsPitchTemplate/TacticsHeading/Panel/NewFeatureTextHeading").GetComponent<Text>().text = Translation.GetText("string-kits");
        GameObject.Find("MenuGlobals").GetComponent<KitImageController>().DrawKitChooseSquadIcon();

        // The tooltip text is four translated parts with a blank line between each. The tooltip is
        // created once here, and the button's listener only shows it.
        Transform subsButton = GameObject.Find("Subs-InfoButton").transform;
        String subsBaseString = Translation.GetText("tactics-substitutes-info1");
        subsBaseString += "\n\n";
        subsBaseString += Translation.GetText("tactics-substitutes-info2");
        subsBaseString += "\n\n";
        subsBaseString += Translation.GetText("tactics-substitutes-info3");
        subsBaseString += "\n\n";
        subsBaseString += Translation.GetText("tactics-substitutes-info5");
        GameObject subsToolTip = ToolTipController.Instance().CreateToolTip(subsBaseString, subsButton);

        subsButton.GetComponent<Button>().onClick.AddListener(delegate { ToolTipController.Instance().ShowToolTip(subsToolTip, subsButton);});

        GameObject.Find ("TrainingMatchButton").transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("arenaName-Training");

        GameObject chooseKitButton = GameObject.Find("ChooseKitButton");

        GameObject.Find("BoostButton").GetComponent<Button>().onClick.AddListener(() => { this.DrawManagerScreen(gameData.clubData.level); });
        GameObject.Find ("BoostButton").transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("boosts");

        GameObject.Find ("TrainingMatchButton").transform.Find ("Trainingheading").GetComponent<Text>().text = Translation.GetText("arenaName-Training");

        Tactics tactics = GameObject.Find("GameManager").GetComponent<Tactics>();

        // Training, kit choice and deck switching are wired only once the tutorial is complete;
        // otherwise those controls are hidden. Each deck has a normal button and a Dud button, and
        // both switch to the same deck.
        if (gameManager.gameData.clubData.tutorialComplete == 1) {
            GameObject.Find("TrainingMatchButton").GetComponent<Button>().onClick.AddListener(() => { this.ShowTrainingConfirmModal(); });

            // The kit button may be missing from the scene, so it is checked for null in both
            // branches.
            if (chooseKitButton != null){
                chooseKitButton.GetComponent<Button>().onClick.AddListener(() => { ModalController.Instance().ShowChooseKitModal(); });
            }

            GameObject.Find("DeckButton1").GetComponent<Button>().onClick.AddListener(() => { tactics.changeDeck(1); });
            GameObject.Find("DeckButton2").GetComponent<Button>().onClick.AddListener(() => { tactics.changeDeck(2); });
            GameObject.Find("DeckButton3").GetComponent<Button>().onClick.AddListener(() => { tactics.changeDeck(3); });
            GameObject.Find("DeckButton1Dud").GetComponent<Button>().onClick.AddListener(() => { tactics.changeDeck(1); });
            GameObject.Find("DeckButton2Dud").GetComponent<Button>().onClick.AddListener(() => { tactics.changeDeck(2); });
            GameObject.Find("DeckButton3Dud").GetComponent<Button>().onClick.AddListener(() => { tactics.changeDeck(3); });
            tactics.setDeckButtonActive();
        } else {
            GameObject.Find("DeckSelection").gameObject.SetActive(false);
            GameObject.Find("TrainingMatchButton").gameObject.SetActive(false);
            if(chooseKitButton != null){
                chooseKitButton.gameObject.SetActive(false);
            }
        }

        // Without the canvas or its ScreenScroller, the method returns before any card is created,
        // and the redraw is not called.
        if (this.gameCanvas == null) {
            return;
        }

        Transform screenScroller = gameCanvas.transform.Find("ScreenScroller");
        if (screenScroller == null) {
            return;
        }

        Transform tacticsPitchTemplate = GameObject.Find ("SquadScreen").transform.Find ("ScrollView").Find ("Viewport").Find ("Content").Find("TacticsPitchTemplate");
        squadList = GameObject.Find ("SquadScreen").transform.Find ("ScrollView").Find ("Viewport").Find ("Content").Find("SquadList");

        // The arrows pass the current formation id plus or minus one to Tactics. Any range check
        // is left to changeFormation.
        GameObject.Find("FormationButtonLeft").GetComponent<Button>().onClick.AddListener(() => { tactics.changeFormation(this.gameData.tacticsData.formationID - 1); });
        GameObject.Find("FormationButtonRight").GetComponent<Button>().onClick.AddListener(() => { tactics.changeFormation(this.gameData.tacticsData.formationID + 1); });

		// New lists replace the old ones, so any cards from an earlier call are no longer indexed
		// by the redraw.
		spawnedPlayerCards = new List<GameObject> ();
        spawnedTacticsCards = new List<GameObject> ();

        Util.DebugLog("Tactics = " + this.gameData.tacticsData.lineup.Length);
        RectTransform cardRectTransform;
        // create all of the cards game objects
        int formationPositionOfPlayerCard = -1;
        // Separate counters index the two lists, in the same way redrawSquadScreen does with
        // tacticsPlayers and squadPlayers.
        int tacticsPlayersCount = 0;
        int squadPlayersCount = 0 ;
        for (int i = 0; i < squadPlayers.Length; i++) {
            formationPositionOfPlayerCard = System.Array.IndexOf(this.gameData.tacticsData.lineup, squadPlayers[i].playerDataID);

            if (formationPositionOfPlayerCard >= 0) {
                // Lineup players get the tactics card prefab and start in the pitch template.
                // redrawSquadScreen later moves each one into its numbered pitch box.
                spawnedTacticsCards.Add(Instantiate(TacticPlayerCard));

                // The card names include the player id, with a "tactics" or "squad" prefix
                // depending on the list.
                spawnedTacticsCards[tacticsPlayersCount].name = "tactics" + squadPlayers[i].playerDataID;  
                spawnedTacticsCards[tacticsPlayersCount].GetComponent<PlayerCard>().PlayerData = squadPlayers[i];
                spawnedTacticsCards[tacticsPlayersCount].GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.TacticsPlayer);

                spawnedTacticsCards[tacticsPlayersCount].transform.SetParent(tacticsPitchTemplate, false);

                cardRectTransform = this.spawnedTacticsCards[tacticsPlayersCount].transform.GetComponent<RectTransform>();
                cardRectTransform.anchoredPosition = new Vector2(cardRectTransform.rect.width / 2f, -cardRectTransform.rect.height / 2f);

                tacticsPlayersCount++;
            }
            else {
                // Players outside the lineup get the squad card prefab, parented to the squad
                // list. The redraw decides where they sit in the grid or hides them.
                spawnedPlayerCards.Add(Instantiate(this.PlayerCard));

                spawnedPlayerCards[squadPlayersCount].name = "squad" + squadPlayers[i].playerDataID;    
                spawnedPlayerCards[squadPlayersCount].GetComponent<PlayerCard>().PlayerData = squadPlayers[i];
                spawnedPlayerCards[squadPlayersCount].GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.SquadPlayer);

                spawnedPlayerCards[squadPlayersCount].transform.SetParent(squadList, false);

                cardRectTransform = this.spawnedPlayerCards[squadPlayersCount].transform.GetComponent<RectTransform>();
                cardRectTransform.anchoredPosition = new Vector2(cardRectTransform.rect.width / 2f, -cardRectTransform.rect.height / 2f);

                squadPlayersCount++;
            }
        }

        // The redraw then fills fitness, applies tournament rules and filters, and lays out the
        // cards just created.
        this.redrawSquadScreen (true);
    }


    private void ShowTrainingConfirmModal() {

        // The message is two translated parts separated by a blank line.
        string modalMessage = string.Format("{0}{1}{2}{3}", Translation.GetText("match-training-dialog1"), Environment.NewLine, Environment.NewLine, Translation.GetText("match-training-dialog2"));

        // Choosing yes starts the training game through the PhotonMultiplayer component on the
        // Multiplayer object. Choosing no passes no action.
        ModalController.Instance().ShowGenericModal(modalMessage, () => GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().StartTrainingGame(), Translation.GetText("string-yes"), Translation.GetText("string-no"));
    }

	/// <summary>
	/// packSlotReady acts as a lock. It is cleared before the request is sent and only set again in
	/// startPackSlotCallback, so taps made while a request is pending are ignored.
	/// </summary>
	public void startPackSlot(int packSlot){

         if (this.packSlotReady) {

            this.tutorialHandPack = false;

            // Current time in whole seconds since epochStart, moved onto server time by
            // serverTimeDifference.
            int timestamp = (int)(System.DateTime.UtcNow - this.epochStart).TotalSeconds + this.serverTimeDifference;

            // Slots 1 to 4 get the start time stored locally at once, so the redraw can show the
            // slot as started before the server answers. Any other slot number changes no date but
            // is still posted.
            switch (packSlot){
                case 1:
                        this.gameData.clubData.slot1PackDate = timestamp;
                    break;
                case 2:
                        this.gameData.clubData.slot2PackDate = timestamp;
                    break;
                case 3:
                        this.gameData.clubData.slot3PackDate = timestamp;
                    break;
                case 4:
                        this.gameData.clubData.slot4PackDate = timestamp;
                    break;
            }

            // The pause flag is set before the slots are redrawn and stays set until the callback
            // clears it.
            this.slotPackPauseDisplay = true;
                drawPackSlots(0, false);

            this.packSlotReady = false;

            // A new AjaxRequest component is added to this object for each request. The slot
            // number is sent as the "ps" field with the "packstart" action.
            AjaxRequest ajaxRequest = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("postaction", "packstart");
            postData.Add("ps", packSlot+"");
            ajaxRequest.Post(postData, startPackSlotCallback);
         }

    }

    /// <summary>
    /// Handles the server's reply to startPackSlot. The reply body is read as JSON into
    /// PackSlotDataDownload, and the server's slot data replaces the local guess.
    /// </summary>
    public void startPackSlotCallback(UnityWebRequest response){

        string jsonString = response.downloadHandler.text;
        Util.DebugLog(jsonString);
        Util.DebugLog("jsonString" + jsonString);

        // The lock is released before the reply is parsed, so the slots accept taps again even if
        // parsing fails.
        this.packSlotReady = true;
            PackSlotDataDownload slotData = JsonUtility.FromJson<PackSlotDataDownload>(jsonString);
            updatePackSlotData(slotData);

        // The pause flag is cleared and the slots are redrawn from the updated club data.
        this.slotPackPauseDisplay = false;
            drawPackSlots(0, false);
    }

    /// <summary>
    /// Copies only the player-request time and recomputes its timer. updatePackSlotData does the
    /// same as part of a full update.
    /// </summary>
    public void updatePlayerRequestTimer (PackSlotDataDownload slotData) {
        this.gameData.clubData.playerRequestTime = slotData.playerRequestTime;

        // The timer is the request time plus 25200 seconds. For example, a request time of 1000
        // gives 26200.
        this.requestPlayerTimer = this.gameData.clubData.playerRequestTime + 7200 + 18000;

    }
    /// <summary>
    /// Replaces every pack-related date, level and arena in clubData with the server's values, then
    /// derives the countdown timers from the new dates.
    /// </summary>
    public void updatePackSlotData (PackSlotDataDownload slotData) {
        this.gameData.clubData.playerRequestTime = slotData.playerRequestTime;

		this.gameData.clubData.freePackDate = slotData.freePackDate;

        this.gameData.clubData.goalPackLevel = slotData.goalPackLevel;
        this.gameData.clubData.goalPackDate = slotData.goalPackDate;

		this.gameData.clubData.slot1PackDate = slotData.slot1PackDate;
		this.gameData.clubData.slot1PackLevel = slotData.slot1PackLevel;
		this.gameData.clubData.slot1PackArena = slotData.slot1PackArena;

		this.gameData.clubData.slot2PackDate = slotData.slot2PackDate;
		this.gameData.clubData.slot2PackLevel = slotData.slot2PackLevel;
		this.gameData.clubData.slot2PackArena = slotData.slot2PackArena;

		this.gameData.clubData.slot3PackDate = slotData.slot3PackDate;
		this.gameData.clubData.slot3PackLevel = slotData.slot3PackLevel;
		this.gameData.clubData.slot3PackArena = slotData.slot3PackArena;

		this.gameData.clubData.slot4PackDate = slotData.slot4PackDate;
		this.gameData.clubData.slot4PackLevel = slotData.slot4PackLevel;
		this.gameData.clubData.slot4PackArena = slotData.slot4PackArena;

        this.requestPlayerTimer = this.gameData.clubData.playerRequestTime + 7200 + 18000;
		// The free pack has two timers. The first is 43200 seconds after freePackDate and the
		// second is 86400 seconds after it.
		this.freePackTimer1 = this.gameData.clubData.freePackDate + 7200 + 36000;
        this.freePackTimer2 = this.gameData.clubData.freePackDate + 86400;

        // The goal pack timer is 3600 seconds after goalPackDate. goalPackLevel is copied but not
        // used in any timer.
        this.goalPackTimer1 = this.gameData.clubData.goalPackDate + 3600;
    }
}
