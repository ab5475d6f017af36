/*
 * Fills a player card's visuals from the inherited PlayerData, and the PlayerCardType passed to
 * FillPlayerCard decides which parts are filled. FillPlayerCard branches on that type. It calls
 * SetCardColour (background and panel tint from the rating tier) and FillCardData (name, position,
 * level, abilities, image). Squad and tactics cards also get FillCardBackStats for the
 * reverse-side attribute panels. A click handler is then wired by type. toggleIndividualCardStats
 * later switches a card between its front elements and that reverse panel, following
 * GameManager.squadViewStats. Nearly every step finds the "GameManager" object and the card's
 * children by fixed names, so the card prefab must contain the children each type uses.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerCard : Player {

    /// <summary>
    /// Set by FillPlayerCard from its type argument, then read by the later branches of that same
    /// call.
    /// </summary>
    public PlayerCardType cardType;
    /// <summary>
    /// Cached once in Start, but the other methods each look up the GameManager again into their
    /// own locals.
    /// </summary>
    GameManager gm;
	System.Random playerRand = new System.Random();
	
    // Use this for initialization
    public void Start() {
        // If no object named "GameManager" exists, GameObject.Find returns null and the
        // GetComponent call throws.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Registers this card's GameObject in the manager's playerCards list; Unity runs Start
        // once per component, so each card adds itself once.
        gm.playerCards.Add(gameObject);
    }

    /// <summary>
    /// Normal is not named in any branch below, so it takes the general path: SetCardColour,
    /// FillCardData and AddPlayerProgressBar, then AddPlayerModalOnClick as the click handler.
    /// </summary>
    public void FillPlayerCard() {
        FillPlayerCard(PlayerCardType.Normal);
    }

    /// <summary>
    /// Three top-level paths: summary cards get only background, name, image and tint; donation and
    /// small-template cards add a top-panel tint and, for the small template, a click handler; all
    /// other types go through FillCardData with extra per-type steps.
    /// </summary>
    public void FillPlayerCard(PlayerCardType type, bool smallVersion=false){
        cardType = type;
        // A summary card never calls FillCardData, so position, level and ability slots are left
        // as the prefab has them.
        if (cardType == PlayerCardType.SummaryCard){
            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            // The tier comes from rating and retired status; SetCardColour on the next steps
            // computes the same tier and loads the same background image again.
            int cardTypeType = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType(PlayerData.rating, PlayerData.retired);
            transform.Find("CardTemplate-Background").GetComponent<CardImageController>().LoadCardTypeImage(cardTypeType);
            transform.Find("CardTemplate-Name").GetComponent<Text>().text = gm.getPlayerName(PlayerData.playerDataID);
            gm.getPlayerImage(PlayerData.playerDataID, gameObject.transform.Find("CardTemplate-Image").gameObject, true, false);
			SetCardColour();
        }
        else if (cardType == PlayerCardType.DonationCard || cardType == PlayerCardType.SmallCardTemplate){
            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            int cardTypeType = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType(PlayerData.rating, PlayerData.retired);          
            transform.Find("CardTemplate-Background").GetComponent<CardImageController>().LoadCardTypeImage(cardTypeType);
            Color cardCol = GetCardColour();
            if (cardType == PlayerCardType.SmallCardTemplate)
            {
                transform.Find("SmallTopPanel").GetComponent<Image>().color = cardCol;
            }
            transform.Find("CardTemplate-Name").GetComponent<Text>().text = gm.getPlayerName(PlayerData.playerDataID);
            gm.getPlayerImage(PlayerData.playerDataID, gameObject.transform.Find("CardTemplate-Image").gameObject, true, false);
						SetCardColour();
            if (cardType == PlayerCardType.SmallCardTemplate) {
                // The small template gets its click handler here because the handler chain below
                // adds nothing for it.
                AddPlayerModalOnClick();
            }
        }		
        else{
            // Pack cards set the inherited packPlayer flag after filling data and before the
            // progress bar is added.
            if (cardType == PlayerCardType.PackPlayer) {
                SetCardColour();
                FillCardData();
                packPlayer = true;
                AddPlayerProgressBar();
            }
            else if (cardType == PlayerCardType.MultiplayerLineup){
                SetCardColour();
                FillCardData();
                // Shows up to five fitness pips, FitnessLevel1 to FitnessLevel5. For playerFitness
                // 3, pips 1–3 are enabled and 4–5 disabled; a value of 5 or more enables all five,
                // and 0 or less disables all.
                if (transform.Find("CardTemplate-Fitness") != null){
                    for (int i = 0; i < 5; i++){
                        if (PlayerData.playerFitness > i) {
                            transform.Find("CardTemplate-Fitness").Find("FitnessLevel" + (i+1)).GetComponent<SpriteRenderer>().enabled = true;                        
                        }
                        else {
                            transform.Find("CardTemplate-Fitness").Find("FitnessLevel" + (i+1)).GetComponent<SpriteRenderer>().enabled = false;                            
                        }
                    }
                }
                GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
                // A tournamentID above 0 means the club is in a tournament; its type's
                // rulePlayerLevels then replaces the level text that FillCardData wrote.
                if (gm.gameData.clubData.tournamentID > 0) {
                    TournamentTypeData ttd = Tournaments.GetTournamentTypeData(gm.gameData.clubData.tournamentTypeID);
                    if (ttd.rulePlayerLevels > 0) {
                        string txt = string.Empty;
                        // Rule 2 shows the maximum level for the player's rating, and rule 1
                        // always shows level 1. Any other positive rule leaves txt empty, which
                        // blanks the level text.
                        if (ttd.rulePlayerLevels == 2) {
                            txt = Translation.GetText("level-short") + " " + BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetMaximumLevel(PlayerData.rating);
                        } else if (ttd.rulePlayerLevels == 1) {
                            txt = Translation.GetText("level-short") + " " + 1;
                        }
                        // The null check covers only the Text component; the "CardTemplate-Level"
                        // child itself must exist or Find returns null and the call throws.
                        if (transform.Find("CardTemplate-Level").GetComponent<Text>() != null) {
                            transform.Find("CardTemplate-Level").GetComponent<Text>().text = txt;
                        }
                    }
                }
            }
            else {
				SetCardColour();
				FillCardData();
                AddPlayerProgressBar();
			}
            // Only squad and tactics cards have their reverse-side attribute panel filled.
            if (cardType == PlayerCardType.SquadPlayer || cardType == PlayerCardType.TacticsPlayer){
                FillCardBackStats();
            }
            // Upgrade cards were filled through the general branch above, so their footer, level
            // and progress bar are hidden after being set up.
            if (cardType == PlayerCardType.UpgradePlayer) {
                transform.Find("PanelFooter").gameObject.SetActive(false);
                transform.Find("CardTemplate-Level").gameObject.SetActive(false);
                transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(false);
            }
        }
        // Runs for every card type after the branches, and passes no target object.
        GameManager gm2 = GameObject.Find("GameManager").GetComponent<GameManager>();
        gm2.getPlayerImage(PlayerData.playerDataID, null, true, false);

        // Click handlers are chosen from the type argument, which equals cardType as set at the
        // top of the method. Squad, tactics and donation-request cards share the squad options
        // handler.
        if (type == PlayerCardType.SquadPlayer){
            AddSquadPlayerOptsOnClick();
        }
        else if (type == PlayerCardType.TacticsPlayer){
            AddSquadPlayerOptsOnClick();
        }
        else if (type == PlayerCardType.ShopPlayer){
            AddShopPlayerOnClick();
        }
        else if (type == PlayerCardType.PackPlayer || type == PlayerCardType.UpgradePlayer){
            //Nothing to add for this type!
        }
        else if (type == PlayerCardType.DonationRequest){
            AddSquadPlayerOptsOnClick();
        }
        else if (type == PlayerCardType.DonationCard || cardType == PlayerCardType.SmallCardTemplate) {
            //Nothing to add for this type!
        }
        else if (type == PlayerCardType.MultiplayerLineup) {
            //Nothing to add for this type!
        }
        else {
            // Normal and any other type not named above open the player modal on click.
            AddPlayerModalOnClick();
        }
    }

    /// <summary>
    /// Swaps a card between its front and its reverse attribute panel. When gm.squadViewStats is
    /// true, the goalkeeper or outfield reverse panel is shown and the front elements are hidden;
    /// otherwise the reverse is hidden and the front shown again.
    /// </summary>
    public void toggleIndividualCardStats() {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Array.IndexOf gives -1 when the player's ID is not in the tactics lineup, so
        // positionLineup >= 0 means "in the lineup".
        int positionLineup = Array.IndexOf(gm.gameData.tacticsData.lineup, PlayerData.playerDataID);
        if (gm.squadViewStats) {
            // positionID 1 is the goalkeeper case here, as it is in FillCardBackStats.
            if (PlayerData.positionID == 1) {
                if (positionLineup >= 0) {
                    transform.Find("CardTemplateAttributesGKSquadReverse").gameObject.SetActive(true);                    
                }
                else {
                    transform.Find("CardTemplateAttributesGKSquadReverse").gameObject.SetActive(true);                  
                }                
            }
            else {
                if (positionLineup >= 0) {
                    transform.Find("CardTemplateAttributesOutfieldSquadReverse").gameObject.SetActive(true);
                }
                else {
                    transform.Find("CardTemplateAttributesOutfieldSquadReverse").gameObject.SetActive(true);                    
                }
            }
            // Lineup cards keep their image under "ImageHolder", other cards have
            // "CardTemplate-Image" as a direct child. This matches the fallback lookup in
            // FillCardData.
            if (positionLineup >= 0) {
                transform.Find("ImageHolder").gameObject.SetActive(false);
                transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(false);
                transform.Find("Ability1").gameObject.SetActive(false);
                transform.Find("CardTemplate-Position").gameObject.SetActive(false);
                transform.Find("CardTemplate-Level").gameObject.SetActive(false);
                transform.Find("CardTemplate-Fitness").gameObject.SetActive(false);      
            }
            else {
                transform.Find("CardTemplate-Image").gameObject.SetActive(false);
                transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(false);
                transform.Find("Ability1").gameObject.SetActive(false);
                transform.Find("CardTemplate-Position").gameObject.SetActive(false);
                transform.Find("CardTemplate-Level").gameObject.SetActive(false);
                transform.Find("CardTemplate-Fitness").gameObject.SetActive(false);              
            }
        }
        else {
            // Hides whichever reverse panel matches the position before restoring the front
            // elements below.
            if (PlayerData.positionID == 1) {
                if (positionLineup >= 0) {
                    transform.Find("CardTemplateAttributesGKSquadReverse").gameObject.SetActive(false);
                }
                else {
                    transform.Find("CardTemplateAttributesGKSquadReverse").gameObject.SetActive(false);
                }
            }
            else {
                if (positionLineup >= 0) {
                    transform.Find("CardTemplateAttributesOutfieldSquadReverse").gameObject.SetActive(false);
                }
                else {
                    transform.Find("CardTemplateAttributesOutfieldSquadReverse").gameObject.SetActive(false);
                }
            }
            int cardType = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType(PlayerData.rating, "N");
            if (positionLineup >= 0) {
                // Restores the same six front elements that the stats view hid, so every listed
                // child must exist on the card.
                transform.Find("ImageHolder").gameObject.SetActive(true);
                transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(true);
                transform.Find("Ability1").gameObject.SetActive(true);
                transform.Find("CardTemplate-Position").gameObject.SetActive(true);
                transform.Find("CardTemplate-Level").gameObject.SetActive(true);
                transform.Find("CardTemplate-Fitness").gameObject.SetActive(true);
            }
            else {
                transform.Find("CardTemplate-Image").gameObject.SetActive(true);
                transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(true);
                transform.Find("Ability1").gameObject.SetActive(true);
                transform.Find("CardTemplate-Position").gameObject.SetActive(true);
                transform.Find("CardTemplate-Level").gameObject.SetActive(true);
                transform.Find("CardTemplate-Fitness").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Each displayed value is round(grouped attribute × fitness factor × boost multiplier). For
    /// example, a grouped value of 70, a factor of 0.9 and a boost of 10 give 70 × 0.9 × 1.1 =
    /// 69.3, shown as 69. Cards without the outfield reverse panel return at once, so no stats are
    /// written.
    /// </summary>
    public void FillCardBackStats() {
        if (transform.Find("CardTemplateAttributesOutfieldSquadReverse") == null) { return; }
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Grouped skill values for this player, indexed by the GroupedGKAttributes or
        // GroupedOutfieldAttributes enum values.
        int[] groupedAttributes = PlayerAttributes.Instance().getGroupedPlayerAttributes(PlayerData);
        int position1Stat = 0;
        int position2Stat = 0;
        int position3Stat = 0;
        int position4Stat = 0;
        int position5Stat = 0;
        int position6Stat = 0;
        int position7Stat = 0;
        int positionLineup = Array.IndexOf(gm.gameData.tacticsData.lineup, PlayerData.playerDataID);
        int fitLevel = PlayerData.playerFitness;
        // In tournament mode the fitness level is forced to 5 whatever the player's stored
        // fitness.
        if (gm.tournamentMode) {
            fitLevel = 5;
        }
        // The fitness level becomes a float multiplier that scales every stat below.
        float fitness = Util.getFitnessConversation(fitLevel);
        int[] cardTypeModifier = new int[7];
        int cardType = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType(PlayerData.rating, PlayerData.retired);
        // Per-tier boost values come from the card tier; GetManagerLevelAttributeBoost picks the
        // entry for each skill.
        cardTypeModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.calcManagerBoostAttributes(cardType);
        float managerStatModifier = 0;
        // Goalkeepers get four stats, written to the goalkeeper reverse panel; every other
        // position gets six, written to the outfield panel.
        if (PlayerData.positionID == 1) {
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedGKAttributes.Goalkeeping, cardTypeModifier);
            if (managerStatModifier > 0) {
                // A boost is a percentage: 15 becomes a multiplier of 1.15. A boost of zero or
                // below becomes 1, so negative boosts never reduce a stat.
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            // Goalkeeping is read at index 0 directly rather than through its enum value.
            position1Stat = Mathf.RoundToInt((groupedAttributes[0]) * fitness * managerStatModifier);
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedGKAttributes.Strength, cardTypeModifier);
            if (managerStatModifier > 0) {
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            // The grouped array is indexed by the skill enums; the positionNStat names do not
            // follow the array order.
            position2Stat = Mathf.RoundToInt((groupedAttributes[(int)GroupedGKAttributes.Strength]) * fitness * managerStatModifier);
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedGKAttributes.Passing, cardTypeModifier);
            if (managerStatModifier > 0) {
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            position3Stat = Mathf.RoundToInt((groupedAttributes[(int)GroupedGKAttributes.Passing]) * fitness * managerStatModifier);
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedGKAttributes.Pace, cardTypeModifier);
            if (managerStatModifier > 0) {
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            position4Stat = Mathf.RoundToInt((groupedAttributes[(int)GroupedGKAttributes.Pace]) * fitness * managerStatModifier);          
            // Only the outfield panel is hidden here; the goalkeeper panel's own active state is
            // left as it is.
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").gameObject.SetActive(false);
            // Each row gets its translated label, a colour picked from its value, and the value as
            // text. Strength shows position2Stat and passing shows position3Stat.
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-GoalkeepingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-goalkeeping");
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-GoalkeepingOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position1Stat);
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-GoalkeepingOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position1Stat.ToString();
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-PassingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-passing");
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-PassingOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position3Stat);
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-PassingOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position3Stat.ToString();
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-StrengthOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-strength");
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-StrengthOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position2Stat);
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-StrengthOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position2Stat.ToString();
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-PaceOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-pace");
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-PaceOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position4Stat);
            transform.Find("CardTemplateAttributesGKSquadReverse").Find("PlayerModal-PaceOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position4Stat.ToString();
        }
        else { ///outfield
            // The outfield branch computes six stats with the same boost and rounding steps as the
            // goalkeeper branch.
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Tackling, cardTypeModifier);
            if (managerStatModifier > 0) {
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            // Outfield cards read all six outfield skills of the grouped array; goalkeeper cards
            // read the four keeper skills.
            position1Stat = Mathf.RoundToInt(groupedAttributes[(int)GroupedOutfieldAttributes.Tackling] * fitness * managerStatModifier);
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Passing, cardTypeModifier);
            if (managerStatModifier > 0) {
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            // Passing is read at the literal index 2 rather than through its enum value.
            position3Stat = Mathf.RoundToInt((groupedAttributes[2]) * fitness * managerStatModifier);
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Strength, cardTypeModifier);
            if (managerStatModifier > 0) {
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            position5Stat = Mathf.RoundToInt((groupedAttributes[(int)GroupedOutfieldAttributes.Strength]) * fitness * managerStatModifier);
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Shooting, cardTypeModifier);
            if (managerStatModifier > 0) {
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            position2Stat = Mathf.RoundToInt((groupedAttributes[(int)GroupedOutfieldAttributes.Shooting]) * fitness * managerStatModifier);
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Pace, cardTypeModifier);
            if (managerStatModifier > 0) {
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            position6Stat = Mathf.RoundToInt((groupedAttributes[(int)GroupedOutfieldAttributes.Pace]) * fitness * managerStatModifier);
            managerStatModifier = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Dribbling, cardTypeModifier);
            if (managerStatModifier > 0) {
                managerStatModifier = 1 + ((float)managerStatModifier / 100f);
            }
            else {
                managerStatModifier = 1;
            }
            // Dribbling, read at index 3, is stored in position4Stat.
            position4Stat = Mathf.RoundToInt((groupedAttributes[3]) * fitness * managerStatModifier);
            // Hides the goalkeeper panel so that only the outfield reverse panel carries values
            // for this card.
            transform.Find("CardTemplateAttributesGKSquadReverse").gameObject.SetActive(false);
            // Row mapping: tackling shows position1Stat, passing 3, strength 5, shooting 2, pace 6
            // and dribbling 4.
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-TacklingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-tackling");
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-TacklingOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position1Stat);
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-TacklingOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position1Stat.ToString();
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-PassingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-passing");
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-PassingOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position3Stat);
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-PassingOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position3Stat.ToString();
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-StrengthOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-strength");
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-StrengthOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position5Stat);
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-StrengthOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position5Stat.ToString();
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-ShootingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-shooting");
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-ShootingOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position2Stat);
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-ShootingOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position2Stat.ToString();
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-PaceOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-pace");
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-PaceOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position6Stat);
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-PaceOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position6Stat.ToString();
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-DribblingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = Translation.GetText("attr-dribbling");
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-DribblingOutter").Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = BRITEVEX.Player.PlayerAttributeFunctions.PlayerAttributeFunctions.getAttributeDisplayColour(position4Stat);
            transform.Find("CardTemplateAttributesOutfieldSquadReverse").Find("PlayerModal-DribblingOutter").Find("PlayerModal-Attr").Find("PlayerModal-AttrValue").GetComponent<Text>().text = position4Stat.ToString();
        }
    }

    /// <summary>
    /// Existing listeners are removed first, so refilling the card does not stack handlers that
    /// would fire more than once per click.
    /// </summary>
    public void AddSquadPlayerOptsOnClick(){
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(delegate { 	
            // The two marks are the world y of 23% and 85% of the viewport height. A card outside
            // that band sets the scroller's vertical velocity before the dropdown opens.
            float minWaterMarkY = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.23f, Camera.main.nearClipPlane)).y;
            float maxWaterMarkY = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.85f, Camera.main.nearClipPlane)).y;
            float distBelowMin = transform.position.y - minWaterMarkY;							
            float distAboveMax = maxWaterMarkY - transform.position.y;							
            ScreenController screenController = GameObject.Find("ScreenScroller").GetComponent<ScreenController>();
            // A card below the lower mark gives a negative distance. For example, -0.5 gives -0.5
            // × 8 - 4 = -8.
            if (distBelowMin < 0) {
                screenController.screenVerticalVelocity = (distBelowMin * 8) - 4;
            }
            // A card above the upper mark gives a negative distAboveMax. For example, -0.5 gives
            // -(-0.5 × 6) + 5 = 8. If both tests hold, this one wins because it is applied last.
            if (distAboveMax < 0) {
                screenController.screenVerticalVelocity = -(distAboveMax * 6) + 5;
            }
            // The dropdown controller receives this card's GameObject to show or hide its options.
            GameObject.Find("MenuGlobals").GetComponent<PlayerDropDownController>().ShowHideDropDown(gameObject);
            // A visible "NewCard" marker is cleared on the first click. The level, progress bar
            // and its level-progress child are shown again, and the player's newPlayer flag is
            // reset in game data and through SetNewPlayer.
            if (transform.Find("NewCard").gameObject.activeSelf) {
                transform.Find("NewCard").gameObject.SetActive(false);
                transform.Find("CardTemplate-Level").gameObject.SetActive(true);
                transform.Find("CardTemplate-ProgressBar").gameObject.SetActive(true);
                // The path expects an instantiated child named "CardTemplateProgressBar(Clone)"
                // under the progress bar, holding a "CardTemplate-LevelProgress" object.
                transform.Find("CardTemplate-ProgressBar/CardTemplateProgressBar(Clone)/CardTemplate-LevelProgress").gameObject.SetActive(true);
                GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
                // The player's ID must be present in playerDataIDs; otherwise IndexOf returns -1
                // and indexing playerData with it throws.
                int playerTypeIndexReference2 = Array.IndexOf(gm.gameData.playerDataIDs, PlayerData.playerDataID);
                gm.gameData.playerData[playerTypeIndexReference2].newPlayer = 0;
                gm.SetNewPlayer(PlayerData.playerDataID);
            }
        }
        );
    }
    
    /// <summary>
    /// Loads the tier background and tints the optional "Panel" child with GetCardColour. That
    /// child may carry either a UI Image or a SpriteRenderer; if it is absent, nothing is tinted.
    /// </summary>
    public void SetCardColour()
    {
        int cardType = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType(PlayerData.rating, PlayerData.retired);
        transform.Find("CardTemplate-Background").GetComponent<CardImageController>().LoadCardTypeImage(cardType);
        Color cardCol = GetCardColour();
        if (transform.Find("Panel") != null) {
            if (transform.Find("Panel").GetComponent<Image>() != null) {
                transform.Find("Panel").GetComponent<Image>().color = cardCol;
            }
            else {
                transform.Find("Panel").GetComponent<SpriteRenderer>().color = cardCol;
            }
        }        
    }
    
    /// <summary>
    /// Writes the front-face fields. bigImage is only passed through to getPlayerImage.
    /// </summary>
    public void FillCardData(bool bigImage = false){
        Color colour = GetCardColour();
        transform.Find("CardTemplate-Name").GetComponent<Text>().text = GameObject.Find("GameManager").GetComponent<GameManager>().getPlayerName(PlayerData.playerDataID);
        // A positionDescription of 0 means no description is stored, so one is derived from
        // positionID before its short name is upper-cased.
        if (this.PlayerData.positionDescription == 0) {
            int playerDesc = PlayerAttributes.Instance().getPlayerDescriptionFromPosition(this.PlayerData.positionID);
            transform.Find("CardTemplate-Position").GetComponent<Text>().text = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerDescriptionNameShort(playerDesc).ToUpper();
        }
        else {
            transform.Find("CardTemplate-Position").GetComponent<Text>().text = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerDescriptionNameShort(this.PlayerData.positionDescription).ToUpper();
        }
        // The level text is the translated "level-short" label, a space, then PlayerData.level.
        string levelText = Translation.GetText("level-short") + " " + PlayerData.level;
        if(transform.Find("CardTemplate-Level").GetComponent<Text>() != null) {
            transform.Find("CardTemplate-Level").GetComponent<Text>().text = levelText;
        }

        // The card tier sets how many abilities are shown, across two fixed slots, Ability1 and
        // Ability2. With one ability, Ability1 is loaded from abilities[0] and Ability2 is hidden;
        // missing slot objects are skipped.
        int numberOfAbilities = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetNumberOfPlayerAbilities(BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType(this.PlayerData.rating, this.PlayerData.retired));
        int abilityCount = 2;
        for (int i = 0; i < abilityCount; i++){
            Transform ability = transform.Find("Ability" + (i+1).ToString());
            if (ability != null){
                if (i < numberOfAbilities){
                    GameObject.Find("MenuGlobals").GetComponent<PlayerAbilityImageController>().LoadAbilityImage(PlayerData.abilities[i], ability);
                }
                else {
                    // Hidden slots are not re-enabled anywhere in this method, so a reused card
                    // keeps them hidden.
                    ability.gameObject.SetActive(false);
                }
            }
        }
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        // The image is looked for as a direct child first, then under "ImageHolder", which is the
        // layout toggleIndividualCardStats uses for lineup cards.
        Transform imageHolder = gameObject.transform.Find("CardTemplate-Image");
        if (imageHolder == null) {
            imageHolder = gameObject.transform.Find("ImageHolder").Find("CardTemplate-Image");
        }
        gm.getPlayerImage(PlayerData.playerDataID, imageHolder.gameObject, true, bigImage);
    }

    /// <summary>
    /// Returns the tier colour: GetPlayerCardColour yields a hex string from rating and retired
    /// status, and Util.HexToColour converts it.
    /// </summary>
    public Color GetCardColour() {
        string cardTypedId = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardColour(PlayerData.rating, PlayerData.retired);
        string cardDarkerCol;
        switch (cardTypedId) {
            default:
                cardDarkerCol = "9d7701";
                break;
            case "0650A9":
                cardDarkerCol = "02547D";
                break;
            case "740092":
                cardDarkerCol = "860EA5";
                break;
            case "B18A26":
                cardDarkerCol = "B18A26";
                break;
            case "D3B798":
                cardDarkerCol = "D3B798";
                break;
        }
        // The returned colour is parsed from cardTypedId, the string looked up from the rating.
        return Util.HexToColour(cardTypedId);
    }
}
