/*
 * Builds the match scene once, when Unity starts the component. It finds the game manager,
 * cameras, canvases and audio sources, creates the soccer engine, and spawns the ball. It then
 * spawns both keepers and up to eleven more players per side, each with a details circle, a click
 * hitbox and an IK component, and links every engine player to its scene object. The local side
 * comes from isHome, and most colour, hitbox, collider, ghost and card choices are made for that
 * side only. Fixture slot 1 is the keeper and slots 2 onward map to array index slot minus 2, so
 * the creation loops, the engine link step and the ability-cost step must all keep that mapping.
 * The later part wires player cards, ability buttons, tackle, shot and keeper bars and the shoot
 * button, then reads tactics and substitute fitness from the multiplayer object.
 */
using System;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using BRITEVEX.Player.PlayerFunctions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = System.Random;
using Debug = System.Diagnostics.Debug;


public partial class SeController : MonoBehaviour
{
    // ---------------- Fields ----------------
    // Constants
    public const int NUM_PLAYERS = 12;                 // fixture slots 1..12; outfield slots are shirt - 2
    /// <summary>
    /// Each effect ID needs its own value so code that receives one can tell the two shot effects
    /// apart.
    /// </summary>
    public const int POWERSHOT = 1;                    // ShowEffectOnShootingArrow effect IDs
    public const int ACCURATESHOT = 2;

    // Game and engine
    public GameManager gm;
    /// <summary>
    /// Created in Start from debugSeed and the game manager; its match then gets this controller
    /// through setController.
    /// </summary>
    public cSoccerEngine sm;
    public cMatch match;
    public int debugSeed;
    public System.Random globalRand = new System.Random();
    public double randomNum;
    public int randomFrustration;

    // Side of the local user
    public bool isHome = true;
    /// <summary>
    /// The wrapper reads and writes isHome directly. Changing it after Start does not redo the
    /// per-side colliders, hitboxes, colours or cards that Start chose from it.
    /// </summary>
    public bool IsHome { get { return isHome; } set { isHome = value; } }
    public bool IsSpectator;
    public bool replayFlip;
    public bool pensOverrideFlip;
    // The pitch is drawn turned round for the away side, for replays of the local side's play and
    // for the shootout.
    public bool PitchFlipped { get { return pensOverrideFlip || (!isHome != replayFlip); } }

    // Time
    public float time;
    public float dt;
    public float liveTime;
    public float liveMatchTime;
    public int timeInt;
    public int timeIntPrev;
    public float pauseTime = float.MaxValue;           // the engine runs while time is below this
    public bool enginePaused;
    public bool lastPausedState;
    public float matchSpeed = 1f;
    /// <summary>
    /// Start sets this back to 180 after the ball is spawned, so the clock begins at 180 even if
    /// the inspector holds another value.
    /// </summary>
    public float prevClock = 180f;
    public float rejoinTime = 180f;
    public int countdownPopupValue = 10;
    public int updateFunctionCallCount;
    public bool runOnce = true;
    public float screenWidthScale;
    public float screenHeightScale;

    // Match state seen by the controller
    public bool matchEnded;
    public bool goalScored;
    public bool isExtraTime;
    public bool maxGoalWinDisplayed;
    public bool penaltiesStarted;
    public bool coinTossRequired;
    public bool slowTackleState;
    public bool tacticsPausable;
    public bool tacticsPause;
    public bool pauseMovementVisuals;
    public bool transitioningPlayers;
    public bool freeBallTransition;
    public bool shotHappened;
    public bool shotPaused;
    public bool cameraEventFinished;
    public bool instantCameraEvent;
    public bool longCameraEvent;
    public int justSubbed;
    public float justSubbedCountdown = 2f;
    /// <summary>
    /// An empty array rather than null, so code that reads its Length before SetSubStartingFitness
    /// runs sees zero instead of throwing.
    /// </summary>
    public int[] subFitnessValues = new int[0];

    // Pitch geometry (world units of the pitch quad against the engine's pitch in metres)
    public float realPitchLength = cSoccerEngine.pitchLength;
    public float realPitchWidth = cSoccerEngine.pitchWidth;
    /// <summary>
    /// Start divides length by cameraCos. With cameraCos at 1 the length stays 10; at 0.8 it
    /// becomes 12.5.
    /// </summary>
    public float length = 10f;
    public float width = 7.5f;
    public float cameraCos = 1f;
    public float zPos;
    public float xScale = 1f;
    public float yScale = 1f;
    public float xOffset;
    public float yOffset;
    public float pitchScaleY = 1f;
    public float pitchWidth;
    public float pitchHeight;
    public float playerOffsetY;
    public float matchHeightScale = 1f;

    // Formations
    public int homeFormationIndex;
    public int awayFormationIndex;
    public int[][] homeFormation;
    public int[][] awayFormation;

    // Colours and materials
    public Color homeColour;
    public Color awayColour;
    public Color[] fitnessColour;
    public Material homeTeamHighlightMaterial;
    public Material awayTeamHighlightMaterial;
    public Material homeTeamHighlightMaterialCopy;
    public Material awayTeamHighlightMaterialCopy;
    public Material yellowTeamHighlightMaterial;
    public Material ballYellowMat;
    public Material arrowedLineMat;
    /// <summary>
    /// One more entry than NUM_PLAYERS, so fixture slots 1 to 12 can index it directly.
    /// </summary>
    public Material[] playerGhostLineMats = new Material[NUM_PLAYERS + 1];
    public Material[] visionGhostLineMats = new Material[2];

    // Prefabs
    public GameObject newBallPrefab;
    public GameObject pitchPrefab;
    public GameObject playerDetailsPrefab;
    public GameObject tackleResolutionBarPrefab;
    public GameObject fingerTrailPrefab;
    public GameObject tapPreview;
    public GameObject playerPreview;
    public GameObject pitchPoint;
    public GameObject countDownPopup;
    public GameObject goalPopup;
    public GameObject savedPopup;
    public GameObject missedPopup;
    public GameObject hitPostPopup;
    public GameObject timeoutPopup;
    public GameObject popUpGameText;

    // Ball
    public cBall ball;
    public v3d ballPos;
    public Quaternion ballRot;
    public GameObject ballObj;
    public Transform ballVisual;
    public Transform ballShadow;
    public Transform ballParticles;
    public Transform ballLookObj;
    public Vector3 ballSmallPos;
    public bool showBall = true;
    public bool forceHideBall;
    public bool rotateBall = true;
    public bool throwingBall;
    public Animator lastPlayerHoldingBall;
    public bool lastBallInBox;
    public bool lastBallInHalf;

    // Players
    public cTeam team;
    public cTeam team1;
    public cPlayer player;
    public cPlayer player1;
    public v3d pos;
    public v3d lockedPos;
    public bool lockedShooter;
    public bool unlockingShooter;
    public int lockedShooterShirtNum;
    public string lockedShooterTeam;
    public GameObject team1Keeper;
    public GameObject team2Keeper;
    /// <summary>
    /// Holds outfield players only, at index slot minus 2; the keepers live in team1Keeper and
    /// team2Keeper. The Start loops fill indices 0 to 10 from slots 2 to 12.
    /// </summary>
    public GameObject[] team1Players = new GameObject[NUM_PLAYERS];
    public GameObject[] team2Players = new GameObject[NUM_PLAYERS];
    public GameObject team1KeeperPlayerDetails;
    public GameObject team2KeeperPlayerDetails;
    public GameObject[] team1PlayerPlayerDetails = new GameObject[NUM_PLAYERS];
    public GameObject[] team2PlayerPlayerDetails = new GameObject[NUM_PLAYERS];
    public PlayerDetailsCircleController team1KeeperPlayerDetailsController;
    public PlayerDetailsCircleController team2KeeperPlayerDetailsController;
    public PlayerDetailsCircleController[] team1PlayerPlayerDetailsController = new PlayerDetailsCircleController[NUM_PLAYERS];
    public PlayerDetailsCircleController[] team2PlayerPlayerDetailsController = new PlayerDetailsCircleController[NUM_PLAYERS];
    /// <summary>
    /// Sized NUM_PLAYERS + 1, one more than the player object arrays, which leaves room for index
    /// 12.
    /// </summary>
    public float[] team1PlayerSpeeds = new float[NUM_PLAYERS + 1];
    public float[] team2PlayerSpeeds = new float[NUM_PLAYERS + 1];
    public float[] team1PlayerRotations = new float[NUM_PLAYERS + 1];
    public float[] team2PlayerRotations = new float[NUM_PLAYERS + 1];
    public float keeper1LockAngle;
    public float keeper2LockAngle;
    public bool keeperDiving;
    public bool keeperTakingPen;
    public Animator keeperAnimator;
    public KeeperAnimation queuedKeeperAnim;
    public int abilityCounter;
    public int[] closestYourPlayers;
    public int[] closestOppPlayers;
    public float fadeDeadzone = 2f;
    public float fadeDistance = 4f;
    public int playerCircleFadeModulus = 1;
    public GameObject lastHighlightedPlayer;
    public GameObject lastInPossession;
    public int lastClosestPlayer;
    public int lastPlayerInControl;
    public int playerLastInPossession;
    public int teamLastInPossession;
    public bool homeTeamDoingShot;
    public int playerDoingShot;
    public int shootingPlayer;
    public bool oppositionShooting;
    public PlayerDetailsCircleController shootingOppPlayerCircle;

    // Ghosts, target and trails
    public GameObject[] playerGhosts = new GameObject[NUM_PLAYERS + 1];
    public GameObject[] visionGhosts = new GameObject[2];
    public bool ghostVisible;
    public GameObject target;
    public GameObject fingerTrail;
    public GameObject passTargetZone;
    public bool passTargetVisible;
    public int shotDirection;
    public bool shotDirectionSet;
    public float shotDirectionTime = 1f;
    public float timeSinceShotDirectionGiven;

    // Cameras
    public Camera mainCam;
    public Camera shootingCam;
    public Camera goalkeeperCam;
    public Camera replayCam;
    public Camera currentCam;
    public CameraMode currentCameraMode = CameraMode.DEFAULT;
    public CameraMode requestedCameraMode = CameraMode.DEFAULT;
    public Vector3 smoothCamVelocity;
    public float dampedCameraPosX;
    public float dampedCameraPosY;
    public float cameraLimitX = 0.1f;
    public float cameraLimitY = 1f;
    public float cameraYOffset;
    public float halfwayLineOffset;
    public float topLimitOffset;
    public float bottomLimitOffset;
    public float cameraMoveDistanceMultiplier = 10f;
    public float cameraPosVerticalMultiplier = 16f;
    public float cameraNegVerticalMultiplier = 12f;
    public Vector3 replayCamVelocity;
    public float replayCamRotationDelta;

    // Replays
    public bool inPlayback;
    public bool playbackEnding;
    public float playbackEndTime;
    public float playbackGoalTime;
    public float replayDuration = 3f;
    public float replayRewind = 5f;
    public bool replayOverlayShown;
    public bool replayGoalHappened;
    public bool replayShotPlayed;
    public bool replayTrailStarted;
    public bool replayTrailStopped;
    public GameObject replayUI;

    // Shooting and keeping UI
    public GameObject shootUI3D;
    public GameObject keeperUI3D;
    public GameObject pensCoinFlip;
    public bool shooting3D;
    public bool shotMade;
    public bool shotMessageShown;
    public bool shootButtonVisible;
    public bool passShootButtonsShown;
    public bool tutorialShootHide;
    public bool tutorialTackleButtonsHidden;
    public bool showingAbilityOnButtons;
    public bool barVisible;
    public int barOverridingPlayerNum;
    public bool gloFlag;
    public GameObject pitchShootButton;
    public Transform pitchShootButtonFill;
    public ParticleSystem pitchShootButtonFlames;
    public Transform pitchShootButtonTutPointer;
    public Transform pitchShootSwipeTutPointer;
    public Transform pitchGKSwipeTutPointer;
    public SwingometerController shootingMeterController;
    public PauseTimerController topPauseTimerController;
    public PauseTimerController buttonPauseTimerController;
    public CoinFlipController coinFlipController;
    public GameObject tackleResolutionBar;
    public TackleResolution tackleResolutionController;

    // Scene controllers
    public MatchCardCycler cardController;
    public PlayerBottomBarController playerController;
    public PlayerBottomBarController oppPlayerController;
    public AbilityButtonController abilitiesButtons;
    public MatchTacticsController tacticsController;
    public PitchInputHandler pitchInput;
    public GameObject countdownTimer;
    public GameObject currentPopup;
    public CrowdUVAnimator crowdAnim;
    public ParticleSystem moscowSnow;

    // Audio
    public GameObject ap;
    public AudioSource asource;
    public AudioSource asource2;
    public AudioSource backgroundAudioSource;
    public MatchAudioController mac;
    public float sfxVolume;
    public float missSoundLastPlayed;

    /// <summary>
    /// Most references the rest of the class works with are found or created here. They stay null
    /// until this finishes, so the order of steps below matters.
    /// </summary>
    void Start()
    {

        matchSpeed = 1f;

        // This must run once only; a second division would stretch the length again.
        length /= cameraCos;
        ballRot = Quaternion.identity;

        // The scene must hold an object named GameManager with that component, or Start stops with
        // a null reference. startMatch is called before any fixture or club data is read from gm.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        gm.startMatch();

        // All four cameras are found by full hierarchy paths, so renaming any object on those
        // paths breaks Start. Rendering starts from the menu camera.
        mainCam = GameObject.Find("SceneManager/CameraAnchor/MenuCamera").GetComponent<Camera>();
        shootingCam = GameObject.Find("ShootingCamera/Gimble/Camera").GetComponent<Camera>();
        goalkeeperCam = GameObject.Find("GoalkeeperCamera/Gimble/Camera").GetComponent<Camera>();
        replayCam = GameObject.Find("ReplayCamera/Gimble/Camera").GetComponent<Camera>();
        currentCam = mainCam;

        // On thin or very wide screens the reference height becomes 667 divided by thinRatio; a
        // ratio of 1.2 gives about 555.8. The taunt canvas is sized to that resolution, the header
        // backgrounds are shown, and the camera limits and multipliers are changed.
        if (gm.isUltraThinDevice || GameManager.instance.is19by8ResolutionDevice)
        {
            CanvasScaler scaler = GameObject.Find("MatchCanvas").GetComponent<CanvasScaler>();
            scaler.referenceResolution = new Vector2(scaler.referenceResolution.x, 667 / gm.thinRatio);

            GameObject.Find("MatchCanvas/MatchHeader/Background").GetComponent<SpriteRenderer>().enabled = true;
            GameObject.Find("MatchCanvas/PenaltiesHeader/Background").GetComponent<SpriteRenderer>().enabled = true;

            RectTransform trans = GameObject.Find("MatchCanvas/TauntCanvas").GetComponent<RectTransform>();
            trans.sizeDelta = scaler.referenceResolution;

            cameraLimitX = 0.05f;
            cameraMoveDistanceMultiplier = 20;
            cameraPosVerticalMultiplier = 16;
            cameraNegVerticalMultiplier = 12;
            topLimitOffset = 1.6f;
            bottomLimitOffset = 0.25f;
        }


        // gloFlag is set only when the running app's identifier equals this one value. The shoot
        // button listener below then sends presses to the swingometer while it is on screen.
        if (Application.identifier == "com.fenbero.arena")
        {
            gloFlag = true;
        }
      
        // GameObject.Find does not return inactive objects, so these panels are found and moved to
        // the anchored origin before they are hidden below.
        shootUI3D = GameObject.Find("MatchCanvas/3DShootUI");
        keeperUI3D = GameObject.Find("MatchCanvas/3DKeeperUI");
        pensCoinFlip = GameObject.Find("MatchCanvas/PensCoinFlip");


        replayUI = GameObject.Find("MatchCanvas/ReplayUI");

        shootUI3D.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        keeperUI3D.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        pensCoinFlip.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        replayUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);


        // Read from pensCoinFlip while it is still active; it is deactivated two lines later.
        coinFlipController = pensCoinFlip.GetComponent<CoinFlipController>();

        shootUI3D.SetActive(false);
        keeperUI3D.SetActive(false);
        pensCoinFlip.SetActive(false);
        replayUI.SetActive(false);

        //do ball now

        ballObj = Instantiate(newBallPrefab);
        ballObj.name = "BallSprite";
        ballObj.transform.SetParent(this.transform, false);
        ballObj.transform.Translate(Vector2.left);
        ballVisual = ballObj.transform.Find("BallVisual");
        ballShadow = ballObj.transform.Find("BallShadow");
        ballParticles = ballObj.transform.Find("ParticlesBallTrail");
        ballLookObj = ballObj.transform.Find("BallEyeTarget");
        prevClock = 180f;

        // The AudioPlayer needs at least three AudioSource components: the first comes from
        // GetComponent, and indices 1 and 2 are read from GetComponents.
        ap = GameObject.Find("AudioPlayer");
        asource = ap.GetComponent<AudioSource>();
        asource2 = ap.GetComponents<AudioSource>()[1];
        backgroundAudioSource = ap.GetComponents<AudioSource>()[2];
        mac = ap.GetComponent<MatchAudioController>();
        // PlayerPrefs.GetInt returns 0 when Sfx has never been stored, which gives a volume of 0.
        // A stored 1 gives 0.5 and a stored 2 gives 1.0.
        sfxVolume = PlayerPrefs.GetInt("Sfx") * .5f;
        asource.volume = sfxVolume;
        asource2.volume = sfxVolume;

        // The crowd clip starts looping at volume 0, so it is already playing when its volume is
        // raised.
        backgroundAudioSource.clip = mac.Crowd;
        backgroundAudioSource.volume = 0f;
        backgroundAudioSource.loop = true;
        backgroundAudioSource.Play();

        // Kept for initMatch, which runs near the end of Start once the pitch quad exists.
        var fixInfo = gm.g_fixInfo;

        // The engine is always built with this fixed value and the game manager.
        debugSeed = 7529;

        sm = new cSoccerEngine(debugSeed, gm);
        sm.match.setController(this);


        var TeamOneKit = new Random();
        var teamOneKitIndex = TeamOneKit.Next(1, 24);

        // The outfield players are generated with this club kitID. The keepers below are generated
        // with 0.
        var homeClubData = gm.gameData.mpData.GetHomeClubData();
        teamOneKitIndex = homeClubData.kitID;

        var teamTwoKitIndex = TeamOneKit.Next(1, 24);

        var awayClubData = gm.gameData.mpData.GetAwayClubData();
        teamTwoKitIndex = awayClubData.kitID;

        var homeKitData = gm.GetKitData(homeClubData.kitID);
        var awayKitData = gm.GetKitData(awayClubData.kitID);

        // The kit text colours become homeColour and awayColour, which tint the score images,
        // underlines, penalty panels, portraits, player circles and bars.
        homeColour = Util.HexToColour(homeKitData.TextColour);
        awayColour = Util.HexToColour(awayKitData.TextColour);

        GameObject homeScore = GameObject.Find("HomeScoreImage");
        GameObject awayScore = GameObject.Find("AwayScoreImage");

        homeScore.GetComponent<SpriteRenderer>().color = homeColour;
        awayScore.GetComponent<SpriteRenderer>().color = awayColour;


        // Color is a struct, so colour is a copy. Only its RGB comes from the team, and each
        // sprite keeps its own alpha; changing the copy never touches homeColour.
        var colour = homeColour;
        var colourUnderline = GameObject.Find("HomeUnderline").GetComponent<SpriteRenderer>();
        colour.a = colourUnderline.color.a;
        colourUnderline.color = colour;
        var colourPenaltyPanel = GameObject.Find("MatchCanvas/PenaltiesHeader/HomePanel").GetComponent<SpriteRenderer>();
        colour.a = colourPenaltyPanel.color.a;
        colourPenaltyPanel.color = colour;

        var colourAway = awayColour;
        var colourUnderlineAway = GameObject.Find("AwayUnderline").GetComponent<SpriteRenderer>();
        colourAway.a = colourUnderlineAway.color.a;
        colourUnderlineAway.color = colourAway;
        var colourPenaltyPanelAway = GameObject.Find("MatchCanvas/PenaltiesHeader/AwayPanel").GetComponent<SpriteRenderer>();
        colourAway.a = colourPenaltyPanelAway.color.a;
        colourPenaltyPanelAway.color = colourAway;


        // The header portraits are tinted with the team colours.
        var playerPortraits = GameObject.Find("MatchCanvas").transform.Find("MatchPlayers");

        playerPortraits.Find("HomePlayer").GetComponent<SpriteRenderer>().color = homeColour;
        playerPortraits.Find("AwayPlayer").GetComponent<SpriteRenderer>().color = awayColour;

        // Thin devices fire a different header animation trigger from the others.
        if (gm.isUltraThinDevice)
        {
            GameObject.Find("MatchHeader").GetComponent<Animator>().SetTrigger("ShowTopBarThin");
        }
        else
        {
            GameObject.Find("MatchHeader").GetComponent<Animator>().SetTrigger("ShowTopBar");
        }

        // The copies are what every circle's outer border receives. They are coloured after both
        // keepers are built, and because each circle shares the copy object, the outfield circles
        // made later show the same colour. The shared highlight assets are not changed.
        homeTeamHighlightMaterialCopy = new Material(homeTeamHighlightMaterial);
        awayTeamHighlightMaterialCopy = new Material(awayTeamHighlightMaterial);

        GameObject playerGenerator = GameObject.Find("PlayerGenerator");
        PlayerModelGenerator pg = playerGenerator.GetComponent<PlayerModelGenerator>();


        // The tap preview is parented to the controller and stored as target.
        target = Instantiate(tapPreview, transform, false);


        //--------------------------------------------------KEEPER 1---------------------------------------------
        team1Keeper = pg.GeneratePlayer(gm.g_fixInfo.fixtureInfo.home.players[1], 0);
        IKControl homeKeeperIK = team1Keeper.transform.GetChild(0).gameObject.AddComponent<IKControl>();
        homeKeeperIK.ikActive = true;
        homeKeeperIK.rightHandObj = ballVisual;
        homeKeeperIK.idleHead = true;
        homeKeeperIK.lookObj = ballLookObj;
        homeKeeperIK.isHome = this.isHome;
      
        team1Keeper.name = "KeeperSprite1";
        team1Keeper.transform.SetParent(transform, false);
        team1Keeper.transform.Translate(Vector2.left * 2);

        // Only the local side's keeper gets a CapsuleCollider. This variable holds whichever
        // keeper got one, so it can be sized once both keepers exist.
        CapsuleCollider keeperCollider = null;


        if (isHome)
        {
            keeperCollider = team1Keeper.AddComponent<CapsuleCollider>();
        }

        // The details circle is a child of the keeper at local origin, so it moves with the
        // keeper.
        team1KeeperPlayerDetails = Instantiate(playerDetailsPrefab);
        team1KeeperPlayerDetailsController = team1KeeperPlayerDetails.GetComponentInChildren<PlayerDetailsCircleController>();
        team1KeeperPlayerDetails.name = "team1KeeperPlayerDetails";
        team1KeeperPlayerDetails.transform.SetParent(team1Keeper.transform, false);
        team1KeeperPlayerDetails.transform.localPosition = new Vector3(0, 0, 0);

        // These indices rely on the prefab's child order: under child 2, child 0 is the
        // team-coloured sprite, child 1 the yellow inner border and child 3 the outer border.
        team1KeeperPlayerDetails.transform.GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color = homeColour;
        team1KeeperPlayerDetails.transform.GetChild(2).GetChild(1).GetComponent<MeshRenderer>().material = yellowTeamHighlightMaterial; // main/inner border
        team1KeeperPlayerDetails.transform.GetChild(2).GetChild(3).GetComponent<MeshRenderer>().material = homeTeamHighlightMaterialCopy; // outer border

        team1Keeper.transform.GetChild(0).GetComponent<Animator>().SetBool("IsGoalkeeper", true);

        team1KeeperPlayerDetailsController.setFitnessColour(homeColour);

        // Both hitbox components get slot 1 with the keeper flag set. Only the local keeper has
        // its BoxCollider2D enabled and its team set, so only that keeper can be tapped.
        Transform bt1 = team1KeeperPlayerDetails.transform.Find("ClickHitbox");
        bt1.GetComponent<SubPitchButton>().SetSubButton(1, true);
        bt1.GetComponent<PlayerPitchButton>().SetPlayer(1, true); //player 1 is keeper

        if (isHome)
        {
            bt1.GetComponent<BoxCollider2D>().enabled = true;
            bt1.GetComponent<PlayerPitchButton>().SetTeam(true);

        }
        // Slot 1 gets a ghost whichever side is local. The outfield ghosts are set up further down
        // from the local side's fixture only.
        SetupPlayerGhost(1); //set team for ghost (team picked up at generation by this point)

        //----------------------------------------------------- KEEPER 2 -----------------------------
        team2Keeper = pg.GeneratePlayer(gm.g_fixInfo.fixtureInfo.away.players[1],0);
        homeKeeperIK =  team2Keeper.transform.GetChild(0).gameObject.AddComponent<IKControl>();
        homeKeeperIK.ikActive = true;
        homeKeeperIK.rightHandObj = ballVisual;
        homeKeeperIK.idleHead = true;
        homeKeeperIK.lookObj = ballLookObj;
        homeKeeperIK.isHome = !isHome;
        
        team2Keeper.name = "KeeperSprite2";
        team2Keeper.transform.SetParent(transform, false);
        team2Keeper.transform.Translate(Vector2.left * 2);

        if (!isHome)
        {
            keeperCollider = team2Keeper.AddComponent<CapsuleCollider>();
        }

        // With the default Y axis, center 1 and height 2 make the capsule run from the keeper's
        // feet to two units up.
        if (keeperCollider != null)
        {
            keeperCollider.center = new Vector3(0, 1, 0);
            keeperCollider.height = 2;
        }


        team2KeeperPlayerDetails = Instantiate(playerDetailsPrefab);
        team2KeeperPlayerDetailsController = team2KeeperPlayerDetails.GetComponentInChildren<PlayerDetailsCircleController>();
        team2KeeperPlayerDetails.name = "team2KeeperPlayerDetails";
        team2KeeperPlayerDetails.transform.SetParent(team2Keeper.transform, false);
        team2KeeperPlayerDetails.transform.localPosition = new Vector3(0,0,0);

        team2KeeperPlayerDetails.transform.GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color = awayColour;
        team2KeeperPlayerDetails.transform.GetChild(2).GetChild(1).GetComponent<MeshRenderer>().material = yellowTeamHighlightMaterial; // main/inner border
        team2KeeperPlayerDetails.transform.GetChild(2).GetChild(3).GetComponent<MeshRenderer>().material = awayTeamHighlightMaterialCopy; // outer border

        team2Keeper.transform.GetChild(0).GetComponent<Animator>().SetBool("IsGoalkeeper", true);
        
        Transform bt = team2KeeperPlayerDetails.transform.Find("ClickHitbox");
        bt.GetComponent<SubPitchButton>().SetSubButton(1, true);
        bt.GetComponent<PlayerPitchButton>().SetPlayer(1, true); //player 1 is keeper

        if (!isHome)
        {
            bt.GetComponent<BoxCollider2D>().enabled = true;
            bt.GetComponent<PlayerPitchButton>().SetTeam(true);
        }
        // The outer-border copies are coloured here, after both keepers hold them.
        team2KeeperPlayerDetailsController.setFitnessColour(awayColour);
        homeTeamHighlightMaterialCopy.color = homeColour;
        awayTeamHighlightMaterialCopy.color = awayColour;


        //-------------------------------------------------Home Team--------------------------------------
        for (var i = 1; i < 13; i++)
        {
            if (i < NUM_PLAYERS)
            {
                var fixturePlayer = gm.g_fixInfo.fixtureInfo.home.players[i + 1];
                // A null fixture slot leaves its array entry null, and the link step further down
                // would then find no object for that teamPos.
                if (fixturePlayer != null)
                {
                    team1Players[i-1] = pg.GeneratePlayer(fixturePlayer,teamOneKitIndex);
                    IKControl ikControl = team1Players[i - 1].transform.GetChild(0).gameObject.AddComponent<IKControl>();
                    ikControl.ikActive = true;
                    ikControl.idleHead = true;
                    ikControl.idleArms = true;
                    ikControl.lookObj = ballLookObj;
                    ikControl.isHome = isHome;
                    
                    team1Players[i - 1].transform.SetParent(transform, false);
                    // Each player is moved i units left; i = 3 gives 3 units. Then x and y are
                    // kept and z is set to zPos - 20.5, a fixed depth from the pitch quad placed
                    // at zPos later.
                    team1Players[i - 1].transform.Translate(Vector2.left * (i * 1f));
                    team1Players[i - 1].transform.localPosition = new Vector3(team1Players[i - 1].transform.localPosition.x,
                                                                            team1Players[i - 1].transform.localPosition.y,
                                                                            zPos - 20.5f);

                    team1PlayerPlayerDetails[i - 1] = Instantiate(playerDetailsPrefab);
                    team1PlayerPlayerDetailsController[i - 1] = team1PlayerPlayerDetails[i - 1].GetComponentInChildren<PlayerDetailsCircleController>();
                    team1PlayerPlayerDetails[i - 1].transform.SetParent(team1Players[i - 1].transform, false);
                    team1PlayerPlayerDetails[i - 1].transform.localPosition = new Vector3(0, 0, 0);

                    team1PlayerPlayerDetails[i - 1].transform.GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color = homeColour;
                    team1PlayerPlayerDetails[i - 1].transform.GetChild(2).GetChild(1).GetComponent<MeshRenderer>().material = yellowTeamHighlightMaterial; // main/inner border
                    team1PlayerPlayerDetails[i - 1].transform.GetChild(2).GetChild(3).GetComponent<MeshRenderer>().material = homeTeamHighlightMaterialCopy; // outer border

                    // Unlike the keepers, every outfield hitbox has its collider enabled on both
                    // teams. SetTeam(true) is called only for the local side.
                    Transform b1 = team1PlayerPlayerDetails[i - 1].transform.Find("ClickHitbox");
                    b1.GetComponent<SubPitchButton>().SetSubButton(i + 1, false);
                    b1.GetComponent<BoxCollider2D>().enabled = true;

                    b1.GetComponent<PlayerPitchButton>().SetPlayer(i + 1, false);
                    if (isHome)
                    {
                        b1.GetComponent<PlayerPitchButton>().SetTeam(true);
                    }


                    // Only slots 2 to 11 get the fitness colour. For i = 11 the slot is 12, which
                    // fails i + 1 < NUM_PLAYERS.
                    if (i + 1 < NUM_PLAYERS && i + 1 > 1)
                    {
                        team1PlayerPlayerDetailsController[i - 1].setFitnessColour(homeColour);
                    }

                    // Indices 8 to 10 (slots 10 to 12) start hidden along with their circles, and
                    // indices 0 to 7 (slots 2 to 9) stay visible. setActive with the engine's
                    // onPitch runs later for every cached player.
                    if ((i - 1) > 7)
                    {
                        team1Players[i - 1].SetActive(false);
                        team1PlayerPlayerDetails[i - 1].SetActive(false);
                    }
                    
                }
            }
        }
        



        //----------------------------------AWAY TEAM--------------------------------
        for (var i = 1; i < 13; i++)
        {
            
            if (i < NUM_PLAYERS)
            {
                // Same slot mapping as the home loop, read from the away fixture. The IK isHome is
                // inverted, and the hitbox team is set only when away is the local side.
                var fixturePlayer = gm.g_fixInfo.fixtureInfo.away.players[i + 1];
                if (fixturePlayer != null)
                {
                    team2Players[i - 1] = pg.GeneratePlayer(fixturePlayer, teamTwoKitIndex);
                    IKControl ikControl = team2Players[i - 1].transform.GetChild(0).gameObject.AddComponent<IKControl>();
                    ikControl.ikActive = true;
                    ikControl.idleHead = true;
                    ikControl.idleArms = true;
                    ikControl.lookObj = ballLookObj;
                    ikControl.isHome = !isHome;

                    team2PlayerPlayerDetails[i - 1] = Instantiate(playerDetailsPrefab);
                    team2PlayerPlayerDetailsController[i-1] = team2PlayerPlayerDetails[i - 1].GetComponentInChildren<PlayerDetailsCircleController>();
                    // Only the away outfield players are renamed, with their loop index; the home
                    // ones keep their generated names.
                    team2Players[i - 1].name = "PitchPlayer2Sprite" + i;
                    team2Players[i - 1].transform.SetParent(transform, false);
                    team2Players[i - 1].transform.Translate(Vector2.left * (i * 1f));
                    team2Players[i - 1].transform.localPosition = new Vector3(team2Players[i - 1].transform.localPosition.x,
                                                        team2Players[i - 1].transform.localPosition.y,
                                                        zPos - 20.5f);
                    team2PlayerPlayerDetails[i - 1].transform.SetParent(team2Players[i - 1].transform, false);
                    team2PlayerPlayerDetails[i - 1].transform.localPosition = new Vector3(0, 0, 0);

                    team2PlayerPlayerDetails[i - 1].transform.GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color = awayColour;
                    team2PlayerPlayerDetails[i - 1].transform.GetChild(2).GetChild(1).GetComponent<MeshRenderer>().material = yellowTeamHighlightMaterial; // main/inner border
                    team2PlayerPlayerDetails[i - 1].transform.GetChild(2).GetChild(3).GetComponent<MeshRenderer>().material = awayTeamHighlightMaterialCopy; // outer border

 
                    Transform b = team2PlayerPlayerDetails[i - 1].transform.Find("ClickHitbox");
                    b.GetComponent<SubPitchButton>().SetSubButton(i + 1, false);
                    b.GetComponent<BoxCollider2D>().enabled = true;

                    b.GetComponent<PlayerPitchButton>().SetPlayer(i + 1, false);
                    if (!isHome)
                    {
                        b.GetComponent<PlayerPitchButton>().SetTeam(true);
                    }



                    if (i + 1 < NUM_PLAYERS && i + 1 > 1)
                    {
                        team2PlayerPlayerDetailsController[i - 1].setFitnessColour(awayColour);
                    }

                    if ((i-1) > 7)
                    {
                        team2Players[i - 1].SetActive(false);
                        team2PlayerPlayerDetails[i - 1].SetActive(false);
                    }

                }
            }
        }

   

        //players
        for (var i = 1; i < NUM_PLAYERS; i++)
        {
            // Ghosts for the local side's outfield slots 2 to 12, for non-null fixture entries
            // only.
            SeFixtureInfo.SePlayerInfo person;

            if (isHome)
                person = gm.g_fixInfo.fixtureInfo.home.players[i + 1];
            else
                person = gm.g_fixInfo.fixtureInfo.away.players[i + 1];

            if (person != null)
            {
                SetupPlayerGhost(i + 1);
            }
        }

        // The finger trail is created under the controller and stays hidden until it is shown.
        fingerTrail = Instantiate(fingerTrailPrefab, transform, false);
        fingerTrail.SetActive(false);

        cMatch m = sm.match;
        cPlayer np;

        // q is 0 while handling home and 1 while handling away, and is passed to setActive as the
        // team index.
        var teams = new[] {"home", "away"};
        var q = 0;
        foreach (var team in teams)
        {

            var cteam = m.teams[team];
            // The first pass sets visibility for every cached player, from its playerNum minus one
            // and its onPitch flag, before any objects are linked.
            foreach (var cp in cteam.playerCache) //all players
            {
                np = cp.Value;

                setActive(q, np.playerNum - 1, np.onPitch);
            }

            // The second pass links each engine player to its scene object. teamPos 1 is the
            // keeper; otherwise the index is teamPos minus 2, so teamPos 7 maps to index 5,
            // created from fixture slot 7. MakePlayerSpawn runs after the link.
            foreach (var cp in cteam.playerCache) //all players
            {
                np = cp.Value;

                if (team == "home")
                {

                    if (np.teamPos == 1)
                    {
                        np.currentObject = team1Keeper;
                    }

                    else
                    {
                        np.currentObject = team1Players[np.teamPos - 2];
                    }
                }
                else
                {
                    if (np.teamPos == 1)
                    {
                        np.currentObject = team2Keeper;
                    }

                    else
                    {
                        np.currentObject = team2Players[np.teamPos - 2];
                    }


                }


                MakePlayerSpawn(np);
            }
            q++;
        }
            
        
        // Card bars and ability buttons are found by name and path, so the hierarchy must match
        // these strings.
        cardController = GameObject.Find("LeftPlayerAbilitySlot").GetComponent<MatchCardCycler>();

        playerController = GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots").Find("PlayerCardBar").Find("LeftPlayerCard").Find("PlayerCardHolder").GetComponent<PlayerBottomBarController>();
        oppPlayerController = GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots").Find("PlayerCardBar").Find("RightPlayerCard").Find("PlayerCardHolder").GetComponent<PlayerBottomBarController>();
        abilitiesButtons = GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>();
 
        // sePlayers is the local side's fixture list and seOppPlayers the other side's, chosen
        // from isHome.
        SeFixtureInfo.SePlayerInfo[] sePlayers;
        SeFixtureInfo.SePlayerInfo[] seOppPlayers;

        //Setup cards/buttons
        if (isHome)
        {
            sePlayers = gm.g_fixInfo.fixtureInfo.home.players;
            seOppPlayers = gm.g_fixInfo.fixtureInfo.away.players;
        }
        else
        {
            sePlayers = gm.g_fixInfo.fixtureInfo.away.players;
            seOppPlayers = gm.g_fixInfo.fixtureInfo.home.players;
        }


        // The loop starts at slot 1 and stops before the last array element; with 13 entries it
        // covers slots 1 to 11. Null slots are skipped.
        for (var i = 1; i < sePlayers.Length-1; i++)
        {
            if (sePlayers[i] != null)
            {
                if (gm == null)
                {
                    gm = GameObject.Find("GameManager").GetComponent<GameManager>();
                }
                ConfigPowerCardData[] powerData = gm.configData.configPowerCards;
                // The first ability's ID is kept to look up the cost shown on the pitch circle
                // below.
                int playerCardId = sePlayers[i].abilities[0];

                // playerNumber is 0 when home is local and 1 when away is local; each ability is
                // built with it.
                int playerNumber = 0;
                if (isHome == false)
                    playerNumber = 1;

                PlayerAbility[] pabilities = new PlayerAbility[sePlayers[i].abilities.Length];
                // The engine player is read from the local team's playerCache with the fixture
                // slot i as key, so cache keys must match the slots.
                cPlayer user = m.teams[GetTeamTypeString(isHome)].playerCache[i]; //for player passing


                // Every ability of a player uses the same number of uses, worked out from the card
                // type of its original rating and the club level.
                var clubLevel = gm.gameData.clubData.level;
                var abilityUses = Util.GetSpecialAbilitiesUses(PlayerFunctions.GetPlayerCardType(sePlayers[i].ratingOrig, "N"), clubLevel);
                for (var j = 0; j < sePlayers[i].abilities.Length; j++)
                {
                    // powerData is indexed directly by ability ID, so each ID must be a valid
                    // index into configPowerCards.
                    PlayerAbility pa = new PlayerAbility(sePlayers[i].abilities[j],  powerData[sePlayers[i].abilities[j]], i, playerNumber, user, abilityUses, sePlayers[i].level);
                    pa.SetTargetPlayer(i);
                    pa.SetCardRarity(PlayerFunctions.GetPlayerCardType(sePlayers[i].ratingOrig, "N"));
                    pabilities[j] = pa;

                }

                // One pabilities array goes to both the card cycler and the ability buttons, so
                // both see the same PlayerAbility objects.
                cardController.AddAbility(pabilities, i);
                playerController.AddPlayer(sePlayers[i], user, i);
                abilitiesButtons.AddPlayersAbilities(pabilities, i);

                // The keeper (i = 1) has no entry in the outfield circle arrays and is skipped.
                // For i = 4 the cost goes to circle index 2, the circle made from slot 4. The cost
                // is powerCardCost[0] of the first ability.
                if (i != 1)
                {
                    (isHome ? team1PlayerPlayerDetailsController : team2PlayerPlayerDetailsController)[i - 2].setAbilityCost(powerData[playerCardId].powerCardCost[0]);
                }
            }
        }



        // Opposition players fill the right-hand card with their engine players from the other
        // team's cache; no abilities are built for them.
        for (var i = 1; i < seOppPlayers.Length-1; i++)
        {
            if (seOppPlayers[i] != null)
            {
                oppPlayerController.AddPlayer(seOppPlayers[i], m.teams[GetTeamTypeString(!isHome)].playerCache[i], i);
            }
        }


        // Card 5 is shown when the local side is next in play. Otherwise the card is the first
        // entry from getClosestPlayers, given the ball position at this.time minus the match time.
        int startPlayerCard = 2;

        if (m.nextTeamInPlay == GetTeamTypeString(isHome))
        {
            startPlayerCard = 5;
        }
        else
        {
            var ourtime = this.time - m.time;
            var mm = m.ball.getPosition(ourtime);
            int[] ccp = m.teams[GetTeamTypeString(isHome)].getClosestPlayers(mm);
            
            startPlayerCard = ccp[0];
        }

        // The same start card goes to the card cycler, the player card and the ability buttons, so
        // all three begin on one player.
        cardController.SetInitialCard(startPlayerCard);
        playerController.ShowPlayer(startPlayerCard);
        abilitiesButtons.ShowPlayersAbilityButtons(startPlayerCard);
            
        countdownTimer = GameObject.Find("Time");

        // A two-entry fitness colour array built from two hex strings.
        fitnessColour = new[] { Util.HexToColour("551A8B"), Util.HexToColour("EED2EE") };

        // Only arena level 5 changes the ball material, to yellow on the pitch ball and on the
        // balls under the shooting and keeper cameras. Other levels keep the prefab materials.
        var mpLevel = gm.GetMPArenaLevel();
        switch (mpLevel)
        {
            case 5:
                ballVisual.GetComponent<MeshRenderer>().material = ballYellowMat;
                GameObject.Find("ShootingCamera/Gimble/BallAnchor/BallPrefab").GetComponent<MeshRenderer>().material = ballYellowMat;
                GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor/BallPrefab").GetComponent<MeshRenderer>().material = ballYellowMat;
                break;
        }

        // moscowSnow is set only when that pitch clone is in the scene; otherwise it stays null.
        if (GameObject.Find("MoscowPitch(Clone)") != null)
            moscowSnow = GameObject.Find("MoscowPitch(Clone)")
                                          .transform.Find("Snow")
                                          .GetComponent<ParticleSystem>();
        // The pitch quad's local x and y scale become pitchWidth and pitchHeight, and its z is set
        // to zPos. playerOffsetY adds the quad's y, so running this again would add it twice.
        GameObject pitch = Instantiate(pitchPrefab);
        pitch.name = "PitchQuad";
        pitch.transform.SetParent(transform, false);
        pitchWidth = pitch.transform.localScale.x;
        pitchHeight = pitch.transform.localScale.y;
        pitch.transform.localPosition = new Vector3(pitch.transform.localPosition.x,
                                                    pitch.transform.localPosition.y,
                                                    zPos);
        playerOffsetY += pitch.transform.localPosition.y;

        // initMatch is called only after the pitch quad is placed and playerOffsetY has been
        // adjusted.
        initMatch(fixInfo);

        // These canvas parts are found by path while still active; shotAimer is hidden further
        // down, after its controller is read.
        RectTransform shotAimer = GameObject.Find("MatchCanvas/ShotAimer").GetComponent<RectTransform>();
        RectTransform tauntCanvas = GameObject.Find("MatchCanvas/TauntCanvas").GetComponent<RectTransform>();
        RectTransform homeSlotsTransform = GameObject.Find("MatchCanvas/HomeMatchSlots/AbilityButtons").GetComponent<RectTransform>();
        RectTransform PlayerCardBarTransform = GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots/PlayerCardBar").GetComponent<RectTransform>();
        RectTransform penaltiesHeader = GameObject.Find("MatchCanvas/PenaltiesHeader").GetComponent<RectTransform>();

        shootingMeterController = shotAimer.GetComponent<SwingometerController>();
        topPauseTimerController = GameObject.Find("MatchCanvas").transform.Find("PauseTimer").GetComponent<PauseTimerController>();
        buttonPauseTimerController = GameObject.Find("MatchCanvas").transform.Find("ShotAimer").Find("AimerShootButton").Find("ShotButtonTimer").GetComponent<PauseTimerController>();
        // The tackle bar is spawned under the controller with its bars hidden. barHolder is its
        // first grandchild and must contain the named bars and boxes.
        tackleResolutionBar = Instantiate(tackleResolutionBarPrefab, transform, false);
        tackleResolutionController = tackleResolutionBar.GetComponent<TackleResolution>();
        tackleResolutionController.HideTacklingBars();
        Transform barHolder = tackleResolutionBar.transform.GetChild(0).GetChild(0);




        // The left bar and box always take the local side's colour and the right ones the
        // opponent's.
        if (isHome)
        {
            barHolder.Find("BarLeft").GetComponent<SpriteRenderer>().color = homeColour;
            barHolder.Find("LeftBox").Find("AttrLeftBox").GetComponent<SpriteRenderer>().color = homeColour;

            barHolder.Find("BarRight").GetComponent<SpriteRenderer>().color = awayColour;
            barHolder.Find("RightBox").Find("AttrRightBox").GetComponent<SpriteRenderer>().color = awayColour;
        }
        else
        {
            barHolder.Find("BarLeft").GetComponent<SpriteRenderer>().color = awayColour;
            barHolder.Find("LeftBox").Find("AttrLeftBox").GetComponent<SpriteRenderer>().color = awayColour;

            barHolder.Find("BarRight").GetComponent<SpriteRenderer>().color = homeColour;
            barHolder.Find("RightBox").Find("AttrRightBox").GetComponent<SpriteRenderer>().color = homeColour;
        }

        // The home tackle bar is always on the left. Rotating the holder 180 degrees about Y for
        // an away user mirrors it, so the sides swap on screen.
        float angle = 0;
        if (isHome == false)
            angle = 180;

        Transform progressBarHolder = GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots").
            Find("PlayerCardBar").Find("TackleBar");

        progressBarHolder.Find("LeftTackleBar").Find("ProgressBar").GetComponent<SpriteRenderer>().color = homeColour;

        progressBarHolder.Find("RightTackleBar").Find("ProgressBar").GetComponent<SpriteRenderer>().color = awayColour;

        progressBarHolder.eulerAngles = new Vector3(progressBarHolder.eulerAngles.x, angle, progressBarHolder.eulerAngles.z);

        // The attribute boxes take the local colour first and the opponent colour second.
        if (isHome)
        {
            tackleResolutionController.SetAttributeBoxColours(homeColour, awayColour);
        } else
        {
            tackleResolutionController.SetAttributeBoxColours(awayColour, homeColour);
        }

        // The keeper colour on the shot meter is the opponent's. The shooting colour, both 3D
        // power bars and the swipe box take the local side's colour.
        if (isHome)
        {
            shootingMeterController.SetKeeperColour(awayColour);
            shootingMeterController.SetShootingColour(homeColour);
            shootUI3D.transform.Find("ShotPowerBar").GetComponent<ShotPowerBar>().SetPowerBarShootAttrColour(homeColour);
            keeperUI3D.transform.Find("KeeperPowerBar").GetComponent<ShotPowerBar>().SetPowerBarGoalkeeperAttrColour(homeColour);
            GameObject.Find("PitchSwipe").GetComponent<MatchBallSwipe>().SetShotAttrBoxColour(homeColour);


        }
        else
        {
            shootingMeterController.SetKeeperColour(homeColour);
            shootingMeterController.SetShootingColour(awayColour);
            shootUI3D.transform.Find("ShotPowerBar").GetComponent<ShotPowerBar>().SetPowerBarShootAttrColour(awayColour);
            keeperUI3D.transform.Find("KeeperPowerBar").GetComponent<ShotPowerBar>().SetPowerBarGoalkeeperAttrColour(awayColour);
            GameObject.Find("PitchSwipe").GetComponent<MatchBallSwipe>().SetShotAttrBoxColour(awayColour);
        }

        // The shot meter and both pause timers are stopped, so none of them is running when play
        // begins.
        shootingMeterController.StopShooting();

        topPauseTimerController.StopTimer(true);
        buttonPauseTimerController.StopTimer(true);



        // Tactics button, pitch input and pass circle are found here; pitchInput must be set
        // before the shoot button is first pressed.
        tacticsController = GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots/PlayerCardBar/ChangeTacticsButton").GetComponent<MatchTacticsController>();
        pitchInput = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();

        passTargetZone = GameObject.Find("PassCircle");

        // shotAimer is hidden, and the x of each of these anchored positions is set to 0 with y
        // kept.
        shotAimer.gameObject.SetActive(false);
        shotAimer.anchoredPosition = new Vector2(0, shotAimer.anchoredPosition.y);
        tauntCanvas.anchoredPosition = new Vector2(0, tauntCanvas.anchoredPosition.y);
        homeSlotsTransform.anchoredPosition = new Vector2(0, homeSlotsTransform.anchoredPosition.y);
        PlayerCardBarTransform.anchoredPosition = new Vector2(0, PlayerCardBarTransform.anchoredPosition.y);
        penaltiesHeader.anchoredPosition = new Vector2(0, penaltiesHeader.anchoredPosition.y);

        // The saved formation is applied before the lineup is converted to shirt numbers.
        Tactics t = GameObject.Find("GameManager").GetComponent<Tactics>();
        t.changeFormation(gm.gameData.tacticsData.formationID);
        gm.gameData.ConvertTacticsLineupToShirtNums();
        // The tutorial pointers are read by child index: 4 on the shoot button, 3 on the 3D shoot
        // UI and 2 on the 3D keeper UI. The button's anchored x is set to 138.4 with y kept.
        pitchShootButton = GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots/PitchShootButton").gameObject;
        pitchShootButtonTutPointer = pitchShootButton.transform.GetChild(4);
        pitchShootSwipeTutPointer = shootUI3D.transform.GetChild(3);
        pitchGKSwipeTutPointer = keeperUI3D.transform.GetChild(2);
        pitchShootButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(138.4f, pitchShootButton.GetComponent<RectTransform>().anchoredPosition.y);
        // Both keyboard key images are found here and hidden a few lines below.
        SpriteRenderer bKey = pitchShootButton.transform.Find("KeyboardButtonImage").GetComponent<SpriteRenderer>();
        SpriteRenderer c = GameObject.Find("MatchCanvas").transform.Find("ShotAimer/AimerShootButton/KeyboardButtonImage")
            .GetComponent<SpriteRenderer>();

        pitchShootButtonFill = pitchShootButton.transform.Find("ShootButtonFill");
        pitchShootButtonFlames = pitchShootButton.transform.Find("ShootFlames").GetComponent<ParticleSystem>();
        // A PointerDown trigger is added at runtime. The listener reads gloFlag,
        // shootingMeterController and pitchInput when pressed, so all three must be set by then.
        // When gloFlag is set and the swingometer is on screen, the press goes to its button;
        // otherwise it goes to ShootButtonLogic.
        EventTrigger.Entry eT = new EventTrigger.Entry();
        eT.eventID = EventTriggerType.PointerDown;
        eT.callback.AddListener(delegate(BaseEventData evenData)
        {
            if (gloFlag && shootingMeterController.IsOnScreen())
            {
                shootingMeterController.GetComponentInChildren<SwingometerButton>().SwingometerButtonClicked();
            } else
            {
                pitchInput.ShootButtonLogic(true, 0f, 0);
            }
        });
        pitchShootButton.AddComponent<EventTrigger>().triggers.Add(eT);
        bKey.enabled = false;
        c.enabled = false;
        pitchShootButton.SetActive(false);
        // The multiplayer object supplies the tactical change count and both sides' substitute
        // fitness; its tacticsSet flag is set once the count has been passed on.
        PhotonMultiplayer photonObj = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
        SetTacticalChangeCount(photonObj.tacticsUses);
        photonObj.tacticsSet = true;
        SetSubStartingFitness(photonObj.homeSubFitness, photonObj.awaySubFitness);

    }
}
