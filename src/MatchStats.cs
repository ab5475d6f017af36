using UnityEngine;
using System.Collections.Generic;

public class cSubStats {
	public float time;
	public int playerOn;
	public int playerOff;
	public cSubStats(float time, int playerOn, int playerOff){
		this.time=time;
		this.playerOn=playerOn;
		this.playerOff=playerOff;
	}
}


public class cPlayerStats {
	public int gl; 			//goal
	public int og; 			//og 
	public int asst; 		//assist
	public int pass; 		//total pass (complete+incomplete)
	public int cpass; 		// completed pass
	public int shot; 		//shot on target
	public int shotot; 		//shot off target
	public int tackle; 		//lost year tackle attempt
	public int wtackle; 	//win your tackle attempt
	public int inter; 		//interception (including catch)
	public int fit;			//ending fitness value, updated at each engine update if the player has received a change in fitness in his drawn attributes
	public int foul; 		//fouls
	public int yc; 			//yellow card
	public int rc; 			//red card
	public int type; 		//type of event :touch, cross, header, through ...(the counter is not exactly the same as the total low level event generated)
	public float fitness = 100;				// this is the fitness always up to date (fit stat is filled later to not generate high weight save file)
	public float perf = -1;					// this is the performance always up to date (perf stat is filled later to not generate high weight save file)
}

public class cScorerInfo {
	public float time;
	public int goalType;
	public int assister;
	public cScorerInfo(float time, int goalType, int assister) {
		this.time = time;
		this.goalType = goalType;
		this.assister = assister;
	}
}
public class cTeamStats {
	public int score;
	public float poss; 		//the time player is on ball, is not equal to the time the ball is in play because of dead time (corner, free kicks..)
	public int pass; 		//total pass (complete+incomplete)
	public int cpass; 		// completed pass
	public int shot; 		//shot on target
	public int shotot; 		//shot off target
	public int touch; 		//pass + shot (on and off) + backpass + dribble
	public int corner; 		//number of corners
	public int yc; 			//number of yellow cards
	public int rc; 			//number of red cards
	public int ycIDs; 		//player id yellow cards separated by "," (start and end with ",")
	public int ycInfo; 		//minute info yellow cards separated by "," (start and end with ",")
	public int rcIDs; 		//player id red cards separated by "," (start and end with ",")
	public int rcInfo; 		//minute info red cards separated by "," (start and end with ",")
	public int injIDs; 		//player id injuried separated by "," (start and end with ",")
	public int injInfo; 	//minute info injuried separated by "," (start and end with ",")
	public int shootout; 	//shootout score

	public List<int> scorerIDs = new List<int>();
	/// <summary>
	/// Indexed by player number, so player IDs must stay below 18. Each slot stays null until that
	/// player scores.
	/// </summary>
	public List<cScorerInfo>[] scorerInfo = new List<cScorerInfo>[18];
	public cPlayerStats[] playerStats;
	public int type; 	//type of events

	public List<cSubStats> sub = new List<cSubStats> ();

}

public class cDomination {
	public string homeAway;
	public float time;
	public cDomination(string homeAway, float time){
		this.homeAway = homeAway;
		this.time = time;
	}
}

public class cMatchStats {
	public cSoccerEngine soccerEngine;
	public SeFixtureInfo.SeFixtureInfoData fixtureInfo;

	public bool hasChanges;
	public float time;

	public List<cDomination> domination;

	public Dictionary<float, int> timingEvents; //stores match times with associated events
	private bool timingEventsChanged;
	public Dictionary<string, cTeamStats> teams;

	/// <summary>
	/// A fresh entry starts with fitness 100 and perf -1, which marks it as not yet rated.
	/// </summary>
	public cPlayerStats createPlayerStatsEntry() {
		return new cPlayerStats ();
	}

	public void initPlayerStats(cTeamStats teamStats) {

		SeFixtureInfo seFixtureInfo					= new SeFixtureInfo ();
		fixtureInfo 							= seFixtureInfo.fixtureInfo;
		// Slots 1 to 7 are filled and slot 0 stays null, so registerEvent skips it.
		int numberOfContestant						= 7;
		teamStats.playerStats 						= new cPlayerStats[numberOfContestant+1]; //+1 because there is no player 0, this start at 1
		for (int i = 1; i <= numberOfContestant ; i++) {
			teamStats.playerStats [i] = createPlayerStatsEntry ();
		}
	}

	public void init(cSoccerEngine soccerEngine) {
		this.soccerEngine = soccerEngine;

		teams = new Dictionary<string, cTeamStats> ();
		string[] homeAways = { "home", "away" };
		domination = new List<cDomination>();

		for (int i = 0; i < homeAways.Length; i++) {
			teams.Add (homeAways [i], new cTeamStats ());
			cTeamStats teamStats = teams [homeAways [i]];
			initPlayerStats (teamStats);
		}

		hasChanges = true;
		time = 0;

		timingEvents = new Dictionary<float, int> ();

		timingEventsChanged = true;
	}

	/// <summary>
	/// Only one entry is kept per event type, so a repeated kickoff or half-time call keeps the
	/// first time. Two different types at the same time would throw, because the time is the key.
	/// </summary>
	public void registerTimingEvent(float time, int type) {

		foreach (KeyValuePair<float, int> entry in timingEvents) {
			if (entry.Value == type) {
				//event already registered
				return;
			}
		}

		timingEvents.Add (time, type);
		hasChanges = true;
		timingEventsChanged = true;
	}

	public void updatePossession(string homeAway, float timeOnBall) {
		cTeamStats teamStats = teams [homeAway];
		teamStats.poss += timeOnBall;

		// Only the last 15 possession spells are kept, as a rolling window.
		domination.Add (new cDomination (homeAway, timeOnBall));
		if (domination.Count > 15) {
			domination.RemoveAt (0);
		}
		hasChanges = true;
	}

	public void updateFitness(string homeAway, int playerID, float fitness){
		cTeamStats teamStats = teams [homeAway];
		teamStats.playerStats [playerID].fitness = Mathf.Round(fitness);
	}
	public void updatePerf(string homeAway, int playerID, float perf){
		cTeamStats teamStats = teams [homeAway];
		teamStats.playerStats [playerID].perf = Mathf.Round(perf);
	}

	/// <summary>
	/// homeAway is the team credited with the score. The goal itself is filed under scorerTeam,
	/// which is flipped for own goals (type 300) so the goal lands with the player's own side.
	/// </summary>
	public void registerGoal(string homeAway, string scorerTeam, int playerID, int goalType, float time, string assistHomeAway, int assistPlayerID, int prevAction) {
		int realAssist = 0;

		cTeamStats teamStats = teams [homeAway];
		teamStats.score += 1;

		if (goalType != 300) {
			// An assist counts only from a teammate on the scoring side other than the scorer, and
			// with an ID greater than 0.
			if ( assistHomeAway == homeAway && assistPlayerID != playerID && assistPlayerID > 0 ) {
				realAssist = assistPlayerID;
				teamStats.playerStats[realAssist].asst++;
			}
		} else {
			if (scorerTeam == "home") {
				scorerTeam = "away";
			} else if (scorerTeam == "away"){
				scorerTeam = "home";
			}
		}
			
		cTeamStats scorerTeamStats = teams [scorerTeam];
		if (scorerTeamStats.scorerInfo [playerID] == null) {
			scorerTeamStats.scorerInfo [playerID] = new List<cScorerInfo> ();
			scorerTeamStats.scorerIDs.Add (playerID);
		}
		// The time is floored to whole units for display.
		scorerTeamStats.scorerInfo [playerID].Add (new cScorerInfo(Mathf.Floor(time), goalType, realAssist));

		if (goalType == 300) {
			scorerTeamStats.playerStats [playerID].og++;
		} else {
			scorerTeamStats.playerStats [playerID].gl++;
			// The goal also counts as a shot through registerEvent when prevAction is 6.
			if (prevAction == 6) {
				registerEvent (scorerTeam, playerID, "shotot");
			}
		}
		hasChanges = true;
		timingEventsChanged = true;
	}

	/*
	 * register a substitution
	 */
	public void registerSub(string homeAway, int playerOn, int PlayerOff, float time) {
		List<cSubStats> sub = teams [homeAway].sub;
		sub.Add(new cSubStats(Mathf.Floor(time), playerOn, PlayerOff));

		hasChanges = true;
		timingEventsChanged = true;
	}

	public void registerEvent(string homeAway, int playerID, string type)
	{
		cTeamStats team = teams [homeAway];
		team.type++;
		cPlayerStats player = team.playerStats [playerID];

		// A null entry (player 0 or an unfilled slot) still adds to the team event count, but not
		// to the player counts.
		if (player != null) {
			player.type++;
			if (type == "wtackle") {
				player.wtackle++;
			}
			if (type == "cpass") {
				team.pass++;
				player.pass++;
				team.cpass++;
				player.cpass++;
			} else if (type == "shotot") {
				team.shot++;
				player.shot++;
			}
				
			hasChanges = true;
		}
	}
}
