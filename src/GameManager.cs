using UnityEngine;
using System;
using System.IO;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using BRITEVEX.Player.PlayerFunctions;

public partial class GameManager : MonoBehaviour {

	// ---- Fields (the part that declared them was missing; types follow their uses) ----

	/* Session data, filled from the backend sync reply */
	public GameData gameData;
	public ConfigData configData;
	public SeFixtureInfo g_fixInfo;
	public int serverTimeDifference;
	public DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/* Sign-in */
	public int authenticationAttempts = 0;
	public int androidAuthRetries = 0;
	public string googleServerAuthCode = null;
	public string iosCode = null;
	public string steamCode = null;
	public string steamId = null;
	public string facebookCode = null;
	public string facebookId = null;
	public string kongregateCode = null;
	public string amazonCode = null;
	public bool FacebookSkipToggle = false;
	public string fbUserCurrency = "USD";
	public float fbUsdExchangeInverse = 1f;

	/* Match and scene state */
	public bool inMatch = false;
	public bool matchJustFinished = false;
	public bool rejoiningMatchAfterDisconnection = false;
	public bool arenaJustChangedLevel = false;
	public bool isInWayOfArena = false;
	public bool endOfMatchGoBackToWayOfTheArena = false;
	public bool useLastArenaLevelWayOfAreana = false;
	public bool endMatchScreenContinued = false;
	public int goalsJustScored = 0;
	public float MatchTrophiesExtra = 0;
	public GameObject EventFirer;
	public bool initialScreensDrawn = false;
	public bool shopPricesDrawn = false;

	/* Screen shape */
	public bool isUltraThinDevice = false;
	public bool is19by8ResolutionDevice = false;
	public float thinRatio = 1f;

	/* Scene references and prefabs (set in the editor) */
	private GameObject _gameCanvas;
	/// <summary>
	/// The menu scene's GameCanvas. GameManager outlives the menu scene, so after the menu is
	/// loaded anew the canvas is looked up again; outside the menu it is null.
	/// </summary>
	public GameObject gameCanvas {
		get {
			if (_gameCanvas == null) {
				_gameCanvas = GameObject.Find("GameCanvas");
			}
			return _gameCanvas;
		}
		set { _gameCanvas = value; }
	}
	public GameObject PlayerCard;
	public GameObject TacticPlayerCard;
	public GameObject DonationCardOringal;
	public GameObject packSlotOpen;
	public GameObject packSlotCountDown;
	public GameObject packSlotLocked;
	public GameObject packSlotUnlock;
	public GameObject endMatchScreen;
	public GameObject endMatchStatsPanel;
	public GameObject endTutorialStageScreen;
	public GameObject helpScreenPrefab;
	public GameObject loadingActionScreen;
	public GameObject managerLevelUpScreen;
	public GameObject kitBuySlot;
	public GameObject kitPageIcon;
	public GameObject kitPageIconOff;
	public Transform formationWrapper;
	public Sprite spriteNoPlayer;
	public Sprite spriteNoPlayerAction;
	public Sprite GreenButton;
	public Sprite BlipColourCard;
	public Sprite BlipColourMessage;
	public Sprite activeTabBox;
	public Sprite inactiveTabBox;
	public Sprite TableCellClub;
	public Sprite TableCellClubBlank;
	public Sprite TableCellClubFirst;
	public Sprite TableCellClubSecond;
	public Sprite TableCellClubThird;
	public Sprite TableCellSearchFirst;
	public Sprite TableCellSearchSecond;
	public Sprite TableCellSearchThird;
	public Sprite[] nodeStarSprites;
	public IAPManager iapManager;

	/* Objects found or made while drawing the menu */
	public Clan clan;
	public PackOpening packOpening;
	public GameObject ap;
	public AudioSource asource;
	public AudioSource asource2;
	public MatchAudioController mac;
	public GameObject ClickBlocker;
	public bool clickBlockToggle = false;
	public GameObject helpScreen;
	public GameObject loadingScreen;
	public GameObject levelUpScreen;
	public GameObject endTutorialStageScreenObj;
	public GameObject mainScreenFacebookBtn;
	public GameObject clubNotificationImage;
	public GameObject clanPageHostingFriendly;
	public GameObject clanPageHeadingDefault;
	public GameObject tournamentsPanel;
	public const int TOURNAMENTS_TAB = 0;
	public Transform swapList;
	public Transform tacticsImage;
	public Transform subsBench;
	public Transform squadList;
	public Transform squadHeading;
	public Transform squadCollectionHeading;
	public string[] creditBundleNames = { "credits_fistful", "credits_wallet", "credits_stack", "credits_briefcase", "credits_vault", "credits_mountain" };
	public string[] cashBundleNames = { "Shop-CashSlot1", "Shop-CashSlot2", "Shop-CashSlot3" };

	/* Squad screen */
	public List<GameObject> spawnedPlayerCards = new List<GameObject>();
	public List<GameObject> spawnedTacticsCards = new List<GameObject>();
	public GameObject[] spawnedTransferCards;
	public List<GameObject> playerCards = new List<GameObject>();
	public float cardPosX;
	public float cardPosY;
	public int squadFilter = 0;
	public int squadOrder = 0;
	public bool squadViewStats = false;
	public bool tournamentMode = false;
	public int tournamentModeTypeID = 0;
	public bool tutorialMode = false;
	public bool tutorialHandPack = false;
	public bool tutorialHandPlayer = false;
	public bool tutorialHandPlayerPopup = false;
	public bool tutorialHandSquad = false;
	public int upgradePlayerId = 0;
	public bool playerUpgradeRequestWaiting = false;

	/* Shop, packs and offers */
	public bool packReady = true;
	public int packLevel;
	public bool firstClickOnPack = false;
	public bool specialOfferOpenPack = false;
	public int specialOfferCashAmount;
	public int specialOfferCreditAmount;
	public bool showSpecialOfferNotification = true;
	public bool thereisPromo = false;
	public bool shopCardsShown = false;
	public bool getTransferNewData = false;
	public int infoNotificationCount = 0;
	private PackDataArchive previousPack;

	/* Pack timers: each *Timer holds the server-time second at which its state changes */
	public enum PackState { PackAvailable, WaitForNextPack }
	public enum GoalPackState { GoalPackAvailable, NeedMoreGoals, WaitForNextPack }
	public enum LeaguePackState { CollectPack, ClaimPack, CountDownPack }

	/// <summary>Reward video state: the name of the button that started the video, where the cash reward is shown.</summary>
	public static class UnityRewardAdsState {
		public static string activeButton = string.Empty;
	}

	public bool timersRunning = false;
	public bool freePackStart = false;
	public bool goalPackStart = false;
	public bool slotPackStart = false;
	public bool transferTimerStart = false;
	public bool requestPlayerStart = false;
	public bool divisionStart = false;
	public float freepackSecController = 0f;
	public float goalpackSecController = 0f;
	public float slotpackSecController = 0f;
	public float transferSecController = 0f;

	public PackState freePackState = PackState.WaitForNextPack;
	public double freePackTimer1;
	public double freePackTimer2;
	public GameObject fpOpen;
	public GameObject fpOpenButton;
	public GameObject fpNextIn;
	public GameObject FreePackTimerMinuteOutter;
	public GameObject FreePackTimerSecondsOutter;

	public GoalPackState goalPackState = GoalPackState.NeedMoreGoals;
	public GoalPackState previousGoalPackState = GoalPackState.NeedMoreGoals;
	public int previousGoalPackLevel = 0;
	public double goalPackTimer1;
	public bool pauseGoalPackCountdown = false;
	public GameObject gpOpen;
	public GameObject gpOpenButton;
	public GameObject gpNextIn;
	public GameObject gpNextInText;
	public GameObject gpToOpenText;
	public GameObject gpProgressBall;
	public GameObject gpProgressBar;
	public GameObject gpProgressInner;
	public GameObject gpProgressGrid;
	public GameObject goalPackTimerMinuteOutter;
	public GameObject goalPackTimerSecondsOutter;
	public float startAmountGoals;
	public bool startTransistion = false;
	public float e = 0f;

	public bool pauseDrawPackSlots = false;
	public bool slotPackPauseDisplay = false;
	public bool packSlotReady = true;
	public GameObject[] packSlotPacks = new GameObject[4];
	public double slotPackTimer1;
	public int slotPackLevel;
	public GameObject slotPackCreditAmount;
	public GameObject slotPackTimerMinuteOutter;
	public GameObject slotPackTimerSecondsOutter;

	public double TransferTimer;
	public GameObject TransferTimerMinuteOutter;
	public GameObject TransferTimerSecondsOutter;
	public float delta;
	public float days;
	public float hours;
	public float minutes;
	public float seconds;

	public PackState requestPlayerState = PackState.WaitForNextPack;
	public double requestPlayerTimer;
	public bool requestNotificationSet = false;
	public GameObject RequestClock;
	public GameObject RequestPanel;
	public GameObject RequestTimerMinuteOutter;
	public GameObject RequestTimerSecondsOutter;
	public GameObject rpDisabledButton;
	public GameObject rpRequestButton;
	public bool clanMsgBlobRequestState = false;

	public LeaguePackState leaguePackState = LeaguePackState.CountDownPack;
	public double leaguePackTimer;
	public bool leaguePackCollect = false;
	public bool leaguePackStart = false;
	public GameObject leaguePackPanelCollect;
	public GameObject leaguePackPanelOpen;
	public GameObject leaguePackPanelCountdown;
	public GameObject leaguePackMinuteOutter;
	public GameObject leaguePackSecondsOutter;
	public GameObject leaguePackCountdownMinuteOutter;
	public GameObject leaguePackCountdownSecondsOutter;

	public double divisionTimer;
	public GameObject divisionTimerText;

	/* Loading bar (startProgressBarTransition / moveProgressBar) */
	public bool loadingInProgress = false;
	public bool loadingBarFinished = false;
	public float t = 0f;
	public float animateTime = 1f;
	public int barStart;
	public int barEnd;
	public int barTotal;
	public int barTextStart;
	public int barTextEnd;
	public string barTextAppend = "%";
	public RectTransform barInner;
	public Text barText;
	public float progressChunkWidth;

	/* Counting number animations (Util.updateIntTextAnimation / ...Coins) */
	public bool updateAmountAnimation = false;
	public GameObject amountComponent;
	public float amountStartAnimation;
	public float amountEndAnimation;
	public float amountStartTime = 1f;
	public float tAnimation = 0f;
	public bool updateAmountAnimationCoins = false;
	public GameObject amountComponentCoins;
	public float amountStartAnimationCoins;
	public float amountEndAnimationCoins;
	public float amountStartTimeCoins = 1f;
	public float tAnimationCoins = 0f;

	/* Player images */
	public Dictionary<string, Texture2D> dpTextureCombinedDict = new Dictionary<string, Texture2D>();
	public Dictionary<string, Dictionary<string, DataPackTextureInfo>> dpTextureCombinedIndexDict = new Dictionary<string, Dictionary<string, DataPackTextureInfo>>();
	public Dictionary<string, ImageCache> cachedPlayerImages = new Dictionary<string, ImageCache>();
	public bool cacheNeedsSaving = false;
	public int lastSavedCount = 0;

	/* Direct friendly invites */
	public int friendlyRequesterCid = 0;

	/// <summary>True where the game's friends (Facebook) features are offered: the mobile builds.</summary>
	public bool PlatformHasFriendsFunctionality {
		get { return Platform.type.Equals(PlatformType.Android) || Platform.type.Equals(PlatformType.IOS); }
	}

	// ---- Methods (written from their callers) ----

	/// <summary>The one GameManager of the session.</summary>
	public static GameManager Instance() {
		return instance;
	}

	void Awake() {
		// One GameManager lives through every scene; a copy that comes with a reloaded menu scene
		// removes itself, so GameObject.Find("GameManager") keeps meaning the session's one.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		packOpening = GetComponent<PackOpening>();
		if (iapManager == null) {
			iapManager = GetComponent<IAPManager>();
		}
	}

	void Start() {
		if (instance != this) {
			return;
		}
		if (clan == null && GameObject.Find("Clan") != null) {
			clan = GameObject.Find("Clan").GetComponent<Clan>();
		}
		LoadCachedImagesFromDisk();
		// Push registration: the id is sent to the server once a session is stored.
		GetComponent<PushNotifications>().Startup();
		InitialiseGame();
	}

	void Update() {
		if (instance != this) {
			return;
		}

		// Loading bar: when it reaches its total after the menu was drawn, the splash goes.
		if (loadingInProgress && barInner != null) {
			moveProgressBar();
			if (loadingBarFinished) {
				loadingInProgress = false;
				if (initialScreensDrawn) {
					StartCoroutine(hideSplashScreen());
				}
			}
		}

		if (updateAmountAnimation) {
			updateIntTextField();
		}
		if (updateAmountAnimationCoins) {
			updateIntTextFieldCoins();
		}
		// The goal pack bar's fill moves while the bar is shown; UpdateGoalPackProgress looks the
		// inner bar up by its path, which finds nothing while the bar is hidden.
		if (startTransistion && gpProgressBar != null && gpProgressBar.activeInHierarchy) {
			UpdateGoalPackProgress();
		}
		if (timersRunning) {
			runTimersTick();
		}
		if (cacheNeedsSaving) {
			cacheNeedsSaving = false;
			SaveCachedImages();
		}
	}

	/// <summary>
	/// Starts the session: loading bar, sign-in (AuthenticateUser picks the platform path) and the
	/// backend sync. On Kongregate the portal calls this once the user is known, and its token is
	/// what the server checks.
	/// </summary>
	public void InitialiseGame() {
		if (KongregateManager.IsReady && KongregateManager.UserId > 0) {
			kongregateCode = KongregateManager.GameAuthToken;
		}
		setupLoadingBar("InitScreen");
		startProgressBarTransition(0, 10, 100, 1f);
		AuthenticateUser();
	}

	/// <summary>
	/// Reply to StartBackendSync (getguest, getuser or authenticate): the session and customer are
	/// stored as for a linked account, the game and config data are read, then the menu is drawn.
	/// </summary>
	public void StartBackendSyncCallback(UnityWebRequest response) {
		SyncCallbackLinkedAccount(response);

		InitialDataDownload initialData = JsonUtility.FromJson<InitialDataDownload>(response.downloadHandler.text);
		gameData = initialData.gameData;
		configData = initialData.configData;

		// Pack and timer dates are server seconds, so the local clock is shifted onto the server's.
		serverTimeDifference = gameData.serverTime - (int)(DateTime.UtcNow - epochStart).TotalSeconds;
		// The deck in use becomes the working tactics, as after a match.
		gameData.SetTacticsDataFromDeck(gameData.tacticsDataDecks[gameData.clubData.deckIDInUse - 1]);
		fbUsdExchangeInverse = gameData.facebookUsdExchangeInverse;

		StartCoroutine(drawMenuAfterSync());
	}

	IEnumerator drawMenuAfterSync() {
		startProgressBarTransition(10, 50, 100, 1f);
		yield return null;
		drawInitialScreens();
		SetManagerLevelPointsNotification();
	}

	/// <summary>Finds the loading bar of the named screen and empties it.</summary>
	public void setupLoadingBar(string screenName) {
		Transform loadingBar = GameObject.Find(screenName).transform.Find("LoadingBar");
		barInner = loadingBar.Find("LoadingBarInner").GetComponent<RectTransform>();
		barText = loadingBar.Find("LoadingBarText").GetComponent<Text>();
		// Every caller counts to 100, so the full width is split into 100 chunks.
		progressChunkWidth = loadingBar.GetComponent<RectTransform>().rect.width / 100f;
		barInner.sizeDelta = new Vector2(0f, barInner.sizeDelta.y);
		barText.text = "0" + barTextAppend;
		t = 0;
		loadingInProgress = false;
		loadingBarFinished = false;
	}

	public void runAllTimers() {
		timersRunning = true;
	}

	public void stopAllTimers() {
		timersRunning = false;
	}

	/// <summary>Each countdown is redrawn once a second, in server time.</summary>
	void runTimersTick() {
		int dateNow = (int)(DateTime.UtcNow - epochStart).TotalSeconds + serverTimeDifference;

		freepackSecController += Time.deltaTime;
		goalpackSecController += Time.deltaTime;
		slotpackSecController += Time.deltaTime;
		transferSecController += Time.deltaTime;

		if (freepackSecController >= 1f) {
			freepackSecController = 0f;
			if (freePackStart) {
				updateFreePackCountDown(dateNow);
			}
			// The clan request and league pack clocks and the division clock tick with it.
			if (requestPlayerStart) {
				updateRequestPlayerCountDown(dateNow);
			}
			if (leaguePackStart) {
				updateLeaguePackCountDown(dateNow);
			}
			if (divisionStart) {
				updateDivisionCountDown(dateNow);
			}
		}
		if (goalpackSecController >= 1f) {
			goalpackSecController = 0f;
			if (goalPackStart) {
				updateGoalPackCountDown(dateNow);
			}
		}
		if (slotpackSecController >= 1f) {
			slotpackSecController = 0f;
			if (slotPackStart) {
				updateslotPackCountDown(dateNow);
			}
		}
		if (transferSecController >= 1f) {
			transferSecController = 0f;
			if (transferTimerStart) {
				updateTransferCountDown(dateNow);
			}
		}
	}

	/// <summary>Loads a scene after the current frame, so the caller's work finishes first.</summary>
	public IEnumerator ChangeScene(string sceneName) {
		yield return null;
		SceneManager.LoadScene(sceneName);
	}

	/// <summary>Plays a menu sound on the first audio source, or on the second one.</summary>
	public void PlayClip(AudioClip clip, bool secondSource = false) {
		AudioSource source = secondSource ? asource2 : asource;
		// The saved Sfx setting is 0 or 1, as in the match.
		source.volume = PlayerPrefs.GetInt("Sfx") * .5f;
		source.clip = clip;
		source.Play();
	}

	/// <summary>Shows or hides the poor connection icon while a request is slow.</summary>
	public void ToggleBadConnectionFeedback(bool show) {
		GameObject generalCanvas = GameObject.Find("GeneralCanvas");
		if (generalCanvas == null) {
			return;
		}
		Transform icon = generalCanvas.transform.Find("BadConnectionIcon");
		if (icon != null) {
			icon.gameObject.SetActive(show);
		}
	}

	/// <summary>The top bar's credits and cash lead to the shop screen.</summary>
	public void SetUpShopLinks() {
		Transform topBarLayer1 = GameObject.Find("OverlayCanvas/TopBar2(Clone)").transform.Find("TopBarLayer1");
		string[] shopLinks = { "TopBarCoinImage", "TopBarCashImage" };
		foreach (string link in shopLinks) {
			Button button = topBarLayer1.Find(link).GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(delegate { GameObject.Find("ScreenScroller").GetComponent<ScreenController>().MoveToScreen(ScreenController.Screen.Shop); });
		}
	}

	/// <summary>Credit bundle amounts from the game data, and their prices where the store does not give them.</summary>
	public void setupShopCreditAmounts() {
		for (int i = 0; i < creditBundleNames.Length && i < gameData.shopCreditAmounts.Length; i++) {
			GameObject.Find(creditBundleNames[i]).transform.Find("CreditsText").GetComponent<Text>().text = Util.NumberFormatter(gameData.shopCreditAmounts[i]);
		}
		DrawShopPricesNonMobile();
		shopPricesDrawn = true;
	}

	/// <summary>Tool tips are made again for each draw of the menu, so an open one is put away.</summary>
	public void setupToolTips() {
		ToolTipController.Instance().Hide();
	}

	/// <summary>The tutorial panel asks a new club to play its first matches.</summary>
	public void drawTutorialScreens() {
		GameObject tutorialPanel = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/TutorialPanel");
		if (tutorialPanel != null) {
			tutorialPanel.SetActive(true);
		}
	}

	/// <summary>Badge on the achievements button: achievements made but not yet claimed.</summary>
	public void checkUnClaimedAchievements() {
		int unclaimed = 0;
		if (gameData.achievementsData != null) {
			for (int i = 0; i < gameData.achievementsData.Length; i++) {
				if (gameData.achievementsData[i].achieved == 1 && gameData.achievementsData[i].claimed == 0) {
					unclaimed++;
				}
			}
		}
		GameObject achievementsButton = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/AchievementsButton");
		if (achievementsButton == null) {
			return;
		}
		Transform notification = achievementsButton.transform.Find("AchievementsNotification");
		if (notification != null) {
			notification.gameObject.SetActive(unclaimed > 0);
			notification.GetComponentInChildren<Text>().text = unclaimed.ToString();
		}
	}

	/// <summary>Boost points not yet spent: (level - 1) * 2 + 1 in all, less those in the seven slots.</summary>
	public int GetAvailableManagerLevelPoints() {
		int points = (gameData.clubData.level - 1) * 2 + 1;
		if (gameData.managerLevelUnlocksData != null) {
			for (int i = 0; i < gameData.managerLevelUnlocksData.Length; i++) {
				points -= gameData.managerLevelUnlocksData[i];
			}
		}
		return points;
	}

	/// <summary>The boosts button shows how many boost points are left to spend.</summary>
	public void SetManagerLevelPointsNotification() {
		int available = GetAvailableManagerLevelPoints();
		GameObject boostButton = GameObject.Find("BoostButton");
		if (boostButton == null) {
			return;
		}
		Transform notification = boostButton.transform.Find("BoostNotification");
		if (notification != null) {
			notification.gameObject.SetActive(available > 0);
			notification.GetComponentInChildren<Text>().text = available.ToString();
		}
	}

	/// <summary>Image address of a player in the chosen data pack, the action picture or the card one.</summary>
	public string getPlayerUrl(int playerDataID, bool isAction = false) {
		if (gameData.dataPackData != null) {
			for (int i = 0; i < gameData.dataPackData.Length; i++) {
				if (gameData.dataPackData[i].PlayerDataID == playerDataID) {
					string url = isAction ? gameData.dataPackData[i].ImageURLAction : gameData.dataPackData[i].ImageURL;
					return url == null ? string.Empty : url;
				}
			}
		}
		// No data pack entry gives the no-player picture in getPlayerImageFromURL.
		return string.Empty;
	}

	public Texture2D getPlayerImage(int playerDataID, GameObject go = null, bool isAction = false, bool isBigImg = false) {
		return getPlayerImageFromURL(getPlayerUrl(playerDataID, isAction), go, isAction, isBigImg);
	}

	/// <summary>Takes a chosen or edited data pack into the game data.</summary>
	public void setPlayerDataPack(DataPackData[] pack, int dataPackID, string dataPackName, int dataPackVote, int dataPackRating, int dataPackChanged, int numPackEditSlots) {
		gameData.dataPackData = pack;
		gameData.dataPackID = dataPackID;
		gameData.dataPackName = dataPackName;
		gameData.dataPackVote = dataPackVote;
		gameData.dataPackRating = dataPackRating;
		gameData.dataPackChanged = dataPackChanged;
		gameData.numPackEditSlots = numPackEditSlots;
	}


	private void updateIntTextFieldCoins() {
		if (amountComponentCoins == null) {
			updateAmountAnimationCoins = false;
			return;
		}
		amountComponentCoins.GetComponent<Text>().text = Util.NumberFormatter(Mathf.Round(Mathf.Lerp(amountStartAnimationCoins, amountEndAnimationCoins, tAnimationCoins)));
		if (tAnimationCoins < 1) {
			tAnimationCoins += Time.deltaTime / amountStartTimeCoins;
		} else {
			updateAmountAnimationCoins = false;
		}
	}

	private void updateIntTextField() {
		if (amountComponent == null) {
			updateAmountAnimation = false;
			return;
		}
		amountComponent.GetComponent<Text>().text = Util.NumberFormatter(Mathf.Round(Mathf.Lerp(amountStartAnimation, amountEndAnimation, tAnimation)));
		if (tAnimation < 1) {
			tAnimation += Time.deltaTime / amountStartTime;
		} else {
			updateAmountAnimation = false;
		}
	}

	#region DataPackTextureHandler

	public void createDPTexture(string packName) {

		DPTextureDataList dPTextureDataList = null;

		if (packName == "gd") {

			// Specific to GD
			TextAsset textAsset = Resources.Load<TextAsset>(packName);
 			// The "gd" resource holds two base64 fields separated by a comma, the frame JSON first
 			// and the PNG second, so a third field would be ignored and a missing comma throws on
 			// parts[1].
 			string[] parts = textAsset.text.Split(new[] { ',' });

			string textureString = parts[1];
			byte[] textureData = System.Convert.FromBase64String(textureString);
			// The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded PNG's
			// dimensions.
			dpTextureCombinedDict[packName] = new Texture2D(1, 1);
			dpTextureCombinedDict[packName].LoadImage (textureData); 


			string jsonEncodedString = parts[0];        
			byte[] jsonData = System.Convert.FromBase64String(jsonEncodedString);
			string json = System.Text.Encoding.Default.GetString(jsonData);
			dPTextureDataList = JsonUtility.FromJson<DPTextureDataList>(json);


		} else {
			// Used for Arena Legends, Racing Game, other generated textures
			TextAsset textureAsset = Resources.Load<TextAsset>(packName + ".b64");
			byte[] textureData = System.Convert.FromBase64String(textureAsset.text);
			dpTextureCombinedDict[packName] = new Texture2D(1, 1);
			dpTextureCombinedDict[packName].LoadImage (textureData); 

			TextAsset jsonAsset = Resources.Load<TextAsset>(packName + ".json");
			string json = jsonAsset.text;
			dPTextureDataList = JsonUtility.FromJson<DPTextureDataList>(json);

		}

		// The index is rebuilt each time a pack is loaded, and a duplicate filename in the frame
		// list overwrites the earlier entry.
		dpTextureCombinedIndexDict[packName] = new Dictionary<string,DataPackTextureInfo> ();
		for (int i = 0; i < dPTextureDataList.frames.Length; i++) {

			DPTextureData dPTexData = dPTextureDataList.frames[i];

			dpTextureCombinedIndexDict[packName][dPTexData.filename] = new DataPackTextureInfo {
				fileName = dPTexData.filename,
				h = dPTexData.frame.h,
				w = dPTexData.frame.w,
				x = dPTexData.frame.x,
				y = dPTexData.frame.y
			};
		}

	}


	public Sprite getSpriteFromDPTexture(string packName, string fileName) {

		Sprite sprite = null;

		// Throws if packName was never passed to createDPTexture, since the outer dictionary is
		// indexed directly; an unknown fileName only yields a null sprite.
		if (dpTextureCombinedIndexDict[packName].ContainsKey(fileName)) {

			DataPackTextureInfo tInfo = dpTextureCombinedIndexDict[packName][fileName];

			// Frame coordinates are measured from the top of the atlas, while Unity textures start
			// at the bottom, so y is flipped as height - y - h. Example: for a 1024-high atlas and
			// a frame at y=100, h=200, the rect starts at 724. The pivot is the bottom-left
			// corner.
			sprite = Sprite.Create(dpTextureCombinedDict[packName], new Rect (tInfo.x, dpTextureCombinedDict[packName].height - tInfo.y - tInfo.h, tInfo.w, tInfo.h), new Vector2 (0, 0));  
		} 

		return sprite;

	}

	#endregion



	#region Player Images
	/// <summary>
	/// Gets the player image from URL. 
	/// Param: url - url of player image
	/// Param: go 
	/// Param: isActionImg - is used for the player action images
	/// Param: isBigImg - gets small or big image
	/// Returns: player image
	/// </summary>
	public Texture2D getPlayerImageFromURL(string url, GameObject go = null, bool isActionImg = false, bool isBigImg = false, bool cache = true) {
		string fileName = string.Empty;
		// The cache key is the full URL, with "-big" appended so that the small and big images of
		// one player are kept apart.
		string savedFileName = url;
		if (isBigImg) {
			savedFileName = savedFileName + "-big";
		}
		// An invalid URL leaves fileName empty, so neither action check below matches and the
		// image is requested through UpdateDPImage.
		try {
			System.Uri myUri = new Uri(url);
			fileName = Path.GetFileNameWithoutExtension(myUri.AbsolutePath);
		} catch {
		}


		Texture2D image = null;
		Sprite spriteImage = null;
		// An empty URL returns a fresh 256x256 texture to the caller, but the object is shown the
		// no-player placeholder instead; the sprite built from that texture is not used.
		if (url.Length == 0) {
			image = new Texture2D(256, 256);
			if (go != null) {
				Sprite sprite = Sprite.Create(image, new Rect(new Vector2(0, 0), new Vector2(image.width, image.height)), new Vector2(0.5f, 0.5f));
				if (isActionImg) {
					// show the opponents no action image
					go.GetComponent<SpriteRenderer>().sprite = spriteNoPlayerAction;
				} else {
					go.GetComponent<SpriteRenderer>().sprite = spriteNoPlayer;
				}
			}
		} else if(PlayerFunctions.playerTextures.ContainsKey(savedFileName)) {
			image = PlayerFunctions.playerTextures[savedFileName];
			if (go != null) {
				// find the image component of the object
				Sprite sprite = Sprite.Create(image, new Rect(new Vector2(0, 0), new Vector2(image.width, image.height)), new Vector2(0.5f, 0.5f));
				go.GetComponent<SpriteRenderer>().sprite = sprite;
			}
		} else if(PlayerFunctions.playerSprites.ContainsKey(savedFileName)) {
			spriteImage = PlayerFunctions.playerSprites[savedFileName];
			image = spriteImage.texture;
			if (go != null) {
				// find the image component of the object
				if (go.GetComponent<Image>() != null) {
					go.GetComponent<Image>().sprite = spriteImage;
				} else {
					go.GetComponent<SpriteRenderer>().sprite = spriteImage;
				}
			}
		}  else {

			// Sprite hasn't been loaded before, check whether images are files in resources or downloaded from the server

			bool isDefaultAction = fileName.Contains("Default_Action");
			bool isGemsDuelActionImage = fileName.Contains("-action");

			// Big images take priority over the action checks, so a big action image is always
			// requested through UpdateDPImage.
			if (isBigImg) {
				// position in the array in this case will always be 0
				StartCoroutine(PlayerFunctions.UpdateDPImage(url, go, 0, isBigImg));
			} else if (isDefaultAction) {
				
				Sprite newSprite = getSpriteFromDPTexture("arena-legends-pack", fileName + ".png");
				if (go != null) {
					go.GetComponent<SpriteRenderer>().sprite = newSprite;
				}
				if (cache == true) {
					PlayerFunctions.playerSprites[savedFileName] = newSprite;
				}
			} else if (isGemsDuelActionImage) {
				Sprite newSprite = getSpriteFromDPTexture("gd", fileName + ".png");
				if (go != null) {
					// find the image component of the object
					if (go.GetComponent<Image>() != null) {
						go.GetComponent<Image>().sprite = newSprite;
					} else {
						go.GetComponent<SpriteRenderer>().sprite = newSprite;
					}
				}
				if (cache == true) {
					// for actions, only download them once per session
					PlayerFunctions.playerSprites[savedFileName] = newSprite;
				}
			}  else {
				StartCoroutine(PlayerFunctions.UpdateDPImage(url, go, 0, isBigImg, cache));
			}

		}



		// On the coroutine paths and the packed-action paths this returns null; the object's
		// sprite is set later or directly, and callers must handle null.
		return image;
	}

	public Sprite getPlayerImageSprite(int playerID, bool isAction = false) {

		Texture2D image = getPlayerImage(playerID, null, isAction);

		Sprite newsprite = null;

		// A null image gets a blank 256x256 RGB sprite, so callers always get a non-null sprite.
		if (image != null) {
			newsprite = Sprite.Create(image, new Rect(new Vector2(0, 0), new Vector2(image.width, image.height)), new Vector2(0.5f, 0.5f));
		} else {
			// create a blank sprite
			Texture2D t = new Texture2D(256, 256, TextureFormat.RGB24, false);
			newsprite = Sprite.Create(t, new Rect(new Vector2(0, 0), new Vector2(256, 256)), new Vector2(0.5f, 0.5f));
		}

		return newsprite;
	}
	#endregion

	public string getPlayerName (int playerDataID, string type = "") {

		if (gameData.playerData.Length == 0) {
			return string.Empty;
		}

		DataPackData dataPackData = null;

		for (var i = 0; i < gameData.dataPackData.Length; i++) {
			if (gameData.dataPackData[i].PlayerDataID == playerDataID) {
				dataPackData = gameData.dataPackData[i];
				break;
			}
		}

		string name = dataPackData.Nickname;

		// With a surname, the default and "s" both give the surname and "f" gives the forename;
		// without one, "f" gives an empty string and every other type gives the nickname.
		if (dataPackData.Surname != string.Empty && dataPackData.Surname != null) {
			name = dataPackData.Surname;
			if (type == "f") {
				name = dataPackData.Forename;
			} else if (type == "s") {
				name = dataPackData.Surname;
			}
		} else {
			if (type == "f") {
				name = string.Empty;
			} else if (type == "s") {
				name = dataPackData.Nickname;
			}
		}


		return name;
	}
		
	IEnumerator hideSplashScreen() {
		/* Active the SceneManager object so scene changes can be initiated, was initially disabled for a slicker start up */
		GameObject.Find ("SceneManager").SetActive (true);

		// position the camera at the main menu
		Vector3 cameraPos = Camera.main.transform.parent.localPosition;
		Camera.main.transform.parent.localPosition = new Vector3(cameraPos.x, 0, cameraPos.z);

		int goalPackLevel = gameData.clubData.goalPackLevel;
		setGoalPackProgress(goalPackLevel);

		GameObject topBarLevelPanel = GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarLevelPanel");
		if (topBarLevelPanel != null) {
			topBarLevelPanel.GetComponent<ManagerPointsController>().SetManagerPoints(gameData.clubData.level, gameData.clubData.managerPoints);
		}

		/* Wait until the SceneManager object is initiated before initiating the last scene change */
		yield return new WaitForSeconds (.5f);

		/* Hide the initial loading splash screen */
		GameObject.Find("InitScreen").SetActive(false);
		GameObject.Find ("TouchInput").GetComponent<MobileInput> ().SetSwipeState (true);

		// Both branches play the rewards animation; the first also clears the arena flag when
		// returning from a match to the arena.
		if(instance.isInWayOfArena == true && instance.endOfMatchGoBackToWayOfTheArena == true) {
			isInWayOfArena = false;
			MatchRewardsAnimation();
		} else {
			MatchRewardsAnimation();
		}

		if (gameData.mpData.isChallenge) {
			ModalController.Instance().closeAllModals();


			int arenaLevel = Util.GetArenaLevel (gameData.clubData.gamePoints);

			ModalController.Instance().DrawChallangeModalAchievement(true, arenaLevel);


		} else if (gameData.mpData.isTournament) {

			// open the tournament screen
			GameObject.Find ("ScreenScroller").GetComponent<ScreenController> ().MoveToScreen (ScreenController.Screen.Challenge);
		}

		// No tutorial wins at stage 0 means a brand-new player, who gets the initial pack; at a
		// later stage the tutorial game resumes instead. Popups below only show once the tutorial
		// is done.
		if (gameData.clubData.tutorialWins == 0 && gameData.clubData.tutorialStage == 0) {

			setupInitialPack ();
		} else if (gameData.clubData.tutorialWins == 0 && gameData.clubData.tutorialStage > 0) {

			PhotonMultiplayer photonMultiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

			photonMultiplayer.StartTutorialGame(0, 0);
		} else if (gameData.clubData.tournamentID <= 0) {

			if (gameData.clubData.forceTutorial == 1) {
			} else if (gameData.clubData.tutorialWins >= 2) {

				// Only one of these popups shows per start, in this order of priority, and none of
				// them shows right after a match.
				if (gameData.lastOnlineDateTS < gameData.clubData.leagueStartDate && !matchJustFinished && gameData.clubData.oldleagueTypeID > 0) {
					ModalController.Instance().showOldDivisionModal();
				} else if (gameData.claimedDailyLoginToday == 0 && !matchJustFinished ) {
					ModalController.Instance().createDailyLoginModal();
				} else if(ModalController.Instance ().showNewPlayersModal() && !matchJustFinished) {
				}
			}

			if (gameData.activeDirectFriendlyRequest != null && gameData.activeDirectFriendlyRequest.customerID > 0) {
				ShowFriendlyInviteToast (gameData.activeDirectFriendlyRequest);
			}
		}
	}

	public void startProgressBarTransition(int startVal, int endVal, int totalVals, float time) {
		loadingInProgress = true;
		// Equal start and end values leave the previous animation state untouched, yet loading is
		// still flagged as in progress.
		if (startVal != endVal) {
			animateTime = time;
			t = 0;

			barTextStart = startVal;
			barTextEnd = endVal;
			// The bar is clamped to the total while the text is not, so progress above 100% still
			// reads correctly but the bar stops full.
			barStart = startVal > totalVals ? totalVals : startVal;
			barEnd = endVal > totalVals ? totalVals : endVal;
			barTotal = totalVals;
			barTextAppend = "%";
		}
	}

	private void moveProgressBar() {
		// The bar width is the chunk count times progressChunkWidth, e.g. 50 of 100 with a 4-unit
		// chunk gives 200.
		barInner.sizeDelta = new Vector2(Mathf.Lerp(barStart * progressChunkWidth, barEnd * progressChunkWidth, t), barInner.sizeDelta.y);
		barText.text = Mathf.Round (Mathf.Lerp(barTextStart, barTextEnd, t)).ToString() + barTextAppend;

		if (t < 1) {
			t += Time.deltaTime / animateTime;
		} else if (barTotal == barTextEnd) {
			loadingBarFinished = true;
		}
	}

	/// <summary>
	/// Restart the entire game
	/// </summary>
	public void RestartApp() {
		/* Unload Game Manager object to ensure new data is retrieved on subsequent Load Game Manager call e.g on changing leagues */
		PlayerPrefs.SetInt("ASDFLKJASFD2321-Oasfsad6000DLD1", PlayerPrefs.GetInt("ASDFLKJASFD2321-Oasfsad6000DLD1", 0) + 1);
		
		// The counter is kept in PlayerPrefs so it survives scene reloads; on the fourth call it
		// resets to 0 and an error toast shows instead of a reload.
		if(PlayerPrefs.GetInt("ASDFLKJASFD2321-Oasfsad6000DLD1", 0) <= 3) { //allow a maximum of three restarts
			Util.DebugLog("###GameManager.RestartApp()");
			matchJustFinished = false;
			authenticationAttempts = 0;

			// The GameManager is destroyed before the reload so that a new one is created and
			// fetches fresh data.
			Destroy(GameObject.Find ("GameManager"));

			/* Initiates a new round of authentication and game data sync by refreshing the scene after unloading the Game Manager */
			SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
		}
		else {
			PlayerPrefs.SetInt("ASDFLKJASFD2321-Oasfsad6000DLD1", 0);
			ShowToast(Translation.GetText("error-server"), false);
		}		
	}

	// FOR IOS Only
	public void IosAuthenticationCallback(bool success) {
		try {
			Util.DebugLog("###iOS() Social Authenticate Success: " + success.ToString());
			if (success) {
				string userId = Social.localUser.id;
				string userName = Social.localUser.userName;
				PlayerPrefs.SetString("ASDFLKJASFD2321-L03zk", userId);
				PlayerPrefs.SetString("ASDFLKJASFD2321-L04zk", userName);

				Util.DebugLog("### Logged In, user's ID is " + userId);
				Util.DebugLog("### Local user's username is " + userName);
				iosCode = Guid.NewGuid().ToString();

				/* At this point the Ios user id & username are stored locally so sync with the arenamanager api can take place */
				StartBackendSync ();
			} else {

				Util.DebugLog("### ios guest account StartBackendSync ###");
				StartBackendSync();

			}

		} catch(Exception e) {
			Util.DebugLog("###social error has occured for ios###");
			Util.DebugLog(e.ToString());
		}
	}
		
	public void AuthenticateUser() {
		Util.DebugLog("AuthenticateUser " + Environment.StackTrace);


		if(!matchJustFinished) {
			authenticationAttempts++;
			// Attempts are counted across calls; the fourth one restarts the app, and those
			// restarts are capped in RestartApp.
			if(authenticationAttempts > 3) {
				RestartApp ();
			} else {	
				Util.DebugLog("###AuthenticateUser(), authenticating...");

				if (!Util.IsRussiaPublished () && Application.platform == RuntimePlatform.Android && PlatformType.Android.Equals(PlatformType.Amazon) == false) {
					Util.DebugLog("###Startup.Start() platform is Android");
					StartCoroutine(ActivatePlayGamesPlatformForAndroid());
		
				} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
					Util.DebugLog("###AuthenticateUser platform is iOS");

						string keyChainPlatformID = FSG.iOSKeychain.Keychain.GetValue("ioskeychainplatformid1234");
						string keyChainPlatformName =  FSG.iOSKeychain.Keychain.GetValue("ioskeychainplatformname1234");
						Util.DebugLog("###AuthenticateUser keyChainPlatformID" + keyChainPlatformID);
						Util.DebugLog("###AuthenticateUser keyChainPlatformName" + keyChainPlatformName);

						//cache keychain values to playerprefs if found
						if (keyChainPlatformID.Length > 0) {
							Util.DebugLog("###AuthenticateUser found keyChainPlatformID");
							PlayerPrefs.SetString("ASDFLKJASFD2321-L03zk", keyChainPlatformID);
							PlayerPrefs.SetString("ASDFLKJASFD2321-L04zk", keyChainPlatformName);
							
							iosCode = "true";
							
							Util.DebugLog("###AuthenticateUser set PREFS_LOCAL_PLATFORM_CID");
							Util.DebugLog("###AuthenticateUser set PREFS_LOCAL_PLATFORM_USERNAME");

						} else if (PlayerPrefs.HasKey("ASDFLKJASFD2321-L03zk")) {

							Util.DebugLog("###AuthenticateUser NOT found keyChainPlatformID");
							Util.DebugLog("###AuthenticateUser found Constants.PREFS_LOCAL_PLATFORM_CID" + PlayerPrefs.GetString("ASDFLKJASFD2321-L03zk"));
							FSG.iOSKeychain.Keychain.SetValue("ioskeychainplatformid1234", PlayerPrefs.GetString("ASDFLKJASFD2321-L03zk"));
							FSG.iOSKeychain.Keychain.SetValue("ioskeychainplatformname1234", PlayerPrefs.GetString("ASDFLKJASFD2321-L04zk"));

							iosCode = "true";

						}

						StartBackendSync();

				} else {
					Util.DebugLog("###Startup.Start() platform is PC most likely");
					StartBackendSync();
				}

			}
		} else {
			Util.DebugLog("###AuthenticateUser(), not re-authenticating etc, as just finished match.");
		}

		Util.DebugLog("###AuthenticateUser() finished###");
	}

	public KongregateManager GetKongregateManager(){
		return GameObject.Find("PlatformManager").GetComponent<KongregateManager>();
	}

	IEnumerator ActivatePlayGamesPlatformForAndroid() {

		// After three activations the player continues as a guest, so sign-in can never loop
		// forever.
		if(androidAuthRetries < 3) {
			androidAuthRetries++;
			
			try {
				
				GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
				.AddOauthScope("profile")
				.RequestServerAuthCode(false)
				.Build();

				GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
				GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
				GooglePlayGames.PlayGamesPlatform.Activate();
				
				Util.DebugLog("****** ActivatePlayGamesPlatformForAndroid() - PlayerPrefs.HasKey(Constants.PREFS_SERVER_CID) : " + PlayerPrefs.HasKey("ASDFLKJASFD2321-S01zk").ToString());
				Util.DebugLog("****** ActivatePlayGamesPlatformForAndroid() - PlayGamesPlatform.Instance.localUser.authenticated : " + GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated.ToString());
				
			} catch(Exception) {
				InfoBoxButton[] buttons = new InfoBoxButton[1] {
				new InfoBoxButton(Translation.GetText("error-tryagain"), 1)
				};
				
				InfoBox.Show(
					Translation.GetText("error-connection"),
					"Error Code: 590",
					buttons, 
					false,
					true
					);		
			}
			
			try {
				// Authentication is also redone when the server auth code is missing, even if the
				// local user is already signed in.
				if(GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated == false || String.IsNullOrEmpty(googleServerAuthCode)) {
					Util.DebugLog("****** ActivatePlayGamesPlatformForAndroid() authenticated = false");
					
					GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) => {
						if(success) {
							string userId = ((GooglePlayGames.PlayGamesLocalUser)Social.localUser).id;
							
							string userName = ((GooglePlayGames.PlayGamesLocalUser)Social.localUser).userName;
							
							PlayerPrefs.SetString("ASDFLKJASFD2321-L03zk", userId);
							PlayerPrefs.SetString("ASDFLKJASFD2321-L04zk", userName);
							
							Util.DebugLog("### Logged In, user's ID is " + userId);
							Util.DebugLog("### Local user's username is " + userName);
							
							googleServerAuthCode = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
							
							Util.DebugLog("### ServerAuthCode android auth code received: " + (!String.IsNullOrEmpty(googleServerAuthCode)).ToString());
							
							// When no fresh code arrives, the last saved code is reused so sync
							// still goes through the platform-user path.
							if (String.IsNullOrEmpty(googleServerAuthCode)) {
								
								if(PlayerPrefs.GetString("ASDFLKJASFD2321-Oasfsad6asdfaaaaaDLD1", null) != null) {
									
									googleServerAuthCode = PlayerPrefs.GetString("ASDFLKJASFD2321-Oasfsad6asdfaaaaaDLD1");
								}else{
									googleServerAuthCode = "alskdfaksldjlk";
								}
								
								StartBackendSync();
								
							} else {
								
								// A fresh code is saved for future starts that fail to get one.
								PlayerPrefs.SetString("ASDFLKJASFD2321-Oasfsad6asdfaaaaaDLD1", googleServerAuthCode);
								
								StartBackendSync();
							}
							
						} else {
							Util.DebugLog("### Failed to login");
							
							StartBackendSync();
						}
					});
					
				} else {
					Util.DebugLog("###ActivatePlayGamesPlatformForAndroid() authenticated = true");
					
					Util.DebugLog("### ServerAuthCode android auth code received: " + (!String.IsNullOrEmpty(googleServerAuthCode)).ToString());
					
					StartBackendSync();
				}
			} catch (Exception) {
				InfoBoxButton[] buttons = new InfoBoxButton[1] {
				new InfoBoxButton(Translation.GetText("error-tryagain"), 1)
				};
				
				InfoBox.Show(
					Translation.GetText("error-connection"),
					"Error Code: 612",
					buttons, 
					false,
					true
					);
			}
		} else {
			Util.DebugLog("###Attempted multiple times to get the serverauthcode without success, trying now as guest.");
			StartBackendSync();
		}
		
		yield return null;
		yield return null;
	}

	/// <summary>
	/// setup backend account, create a new game sesssion for this client and gather all the game data that is needed in order to start the game
	/// </summary>
	public void StartBackendSync() {
		Util.DebugLog("###StartBackendSync() user OS language: " + Application.systemLanguage.ToString());

		AjaxRequest ajaxRequest = gameObject.AddComponent<AjaxRequest>();
		Dictionary<string, string> formData = new Dictionary<string, string>();

		// An existing session ID outranks every platform code: the stored platform ID is simply
		// re-authenticated.
		if (PlayerPrefs.HasKey("ASDFLKJASFD2321-O1000zk")) {
			formData.Add("platformid", PlayerPrefs.GetString("ASDFLKJASFD2321-L03zk"));
			formData.Add("platformuser", PlayerPrefs.GetString("ASDFLKJASFD2321-L04zk"));
			formData.Add("postaction", "authenticate");
		} else {
			// Any single platform code is enough to take the signed-in path, even without a stored
			// platform ID, in which case empty strings are sent for ID and user.
			if ((PlayerPrefs.HasKey("ASDFLKJASFD2321-L03zk") && PlayerPrefs.HasKey("ASDFLKJASFD2321-L04zk")) || (googleServerAuthCode != null || iosCode != null || steamCode != null || facebookCode != null || kongregateCode != null || amazonCode != null)) {
				Util.DebugLog("###setupBackendAccountForThisDevice() client-side authenticated user."); 
				
				/* At this point the players id is on hand, so the app should now start a new game against their id, then sync data with that users game session */
				if (googleServerAuthCode != null) {
					Util.DebugLog("###setupBackendAccountForThisDevice() android-client-side authenticated user."); 
					
					formData.Add("gauthcode", googleServerAuthCode);
				} else if (iosCode != null) {
					Util.DebugLog("###setupBackendAccountForThisDevice() ios-client-side found user ID."); 
					
					formData.Add("icode", iosCode);
				} else if (steamId != null) { // FOR STEAM ONLY
					Util.DebugLog("###setupBackendAccountForThisDevice() steam-client-side authenticated user.");
					
					formData.Add("steamId", steamId);
					formData.Add("steamCode", steamCode);
				} else if (facebookCode != null) { // FOR FACEBOOK CANVAS ONLY
					Util.DebugLog("###setupBackendAccountForThisDevice() facebook-canvas-client-side authenticated user.");
					
					formData.Add("facebookuserid", facebookId);
					formData.Add("facebookCode", facebookCode);
				} else if (kongregateCode != null) { // For Kongregate only
					Util.DebugLog("###setupBackendAccountForThisDevice() kongregate-client-side authenticated user.");
					
					formData.Add("kongregateCode", kongregateCode);
				} else if (amazonCode != null) { // For Amazon only
					Util.DebugLog("###setupBackendAccountForThisDevice() amazon-client-side authenticated user.");
					
					formData.Add("amazonCode", amazonCode);
				}

				formData.Add("postaction", "getuser");
				formData.Add("platformid", PlayerPrefs.GetString("ASDFLKJASFD2321-L03zk"));
				formData.Add("platformuser", PlayerPrefs.GetString("ASDFLKJASFD2321-L04zk"));
				formData.Add("lang", Application.systemLanguage.ToString ());
			} else {
				Util.DebugLog("###setupBackendAccountForThisDevice() GUEST user."); 
				
				/* In this scenario a unique guest ID is created and assigned to the player */
				string guestId = null;
				
				// The guest ID is created once and then reused, so a guest keeps the same account
				// across starts on this device.
				if (PlayerPrefs.HasKey("ASDFLKJASFD2321-O2000zk")) {
					
					Util.DebugLog("###setupBackendAccountForThisDevice() Found GUEST user Key."); 
					
					guestId = PlayerPrefs.GetString("ASDFLKJASFD2321-O2000zk");
				} else {
					
					Util.DebugLog("###setupBackendAccountForThisDevice() NOT Found GUEST user Key."); 
					
					guestId = "Guest " + System.Guid.NewGuid().ToString().ToUpper();

					PlayerPrefs.SetString("ASDFLKJASFD2321-O2000zk", guestId);
				}

				if (PlatformType.Android.Equals(PlatformType.Amazon)) {
					formData.Add("amazon", "1");
				}

				Util.DebugLog("###setupBackendAccountForThisDevice() guestCode: " + guestId);

				formData.Add("postaction", "getguest");
				formData.Add("platformid", guestId);
				formData.Add("lang", Application.systemLanguage.ToString ());
			}
		}

		formData.Add("applicationidentifier", Application.identifier);

		ajaxRequest.Post(formData, new AjaxRequestWWWCallback(StartBackendSyncCallback));
	}

	public void SyncCallbackLinkedAccount(UnityWebRequest response) {
		
		Util.DebugLog("###StartBackendSyncCallback response received");

		/* The response must be JSON parsable */
		JSONNode jsonNode = JSON.Parse(response.downloadHandler.text);
		
		string socketAddress = jsonNode["SocketAddress"].Value;
		
		// The socket address is stored before CustomerData is checked, so it is saved even when no
		// customer is returned.
		PlayerPrefs.SetString("ASDFLKJASFD2321-S06zkasf22", socketAddress);
		
		Util.DebugLog("###socketAddress socketAddress: " + PlayerPrefs.GetString("ASDFLKJASFD2321-S06zkasf22"));

		JSONNode customerData = jsonNode["CustomerData"];
		if (customerData != null) {

			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData exists"); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.CustomerID: " + customerData["CustomerID"].Value); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.PlatformUserID: " + customerData["PlatformUserID"].Value); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.PlatformUserName: " + customerData["PlatformUserName"].Value); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.Language: " + customerData["Language"].Value); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.Registered: " + customerData["Registered"].Value); 

			PlayerPrefs.SetString("ASDFLKJASFD2321-S01zk", customerData["CustomerID"].Value);
			PlayerPrefs.SetString("ASDFLKJASFD2321-S03zk", customerData["PlatformUserID"].Value);
			PlayerPrefs.SetString("ASDFLKJASFD2321-S04zk", customerData["PlatformUserName"].Value);
			PlayerPrefs.SetString("ASDFLKJASFD2321-S05zk", customerData["Language"].Value);
			PlayerPrefs.SetString("ASDFLKJASFD2321-S06zk", customerData["Registered"].Value);
			PlayerPrefs.SetString("234asdf2143sadfb1", customerData["FacebookID"].Value);

			JSONNode sessionid = jsonNode["SessionID"];

			// The stored session ID makes the next StartBackendSync take the "authenticate" path.
			if(sessionid != null) {
				Util.DebugLog("###setupBackendAccountForThisDeviceCallback SessionID received");
				PlayerPrefs.SetString("ASDFLKJASFD2321-O1000zk", sessionid.Value);
			}
		}
	}
}
