using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The match starter on the "Multiplayer" object; it lives through every scene. A tutorial or
/// training game is set up here against the bot: gameData.mpData is filled from the club's own
/// data and a bot opponent, and the "Match" scene is loaded at once. Ladder, challenge, friendly,
/// tournament, spectated and replayed games go through the Photon client: a room is joined or
/// created, and the Match scene is loaded when the server sends the match's initial data. A search
/// that gets no data in SEARCH_TIMEOUT seconds leaves its room; a hosted friendly waits until it is
/// cancelled.
/// Messages to the server are byte arrays laid out the way cMatch reads its squished states: whole
/// numbers in two bytes, high byte first; floats as hundredths in two bytes; signed pitch values as
/// (value + 100) hundredths. Match states from the server are Huffman coded (HuffmanTree) and go to
/// the match's slave queue.
/// </summary>
public class PhotonMultiplayer : MonoBehaviour
{
	private const string GAME_VERSION = "1";
	private const float SEARCH_TIMEOUT = 30f;
	private const int ROOM_SIZE = 2;
	private const int BOT_CLUB_ID = 0;
	private const int TACTICS_CHANGES = 4;		// per side, as MatchTacticsController starts
	private const int FIRST_SUB_INDEX = 5;		// lineup slots from here on are the bench

	// Events this client sends
	public const byte EV_ACTION = 1;
	public const byte EV_TACTICS_PAUSE = 2;
	public const byte EV_NEW_TACTICS = 3;
	public const byte EV_TACTICS_SYNC_REQUEST = 4;
	public const byte EV_PASS_TARGET = 5;
	public const byte EV_SHOOT_ABILITY_USED = 6;
	public const byte EV_TUTORIAL_ABILITY_PRESSED = 7;
	public const byte EV_TUTORIAL_FINISHED = 8;
	public const byte EV_TUTORIAL_CONTINUE = 9;
	public const byte EV_PLAYBACK_PAUSE = 10;
	public const byte EV_PLAYBACK_UNPAUSE = 11;
	public const byte EV_JOIN_MATCH = 12;

	// Events the server sends
	public const byte EV_INITIAL_DATA = 100;	// MPData as JSON
	public const byte EV_STATE = 101;			// Huffman coded squished state
	public const byte EV_TACTICS_OPENED = 102;	// int: team that paused
	public const byte EV_TACTICS_RESUMED = 103;
	public const byte EV_TACTICS_SYNC = 104;	// int[][]: uses (home, away), home sub fitness, away sub fitness
	public const byte EV_SHOT_INVALID = 105;	// int: team
	public const byte EV_TAUNT = 106;			// int[]: taunt, 1 if home
	public const byte EV_SPECTATORS = 107;		// int: count
	public const byte EV_MATCH_END = 108;		// MPData results as JSON

	public GameObject multiplayerScreen;		// searching screen, shown on the PersistantCanvas
	public GameObject tempInitScreen;

	public int[] tacticsUses = new int[0];		// remaining tactic changes, home and away; empty until known
	public int[] homeSubFitness = new int[0];
	public int[] awaySubFitness = new int[0];
	public bool tacticsSet;

	public FriendlyGameType FriendlyGameType { get; private set; }

	private static PhotonMultiplayer instance;
	private GameManager gm;
	private HuffmanTree huffman = new HuffmanTree();
	private MPData pendingData;					// the online match waiting for its initial data
	private bool waiting;
	private float waitTimeLeft;					// below 0: no timeout
	private string waitFailedText;
	private GameObject searchScreen;
	private Bot bot;
	private List<byte[]> queuedStates = new List<byte[]>();

	void Awake()
	{
		// One multiplayer object lives through every scene; a copy that comes with a reloaded menu
		// removes itself.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		PhotonNetwork.OnEventCall = OnEvent;
	}

	void Update()
	{
		if (waiting && waitTimeLeft >= 0f)
		{
			waitTimeLeft -= Time.deltaTime;
			if (waitTimeLeft < 0f)
			{
				StopWaiting(waitFailedText);
			}
		}

		SeController se = MatchController();
		if (se == null || se.sm == null || se.sm.match == null)
		{
			return;
		}

		while (queuedStates.Count > 0)
		{
			se.sm.match.updateSlave(queuedStates[0]);
			queuedStates.RemoveAt(0);
		}

		if (GM().gameData.mpData != null && GM().gameData.mpData.isBotMatch)
		{
			if (bot == null)
			{
				bot = new Bot();
				se.sm.match.teams["away"].isBot = true;
			}
			bot.DoSubstitutes(Time.deltaTime);
			if (se.sm.match.teamInPlay == "away")
			{
				// The bot's abilities are kept by squad index, one below the shirt number.
				bot.UseAbilityIfAvailable(Time.deltaTime, se.getTeamsPower(1), se.sm.match.playerOnBall - 1);
			}
			if (se.sm.match.finished == 1 && !GM().gameData.mpData.matchEnd)
			{
				EndBotMatch(se.sm.match.matchStats);
			}
		}
	}

	#region Bot games

	/// <summary>
	/// The interactive tutorial against the bot. tutorialStage is the stage the tutorial starts
	/// from; worldCup 1 plays the world cup tutorial.
	/// </summary>
	public void StartTutorialGame(int tutorialStage, int worldCup)
	{
		MPData data = NewBotMatch();
		data.isInteractiveTutorial = true;
		data.interactiveTutorialStage = tutorialStage;
		data.tutorialLevel = worldCup;
		data.worldCup = worldCup == 1;
		StartBotMatch(data);
	}

	/// <summary>A training match against the bot: no arena, no rewards.</summary>
	public void StartTrainingGame()
	{
		MPData data = NewBotMatch();
		data.isTraining = true;
		StartBotMatch(data);
	}

	/// <summary>The user's club at home, the bot away with the same squad and tactics.</summary>
	private MPData NewBotMatch()
	{
		GameData gameData = GM().gameData;
		MPData data = new MPData();
		data.userClubID = gameData.clubData.clubID;
		data.isBotMatch = true;
		data.isMaster = true;

		MPClubData home = UserClubData(gameData);
		home.isHomeTeam = 1;

		MPClubData away = UserClubData(gameData);
		away.clubID = BOT_CLUB_ID;
		away.clubName = Translation.GetText("arenaName-Training");
		away.clanName = string.Empty;
		away.clanID = 0;
		away.clanBadgeID = 0;
		away.attrBoosts = new int[0];
		away.kitID = OtherKitID(gameData, home.kitID);
		away.isHomeTeam = 0;

		data.clubData = new List<MPClubData> { home, away };
		return data;
	}

	private void StartBotMatch(MPData data)
	{
		Disconnect();
		GameManager manager = GM();
		manager.gameData.mpData = data;
		manager.gameData.matchTacticsData = CopyTactics(manager.gameData.tacticsData);
		manager.gameData.ConvertTacticsLineupToShirtNums();

		tacticsUses = new int[] { TACTICS_CHANGES, TACTICS_CHANGES };
		homeSubFitness = SubFitness(data.GetHomeClubData());
		awaySubFitness = SubFitness(data.GetAwayClubData());
		tacticsSet = false;

		// Nothing to wait for: the bot's side is here.
		data.initialDataReceived = true;
		SceneManager.LoadScene("Match");
	}

	/// <summary>
	/// The end of a bot game, which no server sends: when this client's engine has played the match
	/// to its end, the result is its score, taken as ReceiveMatchEnd takes the server's. Rewards come
	/// from the server's answer to matchEndData when the end screen is continued.
	/// </summary>
	private void EndBotMatch(cMatchStats stats)
	{
		MPData data = GM().gameData.mpData;
		data.finalHomeScore = stats.teams["home"].score;
		data.finalAwayScore = stats.teams["away"].score;
		int userGoals = data.GetUserClubData().isHomeTeam == 1 ? data.finalHomeScore : data.finalAwayScore;
		int botGoals = data.finalHomeScore + data.finalAwayScore - userGoals;
		data.result = userGoals > botGoals ? MatchResult.Win : (userGoals < botGoals ? MatchResult.Loss : MatchResult.None);
		data.matchStats.homePossession = stats.teams["home"].poss;
		data.matchStats.awayPossession = stats.teams["away"].poss;
		data.matchStats.homePasses = stats.teams["home"].pass;
		data.matchStats.awayPasses = stats.teams["away"].pass;
		data.matchStats.homeShotsOnTarget = stats.teams["home"].shot;
		data.matchStats.awayShotsOnTarget = stats.teams["away"].shot;
		if (data.isInteractiveTutorial)
		{
			// The bot's tutorial is played in one game: its end is the end of the tutorial's last stage.
			data.interactiveTutorialStage = 2;
			data.interactiveTutorialComplete = true;
		}
		data.matchEnd = true;
	}

	/// <summary>
	/// What the server would answer in a bot game is answered here: the pause and the tactics
	/// count. Everything else has no one to go to.
	/// </summary>
	private void AnswerBotMessage(byte eventCode)
	{
		SeController se = MatchController();
		if (se == null)
		{
			return;
		}
		switch (eventCode)
		{
			case EV_TACTICS_PAUSE:
				se.TacticsOpened(se.IsHome ? 0 : 1);
				break;
			case EV_NEW_TACTICS:
				se.UnpauseFromTactics();
				break;
			case EV_TACTICS_SYNC_REQUEST:
				se.SetTacticalChangeCount(tacticsUses);
				break;
		}
	}

	#endregion

	#region Online games

	/// <summary>
	/// A ladder game, or a challenge game when challengeID is 0 or more. worldCup 1 looks for a
	/// world cup match.
	/// </summary>
	public void FindLadderGame(int challengeID, int worldCup)
	{
		GameData gameData = GM().gameData;
		MPData data = NewOnlineMatch();
		data.challengeID = challengeID;
		data.isChallenge = challengeID >= 0;
		data.worldCup = worldCup == 1;

		int arenaLevel = data.isChallenge ? Util.GetChallengeArenaLevel(challengeID) : Util.GetArenaLevel(gameData.clubData.gamePoints);
		Hashtable properties = new Hashtable();
		properties["type"] = data.isChallenge ? "challenge" : "ladder";
		properties["arena"] = arenaLevel;
		properties["worldCup"] = worldCup;

		Connect();
		if (!PhotonNetwork.JoinRandomRoom(properties))
		{
			PhotonNetwork.CreateRoom(NewRoomName(), properties, ROOM_SIZE);
		}
		ShowSearchScreen();
		WaitForMatch(data, SEARCH_TIMEOUT, Translation.GetText("search-no-results"));
	}

	/// <summary>
	/// Opens a friendly room and tells the other side: a clan message for a clan friendly, a direct
	/// request to requestedId for a direct one. The room waits until the game starts or is
	/// cancelled.
	/// </summary>
	public void HostFriendlyGame(int arenaLevel, string message, int betAmount, FriendlyGameType type, int requestedId)
	{
		FriendlyGameType = type;
		MPData data = NewOnlineMatch();
		data.isFriendly = true;
		data.isMaster = true;
		data.friendlyArenaLevel = arenaLevel;
		data.friendlyBetAmount = betAmount;

		Hashtable properties = new Hashtable();
		properties["type"] = "friendly";
		properties["arena"] = arenaLevel;
		properties["bet"] = betAmount;

		string roomName = NewRoomName();
		Connect();
		PhotonNetwork.CreateRoom(roomName, properties, ROOM_SIZE);
		WaitForMatch(data, -1f, string.Empty);

		if (type == FriendlyGameType.Direct)
		{
			GM().SendDirectFriendlyRequest(roomName, message, betAmount, requestedId);
		}
		else
		{
			GM().clan.CreateFriendlyMessage(roomName, message, betAmount);
		}
	}

	public void CancelFriendlyGame()
	{
		StopWaiting(null);
	}

	/// <summary>Joins the friendly hosted by clubID in roomID.</summary>
	public void JoinFriendlyGame(long clubID, string roomID, int betAmount)
	{
		MPData data = NewOnlineMatch();
		data.isFriendly = true;
		data.friendlyBetAmount = betAmount;
		JoinNamedRoom(data, roomID, Translation.GetText("fixture-friendlymatchinprogress-title"));
		if (PhotonNetwork.inRoom)
		{
			data.friendlyArenaLevel = (int)PhotonNetwork.room.CustomProperties["arena"];
			Send(EV_JOIN_MATCH, Squish(new List<byte>(), (int)clubID).ToArray());
		}
	}

	/// <summary>Watches a match that is being played in roomID.</summary>
	public void SpectateMatch(string roomID, GameType type, long clubID)
	{
		MPData data = NewOnlineMatch();
		data.isSpectating = true;
		data.isFriendly = type == GameType.Friendly;
		data.isTournament = type == GameType.Tournament;
		JoinNamedRoom(data, roomID, Translation.GetText("error-connection"));
		if (PhotonNetwork.inRoom)
		{
			Send(EV_JOIN_MATCH, Squish(new List<byte>(), (int)clubID).ToArray());
		}
	}

	/// <summary>Asks the server to play back a recorded fixture.</summary>
	public void PlayReplay(long fixtureID, string roomID)
	{
		MPData data = NewOnlineMatch();
		data.isReplay = true;

		Hashtable properties = new Hashtable();
		properties["type"] = "replay";
		properties["fixtureID"] = fixtureID;
		properties["roomID"] = roomID;

		Connect();
		PhotonNetwork.CreateRoom(NewRoomName(), properties, 1);
		WaitForMatch(data, SEARCH_TIMEOUT, Translation.GetText("fixture-replay-not-available"));
	}

	/// <summary>Plays the user's tournament fixture in the fixture's room.</summary>
	public void JoinTournamentMatch(int tournamentID, TournamentFixture fixture, int arenaLevel)
	{
		MPData data = NewOnlineMatch();
		data.isTournament = true;
		data.tournamentArenaLevel = arenaLevel;

		Hashtable properties = new Hashtable();
		properties["type"] = "tournament";
		properties["tournamentID"] = tournamentID;
		properties["arena"] = arenaLevel;

		Connect();
		PhotonNetwork.JoinOrCreateRoom(fixture.roomID, properties, ROOM_SIZE);
		ShowSearchScreen();
		WaitForMatch(data, SEARCH_TIMEOUT, Translation.GetText("search-no-results"));
	}

	/// <summary>The Photon server this client plays on, for the game server to send the opponent to.</summary>
	public string GetServerAddress()
	{
		Connect();
		return PhotonNetwork.ServerAddress;
	}

	public void Disconnect()
	{
		waiting = false;
		pendingData = null;
		HideSearchScreen();
		PhotonNetwork.Disconnect();
		bot = null;
		queuedStates.Clear();
	}

	private MPData NewOnlineMatch()
	{
		Disconnect();
		MPData data = new MPData();
		data.userClubID = GM().gameData.clubData.clubID;
		return data;
	}

	private void Connect()
	{
		if (!PhotonNetwork.connected)
		{
			PhotonNetwork.ConnectUsingSettings(GAME_VERSION);
		}
	}

	private string NewRoomName()
	{
		return GM().gameData.clubData.clubID + "-" + DateTime.UtcNow.Ticks;
	}

	private void JoinNamedRoom(MPData data, string roomID, string failedText)
	{
		Connect();
		if (PhotonNetwork.JoinRoom(roomID))
		{
			WaitForMatch(data, SEARCH_TIMEOUT, failedText);
		}
		else
		{
			PhotonNetwork.Disconnect();
			GM().ShowToast(failedText, false);
		}
	}

	private void WaitForMatch(MPData data, float timeout, string failedText)
	{
		pendingData = data;
		waiting = true;
		waitTimeLeft = timeout;
		waitFailedText = failedText;
	}

	/// <summary>Ends a search or a hosted room without a match; a toast says why when there is a reason.</summary>
	private void StopWaiting(string reason)
	{
		Disconnect();
		GameObject touchInput = GameObject.Find("TouchInput");
		if (touchInput != null)
		{
			touchInput.GetComponent<MobileInput>().SetSwipeState(true);
		}
		if (!string.IsNullOrEmpty(reason))
		{
			GM().ShowToast(reason, false);
		}
	}

	private void ShowSearchScreen()
	{
		HideSearchScreen();
		searchScreen = Instantiate(multiplayerScreen, GameObject.Find("PersistantCanvas").transform, false);
	}

	private void HideSearchScreen()
	{
		if (searchScreen != null)
		{
			Destroy(searchScreen);
			searchScreen = null;
		}
	}

	#endregion

	#region Messages to the server

	/// <summary>
	/// One pitch action (PitchActionsHandler.ACTION_*): the player, its power, a pitch point or shot
	/// height and direction, a target (pass receiver, direction or ability), whether an ability is
	/// requested, and the spin.
	/// </summary>
	public void SendActionMessage(int action, int player, int power, float x, float y, int target, int requestAbility, float spinX = 0f, float spinY = 0f)
	{
		List<byte> message = new List<byte>();
		message.Add((byte)action);
		message.Add((byte)player);
		Squish(message, power);
		SquishSigned(message, x);
		SquishSigned(message, y);
		Squish(message, target);
		message.Add((byte)(requestAbility + 1));
		SquishSigned(message, spinX);
		SquishSigned(message, spinY);
		Send(EV_ACTION, message.ToArray());

		// In a bot game no match server turns the action into the player's input: this client is the
		// master, and its engine takes the action codes as its input action types (cTeam.applyInput).
		MPData data = GM().gameData.mpData;
		SeController se = MatchController();
		cPlayer onPitch;
		if (!PhotonNetwork.inRoom && data != null && data.isBotMatch && data.isMaster && se != null && se.sm != null
			&& se.sm.match.teams[data.GetUserClubData().isHomeTeam == 1 ? "home" : "away"].players.TryGetValue(player, out onPitch))
		{
			onPitch.playerInput = new cPlayerInput(action, new v3d(x, y, 0f), player, target, power);
		}
	}

	public void SendPassTargetPlayer(int playerID, int requestAbility)
	{
		Send(EV_PASS_TARGET, new byte[] { (byte)playerID, (byte)(requestAbility + 1) });
	}

	public void SetShootAbilityUsed()
	{
		Send(EV_SHOOT_ABILITY_USED, new byte[0]);
	}

	public void SendTacticsPause()
	{
		Send(EV_TACTICS_PAUSE, new byte[] { (byte)PitchActionsHandler.ACTION_TACTICS_PAUSE });
	}

	/// <summary>The new formation and the lineup as the server numbers it (shirt numbers).</summary>
	public void SendNewTactics(GameData data)
	{
		List<byte> message = new List<byte>();
		message.Add((byte)data.matchTacticsData.formationID);
		foreach (int shirt in data.GetShirtIDsForServerLineup(true))
		{
			message.Add((byte)shirt);
		}
		Send(EV_NEW_TACTICS, message.ToArray());
	}

	public void SendTacticsSyncRequest()
	{
		Send(EV_TACTICS_SYNC_REQUEST, new byte[0]);
	}

	public void SendTutorialAbilityPressedMessage()
	{
		Send(EV_TUTORIAL_ABILITY_PRESSED, new byte[0]);
	}

	public void SendTutorialFinishedMessage()
	{
		Send(EV_TUTORIAL_FINISHED, new byte[0]);
	}

	public void SendPlaybackPause()
	{
		Send(EV_PLAYBACK_PAUSE, new byte[0]);
	}

	public void SendPlaybackUnpause()
	{
		Send(EV_PLAYBACK_UNPAUSE, new byte[0]);
	}

	/// <summary>After a tutorial stage's end screen: the next stage is played in the same match.</summary>
	public void TutorialContinue()
	{
		MPData data = GM().gameData.mpData;
		data.matchEnd = false;
		FindObjectOfType<MatchInitializer>().ResetForTutorial();
		Send(EV_TUTORIAL_CONTINUE, new byte[] { (byte)data.interactiveTutorialStage });
	}

	private void Send(byte eventCode, byte[] message)
	{
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.RaiseEvent(eventCode, message);
		}
		else if (GM().gameData.mpData != null && GM().gameData.mpData.isBotMatch)
		{
			AnswerBotMessage(eventCode);
		}
	}

	// The layouts cMatch.unsquish and unsquishFloat read.
	private static List<byte> Squish(List<byte> message, int value)
	{
		message.Add((byte)((value >> 8) & 255));
		message.Add((byte)(value & 255));
		return message;
	}

	private static void SquishSigned(List<byte> message, float value)
	{
		// As cMatch.oldUnsquishCoord reads: hundredths offset by 100.
		Squish(message, Mathf.RoundToInt((value + 100f) * 100f));
	}

	#endregion

	#region Messages from the server

	private void OnEvent(byte eventCode, object content, int senderId)
	{
		switch (eventCode)
		{
			case EV_INITIAL_DATA:
				ReceiveInitialData((string)content);
				break;
			case EV_STATE:
				queuedStates.Add(huffman.clientDecode((byte[])content));
				break;
			case EV_TACTICS_OPENED:
				if (GM().gameData.mpData.isSpectating)
				{
					MatchController().ShowSpectatorTacticsWindow();
				}
				MatchController().TacticsOpened((int)content);
				break;
			case EV_TACTICS_RESUMED:
				MatchController().UnpauseFromTactics();
				break;
			case EV_TACTICS_SYNC:
				int[][] sync = (int[][])content;
				tacticsUses = sync[0];
				homeSubFitness = sync[1];
				awaySubFitness = sync[2];
				if (MatchController() != null)
				{
					MatchController().SetTacticalChangeCount(tacticsUses);
					MatchController().SetSubStartingFitness(homeSubFitness, awaySubFitness);
					tacticsSet = true;
				}
				break;
			case EV_SHOT_INVALID:
				MatchController().ShotRequestWasInvalid((int)content);
				break;
			case EV_TAUNT:
				int[] taunt = (int[])content;
				FindObjectOfType<MatchInitializer>().ShowTaunt((TauntType)taunt[0], taunt[1] == 1);
				break;
			case EV_SPECTATORS:
				FindObjectOfType<MatchInitializer>().UpdateSpectatorCount((int)content);
				break;
			case EV_MATCH_END:
				ReceiveMatchEnd((string)content);
				break;
		}
	}

	/// <summary>The clubs and nodes of the match; the Match scene is loaded for it.</summary>
	private void ReceiveInitialData(string json)
	{
		MPData received = JsonUtility.FromJson<MPData>(json);
		MPData data = waiting ? pendingData : GM().gameData.mpData;
		data.clubData = received.clubData;
		data.homeNodeID = received.homeNodeID;
		data.awayNodeID = received.awayNodeID;
		data.isMaster = received.isMaster;
		if (data.isReplay)
		{
			data.replayArenaLevel = received.replayArenaLevel;
		}
		data.initialDataReceived = true;

		bool newMatch = waiting;
		waiting = false;
		HideSearchScreen();
		if (newMatch)
		{
			GameManager manager = GM();
			manager.gameData.mpData = data;
			manager.gameData.matchTacticsData = CopyTactics(manager.gameData.tacticsData);
			manager.gameData.ConvertTacticsLineupToShirtNums();
			tacticsUses = new int[0];
			tacticsSet = false;
			SceneManager.LoadScene("Match");
		}
	}

	private void ReceiveMatchEnd(string json)
	{
		MPData received = JsonUtility.FromJson<MPData>(json);
		MPData data = GM().gameData.mpData;
		data.result = received.result;
		data.challengeResult = received.challengeResult;
		data.gamePointsWon = received.gamePointsWon;
		data.packLevelWon = received.packLevelWon;
		data.packSlot = received.packSlot;
		data.cashWon = received.cashWon;
		data.creditsWon = received.creditsWon;
		data.finalHomeScore = received.finalHomeScore;
		data.finalAwayScore = received.finalAwayScore;
		data.matchStats = received.matchStats;
		data.interactiveTutorialStage = received.interactiveTutorialStage;
		data.interactiveTutorialComplete = received.interactiveTutorialComplete;
		data.matchEnd = true;
	}

	#endregion

	#region Init screen

	public void ShowTempInitScreen()
	{
		TempInitScreen().SetActive(true);
	}

	public void HideTempInitScreen()
	{
		TempInitScreen().SetActive(false);
	}

	private GameObject TempInitScreen()
	{
		// Found while it is still showing, and kept, since a hidden object can't be found by name.
		if (tempInitScreen == null)
		{
			tempInitScreen = GameObject.Find("TempInitScreen");
		}
		return tempInitScreen;
	}

	#endregion

	#region Helpers

	private GameManager GM()
	{
		if (gm == null)
		{
			gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		}
		return gm;
	}

	private static SeController MatchController()
	{
		GameObject pitchHolder = GameObject.Find("PitchHolder");
		return pitchHolder == null ? null : pitchHolder.GetComponent<SeController>();
	}

	private static MPClubData UserClubData(GameData gameData)
	{
		MPClubData club = new MPClubData();
		club.clubID = gameData.clubData.clubID;
		club.clubName = gameData.clubData.clubName;
		club.clanName = gameData.clubData.clanName;
		club.clanID = gameData.clubData.clanID;
		club.clanBadgeID = gameData.clubData.clanBadgeID;
		club.gamePoints = gameData.clubData.gamePoints;
		club.managerLevel = gameData.clubData.level;
		club.tacticsData = CopyTactics(gameData.tacticsData);
		club.playerData = new List<PlayerData>(gameData.playerData);
		// No unlocks from the server means no boosts.
		club.attrBoosts = gameData.managerLevelUnlocksData ?? new int[0];
		club.kitID = ClubKitID(gameData);
		return club;
	}

	/// <summary>The club's first chosen kit, else the first kit there is.</summary>
	private static int ClubKitID(GameData gameData)
	{
		if (gameData.selectedClubKits != null && gameData.selectedClubKits.Length > 0 && gameData.selectedClubKits[0] > 0)
		{
			return gameData.selectedClubKits[0];
		}
		return gameData.kitData[0].KitID;
	}

	/// <summary>The first kit that is not the home side's.</summary>
	private static int OtherKitID(GameData gameData, int homeKitID)
	{
		foreach (KitData kit in gameData.kitData)
		{
			if (kit.KitID != homeKitID)
			{
				return kit.KitID;
			}
		}
		return homeKitID;
	}

	private static TacticsData CopyTactics(TacticsData tactics)
	{
		TacticsData copy = new TacticsData();
		copy.formationID = tactics.formationID;
		copy.lineup = (int[])tactics.lineup.Clone();
		copy.powerCards = tactics.powerCards;
		return copy;
	}

	/// <summary>The fitness of the bench players, in lineup order.</summary>
	private static int[] SubFitness(MPClubData club)
	{
		List<int> fitness = new List<int>();
		for (int i = FIRST_SUB_INDEX; i < club.tacticsData.lineup.Length; i++)
		{
			foreach (PlayerData player in club.playerData)
			{
				if (player.playerDataID == club.tacticsData.lineup[i])
				{
					fitness.Add(player.playerFitness);
					break;
				}
			}
		}
		return fitness.ToArray();
	}

	#endregion
}
