/*
 * Runs the client side of a knockout tournament as one persistent MonoBehaviour. It lists the
 * tournament types with their prizes and rules, checks the player's lineup and posts a join
 * request. It then polls the server for members and fixtures and redraws a bracket screen. Server
 * JSON flows through ParseTournamentData into tournamentMembers and tournamentFixtures, which
 * DrawTournamentTreeScreen, DrawFixtureTimes and AttemptToStartTournamentMatch all read. Polling
 * is a loop of PollTournamentData, GetTournamentData and GetTournamentDataCallback gated by
 * continuePoll, with an Update watchdog that restarts a stalled request; GetScreens must have
 * cached the panels before the waiting or tree screens are drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.UI;
using SimpleJSON;
using BRITEVEX.Player.PlayerFunctions;

public class Tournaments : MonoBehaviour
{
    private const int TOURNAMENT_STATE_OPEN = 0;
    private const int TOURNAMENT_STATE_INPLAY = 1;
    private const int TOURNAMENT_STATE_COMPLETE = 2;

    /// <summary>
    /// Fixture states as sent in each fixture's Completed field: COMPLETE and FAILED_TO_COMPLETE
    /// both count as finished in the bracket, while NOT_STARTED and PLAYING count as still to be
    /// played.
    /// </summary>
    private const int TOURNAMENT_FIXTURE_NOT_STARTED = 0;
    private const int TOURNAMENT_FIXTURE_COMPLETE = 1;
    private const int TOURNAMENT_FIXTURE_FAILED_TO_COMPLETE = 2;
    private const int TOURNAMENT_FIXTURE_PLAYING = 3;

    /// <summary>
    /// Seconds a poll request may stay in flight before Update starts a fresh poll; a request sent
    /// at t=0 is replaced on the first frame after t=15.
    /// </summary>
    private const int TOURNAMENT_POLL_TIMEOUT_SECS = 15;

    /// <summary>
    /// Set in Awake to the first instance; any later duplicate destroys itself.
    /// </summary>
    public static Tournaments instance;

    /// <summary>
    /// Type of the current tournament, set on join, by SetTournamentType, or from TypeID in each
    /// parsed reply; null if the ID is not in the game data list. Drawing, match timing and match
    /// start all read it.
    /// </summary>
    private TournamentTypeData tournamentType;

    /// <summary>
    /// Maps each member's customer ID to the name shown in the bracket; it is rebuilt from scratch
    /// on every parse, and its Count drives the waiting screen's joined/max text.
    /// </summary>
    public Dictionary<int, string> tournamentMembers = new Dictionary<int, string>();
    /// <summary>
    /// Fixtures of the current tournament, merged by tournamentFixtureID across polls so
    /// per-fixture flags and estimated times survive; only TournamentFinishedButtonClick empties
    /// it.
    /// </summary>
    public List<TournamentFixture> tournamentFixtures = new List<TournamentFixture>();
    /// <summary>
    /// Static, so these cached panels are shared; GetScreens fills each one while it is null, and
    /// the draw methods use them without further lookup.
    /// </summary>
    private static GameObject tournamentsPanel, treeScreen, waitingForPlayersScreen;
    /// <summary>
    /// Coroutine returned by the poll AjaxRequest's Post, kept so a new poll or an unpause can stop
    /// the request still waiting.
    /// </summary>
    private Coroutine currentPollRequest;
    private int homeClubID, awayClubID;
    /// <summary>
    /// Round the user is expected to play next; overwritten from CurrentRound on each parse and
    /// bumped locally by TournamentRoundComplete.
    /// </summary>
    private int currentRound;
    /// <summary>
    /// Winner's customer ID from the last parse; the final-panel code treats 0 as no winner yet.
    /// </summary>
    private int winnerId;
    private int creatorId;
    private int tournamentArenaLevel;
    /// <summary>
    /// winnerDisplayed makes the winner animation and prize setup run once per bracket;
    /// userIsWinner and winnerPrizeClaimed then tell LeaveTournament whether to claim the prize
    /// pack.
    /// </summary>
    private bool winnerDisplayed;
    private bool userIsWinner;
    /// <summary>
    /// Chooses between a plain redraw and a full initialisation when a poll returns fixtures;
    /// cleared when the player leaves through the finished button.
    /// </summary>
    private bool treeScreenInitialised;
    /// <summary>
    /// When set, the next match start skips the ten-second countdown; it is reset after each start
    /// attempt.
    /// </summary>
    private bool skipMatchStartDelay;
    /// <summary>
    /// Master switch for the poll loop: PollTournamentData and GetTournamentDataCallback go no
    /// further while it is false, so clearing it stops polling after the request already in flight.
    /// </summary>
    private bool continuePoll;
    /// <summary>
    /// Starts true so no prize claim happens until the winner path in DrawTournamentTreeScreen sets
    /// it false.
    /// </summary>
    private bool winnerPrizeClaimed = true;
    /// <summary>
    /// Set by JoinTournament so the first fixture panel built afterwards plays the entry-fee coin
    /// animation; cleared as that animation starts and again when it ends.
    /// </summary>
    public bool coinAnimationTrigger = false;
    private int lastUpdateMatchTime;
    /// <summary>
    /// Member count from the last waiting-screen draw; it starts at 1, so the first draw that shows
    /// two or more members animates.
    /// </summary>
    public int lastNumberChecker = 1;
    /// <summary>
    /// Accumulates frame time so fixture clocks are redrawn about once per second while the tree
    /// panel is cached.
    /// </summary>
    private float fixtureTimeUpdateTimer;

    /// <summary>
    /// Time the current poll request has been in flight, reset whenever no request is pending.
    /// </summary>
    private float pollWatchdogTimer;
    /// <summary>
    /// True from GetTournamentData until its callback runs; TournamentLeft also clears it.
    /// </summary>
    private bool pollRequestInProgress;
    /// <summary>
    /// Guards AttemptToStartTournamentMatch so overlapping polls cannot run two countdowns or join
    /// the same match twice.
    /// </summary>
    private bool attemptingToStartMatch;

    public TournamentTypeData TournamentType
    {
        get
        {
            return tournamentType;
        }
    }

    /// <summary>
    /// Keeps one instance alive across scene loads: the first becomes instance and survives, and
    /// any later copy destroys its GameObject, so the state above exists only once.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        
    }

    /// <summary>
    /// Looks the type up by ID in the game data; an unknown ID stores null.
    /// </summary>
    public void SetTournamentType(int typeID)
    {
        tournamentType = GetTournamentTypeData(typeID);
    }

    /// <summary>
    /// Both timers run only once the tree panel has been cached, so nothing here happens before
    /// GetScreens.
    /// </summary>
    void Update()
    {
        if (treeScreen != null)
        {
            if (pollRequestInProgress)
            {
                pollWatchdogTimer += Time.deltaTime;
                // Watchdog: after 15 seconds without a callback a new poll is started, and that
                // poll stops currentPollRequest itself after its three-second wait. The timer
                // restarts from zero, so this fires at most once per 15 seconds.
                if (pollWatchdogTimer > TOURNAMENT_POLL_TIMEOUT_SECS && currentPollRequest != null)
                {
                    pollWatchdogTimer = 0;
                    Debug.Log("Stopping poll as it's taking too long");
                    StartCoroutine(PollTournamentData());
                }
            }
            else
            {
                pollWatchdogTimer = 0;
            }

            // Drives DrawFixtureTimes, which adds one second to each playing fixture's estimate
            // per call, so the displayed clocks count down between polls.
            fixtureTimeUpdateTimer += Time.deltaTime;
            if (fixtureTimeUpdateTimer > 1.0f)
            {
                fixtureTimeUpdateTimer = 0;
                DrawFixtureTimes();
            }
        }
    }

    /// <summary>
    /// Sends the leave-open request on quit; it only posts while the club still has a tournament
    /// ID.
    /// </summary>
    void OnApplicationQuit()
    {
        LeaveOpenTournament();
    }

    /// <summary>
    /// Acts on resume only (pauseStatus false) and only while polling is meant to continue: the
    /// pending request is stopped and a fresh poll cycle begins with the watchdog cleared.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (continuePoll)
            {
                if (currentPollRequest != null)
                {
                    StopCoroutine(currentPollRequest);
                }
                Debug.Log("Starting poll after unpause");
                pollWatchdogTimer = 0;
                StartCoroutine(PollTournamentData());
            }
        }
    }

    /// <summary>
    /// Marks the user's current-round fixture complete locally so FindUserFixture stops returning
    /// it, then moves to the next round; the next parse overwrites both the state and currentRound
    /// with the server's values.
    /// </summary>
    public void TournamentRoundComplete()
    {
        TournamentFixture fixture = FindUserFixture(currentRound);
        if (fixture != null)
        {
            fixture.fixtureState = TOURNAMENT_FIXTURE_COMPLETE;
        }
        
        currentRound++;
    }

    /// <summary>
    /// Builds one row per entry in the game data tournament list inside the cached tournaments
    /// panel. Each row shows the name, arena image, size, prize, entry fee, a join or locked button
    /// and the rules; the world cup wins panel is then filled or hidden.
    /// </summary>
    public void DrawTournamentScreen()
    {
        // Caches the panels; SwitchTournamentScreen and the row instantiation below both rely on
        // them.
        GetScreens();
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        SwitchTournamentScreen(TournamentScreen.Join);

        bool worldCupTournament = false;

        // Populate list of tournaments
        int tournamentNumber = 0;
        // A CreatorID of 100 on any listed type switches on the world cup panel below; the row
        // itself is built the same way either way.
        foreach (TournamentTypeData typeData in gm.gameData.tournamentList)
        {
            // If world cup, show panel
            if (typeData.CreatorID == 100)
            {
                worldCupTournament = true;
            }

            GameObject newTournament = (GameObject)Instantiate(Resources.Load("TournamentRowPanel"), tournamentsPanel.transform, false);
            newTournament.name = "Tournament " + tournamentNumber;

            tournamentNumber++;

            // Set tournament name
            newTournament.transform.Find("TitleText").GetComponent<Text>().text = typeData.Name;
            
            // An ArenaLevel of 0 is rewritten to -1 on the shared list entry, so later reads of
            // this type's ArenaLevel, such as the match join call, see -1.
            if (typeData.ArenaLevel == 0)
            {
                typeData.ArenaLevel = -1;
            }

            if (typeData.ArenaLevel > 0)
            {
                newTournament.transform.Find("PanelBack").GetComponent<ArenaImageController>().LoadArenaImageLandscape(typeData.ArenaLevel);
            }

            newTournament.transform.Find("PlayersNumberText").GetComponent<Text>().text = typeData.MaxUsers.ToString();

            // Set trophies
            Transform prizePanel = newTournament.transform.Find("PrizePanel");
            prizePanel.Find("Prize").GetComponent<Text>().text = Translation.GetText("prize");

            prizePanel.Find("Trophies/Amount").GetComponent<Text>().text = "+" + typeData.TrophyAmount.ToString();

            //If player prize
            if (typeData.PlayerDataID > 0)
            {
                // A player prize replaces the coins/cash and XP card prizes with a single card;
                // the first allPlayerData entry with a matching ID is used, then the loop breaks.
                string cardLayerName = "TV";
                prizePanel.Find("PlayerCard").gameObject.SetActive(true);
                prizePanel.Find("CoinsCash").gameObject.SetActive(false);
                prizePanel.Find("Cards").gameObject.SetActive(false);

                for (int i = 0; i < gm.gameData.allPlayerData.Length; i++)
                {
                    if (gm.gameData.allPlayerData[i].playerDataID == typeData.PlayerDataID)
                    {
                        GameObject card = Instantiate(gm.DonationCardOringal, prizePanel.Find("PlayerCard").transform, false);
                        card.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(prizePanel.Find("PlayerCard").GetComponent<RectTransform>().rect.width / 2, -45);

                        // Prefers the player's own copy from playerData when the ID is in
                        // playerDataIDs, otherwise the catalogue entry; playerDataIDs and
                        // playerData are read as parallel arrays.
                        int playerIndex = Array.IndexOf(gm.gameData.playerDataIDs, typeData.PlayerDataID);
                        if (playerIndex > -1)
                        {
                            card.GetComponent<PlayerCard>().PlayerData = gm.gameData.playerData[playerIndex];
                        }
                        else
                        {
                            card.GetComponent<PlayerCard>().PlayerData = gm.gameData.allPlayerData[i];
                        }
                        

                        card.GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.SummaryCard, false);

                        // Moves the card's sprites onto the TV sorting layer and hides the
                        // ability, position and level parts, leaving the summary card face.
                        card.transform.Find("CardTemplate-Background").GetComponent<SpriteRenderer>().sortingLayerName = cardLayerName;
                        card.transform.Find("CardTemplate-Background/Shadow").GetComponent<SpriteRenderer>().sortingLayerName = cardLayerName;
                        card.transform.Find("CardTemplate-Image").GetComponent<SpriteRenderer>().sortingLayerName = cardLayerName;

                        card.transform.Find("Ability1").gameObject.SetActive(false);
                        card.transform.Find("Ability2").gameObject.SetActive(false);
                        card.transform.Find("CardTemplate-Position").gameObject.SetActive(false);
                        card.transform.Find("CardTemplate-Level").gameObject.SetActive(false);

                        break;
                    }
                }
            }
            else
            {
                // Set coins and cash
                prizePanel.Find("CoinsCash/CoinAmount").GetComponent<Text>().text = typeData.Credits.ToString();
                prizePanel.Find("CoinsCash/CashAmount").GetComponent<Text>().text = typeData.Cash.ToString();

                // A negative Credits or Cash value hides that amount, so 0 still shows as 0 while
                // -1 removes it.
                prizePanel.Find("CoinsCash/CoinAmount").gameObject.SetActive(typeData.Credits >= 0);
                prizePanel.Find("CoinsCash/CashAmount").gameObject.SetActive(typeData.Cash >= 0);

                // Set Cards
                prizePanel.Find("Cards/Good/Amount").GetComponent<Text>().text = "x" + typeData.GoodXP;
                prizePanel.Find("Cards/Superb/Amount").GetComponent<Text>().text = "x" + typeData.SuperbXP;
                prizePanel.Find("Cards/Elite/Amount").GetComponent<Text>().text = "x" + typeData.UltimateXP;

                // Same rule for the XP card prizes: each tier shows when its count is 0 or more.
                prizePanel.Find("Cards/Good").gameObject.SetActive(typeData.GoodXP >= 0);
                prizePanel.Find("Cards/Superb").gameObject.SetActive(typeData.SuperbXP >= 0);
                prizePanel.Find("Cards/Elite").gameObject.SetActive(typeData.UltimateXP >= 0);
            }

            // Set tournament entry
            Transform entryPanel = newTournament.transform.Find("EntryPanel");
            entryPanel.Find("EntryText").GetComponent<Text>().text = Translation.GetText("entry-fee");
            entryPanel.Find("CreditsText").GetComponent<Text>().text = typeData.EntryFee.ToString();

            // Check for join level requirement
            if (Util.GetArenaLevel(gm.gameData.clubData.gamePoints) >= typeData.minUserArenaLevel && Util.GetArenaLevel(gm.gameData.clubData.gamePoints) <= typeData.maxUserArenaLevel)
            {
                // Reached only when the player's arena level from gamePoints lies within
                // minUserArenaLevel..maxUserArenaLevel, both ends inclusive; with a range of 2..4
                // a level-4 player can join and a level-5 player sees Locked.
                entryPanel.Find("LockedButton").gameObject.SetActive(false);
                entryPanel.Find("GreenButton").GetComponentInChildren<Text>().text = Translation.GetText("fixture-join");
                // The ID is copied into a local first so each row's listener joins its own
                // tournament type.
                int tournamentTypeId = typeData.TypeID;
                entryPanel.Find("GreenButton").GetComponent<Button>().onClick.AddListener(delegate { JoinTournament(tournamentTypeId); });
            }
            else
            {
                entryPanel.Find("GreenButton").gameObject.SetActive(false);
                entryPanel.Find("LockedButton").GetComponentInChildren<Text>().text = Translation.GetText("locked");
            }

            newTournament.transform.Find("Rules").GetComponent<Text>().text = Translation.GetText("advanced-rules");

            // Fills the row's TournamentRules block from the same type data.
            DrawTournamentRules(typeData, newTournament);
        }

        // The nav bar's TV sprite is swapped for the world cup sprite, and the wins panel lists
        // the world cup clubs.
        if (worldCupTournament == true)
        {
            GameObject.Find("NavigationBarSlide/NavImageLayer/TVImage").transform.Find("TVSprite").GetComponent<SpriteRenderer>().sprite = GameObject.Find("NavigationBarSlide/NavImageLayer/TVImage").transform.Find("WorldCupSprite").GetComponent<SpriteRenderer>().sprite;

            // Wins
            Transform worldCupWinsPanel = tournamentsPanel.transform.Find("WorldCupWins");

            worldCupWinsPanel.Find("TitleImage/TitleText1").GetComponent<Text>().text = "Football Clash World Cup";
            worldCupWinsPanel.Find("TitleImage/TitleText2").GetComponent<Text>().text = Translation.GetText("number-of-wins");


            // Fixed at eight entries, indexing worldCupWins 0..7 and the children
            // Country1..Country8.
            for (int worldCupClubId = 0; worldCupClubId < 8; worldCupClubId++)
            {
                worldCupWinsPanel.Find("Countries/Country" + (worldCupClubId + 1) + "/CountryName").GetComponent<Text>().text = Util.GetWorldCupName(worldCupClubId);

                int numberOfWins = gm.gameData.worldCupWins[worldCupClubId];

                // With wins, the highlighted flag carries the badge and the count shows as 'xN' (3
                // wins shows x3); the grey flag is hidden.
                if (numberOfWins > 0)
                {
                    worldCupWinsPanel.Find("Countries/Country" + (worldCupClubId + 1) + "/WinsText").GetComponent<Text>().text = "x" + numberOfWins.ToString();
                    Transform highlightHolder = worldCupWinsPanel.Find("Countries/Country" + (worldCupClubId + 1) + "/FlagHighLight");
                    GameObject.Find("MenuGlobals").GetComponent<ClanImageController>().LoadClanBadge(Util.GetWorldCupBadge(worldCupClubId), highlightHolder);
                    worldCupWinsPanel.Find("Countries/Country" + (worldCupClubId + 1) + "/FlagGrey").gameObject.SetActive(false);
                }
                else
                {
                    // With no wins the count is empty, the name is greyed and the badge loads into
                    // the grey flag instead.
                    worldCupWinsPanel.Find("Countries/Country" + (worldCupClubId + 1) + "/WinsText").GetComponent<Text>().text = string.Empty;
                    worldCupWinsPanel.Find("Countries/Country" + (worldCupClubId + 1) + "/CountryName").GetComponent<Text>().color = Util.HexToColour("878686FF");

                    Transform disabledHolder = worldCupWinsPanel.Find("Countries/Country" + (worldCupClubId + 1) + "/FlagGrey");
                    GameObject.Find("MenuGlobals").GetComponent<ClanImageController>().LoadClanBadge(Util.GetWorldCupBadge(worldCupClubId), disabledHolder);
                    worldCupWinsPanel.Find("Countries/Country" + (worldCupClubId + 1) + "/FlagHighLight").gameObject.SetActive(false);
                }
            }
        }
        else
        {
            tournamentsPanel.transform.Find("WorldCupWins").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows or hides the rule lines of one tournament row: Line1 for lineup restrictions, Line101
    /// for the fixed club lists, Line2 for per-tier card caps, Line3 for level needs and Line4 for
    /// time, extra time and goals.
    /// </summary>
    public void DrawTournamentRules(TournamentTypeData tournamentData, GameObject clone)
    {
        bool generalTournamentRules = false;
        bool specificTournamentRules = false;
        bool maxCardsType = false;
        bool createdUsersRules = false;

        // The three lines and Line1's card icons start reset; each section then enables what
        // applies, and a line is hidden if nothing in it did.
        clone.transform.Find("TournamentRules/Line1").gameObject.SetActive(true);
        clone.transform.Find("TournamentRules/Line2").gameObject.SetActive(true);
        clone.transform.Find("TournamentRules/Line3").gameObject.SetActive(true);

        clone.transform.Find("TournamentRules/Line1/Cards/Legend").gameObject.SetActive(false);
        clone.transform.Find("TournamentRules/Line1/Cards/Elite").gameObject.SetActive(false);
        clone.transform.Find("TournamentRules/Line1/Cards/Superb").gameObject.SetActive(false);
        clone.transform.Find("TournamentRules/Line1/Cards/Good").gameObject.SetActive(false);
        clone.transform.Find("TournamentRules/Line1/Cards").gameObject.SetActive(true);

        #region Special Tournament Rules

        // Level 1
        if (tournamentData.ruleCardType > 0)
        {
            // ruleCardType is one-based with 0 meaning no rule, so subtracting one maps 1..4 to
            // Good, Superb, Elite, Legend; 3 becomes case 2 and shows the Elite icon.
            // CheckTournamentRules applies the same offset.
            switch (tournamentData.ruleCardType - 1)
            {
                case 3:
                    clone.transform.Find("TournamentRules/Line1/Cards/Legend").gameObject.SetActive(true);
                    clone.transform.Find("TournamentRules/Line1/Cards/Text").GetComponentInChildren<Text>().text = Translation.GetText("card-level-legend") + " x7";
                    break;
                case 2:
                    clone.transform.Find("TournamentRules/Line1/Cards/Elite").gameObject.SetActive(true);
                    clone.transform.Find("TournamentRules/Line1/Cards/Text").GetComponentInChildren<Text>().text = Translation.GetText("card-level-elite") + " x7";
                    break;
                case 1:
                    clone.transform.Find("TournamentRules/Line1/Cards/Superb").gameObject.SetActive(true);
                    clone.transform.Find("TournamentRules/Line1/Cards/Text").GetComponentInChildren<Text>().text = Translation.GetText("card-level-superb") + " x7";
                    break;
                case 0:
                    clone.transform.Find("TournamentRules/Line1/Cards/Good").gameObject.SetActive(true);
                    clone.transform.Find("TournamentRules/Line1/Cards/Text").GetComponentInChildren<Text>().text = Translation.GetText("card-level-good") + " x7";
                    break;
            }

            generalTournamentRules = true;
        }
        else
        {
            clone.transform.Find("TournamentRules/Line1/Cards").gameObject.SetActive(false);
        }

        // Level 2
        clone.transform.Find("TournamentRules/Line1/Nationality").gameObject.SetActive(true);
        clone.transform.Find("TournamentRules/Line1/Nationality/Text").gameObject.SetActive(true);

        // A non-empty ruleCountry loads its flag and counts as a restriction; an empty string
        // hides the nationality entry.
        if (tournamentData.ruleCountry.Length > 0)
        {
            GameObject.Find("MenuGlobals").GetComponent<CountryFlagImageController>().LoadFlagImage(tournamentData.ruleCountry, clone.transform.Find("TournamentRules/Line1/Nationality/CountryFlag/Image"));
            clone.transform.Find("TournamentRules/Line1/Nationality/Text").GetComponentInChildren<Text>().text = Translation.GetText("players") + " x7";

            generalTournamentRules = true;
        }
        else
        {
            clone.transform.Find("TournamentRules/Line1/Nationality").gameObject.SetActive(false);
            clone.transform.Find("TournamentRules/Line1/Nationality/Text").gameObject.SetActive(false);
        }

        // Level 3
        clone.transform.Find("TournamentRules/Line1/Position/Defence").gameObject.SetActive(false);
        clone.transform.Find("TournamentRules/Line1/Position/Midfield").gameObject.SetActive(false);
        clone.transform.Find("TournamentRules/Line1/Position/Attack").gameObject.SetActive(false);
        clone.transform.Find("TournamentRules/Line1/Position").gameObject.SetActive(true);

        // rulePosition 2, 3 and 4 show defenders, midfielders and forwards; any other positive
        // value still marks the line as used, with no icon.
        if (tournamentData.rulePosition > 0)
        {
            switch (tournamentData.rulePosition)
            {
                case 2:
                    clone.transform.Find("TournamentRules/Line1/Position/Defence").gameObject.SetActive(true);
                    clone.transform.Find("TournamentRules/Line1/Position/Text").GetComponentInChildren<Text>().text = Translation.GetText("squad-filter-defenders") + " x7";
                    break;
                case 3:
                    clone.transform.Find("TournamentRules/Line1/Position/Midfield").gameObject.SetActive(true);
                    clone.transform.Find("TournamentRules/Line1/Position/Text").GetComponentInChildren<Text>().text = Translation.GetText("squad-filter-midfielders") + " x7";
                    break;
                case 4:
                    clone.transform.Find("TournamentRules/Line1/Position/Attack").gameObject.SetActive(true);
                    clone.transform.Find("TournamentRules/Line1/Position/Text").GetComponentInChildren<Text>().text = Translation.GetText("squad-filter-forwards") + " x7";
                    break;
            }

            generalTournamentRules = true;
        }
        else
        {
            clone.transform.Find("TournamentRules/Line1/Position").gameObject.SetActive(false);
        }

        // Level 4
        clone.transform.Find("TournamentRules/Line1/Arena").gameObject.SetActive(true);

        // ruleArenaLevel caps the arena of each lineup card; the text has the arena name
        // substituted for {Arena}.
        if (tournamentData.ruleArenaLevel > 0)
        {
            string arenaText = Translation.GetText("arena-players-below");

            clone.transform.Find("TournamentRules/Line1/Arena/Image").GetComponent<ArenaImageController>().LoadArenaImage(tournamentData.ruleArenaLevel);
            clone.transform.Find("TournamentRules/Line1/Arena/Text").GetComponentInChildren<Text>().text = arenaText.Replace("{Arena}", Util.GetArenaName(tournamentData.ruleArenaLevel));

            generalTournamentRules = true;
        }
        else
        {
            clone.transform.Find("TournamentRules/Line1/Arena").gameObject.SetActive(false);
        }

        // CreatorID 100 or 101 replaces Line1 with Line101, which lists fixed club names instead
        // of restrictions, even if rules above were set.
        if (tournamentData.CreatorID == 100 || tournamentData.CreatorID == 101)
        {
            createdUsersRules = true;
            generalTournamentRules = false;

            clone.transform.Find("TournamentRules/Line101").gameObject.SetActive(true);

            string holderString = string.Empty;
            string outputString = string.Empty;
            string outputString1 = string.Empty;

            // Splits MaxUsers names across two columns: indexes 0..3 go to Text and 4 and above to
            // Text1, and every name except indexes 3 and 7 gets a newline. With MaxUsers 8, each
            // column holds four lines with no trailing newline.
            for (int i = 0; i < tournamentData.MaxUsers; i++)
            {
                if (tournamentData.CreatorID == 100)
                {
                    holderString = Util.GetWorldCupName(i);
                }
                else if (tournamentData.CreatorID == 101)
                {
                    holderString = Util.GetTournamentClubName(i);
                }

                if (i == 3 || i == 7)
                {
                    //do nothing
                }
                else
                {
                    holderString = holderString + Environment.NewLine;
                }

                if (i > 3)
                {
                    outputString1 = outputString1 + holderString;
                }
                else
                {
                    outputString = outputString + holderString;
                }
            }

            clone.transform.Find("TournamentRules/Line101/Arena/Text").GetComponentInChildren<Text>().text = outputString;
            clone.transform.Find("TournamentRules/Line101/Arena/Text1").GetComponentInChildren<Text>().text = outputString1;
        }

        // Line1 is hidden when it showed no restriction or when Line101 took its place.
        if (generalTournamentRules == false)
        {
            clone.transform.Find("TournamentRules/Line1").gameObject.SetActive(false);
        }

        #endregion Special Tournament Rules

        #region Max Cards Section

        // Cards
        clone.transform.Find("TournamentRules/Line2/Cards/MaxUseText").GetComponentInChildren<Text>().text = Translation.GetText("tournament-rule-max-use");

        // Every tier starts visible; a cap of 0 or more then sets that tier's ' xN' text, and a
        // negative cap hides the tier. For example, ruleMaxElite 2 shows ' x2' and ruleMaxLegend
        // -1 removes the legend icon.
        clone.transform.Find("TournamentRules/Line2/Cards/Legend").gameObject.SetActive(true);
        clone.transform.Find("TournamentRules/Line2/Cards/LegendText").gameObject.SetActive(true);

        clone.transform.Find("TournamentRules/Line2/Cards/Elite").gameObject.SetActive(true);
        clone.transform.Find("TournamentRules/Line2/Cards/EliteText").gameObject.SetActive(true);

        clone.transform.Find("TournamentRules/Line2/Cards/Superb").gameObject.SetActive(true);
        clone.transform.Find("TournamentRules/Line2/Cards/SuperbText").gameObject.SetActive(true);

        clone.transform.Find("TournamentRules/Line2/Cards/Good").gameObject.SetActive(true);
        clone.transform.Find("TournamentRules/Line2/Cards/GoodText").gameObject.SetActive(true);

        if (tournamentData.ruleMaxLegend >= 0)
        {
            clone.transform.Find("TournamentRules/Line2/Cards/Legend").gameObject.SetActive(true);
            clone.transform.Find("TournamentRules/Line2/Cards/LegendText").GetComponentInChildren<Text>().text = " x" + tournamentData.ruleMaxLegend;

            maxCardsType = true;
        }
        else
        {
            clone.transform.Find("TournamentRules/Line2/Cards/Legend").gameObject.SetActive(false);
            clone.transform.Find("TournamentRules/Line2/Cards/LegendText").gameObject.SetActive(false);
        }

        if (tournamentData.ruleMaxElite >= 0)
        {
            clone.transform.Find("TournamentRules/Line2/Cards/Elite").gameObject.SetActive(true);
            clone.transform.Find("TournamentRules/Line2/Cards/EliteText").GetComponentInChildren<Text>().text = " x" + tournamentData.ruleMaxElite;

            maxCardsType = true;
        }
        else
        {
            clone.transform.Find("TournamentRules/Line2/Cards/Elite").gameObject.SetActive(false);
            clone.transform.Find("TournamentRules/Line2/Cards/EliteText").gameObject.SetActive(false);
        }

        if (tournamentData.ruleMaxSuperb >= 0)
        {
            clone.transform.Find("TournamentRules/Line2/Cards/Superb").gameObject.SetActive(true);
            clone.transform.Find("TournamentRules/Line2/Cards/SuperbText").GetComponentInChildren<Text>().text = " x" + tournamentData.ruleMaxSuperb;

            maxCardsType = true;
        }
        else
        {
            clone.transform.Find("TournamentRules/Line2/Cards/Superb").gameObject.SetActive(false);
            clone.transform.Find("TournamentRules/Line2/Cards/SuperbText").gameObject.SetActive(false);
        }

        if (tournamentData.ruleMaxStandard >= 0)
        {
            clone.transform.Find("TournamentRules/Line2/Cards/Good").gameObject.SetActive(true);
            clone.transform.Find("TournamentRules/Line2/Cards/GoodText").GetComponentInChildren<Text>().text = " x" + tournamentData.ruleMaxStandard;

            maxCardsType = true;
        }
        else
        {
            clone.transform.Find("TournamentRules/Line2/Cards/Good").gameObject.SetActive(false);
            clone.transform.Find("TournamentRules/Line2/Cards/GoodText").gameObject.SetActive(false);
        }

        // With no caps at all, Line2 is hidden.
        if (maxCardsType == false)
        {
            clone.transform.Find("TournamentRules/Line2").gameObject.SetActive(false);
        }

        // Show message that there are no rules

        if (generalTournamentRules == false && maxCardsType == false && createdUsersRules == false)
        {
            // With nothing in Line1, Line2 or Line101, Line1 is reused to show the all-players
            // text in its arena slot; its other entries are already hidden because their rules
            // were all off.
            clone.transform.Find("TournamentRules/Line1").gameObject.SetActive(true);

            clone.transform.Find("TournamentRules/Line1/Arena").gameObject.SetActive(true);
            clone.transform.Find("TournamentRules/Line1/Arena/Text").GetComponentInChildren<Text>().text = Translation.GetText("all-players");
        }
        #endregion Max Cards Section

        #region Level section

        // Line3 shows level needs: rulePlayerLevels 2 means maximum card level with manager level
        // 10, 1 means card level 1 with manager level 3, and any other positive value leaves both
        // texts empty.
        clone.transform.Find("TournamentRules/Line3/Cards/Level").gameObject.SetActive(true);

        if (tournamentData.rulePlayerLevels > 0)
        {
            string levelText = string.Empty;
            string levelManagerReq = string.Empty;

            if (tournamentData.rulePlayerLevels == 2)
            {
                levelText = Translation.GetText("card-level-num");
                levelText = levelText.Replace("{1}", Translation.GetText("card-upgrade-max"));

                levelManagerReq = Translation.GetText("manager-level") + " " + 10;
            }
            else if (tournamentData.rulePlayerLevels == 1)
            {
                levelText = Translation.GetText("card-level-num");
                levelText = levelText.Replace("{1}", "1");

                levelManagerReq = Translation.GetText("manager-level") + " " + 3;
            }

            clone.transform.Find("TournamentRules/Line3/Cards/Level/Text").GetComponentInChildren<Text>().text = levelText;
            clone.transform.Find("TournamentRules/Line3/Cards/ManagerPoints/Text").GetComponentInChildren<Text>().text = levelManagerReq;

            specificTournamentRules = true;
        }
        else
        {
            clone.transform.Find("TournamentRules/Line3/Cards/Level").gameObject.SetActive(false);
            clone.transform.Find("TournamentRules/Line3/Cards/ManagerPoints").gameObject.SetActive(false);
        }

        if (specificTournamentRules == false)
        {
            clone.transform.Find("TournamentRules/Line3").gameObject.SetActive(false);
        }

        #endregion Level section

        #region Match timings

        // Match Time Limit
        if (tournamentData.ruleTime > 0)
        {

            // Formats seconds as m:ss: a ruleTime of 150 gives 2 minutes with 30 seconds left
            // over, shown as 2:30. Minutes wrap at 60, so whole hours are dropped.
            float time = tournamentData.ruleTime;
            
            float minutes = Mathf.Floor(time / 60) % 60;
            time -= minutes * 60;

            clone.transform.Find("TournamentRules/Line4/Rules/Time/Text").GetComponentInChildren<Text>().text = minutes + ":" + Mathf.Floor(time % 60).ToString("00");
        }
        else
        {
            // A rule of 0 or less shows the default 3:00; DrawFixtureTimes uses the matching
            // default of 180 seconds.
            clone.transform.Find("TournamentRules/Line4/Rules/Time/Text").GetComponentInChildren<Text>().text = "3:00";
        }

        // Match Extra Time Limit
        if (tournamentData.ruleExtraTime > 0)
        {
            // Same formatting for extra time; the 1:00 default matches DrawFixtureTimes, whose
            // default end of extra time is 240 seconds, 60 past the default 180.
            float extraTime = tournamentData.ruleExtraTime;

            float extraTimeMinutes = Mathf.Floor(extraTime / 60) % 60;
            extraTime -= extraTimeMinutes * 60;

            clone.transform.Find("TournamentRules/Line4/Rules/ExtraTime/Text").GetComponentInChildren<Text>().text = extraTimeMinutes + ":" + Mathf.Floor(extraTime % 60).ToString("00");
        }
        else
        {
            clone.transform.Find("TournamentRules/Line4/Rules/ExtraTime/Text").GetComponentInChildren<Text>().text = "1:00";
        }

        // Num Goals
        string goalWinText = Translation.GetText("goal-win");
        // ruleGoals is substituted for {number} whatever its value.
        goalWinText = goalWinText.Replace("{number}", tournamentData.ruleGoals.ToString());
        clone.transform.Find("TournamentRules/Line4/Rules/Goals/Text").GetComponentInChildren<Text>().text = goalWinText;

        #endregion Match timings
    }

    /// <summary>
    /// Posts leaveOpenTournament for the club's current tournament, and nothing is sent when
    /// tournamentID is 0. The callback resets local state only if the server reports success.
    /// </summary>
    void LeaveOpenTournament()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        if (gm.gameData.clubData.tournamentID > 0)
        {
            AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("postaction", "leaveOpenTournament");
            data.Add("tournamentId", gm.gameData.clubData.tournamentID.ToString());
            ajax.Post(data, LeaveOpenTournamentCallback);
        }
    }

    /// <summary>
    /// Posts leaveTournament for the current tournament; its callback resets local state without
    /// reading the reply.
    /// </summary>
    void LeaveTournament()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        if (gm.gameData.clubData.tournamentID > 0)
        {
            AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("postaction", "leaveTournament");
            data.Add("tournamentId", gm.gameData.clubData.tournamentID.ToString());
            ajax.Post(data, LeaveTournamentCallback);

            // A winner whose pack is still unclaimed gets it claimed here, and both flags are
            // cleared so a second leave does not claim again.
            if (userIsWinner && winnerPrizeClaimed == false)
            {
                //collect prize pack
                CollectRewardPack(gm.gameData.clubData.tournamentID, tournamentType.TypeID);
                winnerPrizeClaimed = true;
                userIsWinner = false;
            }
        }
    }

    /// <summary>
    /// Shared end of both leave paths. Tournament mode on the squad screen is always cancelled; on
    /// success polling stops, the club's tournament and type IDs are zeroed, and the top bar, nav
    /// bars and join list come back.
    /// </summary>
    private void TournamentLeft(bool success)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        
        cancelTournamentMode();
        
        if (success == true)
        {
            continuePoll = false;
            pollRequestInProgress = false;
            gm.gameData.clubData.tournamentID = 0;
            gm.gameData.clubData.tournamentTypeID = 0;

            GameObject.Find("ScreenScroller").GetComponent<ScreenController>().ChangeTopBarVisibility(true);

            ToggleNavBars(true);
            SwitchTournamentScreen(TournamentScreen.Join);
        }
    }

    /// <summary>
    /// Reads success from the JSON reply; a false result keeps the club's tournament ID and the
    /// current screen.
    /// </summary>
    public void LeaveOpenTournamentCallback(UnityWebRequest response)
    {
        JSONNode json = JSON.Parse(response.downloadHandler.text);

        bool success = json["success"].AsBool;
        Debug.Log("LeaveOpenTournamentCallback Success = " + success);

        TournamentLeft(success);
    }

    public void LeaveTournamentCallback(UnityWebRequest response)
    {
        TournamentLeft(true); // Always assume it worked
    }

    /// <summary>
    /// Returns the first list entry whose TypeID matches, or null when none does; JoinTournament
    /// reads fields of the result straight away.
    /// </summary>
    public static TournamentTypeData GetTournamentTypeData(int typeId)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        return gm.gameData.tournamentList.FirstOrDefault(data => data.TypeID == typeId);
    }

    /// <summary>
    /// Checks the first seven lineup entries against the type's rules, in this order: arena cap,
    /// country, card type, position, then running per-tier counts against their caps. The first
    /// breach shows the invalid-lineup InfoBox and returns false; if all seven pass, the result is
    /// true.
    /// </summary>
    bool CheckTournamentRules(TournamentTypeData tournamentData)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        bool returnBool = true;

        int cardRating = 0;
        string cardCountry = string.Empty;
        int cardPosition = 0;
        int cardArena = 0;

        int numLegend = 0;
        int numElite = 0;
        int numSuperb = 0;
        int numStandard = 0;

        // Each lineup entry is matched to a card in playerData by playerDataID to read its rating,
        // country, position and arena.
        for (int i = 0; i < 7; i++)
        {
            int itemDataId = gm.gameData.tacticsData.lineup[i];

            // identify the card
            for (int j = 0; j < gm.gameData.playerData.Length; j++)
            {
                if (gm.gameData.playerData[j].playerDataID == itemDataId)
                {
                    cardRating = gm.gameData.playerData[j].rating;
                    cardCountry = gm.gameData.playerData[j].countryDataID;
                    cardPosition = gm.gameData.playerData[j].positionDescription;
                    cardArena = gm.gameData.playerData[j].arenaLevel;
                    break;
                }
            }

            // Only cards whose arena level is above ruleArenaLevel fail; a card equal to the cap
            // passes.
            if (tournamentData.ruleArenaLevel > 0 && cardArena > tournamentData.ruleArenaLevel) // above limit of players arena
            {
                InfoBox.ShowTournmentRulesFail(Translation.GetText("tournament") + ": " + Translation.GetText("invalid-lineup"), Translation.GetText("advanced-rules"), null, true, true);

                return false;
            }

            if (tournamentData.ruleCountry.Length > 0 && cardCountry != tournamentData.ruleCountry) // player not from valid country
            {
                InfoBox.ShowTournmentRulesFail(Translation.GetText("tournament") + ": " + Translation.GetText("invalid-lineup"), Translation.GetText("advanced-rules"), null, true, true);
                return false;
            }

            // GetPlayerCardType is zero-based here, hence the +1 to compare with the one-based
            // ruleCardType; a card of type 2 passes only when ruleCardType is 3.
            if (tournamentData.ruleCardType > 0 && (PlayerFunctions.GetPlayerCardType(cardRating, "N") + 1) != tournamentData.ruleCardType) // player not require card type
            {
                InfoBox.ShowTournmentRulesFail(Translation.GetText("tournament") + ": " + Translation.GetText("invalid-lineup"), Translation.GetText("advanced-rules"), null, true, true);
                return false;
            }

            // A card passes when its position equals rulePosition or when Util.GetPlayerPosition
            // returns 1, so a position-1 card fits any position rule.
            if (tournamentData.rulePosition > 0 && (Util.GetPlayerPosition(cardPosition) != tournamentData.rulePosition && Util.GetPlayerPosition(cardPosition) != 1)) // player not req position'
            {
                InfoBox.ShowTournmentRulesFail(Translation.GetText("tournament") + ": " + Translation.GetText("invalid-lineup"), Translation.GetText("advanced-rules"), null, true, true);
                return false;
            }

            // Counts tiers so far. The caps are checked after each card, so with ruleMaxElite 2
            // the third elite card in the lineup causes the failure; a negative cap disables that
            // check.
            switch (PlayerFunctions.GetPlayerCardType(cardRating, "N"))
            {
                case 3:
                    numLegend++;
                    break;
                case 2:
                    numElite++;
                    break;
                case 1:
                    numSuperb++;
                    break;
                case 0:
                    numStandard++;
                    break;
            }

            if (tournamentData.ruleMaxLegend >= 0 && numLegend > tournamentData.ruleMaxLegend)
            {
                InfoBox.ShowTournmentRulesFail(Translation.GetText("tournament") + ": " + Translation.GetText("invalid-lineup"), Translation.GetText("advanced-rules"), null, true, true);
                return false;
            }

            if (tournamentData.ruleMaxElite >= 0 && numElite > tournamentData.ruleMaxElite)
            {
                InfoBox.ShowTournmentRulesFail(Translation.GetText("tournament") + ": " + Translation.GetText("invalid-lineup"), Translation.GetText("advanced-rules"), null, true, true);
                return false;
            }

            if (tournamentData.ruleMaxSuperb >= 0 && numSuperb > tournamentData.ruleMaxSuperb)
            {
                InfoBox.ShowTournmentRulesFail(Translation.GetText("tournament") + ": " + Translation.GetText("invalid-lineup"), Translation.GetText("advanced-rules"), null, true, true);
                return false;
            }

            if (tournamentData.ruleMaxStandard >= 0 && numStandard > tournamentData.ruleMaxStandard)
            {
                InfoBox.ShowTournmentRulesFail(Translation.GetText("tournament") + ": " + Translation.GetText("invalid-lineup"), Translation.GetText("advanced-rules"), null, true, true);
                return false;
            }

        }

        return returnBool;
    }

    /// <summary>
    /// Undoes the squad-screen tournament mode that JoinTournament sets up: it restores the boost,
    /// training and kit buttons and the heading, hides Join, JoinDisabled and Cancel, clears the
    /// GameManager flags and redraws the squad.
    /// </summary>
    public void cancelTournamentMode()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        GameObject.Find("TacticsPitchTemplate").transform.Find("BoostButton").gameObject.SetActive(true);
        GameObject.Find("TacticsPitchTemplate").transform.Find("TrainingMatchButton").gameObject.SetActive(true);
        GameObject.Find("TacticsPitchTemplate").transform.Find("ChooseKitButton").gameObject.SetActive(true);
        GameObject.Find("TacticsPitchTemplate/TacticsHeading").transform.Find("Panel").gameObject.SetActive(true);
        GameObject.Find("TacticsHeadingText").GetComponent<Text>().text = Translation.GetText("squadscreen-tactics").ToUpper();
        GameObject.Find("TacticsPitchTemplate").transform.Find("Join").gameObject.SetActive(false);
        GameObject.Find("TacticsPitchTemplate").transform.Find("JoinDisabled").gameObject.SetActive(false);

        GameObject.Find("TacticsPitchTemplate").transform.Find("Cancel").gameObject.SetActive(false);

        gm.tournamentMode = false;
        gm.tournamentModeTypeID = 0;
        gm.redrawSquadScreen(false);
    }

    /// <summary>
    /// Entry point from a row's join button or the squad screen's Join. The entry fee must not
    /// exceed the club's credits. A lineup that passes CheckTournamentRules is posted to the server
    /// with the Photon address; a failing one sends the player to the squad screen in tournament
    /// mode to change the lineup and retry.
    /// </summary>
    public void JoinTournament(int tournamentTypeId, bool switchScreen = false)
    {
        if (switchScreen)
        {
            GameObject.Find("ScreenScroller").GetComponent<ScreenController>().MoveToScreen(ScreenController.Screen.Challenge);
        }

        // Armed before any checks, so the coin animation plays on the first bracket panel drawn
        // after this call.
        coinAnimationTrigger = true;

        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

        TournamentTypeData tournamentType = GetTournamentTypeData(tournamentTypeId);
        this.tournamentType = tournamentType;

        // Equal credits are enough: a fee of 50 with 50 credits passes.
        if (tournamentType.EntryFee <= gm.gameData.clubData.credits)
        {
            gm.tournamentMode = true;
            gm.tournamentModeTypeID = tournamentTypeId;

            if (CheckTournamentRules(tournamentType))
            {
                AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
                string serverAddress = mp.GetServerAddress();
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("postaction", "joinTournament");
                data.Add("photonAddress", serverAddress);
                data.Add("tournamentTypeId", tournamentTypeId.ToString());
                ajax.Post(data, JoinTournamentCallback);
            }
            else
            {
                // Squad screen setup for fixing the lineup: the normal buttons hide, the heading
                // gains a tournament prefix, and Join and JoinDisabled call back into this method
                // with switchScreen true, so a fixed lineup returns to the challenge screen.
                gm.tournamentMode = true;
                gm.tournamentModeTypeID = tournamentTypeId;

                GameObject.Find("TacticsPitchTemplate").transform.Find("BoostButton").gameObject.SetActive(false);
                GameObject.Find("TacticsPitchTemplate").transform.Find("TrainingMatchButton").gameObject.SetActive(false);
                GameObject.Find("TacticsPitchTemplate").transform.Find("ChooseKitButton").gameObject.SetActive(false);
                GameObject.Find("TacticsPitchTemplate/TacticsHeading").transform.Find("Panel").gameObject.SetActive(false);
                GameObject.Find("TacticsHeadingText").GetComponent<Text>().text = Translation.GetText("tournament").ToUpper() + " " + Translation.GetText("squadscreen-tactics").ToUpper();

                // Listeners are cleared first so repeated failed joins do not stack duplicate
                // handlers on the same buttons.
                GameObject.Find("TacticsPitchTemplate").transform.Find("Join").GetComponent<Button>().onClick.RemoveAllListeners();
                GameObject.Find("TacticsPitchTemplate").transform.Find("JoinDisabled").GetComponent<Button>().onClick.RemoveAllListeners();
                GameObject.Find("TacticsPitchTemplate").transform.Find("Cancel").GetComponent<Button>().onClick.RemoveAllListeners();

                GameObject.Find("TacticsPitchTemplate").transform.Find("Join").GetComponent<Button>().onClick.AddListener(delegate { JoinTournament(gm.tournamentModeTypeID, true); });
                GameObject.Find("TacticsPitchTemplate").transform.Find("JoinDisabled").GetComponent<Button>().onClick.AddListener(delegate { JoinTournament(gm.tournamentModeTypeID, true); });
                GameObject.Find("TacticsPitchTemplate").transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(delegate { cancelTournamentMode(); });

                GameObject.Find("TacticsPitchTemplate").transform.Find("JoinDisabled").gameObject.SetActive(true);
                GameObject.Find("TacticsPitchTemplate").transform.Find("Cancel").gameObject.SetActive(true);

                GameObject.Find("TacticsPitchTemplate").transform.Find("Join/Text").GetComponent<Text>().text = Translation.GetText("fixture-join");
                GameObject.Find("TacticsPitchTemplate").transform.Find("JoinDisabled/Text").GetComponent<Text>().text = Translation.GetText("fixture-join");
                GameObject.Find("TacticsPitchTemplate").transform.Find("Cancel/Text").GetComponent<Text>().text = Translation.GetText("dp-canc");

                gm.redrawSquadScreen(false);

                GameObject.Find("ScreenScroller").GetComponent<ScreenController>().MoveToScreen(ScreenController.Screen.Squad);
            }
        }
        else
        {
            string title = Translation.GetText("not-enough-credits");
            string message = Translation.GetText("youre-out-of-credits-message");
            string buttonText = Translation.GetText("go-to-shop");

            ModalController.Instance().showNoCreditsModal(title, message, buttonText);
        }
    }

    /// <summary>
    /// On success, stores the tournament and type IDs from the reply, then hands the same raw text
    /// to HandleTournamentJoined, which parses it again for state, clubs and fixtures.
    /// </summary>
    public void JoinTournamentCallback(UnityWebRequest response)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        JSONNode obj = JSON.Parse(response.downloadHandler.text);
        bool success = obj["success"].AsBool;

        if (success == true)
        {
            gm.gameData.clubData.tournamentID = obj["TournamentID"].AsInt;
            gm.gameData.clubData.tournamentTypeID = obj["TypeID"].AsInt;

            HandleTournamentJoined(response.downloadHandler.text);

            Analytics.CustomEvent("JoinedTournament", new Dictionary<string, object>
            {
                
            });
            AppsFlyer.trackEvent("JoinedTournament", "true");
        }
        else
        {
            // A failed join shows the maintenance toast only when MaintenanceModeSoon is present
            // and equals 1; otherwise it shows a generic error toast.
            int maintenanceMode = 0;
            if (obj["MaintenanceModeSoon"] != null)
            {
                maintenanceMode = obj["MaintenanceModeSoon"].AsInt;
            }

            if (maintenanceMode == 1)
            {
                gm.ShowToast(Translation.GetText("maintenance-message"), false);
            }
            else
            {
                gm.ShowToast(Translation.GetText("error-leaderboard"), false);
            }
        }
    }

    /// <summary>
    /// Shows the waiting panel with 'members / MaxUsers', such as '(3 / 8)', and a cancel button
    /// that leaves the open tournament.
    /// </summary>
    private void DrawWaitingForPlayersScreen()
    {
        SwitchTournamentScreen(TournamentScreen.WaitingForPlayers);

        waitingForPlayersScreen.transform.Find("FindingPlayersText").GetComponent<Text>().text = Translation.GetText("please-wait") + "\n (" + tournamentMembers.Count + " / " + tournamentType.MaxUsers + ")";

        waitingForPlayersScreen.transform.Find("CancelButton/Text").GetComponent<Text>().text = Translation.GetText("j-cancel");
        waitingForPlayersScreen.transform.Find("CancelButton").GetComponent<Button>().onClick.RemoveAllListeners();
        waitingForPlayersScreen.transform.Find("CancelButton").GetComponent<Button>().onClick.AddListener(delegate { LeaveOpenTournament(); });
        waitingForPlayersScreen.transform.Find("CancelButton").GetComponentInChildren<Text>().text = Translation.GetText("j-cancel");

        // Growth triggers the animation and records the new count, while a drop only records it,
        // so a later rejoin animates again; counts 1, 3, 2, 3 animate at the second and fourth
        // draw.
        if (tournamentMembers.Count > lastNumberChecker)
        {
            waitingForPlayersScreen.transform.Find("FindingPlayersText").GetComponent<Animator>().SetTrigger("newPlayerTrigger");
            lastNumberChecker = tournamentMembers.Count;
        }
        else if (lastNumberChecker > tournamentMembers.Count)
        {
            lastNumberChecker = tournamentMembers.Count;
        }
    }

    /// <summary>
    /// Sets up the bracket screen: it stores the delay flag, marks the tree as initialised so later
    /// poll callbacks only redraw it, wires the leave button, clears and redraws the bracket and
    /// hides the countdown. Polling starts only when asked, since GetTournamentDataCallback passes
    /// false and schedules the next poll itself.
    /// </summary>
    public void InitTournamentTreeScreen(bool startPolling, bool skipMatchStartDelay)
    {
        
        this.skipMatchStartDelay = skipMatchStartDelay;
        treeScreenInitialised = true;

        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        GameObject treeScreenButton = treeScreen.transform.Find("TournamentFinishedButton").gameObject;
        treeScreenButton.GetComponentInChildren<Text>().text = Translation.GetText("leave");
        treeScreenButton.GetComponent<Button>().onClick.RemoveAllListeners();
        treeScreenButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            TournamentFinishedButtonClick();
        });
        // Clearing first also restores the semi-final and final header texts, which drawing blanks
        // out.
        ClearTournamentTreeScreen();
        DrawTournamentTreeScreen();
        GameObject treeCountdownText = GameObject.Find("GameCanvas/ScreenScroller/ChallengeScreen/Tournaments/TournamentTreePanel/TopPanel/CountDownObject/TournamentCountdownText");
        if (treeCountdownText.GetComponent<Text>() != null)
        {
            treeCountdownText.GetComponent<Text>().text = string.Empty;
        }

        GameObject.Find("GameCanvas/ScreenScroller/ChallengeScreen/Tournaments/TournamentTreePanel/TopPanel/CountDownObject/TournamentCountdownText").gameObject.SetActive(false);
        GameObject.Find("GameCanvas/ScreenScroller/ChallengeScreen/Tournaments/TournamentTreePanel/TopPanel/CountDownObject/CountDown").gameObject.SetActive(false);

        if (startPolling)
        {
            continuePoll = true;
            StartCoroutine(PollTournamentData());
        }
    }

    /// <summary>
    /// Plays the entry-fee animation: coins fly from the given panel to the trophy after a 2-second
    /// wait. After another 5 seconds the trophy marker is hidden, Trophy (1) shows again and the
    /// trigger flag is cleared.
    /// </summary>
    private IEnumerator coinPayAnimationDelay(GameObject startLocation)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        MatchPrefabController prefabs = GameObject.Find("PersistantCanvas/PrefabController").GetComponent<MatchPrefabController>();
        GameObject trophyEndLocation = GameObject.Find("GameCanvas/ScreenScroller/ChallengeScreen/Tournaments/TournamentTreePanel/TournamentTrophy");

        GameObject coinsObject = Instantiate(prefabs.CoinsFlying, trophyEndLocation.transform, false);

        Animator animatorObject = GameObject.Find("GameCanvas/ScreenScroller/ChallengeScreen/Tournaments/TournamentTreePanel").GetComponent<Animator>();
        animatorObject.ResetTrigger("Trigger");
        animatorObject.enabled = true;

        yield return new WaitForSeconds(2f);
        trophyEndLocation.SetActive(true);

        animatorObject.SetTrigger("Trigger");

        // The number of flying coins is the entry fee capped at 50: a fee of 120 flies 50 coins, a
        // fee of 20 flies 20.
        int coinAmount = tournamentType.EntryFee;
        if (coinAmount > 50)
        {
            coinAmount = 50;
        }

        gm.ShowCashFlying(coinAmount, coinsObject, startLocation);

        yield return new WaitForSeconds(5f);
        trophyEndLocation.SetActive(false);

        treeScreen.transform.Find("Trophy (1)").gameObject.SetActive(true);
        coinAnimationTrigger = false;
    }

    /// <summary>
    /// After 4.5 seconds, counts the trophy prize text down to 0 over 2 seconds while up to 50
    /// trophy sprites fly from it to the winner's name (a prize of 30 flies 30); the amount text is
    /// hidden 2 seconds later.
    /// </summary>
    private IEnumerator trophyGiveAwayDelay(GameObject endLocation)
    {
        yield return new WaitForSeconds(4.5f);
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        MatchPrefabController prefabs = GameObject.Find("PersistantCanvas/PrefabController").GetComponent<MatchPrefabController>();
        GameObject startLocation = treeScreen.transform.Find("Trophy (1)/TrophyAmount").gameObject;

        GameObject trophyAnimationObject = Instantiate(prefabs.TrophysFlying, endLocation.transform, false);

        Util.updateIntTextAnimation(tournamentType.TrophyAmount, 0, 2f, treeScreen.transform.Find("Trophy (1)/TrophyAmount").gameObject);
        int trophyAmount = tournamentType.TrophyAmount;
        if (trophyAmount > 50)
        {
            trophyAmount = 50;
        }
        gm.ShowCashFlying(trophyAmount, trophyAnimationObject, startLocation);
        yield return new WaitForSeconds(2f);
        treeScreen.transform.Find("Trophy (1)/TrophyAmount").gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the home or away goal overlay on a fixture panel for 2.3 seconds, then resets the
    /// trigger and hides it; HomeorAway true means home.
    /// </summary>
    private IEnumerator goalAnimationPlay(GameObject AnimationLocation, bool HomeorAway)
    {
        GameObject homeAnimatorPrefabs = AnimationLocation.transform.Find("HomeGoalAnimation").gameObject;
        GameObject awayAnimatorPrefabs = AnimationLocation.transform.Find("AwayGoalAnimation").gameObject;

        Animator goalAnimator = AnimationLocation.GetComponent<Animator>();
        if (HomeorAway == true)
        {
            Debug.Log("*************** TEST AMOUNT OF TIMES *************");
            homeAnimatorPrefabs.transform.Find("GoalText").GetComponent<Text>().text = Translation.GetText("goal") + "!!!";
            homeAnimatorPrefabs.SetActive(true);
            goalAnimator.SetTrigger("HomeGoalTrigger");
            yield return new WaitForSeconds(2.3f);
            goalAnimator.ResetTrigger("HomeGoalTrigger");
            homeAnimatorPrefabs.SetActive(false);
        }
        else
        {
            Debug.Log("*************** TEST AMOUNT OF TIMES *************");
            awayAnimatorPrefabs.transform.Find("GoalText").GetComponent<Text>().text = Translation.GetText("goal") + "!!!";
            awayAnimatorPrefabs.SetActive(true);
            goalAnimator.SetTrigger("AwayGoalTrigger");
            yield return new WaitForSeconds(2.3f);
            goalAnimator.ResetTrigger("AwayGoalTrigger");
            awayAnimatorPrefabs.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the bracket from tournamentFixtures. It counts fixtures per round, decides whether
    /// the user is out, creates a panel the first time each fixture is seen, and refreshes scores,
    /// penalties, spectate buttons and status on every call. Panels are found again by the name
    /// TournamentFixture_&lt;id&gt;. Any exception is logged and ends the redraw.
    /// </summary>
    private void DrawTournamentTreeScreen()
    {
        try
        {
            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            // The user's ID is parsed from the PlayerPrefs string; a missing or non-numeric value
            // throws, and the catch below logs it.
            int customerId = int.Parse(PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk"));
            SwitchTournamentScreen(TournamentScreen.Tree);

            treeScreen.transform.Find("TopPanel/TournamentName").GetComponentInChildren<Text>().text = tournamentType.Name;
            treeScreen.transform.Find("Trophy (1)/TrophyAmount").GetComponentInChildren<Text>().text = "+" + tournamentType.TrophyAmount.ToString();
            // Types without an arena level get one from the last digit of the tournament ID, with
            // 0 moved to 1: ID 1234 gives arena 4 and ID 1230 gives arena 1.
            int arenaLevel = tournamentType.ArenaLevel;
            if (arenaLevel <= 0)
            {
                arenaLevel = gm.gameData.clubData.tournamentID % 10;
                if (arenaLevel == 0)
                { //0th level of arena does not exist,using use next arena
                    arenaLevel++;
                }
            }
            treeScreen.GetComponent<ArenaImageController>().LoadArenaImagePortrait(arenaLevel);
            // activeRounds holds the fixture count per round, and fixturesDrawn counts how many of
            // each round have been placed so far, so the first half of a round goes to the top
            // half of the bracket.
            Dictionary<int, int> activeRounds = new Dictionary<int, int>();
            Dictionary<int, int> fixturesDrawn = new Dictionary<int, int>();
            foreach (TournamentFixture fixture in tournamentFixtures)
            {
                // Populate rounds dictionary
                if (activeRounds.ContainsKey(fixture.round))
                {
                    activeRounds[fixture.round]++;
                }
                else
                {
                    activeRounds.Add(fixture.round, 1);
                    fixturesDrawn.Add(fixture.round, 0);
                }
            }

            bool showButton = false;
            GameObject fbutton = treeScreen.transform.Find("TournamentFinishedButton").gameObject;
            fbutton.SetActive(false);

            // Hide unnecessary levels for small games
            if (tournamentType.MaxUsers.Equals(2))
            {
                // With exactly two players the second level and its brackets are hidden.
                treeScreen.transform.Find("TournamentTopLevel2").gameObject.SetActive(false);
                treeScreen.transform.Find("TournamentBottomLevel2").gameObject.SetActive(false);

                treeScreen.transform.Find("BracketBottom1").gameObject.SetActive(false);
                treeScreen.transform.Find("BracketTop").gameObject.SetActive(false);
                treeScreen.transform.Find("BracketBottom").gameObject.SetActive(false);
            }

            // Four or fewer players hide the first-level bracket lines.
            if (tournamentType.MaxUsers <= 4)
            {
                treeScreen.transform.Find("BracketTop (1)").gameObject.SetActive(false);
                treeScreen.transform.Find("BracketBottom1").gameObject.SetActive(false);
            }

            // Set once a finished fixture shows the user losing; spectate buttons can appear on
            // other running fixtures only after that.
            bool hideSpectateButton = false;
            foreach (TournamentFixture fixture in tournamentFixtures)
            {
                if (fixture.fixtureState == TOURNAMENT_FIXTURE_COMPLETE || fixture.fixtureState == TOURNAMENT_FIXTURE_FAILED_TO_COMPLETE)
                {
                    // The away side is counted as losing when the scores are level unless it wins
                    // the shootout.
                    if ((fixture.homeCustomerID == customerId && fixture.homeScore < fixture.awayScore) ||
                        (fixture.homeCustomerID == customerId && fixture.homePens < fixture.awayPens) ||
                        (fixture.awayCustomerID == customerId && (fixture.awayScore < fixture.homeScore || (fixture.awayScore == fixture.homeScore && fixture.awayPens <= fixture.homePens))) ||
                        (fixture.awayCustomerID == customerId && fixture.awayPens < fixture.homePens))
                    {
                        // Losing shows the finished button; its pack image is hidden unless the
                        // user is the recorded winner.
                        fbutton.gameObject.SetActive(true);
                        if (customerId != winnerId)
                        {
                            fbutton.transform.Find("PackImage").gameObject.SetActive(false);
                        }
                        showButton = true; // Show button when completed
                        hideSpectateButton = true;
                    }
                }
            }

            // Update fixtures
            foreach (TournamentFixture fixture in tournamentFixtures)
            {
                // Fixtures with tournamentFixtureID 0 are skipped and get no panel.
                if (fixture.tournamentFixtureID == 0)
                {
                    continue;
                }

                // True for a fixture whose round holds exactly one fixture; such a fixture goes in
                // the TournamentWinner slot with the champion prefab.
                bool semiFinalFixture = activeRounds[fixture.round] == 1;
                bool isConcludedFinal = semiFinalFixture == true && (fixture.fixtureState == TOURNAMENT_FIXTURE_COMPLETE || fixture.fixtureState == TOURNAMENT_FIXTURE_FAILED_TO_COMPLETE);

                // Create new panel
                int topRound = fixture.round;
                // With four or fewer players the first round uses the level-2 containers, so round
                // 1 of a four-player draw sits in TournamentTopLevel2 and TournamentBottomLevel2.
                if (tournamentType.MaxUsers <= 4)
                {
                    topRound = 2;
                }

                Transform topLevel;
                // Top or bottom follows placement order: in a round of 4 fixtures, the first 2
                // drawn (0 and 1 are below 4/2) go top and the next 2 go bottom.
                if (semiFinalFixture)
                {
                    topLevel = treeScreen.transform.Find("TournamentWinner");
                }
                else if (fixturesDrawn[fixture.round] < activeRounds[fixture.round] / 2)
                {
                    topLevel = treeScreen.transform.Find("TournamentTopLevel" + topRound);
                }
                else
                {
                    topLevel = treeScreen.transform.Find("TournamentBottomLevel" + topRound);
                }

                fixturesDrawn[fixture.round]++;

                // True only on the call that creates the panel; it gates the one-off badge, name
                // and load-animation setup below.
                bool hasRestorePosOccurred = false;

                GameObject fixturePanel = null;
                GameObject fixturePanelInside = null;
                Transform penaltiesPanel = null;
                if (semiFinalFixture)
                {
                    // The champion prefab's root carries the fixture name, and the displayed
                    // fields live under its TournamentFixtureInfo child.
                    fixturePanel = GameObject.Find("TournamentFixture_" + fixture.tournamentFixtureID);

                    if (fixturePanel == null)
                    {
                        fixturePanel = Instantiate(Resources.Load("TournamentChampion"), topLevel, false) as GameObject;
                        fixturePanel.name = "TournamentFixture_" + fixture.tournamentFixtureID;

                        hasRestorePosOccurred = true;

                        // Blanks the container's header text once a panel occupies it;
                        // ClearTournamentTreeScreen restores it.
                        Text textSet = topLevel.GetComponent<Text>();
                        if (textSet != null)
                        {
                            textSet.text = string.Empty;
                        }
                        // This is set when joining, so the entry fee coin animation plays on the
                        // first panel that gets built, and the flag is cleared as it starts, so
                        // the other panels of the draw do not look for the hidden trophy again.
                        if (coinAnimationTrigger == true)
                        {
                            GameObject.Find("GameCanvas/ScreenScroller/ChallengeScreen/Tournaments/TournamentTreePanel/Trophy (1)").SetActive(false);
                            StartCoroutine(coinPayAnimationDelay(fixturePanel));
                            coinAnimationTrigger = false;
                        }
                    }

                    fixturePanelInside = fixturePanel.transform.Find("TournamentFixtureInfo").gameObject;
                    penaltiesPanel = fixturePanelInside.transform.Find("Penalties");
                    penaltiesPanel.transform.Find("PensText").GetComponent<Text>().text = Translation.GetText("pen");

                    if (hasRestorePosOccurred == true)
                    {
                        Animator animatorObject = fixturePanelInside.GetComponent<Animator>();
                        animatorObject.SetTrigger("LoadTrigger");
                    }
                }
                else
                {
                    // Ordinary fixtures use the TournamentFixture prefab, whose root is itself the
                    // info panel.
                    fixturePanelInside = GameObject.Find("TournamentFixture_" + fixture.tournamentFixtureID);

                    if (fixturePanelInside == null)
                    {
                        fixturePanelInside = InstantiateFixturePanel(fixture, topLevel);

                        hasRestorePosOccurred = true;

                        Text textSet = topLevel.GetComponent<Text>();
                        if (textSet != null)
                        {
                            textSet.text = string.Empty;
                        }

                        if (coinAnimationTrigger == true)
                        {
                            GameObject.Find("GameCanvas/ScreenScroller/ChallengeScreen/Tournaments/TournamentTreePanel/Trophy (1)").SetActive(false);
                            StartCoroutine(coinPayAnimationDelay(fixturePanelInside));
                            coinAnimationTrigger = false;
                        }

                        penaltiesPanel = fixturePanelInside.transform.Find("Penalties");
                        penaltiesPanel.transform.Find("PensText").GetComponent<Text>().text = Translation.GetText("pen");

                        Animator animatorObject = fixturePanelInside.GetComponent<Animator>();
                        animatorObject.SetTrigger("LoadTrigger");
                    }

                    penaltiesPanel = fixturePanelInside.transform.Find("Penalties");
                }

                // Names come from tournamentMembers by customer ID, with '-' for an ID of 0 or
                // less; an ID that is not a member key throws, and the catch logs it.
                string clubHomeName = fixture.homeCustomerID > 0 ? tournamentMembers[fixture.homeCustomerID] : "-";
                string clubAwayName = fixture.awayCustomerID > 0 ? tournamentMembers[fixture.awayCustomerID] : "-";

                // Winner handling runs for a finished final. winnerDisplayed limits the animations
                // and prize setup to one run, and every redraw of a finished final clears
                // continuePoll.
                if (isConcludedFinal == true)
                {
                    Util.DebugLog("isConcludedFinal winnerId == " + winnerId + " fixtureState = " + fixture.fixtureState);
                    if (customerId == winnerId)
                    {
                        showButton = false;
                    }

                    Transform winnerShow = treeScreen.transform.Find("TournamentWinner");
                    if (winnerDisplayed == false && winnerId > 0)
                    {
                        winnerDisplayed = true;

                        if (customerId == winnerId)
                        {
                            // Arms the prize claim: LeaveTournament will call CollectRewardPack
                            // because userIsWinner is true and winnerPrizeClaimed is false. The
                            // finished button moves 25 units down and reads as a reward.
                            userIsWinner = true;
                            winnerPrizeClaimed = false;
                            showButton = false;

                            treeScreen.transform.Find("TournamentFinishedButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, treeScreen.transform.Find("TournamentFinishedButton").GetComponent<RectTransform>().anchoredPosition.y - 25);
                            treeScreen.transform.Find("TournamentFinishedButton/PackImage").gameObject.SetActive(true);
                            treeScreen.transform.Find("TournamentFinishedButton/Text").GetComponent<Text>().text = Translation.GetText("match-reward");
                        }
                        else
                        {
                            treeScreen.transform.Find("TournamentFinishedButton/PackImage").gameObject.SetActive(false);
                            showButton = true;
                        }

                        // The winning side's name gets its particle and animator, and
                        // trophyGiveAwayDelay sends the trophies there.
                        if (fixture.homeCustomerID == winnerId)
                        {
                            Animator animatorObject = fixturePanel.transform.Find("TournamentFixtureInfo/HomeClubName").GetComponent<Animator>();
                            fixturePanel.transform.Find("TournamentFixtureInfo/HomeClubName/LoadInParticle").gameObject.SetActive(true);
                            animatorObject.enabled = true;
                            StartCoroutine(trophyGiveAwayDelay(fixturePanel.transform.Find("TournamentFixtureInfo/HomeClubName").gameObject));
                        }
                        else if (fixture.awayCustomerID == winnerId)
                        {
                            Animator animatorObject = fixturePanel.transform.Find("TournamentFixtureInfo/AwayClubName").GetComponent<Animator>();
                            fixturePanel.transform.Find("TournamentFixtureInfo/AwayClubName/LoadInParticle").gameObject.SetActive(true);
                            animatorObject.enabled = true;
                            StartCoroutine(trophyGiveAwayDelay(fixturePanel.transform.Find("TournamentFixtureInfo/AwayClubName").gameObject));
                        }
                    }
                    // Stops further polls once the final has finished; the finished button is
                    // always shown on that redraw.
                    continuePoll = false;
                    fbutton.gameObject.SetActive(true);
                }

                if (penaltiesPanel != null)
                {
                    // Penalties show when either side's value is below 100, and 100 on both sides
                    // hides them; DrawFixtureTimes runs a clock only when both are 100. Values of
                    // 4 and 3 show '4' and '3'.
                    if (fixture.homePens < 100 || fixture.awayPens < 100)
                    {
                        penaltiesPanel.gameObject.SetActive(true);

                        Transform homePensPanel = penaltiesPanel.Find("HomePens");
                        Transform awayPensPanel = penaltiesPanel.Find("AwayPens");

                        homePensPanel.GetComponent<Text>().text = fixture.homePens.ToString();
                        awayPensPanel.GetComponent<Text>().text = fixture.awayPens.ToString();
                    }
                    else
                    {
                        penaltiesPanel.gameObject.SetActive(false);
                    }
                }

                if (fixturePanelInside != null)
                {
                    // Populate fixture panel
                    if (hasRestorePosOccurred == true)
                    {
                        // One-off population of a new panel: it clears the clock text, loads both
                        // clan badges, colours the user's own name gold and fills the names;
                        // CreatorID 100 or 101 uses font size 8.
                        fixturePanelInside.transform.Find("TimeText").gameObject.GetComponent<Text>().text = string.Empty;

                        Transform homeBadgeHolder = fixturePanelInside.transform.Find("HomeBadge");
                        GameObject.Find("MenuGlobals").GetComponent<ClanImageController>().LoadClanBadge(fixture.homeClanBadgeID, homeBadgeHolder);

                        Transform awayBadgeHolder = fixturePanelInside.transform.Find("AwayBadge");
                        GameObject.Find("MenuGlobals").GetComponent<ClanImageController>().LoadClanBadge(fixture.awayClanBadgeID, awayBadgeHolder);
                        if (fixture.homeCustomerID == gm.gameData.clubData.customerID)
                        {
                            fixturePanelInside.transform.Find("HomeClubName").GetComponent<Text>().color = Util.HexToColour("E1A324FF");
                        }
                        if (fixture.awayCustomerID == gm.gameData.clubData.customerID)
                        {
                            fixturePanelInside.transform.Find("AwayClubName").GetComponent<Text>().color = Util.HexToColour("E1A324FF");
                        }
                        fixturePanelInside.transform.Find("HomeClubName").GetComponent<Text>().text = clubHomeName;
                        fixturePanelInside.transform.Find("AwayClubName").GetComponent<Text>().text = clubAwayName;

                        if (creatorId == 100 || creatorId == 101)
                        {
                            fixturePanelInside.transform.Find("HomeClubName").GetComponent<Text>().fontSize = 8;
                            fixturePanelInside.transform.Find("AwayClubName").GetComponent<Text>().fontSize = 8;
                        }
                    }

                    // Populate panel highlights, dependant on userplaying
                    if (fixture.homeScoreChanged == true && isConcludedFinal == false)
                    {
                        // Goal overlays play only for increases flagged by ParseTournamentData,
                        // and each flag is cleared so the same goal animates once; a finished
                        // final skips them.
                        StartCoroutine(goalAnimationPlay(fixturePanelInside, true));
                        fixture.homeScoreChanged = false;
                    }
                    if (fixture.awayScoreChanged == true && isConcludedFinal == false)
                    {
                        StartCoroutine(goalAnimationPlay(fixturePanelInside, false));
                        fixture.awayScoreChanged = false;
                    }

                    // Scores are rewritten on every redraw, not only when the panel is created.
                    fixturePanelInside.transform.Find("AwayScore").GetComponent<Text>().text = fixture.awayScore.ToString();
                    fixturePanelInside.transform.Find("HomeScore").GetComponent<Text>().text = fixture.homeScore.ToString();



                    Transform spectateButton = fixturePanelInside.transform.Find("SpectateButton");

                    // Spectate is offered only after the user is out, only for fixtures still
                    // playing, and only when neither side is the user; the IDs are compared as
                    // strings with the PlayerPrefs value. Each listener captures its own fixture's
                    // roomID.
                    if (hideSpectateButton == true && fixture.fixtureState == TOURNAMENT_FIXTURE_PLAYING && fixture.homeCustomerID.ToString() != PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk") && fixture.awayCustomerID.ToString() != PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk"))
                    {
                        PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
                        spectateButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        spectateButton.GetComponent<Button>().onClick.AddListener(delegate
                        {
                            mp.SpectateMatch(fixture.roomID, GameType.Tournament, 0L);
                        });
                        spectateButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        spectateButton.gameObject.SetActive(false);
                    }

                    // Only set when the panel has a StatusText child.
                    if (fixturePanelInside.transform.Find("StatusText") != null)
                    {
                        fixturePanelInside.transform.Find("StatusText").GetComponent<Text>().text = GetFixtureStatusText(fixture);
                    }

                    // The user's own fixtures get their highlight.
                    if (fixture.homeCustomerID == customerId || fixture.awayCustomerID == customerId)
                    {
                        if (fixturePanelInside.transform.Find("PlayerHighlight") != null)
                        {
                            fixturePanelInside.transform.Find("PlayerHighlight").gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    Util.DebugLog("Fixture panel is null!");
                }
            }

            // Nav bars come back when the user has lost or the final went to someone else; they
            // stay hidden while the user is still in and when the user has won.
            ToggleNavBars(showButton);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error in DrawTournamentTreeScreen " + ex.Message + ex.StackTrace);
        }
    }

    /// <summary>
    /// Marks the prize claimed, opens the pack screen straight away and posts claimTournamentPack
    /// with the tournament and type IDs; the reply goes through CollectRewardPackCallback.
    /// </summary>
    public void CollectRewardPack(int TournamentID, int TournamentTypeID)
    {
        winnerPrizeClaimed = true;
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        gm.packReady = false;
        gm.specialOfferOpenPack = false;
        gm.packOpening.DrawPackOpeningScreen(10, false);
        gm.PlayClip(gm.mac.Pack_Open, true);

        AjaxRequest ajax = gm.gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("postaction", "claimTournamentPack");
        data.Add("tnid", TournamentID.ToString());
        data.Add("ttid", TournamentTypeID.ToString());
        ajax.Post(data, CollectRewardPackCallback);
    }

    /// <summary>
    /// Hands the reply to GameManager's pack purchase handler, hides PackReward when
    /// gameData.success is positive, and always restores the nav bars.
    /// </summary>
    public void CollectRewardPackCallback(UnityWebRequest response)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        gm.buyPackCallback(response);

        if (gm.gameData.success > 0)
        {
            if (GameObject.Find("PackReward") != null)
            {
                GameObject.Find("PackReward").SetActive(false);
            }
        }

        ToggleNavBars(true);
    }

    /// <summary>
    /// Leaves the finished tournament and resets the per-tournament flags and fixture list, so a
    /// later tournament starts from an empty list and initialises its own tree screen.
    /// </summary>
    private void TournamentFinishedButtonClick()
    {
        winnerDisplayed = false;
        treeScreenInitialised = false;
        LeaveTournament();

        tournamentFixtures.Clear();
        SwitchTournamentScreen(TournamentScreen.Join);
    }

    /// <summary>
    /// Level scores count as a home win: 2-2 returns homeCustomerID. Penalties are not considered.
    /// </summary>
    private int GetFixtureWinner(TournamentFixture fixture)
    {
        return fixture.homeScore >= fixture.awayScore ? fixture.homeCustomerID : fixture.awayCustomerID;
    }

    /// <summary>
    /// One poll step: it waits 3 seconds and then, if polling is still on, stops any pending
    /// request, sends a new one and tries to start the user's match. The callback of that request
    /// starts the next step, so the loop runs until continuePoll is cleared.
    /// </summary>
    public IEnumerator PollTournamentData()
    {
        yield return new WaitForSeconds(3);
        if (continuePoll == true)
        {
            if (currentPollRequest != null)
            {
                StopCoroutine(currentPollRequest);
            }

            Debug.Log("PollTournamentData calling GetTournamentData()");
            
            GetTournamentData();

            // Runs against the fixtures already held, because the reply just requested has not
            // arrived yet.
            yield return AttemptToStartTournamentMatch();
        }
    }

    /// <summary>
    /// Returns the first fixture in the given round that is not started or still playing and has
    /// the user on either side, or null.
    /// </summary>
    private TournamentFixture FindUserFixture(int round)
    {
        TournamentFixture usersFixture = null;

        int customerId = int.Parse(PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk"));

        foreach (TournamentFixture fixture in tournamentFixtures)
        {
            if (fixture.round == round)
            {
                // Only the not-started and playing states count; a finished fixture is never
                // returned as the player's current fixture.
                if (fixture.fixtureState == TOURNAMENT_FIXTURE_NOT_STARTED || fixture.fixtureState == TOURNAMENT_FIXTURE_PLAYING)
                {
                    int otherClubId = fixture.homeCustomerID;

                    if (fixture.homeCustomerID == customerId)
                    {
                        usersFixture = fixture;
                        break;
                    }
                    else if (fixture.awayCustomerID == customerId)
                    {
                        usersFixture = fixture;
                        break;
                    }
                }
            }
        }

        return usersFixture;
    }

    /// <summary>
    /// Starts the user's fixture in the current round when it exists, has a positive ID and no
    /// attempt is running. Polling stops, a countdown from 10 to 0 runs unless skipped, then the
    /// Photon layer joins the match with the tournament ID, the fixture and the type's arena level.
    /// </summary>
    private IEnumerator AttemptToStartTournamentMatch()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        int customerId = int.Parse(PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk"));

        TournamentFixture usersFixture = FindUserFixture(currentRound);

        if (usersFixture != null)
        {
            if (usersFixture.fixtureState == TOURNAMENT_FIXTURE_NOT_STARTED || usersFixture.fixtureState == TOURNAMENT_FIXTURE_PLAYING)
            {
                if (usersFixture.tournamentFixtureID > 0 && attemptingToStartMatch == false)
                {
                    attemptingToStartMatch = true;

                    // Polling stops first, so no poll callback redraws or reschedules during the
                    // countdown and match.
                    continuePoll = false;
                    if (skipMatchStartDelay == false)
                    {
                        // Shows 10, 9, ... 0 for one second each, about 11 seconds in total.
                        for (int i = 10; i >= 0; i--)
                        {
                            treeScreen.transform.Find("TopPanel/CountDownObject/TournamentCountdownText").gameObject.GetComponent<Text>().text = i.ToString();
                            treeScreen.transform.Find("TopPanel/CountDownObject/TournamentCountdownText").gameObject.SetActive(true);
                            treeScreen.transform.Find("TopPanel/CountDownObject/CountDown").gameObject.SetActive(true);
                            yield return new WaitForSeconds(1f);
                        }
                    }

                    // Both flags reset after the join call, so the next round can start and will
                    // use the countdown again.
                    GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().JoinTournamentMatch(gm.gameData.clubData.tournamentID, usersFixture, tournamentType.ArenaLevel);
                    attemptingToStartMatch = false;
                    skipMatchStartDelay = false;
                }
            }
        }
    }

    public void HandleSocketAction(string action, string dataPush)
    {
        switch (action)
        {
            case "tournamentJoined":
                // No action here yet as polling picks this up
                break;
            case "tournamentPoll":
                break;
        }
    }

    /// <summary>
    /// Clears the in-flight flag. If polling is still wanted, it merges the reply, shows the
    /// bracket when any fixtures exist or the waiting screen when none do, and schedules the next
    /// poll; if continuePoll was cleared meanwhile, the reply is dropped.
    /// </summary>
    private void GetTournamentDataCallback(UnityWebRequest response)
    {
        pollRequestInProgress = false;
        if (continuePoll == true)
        {
            ParseTournamentData(response.downloadHandler.text);

            if (tournamentFixtures.Count > 0)
            {
                // The first reply with fixtures initialises the tree and plays the found-game
                // clip; later replies only redraw.
                if (treeScreenInitialised == true)
                {
                    DrawTournamentTreeScreen();
                }
                else
                {
                    GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
                    gm.PlayClip(gm.mac.FindGame, true);
                    InitTournamentTreeScreen(false, false);
                }
            }
            else
            {
                DrawWaitingForPlayersScreen();
            }

            StartCoroutine(PollTournamentData());
        }
    }

    /// <summary>
    /// Handles the join reply: it hides the nav bars and parses clubs and fixtures. A State of 1
    /// (the value of TOURNAMENT_STATE_INPLAY) opens the bracket with polling; any other state shows
    /// the waiting screen and starts polling here.
    /// </summary>
    private void HandleTournamentJoined(string dataPush)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        ToggleNavBars(false);

        JSONNode json = JSON.Parse(dataPush);
        int state = json["State"].AsInt;

        ParseTournamentData(dataPush);

        //Is Match In Progress
        if (state == 1)
        {
            gm.PlayClip(gm.mac.FindGame, true);
            InitTournamentTreeScreen(true, false);
        }
        else
        {
            DrawWaitingForPlayersScreen();

            continuePoll = true;
            StartCoroutine(PollTournamentData());
        }
    }

    /// <summary>
    /// Sends getTournamentData through one AjaxRequest kept on the PollRequestHolder child, reused
    /// across polls and added on first use; the child itself must exist.
    /// </summary>
    private void GetTournamentData()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        AjaxRequest request = transform.Find("PollRequestHolder").GetComponent<AjaxRequest>();
        if (request == null)
        {
            request = transform.Find("PollRequestHolder").gameObject.AddComponent<AjaxRequest>();
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("postaction", "getTournamentData");
        data.Add("tournamentId", gm.gameData.clubData.tournamentID.ToString());
        // Set before posting so the Update watchdog starts timing this request.
        pollRequestInProgress = true;
        currentPollRequest = request.Post(data, GetTournamentDataCallback);
    }

    private void GetTournamentDataSockets()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("postaction", "tournamentPoll");
        data.Add("tournamentId", gm.gameData.clubData.tournamentID.ToString());
    }

    /// <summary>
    /// Merges a tournament JSON reply into local state: winner and creator IDs, the member name map
    /// (rebuilt on each call), the current round and type, and the fixture list, where new fixtures
    /// are added and known ones are updated in place.
    /// </summary>
    public void ParseTournamentData(string jsonData)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        JSONNode json = JSON.Parse(jsonData);

        JSONNode clubArray = json["Clubs"];
        JSONNode fixtureArray = json["Fixtures"];
        winnerId = json["Winner"].AsInt;
        creatorId = json["CreatorID"].AsInt;

        // Members are cleared and re-added, so a customer who left disappears; a repeated
        // CustomerID in one reply makes Add throw.
        tournamentMembers.Clear();

        foreach (JSONNode clubData in clubArray.AsArray)
        {
            string clubName = (string)clubData["ClubName"];
            int clubId = clubData["ClubID"].AsInt;
            int customerId = clubData["CustomerID"].AsInt;
            int worldCupId = clubData["WorldCupCountryID"].AsInt;

            // currentRound and the type are read from the top level of the JSON, but only inside
            // the club loop, so a reply with no clubs leaves both unchanged.
            currentRound = json["CurrentRound"].AsInt;
            int tournamentTypeId = json["TypeID"].AsInt;
            if (tournamentTypeId > 0)
            {
                tournamentType = GetTournamentTypeData(tournamentTypeId);
            }

            // For CreatorID 100 and 101, each member is shown by the fixed name for its
            // WorldCupCountryID, and the user's own entry adds the club name in brackets after it.
            if (creatorId == 100)
            {
                if (customerId == gm.gameData.clubData.customerID)
                {
                    tournamentMembers.Add(customerId, Util.GetWorldCupName(worldCupId) + " (" + clubName + ")");
                }
                else
                {
                    tournamentMembers.Add(customerId, Util.GetWorldCupName(worldCupId));
                }
            }
            else if (creatorId == 101)
            {
                if (customerId == gm.gameData.clubData.customerID)
                {
                    tournamentMembers.Add(customerId, Util.GetTournamentClubName(worldCupId) + " (" + clubName + ")");
                }
                else
                {
                    tournamentMembers.Add(customerId, Util.GetTournamentClubName(worldCupId));
                }
            }
            else
            {
                tournamentMembers.Add(customerId, clubName);
            }
        }

        foreach (JSONNode fixture in fixtureArray.AsArray)
        {
            int tournamentFixtureID = fixture["TournamentFixtureID"].AsInt;
            // Fixtures are matched by tournamentFixtureID; a new one starts with
            // lastUpdatedTimeJustChanged set, so its clock syncs on the next DrawFixtureTimes
            // call.
            TournamentFixture existingFixture = tournamentFixtures.Find(c => c.tournamentFixtureID == tournamentFixtureID);
            if (existingFixture == null)
            {
                tournamentFixtures.Add(new TournamentFixture
                {
                    homeCustomerID = fixture["HomeCustomerID"].AsInt,
                    fixtureID = fixture["FixtureID"].AsInt,
                    tournamentFixtureID = fixture["TournamentFixtureID"].AsInt,
                    awayCustomerID = fixture["AwayCustomerID"].AsInt,

                    homeClubID = fixture["HomeClubID"].AsInt,
                    awayClubID = fixture["AwayClubID"].AsInt,

                    round = fixture["Round"].AsInt,
                    homeScore = fixture["HomeScore"].AsInt,
                    awayScore = fixture["AwayScore"].AsInt,
                    fixtureState = fixture["Completed"].AsInt,
                    lastUpdatedTime = fixture["MatchTime"].AsInt,
                    lastUpdatedTimeJustChanged = true,
                    roomID = (string)fixture["RoomID"],

                    homeClanBadgeID = fixture["HomeClanBadgeID"].AsInt,
                    awayClanBadgeID = fixture["AwayClanBadgeID"].AsInt,

                    homePens = fixture["HomePens"].AsInt,
                    awayPens = fixture["AwayPens"].AsInt,
                });

            }
            else
            {
                // Only increases raise the score-changed flags, so a lower score updates without
                // animation; 1-0 to 2-0 animates a home goal.
                if (fixture["HomeScore"].AsInt > existingFixture.homeScore)
                {
                    existingFixture.homeScoreChanged = true;
                }
                if (fixture["AwayScore"].AsInt > existingFixture.awayScore)
                {
                    existingFixture.awayScoreChanged = true;
                }
                existingFixture.homeScore = fixture["HomeScore"].AsInt;
                existingFixture.awayScore = fixture["AwayScore"].AsInt;

                existingFixture.homePens = fixture["HomePens"].AsInt;
                existingFixture.awayPens = fixture["AwayPens"].AsInt;
                existingFixture.fixtureState = fixture["Completed"].AsInt;
                existingFixture.roomID = (string)fixture["RoomID"];

                // A new MatchTime is taken only when it differs and is positive, and is then
                // flagged so DrawFixtureTimes resets its running estimate to it; a value of 0
                // keeps the old estimate running.
                if (existingFixture.lastUpdatedTime != fixture["MatchTime"].AsInt && fixture["MatchTime"].AsInt > 0)
                {
                    existingFixture.lastUpdatedTime = fixture["MatchTime"].AsInt;
                    existingFixture.lastUpdatedTimeJustChanged = true;
                }
            }
        }
    }

    /// <summary>
    /// Activates the cached panel for the given screen and deactivates the other cached ones.
    /// Vertical swipe is turned off on the waiting and tree screens and on for the join list.
    /// </summary>
    void SwitchTournamentScreen(TournamentScreen screen)
    {
        if (tournamentsPanel != null)
        {
            tournamentsPanel.SetActive(screen == TournamentScreen.Join);
        }

        if (waitingForPlayersScreen != null)
        {
            waitingForPlayersScreen.SetActive(screen == TournamentScreen.WaitingForPlayers);
        }

        if (treeScreen != null)
        {
            treeScreen.SetActive(screen == TournamentScreen.Tree);
        }

        bool enableSwipe = true;
        switch (screen)
        {
            case TournamentScreen.Join:
                break;
            case TournamentScreen.Tree:
                enableSwipe = false;
                break;
            case TournamentScreen.WaitingForPlayers:
                enableSwipe = false;
                break;
        }

        if (GameObject.Find("TouchInput") != null)
        {
            GameObject.Find("TouchInput").GetComponent<MobileInput>().SetVerticalSwipeState(enableSwipe);

            //If Swiping Shut. Snap Back to Menu Screen
            if (GameObject.Find("ScreenScroller").GetComponent<ScreenController>().currentScreen == ScreenController.Screen.Challenge)
            {
                GameObject.Find("ScreenScroller").GetComponent<ScreenController>().MoveToScreen(ScreenController.Screen.Challenge);
            }
        }
    }




    /// <summary>
    /// Shows or hides the bottom navigation: the slide is enabled or disabled and moved to y 30 or
    /// y -40, and the shop and club notifications are closed first in both cases.
    /// </summary>
    void ToggleNavBars(bool enable)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();


        //Close any new notifications (found under the bar, as a second call finds them already closed)
        GameObject shopNotification = GameObject.Find("OverlayCanvas/NavigationBarSlide/NavImageLayer").transform.Find("ShopImage/ShopNotificationImage").gameObject;
        shopNotification.SetActive(false);
        GameObject clubJoinNotification = GameObject.Find("OverlayCanvas/NavigationBarSlide/NavImageLayer").transform.Find("ClubImage/JoinNotificationImage").gameObject;
        clubJoinNotification.SetActive(false);

        gm.ToggleNavBarSlideEnabled(enable);
        if (enable)
        {
            GameObject.Find("NavigationBarSlide").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 30);
        }
        else
        {
            GameObject.Find("NavigationBarSlide").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -40);
        }
    }

    /// <summary>
    /// Gives the completed or failed text, and an empty string for not-started, playing or any
    /// other state.
    /// </summary>
    string GetFixtureStatusText(TournamentFixture fixture)
    {
        string outputString = string.Empty;

        switch (fixture.fixtureState)
        {
            case TOURNAMENT_FIXTURE_NOT_STARTED:
                outputString = string.Empty;
                break;
            case TOURNAMENT_FIXTURE_COMPLETE:
                outputString = Translation.GetText("match-complete");
                break;
            case TOURNAMENT_FIXTURE_FAILED_TO_COMPLETE:
                outputString = Translation.GetText("match-failed");
                break;
            case TOURNAMENT_FIXTURE_PLAYING:
                outputString = string.Empty;
                break;
        }

        return outputString;
    }

    /// <summary>
    /// Names the panel TournamentFixture_&lt;id&gt;; DrawTournamentTreeScreen and DrawFixtureTimes
    /// find it by that name.
    /// </summary>
    GameObject InstantiateFixturePanel(TournamentFixture fixture, Transform parent)
    {
        GameObject gameObject = Instantiate(Resources.Load("TournamentFixture"), parent, false) as GameObject;
        gameObject.name = "TournamentFixture_" + fixture.tournamentFixtureID.ToString();
        return gameObject;
    }

    /// <summary>
    /// Ticks a clock on each playing fixture's panel. The estimate resets to the server's MatchTime
    /// after each change and otherwise grows by one per call; the text shows time left in normal
    /// time, then in extra time marked (ET), and turns red under 30 seconds.
    /// </summary>
    private void DrawFixtureTimes()
    {
        // The defaults are 180 seconds of normal time, with extra time ending at 240.
        // ruleExtraTime is added to the normal length, so ruleTime 120 with ruleExtraTime 60 ends
        // extra time at 180; ruleTime 120 with no extra-time rule still ends at 240.
        int originalMatchLength = 180;
        int extraTimeLength = 240;
        if (tournamentType != null)
        {
            if (tournamentType.ruleTime > 0)
            {
                originalMatchLength = tournamentType.ruleTime;
            }
            if (tournamentType.ruleExtraTime > 0)
            {
                extraTimeLength = originalMatchLength + tournamentType.ruleExtraTime;
            }
        }

        foreach (TournamentFixture fixture in tournamentFixtures)
        {
            GameObject fixturePanel = GameObject.Find("TournamentFixture_" + fixture.tournamentFixtureID.ToString());

            if (fixturePanel != null)
            {
                Transform fixturePanelChild = fixturePanel.transform;
                Transform timeTextObject = fixturePanelChild.Find("TimeText");

                // Champion panels keep TimeText under TournamentFixtureInfo, while ordinary panels
                // have it at the root.
                if (timeTextObject == null)
                {
                    timeTextObject = fixturePanelChild.Find("TournamentFixtureInfo/TimeText");
                }

                if (timeTextObject != null)
                {
                    // The clock shows only for playing fixtures with a positive MatchTime and both
                    // penalty values at 100; otherwise it is hidden.
                    if (fixture.fixtureState == TOURNAMENT_FIXTURE_PLAYING && fixture.lastUpdatedTime > 0 && fixture.homePens == 100 && fixture.awayPens == 100)
                    {
                        timeTextObject.gameObject.SetActive(true);

                        if (fixture.lastUpdatedTimeJustChanged)
                        {
                            fixture.estimatedTime = fixture.lastUpdatedTime;
                            fixture.lastUpdatedTimeJustChanged = false;
                        }

                        fixture.estimatedTime++;

                        int remainingTime = 0;
                        bool extraTime = false;

                        // With the defaults, an estimate of 150 leaves 30 and shows '00:30' in
                        // white. An estimate of 200 is past 180, leaves 40 of extra time and shows
                        // '00:40 (ET)'. Past 240 the value clamps to 0.
                        if (fixture.estimatedTime < originalMatchLength)
                        {
                            remainingTime = originalMatchLength - fixture.estimatedTime;
                        }
                        else
                        {
                            extraTime = true;
                            remainingTime = extraTimeLength - fixture.estimatedTime;
                        }

                        if (remainingTime < 0)
                        {
                            remainingTime = 0;
                        }

                        TimeSpan t = TimeSpan.FromSeconds(remainingTime);

                        // Minutes get a single leading 0 and seconds are padded to two digits, so
                        // 95 seconds reads '01:35'.
                        string zeroDoubleSecond = t.Seconds < 10 ? "0" : string.Empty;
                        string remainingTimeString = "0" + t.Minutes + ":" + zeroDoubleSecond + t.Seconds;

                        timeTextObject.GetComponent<Text>().text = remainingTimeString;
                        if (extraTime)
                        {
                            timeTextObject.GetComponent<Text>().text = remainingTimeString + " (ET)";
                        }
                        // Below 30 seconds the text turns red; exactly 30 stays white.
                        if (remainingTime < 30)
                        {
                            timeTextObject.GetComponent<Text>().color = new Color(1f, 0f, 0f);
                        }
                        else
                        {
                            timeTextObject.GetComponent<Text>().color = new Color(1f, 1f, 1f);
                        }
                    }
                    else
                    {
                        timeTextObject.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys every panel in the five bracket containers and restores their header texts, which
    /// DrawTournamentTreeScreen blanks as it fills each container.
    /// </summary>
    void ClearTournamentTreeScreen()
    {
        foreach (Transform child in treeScreen.transform.Find("TournamentTopLevel1"))
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in treeScreen.transform.Find("TournamentBottomLevel1"))
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in treeScreen.transform.Find("TournamentTopLevel2"))
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in treeScreen.transform.Find("TournamentBottomLevel2"))
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in treeScreen.transform.Find("TournamentWinner"))
        {
            Destroy(child.gameObject);
        }

        treeScreen.transform.Find("TournamentTopLevel2").GetComponent<Text>().text = Translation.GetText("semi-final");
        treeScreen.transform.Find("TournamentBottomLevel2").GetComponent<Text>().text = Translation.GetText("semi-final");
        treeScreen.transform.Find("TournamentWinner").GetComponent<Text>().text = Translation.GetText("final");
    }

    /// <summary>
    /// Restarts the poll loop after a socket reconnect if polling is still wanted.
    /// </summary>
    private void SocketConnectedCallback()
    {
        if (continuePoll == true)
        {
            StartCoroutine(PollTournamentData());
        }
    }

    /// <summary>
    /// Looks up and caches the three tournament panels, each only while its cached reference is
    /// null.
    /// </summary>
    void GetScreens()
    {
        if (tournamentsPanel == null)
        {
            tournamentsPanel = GameObject.Find("ScreenScroller").transform.Find("ChallengeScreen").Find("Tournaments").Find("ScrollView").Find("TournamentsPanel").gameObject;
        }
        if (treeScreen == null)
        {
            treeScreen = GameObject.Find("ScreenScroller/ChallengeScreen/Tournaments/TournamentTreePanel").gameObject;
        }
        if (waitingForPlayersScreen == null)
        {
            waitingForPlayersScreen = GameObject.Find("ScreenScroller").transform.Find("ChallengeScreen").Find("Tournaments").Find("WaitingForPlayersPanel").gameObject;
        }
    }
}
