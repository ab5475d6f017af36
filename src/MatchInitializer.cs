/*
 * Sets up the match scene and runs its presentation around the simulation owned by SeController.
 * Start caches scene objects and hides panels. Update then works as a staged state machine. Once
 * multiplayer data has arrived, it loads the arena pitch, music and input mode and plays the arena
 * popup. After that it fills the club panels, spawns the match controller prefab and runs the club
 * intro that sets MatchReadyToStart. While the match runs, Update raises the music pitch as the
 * clock runs low, detects the match end and eases the camera back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MatchInitializer : MonoBehaviour
{
    public GameObject tutorialScreen;

    public GameObject tutorialScreenObj;

    /// <summary>
    /// Set by ClubNamesIntro 1.5 seconds into the intro, or at once when rejoining; nothing in this
    /// class clears it again.
    /// </summary>
    public bool MatchReadyToStart { get; private set; }

    /// <summary>
    /// True once the match controller prefab has been spawned; it gates the per-frame end-of-match
    /// and music checks in Update, which dereference matchController.
    /// </summary>
    public bool MatchInstantiated { get; private set; }

    public GameObject tauntPanel;
    private GameObject homeTauntBubble;
    private GameObject awayTauntBubble;
    private GameObject homeTaunt;
    private GameObject awayTaunt;
    private GameObject homeTextTaunt;
    private GameObject awayTextTaunt;
    private GameObject tauntButton;
    /// <summary>
    /// Set in the first Update stage, after the arena pitch prefab has been instantiated.
    /// </summary>
    public bool PitchLoaded { get; private set; }

    /// <summary>
    /// Latched by HandleIfMatchEnd so the end-of-match sequence runs only once; ResetForTutorial is
    /// the only place that clears it.
    /// </summary>
    public bool MatchEnd { get; private set; }

    private bool playerBarAvailable;

    private bool matchStarted;
    /// <summary>
    /// Set when the match ends; while true, Update smooths the camera rig's parent back to local Y
    /// 0 and clears it on arrival.
    /// </summary>
    private bool resetCamera;
    /// <summary>
    /// Velocity state that Mathf.SmoothDamp reads and writes by reference, so it must persist
    /// between frames for the damping to work.
    /// </summary>
    private float dampedCameraPos;

    /// <summary>
    /// Playback multipliers cycled by the replay speed button; index 1 (1x) is the starting speed.
    /// </summary>
    private List<float> replaySpeeds = new List<float>() { 0.5f, 1f, 2f, 4f };
    private int currentReplaySpeedIndex = 1;

    /// <summary>
    /// Starts as the prefab reference set in the inspector and is replaced by the spawned instance
    /// in Update's second stage.
    /// </summary>
    public GameObject matchControllerObj;
    private SeController matchController;

    private GameObject popupArenaIntro;
    private GameObject popupClubsIntro;

    private GameManager gameManager;
    private GameObject awayPanel;
    private GameObject homePanel;
    private GameObject spectatorCountObj;
    /// <summary>
    /// Guards the first Update stage so the one-time setup runs on a single frame only.
    /// </summary>
    private bool initStarted = false;
    private bool arenaPopupHasBeenDisplayed;
    private bool clubPopupDisplayed;
    /// <summary>
    /// 0 means normal music pitch, 1 means pitch 1.1 after the clock drops below 60, and 2 means
    /// pitch 1.2 after it drops below 30; the stages only move forward.
    /// </summary>
    private int musicSpeedIncreased;
    private bool replayIsPaused;
    private GameObject skipTutButton;


    private GameObject audioSourceObj;
    private AudioSource audioSource;
    private MatchMusicLoopController musicController;
    /// <summary>
    /// Number of taunts per side whose two-second display is still running; a side's bubble hides
    /// only when its count returns to zero.
    /// </summary>
    private int stackedHomeTauntCount;
    private int stackedAwayTauntCount;

    // Use this for initialization
    void Start()
    {
        var gm = GameObject.Find("GameManager");
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        var matchCanvas = GameObject.Find("MatchCanvas");
        audioSourceObj = matchCanvas.transform.Find("Audio Source").gameObject;
        audioSource = audioSourceObj.GetComponent<AudioSource>();

        // The stored Music setting is an int, so 1 gives volume 0.5 and 0 mutes the match music.
        audioSource.volume = PlayerPrefs.GetInt("Music") * 0.5f;
        // Runs before any taunt can arrive, so ShowTauntRoutine always has its bubble references.
        SetupTaunts();

        musicController = audioSource.GetComponent<MatchMusicLoopController>();
        awayPanel = GameObject.Find("OppPanel");
        homePanel = GameObject.Find("PlayerPanel");
        // These panels are found before being deactivated because GameObject.Find does not return
        // inactive objects; the cached references are reused later to show them.
        awayPanel.SetActive(false);
        homePanel.SetActive(false);

        popupArenaIntro = GameObject.Find("MatchArenaIntro");
        popupClubsIntro = GameObject.Find("MatchPlayers");
        // Application.ExternalCall invokes the named function in the hosting web page.
        Application.ExternalCall("DisableClick");

        popupArenaIntro.SetActive(false);
        popupClubsIntro.SetActive(false);
        // Called with 0 so the counter starts hidden; this first call also caches its reference
        // while the object is still active.
        UpdateSpectatorCount(0);

        musicSpeedIncreased = 0;

        var camera2 = GameObject.Find("UICamera").GetComponent<Camera>();
        var persistantCanvas = GameObject.Find("PersistantCanvas");
        // Points the persistent canvas at the UI camera so its screen-space UI renders through
        // that camera in this scene.
        persistantCanvas.GetComponent<Canvas>().worldCamera = camera2;
    }

    // Update is called once per frame
    void Update()
    {
        // Stage one runs on the first frame the multiplayer data reports its initial payload;
        // initStarted stops it from repeating on later frames.
        if (!initStarted && gameManager.gameData.mpData != null && gameManager.gameData.mpData.initialDataReceived)
        {
            initStarted = true;

            SetTauntButtonVisibility();
            SetArenaPitch();
            StartCoroutine(InitializeSounds());

            if (gameManager.gameData.mpData.isInteractiveTutorial)
            {
                // Tutorial stage 0, or a tutorial already marked complete, starts with the match
                // control buttons and player card hidden.
                if (gameManager.gameData.clubData.tutorialStage == 0 || gameManager.gameData.clubData.tutorialComplete == 1)
                {
                    var tutUI = GameObject.Find("MatchActions").GetComponent<TutorialUI>();
                    tutUI.HideMatchControlButtons();
                    tutUI.HideMatchPlayerCard();
                }
            }

            // determine if we should be able to skip the tutorial
            skipTutButton = GameObject.Find("SkipTutorialButton");
            if (gameManager.gameData.mpData.isInteractiveTutorial)
            {
                var tutUI = GameObject.Find("MatchActions").GetComponent<TutorialUI>();
                tutUI.SetStage(gameManager.gameData.clubData.tutorialStage);

                // The skip listener and delayed reveal are only set up while the user has no
                // tutorial wins.
                if (GameManager.instance.gameData.clubData.tutorialWins < 1)
                {
                    skipTutButton.GetComponent<Button>().onClick.AddListener(() => { ForceSkipTutorial(); });

                    StartCoroutine(ShowDelayedTutorialButton());
                }
            }

            // Hidden at once in every case; ShowDelayedTutorialButton reactivates it five seconds
            // later only when it was started above.
            skipTutButton.SetActive(false);

            var spectatorLeaveButton = GameObject.Find("SpectatorLeaveButton");
            var shouldShowSpectatorLeaveButton = gameManager.shouldShowMatchleaveButton();
            spectatorLeaveButton.SetActive(shouldShowSpectatorLeaveButton);

            PitchLoaded = true;
            if (!gameManager.gameData.mpData.isSpectating && !gameManager.gameData.mpData.isReplay)
            {
                var pitchInput = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();
                // A home user maps to TeamType value 0 and an away user to 1, so isHomeTeam 1
                // gives 0.
                TeamType userTeamType = (TeamType)(gameManager.gameData.mpData.GetUserClubData().isHomeTeam == 1 ? 0 : 1);
                pitchInput.SetUsersTeamType(userTeamType);
            }

            // Spectators and replays get pitch input disabled and the ability buttons hidden,
            // since there is no user side to control.
            if (gameManager.gameData.mpData.isSpectating || gameManager.gameData.mpData.isReplay)
            {
                var pitchInput = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();
                pitchInput.inputEnabled = false;

                var abilityController = GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>();
                abilityController.spectatorHide = true;
            }

            var replaySpeedButton = GameObject.Find("ReplaySpeedButton");
            var replayPauseButton = GameObject.Find("ReplayPauseButton");
            // Replay controls get listeners only in replays; in every other mode both buttons are
            // hidden.
            if (gameManager.gameData.mpData.isReplay)
            {
                replaySpeedButton.GetComponent<Button>().onClick.AddListener(() => { SetReplaySpeed(true); });
                replayPauseButton.GetComponent<Button>().onClick.AddListener(() => { PauseReplayToggle(); });
            }
            else
            {
                replaySpeedButton.SetActive(false);
                replayPauseButton.SetActive(false);
            }

            // When rejoining, the flag that stage two waits on is set directly, so stage two runs
            // later in this same Update call without the arena popup.
            if (gameManager.gameData.mpData != null && gameManager.gameData.mpData.isRejoining)
            {
                arenaPopupHasBeenDisplayed = true; // skip the arena popup if rejoining
            }
            else
            {
                StartCoroutine(ArenaNameIntro());
            }
        }

        // Stage two runs once, after ArenaNameIntro sets arenaPopupHasBeenDisplayed or a rejoin
        // sets it directly.
        if (!clubPopupDisplayed && arenaPopupHasBeenDisplayed && gameManager.gameData.mpData != null && gameManager.gameData.mpData.initialDataReceived)
        {
            clubPopupDisplayed = true;
            var homeClubData = gameManager.gameData.mpData.GetHomeClubData();

            homePanel.transform.Find("PlayerManagerName").GetComponent<Text>().text = homeClubData.clubName;
            homePanel.transform.Find("ManagerLevel").GetComponentInChildren<Text>().text = homeClubData.managerLevel.ToString();
            homePanel.transform.Find("TrophiesText").GetComponent<Text>().text = homeClubData.gamePoints.ToString();
            homePanel.SetActive(true);

            var awayClubData = gameManager.gameData.mpData.GetAwayClubData();

            awayPanel.transform.Find("OppManagerName").GetComponent<Text>().text = awayClubData.clubName;
            awayPanel.transform.Find("ManagerLevel").GetComponentInChildren<Text>().text = awayClubData.managerLevel.ToString();
            awayPanel.transform.Find("TrophiesText").GetComponent<Text>().text = awayClubData.gamePoints.ToString();
            awayPanel.SetActive(true);

            var homePenaltyPanel = GameObject.Find("MatchCanvas/PenaltiesHeader/HomePanel").transform;
            var awayPenaltyPanel = GameObject.Find("MatchCanvas/PenaltiesHeader/AwayPanel").transform;
            homePenaltyPanel.Find("ManagerName").GetComponent<Text>().text = homeClubData.clubName;
            awayPenaltyPanel.Find("ManagerName").GetComponent<Text>().text = awayClubData.clubName;
            homePenaltyPanel.Find("ManagerLevel/Text").GetComponent<Text>().text = homeClubData.managerLevel.ToString();
            awayPenaltyPanel.Find("ManagerLevel/Text").GetComponent<Text>().text = awayClubData.managerLevel.ToString();

            // Tournament rules that fix player levels override the manager levels written just
            // above: rule 2 shows 10 and rule 1 shows 3 on both the main and penalty panels, and
            // other rule values keep the real levels.
            var tournamentID = gameManager.gameData.clubData.tournamentID;
            if (tournamentID > 0) {
                var tournamentTypeID = gameManager.gameData.clubData.tournamentTypeID;
                var tournamentType = Tournaments.GetTournamentTypeData(tournamentTypeID);
                var rulePlayerLevels = tournamentType.rulePlayerLevels;
                if (rulePlayerLevels > 0) {
                    if (rulePlayerLevels == 2) {
                        // Level 10 for all
                        homePanel.transform.Find("ManagerLevel/Text").GetComponent<Text>().text = 10.ToString();
                        awayPanel.transform.Find("ManagerLevel/Text").GetComponent<Text>().text = 10.ToString();
                        homePenaltyPanel.Find("ManagerLevel/Text").GetComponent<Text>().text = 10.ToString();
                        awayPenaltyPanel.Find("ManagerLevel/Text").GetComponent<Text>().text = 10.ToString();

                    } else if (rulePlayerLevels == 1) {
                        // Level 3 for all
                        homePanel.transform.Find("ManagerLevel/Text").GetComponent<Text>().text = 3.ToString();
                        awayPanel.transform.Find("ManagerLevel/Text").GetComponent<Text>().text = 3.ToString();
                        homePenaltyPanel.Find("ManagerLevel/Text").GetComponent<Text>().text = 3.ToString();
                        awayPenaltyPanel.Find("ManagerLevel/Text").GetComponent<Text>().text = 3.ToString();
                    }
                }
            }

            // instantiate match (calls all prefabs)
            matchControllerObj = Instantiate(matchControllerObj);
            matchControllerObj.name = "PitchHolder";
            matchController = matchControllerObj.GetComponent<SeController>();

            // tell the match if the home player or the away player is user
            if (gameManager.gameData.mpData.isReplay)
            {
                var homeClub = gameManager.gameData.mpData.GetHomeClubData();
                var awayClub = gameManager.gameData.mpData.GetAwayClubData();
                if (homeClub.clubID == gameManager.gameData.clubData.clubID)
                {
                    matchController.IsHome = true;
                }
                else if (awayClubData.clubID == gameManager.gameData.clubData.clubID)
                {
                    matchController.IsHome = false;
                }
                else // match was between two of the user's teammates, go by clan
                {
                    var homeClan = gameManager.gameData.mpData.GetHomeClubData().clanID;
                    var awayClan = gameManager.gameData.mpData.GetAwayClubData().clanID;
                    if (homeClan == gameManager.gameData.clubData.clanID)
                    {
                        matchController.IsHome = true;
                    }
                    else if (awayClan == gameManager.gameData.clubData.clanID)
                    {
                        matchController.IsHome = false;
                    }
                }
            }
            else if (!gameManager.gameData.mpData.isSpectating)
            {
                // For a live player the side comes from the user's club data; spectators leave
                // IsHome unset.
                matchController.IsHome = gameManager.gameData.mpData.GetUserClubData().isHomeTeam == 1;
            }

            if (gameManager.gameData.mpData.isSpectating || gameManager.gameData.mpData.isReplay)
            {
                matchController.IsSpectator = true;
            }

            // Setting this enables stage three below from this same frame onward.
            MatchInstantiated = true;
            StartCoroutine(ClubNamesIntro());

        }

        if (MatchInstantiated)
        {
            HandleIfMatchEnd();

            // The clock is checked against two thresholds so the music speeds up twice. If the
            // first check already sees 25, both blocks run in the same frame and the pitch ends at
            // 1.2.
            if (matchController.sm != null && matchController.sm.match != null)
            {
                if (musicSpeedIncreased == 0 && matchController.sm.match.clock < 60f)
                {
                    musicSpeedIncreased = 1;
                    audioSource.pitch = 1.1f;
                }
                if (musicSpeedIncreased == 1 && matchController.sm.match.clock < 30f)
                {
                    musicSpeedIncreased = 2;
                    audioSource.pitch = 1.2f;
                }
            }
        }

        // Eases the camera rig's parent to local Y 0 with a one-second smooth time; once newY
        // lands exactly on 0, the flag clears and the overlay frame is reset.
        if (resetCamera)
        {
            var camTrans = matchController.GetMainCamera().transform.parent.localPosition;
            var desiredY = 0f;
            var newY = Mathf.SmoothDamp(camTrans.y, desiredY, ref dampedCameraPos, 1f);
            matchController.GetMainCamera().transform.parent.localPosition = new Vector3(camTrans.x, newY, camTrans.z);
            if (newY == desiredY)
            {
                resetCamera = false;
                gameManager.ResetOverlayFrame(false);
            }
        }
    }

    /// <summary>
    /// Clears the end latch so HandleIfMatchEnd can run its sequence again.
    /// </summary>
    public void ResetForTutorial()
    {
        MatchEnd = false;
    }

    /// <summary>
    /// Pausing sets the replay speed to 0 and loads image 1. Resuming reapplies the current entry
    /// of replaySpeeds without stepping it and loads image 0.
    /// </summary>
    void PauseReplayToggle()
    {
        var pauseObj = GameObject.Find("ReplayPauseButton");
        var image = pauseObj.transform.Find("Image").GetComponent<GenericImageController>();

        if (replayIsPaused)
        {
            replayIsPaused = false;
            SetReplaySpeed(false);
            image.LoadImage(0);
        }
        else
        {
            replayIsPaused = true;
            matchController.SetReplayMatchSpeed(0f);
            image.LoadImage(1);
        }
    }

    /// <summary>
    /// With shiftSpeed set, the index steps through 0.5, 1, 2 and 4, then wraps back to 0.5 after
    /// 4; without it, the current speed is reapplied. While paused only the label changes, so
    /// resuming later picks up the chosen speed.
    /// </summary>
    void SetReplaySpeed(bool shiftSpeed)
    {
        if (shiftSpeed)
        {
            if (currentReplaySpeedIndex < replaySpeeds.Count - 1)
            {
                currentReplaySpeedIndex++;
            }
            else
            {
                currentReplaySpeedIndex = 0;
            }

        }

        var replaySpeed = replaySpeeds[currentReplaySpeedIndex];

        if (!replayIsPaused)
        {
            matchController.SetReplayMatchSpeed(replaySpeed);
        }

        var replaySpeedButton = GameObject.Find("ReplaySpeedButton");
        var text = replaySpeedButton.transform.Find("Text").GetComponent<Text>();

        text.text = GetReplaySpeedText(replaySpeed);
        // The fraction label is longer, so it gets the smaller font.
        if (replaySpeed < 1) text.fontSize = 14;
        else text.fontSize = 18;
    }

    /// <summary>
    /// Any speed below 1 is labelled as a half; other speeds print the number after a space, so 2
    /// gives "x 2".
    /// </summary>
    string GetReplaySpeedText(float replaySpeed)
    {
        string retVal = "x";

        if (replaySpeed < 1) retVal += "1/2";
        else retVal += " " + replaySpeed;

        return retVal;
    }

    /// <summary>
    /// Fills the six text taunt buttons with translated strings, then caches the bubbles before
    /// hiding them, because GameObject.Find cannot locate them once inactive. The taunt button
    /// stays active here; SetTauntButtonVisibility decides later whether to hide it.
    /// </summary>
    void SetupTaunts()
    {
        tauntPanel = GameObject.Find("TauntBackground");
        tauntPanel.transform.Find("Taunt9").GetComponentInChildren<Text>().text = GetTauntText(TauntType.Text1);
        tauntPanel.transform.Find("Taunt10").GetComponentInChildren<Text>().text = GetTauntText(TauntType.Text2);
        tauntPanel.transform.Find("Taunt11").GetComponentInChildren<Text>().text = GetTauntText(TauntType.Text3);
        tauntPanel.transform.Find("Taunt12").GetComponentInChildren<Text>().text = GetTauntText(TauntType.Text4);
        tauntPanel.transform.Find("Taunt13").GetComponentInChildren<Text>().text = GetTauntText(TauntType.Text5);
        tauntPanel.transform.Find("Taunt14").GetComponentInChildren<Text>().text = GetTauntText(TauntType.Text6);
        tauntPanel.SetActive(false);
        homeTauntBubble = GameObject.Find("HomeTauntBubble");
        awayTauntBubble = GameObject.Find("AwayTauntBubble");
        homeTaunt = GameObject.Find("HomeTaunt");
        awayTaunt = GameObject.Find("AwayTaunt");
        homeTextTaunt = GameObject.Find("HomeTextTaunt");
        awayTextTaunt = GameObject.Find("AwayTextTaunt");
        homeTauntBubble.SetActive(false);
        awayTauntBubble.SetActive(false);
        homeTextTaunt.SetActive(false);
        awayTextTaunt.SetActive(false);
        tauntButton = GameObject.Find("TauntButton");
    }

    /// <summary>
    /// Training, tutorials, spectating and replays hide the taunt button and return before its
    /// click listener is added; it runs once from Update's first stage.
    /// </summary>
    void SetTauntButtonVisibility()
    {
        if (gameManager.gameData.mpData.isTraining || gameManager.gameData.mpData.isInteractiveTutorial || gameManager.gameData.mpData.isSpectating || gameManager.gameData.mpData.isReplay)
        {
            tauntButton.SetActive(false);
            return;
        }

        tauntButton.GetComponent<Button>().onClick.AddListener(() => ToggleTauntPanel());
    }

    /// <summary>
    /// Flips the panel's active state; after the match has ended it also rewrites the alpha of the
    /// panel sprite's colour.
    /// </summary>
    private void ToggleTauntPanel()
    {
        var tauntOpen = false;
        if (tauntPanel.activeInHierarchy)
        {
            tauntOpen = true;
        }

        if (tauntOpen)
        {
            tauntPanel.SetActive(false);
        }
        else
        {
            tauntPanel.SetActive(true);
        }

        if (gameManager.gameData.mpData.matchEnd)
        {
            var color = tauntPanel.GetComponent<SpriteRenderer>().color;
            color.a = 255f;
            tauntPanel.GetComponent<SpriteRenderer>().color = color;
        }
    }

    /// <summary>
    /// When isHome matches the user's own home flag, the taunt panel is closed. Taunt values up to
    /// 8 are shown as image taunts and higher values as text taunts.
    /// </summary>
    public void ShowTaunt(TauntType taunt, bool isHome)
    {
        var isUserHomeTeam = gameManager.gameData.mpData.GetUserClubData().isHomeTeam == 1;
        var otherPersonsTaunt = isUserHomeTeam == isHome;

        if (otherPersonsTaunt)
        {
            tauntPanel.SetActive(false);
        }
        if ((int)taunt <= 8)
        {
            StartCoroutine(ShowTauntRoutine(taunt, false, isHome));
        }
        else
        {
            StartCoroutine(ShowTauntRoutine(taunt, true, isHome));
        }
    }

    /// <summary>
    /// Each call bumps its side's counter, shows the bubble, waits two seconds and then decrements
    /// the counter. For example, taunts at 0 and 1.5 seconds give a count of 2. At 2 seconds the
    /// count is 1 and the bubble stays, and at 3.5 seconds it reaches 0 and the bubble hides.
    /// </summary>
    public IEnumerator ShowTauntRoutine(TauntType taunt, bool isText, bool isHome)
    {
        if (isHome)
        {
            stackedHomeTauntCount++;
        }
        else
        {
            stackedAwayTauntCount++;
        }

        var textTauntBubble = isHome ? homeTextTaunt : awayTextTaunt;
        var tauntBubble = isHome ? homeTauntBubble : awayTauntBubble;
        var tauntObj = isHome ? homeTaunt : awayTaunt;

        // Only one of a side's two bubbles is shown at a time; showing one deactivates the other,
        // and the animator trigger restarts the bounce.
        if (isText)
        {
            textTauntBubble.GetComponentInChildren<Text>().text = GetTauntText(taunt);
            textTauntBubble.SetActive(true);
            tauntBubble.SetActive(false);
            textTauntBubble.GetComponent<Animator>().SetTrigger("startbounce");
        }
        else
        {
            // Image taunts load by zero-based index, so taunt value 1 loads image 0.
            tauntObj.GetComponent<TauntImageController>().LoadTaunt(((int)taunt - 1));
            tauntBubble.SetActive(true);
            textTauntBubble.SetActive(false);
            tauntObj.GetComponent<Animator>().SetTrigger("startbounce");
        }

        yield return new WaitForSeconds(2);

        if (isHome)
        {
            stackedHomeTauntCount--;
        }
        else
        {
            stackedAwayTauntCount--;
        }

        if ((isHome && stackedHomeTauntCount == 0) || (!isHome && stackedAwayTauntCount == 0))
        {
            tauntBubble.SetActive(false);
            textTauntBubble.SetActive(false);
        }
    }

    /// <summary>
    /// The reference is cached on the first call, made from Start while the object is active. A
    /// cached reference lets later calls show it again after it was hidden, which GameObject.Find
    /// could not do. Zero or negative counts hide the counter; positive counts show the number.
    /// </summary>
    public void UpdateSpectatorCount(int numSpectators)
    {
        if (spectatorCountObj == null)
        {
            spectatorCountObj = GameObject.Find("SpectatorCount");
        }

        if (numSpectators > 0)
        {
            spectatorCountObj.SetActive(true);
            spectatorCountObj.transform.Find("SpectatorCountText").GetComponent<Text>().text = numSpectators.ToString();
        }
        else
        {
            spectatorCountObj.SetActive(false);
        }
    }

    /// <summary>
    /// Only the six text taunts have translation keys; any other value returns an empty string.
    /// </summary>
    private string GetTauntText(TauntType taunt)
    {
        string tauntText = string.Empty;
        switch (taunt)
        {
            case TauntType.Text1: { tauntText = Translation.GetText("taunt-good-luck"); break; }
            case TauntType.Text2: { tauntText = Translation.GetText("taunt-well-played"); break; }
            case TauntType.Text3: { tauntText = Translation.GetText("taunt-wow"); break; }
            case TauntType.Text4: { tauntText = Translation.GetText("taunt-thanks"); break; }
            case TauntType.Text5: { tauntText = Translation.GetText("taunt-good-game"); break; }
            case TauntType.Text6: { tauntText = Translation.GetText("taunt-oops"); break; }
            default: break;
        }

        return tauntText;
    }


    /// <summary>
    /// Fires once, when the server data flags the match as over and the controller is no longer in
    /// playback. Tutorials hand off to the stage end screen. Other matches animate the HUD out,
    /// reset the camera mode, zoom out, stop the music and draw the end screen. Both paths set
    /// resetCamera so Update eases the camera back.
    /// </summary>
    private void HandleIfMatchEnd()
    {
        if (!MatchEnd && gameManager.gameData.mpData.matchEnd && !matchController.inPlayback)
        {
            MatchEnd = true;
            if (gameManager.gameData.mpData.isInteractiveTutorial)
            {
                Util.DebugLog("***************************TUTORIAL STAGE HAS ENDED*************************");
                gameManager.drawTutorialStageEndScreen(gameManager.gameData.mpData.interactiveTutorialStage, gameManager.gameData.mpData.interactiveTutorialComplete);
            }
            else
            {
                Util.DebugLog("***************************MATCH HAS ENDED*************************");
                var matchCanvas = GameObject.Find("MatchCanvas");

                var homeMatchSlots = matchCanvas.transform.Find("HomeMatchSlots");
                var homeMatchSlotsAnimator = homeMatchSlots.GetComponent<Animator>();
                homeMatchSlotsAnimator.SetTrigger("SlideOut");

                var matchHeader = matchCanvas.transform.Find("MatchHeader");
                var matchHeaderAnimator = matchHeader.GetComponent<Animator>();
                matchHeaderAnimator.SetTrigger("HideTopBar");

                var penaltyHeader = matchCanvas.transform.Find("PenaltiesHeader");
                var penaltyHeaderAnimator = penaltyHeader.GetComponent<Animator>();
                penaltyHeaderAnimator.SetTrigger("HideTopBar");

                matchController.RequestCameraChange(SeController.CameraMode.DEFAULT);

                var camera = matchController.GetMainCamera().transform;
                // Ultra-thin devices use their own zoom animation trigger.
                if (GameManager.instance.isUltraThinDevice)
                {
                    camera.GetComponent<Animator>().SetTrigger("ZoomOutThin");
                }
                else
                {
                    camera.GetComponent<Animator>().SetTrigger("ZoomOut");
                }
                audioSource.Stop();

                // This button may have been deactivated during setup, and GameObject.Find returns
                // null for inactive objects, hence the check.
                var spectatorLeaveButton = GameObject.Find("SpectatorLeaveButton");
                if (spectatorLeaveButton != null)
                {
                    spectatorLeaveButton.SetActive(false);
                }

                gameManager.drawEndMatchScreen();
                gameManager.ResetOverlayFrame(false);
            }
            resetCamera = true;
        }
    }

    /// <summary>
    /// Outside training and tutorials, plays the arena fanfare once, waits its full length, then
    /// starts the looping arena music on the same source. Both arrays are indexed by arena level
    /// minus one, so level 3 uses element 2; an array too short for that index skips its part.
    /// </summary>
    IEnumerator InitializeSounds()
    {
        if (!gameManager.gameData.mpData.isTraining && !gameManager.gameData.mpData.isInteractiveTutorial)
        {
            int arenaLevelIndex = gameManager.GetMPArenaLevel() - 1;
            if (musicController.ArenaFanfare.Length > arenaLevelIndex)
            {
                AudioClip fanfare = musicController.ArenaFanfare[arenaLevelIndex];
                print("Playing fanfare!");
                audioSource.PlayOneShot(fanfare, 1f);

                yield return new WaitForSeconds(fanfare.length);
            }

            if (musicController.ArenaMusic.Length > arenaLevelIndex)
            {
                AudioClip tune = musicController.ArenaMusic[arenaLevelIndex];
                audioSource.clip = tune;

                print("Playing main loop tune!");
                audioSource.Play();
            }
        }

    }

    /// <summary>
    /// Training and tutorials show level 0's arena name. The popup moves to the end of its sibling
    /// list so it draws over other UI, stays for two seconds, then sets the flag that lets Update
    /// run stage two.
    /// </summary>
    IEnumerator ArenaNameIntro()
    {
        Util.DebugLog("ArenaNameIntro");
        int arenaLevel = 0;
        if (!gameManager.gameData.mpData.isTraining && !gameManager.gameData.mpData.isInteractiveTutorial)
        {
            arenaLevel = gameManager.GetMPArenaLevel();
        }

        popupArenaIntro.transform.Find("ArenaName").transform.GetComponent<Text>().text = Util.GetArenaName(arenaLevel);
        popupArenaIntro.transform.Find("ArenaLevel").transform.GetComponent<Text>().text = Util.GetArenaLevelName(arenaLevel);
        popupArenaIntro.SetActive(true);
        popupArenaIntro.transform.SetAsLastSibling();
        yield return new WaitForSeconds(2);
        popupArenaIntro.SetActive(false);
        arenaPopupHasBeenDisplayed = true;
    }

    /// <summary>
    /// Keeps the skip button hidden for the first five seconds of a tutorial match.
    /// </summary>
    IEnumerator ShowDelayedTutorialButton()
    {
        yield return new WaitForSeconds(5);
        skipTutButton.SetActive(true);
    }

    /// <summary>
    /// Fills the home and away club popup after one second, zooms the camera in, slides in the home
    /// slots and then marks the match ready, with the popup shown only outside tutorials. When
    /// rejoining, the popup and waits are skipped and the match is marked ready at once. Every path
    /// ends with the start whistle unless spectating.
    /// </summary>
    IEnumerator ClubNamesIntro()
    {
        if (gameManager.gameData.mpData.isInteractiveTutorial)
        {
            popupClubsIntro.SetActive(false);
        }

        if (!gameManager.gameData.mpData.isRejoining)
        {
            yield return new WaitForSeconds(1);
            Util.DebugLog("ClubNamesIntro");
            var homeClub = gameManager.gameData.mpData.GetHomeClubData();
            var awayClub = gameManager.gameData.mpData.GetAwayClubData();

            popupClubsIntro.transform.Find("HomeText").GetComponentInChildren<Text>().text = Translation.GetText("match-home");
            popupClubsIntro.transform.Find("AwayText").GetComponentInChildren<Text>().text = Translation.GetText("match-away");

            popupClubsIntro.transform.Find("HomePlayer").Find("HomePlayerName").GetComponent<Text>().text = homeClub.clubName;
            popupClubsIntro.transform.Find("AwayPlayer").Find("AwayPlayerName").GetComponent<Text>().text = awayClub.clubName;

            // An empty clan name shows the translated no-club text instead.
            var homeClanName = homeClub.clanName == string.Empty ? Translation.GetText("no-club") : homeClub.clanName;
            var awayClanName = awayClub.clanName == string.Empty ? Translation.GetText("no-club") : awayClub.clanName;
            popupClubsIntro.transform.Find("HomePlayer").Find("HomeClanName").GetComponent<Text>().text = homeClanName;
            popupClubsIntro.transform.Find("AwayPlayer").Find("AwayClanName").GetComponent<Text>().text = awayClanName;

            var homeBadge = popupClubsIntro.transform.Find("HomePlayer").Find("HomeClanBadge").gameObject;
            var awayBadge = popupClubsIntro.transform.Find("AwayPlayer").Find("AwayClanBadge").gameObject;
            gameManager.SetClubBadge(homeBadge, homeClub.clanBadgeID);
            gameManager.SetClubBadge(awayBadge, awayClub.clanBadgeID);


            // In tutorials the popup is filled but stays hidden.
            if (!gameManager.gameData.mpData.isInteractiveTutorial)
            {
                popupClubsIntro.SetActive(true);
            }

            popupClubsIntro.transform.SetAsLastSibling();
        }

        // Camera zoom and the overlay frame run even when rejoining; spectators do not get the
        // home slots slide-in.
        var mainCamera = Camera.main.transform;
        if (GameManager.instance.isUltraThinDevice)
        {
            mainCamera.GetComponent<Animator>().SetTrigger("ZoomInThin");
        }
        else
        {
            mainCamera.GetComponent<Animator>().SetTrigger("ZoomIn");
        }

        gameManager.SetOverlayFrameForMatch();
        if (!gameManager.gameData.mpData.isSpectating)
        {
            var homeMatchSlots = GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots");
            var homeMatchSlotsAnimator = homeMatchSlots.GetComponent<Animator>();
            homeMatchSlotsAnimator.SetTrigger("SlideIn");
        }

        // The match is marked ready 1.5 seconds after the zoom starts, and the popup hides 1.5
        // seconds after that.
        if (!gameManager.gameData.mpData.isRejoining)
        {
            yield return new WaitForSeconds(1.5f);
            MatchReadyToStart = true;
            yield return new WaitForSeconds(1.5f);
            popupClubsIntro.SetActive(false);
        }
        else
        {
            MatchReadyToStart = true;
        }

        if (!gameManager.gameData.mpData.isSpectating)
        {
            matchController.PlayMatchStartWhistle();
        }
    }

    /// <summary>
    /// Spawns the pitch prefab loaded from Resources by city name plus "Pitch". Training and
    /// tutorials always use Paris. Otherwise levels 0 and 1 use Paris and levels 2 to 9 each pick
    /// one city, so level 3 loads "LondonPitch"; any other level falls back to Rome.
    /// </summary>
    private void SetArenaPitch()
    {
        GameObject prefab;
        string option = "Pitch";

        // don't do all the fancy arena pitches for tutorial
        if (gameManager.gameData.mpData.isTraining || gameManager.gameData.mpData.isInteractiveTutorial)
        {
            prefab = Instantiate(Resources.Load<GameObject>("Paris" + option));
        }
        else
        {
            int arenaLevel = 0;
            arenaLevel = gameManager.GetMPArenaLevel();

            System.Random rand = new System.Random();

            switch (arenaLevel)
            {
                case 0:
                    prefab = Instantiate(Resources.Load<GameObject>("Paris" + option));
                    break;
                case 1:
                    prefab = Instantiate(Resources.Load<GameObject>("Paris" + option));
                    break;
                case 2:
                    prefab = Instantiate(Resources.Load<GameObject>("Cairo" + option));
                    break;
                case 3:
                    prefab = Instantiate(Resources.Load<GameObject>("London" + option));
                    break;
                case 4:
                    prefab = Instantiate(Resources.Load<GameObject>("Rio" + option));
                    break;
                case 5:
                    prefab = Instantiate(Resources.Load<GameObject>("Moscow" + option));
                    break;
                case 6:
                    prefab = Instantiate(Resources.Load<GameObject>("Shanghai" + option));
                    break;
                case 7:
                    prefab = Instantiate(Resources.Load<GameObject>("NewYork" + option));
                    break;
                case 8:
                    prefab = Instantiate(Resources.Load<GameObject>("Tokyo" + option));
                    break;
                case 9:
                    prefab = Instantiate(Resources.Load<GameObject>("Rome" + option));
                    break;
                default:
                    // should never happen
                    prefab = Instantiate(Resources.Load<GameObject>("Rome" + option));
                    break;

            }
        }
    }

    /// <summary>
    /// Wired to the skip button in Update's first stage; the skip itself is handled by TutorialUI.
    /// </summary>
    public void ForceSkipTutorial()
    {
        var tutUI = GameObject.Find("MatchActions").GetComponent<TutorialUI>();
        tutUI.SkipTutorial();
    }
}
