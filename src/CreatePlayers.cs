/*
 * Spawns the sprites for a seven-a-side match view: a keeper and six outfield players per team,
 * plus a referee, all parented under this object. Start then reads the fixture's formation ids and
 * places both teams from the formationdata grid. Home slots map into the lower half of the view,
 * and away slots are mirrored into the upper half. movePlayer scales engine coordinates into the
 * same local space.
 */
using UnityEngine;

public class CreatePlayers : MonoBehaviour {
	private const int NUM_PLAYERS = 7; // 6 + a keeper

	public GameObject playerPrefab1;
	public GameObject playerPrefab2;
	public GameObject keeperPrefab;
	public GameObject refereePrefab;
	public GameObject pitchPrefab;

	/// <summary>
	/// Outfield players only; index 0 of a formation is the keeper, so formation slot i maps to
	/// array index i-1.
	/// </summary>
	GameObject[] team1Players = new GameObject[6];
	GameObject[] team2Players = new GameObject[6];
	
	GameObject team1Keeper;
	GameObject team2Keeper;
	GameObject referee;
	GameObject pitch;

	int homeFormationIndex;
	int awayFormationIndex = 1;

	int[][] homeFormation;
	int[][] awayFormation;

	float width = 5f;
	float length = 6.6f;
	float zPos = 4.5f; //Attention! Change also in the SeOtherPlayerStatsController script!

	float pitchWidth;
	float pitchHeight;

	float realPitchWidth = cSoccerEngine.pitchWidth;

	float realPitchLength = cSoccerEngine.pitchLength;
	

	
	void Start () {

		
		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

		SeFixtureInfo g_fixInfo = gm.g_fixInfo;

		team1Keeper = Instantiate (keeperPrefab);
		team1Keeper.name = "KeeperSprite1";
		team1Keeper.transform.SetParent(this.transform,false);
		// These offsets are replaced once initMatch assigns formation positions; the referee keeps
		// its offset.
		team1Keeper.transform.Translate(Vector2.left * 2); 

		team2Keeper = Instantiate (keeperPrefab);
		team2Keeper.name = "KeeperSprite2";
		team2Keeper.transform.SetParent(this.transform,false);
		team2Keeper.transform.Translate(Vector2.left * 2); 


		for (int i = 1; i < NUM_PLAYERS; i++) {
			team1Players[i-1] = Instantiate (playerPrefab1);
			// Home sprites are named from the fixture's players 1 to 6, skipping entry 0.
			team1Players[i-1].name = g_fixInfo.fixtureInfo.home.players[i].name;
			team1Players[i-1].transform.SetParent(this.transform,false);
			team1Players[i-1].transform.Translate(Vector2.left * (i*1));

		}

		for (int i = 1; i < NUM_PLAYERS; i++) {
			team2Players[i-1] = Instantiate (playerPrefab2);
			team2Players[i-1].name = "PitchPlayer2Sprite" + i;
			team2Players[i-1].transform.SetParent(this.transform,false);
			team2Players[i-1].transform.Translate(Vector2.left * (i*1)); 
		}

		referee = Instantiate (refereePrefab);
		referee.name = "RefereeSprite";
		referee.transform.SetParent(this.transform,false);
		referee.transform.Translate(Vector2.left); 

		GameObject pitch = null; // The quad is unneeded, since the main camera draws the background

		if (pitch != null) {
			// Set the pitch below  the players so they dont obscure the players
			pitch.name = "PitchQuad";
			pitch.transform.SetParent (this.transform, false);
			pitch.transform.localPosition = new Vector3 (pitch.transform.localPosition.x, pitch.transform.localPosition.y, 5);

			// Need to scalpitch to look at what size it actually is..... this is bigger
			pitchWidth = (pitch.transform.localScale.x);
			pitchHeight = (pitch.transform.localScale.y);
		}

		// Must run after the sprites exist, since updatePlayerPositions writes to them.
		initMatch(g_fixInfo);
		
	}

	//Initialize the Match
	public void initMatch(SeFixtureInfo fixInfo)
	{
		SeUtil seUtil = new SeUtil();
		changeHomeFormation(fixInfo.fixtureInfo.home.formationID);
		changeAwayFormation(fixInfo.fixtureInfo.away.formationID);
	}

	public void changeHomeFormation(int formationIndex)
	{
		formationdata FD = new formationdata ();
		this.homeFormationIndex = formationIndex;
		this.homeFormation = FD.arenaFormations[homeFormationIndex];
		// This runs before the away formation is set; the null check in updatePlayerPositions
		// skips the away team until then.
		updatePlayerPositions();
	}

	public void changeAwayFormation(int formationIndex){
		formationdata FD = new formationdata ();
		this.awayFormationIndex = formationIndex;
		this.awayFormation = FD.arenaFormations[awayFormationIndex];
		updatePlayerPositions();
	}

	/// <summary>
	/// Each formation must hold at least seven slots, read as column 0-6 and row 0-9 grid
	/// coordinates.
	/// </summary>
	public void updatePlayerPositions()
	{
		float gridWidth = 6f;
		float gridHeight = 9f;

		if (homeFormation != null) {
			for (int i = 0; i < NUM_PLAYERS; i++) {
				int[] slot = homeFormation[i];
				// Example slot {3,0}: x = 3/6*5 - 2.5 = 0 and y = 0/9*3.3 - 3.3 = -3.3. Slot {3,8}
				// gives y of about -0.37, so home stays in the lower half.
				float xPos = slot[0] / gridWidth * width - width / 2f;
				float yPos = slot[1] / gridHeight * (length / 2f) - length / 2f;
				Debug.Log("H " + xPos + "," + yPos + "," + zPos);
				if (i == 0) {
					team1Keeper.transform.localPosition = new Vector3 (xPos, yPos, zPos);
				} else {
					team1Players [i-1].transform.localPosition = new Vector3 (xPos, yPos, zPos);
				}
			}
		}

		if (awayFormation != null) {
			for (int i = 0; i < NUM_PLAYERS; i++) {
				int[] slot = awayFormation[i];
				float xPos = slot[0] / gridWidth * width - width / 2f;
				float yPos = slot[1] / gridHeight * (length / 2f) - length / 2f;
				// Negating y mirrors the away team across the centre line into the upper half.
				yPos = 0f - yPos;
				if (i == 0) {
					team2Keeper.transform.localPosition = new Vector3 (xPos, yPos, zPos);
				} else {
					team2Players [i-1].transform.localPosition = new Vector3 (xPos, yPos, zPos);
				}
			}
		}
	}

	private void movePlayer(int team, int index, Vector3 newPos){

		// Engine coordinates divided by the engine pitch size and multiplied by the view width or
		// length.
		float xPos = (float) ((newPos.x / realPitchWidth)* width);
		float yPos = (float)((newPos.y / realPitchLength) * length);

		Vector3 pos = new Vector3 (xPos, yPos, zPos);

		if (team == 0) {
			if (index == 0) {
				team1Keeper.transform.localPosition = pos;
			} else {
				team1Players [index].transform.localPosition = pos;
			}
		} else {
			if (index == 0) {
				team2Keeper.transform.localPosition = pos;
			} else {
				team2Players [index].transform.localPosition = pos;
			}
		}
	}

	
	// Update is called once per frame
	void Update () {
		
	}
}
