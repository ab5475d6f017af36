/*
 * Drives the animated pack-opening scene as a phase machine. DrawPackOpeningScreen switches to the
 * pack scene, and PackSceneLoaded links scene objects and runs the first step. Each later call to
 * PerformPackOpeningStep either runs the queued phase or, while that phase's animation is still
 * playing, sets skip flags on the animators. The Done* callbacks and Update, which polls the game
 * manager for pack data, mark phases finished through RequestPackOpeningStep, carrying control
 * from pack ripping through data retrieval, card reveals and the summary back to the menu or
 * arena. SetupPackCards turns the pack data into a PackCardData list that ShowNextCard walks from
 * its end, building each card one step ahead and handing it to the podium, progress bar and
 * effects code. The fields are shared state across these calls, so the resets in
 * DrawPackOpeningScreen and the phase reset at the end matter for the next opening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerFunctions;

public class PackOpening : MonoBehaviour {

    /// <summary>
    /// Each case in PerformPackOpeningStep names its successor explicitly, so the flow does not
    /// follow the enum order. INITIAL_SETUP must stay first, because the default value of nextPhase
    /// is what the first run step executes.
    /// </summary>
    private enum OpeningPhase {INITIAL_SETUP, PACK_OPENING, GET_DATA, CARDS, LAST_CARD, SUMMARY, END, FINISHED};
    private OpeningPhase currentPhase;
    /// <summary>
    /// The phase whose work runs the next time PerformPackOpeningStep is called while
    /// currentPhaseFinished is true.
    /// </summary>
    private OpeningPhase nextPhase;
    /// <summary>
    /// Selects the branch of PerformPackOpeningStep. True means run nextPhase; false means a call
    /// is treated as a tap that skips or advances the running animation. It is set by
    /// OpeningPhaseComplete and RequestPackOpeningStep and cleared when the run branch starts.
    /// </summary>
    private bool currentPhaseFinished;

    /// <summary>
    /// Kind of reward a card represents; PackCardData.amount is read differently for each kind.
    /// </summary>
    private enum CardType {CASH, COINS, MANAGER_CARD, XP, NEW_PLAYER};

    /// <summary>
    /// Set by DoneOpeningPack, DoneShowingSummary and DoneShowingCard when their animations end.
    /// While one is false, a tap in the matching phase sets skip flags instead of advancing.
    /// </summary>
    bool packDoneOpening, summaryDoneShowing, cardDoneShowing;
    int packLevel;
    /// <summary>
    /// Number on the card counter: it starts at the reward count and drops by one per card
    /// revealed.
    /// </summary>
    int cardsRemainingVisual;
    /// <summary>
    /// Makes the first PackSceneLoaded call after creation do nothing but return true.
    /// </summary>
    bool firstLoad = true;
    /// <summary>
    /// True for the initial pack. In that case every player in gameData becomes a card, Update does
    /// not wait on packReady, the intro texts are shown and a tutorial game starts at the end.
    /// </summary>
    bool startingPack;

    /// <summary>
    /// Counts ShowNextCard steps. It is incremented twice on the first call, so after k reveals it
    /// equals k+1, and reaching packContents.Count + 1 ends the card phase.
    /// </summary>
    int cardsShownCount = 0;
    /// <summary>
    /// Index into packData.levelProgressPlayersCount for the XP card being drawn. It starts at the
    /// number of XP cards and is decremented before each use, which matches the reverse order in
    /// which XP cards are revealed.
    /// </summary>
    int progressBarNum = 0;

    Animator sceneAnimator, packAnimator;
    Transform nextCardAnchor, currentCardAnchor, prevCardAnchor, packAnchor, playerAnchor, prevPlayerAnchor, podiumModel, cardDataCanvas, summaryCanvas;
    /// <summary>
    /// Rewards in build order; ShowNextCard reveals them from the last entry to the first.
    /// </summary>
    List<PackCardData> packContents;
    /// <summary>
    /// Copies made by SetupPodiumMaterials so that colour changes apply to this scene's podium and
    /// counter renderers.
    /// </summary>
    Material podiumWhite, podiumGlow, podiumBase, cardCounterMat;

    GameManager gameManager;
    MenuSceneChanger sceneChanger;
    GameData gameData;

    GameObject sceneManager, currentPlayerGenerated, prevPlayerGenerated, cardCounterObject, cardStarObject, datapackText, newPackText;
    Transform cashAnchor, coinAnchor, arrowAnchor;
    ParticleSystem confetti, fireworks, fireworkBursts, newCardBurst;
    
    public GameObject cashCardObjectPrefab, creditsCardObjectPrefab, managerCardObjectPrefab, playerCardObjectPrefab, cardProgressBarPrefab;
    /// <summary>
    /// Card back sprites. Player cards use the index from PlayerFunctions.GetPlayerCardType; cash
    /// and coin cards use index 5.
    /// </summary>
    public Sprite[] cardBackImages;

    /// <summary>
    /// Entry i holds the card built from packContents[Count - 1 - i]. The array is sized to the
    /// reward count, and DrawPackOpeningSummary relies on this pairing.
    /// </summary>
    private GameObject[] packCardObjects;
    /// <summary>
    /// Created on first use by DrawCardProgressBar and reused for every later card.
    /// </summary>
    private GameObject progressBar;
    private PlayerModelGenerator playerGen;

    private Text cardCounterText;
    private GameObject cardCounterSpinner;
    /// <summary>
    /// Stops the spinner from being activated again each frame while waiting; SetupPackCards clears
    /// it when it hides the spinner.
    /// </summary>
    private bool counterSpinnerShown = false;

    /// <summary>
    /// Animators of the summary cards placed so far. DrawPackOpeningSummary fills this list, and a
    /// tap during the summary tells every one of them to skip.
    /// </summary>
    List<Animator> summaryCardAnimators;

    int cardRarity;
    /// <summary>
    /// Set true only for NEW_PLAYER cards in PerformCardTypeAnimations. It gates the effects in
    /// DoneShowingCard, and PlayNewCardEffects clears it.
    /// </summary>
    bool isNewCard;
    /// <summary>
    /// Hex colour of the last new-player card revealed; PlayNewCardEffects uses it to tint the
    /// particles.
    /// </summary>
    string cardColour = "000000";

    void Start(){
        // GameManager comes from this same GameObject. SetupPackCards reads gameManager.gameData
        // again instead of relying on the reference cached here.
        gameManager      = GetComponent<GameManager> ();
        gameData         = gameManager.gameData;
    }

    void Update(){
        // Polls every frame, but only during GET_DATA. The starting pack advances at once; any
        // other pack waits for gameManager.packReady, and a success value of 0 returns to the menu
        // instead. Each RequestPackOpeningStep here runs the CARDS step, which moves currentPhase
        // off GET_DATA, so the poll fires once.
        if (currentPhase == OpeningPhase.GET_DATA) {
            if (startingPack) {
                RequestPackOpeningStep ();
            } else { //check if gamedata is ready yet, display spinner if it isn't
                if (gameManager.packReady) {
                    if(gameManager.gameData.success == 0){
                        Util.DebugLog("gameData.success returned 0 during the pack opening, returned to main menu to prevent softlock.");
                        ReturnToMainMenu();
                    }else{
                        RequestPackOpeningStep ();
                    }
                } else if(!counterSpinnerShown){
                    cardCounterSpinner.SetActive (true);
                    counterSpinnerShown = true;
                }
            } 
        } 
    }

    public void DrawPackOpeningScreen(int level, bool initialPack = false){
        // Resets the per-opening counters and flags; PackSceneLoaded continues setup once the pack
        // scene is up. Swipe stays disabled until ReturnToMainMenu or the non-arena FINISHED step
        // re-enables it.
        packLevel = level;
        startingPack = initialPack;
        currentPhaseFinished = false;
        cardDoneShowing = false;
        packDoneOpening = false;
        cardsRemainingVisual = 0;
        cardsShownCount = 0;
        progressBarNum = 0;

        GameObject.Find ("TouchInput").GetComponent<MobileInput>().SetSwipeState (false);

        // Fetched on first use from this GameObject; ReturnToMainMenu and the FINISHED step reuse
        // it.
        if (sceneChanger == null)
            sceneChanger = transform.GetComponent<MenuSceneChanger>();
        sceneChanger.DisableMenuEventSystem ();
        sceneChanger.ChangeToPackScene ();
    }

    /// <summary>
    /// Leaves the opening early, as Update does when the pack request fails. It resets the phases
    /// so the next opening starts from INITIAL_SETUP, and setting currentPhase to FINISHED also
    /// stops Update's polling.
    /// </summary>
    public void ReturnToMainMenu(){
        GameObject.Find ("TouchInput").GetComponent<MobileInput>().SetSwipeState (true);
        if (gameManager.isInWayOfArena) {
            gameManager.useLastArenaLevelWayOfAreana = true;
            gameManager.clickBlockToggle = false;
            gameManager.ClickBlocker.gameObject.SetActive (true);
            gotoWayOfArena.instance.goToWayofArena ();
        } else {
            sceneChanger.ChangeToMenuScene (MenuSceneChanger.SceneSource.PACK_SCENE);
        }
        currentPhase = OpeningPhase.FINISHED;
        nextPhase = OpeningPhase.INITIAL_SETUP;
    }

    /// <summary>
    /// The first call after creation only clears firstLoad and returns true. Every later call links
    /// scene objects, colours the podium and counter for packLevel, runs INITIAL_SETUP, starts the
    /// scene animation and returns false.
    /// </summary>
    public bool PackSceneLoaded(){
        if (firstLoad) {
            firstLoad = false;
            return true;
        } else {
            SetupObjectLinks ();  
            SetupPodiumMaterials();

            // Index 1 of the pair is used both for the podium base and for the card counter.
            Color[] podiumColours = SelectPackPodiumColour();
            ChangePodiumColour(podiumColours);
            ChangeCardCounterColour(podiumColours[1]);

            // Marks the phase finished so the following call takes the run branch and executes
            // nextPhase. ReturnToMainMenu and the FINISHED step both leave nextPhase at
            // INITIAL_SETUP.
            OpeningPhaseComplete();
            currentPhase = OpeningPhase.INITIAL_SETUP;
            // INITIAL_SETUP calls OpeningPhaseComplete itself, so the next call runs PACK_OPENING
            // directly.
            PerformPackOpeningStep ();
            sceneAnimator.SetTrigger ("SceneLoaded");

            if (startingPack) {
                datapackText.SetActive (true);
                datapackText.GetComponent<Text> ().text = Translation.GetText("default-datapack-loaded");
                newPackText.SetActive (true);
                newPackText.GetComponent<Text> ().text = Translation.GetText("welcome-open-pack");
            }
            return false;
        }
    }

    /// <summary>
    /// Reports completion to gameManager; it is called from the FINISHED step.
    /// </summary>
    public void FinishedOpeningPack(){
        gameManager.FinishOpeningPack ();
    }

    /// <summary>
    /// Every lookup is by object name or child index in the loaded pack scene, so renaming or
    /// reordering those objects breaks these links. It must run after the pack scene loads and
    /// before any other method here touches the scene.
    /// </summary>
    public void SetupObjectLinks(){
        GameObject animatedPieces = GameObject.Find ("AnimatedPieces");                                                                  Transform podium = GameObject.Find ("Podium").transform;
        sceneAnimator = animatedPieces.GetComponent<Animator>();
        // The anchors' first children are the actual parents. Cards are instantiated under the
        // next anchor, moved to the current anchor to be revealed, and then moved to the previous
        // anchor.
        nextCardAnchor = GameObject.Find ("NextCardAnchor").transform.GetChild(0);
        currentCardAnchor = GameObject.Find ("CurrentCardAnchor").transform.GetChild(0);
        prevCardAnchor = GameObject.Find ("PreviousCardAnchor").transform.GetChild(0);                                                     packAnchor = GameObject.Find("PackAnchor").transform;
        packAnimator = packAnchor.GetChild(0).GetComponent<Animator> ();
        playerGen = GameObject.Find ("PlayerGenerator").GetComponent<PlayerModelGenerator>();
        playerAnchor = podium.Find("PlayerAnchor");
        prevPlayerAnchor = podium.Find("PrevPlayerAnchor");
        podiumModel = podium.Find("PodiumBase");
        cardDataCanvas = GameObject.Find ("CardDataBox").transform.GetChild(0);
        cardCounterObject = animatedPieces.transform.Find ("CardCountBox").gameObject;
        // The counter text and the spinner are the first and second children of the counter box's
        // first child.
        cardCounterText = cardCounterObject.transform.GetChild (0).GetChild (0).GetComponent<Text>();
        cardCounterSpinner = cardCounterObject.transform.GetChild(0).GetChild(1).gameObject;
        cardStarObject = animatedPieces.transform.Find ("NewCardStar").gameObject;
        summaryCanvas = animatedPieces.transform.Find ("SummaryCanvas");
        // Children 2 and 3 of the summary canvas are the intro texts shown only for the starting
        // pack.
        datapackText = summaryCanvas.GetChild (2).gameObject;
        newPackText = summaryCanvas.GetChild (3).gameObject;
        cashAnchor = animatedPieces.transform.Find ("CashAnchor");
        coinAnchor = animatedPieces.transform.Find ("CoinAnchor");
        arrowAnchor = animatedPieces.transform.Find ("ArrowAnchor");
        confetti = GameObject.Find ("Ground").transform.Find ("Confetti").GetComponent<ParticleSystem> ();
        fireworks = GameObject.Find ("Ground").transform.Find ("Fireworks").GetComponent<ParticleSystem> ();
        fireworkBursts = GameObject.Find ("Ground").transform.Find ("Fireworks/FireworkBursts").GetComponent<ParticleSystem> ();
        newCardBurst = GameObject.Find ("CurrentCardAnchor").transform.Find("NewCardBurst").GetComponent<ParticleSystem> ();
    }

    public void SetupCardPackAppearance(){
        Transform packModel = packAnchor.GetChild(0).Find("PackModel");
        // The pack model's material is chosen from packLevel.
        packModel.GetComponent<PackAppearance>().LoadPackMaterial(packLevel);
    }

    /// <summary>
    /// Builds packContents from gameData.packData in a fixed order: new players, XP cards, one coin
    /// card, one cash card and one manager card. Each loop pass adds at most one card, while the
    /// counter and packCardObjects are sized to rewards. Example: 2 new players, 1 XP player, a
    /// credit bonus of 500 and rewardCount 4 give [NEW, NEW, XP, COINS 500]. These are revealed as
    /// coins, XP, then the two new players.
    /// </summary>
    public void SetupPackCards(bool initialPack = false){        
        packContents = new List<PackCardData> ();
        summaryCardAnimators = new List<Animator>();
        gameData = gameManager.gameData;
        
        int playerCardsLeftToAdd = gameData.packData.addedPlayersNum;
        int rewards = gameData.packData.rewardCount;

        // For the starting pack every player ID becomes a new-player card, and the reward count
        // equals the number of IDs.
        if (initialPack) {
            playerCardsLeftToAdd = gameData.playerDataIDs.Length;
            rewards = playerCardsLeftToAdd;
        }


        int levelProgressPlayersLeftToAdd = gameData.packData.levelProgressPlayersNum;
        int levelProgressIndex = 0;       
        progressBarNum = gameData.packData.levelProgressPlayersNum;
        int indexInPlayerData = 0;
       
        int xpToAdd = 0;

        int creditBonusLeftToAdd = gameData.packData.CreditBonus;
        int cashBonusLeftToAdd = gameData.packData.CashBonus;
        int managerCardLeftToAdd = gameData.packData.addedManagerCard;

        for(int i = 0;i < rewards;i++){  
            // Counting down takes new players from the end of their source array. For the starting
            // pack playerData[Length-1] is added first, so reverse reveal shows playerData[0]
            // first within that group.
            if (playerCardsLeftToAdd > 0) {
                playerCardsLeftToAdd--;

                if(initialPack){
                    indexInPlayerData = playerCardsLeftToAdd;
                }else{
                    // Looks up the ID's position in playerDataIDs and uses it as the index into
                    // playerData, treating the two arrays as parallel.
                    indexInPlayerData = System.Array.IndexOf (gameData.playerDataIDs, gameData.packData.addedPlayers [playerCardsLeftToAdd]);
                }                

                PlayerData playerData = gameData.playerData [indexInPlayerData];
                packContents.Add(new PackCardData (CardType.NEW_PLAYER, 0, playerData));
            } else if (levelProgressPlayersLeftToAdd > 0) {
                levelProgressPlayersLeftToAdd--;
                // levelProgressIndex runs 1, 2, … up to levelProgressPlayersNum, so index - 1
                // walks levelProgressPlayers and levelProgressPlayersCount from the start. With 3
                // XP players, indices 0, 1 and 2 are used.
                levelProgressIndex = gameData.packData.levelProgressPlayersNum - levelProgressPlayersLeftToAdd;
                indexInPlayerData = System.Array.IndexOf (gameData.playerDataIDs, gameData.packData.levelProgressPlayers [levelProgressIndex-1]);
                PlayerData playerData = gameData.playerData [indexInPlayerData];
                xpToAdd = gameData.packData.levelProgressPlayersCount [levelProgressIndex-1];
                packContents.Add(new PackCardData (CardType.XP, xpToAdd, playerData));
            } else if (creditBonusLeftToAdd > 0) {
                // The card carries the whole bonus, and zeroing the remainder means only one coin
                // card is added however many passes remain.
                packContents.Add(new PackCardData (CardType.COINS, creditBonusLeftToAdd));
                creditBonusLeftToAdd = 0;
            } else if (cashBonusLeftToAdd > 0) {
                packContents.Add(new PackCardData (CardType.CASH, cashBonusLeftToAdd));
                cashBonusLeftToAdd = 0;
            } else if (managerCardLeftToAdd > 0) {
                // For manager cards, amount is the manager card ID that GenerateCard and
                // DrawCardProgressBar match against clubData.managerCardData.
                packContents.Add(new PackCardData (CardType.MANAGER_CARD, managerCardLeftToAdd));
                managerCardLeftToAdd = 0;
            }
        }

        // A success value of 7 grants one achievement. Club sizes of 50, 80 and 106 players unlock
        // three nested tiers, and each tier implies the ones below it.
        if(gameData.success == 7){
            gameManager.AchievementAchieved(Achievement.type.UltimatePack);
        }
        if (gameData.clubData.numPlayers >= 50) {
            gameManager.AchievementAchieved (Achievement.type.Collector);
            if (gameData.clubData.numPlayers >= 80) {
                gameManager.AchievementAchieved (Achievement.type.VeteranCollector);
                if (gameData.clubData.numPlayers >= 106) {
                    gameManager.AchievementAchieved (Achievement.type.SuperCollector);
                }
            }
        }

        // The array and counter use the reward count, not the number of entries actually added.
        packCardObjects = new GameObject[rewards];
        cardsRemainingVisual = rewards;
        cardCounterText.text = cardsRemainingVisual.ToString();

        if (counterSpinnerShown) {
            cardCounterSpinner.SetActive (false);
            counterSpinnerShown = false;
        }

        Util.DebugLog("Done generating players");
    }

    /// <summary>
    /// Single entry point for advancing or skipping. With currentPhaseFinished set, it runs the
    /// work for nextPhase, makes that phase current and queues the successor the case chose.
    /// Otherwise the call is a tap during the running phase: in CARDS it reveals the next card once
    /// the current one is done, and in other phases it asks the animators to skip.
    /// </summary>
    public void PerformPackOpeningStep(){        
        OpeningPhase upcomingPhase = OpeningPhase.INITIAL_SETUP;

        if (currentPhaseFinished) { //process completed animations
            currentPhaseFinished = false;
            switch (nextPhase) {
            // INITIAL_SETUP finishes at once, so PACK_OPENING runs on the next call without
            // waiting for an animation.
            case OpeningPhase.INITIAL_SETUP: 
                SetupCardPackAppearance ();
                OpeningPhaseComplete ();
                upcomingPhase = OpeningPhase.PACK_OPENING;
                break;
            // Starts the rip animation. DoneOpeningPack reports its end and runs the GET_DATA
            // step.
            case OpeningPhase.PACK_OPENING:                
                if (startingPack) {
                    datapackText.SetActive (false);
                    newPackText.SetActive (false);
                }
                sceneAnimator.SetTrigger ("Reposition");
                packAnimator.SetTrigger ("RipOpen");      
                gameManager.PlayClip(gameManager.mac.PackRipping, true);
                cardCounterObject.SetActive (true);
                packDoneOpening = false;
                upcomingPhase = OpeningPhase.GET_DATA;
                break;
            // Running this case only queues CARDS; Update triggers the CARDS step once the data is
            // ready.
            case OpeningPhase.GET_DATA:
                //wait till we've got the card data (may need to wait) - invoked by Update
                upcomingPhase = OpeningPhase.CARDS;     
                break;
            // Builds the card list and reveals the first card. After this, taps use the else
            // branch until ShowNextCard, after the last card, completes the phase and calls back
            // in to run SUMMARY.
            case OpeningPhase.CARDS: 
                SetupPackCards (startingPack);
                ShowNextCard ();
                upcomingPhase = OpeningPhase.SUMMARY;
                break;
            // Starts the summary animation; DoneShowingSummary marks it finished and runs END.
            case OpeningPhase.SUMMARY:  
                sceneAnimator.SetLayerWeight (1, 0f);
                sceneAnimator.SetTrigger ("Summary");
                summaryDoneShowing = false;
                upcomingPhase = OpeningPhase.END;
                break;
            // END only marks the phase finished, so the summary stays on screen until one more
            // call runs FINISHED.
            case OpeningPhase.END:               
                OpeningPhaseComplete ();
                upcomingPhase = OpeningPhase.FINISHED; 
                break;
            // This case sets no successor, so nextPhase falls back to upcomingPhase's starting
            // value of INITIAL_SETUP, ready for the next opening.
            case OpeningPhase.FINISHED:     
                FinishedOpeningPack ();         
                // In the arena flow the menu scene is still requested before going to the arena,
                // and swipe stays disabled. Otherwise swipe is re-enabled.
                if (gameManager.isInWayOfArena) { 
                    gameManager.clickBlockToggle = true;
                    sceneChanger.ChangeToMenuScene(MenuSceneChanger.SceneSource.PACK_SCENE);
                    gameManager.useLastArenaLevelWayOfAreana = true;
                    gameManager.clickBlockToggle = false;
                    gameManager.ClickBlocker.gameObject.SetActive (true);
                    gotoWayOfArena.instance.goToWayofArena ();
                    GameObject.Find ("TouchInput").GetComponent<MobileInput>().SetSwipeState (false);
                } else { //Return to main menu scene
                    sceneChanger.ChangeToMenuScene(MenuSceneChanger.SceneSource.PACK_SCENE);
                    GameObject.Find ("TouchInput").GetComponent<MobileInput>().SetSwipeState (true);
                }

                // Only after the starting pack is a tutorial match started through the Multiplayer
                // object.
                if(startingPack){
                    PhotonMultiplayer photon = GameObject.Find ("Multiplayer").GetComponent<PhotonMultiplayer>();
                    photon.StartTutorialGame(0, 0);
                }

                break;
            default: upcomingPhase = OpeningPhase.FINISHED; break;
            }
            currentPhase = nextPhase;
            nextPhase = upcomingPhase;
        } else { //trigger next set of animations            
            // cardDoneShowing is set by DoneShowingCard. A tap before then sets SkipReveal, which
            // DoneShowingCard clears.
            if (currentPhase == OpeningPhase.CARDS) {  
                if (cardDoneShowing) {     
                    cardDoneShowing = false;
                    ShowNextCard ();
                } else {
                    sceneAnimator.SetBool ("SkipReveal", true);
                }
            } 
            else if (currentPhase == OpeningPhase.PACK_OPENING) {  
                // Both skip flags are cleared or consumed when DoneOpeningPack runs.
                if (!packDoneOpening) {
                    sceneAnimator.SetBool ("SkipReposition", true);
                    packAnimator.SetTrigger ("SkipRipping");
                }
            } 
            else if (currentPhase == OpeningPhase.SUMMARY) {  
                // DoneShowingSummary clears SkipSummary; the per-card Skip flags are left set.
                if (!summaryDoneShowing) {
                    sceneAnimator.SetBool ("SkipSummary", true);
                    for (int i = 0; i < summaryCardAnimators.Count; i++) {
                        summaryCardAnimators [i].SetBool ("Skip", true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reveals cards from the end of packContents. At step k (cardsShownCount, which is 2 on the
    /// second call) it moves packCardObjects[k-1], built one step earlier, to the current anchor.
    /// It then builds packCardObjects[k] unless k equals Count and moves packCardObjects[k-2] away.
    /// With 3 cards: call 1 shows entry 2 and builds entry 1; call 2 shows entry 1 and builds entry
    /// 0; call 3 shows entry 0; call 4 ends the phase.
    /// </summary>
    public void ShowNextCard(){
        // lastListIndex is the entry to build ahead, and currentIndex is the entry whose card is
        // revealed. On the last reveal lastListIndex is -1 and is not read.
        int lastListIndex = packContents.Count - (cardsShownCount + 1);
        int currentIndex = packContents.Count - cardsShownCount;

        //check if we're finished showing cards
        if (cardsShownCount == packContents.Count + 1) {
            // Completing and stepping from here runs the SUMMARY case from inside the tap handler.
            OpeningPhaseComplete ();
            PerformPackOpeningStep ();
        } else {       
            PackCardData currentCardData = null;

            if (cardsShownCount < packContents.Count) { 
                currentCardData = packContents[lastListIndex];
            }

            // The first call reveals one card, builds the next, and increments cardsShownCount
            // here as well as at the end, so the next call starts at 2.
            if (cardsShownCount == 0) {                
                //add first card to the screen
                packCardObjects [cardsShownCount] = GenerateCard (currentCardData);
                MoveCardToShownState (packCardObjects [cardsShownCount], packContents[lastListIndex]);
                cardsShownCount++;

                if (packContents.Count > 1) {
                    //add second card to the back of the screen
                    lastListIndex = packContents.Count - (cardsShownCount + 1);
                    PackCardData lastCardData = packContents [lastListIndex];
                    packCardObjects [cardsShownCount] = GenerateCard (lastCardData);
                }   
            }else if (packContents.Count != 1) {
                if (cardsShownCount != packContents.Count) {
                    //move new card to the back of the screen
                    packCardObjects [cardsShownCount] = GenerateCard (currentCardData);
                }
                //move next card to the front of the screen
                MoveCardToShownState (packCardObjects [cardsShownCount-1], packContents[currentIndex]);               
                // The card two steps back is the one previously at the current anchor. Moving it
                // out leaves the newly shown card as that anchor's only child, which ShowCardBack
                // relies on.
                if (cardsShownCount > 1) {
                    //move last card off the back of the screen
                    RemoveCardFromScreen (packCardObjects [cardsShownCount-2].gameObject);
                }
            } 

            // Runs for each reveal but not for the completion call, so the counter reaches 0 on
            // the last card.
            cardsRemainingVisual--;
            cardCounterText.text = cardsRemainingVisual.ToString();
        }

        cardsShownCount++;
    }

    /// <summary>
    /// Every card is instantiated under nextCardAnchor with local placement. XP cards also refresh
    /// the matching tactics or squad card held by gameManager with the new progress and PlayerData.
    /// A manager card whose ID has no match keeps the prefab's default content.
    /// </summary>
    GameObject GenerateCard(PackCardData cardData){ //create a card object with the specified content in its canvas
        GameObject cardObject = null;
        switch (cardData.type) {
            case CardType.CASH: 
                cardObject = Instantiate(cashCardObjectPrefab, nextCardAnchor, false);
                RectTransform rt = cardObject.transform.GetComponent<RectTransform>();
                SetCardBackAppearance(cardObject);
                break;
            case CardType.COINS: 
                cardObject = Instantiate(creditsCardObjectPrefab, nextCardAnchor, false);
                rt = cardObject.transform.GetComponent<RectTransform>();
                SetCardBackAppearance(cardObject);
                break;
            case CardType.MANAGER_CARD:
                cardObject = Instantiate(managerCardObjectPrefab, nextCardAnchor, false);
                rt = cardObject.transform.GetComponent<RectTransform>();
                // The first managerCardData entry whose ID equals amount fills the card. Mask
                // interaction is turned off on the background and every shadow sprite.
                for(int i=0; i<gameData.clubData.managerCardData.Length; i++){
                    if(gameData.clubData.managerCardData[i].managerCardID == cardData.amount){

                        cardObject.transform.Find("CardTemplate-Background").GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                        cardObject.transform.Find("CardTemplate-Background/Shadows/CardBackImage").GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                        cardObject.transform.Find("CardTemplate-Background/Shadows/Shadow1").GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                        cardObject.transform.Find("CardTemplate-Background/Shadows/Shadow2").GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                        cardObject.transform.Find("CardTemplate-Background/Shadows/Shadow3").GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                        cardObject.transform.Find("CardTemplate-Background/Shadows/Shadow4").GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;

                        cardObject.transform.Find("CardTemplate-Name").GetComponent<Text>().text = Util.GetmanagerCardName(gameData.clubData.managerCardData[i].managerCardDataTypeID, gameData.clubData.managerCardData[i].managerCardType);
                        cardObject.transform.Find ("CardTemplate-ImagePosition/CardTemplate-Position").GetComponent<Text> ().text = "x" + gameData.clubData.managerCardData [i].managerCardNumUses.ToString ();                    cardObject.transform.Find("CardTemplate-Description").GetComponent<Text>().text = Util.getManagerCardDescription(gameData.clubData.managerCardData[i].managerCardDataTypeID, gameData.clubData.managerCardData[i].managerCardBoost);
                        cardObject.transform.Find("CardTemplate-Level").GetComponent<Text>().text = Translation.GetText("level-short")+gameData.clubData.managerCardData[i].managerCardLevel;
                        cardObject.transform.Find("CardTemplate-PlayerType").GetComponent<Text>().text = Util.getManagerCardPlayers(gameData.clubData.managerCardData[i].managerCardDataTypeID, gameData.clubData.managerCardData[i].managerCardPlayerCardType-1);
                        cardObject.transform.Find("CardTemplate-Background").GetComponent<CardImageController>().LoadManagerCardTypeFrontImage(gameData.clubData.managerCardData[i].managerCardType);
                        cardObject.transform.Find("CardTemplate-Image").GetComponent<CardImageController>().LoadManagerCardTypeImage(gameData.clubData.managerCardData[i].managerCardDataTypeID);
                        break;
                    }
                }
                break;
            case CardType.XP: 
                cardObject = Instantiate(playerCardObjectPrefab, nextCardAnchor, false);
                rt = cardObject.transform.GetComponent<RectTransform>();
                cardObject.GetComponent<PlayerCard>().PlayerData = cardData.player;
                cardObject.GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.PackPlayer, false);

                SetCardBackAppearance(cardData.player, cardObject);
                string cardSquadName = "squad" + cardData.player.playerDataID.ToString();
                
                // Lineup membership decides which spawned card to refresh. Tactics cards are named
                // "tactics" plus the ID and use the small progress bar; squad cards are named
                // "squad" plus the ID and use the large one.
                int tacticsCardIndex = System.Array.IndexOf(gameData.tacticsData.lineup, cardData.player.playerDataID);
                if(tacticsCardIndex >= 0){ //player is in your tactics card
                    
                    for(int i = 0; i < gameManager.spawnedTacticsCards.Count; i++){
                        if (gameManager.spawnedTacticsCards [i].name == ("tactics" + cardData.player.playerDataID.ToString ())) {
                            gameManager.spawnedTacticsCards [i].transform.Find ("CardTemplate-ProgressBar").Find ("CardTemplateProgressBarSmall(Clone)").Find ("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController> ().fillProgressBar (cardData.player.level, cardData.player.rating, cardData.player.levelProgress, cardData.player.retired, true);
                            gameManager.spawnedTacticsCards [i].GetComponent<PlayerCard>().PlayerData = cardData.player;
                            break;
                        }
                    }
                    
                } else {
                    for (int i = 0; i < gameManager.spawnedPlayerCards.Count; i++) {
                        if (gameManager.spawnedPlayerCards [i].name == cardSquadName) {
                            gameManager.spawnedPlayerCards [i].transform.Find ("CardTemplate-ProgressBar").Find ("CardTemplateProgressBar(Clone)").Find ("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController> ().fillProgressBar (cardData.player.level, cardData.player.rating, cardData.player.levelProgress, cardData.player.retired, false);
                            gameManager.spawnedPlayerCards [i].GetComponent<PlayerCard>().PlayerData = cardData.player;
                            break;
                        }
                    }
                }
                
                break;
            case CardType.NEW_PLAYER: 
                cardObject = Instantiate(playerCardObjectPrefab, nextCardAnchor, false);
                rt = cardObject.transform.GetComponent<RectTransform>();
                cardObject.GetComponent<PlayerCard>().PlayerData = cardData.player;
                cardObject.GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.PackPlayer, false);

                SetCardBackAppearance(cardData.player, cardObject);
                // New-player cards hide the level text and show the NewCard badge with the
                // translated text in upper case.
                cardObject.transform.Find ("CardTemplate-Level").GetComponent<Text>().enabled = false;
                cardObject.transform.Find ("NewCard").gameObject.SetActive(true);
                cardObject.transform.Find ("NewCard").Find ("NewCardText").GetComponent<Text>().text = Translation.GetText("new-card").ToUpper();                
                gameManager.addPlayerToSpawnedArray(cardData.player.playerDataID, true);                

                break;

        }
        return cardObject;
    }

    /// <summary>
    /// Picks the back sprite from the rarity derived from rating. Every SpriteRenderer under
    /// Shadows, including CardBackImage, gets the same sprite.
    /// </summary>
    void SetCardBackAppearance(PlayerData data, GameObject card){        
        int playerCardType = PlayerFunctions.GetPlayerCardType(data.rating, "N");
        Transform cardBg = card.transform.Find("CardTemplate-Background");
        SpriteRenderer[] shadows = cardBg.Find ("Shadows").GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0; i < shadows.Length; i++){
            shadows[i].sprite = cardBackImages[playerCardType];
        }
    }

    /// <summary>
    /// Cash and coin cards all use cardBackImages[5].
    /// </summary>
    void SetCardBackAppearance(GameObject card){        
        Transform cardBg = card.transform.Find("CardTemplate-Background");
        SpriteRenderer[] shadows = cardBg.Find ("Shadows").GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0; i < shadows.Length; i++){
            shadows[i].sprite = cardBackImages[5];
        }
    }

    /// <summary>
    /// Runs when a card reaches the current anchor. It bounces and recolours the podium, shows the
    /// icon or podium player for the card type, sets HideCard, and fires PullCard for every type.
    /// Only NEW_PLAYER sets isNewCard and the colour and rarity fields, and it hides the data box
    /// instead of drawing it.
    /// </summary>
    void PerformCardTypeAnimations(PackCardData cardData){        
        MakePodiumBounce ();
        ChangePodiumColour (SelectCardPodiumColour(cardData));
        switch (cardData.type) {
        case CardType.CASH:
            DrawCardProgressBar (cardData);
            cashAnchor.gameObject.SetActive (true);
            cashAnchor.GetComponent<Animator> ().SetTrigger("Show");           
            coinAnchor.gameObject.SetActive(false);
            arrowAnchor.gameObject.SetActive (false);
            sceneAnimator.SetBool ("HideCard", false);
            isNewCard = false;
            break;
        case CardType.COINS:
            DrawCardProgressBar (cardData);
            cashAnchor.gameObject.SetActive (false);
            coinAnchor.gameObject.SetActive (true);
            coinAnchor.GetComponent<Animator> ().SetTrigger ("Show");
            arrowAnchor.gameObject.SetActive (false);
            sceneAnimator.SetBool ("HideCard", false);
            isNewCard = false;
            break;
        case CardType.MANAGER_CARD:
            DrawCardProgressBar (cardData);
            cashAnchor.gameObject.SetActive (false);
            coinAnchor.gameObject.SetActive (false);
            arrowAnchor.gameObject.SetActive (true);
            arrowAnchor.GetComponent<Animator> ().SetTrigger ("Show");
            sceneAnimator.SetBool ("HideCard", false);
            isNewCard = false;
            break;
        case CardType.XP:
            DrawCardProgressBar (cardData);
            GeneratePodiumPlayer (cardData);
            currentPlayerGenerated.transform.GetChild (0).GetComponent<Animator> ().SetTrigger (string.Empty);//clear old triggers
            Animator playerAnimator = currentPlayerGenerated.transform.GetChild (0).GetComponent<Animator> ();
            playerAnimator.SetTrigger ("Stand");
            playerAnimator.SetLayerWeight (1, 1f);
            cashAnchor.gameObject.SetActive(false);
            coinAnchor.gameObject.SetActive(false);
            arrowAnchor.gameObject.SetActive(false);
            sceneAnimator.SetBool ("HideCard", false);
            isNewCard = false;
            break;
        case CardType.NEW_PLAYER: 
            GeneratePodiumPlayer (cardData);
            HideProgressBar ();
            // Unlike XP players, new players celebrate, with animator layer 1 weighted to zero.
            playerAnimator = currentPlayerGenerated.transform.GetChild (0).GetComponent<Animator> ();
            playerAnimator.SetTrigger ("Celebrate");
            playerAnimator.SetLayerWeight (1, 0f);
            cashAnchor.gameObject.SetActive(false);
            coinAnchor.gameObject.SetActive(false);
            arrowAnchor.gameObject.SetActive(false);
            cardColour = PlayerFunctions.GetPlayerCardColour (cardData.player.rating, "N");
            cardRarity = PlayerFunctions.GetPlayerCardType (cardData.player.rating, "N");
            sceneAnimator.SetBool ("HideCard", true);
            isNewCard = true;
            break;
        default: break;
        }
        sceneAnimator.SetTrigger ("PullCard");
    }

    /// <summary>
    /// Position ID 1 gets kit 0; every other player gets the club's first selected kit, with 0
    /// replaced by 1001. The previous podium player moves to prevPlayerAnchor and loses root
    /// motion. Both fields end up pointing at the new player, so that player is the one moved aside
    /// on the next call.
    /// </summary>
    void GeneratePodiumPlayer(PackCardData cardData){         
        int kitIndex = 1;
        if (cardData.player.positionID == 1) {
            kitIndex = 0;
        }
        else {
            kitIndex = gameManager.gameData.selectedClubKits [0];
            if (kitIndex == 0) {
                kitIndex = 1001;
            }
        }

        GameObject currentPlayer = playerGen.GeneratePlayer (cardData.player, kitIndex);
        currentPlayer.transform.SetParent (playerAnchor, false);

        Animator playerAnimator = currentPlayer.transform.GetChild (0).GetComponent<Animator> ();
        playerAnimator.applyRootMotion = true;
        // The animator controller is loaded from Resources by name on each call.
        playerAnimator.runtimeAnimatorController = Resources.Load("PackPlayerAnimations") as RuntimeAnimatorController;
        if (prevPlayerGenerated != null) {
            prevPlayerGenerated.transform.SetParent (prevPlayerAnchor, false);
            Animator prevPlayerAnimator = prevPlayerGenerated.transform.GetChild (0).GetComponent<Animator> ();
            prevPlayerAnimator.applyRootMotion = false;
        }
        currentPlayerGenerated = currentPlayer;
        prevPlayerGenerated = currentPlayerGenerated;
    }

    void SetupPodiumMaterials(){//Separate the materials for the podium, podium base, and card counter, so they can have their colours manipulated to change
        // Must run after SetupObjectLinks, because it reads podiumModel and cardCounterObject.
        podiumWhite = new Material (podiumModel.GetComponent<MeshRenderer>().materials[0]);
        podiumGlow = new Material (podiumModel.GetComponent<MeshRenderer> ().materials [1]);
        podiumBase = new Material (podiumModel.GetComponent<MeshRenderer> ().materials [2]);
        cardCounterMat = new Material (cardCounterObject.GetComponent<MeshRenderer> ().materials [0]);

        podiumModel.GetComponent<MeshRenderer> ().materials = new Material[]{ podiumWhite, podiumGlow, podiumBase};
        cardCounterObject.GetComponent<MeshRenderer>().materials = new Material[]{cardCounterMat};
    }

    /// <summary>
    /// Only the base material is tinted, with the second colour of the pair; the first colour is
    /// not used here.
    /// </summary>
    void ChangePodiumColour(Color[] colours){
        podiumBase.color = colours [1];
    }

    void ChangeCardCounterColour(Color colour){
        cardCounterMat.color = colour;
    }

    void MakePodiumBounce(){
        sceneAnimator.SetTrigger ("BouncePodium");
    }

    /// <summary>
    /// Called when the reveal ends. It turns the card face up, clears SkipReveal and lets the next
    /// tap reveal another card, and new-player effects wait until this point.
    /// </summary>
    public void DoneShowingCard(){        
        ShowCardBack (false);
        sceneAnimator.SetBool ("SkipReveal", false);
        cardDoneShowing = true;
        if (isNewCard) {
            PlayNewCardEffects ();
        }
    }

    /// <summary>
    /// Clears the skip flag and advances straight to GET_DATA without waiting for a tap.
    /// </summary>
    public void DoneOpeningPack(){        
        packDoneOpening = true;
        sceneAnimator.SetBool ("SkipReposition", false);
        RequestPackOpeningStep ();
    }

    /// <summary>
    /// Clears the skip flag and advances straight to END.
    /// </summary>
    public void DoneShowingSummary(){       
        summaryDoneShowing = true;
        sceneAnimator.SetBool ("SkipSummary", false);
        RequestPackOpeningStep ();
    }

    /// <summary>
    /// Reparenting with local placement puts the card in the reveal slot; the sound plays on every
    /// reveal.
    /// </summary>
    void MoveCardToShownState(GameObject cardObject, PackCardData cardData){
        cardObject.transform.SetParent (currentCardAnchor, false);
        PerformCardTypeAnimations (cardData);
        gameManager.PlayClip (gameManager.mac.Upgrade_02, true);
    }

    void RemoveCardFromScreen(GameObject cardObject){
        cardObject.transform.SetParent (prevCardAnchor, false);
    }

    public void OpeningPhaseComplete(){
        currentPhaseFinished = true;
    }

    /// <summary>
    /// Used by the Done* callbacks and Update to advance whatever the current skip state is.
    /// </summary>
    public void RequestPackOpeningStep(){
        currentPhaseFinished = true;
        PerformPackOpeningStep ();
    }

    /// <summary>
    /// Works on the first child of currentCardAnchor, so a card must already be placed there.
    /// Passing true raises the shadow sprites to sorting order 20, stops fireworks and hides the
    /// face; false restores order 0 and shows the face. With CardTemplate-ImagePosition present,
    /// one face set is toggled. Otherwise, with CardTemplate-Name present, the player face set is
    /// toggled and CardBackImage is set opposite to it. A card with neither only changes sorting
    /// order.
    /// </summary>
    public void ShowCardBack(bool show){
        Transform cardOnShow = currentCardAnchor.GetChild(0);
        Transform bgTransfrom = cardOnShow.Find ("CardTemplate-Background");
        Transform nameTransfrom = cardOnShow.Find ("CardTemplate-Name");
        Transform imagePosTransfrom = cardOnShow.Find ("CardTemplate-ImagePosition");
        Transform levelTransform = cardOnShow.Find("CardTemplate-Level");
        Transform imageTransfrom = cardOnShow.Find ("CardTemplate-Image");
        Transform posTransform = cardOnShow.Find("CardTemplate-Position");
        Transform progBarTransform = cardOnShow.Find("CardTemplate-ProgressBar");
        Transform abilityTransfrom = cardOnShow.Find ("Ability1");
        Transform newCardTransform = cardOnShow.Find ("NewCard");
        Transform playerTypeTransform = cardOnShow.Find ("CardTemplate-PlayerType");
        Transform imageCardsTransform = cardOnShow.Find("CardTemplate-ImageCards");
        Transform imagePositionTransform = cardOnShow.Find("CardTemplate-ImagePosition");
        Transform descriptionTransform = cardOnShow.Find ("CardTemplate-Description");

        Transform newCardText = null;
        // The NewCard child's first child is its text, toggled with the face.
        if(newCardTransform!=null){
            newCardText = cardOnShow.Find ("NewCard").GetChild (0);
        }

        int sortingOrder = 0;
        bool showFace = false;

        if (show) {
            sortingOrder = 20;
            fireworks.Stop ();

        } else {
            showFace = true;
        }

        SpriteRenderer[] shadowBg = bgTransfrom.Find ("Shadows").GetComponentsInChildren<SpriteRenderer> ();
        for (int i = 0; i < shadowBg.Length; i++) {
            shadowBg[i].sortingOrder = sortingOrder;
        }
        if (imagePosTransfrom != null) {
            nameTransfrom.gameObject.SetActive (showFace);
            imageTransfrom.gameObject.SetActive (showFace);
            playerTypeTransform.gameObject.SetActive (showFace);
            imageCardsTransform.gameObject.SetActive (showFace);
            imagePositionTransform.gameObject.SetActive (showFace);
            levelTransform.gameObject.SetActive (showFace);
            descriptionTransform.gameObject.SetActive (showFace);
        } else if (nameTransfrom != null) {
            nameTransfrom.gameObject.SetActive (showFace);
            levelTransform.gameObject.SetActive (showFace);
            imageTransfrom.gameObject.SetActive (showFace);
            posTransform.gameObject.SetActive (showFace);
            progBarTransform.gameObject.SetActive (showFace);
            if (abilityTransfrom != null) {
                abilityTransfrom.gameObject.SetActive (showFace);
            }
            if (newCardText != null) {
                newCardText.gameObject.SetActive (showFace);
            }
            cardOnShow.Find ("CardTemplate-Background/Shadows/CardBackImage").gameObject.SetActive (!showFace);
        }
    }

    /// <summary>
    /// Tints the burst particles with the last new-player colour, plays them, then clears isNewCard
    /// so they fire once per card. ShowCardBack(true) and the summary stop the fireworks.
    /// </summary>
    public void PlayNewCardEffects(){
        if (isNewCard) {
            fireworkBursts.startColor = Util.HexToColour (cardColour);
            newCardBurst.startColor = Util.HexToColour (cardColour);
            fireworks.Play ();
            newCardBurst.Play ();
            isNewCard = false;

        }
    }

    /// <summary>
    /// Fills the card data box for every type except NEW_PLAYER. Cash and coins show the club total
    /// counting up from its value before the bonus. A manager card hides the bar and shows a +1
    /// label. An XP card animates the level bar from the player's old progress.
    /// </summary>
    private void DrawCardProgressBar(PackCardData cardData){
        PlayerData cardPlayer = cardData.player;
        CardType cardType = cardData.type;
        cardDataCanvas.parent.gameObject.SetActive (true);

        Transform anchor = cardDataCanvas.Find ("ProgressBarAnchor");
        // The bar is created once under ProgressBarAnchor and reused.
        if (progressBar == null) {
            progressBar = Instantiate(cardProgressBarPrefab, anchor, false);
        }
        Transform progressBarTransform = progressBar.transform;
        Transform progressBarImage = progressBarTransform.Find ("CardTemplate-LevelOutterImage");
        Transform levelProgressText = progressBarTransform.Find ("CardTemplate-LevelProgress");
        Transform cashCreditsText = progressBarTransform.Find ("CashCreditText");
        progressBarTransform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);

        progressBar.gameObject.SetActive (true);

        switch (cardType) {
            case CardType.CASH:
                progressBarTransform.Find ("XPText").gameObject.SetActive (false);
                progressBarTransform.Find ("CashImage").gameObject.SetActive (true);
                progressBarTransform.Find ("CreditsImage").gameObject.SetActive (false);
                break;
            case CardType.COINS:
                progressBarTransform.Find ("XPText").gameObject.SetActive (false);
                progressBarTransform.Find ("CashImage").gameObject.SetActive (false);
                progressBarTransform.Find ("CreditsImage").gameObject.SetActive (true);
                break;
            case CardType.MANAGER_CARD:
                progressBar.gameObject.SetActive (false);
                break;
            case CardType.XP:
                progressBarTransform.Find ("XPText").gameObject.SetActive (true);
                progressBarTransform.Find ("CashImage").gameObject.SetActive (false);
                progressBarTransform.Find ("CreditsImage").gameObject.SetActive (false);
                progressBarTransform.Find ("XPText").GetComponent<Text> ().text = Translation.GetText ("string-xp");
                break;
        }
        progressBarImage.GetComponent<SpriteRenderer> ().sortingLayerName = "OverlayNoTopBar";
        progressBarImage.Find ("ProgressBarInner").GetComponent<SpriteRenderer> ().sortingLayerName = "OverlayNoTopBar";
        // Only XP cards reach this method with a player, so a null player means a cash, coin or
        // manager card.
        if (cardPlayer == null) {            
            cashCreditsText.gameObject.SetActive (true);
            progressBarImage.gameObject.SetActive (false);
            levelProgressText.gameObject.SetActive (false);
            cardDataCanvas.Find ("AddedAmount").GetComponent<Text> ().fontSize = 30;
            if (cardType == CardType.MANAGER_CARD) {//manager card case
                for (int i = 0; i < gameData.clubData.managerCardData.Length; i++) {//get manager object corresponding to the card's ID
                    if (gameData.clubData.managerCardData [i].managerCardID == cardData.amount) { 
                        cardDataCanvas.Find ("AddedAmount").GetComponent<Text> ().fontSize = 20;
                        cardDataCanvas.Find ("AddedAmount").GetComponent<Text> ().text = "+1 " + Translation.GetText ("ManagerCardInventoryTitle"); 
                    }
                }
            } else if (cardType == CardType.CASH) {//cash case
                // Example: cash 1500 with CashBonus 500 starts the text at 1000, animates it to
                // 1500 over one second and shows the 500 bonus in AddedAmount.
                cashCreditsText.GetComponent<Text> ().text = Util.NumberFormatter (gameData.clubData.cash - gameData.packData.CashBonus);
                StartCoroutine (gameManager.updateIntTextAnimation (1, gameData.clubData.cash - gameData.packData.CashBonus, gameData.clubData.cash, 1f, cashCreditsText.gameObject));
                cardDataCanvas.Find ("AddedAmount").GetComponent<Text> ().text = "+ " + Util.NumberFormatter (gameData.packData.CashBonus);
            } else {//credits case
                cashCreditsText.GetComponent<Text> ().text = Util.NumberFormatter (gameData.clubData.credits - gameData.packData.CreditBonus);
                StartCoroutine (gameManager.updateIntTextAnimation (1, gameData.clubData.credits - gameData.packData.CreditBonus, gameData.clubData.credits, 1f, cashCreditsText.gameObject));
                cardDataCanvas.Find ("AddedAmount").GetComponent<Text> ().text = "+ " + Util.NumberFormatter (gameData.packData.CreditBonus);
            }
        } else {            
            cashCreditsText.gameObject.SetActive (false);
            progressBarImage.gameObject.SetActive (true);
            levelProgressText.gameObject.SetActive (true);
            ProgressBarController controller = progressBarImage.GetComponent<ProgressBarController> ();
            int target = PlayerFunctions.GetLevelProgressTarget (cardPlayer.level, cardPlayer.rating);
            // Decremented before use, so the first XP card revealed, which is the last in
            // packContents, reads the last gain entry. Example: levelProgress 120 with a gain of
            // 30 draws the bar at 90 and transitions it to 120, with the goal taken from
            // GetLevelProgressTarget.
            progressBarNum--;
            if (progressBarNum >= 0) {
                int oldLevelProgress = cardPlayer.levelProgress - gameData.packData.levelProgressPlayersCount[progressBarNum];
                controller.fillProgressBar (cardPlayer.level, cardPlayer.rating, oldLevelProgress, cardPlayer.retired, false);
                controller.startProgressBarTransition (oldLevelProgress, cardPlayer.levelProgress, target, 2f, true);
            }
            cardDataCanvas.Find ("AddedAmount").GetComponent<Text> ().text = "+ " + (gameData.packData.levelProgressPlayersCount [progressBarNum]).ToString() + " " + Translation.GetText ("string-xp");
        }
    }

    /// <summary>
    /// Hides the data box itself, whereas DrawCardProgressBar activates the box's parent.
    /// </summary>
    public void HideProgressBar(){
        cardDataCanvas.gameObject.SetActive (false);
    }

    /// <summary>
    /// Places revealed cards in a fixed grid of 4 rows of 5 slots. Up to 12 cards use 4 columns,
    /// more use 5, and cards past 20 are left out. Slot i gets packCardObjects[i] and data from
    /// packContents[cardsToPlace-1-i], which pair correctly when all cards fit.
    /// </summary>
    public void DrawPackOpeningSummary(){   
        sceneAnimator.SetLayerWeight (1, 0f);
        summaryCanvas.Find ("Summary").GetComponent<CanvasGroup> ().alpha = 1f;
        summaryCanvas.Find ("Summary/Text").GetComponent<Text> ().text = Translation.GetText ("pack-opening-you-got")+":";
        Transform contents = summaryCanvas.Find ("Summary/Contents");

        int cardsToPlace = packContents.Count;
        int rowIndex = 0;
        int columnIndex = 0;
        int gridColsAt10 = 5;
        int gridCols = 5;
        int rows = 4;
        int gridMax = rows * gridCols;
        if (cardsToPlace > gridMax) {
            cardsToPlace = gridMax;
        }

        if (cardsToPlace < 9) {
            rowIndex = 0;
        }if (cardsToPlace < 13) {
            gridColsAt10 = 4;
        }
        if (cardsToPlace > 20) {
            gridColsAt10 = 5;
        }

        // Turns are staggered by 1/count seconds: 4 cards turn at 0, 0.25, 0.5 and 0.75 seconds.
        // With zero cards the loop does not run.
        float delay = 1f / cardsToPlace;

        // Example: 10 cards at 4 columns fill rows of 4, 4 and 2, and 13 cards at 5 columns fill
        // rows of 5, 5 and 3.
        for (int i = 0; i < cardsToPlace; i++) {
            if (columnIndex == gridColsAt10) {
                rowIndex++;
                columnIndex = 0;
            }
            if (columnIndex < gridColsAt10) {
                PackCardData cardData = packContents [cardsToPlace - (i + 1)];
                GameObject summaryCard = contents.Find ("SummaryRow" + rowIndex).Find ("PackSummaryElement" + columnIndex).gameObject;
                Transform frontTransform = summaryCard.transform.Find ("SummaryCard");
                Text progressBarNumText = summaryCard.transform.Find ("Text").GetComponent<Text> ();
                StartCoroutine (TurnSummaryCard (frontTransform.GetComponent<Animator> (), delay * i));
                summaryCardAnimators.Add (frontTransform.GetComponent<Animator> ());
                GameObject cardObject = packCardObjects [i];
                cardObject.transform.SetParent (frontTransform, false);
                // Manager cards are checked first because their amount is an ID, not a quantity. A
                // zero amount marks a new-player card, which gets the NewCard badge instead of a
                // number.
                if (cardData.type == CardType.MANAGER_CARD) {
                    cardObject.transform.Find ("CardTemplate-Background").GetComponent<SpriteRenderer> ().sortingLayerName = "OverlayNoTopBar";
                } else if (cardData.type == CardType.XP) {
                    cardObject.transform.Find ("CardTemplate-Level").gameObject.SetActive (false);
                    progressBarNumText.text = "+" + cardData.amount + Translation.GetText ("string-xp");
                } else if (cardData.amount > 0) {
                    progressBarNumText.text = "+" + cardData.amount;
                } else {
                    progressBarNumText.text = string.Empty;
                    cardObject.transform.Find ("NewCard").gameObject.SetActive (true);
                }
            }
            columnIndex++;
        }

        //hide summary elements that haven't been populated from this pack opening
        for (int i = 0; i < rows; i++) {
            for (int j = 0; j < gridCols; j++) {
                Transform transform = contents.Find ("SummaryRow" + i).Find ("PackSummaryElement" + j);
                if (transform.Find ("SummaryCard").childCount == 0) {
                    transform.gameObject.SetActive (false);
                }
            }
        }

        summaryCanvas.Find ("Summary/PackImage").GetComponent<PackImageController> ().LoadPackImage (packLevel);
        summaryCanvas.Find ("SummaryBackground").gameObject.SetActive (true);
        summaryCanvas.Find ("Summary/Text").gameObject.SetActive (true);
        summaryCanvas.Find ("Summary/PackImage").gameObject.SetActive (true);

        // Stops any effects still running from the last revealed card.
        fireworks.Stop ();
        newCardBurst.Stop ();
    }

    /// <summary>
    /// Waits the staggered delay before turning one summary card.
    /// </summary>
    IEnumerator TurnSummaryCard(Animator anim, float waitTime){
        yield return new WaitForSeconds (waitTime);
        anim.SetTrigger ("Turn");
    }

    /// <summary>
    /// Podium colour pair per pack level: levels 1 to 7 and 10 have their own pair, and any other
    /// level gets the default pair.
    /// </summary>
    Color[] SelectPackPodiumColour(){
        Color[] packPodiumCol = new Color[2];
        switch (packLevel) {
        case 1: packPodiumCol[0] = Util.HexToColour("3E2B1EFF"); packPodiumCol[1] = Util.HexToColour("A16344FF"); break;
        case 2: packPodiumCol[0] = Util.HexToColour("828282FF"); packPodiumCol[1] = Util.HexToColour("CECECEFF"); break;
        case 3: packPodiumCol[0] = Util.HexToColour("5F5F5FFF"); packPodiumCol[1] = Util.HexToColour("919191FF"); break;
        case 4: packPodiumCol[0] = Util.HexToColour("7E6808FF"); packPodiumCol[1] = Util.HexToColour("B69919FF"); break;
        case 5: packPodiumCol[0] = Util.HexToColour("286212FF"); packPodiumCol[1] = Util.HexToColour("2FB21EFF"); break;
        case 6: packPodiumCol[0] = Util.HexToColour("123A62FF"); packPodiumCol[1] = Util.HexToColour("1E69B2FF"); break;
        case 7: packPodiumCol[0] = Util.HexToColour("5A1262FF"); packPodiumCol[1] = Util.HexToColour("A41EB2FF"); break;
        case 10: packPodiumCol[0] = Util.HexToColour("600B0BFF"); packPodiumCol[1] = Util.HexToColour("BF1F1FFF"); break;
        default: packPodiumCol[0] = Util.HexToColour("4B4B4BFF"); packPodiumCol[1] = Util.HexToColour("909090FF"); break;
        }

        return packPodiumCol;
    }

    /// <summary>
    /// Colour pair for the revealed card: fixed per reward type, or chosen by rarity for player
    /// cards. A rarity outside 0 to 3 leaves both entries at the default Color.
    /// </summary>
    Color[] SelectCardPodiumColour(PackCardData cardData){
        Color[] packPodiumCol = new Color[2];
        switch (cardData.type) {
        case CardType.MANAGER_CARD: packPodiumCol[0] = Util.HexToColour("FFFFFFFF"); packPodiumCol[1] = Util.HexToColour("FFFFFFFF"); break;
        case CardType.CASH:         packPodiumCol[0] = Util.HexToColour("18490DFF"); packPodiumCol[1] = Util.HexToColour("6FA104FF"); break;
        case CardType.COINS:        packPodiumCol[0] = Util.HexToColour("7E6808FF"); packPodiumCol[1] = Util.HexToColour("B69919FF"); break;
        case CardType.XP:
        case CardType.NEW_PLAYER: 
            switch(PlayerFunctions.GetPlayerCardType(cardData.player.rating, "N")){
            case 0: packPodiumCol[0] = Util.HexToColour("18490DFF"); packPodiumCol[1] = Util.HexToColour("6FA104FF"); break;
            case 1: packPodiumCol[0] = Util.HexToColour("001833FF"); packPodiumCol[1] = Util.HexToColour("2C68B2FF"); break;
            case 2: packPodiumCol[0] = Util.HexToColour("24002CFF"); packPodiumCol[1] = Util.HexToColour("B638B6FF"); break;
            case 3: packPodiumCol[0] = Util.HexToColour("4D3A02FF"); packPodiumCol[1] = Util.HexToColour("AC9415FF"); break;
            }
            break;
        }

        return packPodiumCol;
    }

    /// <summary>
    /// amount is the XP gained for XP cards, the full bonus for cash and coin cards, the manager
    /// card ID for manager cards and 0 for new players. player is set only for XP and NEW_PLAYER
    /// cards.
    /// </summary>
    class PackCardData{
        public CardType type;
        public int amount;
        public PlayerData player;

        public PackCardData(CardType cardType, int count){
            type = cardType;
            amount = count;
        }

        public PackCardData(CardType cardType, int count, PlayerData playerData){
            type = cardType;
            amount = count;
            player = playerData;
        }
    }
}
