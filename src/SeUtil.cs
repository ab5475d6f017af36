/*
 * Turns the saved game's home and away clubs into fixture data for the match engine. GAME_loadToSE
 * asks GetSquadData for each side's starting players in lineup order and logs them. It then has
 * TEAM_loadToSE build each team record, with manager attribute boosts folded into every player's
 * attributes. The filled record goes to SeWindow.setFixtureInfo and back to the caller. Both
 * helpers find the GameManager object by name, so it must be present in the scene.
 */
using System ;
using UnityEngine;
using System.Collections.Generic ;
using BRITEVEX.Player.PlayerFunctions ;
using BRITEVEX.Player.PlayerAttributeFunctions ;

public class SeUtil {

  public SeUtil() {

  }

  /// <summary>
  /// Home and away sides come from gd.mpData. The seed passed in is stored on the fixture, while
  /// the stadium name, capacity, attendance and both club IDs are fixed values.
  /// </summary>
  public SeFixtureInfo GAME_loadToSE( GameData gd, int fixture, int fixturetime, int fixtureseed ) {
    int a = gd.tacticsData.formationID-1;

    MPClubData homeClubData = gd.mpData.GetHomeClubData();
    MPClubData awayClubData = gd.mpData.GetAwayClubData();

    // ToArray hands GetSquadData a plain array of the club's players; the returned list follows
    // that club's lineup order.
    List<PlayerData> hpd = GetSquadData(homeClubData.tacticsData, homeClubData.playerData.ToArray());
    List<PlayerData> apd = GetSquadData(awayClubData.tacticsData, awayClubData.playerData.ToArray());

    foreach (PlayerData player in hpd)
    {
      Debug.Log("Home team player = " + player.playerName);
    }

    foreach (PlayerData player in apd)
    {
      Debug.Log("Away team player = " + player.playerName);
    }

    TacticsData homeClubTacticsData = homeClubData.tacticsData;
    TacticsData awayClubTacticsData = awayClubData.tacticsData;

    Debug.Log("Home formation = " + homeClubTacticsData.formationID);
    Debug.Log("Away formation = " + awayClubTacticsData.formationID);

    int[] homeClubTacticsDataLineup = homeClubTacticsData.lineup;

    foreach (int lineup in homeClubTacticsDataLineup)
    {
      Debug.Log("Home Lineup = " + lineup);
    }

    int[] awayClubTacticsDataLineup = awayClubTacticsData.lineup;

    foreach (int lineup in awayClubTacticsDataLineup)
    {
      Debug.Log("Away Lineup = " + lineup);
    }

    string homeTeam = homeClubData.clubName;
    string awayTeam = awayClubData.clubName;

    int homeClubDataID = 0;
    int awayClubDataID = 0;

    SeFixtureInfo fdata = new SeFixtureInfo();
    SeFixtureInfo.SeFixtureInfoData fdata1 = fdata.fixtureInfo;
    int fixtimeInt64 = 12345;
    fdata1.stadium = "Stadium Name" ;
    fdata1.capacity = 99999 ;
    fdata1.seed = fixtureseed ;
    Debug.Log("Fixture Seed = " + fixtureseed);
    fdata1.attendance = 89999 ;

    int[] homeAttrBoosts = homeClubData.attrBoosts;
    int[] awayAttrBoosts = awayClubData.attrBoosts;

    // The "home" and "away" tags only choose each team's kit colour inside TEAM_loadToSE.
    fdata1.home = TEAM_loadToSE( homeTeam, homeClubDataID, hpd, homeClubTacticsData, homeAttrBoosts, "home");
    fdata1.away = TEAM_loadToSE( awayTeam, awayClubDataID, apd, awayClubTacticsData, awayAttrBoosts, "away");

    SeWindow.setFixtureInfo( fdata1 );
    fdata.fixtureInfo = fdata1 ;

    return fdata;
  }

  /// <summary>
  /// Builds the starting list by walking tacticsData.lineup and, for each ID, scanning every player
  /// for a matching playerDataID. Lineup IDs with no match are skipped. A player listed twice in
  /// the lineup, or present twice in playerData, is added more than once. The tournament check
  /// reads the local club's data from the GameManager, not the team being built, so the same rule
  /// applies to both sides.
  /// </summary>
  private List<PlayerData> GetSquadData(TacticsData tacticsData, PlayerData[] playerData)
  {
    int formationId = tacticsData.formationID;

    GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>() ;

    TournamentTypeData ttd = null;

    if (gameManager.gameData.clubData.tournamentID > 0) {
      ttd = Tournaments.GetTournamentTypeData(gameManager.gameData.clubData.tournamentTypeID);
    }

    List<PlayerData> players = new List<PlayerData>();

    for (int i = 0; i < tacticsData.lineup.Length; i++)
    {
      for (int x = 0; x < playerData.Length; x++)
      {
        PlayerData p = playerData[x];

        int dataId = tacticsData.lineup[i];

        if (dataId == p.playerDataID)
        {
          // rulePlayerLevels 2 raises each player to the maximum level for their rating, and 1
          // resets them to level 1. Any other positive value leaves the level as it is.
          if (gameManager.gameData.clubData.tournamentID > 0 && ttd != null && ttd.rulePlayerLevels > 0) {
            if (ttd.rulePlayerLevels == 2) {
              p.level = PlayerFunctions.GetMaximumLevel(p.rating);
            } else if (ttd.rulePlayerLevels == 1) {
              p.level = 1;
            }
          }

          players.Add(p);
        }
      }
    }

    return players;
  }


  /// <summary>
  /// Builds one team record: name, ID, zero-based formation and kit colour, then one SePlayerInfo
  /// per listed player with manager boosts applied to the attributes. Players fill team.players
  /// from index 1 in list order, so that array must hold at least pd.Count + 1 entries.
  /// </summary>
  public SeFixtureInfo.SeFixtureInfoTeamData TEAM_loadToSE( string clubName, int clubID, List<PlayerData> pd, TacticsData tacticsData
  , int[] attrBoosts, string homeAway) {
    SeFixtureInfo.SeFixtureInfoTeamData team = new SeFixtureInfo.SeFixtureInfoTeamData() ;

    team.name = clubName ;
    team.clubDataID = clubID ;

    // Stored formation IDs start at 1 and the engine's at 0, so formationID 3 becomes 2.
    team.formationID = tacticsData.formationID-1 ;

    // Home kit is red and away kit is blue, given as RGB hex strings.
    if( homeAway == "home" ) {
      team.colour = "FF0000";
    } else {
      team.colour = "0000FF";
    }

    // Index 0 maps outfield attribute IDs to a bonus and index 1 does the same for goalkeeper IDs;
    // each player reads only the map for their role.
    Dictionary<int, float>[] attBoost = new Dictionary<int, float>[2];

    attBoost[0] = new Dictionary<int, float>();

    foreach (GroupedOutfieldAttributes goa in Enum.GetValues(typeof(GroupedOutfieldAttributes))) {
      // Dividing by 10 turns a stored boost of 15 into 1.5 attribute points. Groups with a zero or
      // negative boost add no entries.
      float boostAmount = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(goa, attrBoosts) / 10.0f;

      if (boostAmount > 0) {
        int[] attrIds = PlayerAttributes.Instance().outfieldGroupAttributes[goa];

        for (int i = 0; i < attrIds.Length; i++) {
          // Dictionary.Add throws if an attribute ID sits in two groups, so each ID must belong to
          // only one group of its kind.
          attBoost[0].Add(attrIds[i], boostAmount);
        }
      }
    }

    attBoost[1] = new Dictionary<int, float>();

    foreach (GroupedGKAttributes ggk in Enum.GetValues(typeof(GroupedGKAttributes))) {
      float boostAmount = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(ggk, attrBoosts) / 10.0f;

      if (boostAmount > 0) {
        int[] attrIds = PlayerAttributes.Instance().gkGroupAttributes[ggk];

        for (int i = 0; i < attrIds.Length; i++) {
          attBoost[1].Add(attrIds[i], boostAmount);
        }
      }
    }

    for(int i=0; i<pd.Count; i++) {
      PlayerData p = pd[i];
      SeFixtureInfo.SePlayerInfo player = new SeFixtureInfo.SePlayerInfo() ;

      // Any foot value other than 0 or 1 is treated as both feet.
      if (p.foot == 0) {
        player.foot = "r" ;
      } else if( p.foot == 1 ) {
        player.foot = "l" ;
      } else {
        player.foot = "b" ;
      }

      player.abilities = p.abilities;

      player.hairColour = p.hairColour;
      player.hairstyle = p.hairstyle;
      player.skinColour = p.skinColour;
      player.facialHair = p.facialHair;
      player.playerDataID = p.playerDataID;

      // The surname comes from the GameManager lookup by player ID with an empty default, while
      // name below takes playerName.
      player.surname = GameObject.Find("GameManager").GetComponent<GameManager>().getPlayerName(p.playerDataID, string.Empty);
      player.positionString = p.positionString;
      player.playerImageUrl = p.playerPhotoFilename;
      player.playerStarRating = p.levelRating;
      player.playerCost = p.playerCost;
      player.ratingOrig = p.rating;
      player.level = p.level;

      // positionID 1 marks a goalkeeper. It picks both the boost map and which fields the shared
      // attribute slots fill.
      bool gk = (p.positionID == 1);

      double [] attrArray = PlayerAttributes.Instance().getPlayerAttributes(p);
      for( int j=0; j<attrArray.Length; ++j ) {
        float currentAttr = (float)attrArray[j];

        // Array index j is the attribute ID, matching the keys of the boost maps.
        if (attBoost[gk ? 1 : 0].ContainsKey(j)) {
          currentAttr += attBoost[gk ? 1 : 0][j];

          // Only boosted values are capped: 19.2 plus a 1.5 boost gives 20.7, which is stored as
          // 20, while an unboosted value passes through unchanged.
          if (currentAttr > 20f) {
            currentAttr = 20f;
          }
        }

        switch (j) {
          case (int)AttributeType.Aggression :
            player.aggression = currentAttr;
            break;
          case (int)AttributeType.Composure :
            player.composure = currentAttr;
            break;
          case (int)AttributeType.Concentration :
            player.concentration = currentAttr;
            break;
          case (int)AttributeType.Pace :
            player.pace = currentAttr;
            break;
          case (int)AttributeType.Strength :
            player.strength = currentAttr;
            break;
          case (int)AttributeType.AerialAbility :
            player.aerialAbility = currentAttr;
            break;
          case (int)AttributeType.Leadership :
            player.leadership = currentAttr;
            break;
          case (int)AttributeType.Flair :
            player.flair = currentAttr;
            break;
          // From here to SavingPenalties, each slot carries a keeper attribute for goalkeepers and
          // a different outfield attribute otherwise; for example, the CommandOfArea slot becomes
          // marking for outfielders.
          case (int)AttributeType.CommandOfArea :
            if (gk) {
              player.commandOfArea = currentAttr;
            } else {
              player.marking = currentAttr;
            }
            break;
          case (int)AttributeType.Distribution :
            if (gk) {
              player.distribution = currentAttr;
            } else {
              player.tackling = currentAttr;
            }
            break;
          case (int)AttributeType.Handling :
            if (gk) {
              player.handling = currentAttr;
            } else {
              player.positioning = currentAttr;
            }
            break;
          case (int)AttributeType.OneOnOnes :
            if (gk) {
              player.oneOnOnes = currentAttr;
            } else {
              player.creativity = currentAttr;
            }
            break;
          case (int)AttributeType.Movement :
            if (gk) {
              player.shotStopping = currentAttr;
            } else {
              player.movement = currentAttr;
            }
            break;
          case (int)AttributeType.Positioning :
            if (gk) {
              player.positioning = currentAttr;
            } else {
              player.finishing = currentAttr;
            }
            break;
          case (int)AttributeType.SavingPenalties :
            if (gk) {
              player.savingPenalties = currentAttr;
            } else {
              player.dribbling = currentAttr;
            }
            break;
          case (int)AttributeType.LongShots :
            player.longshots = currentAttr;
            break;
          case (int)AttributeType.Crossing :
            player.crossing = currentAttr;
            break;
          case (int)AttributeType.Control :
            player.control = currentAttr;
            break;
          case (int)AttributeType.LongPassing :
            player.longPassing = currentAttr;
            break;
          case (int)AttributeType.Passing :
            player.passing = currentAttr;
            break;
          case (int)AttributeType.Corners :
            player.corners = currentAttr;
            break;
          case (int)AttributeType.Freekicks :
            player.freekicks = currentAttr;
            break;
          case (int)AttributeType.Penalties :
            player.penalties = currentAttr;
            break;
          case (int)AttributeType.Stamina :
            // Stamina ends at 20 for every player, whatever the source value.
            player.stamina = currentAttr;
            if( !gk ) {
              player.stamina = 20 ;
            } else {
              player.stamina = 20 ;
            }
            break;
          case (int)AttributeType.Workrate :
            player.workRate = currentAttr ;
            player.workrate = currentAttr;
            break;
        }
      }

      player.formationPosition = p.positionFormationID ;
      // playerStarRating and rating both take levelRating, while ratingOrig keeps the raw rating.
      player.rating = p.levelRating;

      player.height = p.height;
      player.weight = p.weight;
      player.name = p.playerName ;

      // Set inside the loop, so with an empty pd the team gets no tacticsData.
      team.tacticsData = tacticsData ;

      team.players[ (i + 1) ] = player;
    }

    return team ;
  }
}
