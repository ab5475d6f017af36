/*
 * Lays out the team-builder and in-match tactics screens and moves player cards between the pitch,
 * the subs boxes and the squad list. Each method finds the GameManager and its UI objects by name
 * or hierarchy path on every call, so they only work while objects with those exact names exist. A
 * squad swap runs in steps: tacticsSwapPlayer arms the lineup cards and sets swappingPlayerCard, a
 * click runs tacticsDoSwapPlayer to rewrite the lineup and save, and cancelPlayerSwap restores the
 * click handlers and clears the flag. Lineup edits go through GetTacticsData, which prefers the
 * match tactics once they have a lineup. changeFormation is the shared redraw and is called again
 * after slot swaps.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BRITEVEX.Player.PlayerFunctions;

/// <summary>
/// Handles tactics-related functionality for the game
/// </summary>
public class Tactics : MonoBehaviour {

    // Tactics Circles
    public GameObject tacticsCirclePrefab;
    public GameObject matchCirclePrefab;
    /// <summary>
    /// One circle object per lineup slot. changeFormation reuses them across calls and makes a new
    /// array only when the slot count (5 or 7) changes.
    /// </summary>
    private GameObject[] tacticsCircles;

    //Swapping Player
    public static bool swappingPlayerCard = false; //A bool to stop all sorts of clicks while selecting a replacing card
    public static bool showPowerCards = false; //Whether to show power cards instead of the normal sqauds
    public static bool swappingPowerCard = false; //A bool to stop all sorts of clicks while selecting a replacing card
    /// <summary>
    /// playerDataID of the squad card picked in tacticsSwapPlayer. The slot click handlers and
    /// tacticsSwapPlayerIntoSlot read it when the click happens, not when the handler is attached.
    /// </summary>
    private int playerBeingSwapped;
    /// <summary>
    /// True only while tacticsDoSwapPlayer runs; changeDeck ignores deck changes while it is set.
    /// </summary>
    public bool swapInProgress = false;
    /// <summary>
    /// Set by tacticsSwapPlayer to whether the chosen squad player has positionID 1, the case the
    /// code tests as a goalkeeper.
    /// </summary>
    public bool keeperBeingSwapped;

    //We'll save the fitness bars here for use in GetAllFitnessBarTransforms
    private Transform[] fitnessBars;

    //Alternates on each frame the mouse button is held
    private bool clickOnce = true;

    /// <summary>
    /// Formtion arrays
    /// </summary>
    private int tacticsPitchX = 7;
    private int tacticsPitchY = 9;
    /// <summary>
    /// Six formations, indexed by formationID - 1, each giving five [column, row] cells for lineup
    /// slots 0..4. Entry 0 is column 3, row 0 in every formation, which is the slot
    /// tacticsSwapPlayer keeps for positionID 1 players. In a match, slots 5 and 6 get no cell from
    /// this table.
    /// </summary>
    private int[][][] arenaFormations =
    {
        new[] {
            new[] { 3, 0 },
            new[] { 5, 2 },
            new[] { 1, 2 },
            new[] { 3, 5 }, 
            new[] { 3, 8 }
        },

        new[] {
            new[] { 3, 0 },
            new[] { 3, 2 },
            new[] { 5, 5 },
            new[] { 1, 5 },
            new[] { 3, 8 }
        },
        
        new[] {
            new[] { 3, 0 },
            new[] { 5, 2 },
            new[] { 1, 2 },
            new[] { 5, 8 },
            new[] { 1, 8 }
        },
        
        new[] {
            new[] { 3, 0 },
            new[] { 3, 2 },
            new[] { 3, 5 },
            new[] { 5, 8 },
            new[] { 1, 8 }
        },
        
        new[] {
            new[] { 3, 0 },
            new[] { 3, 2 },
            new[] { 5, 8 },
            new[] { 3, 6 },
            new[] { 1, 8 }
        },
        
        new[] {
            new[] { 3, 0 },
            new[] { 5, 2 },
            new[] { 3, 4 },
            new[] { 1, 2 },
            new[] { 3, 8 }
        }
    };

    /// <summary>
    /// Called on first frame
    /// </summary>
    void Start() {

    }

    /// <summary>
    /// Called once per frame.
    /// </summary>
    void Update() {
        // Hides the player drop-down when a click lands on anything except a PlayerCard or its two
        // named card buttons, so clicks on a card leave its menu open.
        if (Input.GetMouseButton(0)) {
            // clickOnce flips every frame the button is held, so the check runs every other frame
            // while held, not once per press. If the button is released right after a frame that
            // ran the check, the next press skips its first frame and acts on the second.
            if(clickOnce) {
                clickOnce = false;
                // Nothing is done when the scene has no EventSystem.
                if(EventSystem.current != null) {
                    // No selected object means the click did not land on selectable UI, so the
                    // drop-down always closes.
                    if(EventSystem.current.currentSelectedGameObject == null) {
                        GameObject.Find("MenuGlobals").GetComponent<PlayerDropDownController>().HideDropDown();
                    } else {
                        if(EventSystem.current.currentSelectedGameObject.GetComponent<PlayerCard>() == null 
                        && EventSystem.current.currentSelectedGameObject.name != "CardTemplateInfoButton"
                        && EventSystem.current.currentSelectedGameObject.name != "CardTemplateUseButton" ) {
                            GameObject.Find("MenuGlobals").GetComponent<PlayerDropDownController>().HideDropDown();
                        }
                    }
                }   
            } else {
                clickOnce = true;
            }
        }
    }

    /// <summary>
    /// If in a match return 7, otherwise (team page) return 5
    /// </summary>
    /// <returns></returns>
    public static int GetNumTacticsPlayers() {
        // Decides by whether an object named MatchCanvas exists, so the answer changes as soon as
        // that canvas appears or goes away. Callers that walk the playerbox children add 2; for
        // example, the team page has 5 + 2 = 7 boxes.
        if (GameObject.Find("MatchCanvas") != null) return 7; else return 5;
    }
        
    /// <summary>
    /// Switch Power Card Deck in view 
    /// </summary>
    public static void switchTacticViewer() {
        Util.DebugLog("switchTacticViewer");
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        
        // Entering the power-card view closes the player drop-down and hides the squad parts.
        // Leaving it closes the power-card drop-down, shows them again and redraws the squad
        // before clearing the flag.
        if(!showPowerCards) {
            GameObject.Find("MenuGlobals").GetComponent<PlayerDropDownController>().HideDropDown();
            gm.tacticsImage.gameObject.SetActive(false);
            gm.subsBench.gameObject.SetActive(false);
            gm.formationWrapper.gameObject.SetActive(false);
            gm.squadList.gameObject.SetActive(false);
            gm.squadHeading.gameObject.SetActive(false);
            gm.squadCollectionHeading.gameObject.SetActive(false);
            showPowerCards = true;
        } else {
            GameObject.Find("MenuGlobals").GetComponent<PowerCardDropDownController>().HideDropDown();
            gm.tacticsImage.gameObject.SetActive(true);
            gm.subsBench.gameObject.SetActive(true);
            gm.formationWrapper.gameObject.SetActive(true);
            gm.squadList.gameObject.SetActive(true);
            gm.squadHeading.gameObject.SetActive(true);
            gm.squadCollectionHeading.gameObject.SetActive(true);
            gm.redrawSquadScreen(false);
            showPowerCards = false;
        }
    
        // The button sound plays in both directions.
        gm.PlayClip(gm.mac.Button1);
    }

    /// <summary>
    /// Set the clicked deck to active, set others to inactive
    /// </summary>
    public void setDeckButtonActive() {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();           
        // All six buttons are hidden first. The switch then shows the live button for the deck in
        // use and the Dud buttons for the other two, so a deckIDInUse outside 1..3 leaves all six
        // hidden.
        GameObject.Find("DeckSelection").transform.Find("DeckButton1").gameObject.SetActive(false);
        GameObject.Find("DeckSelection").transform.Find("DeckButton2").gameObject.SetActive(false);
        GameObject.Find("DeckSelection").transform.Find("DeckButton3").gameObject.SetActive(false);
        GameObject.Find("DeckSelection").transform.Find("DeckButton1Dud").gameObject.SetActive(false);
        GameObject.Find("DeckSelection").transform.Find("DeckButton2Dud").gameObject.SetActive(false);
        GameObject.Find("DeckSelection").transform.Find("DeckButton3Dud").gameObject.SetActive(false);

        switch(gm.gameData.clubData.deckIDInUse)
        {
            case 1:
                GameObject.Find("DeckSelection").transform.Find("DeckButton1").gameObject.SetActive(true);
                GameObject.Find("DeckSelection").transform.Find("DeckButton2Dud").gameObject.SetActive(true);
                GameObject.Find("DeckSelection").transform.Find("DeckButton3Dud").gameObject.SetActive(true);
            break;

            case 2:
                GameObject.Find("DeckSelection").transform.Find("DeckButton2").gameObject.SetActive(true);
                GameObject.Find("DeckSelection").transform.Find("DeckButton1Dud").gameObject.SetActive(true);
                GameObject.Find("DeckSelection").transform.Find("DeckButton3Dud").gameObject.SetActive(true);
            break;

            case 3:
                GameObject.Find("DeckSelection").transform.Find("DeckButton3").gameObject.SetActive(true);
                GameObject.Find("DeckSelection").transform.Find("DeckButton1Dud").gameObject.SetActive(true);
                GameObject.Find("DeckSelection").transform.Find("DeckButton2Dud").gameObject.SetActive(true);
            break;

        }
    }

        /// <summary>
    /// Switchs deck held on screen 
    /// </summary>
    /// <param name="deckID"></param>
   public void changeDeck(int deckID) {
       GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        // Records that tournament mode was on, so it can be turned off while the deck loads and
        // turned back on afterwards.
        bool doTournamentModeFalseTrue = false;

        // Nothing happens during a running swap or when the requested deck is already in use.
        if(!swapInProgress) {

            if(deckID != gm.gameData.clubData.deckIDInUse) {
                // The new deck ID is stored, the buttons are updated and the ID is saved before
                // the lineup is changed.
                gm.gameData.clubData.deckIDInUse = deckID;
                setDeckButtonActive();
                gm.SaveDeckInUse();
                if(gm.tournamentMode) {
                    gm.tournamentMode = false;
                    doTournamentModeFalseTrue = true;
                }

                gm.toggleSquadFilter(0, true);
                gm.toggleSquadCardsStats(false, false, -1);


                // deckID is 1-based, so deck 2 reads tacticsDataDecks[1]. Each slot whose stored
                // player differs from the current one is swapped with saveTactics false, so no
                // save or cancelPlayerSwap runs for each slot. For example, if deck 2 has player
                // 40 in slot 3 and the current lineup has 17 there, the call is
                // tacticsDoSwapPlayer(40, 17, false).
                for (int i = 0; i < (GetNumTacticsPlayers() + 2); i++) {
                    if(gm.gameData.tacticsDataDecks[deckID-1].lineup[i] != gm.gameData.tacticsData.lineup[i])
                    {
                        tacticsDoSwapPlayer(gm.gameData.tacticsDataDecks[deckID-1].lineup[i], gm.gameData.tacticsData.lineup[i], false);
                    }
                }
                //Load new Tactics Data.
                gm.gameData.SetTacticsDataFromDeck(gm.gameData.tacticsDataDecks[deckID-1]);

                // Tournament mode is restored before the redraw, so the squad screen is drawn in
                // that mode.
                if(doTournamentModeFalseTrue) {
                    gm.tournamentMode = true;
                }
                gm.redrawSquadScreen(false);
            }
        }
    }

	/// <summary>
	/// Changes Formation Associated with player
	/// </summary>
	public void changeFormation(int formationID) {
	    // Wraps out-of-range IDs: 7 becomes 1 and 0 becomes 6, so passing the current ID plus or
	    // minus 1 cycles through the six formations.
	    if(formationID > 6) 
			formationID = 1;
		else if(formationID < 1) 
			formationID = 6;
		
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        bool inSeMatch = GameObject.Find("MatchCanvas") != null;

        TacticsData tacticsData;
        // In a match, the data from GetTacticsData is edited. On the team page it is always the
        // club tactics data.
        if(inSeMatch)
            tacticsData = GetTacticsData(gm);
        else
            tacticsData = gm.gameData.tacticsData;
        // Kept from before the change, so the save and sound at the end only happen when the
        // formation really changed. A redraw at the same formation does not save.
        int lastFormation = tacticsData.formationID;

	    tacticsData.formationID = formationID;
        Transform tacticsPanel;

        if(inSeMatch) {
            tacticsPanel = GameObject.Find("MatchCanvas").transform.Find("TacticsCanvas/TacticsBackground/Modal/BottomPanel");
            // A fresh 7-entry array on every match redraw, filled slot by slot in the loop below.
            fitnessBars = new Transform[7];
        } else {
            tacticsPanel = gm.gameCanvas.transform.Find("ScreenScroller")
                                                .Find ("SquadScreen")
                                                .Find ("ScrollView")
                                                .Find ("Viewport")
                                                .Find ("Content")
                                                .Find("TacticsPitchTemplate");
        }
	    
      
        // Formation
        GameObject tacticsPitchFormation = tacticsPanel.Find("FormationPitch").Find("Formation").gameObject;
        // Get size of pitch in pixels
        var PitchSize = tacticsPanel.Find("FormationPitch").Find("Formation").GetComponent<RectTransform>().sizeDelta;
        // Create a variable called pitchUnitSize to be half the dimensions of the pitch
        float pitchMiddleX = PitchSize.x / tacticsPitchX / 2;
        // These are half a grid cell, not half the pitch, so a cell centre is 2 * half * index +
        // half. For example, a 700 by 900 pitch gives 50 and 50, and column 3 is centred at 350.
        float pitchMiddleY = PitchSize.y / tacticsPitchY / 2;
        string playerCardName = string.Empty;
        string appearanceHex = string.Empty;
        Color circleColor;

        //Create circles if they don't exist yet, or they don't have the right number of children
        int numPlayers = GetNumTacticsPlayers();
        // Slot objects are kept across redraws; only a change in slot count makes a new array.
        if(tacticsCircles==null)
            tacticsCircles = new GameObject[numPlayers];
        else if(tacticsCircles.Length!=numPlayers)
            tacticsCircles = new GameObject[numPlayers];

        //Get my player stats from server if MP
        System.Collections.Generic.Dictionary<int, cPlayer> allPlayers = new System.Collections.Generic.Dictionary<int, cPlayer>();
        // Stays empty outside a match; it and allPlayers are only read in the in-match branches.
        int[] lineupShirtIds = new int[0];
        if(inSeMatch) {
            // allPlayers is keyed by shirt ID, and lineupShirtIds is ordered by lineup slot. The
            // freshness step therefore needs every lineup shirt ID to be a key in allPlayers.
            SeController controlScript = GameObject.Find("PitchHolder").GetComponent<SeController>();
            allPlayers = controlScript.GetAllYourTeamPlayers(); //<shirtId, cPlayer>
            lineupShirtIds = gm.gameData.GetShirtIDsForServerLineup(true);
        }

        //Go through each player
        for (int t = 0; t < numPlayers; t++) {
            // For formation arrays of 5x1 (large pitch in arena) only
            if(t < 5) {
                // Cell centre example with half-cells of 50: formation 1 slot 1 is {5, 2}, so box1
                // and TacticsCirclePanel1 go to (550, 250).
                var pos = arenaFormations[formationID-1][t];
	            // Move to tactics defined area
                tacticsPanel.Find("FormationPitch").Find ("Formation").
                    Find("box" + t).GetComponent<RectTransform>().anchoredPosition = new Vector2((pitchMiddleX*2 * pos[0])+ pitchMiddleX, (pitchMiddleY*2 * pos[1])+ pitchMiddleY);

                tacticsPanel.Find("FormationPitch").Find("Formation").
                    Find("TacticsCircles").Find("TacticsCirclePanel" + t).GetComponent<RectTransform>().anchoredPosition = new Vector2((pitchMiddleX*2 * pos[0])+ pitchMiddleX, (pitchMiddleY*2 * pos[1])+ pitchMiddleY);
            }

            // Team page only. Card panel 0 keeps the column centre but uses a fixed y of 5 instead
            // of the row-0 centre. The playerbox is then moved to the panel's world position, so
            // the card inside it follows.
            if(!inSeMatch && t < 5) {
                // Move Players to the box
                var pos = arenaFormations[formationID-1][t];
                // Move to tactics defined area
                if(t == 0) {
                    tacticsPanel.Find("TacticsCards").
                    Find("TacticsCardPanel" + t).GetComponent<RectTransform>().anchoredPosition = new Vector2((pitchMiddleX*2 * pos[0])+ pitchMiddleX, 5);
                } else {
                    tacticsPanel.Find("TacticsCards")
                        .Find("TacticsCardPanel" + t).GetComponent<RectTransform>().anchoredPosition = new Vector2((pitchMiddleX*2 * pos[0])+ pitchMiddleX, (pitchMiddleY*2 * pos[1])+ pitchMiddleY);
                }
                tacticsPanel.Find("playerbox" + t).transform.position = tacticsPanel.Find("TacticsCards")
                        .Find("TacticsCardPanel" + t).transform.position;
            }
            
            // Move Tactics Circle
            if(tacticsCircles[t] == null) {
                if(inSeMatch) {
                    tacticsCircles[t] = Instantiate(matchCirclePrefab, tacticsPitchFormation.transform.Find("box" + t.ToString() ), false);
                } else {
                    tacticsCircles[t] = Instantiate(tacticsCirclePrefab, tacticsPitchFormation.transform.Find("box" + t.ToString() ), false);
                }
            }
            else {
                tacticsCircles[t].transform.SetParent(tacticsPitchFormation.transform.Find("box" + t.ToString() ), false);
            }

            // A linear search of allPlayerData. If no entry matches the slot's ID, rating 0 and
            // retired "N" are used for the colour.
            int playerRating = 0;

            var playerRetired = "N";
            for (int ts = 0; ts < gm.gameData.allPlayerData.Length; ts++) {
                if(gm.gameData.allPlayerData[ts].playerDataID == tacticsData.lineup[t]) {     
                    playerRating = gm.gameData.allPlayerData[ts].rating;
                    playerRetired = gm.gameData.allPlayerData[ts].retired;
                    break;    
                }
            }

            // Name and colour are set in both modes. The colour comes from rating and retired
            // status, not from the slot.
            playerCardName = gm.getPlayerName(tacticsData.lineup[t], string.Empty);
            tacticsCircles[t].transform.Find("Text").GetComponent<Text>().text = playerCardName;
            appearanceHex = PlayerFunctions.GetPlayerCardColour(playerRating,playerRetired);
	    
            circleColor = Util.HexToColour(appearanceHex);
            // Change Colour
            SpriteRenderer spriteRendererImage = tacticsCircles[t].transform.Find("Image").GetComponent<SpriteRenderer>();
            spriteRendererImage.color = circleColor;

            //SE stuff
            if(inSeMatch) {
                // In a match, the level box and all five fitness segments use the same colour as
                // the circle.
                SpriteRenderer spriteRendererLevelbox = tacticsCircles[t].transform.Find("Levelbox").GetComponent<SpriteRenderer>();
                spriteRendererLevelbox.color = circleColor;
                
                //Fitnessbars
                Transform thisFitnessBar = tacticsCircles[t].transform.Find("FitnessPanel");
                fitnessBars[t] = thisFitnessBar;
                for(int f=0; f<5; f++) {
                    thisFitnessBar.transform.Find("FitnessLevel"+f).GetComponent<SpriteRenderer>().color = circleColor;
                }

                //Freshness
                float freshness = allPlayers[lineupShirtIds[t]].freshness; //8/7/23 working
                if(fitnessBars[0] != null) {
                    // levels = (2 * freshness - 1) * 5, so freshness 0.5 or below lights nothing
                    // and 1.0 lights all five. For 0.8, 0.6 * 5 = 3 segments. For 0.75 the value
                    // is 2.5, and Mathf.RoundToInt rounds halves to even, giving 2.
                    float levels = (freshness-(1f-freshness))*5;
                    int levelsRounded = Mathf.Max(0, Mathf.RoundToInt(levels));
                    SpriteRenderer[] toSet = new SpriteRenderer[5];
                    for(int f=0; f<5; f++) {
                        toSet[f] = fitnessBars[t].Find("FitnessLevel"+f).GetComponent<SpriteRenderer>();
                    }
                    if(toSet != null) {
                        // The first levelsRounded segments are turned on and the rest off, so a
                        // bar never keeps segments from an earlier redraw.
                        for(int b = 0; b < levelsRounded; b++) {
                            toSet[b].enabled = true;
                        }
                        for(int f = levelsRounded; f < 5; f++) {
                            toSet[f].enabled = false;
                        }
                    }
                }

	            //Get Player positions and levels
                string playerPosition = string.Empty;
                // Matches the slot against playerData, not allPlayerData. If no player matches,
                // the position text is left empty and the level text is not changed.
                for (int ts = 0; ts < gm.gameData.playerData.Length; ts++) {
                    if (gm.gameData.playerData[ts].playerDataID == tacticsData.lineup[t]) {
                        playerPosition = PlayerFunctions.GetPlayerDescriptionNameShort(gm.gameData.playerData[ts].positionDescription).ToUpper();
                        Text levelText = tacticsCircles[t].transform.Find("Levelbox/LevelText").GetComponent<Text>();
                        levelText.text = gm.gameData.playerData[ts].level.ToString();
                        // Only applies while the club is in a tournament. Rule 2 shows the maximum
                        // level for the player's rating, rule 1 shows 1, and any other rule keeps
                        // the player's own level.
                        if (gm.gameData.clubData.tournamentID > 0) {
                            TournamentTypeData tournamentType = Tournaments.GetTournamentTypeData(gm.gameData.clubData.tournamentTypeID);
                            if (tournamentType.rulePlayerLevels == 2) {
                                levelText.text = PlayerFunctions.GetMaximumLevel(gm.gameData.playerData[ts].rating).ToString();
                            } else if (tournamentType.rulePlayerLevels == 1) {
                                levelText.text = "1";
                            }
                        }
                        break;
                    }
                }
                // An empty string here clears any position text left from an earlier slot
                // assignment.
                tacticsCircles[t].transform.Find("Position").GetComponent<Text>().text = playerPosition;
            }
            //end SE stuff
        }

        // Show formation on SE screen
        if(inSeMatch) {
            Transform tacticsButtonsPanel = GameObject.Find("MatchCanvas").transform.Find("TacticsCanvas/TacticsBackground/Modal/BottomPanel/FormationButtons");
            // Button names are 0-based while formation IDs are 1-based, so formation 1 highlights
            // Formation0. The chosen button gets one colour and the other five get another.
            for(int i = 0, count = 6; i < count; i++) {
                if(i+1 == formationID)
                    tacticsButtonsPanel.Find("Formation"+i).GetComponent<SpriteRenderer>().color = Util.HexToColour("FFE300FF");
                else 
                    tacticsButtonsPanel.Find("Formation"+i).GetComponent<SpriteRenderer>().color = Util.HexToColour("3DA9FFFF");
            }
        }
        else {
            // The formation label is updated on every call; saving and the click sound happen only
            // when the formation changed.
            GameObject.Find("FormationText").GetComponent<Text>().text = Util.getFormationName(formationID);
            if(lastFormation != formationID) {
                gm.SaveTactics();
                gm.PlayClip(gm.mac.Button1);
            }
        }
    }


    /// <summary>
    /// Carries out the player swap in the team builder screen between tactics and squad 
    /// </summary>
    /// <param name="playerIDNew"></param>
    /// <param name="tacticPlayerID"></param>
	public void tacticsDoSwapPlayer(int playerIDNew, int tacticPlayerID, bool saveTactics = true) {
        // Set for the whole swap so changeDeck cannot start another lineup rewrite meanwhile.
        swapInProgress = true;
		// -1 means no box held that card.
		int tacticPlayerHolder = -1;
        int playerToSwapOutHolder = -1;

        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        int lastFormation = GetTacticsData(gm).formationID;

        Transform tacticsPanel = gm.gameCanvas.transform.Find("ScreenScroller")
							.Find ("SquadScreen")
							.Find ("ScrollView")
							.Find ("Viewport")
							.Find ("Content")
							.Find("TacticsPitchTemplate");
            
        Util.DebugLog("new Id: " + playerIDNew + " player being removed: " + tacticPlayerID);

		// Checks the first child of every box, pitch and bench. The lineup is written in place
		// through GetTacticsData: the outgoing player's slot gets the incoming ID, and if the
		// incoming player already holds a box, that slot gets the outgoing ID. For example, with
		// 12 in box 1 and 30 in box 5, swapping 30 for 12 gives lineup[1] = 30 and lineup[5] = 12.
		for(int i = 0; i < GetNumTacticsPlayers() + 2; i++) {
			GameObject atm = tacticsPanel.Find("playerbox" + i.ToString()).GetChild(0).gameObject;
		
		    if(atm.name == "tactics" + tacticPlayerID) {
		        tacticPlayerHolder = i; //holdicg this here solved the problem where it didn't find the player in the box
                Util.DebugLog("Found Box: " + tacticPlayerHolder);
                GetTacticsData(gm).lineup[i] = playerIDNew;
            }

            if(atm.name == "tactics" + playerIDNew) {
                playerToSwapOutHolder = i;
                Util.DebugLog("Found New Box: " + playerToSwapOutHolder);
                GetTacticsData(gm).lineup[i] = tacticPlayerID; 
            }
		}

        // A card found in a box means both players are already in the lineup, so the two cards
        // just trade boxes.
        if(playerToSwapOutHolder >= 0) { // doing a swap between tactics pitch and subs box
            // Order matters. SetParent adds the moved card as the last child, so GetChild(0) in
            // the next step still returns the target box's original card, which is then moved into
            // the emptied box.
            tacticsPanel.Find("playerbox" + tacticPlayerHolder.ToString()).GetChild(0).transform.SetParent(tacticsPanel.Find("playerbox" + playerToSwapOutHolder.ToString()), false);
            tacticsPanel.Find("playerbox" + playerToSwapOutHolder.ToString()).GetChild(0).transform.SetParent(tacticsPanel.Find("playerbox" + tacticPlayerHolder.ToString()), false);
        }
        else // doing a sswwaapp player into tacticsPitch
        {   
            // Otherwise the incoming player comes from the squad list. Both cards are destroyed
            // and rebuilt in the opposite form: the outgoing player becomes a squad card, and the
            // incoming player becomes a tactics card.
            RectTransform rectTran;
            int playerIndex = 0; 
            int fitness = 5;
            for (int pi = 0; pi < gm.gameData.playerData.Length; pi++) {
                if (gm.gameData.playerData[pi].playerDataID == tacticPlayerID) {

                    string playerTacticName = "tactics"+gm.gameData.playerData[pi].playerDataID.ToString();
                    GameObject playerTacticGO = GameObject.Find(playerTacticName);
                    // Destroy only takes effect at the end of the frame. Renaming first stops a
                    // GameObject.Find for "tactics" or "squad" names later in this frame from
                    // returning the dying card.
                    playerTacticGO.name = "dieCard"+playerTacticName;
                    Destroy(playerTacticGO);
                    
                    //add to new list
                    gm.spawnedPlayerCards.Add(Instantiate(gm.PlayerCard));
                    // The new card is always the last one in the list, so its index is Count - 1.
                    playerIndex = gm.spawnedPlayerCards.Count -1;
                    gm.spawnedPlayerCards[playerIndex].name = "squad"+gm.gameData.playerData[pi].playerDataID.ToString();

                    gm.spawnedPlayerCards[playerIndex].GetComponent<PlayerCard>().PlayerData = gm.gameData.playerData[pi];
                    gm.spawnedPlayerCards[playerIndex].GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.SquadPlayer, false);
                    gm.spawnedPlayerCards[playerIndex].GetComponent<PlayerCard>().toggleIndividualCardStats();

                    gm.spawnedPlayerCards[playerIndex].transform.Find("CardTemplate-Fitness").gameObject.SetActive(true);
                    fitness = gm.gameData.playerData[pi].playerFitness;
                    // playerFitness lights segments FitnessLevel1 up to FitnessLevel(fitness);
                    // these names are 1-based, unlike the 0-based names on match circles. Fitness
                    // 3 turns 1 to 3 on and 4 to 5 off, and fitness 0 turns all five off.
                    for (int f = 0; f < 5; f++) {
                        if(fitness > f)
                        {
                            gm.spawnedPlayerCards[playerIndex].transform.Find("CardTemplate-Fitness").Find("FitnessLevel" + (f+1)).GetComponent<SpriteRenderer>().enabled = true;
                        }
                        else
                        {
                            gm.spawnedPlayerCards[playerIndex].transform.Find("CardTemplate-Fitness").Find("FitnessLevel" + (f+1)).GetComponent<SpriteRenderer>().enabled = false;
                        }
                    }

                    gm.spawnedPlayerCards[playerIndex].transform.SetParent(gm.squadList, false);

                    rectTran = gm.spawnedPlayerCards[playerIndex].transform.GetComponent<RectTransform>();
                    // Moves the card half its width right and half its height down from its anchor
                    // point in the new parent.
                    rectTran.anchoredPosition = new Vector2(rectTran.rect.width/2, -rectTran.rect.height/2);
                }
                if (gm.gameData.playerData[pi].playerDataID == playerIDNew) {
                    string playerCardName = "squad"+gm.gameData.playerData[pi].playerDataID.ToString();
                    GameObject playerCardSquadGO = GameObject.Find(playerCardName);
                    playerCardSquadGO.name = "dieCard"+playerCardName;
                    Destroy(playerCardSquadGO);
                    
                    //add to new list
                    gm.spawnedTacticsCards.Add(Instantiate(gm.TacticPlayerCard));
                    playerIndex = gm.spawnedTacticsCards.Count -1;
                    gm.spawnedTacticsCards[playerIndex].name = "tactics"+gm.gameData.playerData[pi].playerDataID.ToString();

                    gm.spawnedTacticsCards[playerIndex].GetComponent<PlayerCard>().PlayerData = gm.gameData.playerData[pi];
                    gm.spawnedTacticsCards[playerIndex].GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.TacticsPlayer, false);
                    gm.spawnedTacticsCards[playerIndex].GetComponent<PlayerCard>().toggleIndividualCardStats();

                    gm.spawnedTacticsCards[playerIndex].transform.Find("CardTemplate-Fitness").gameObject.SetActive(true);
                    fitness = gm.gameData.playerData[pi].playerFitness;
                    for (int f = 0; f < 5; f++) {
                        if(fitness > f)
                        {
                            gm.spawnedTacticsCards[playerIndex].transform.Find("CardTemplate-Fitness").Find("FitnessLevel" + (f+1)).GetComponent<SpriteRenderer>().enabled = true;
                        }
                        else
                        {
                            gm.spawnedTacticsCards[playerIndex].transform.Find("CardTemplate-Fitness").Find("FitnessLevel" + (f+1)).GetComponent<SpriteRenderer>().enabled = false;
                        }
                    }

                    // The new tactics card goes under the tactics panel itself, not under a
                    // playerbox.
                    gm.spawnedTacticsCards[playerIndex].transform.SetParent(tacticsPanel, false);

                    rectTran = gm.spawnedTacticsCards[playerIndex].transform.GetComponent<RectTransform>();
                    rectTran.anchoredPosition = new Vector2(rectTran.rect.width/2, -rectTran.rect.height/2);   
                }
            }
            // The squad list is shown and the spawned-card lists are synced once, after both
            // replacements.
            gm.squadList.gameObject.SetActive(true);
            gm.syncSquadSpawnedList();
            
        }
        // When called with saveTactics false, as changeDeck does, there is no save and swap mode
        // is not ended. Otherwise the tactics are saved and cancelPlayerSwap restores the screen.
        if(saveTactics) {
            //sorting out icons after use
	    	gm.SaveTactics();
	        cancelPlayerSwap();
        }
        // Cleared last, after the save and cleanup.
        swapInProgress = false;
	}

    /// <summary>
    /// Swaps players in the team builder screen between tactics and subs bench 
    /// </summary>
    public void tacticsSwapPlayersInSlots(int requestingSwapElementID, int swappingElementID) {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        int lastFormation = GetTacticsData(gm).formationID;
        // Cards are only moved when the game canvas exists, but the lineup entries below are
        // always swapped.
        if(gm.gameCanvas != null) {
            Transform tacticsPanel = gm.gameCanvas.transform.Find("ScreenScroller")
                                                .Find ("SquadScreen")
                                                .Find ("ScrollView")
                                                .Find ("Viewport")
                                                .Find ("Content")
                                                .Find("TacticsPitchTemplate");


            // Same ordering as in tacticsDoSwapPlayer: the second move's GetChild(0) finds the
            // original occupant, because the card moved in first becomes the last child.
            tacticsPanel.Find("playerbox" + requestingSwapElementID.ToString()).GetChild(0).transform.SetParent(tacticsPanel.Find("playerbox" + swappingElementID.ToString()), false);
            tacticsPanel.Find("playerbox" + swappingElementID.ToString()).GetChild(0).transform.SetParent(tacticsPanel.Find("playerbox" + requestingSwapElementID.ToString()), false);
        }
        // Both IDs are read before either write. For example, swapping slots 2 and 6 with
        // lineup[2] = 8 and lineup[6] = 21 leaves 21 in slot 2 and 8 in slot 6.
        int idHolder = GetTacticsData(gm).lineup[requestingSwapElementID];
        int idHolder2 = GetTacticsData(gm).lineup[swappingElementID];
        
        
        GetTacticsData(gm).lineup[requestingSwapElementID] = idHolder2;
        GetTacticsData(gm).lineup[swappingElementID] = idHolder;

        // Redrawing at the unchanged formation updates circle names and colours. changeFormation
        // does not save when the formation is the same, so the save follows explicitly.
        changeFormation(lastFormation); // Done to redraw tactics circles.

        gm.SaveTactics();

    }

    /// <summary>
    /// Swaps the player being swapped into the given lineup slot
    /// </summary>
    /// <param name="boxToSwapTo"></param>
    public void tacticsSwapPlayerIntoSlot(int boxToSwapTo) {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Needs tacticsSwapPlayer to have set playerBeingSwapped first. The current occupant of
        // the box is swapped out with the default save.
        int tacticPlayer = GetTacticsData(gm).lineup[boxToSwapTo];
        tacticsDoSwapPlayer(playerBeingSwapped, tacticPlayer);
    }

    /// <summary>
    /// Starts swapping a squad player into the tactics lineup
    /// </summary>
    /// <param name="playerData"></param>
    /// <param name="lastPlayerID"></param>
	public void tacticsSwapPlayer (PlayerData playerData, int lastPlayerID) {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        int lastFormation = GetTacticsData(gm).formationID;

        Transform tacticsPanel = gm.gameCanvas.transform.Find("ScreenScroller")
                                .Find ("SquadScreen")
                                .Find ("ScrollView")
                                .Find ("Viewport")
                                .Find ("Content")
                                .Find("TacticsPitchTemplate");  

        // Activate swap box
        gm.swapList.gameObject.SetActive(true);

        // Allow user to cancel swap
        GameObject.Find("SwapList").GetComponent<Button>().onClick.RemoveAllListeners();
        GameObject.Find("SwapList").GetComponent<Button>().onClick.AddListener(() => {
            cancelPlayerSwap();
        }); 


        playerBeingSwapped = playerData.playerDataID;

        // Go thought players in tactics
        for (int b = 0, box = GetNumTacticsPlayers()+2; b < box; b++) {
            GameObject atm;
            atm = tacticsPanel.Find("playerbox" + b.ToString()).GetChild(0).gameObject;
            atm.GetComponent<Button>().onClick.RemoveAllListeners();
            // A per-iteration local holds each box's player, so every handler swaps with its own
            // box. The incoming ID is read from playerBeingSwapped when the click happens.
            int tacticsPlayerDataID = atm.GetComponent<PlayerCard>().PlayerData.playerDataID;

            // Player swap 
            if((playerData.positionID == 1 && b == 0) || (playerData.positionID != 1 && b > 0)) {
                atm.GetComponent<Button>().onClick.AddListener(() => {
                    tacticsDoSwapPlayer(playerBeingSwapped, tacticsPlayerDataID);
                });

                // Test for goalkeeper
                if(playerData.positionID == 1) {
                    keeperBeingSwapped = true;
                }
                else  {
                    keeperBeingSwapped = false;   
                }

                // Animate green outline on all selectable players
                // Swappable
                TogglePlayerCardWobble(atm, true); 
            } else {
                atm.GetComponent<Button>().onClick.AddListener(() => {
                    tacticsNoSwapPlayer();
                });
            }

        }

        // Animate player being moved
        GameObject playerSquadObject = GameObject.Find("squad"+playerData.playerDataID.ToString());
        // The picked card's button is cleared and disabled so it cannot be clicked again while it
        // sits in SwapBox.
        playerSquadObject.transform.GetComponent<Button>().onClick.RemoveAllListeners();
        playerSquadObject.transform.GetComponent<Button>().enabled = false;
        gm.getPlayerImage(playerSquadObject.transform.GetComponent<PlayerCard>().PlayerData.playerDataID, playerSquadObject.transform.Find("CardTemplate-Image") .gameObject, true);
        playerSquadObject.transform.SetParent(GameObject.Find("SwapBox").transform, false);

        RectTransform playerRect = playerSquadObject.transform.GetComponent<RectTransform>();
        playerRect.anchoredPosition = new Vector2(playerRect.rect.width/2, -playerRect.rect.height/2);

        Vector2 chPosition = GameObject.Find("SwapBox").GetComponent<RectTransform>().position;
        // The ScreenController's squadMaxY is set to the SwapBox's absolute world y plus 100.
        GameObject.Find("ScreenScroller").transform.GetComponent<ScreenController>().squadMaxY = (System.Math.Abs(chPosition.y) + 100);

        // Hide squad card list
        gm.squadList.gameObject.SetActive(false); 
        gm.squadHeading.gameObject.SetActive(false);
        gm.squadCollectionHeading.gameObject.SetActive(false);

        // Hide Deck List
        tacticsPanel.Find("DeckSelection").gameObject.SetActive(false);

        // User is swapping player
        swappingPlayerCard = true;
	}

    /// <summary>
    /// Shows a toast explaining that this player can't be swapped here
    /// </summary>
    public void tacticsNoSwapPlayer() {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        // The message comes from the "tactics-goalkeeper" translation key.
        gm.ShowToast(Translation.GetText("tactics-goalkeeper"));
    }

    /// <summary>
    /// Turns the wobble animation of a player card on or off
    /// </summary>
    /// <param name="cardObject"></param>
    /// <param name="wobbleOn"></param>
    public static void TogglePlayerCardWobble(GameObject cardObject, bool wobbleOn) {
        // Needs an Animator on the card; WobbleFloat is set to 1 to start the wobble and 0 to stop
        // it.
        Animator animator = cardObject.GetComponent<Animator>();
        if (wobbleOn)
        {
            animator.SetFloat("WobbleFloat", 1);
        }
        else
        {
            animator.SetFloat("WobbleFloat", 0);
        }
    }

    /// <summary>
    /// Uses animation clip to grow and shrink
    /// </summary>
    /// <param name="cardObject"></param>
    /// <param name="growOn"></param>
    public static void TogglePlayerCardGrow(GameObject cardObject, bool growOn, float size = 1)
    {
        // On sets GrowFloat to size and DefaultFloat to 0; for example, size 1.5 gives GrowFloat
        // 1.5. Off sets GrowFloat to 0 and DefaultFloat to 1.
        Animator animator = cardObject.GetComponent<Animator>();
        if (growOn)
        {
            animator.SetFloat("GrowFloat", 1 * size);
            animator.SetFloat("DefaultFloat", 0);
        }
        else
        {
            animator.SetFloat("GrowFloat", 0);
            animator.SetFloat("DefaultFloat", 1);
        }
    }
    /// <summary>
    /// Ends a player swap and restores the squad screen
    /// </summary>
	public static void cancelPlayerSwap() {
        // Static and based only on scene lookups, so it can be called from button handlers and
        // from tacticsDoSwapPlayer alike.
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        // Show squad card
        gm.squadList.gameObject.SetActive(true);
        gm.squadHeading.gameObject.SetActive(true);
        gm.squadCollectionHeading.gameObject.SetActive(true);

        Transform tacticsPanel = gm.gameCanvas.transform.Find("ScreenScroller")
                                        .Find ("SquadScreen")
                                        .Find ("ScrollView")
                                        .Find ("Viewport")
                                        .Find ("Content")
                                        .Find("TacticsPitchTemplate");  

        // Show Deck list
        if(gm.gameData.clubData.tutorialWins >= 2) {
            tacticsPanel.Find("DeckSelection").gameObject.SetActive(true);
        }

        // Go thought tactics cards
        for (int s = 0, box = gm.spawnedTacticsCards.Count; s < box; s++) {
            int atm = s;
            gm.spawnedTacticsCards[s].GetComponent<Button>().onClick.RemoveAllListeners();
            gm.spawnedTacticsCards[s].GetComponent<PlayerCard>().AddSquadPlayerOptsOnClick();
        }

        int lastFormation = GetTacticsData(gm).formationID;

        // Go thought players in tactics 
        for (int b = 0; b < GetNumTacticsPlayers() + 2; b++) {
            GameObject atm = tacticsPanel.Find("playerbox" + b.ToString()).GetChild(0).gameObject;  
            
            // Less player nfo
            TogglePlayerCardWobble(atm, false); // Set everything back to normal becacuse we are not swapping anymore
        }
        GameObject swapBox = GameObject.Find("SwapBox");

        // An empty SwapBox means the picked card was dragged away and is now the first child of
        // MovingCard. Its sorting order and the "Tactics" sorting layer are reset before it goes
        // back to the squad list.
        if(swapBox.transform.childCount == 0) {
            // Animate player being moved
            GameObject movingCard = GameObject.Find("MovingCard");

            // Reset Card to front colour sorting order and layername
            movingCard.transform.GetChild(0).transform.Find("CardTemplate-Background").GetComponent<SpriteRenderer>().sortingOrder = 6;
            SpriteRenderer[] movingCardSpriteRenderers = movingCard.transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
            foreach (var picture in movingCardSpriteRenderers)
            {
                picture.sortingLayerName = "Tactics";
            }
            
            movingCard.transform.GetChild(0).GetComponent<PlayerCard>().AddSquadPlayerOptsOnClick();
            movingCard.transform.GetChild(0).GetComponent<Button>().enabled = true;
            movingCard.transform.GetChild(0).SetParent(gm.squadList, false);
        } else {
            //Return playerCard to squadList
            GameObject playerCardTactics = swapBox.transform.GetChild(0).gameObject;
            playerCardTactics.GetComponent<PlayerCard>().AddSquadPlayerOptsOnClick();
            playerCardTactics.GetComponent<Button>().enabled = true;
            playerCardTactics.transform.SetParent(gm.squadList, false);
        }

        // Dragging is stopped after the card has been moved out of SwapBox or MovingCard.
        swapBox.GetComponent<SwappableCard>().StopDraggingCard();

        gm.toggleAllPlayerObjects(true);
        gm.redrawSquadScreen(false);

        // Hide swap box
        gm.swapList.gameObject.SetActive(false);

        // Player swap is now over
        swappingPlayerCard = false;
	}

    /// <summary>
    /// Returns the match tactics data if it has a lineup, otherwise the club's tactics data
    /// </summary>
    /// <param name="gm"></param>
    /// <returns></returns>
    public static TacticsData GetTacticsData(GameManager gm) {
        // Match tactics win whenever their lineup array is non-null, even if it is empty. Callers
        // write into the lineup array of the returned value.
        if (gm.gameData.matchTacticsData.lineup!=null) return gm.gameData.matchTacticsData;
        return gm.gameData.tacticsData;
    }

    /// <summary>
    /// Gets tranforms of all 7 fitnessbars, even though the 7th has never been used
    /// This is used in SubsScreen.cs
    /// </summary>
    /// <returns></returns>
    public Transform[] GetAllFitnessBarTransforms() {
        // Returns the field itself, which is null before the first match redraw. Each match redraw
        // makes a new array, so an array returned earlier does not see later updates.
        return fitnessBars;
    }
}
