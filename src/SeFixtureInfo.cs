/// <summary>
/// Holds a default fixture description as a ready-built object graph. It covers match details, a
/// seed and history length, pitch size and friction, an entrance point, and home and away team
/// records with player slots and tactics. The nested classes are plain public-field containers with
/// no behaviour, read and written directly. SeFixtureInfoData is the root that links the pitch,
/// entrance and both team records.
/// </summary>
public class SeFixtureInfo
{
	/// <summary>
	/// Both teams' player arrays hold 12 slots: slot 0 is null and slots 1 to 11 hold default
	/// SePlayerInfo objects. Both teams use direction 1, formationID 0, and lineup and powerCards
	/// arrays of indices 0 to 5.
	/// </summary>
	public SeFixtureInfoData fixtureInfo = new SeFixtureInfoData()
	{
		seed = 8,
		historyLength = 10,

		tournName = "Division 1",
		referee = "JohnSmith",
		stadium = "Deepdale",
		date = "Monday 7 Jan 2013",
		capacity = 22000,
		attendance = 16200,

		pitch = new SePitchData()
		{
			size = new SePitchSizeData()
			{
				x = 104, 
				y = 78, 
			},
			friction = 0.06f, 
		}, 

		pitchEntrance = new SePitchPosData() 
		{ 
			x = 52, 
			y = -6, 
		}, 



		home = new SeFixtureInfoTeamData()
		{
			clubDataID = 61,
			name = "Preston North End",
			manager = "Joe Bloggs",
			isAI = true,
			kitID = 326,
			colour = "#E90202",
			colourAway = "#9505f0",
			numberColour = "#FFFFFF",
			numberColourAway = "#63D0FD",
			inst = "442",
			formations = "442",
			direction = 1,
			players = new SePlayerInfo[]
			{ 
				null,
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo() 
			},
			tacticsData = new TacticsData()
			{ 
				formationID = 0,
				lineup = new int[]{ 0,1,2,3,4,5 },
				powerCards = new int[]{ 0,1,2,3,4,5 }
			}
		},

		away = new SeFixtureInfoTeamData()
		{
			clubDataID = 31,
			name = "Everton",
			manager = "David Moyes",
			isAI = true,
			kitID = 278,
			colour = "#E90202",
			colourAway = "#FEEC25",
			numberColour = "#FFFFFF",
			numberColourAway = "#2551B2",
			inst = "442",
			formations = "442",
			direction = 1,
			players = new SePlayerInfo[]
			{ 
				null,
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo(), 
				new SePlayerInfo() 
			},
			tacticsData = new TacticsData()
			{ 
				formationID = 0,
				lineup = new int[]{ 0,1,2,3,4,5 },
				powerCards = new int[]{ 0,1,2,3,4,5 }
			}
		},
	};

	/// <summary>
	/// Team fields the default fixture does not set, such as kitIDAway and the team-level
	/// formationID, keep their defaults of null and 0. The tactics formationID is a separate field
	/// inside tacticsData.
	/// </summary>
	public class SeFixtureInfoTeamData
	{
		public int clubDataID;

		public string name;
		public string manager;
		public bool isAI;
		public int kitID;
		/// <summary>
		/// Unlike kitID this is a string.
		/// </summary>
		public string kitIDAway;
		public string colour;
		public string colourAway;
		public string numberColour;
		public string numberColourAway;
		public string inst;
		public string formations;
		public int formationID;
		public int direction;
		public TacticsData tacticsData;
		/// <summary>
		/// Starts as 13 null slots; an object initializer that sets players replaces the whole
		/// array.
		/// </summary>
		public SePlayerInfo[] players = new SePlayerInfo[13];
	}


	/// <summary>
	/// The default fixture uses a size of 104 by 78 with friction 0.06.
	/// </summary>
	public class SePitchData
	{
		public SePitchSizeData size;
		public float friction;
	}

	/// <summary>
	/// Has the same two float fields as SePitchSizeData but is a separate type, used for a point
	/// such as the entrance (52, -6).
	/// </summary>
	public class SePitchPosData
	{
		public float x;
		public float y;
	}

	public class SePitchSizeData
	{
		public float x;
		public float y;
	}




	/// <summary>
	/// All attributes are public fields starting at zero or null, and the default fixture creates
	/// each player without setting any of them.
	/// </summary>
	public class SePlayerInfo
	{ 
		public string name;
		public string surname;
		public string playerImageUrl;
		public string positionString;
		public int formationPosition;

		public int playerDataID;
		public int playerStarRating;
		public int playerCost;
		public string foot;
		public int rating;
		public int ratingOrig;
		public int level;

		public float height;
		public float weight;
		public float aerialAbility;
		public float pace;
		public float strength;
		public float aggression;
		public float composure;
		public float concentration;
		public float determination;
		public float creativity;
		public float leadership;
		public float longThrows;
		public float movement;
		public float positioning;
		public float workRate;
		public float commandOfArea;
		public float distribution;
		public float handling;
		public float oneOnOnes;
		public float shotStopping;
		public float flair;
		public float marking;
		public float tackling;
		public float finishing;
		public float dribbling;
		public float longshots;
		public float crossing;
		public float control;
		public float longPassing;
		public float passing;
		public float corners;
		public float freekicks;
		public float penalties;
		public float stamina;
		public float volleying;
		public float workrate;
		public float fitness;
		public float savingPenalties;
		public int[] abilities;

		public int hairColour;
		public int hairstyle;
		public int skinColour;
		public int facialHair;
	}


	/// <summary>
	/// home and away each hold their own SeFixtureInfoTeamData instance.
	/// </summary>
	public class SeFixtureInfoData
	{
		public int seed;
		public int historyLength;

		public string tournName;
		public string referee;
		public string stadium;
		public string date;
		public int capacity;
		public int attendance;

		public SePitchData pitch;
		public SePitchPosData pitchEntrance;

		public SeFixtureInfoTeamData home;
		public SeFixtureInfoTeamData away;
	}

}
