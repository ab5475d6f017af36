/*
 * Runs the animated player-upgrade sequence as a phase state machine. DrawPlayerUpgradeScreen
 * stores a clone of the player, switches to the upgrade screen and sends the upgrade request. Once
 * the scene is up, UpgradeSceneLoaded caches scene objects and runs the first setup phase. After
 * that, each PerformUpgradeStep call either runs the queued phase or, if that phase is not
 * finished yet, sets animator skip flags. Update polls the request result while in GET_DATA, and
 * animation events plus two timed coroutines move the sequence forward through currentPhase,
 * nextPhase and currentPhaseFinished.
 */
using UnityEngine;
using UnityEngine.UI;
using BRITEVEX.Player;
using BRITEVEX.Player.PlayerFunctions;
using BRITEVEX.Player.PlayerAttributeFunctions;
using System.Collections;
using System.Collections.Generic;

public class UpgradePlayer : MonoBehaviour {

	/// <summary>
	/// Order of the upgrade sequence; PerformUpgradeStep runs one entry per call and queues the
	/// next.
	/// </summary>
	enum UpgradePhase
    {
        INITIAL_SETUP,
        GET_DATA,
        PLAYER_ANIMATION,
        ATTRIBUTE_INCREASE,
        ATTRIBUTE_FINAL,
        ABILITIES_INCREASE,
        ABILITIES_FINAL,
        FINISHED
    }

    /// <summary>
    /// The phase whose actions ran most recently; Update, the skip branch and both coroutines test
    /// this.
    /// </summary>
    private UpgradePhase currentPhase;
    /// <summary>
    /// The phase that the next finished PerformUpgradeStep call will run.
    /// </summary>
    private UpgradePhase nextPhase;

    /// <summary>
    /// When true, the next PerformUpgradeStep runs nextPhase; when false, the call is treated as a
    /// skip request for the running animation.
    /// </summary>
    private bool currentPhaseFinished = false;
    private bool increasingPlayerAttrs = false;
	/// <summary>
	/// Keeps Update from activating the spinner again on every frame while the request is still
	/// waiting.
	/// </summary>
	private bool loadingSpinnerShown = false;

    // Controller flags
    private bool playerDoneAnimating = false;
    /// <summary>
    /// Set by the DoneAnimatingPlayer and DoneAnimatingAbilities callbacks; a skip request only
    /// sets animator flags while the matching flag is false.
    /// </summary>
    private bool abilitiesDoneShowing = false;

    private Animator sceneAnimator;

    // Podium Cache
    private Material podiumWhite;
    private Material podiumGlow;
    private Material podiumBase;

    private Transform currentCardAnchor;
    private Transform playerAnchor;
    private Transform podiumModel;
    private Transform summaryCanvas;

    /// <summary>
    /// Root of the generated podium player; its first child carries the Animator cached in
    /// playerAnimator.
    /// </summary>
    private GameObject currentPlayerGenerated;
    private GameObject loadingSpinner;
    private GameObject playerCardObject;

    private GameManager gameManager;
    private ParticleSystem newCardBurst;
    private ParticleSystem levelTextSparkles;
    private MenuSceneChanger sceneChanger;
    private PlayerData upgradingPlayer;
    private PlayerModelGenerator playerGen;

    public GameObject playerCardObjectPrefab;
    public Sprite[] cardBackImages;

    // Databoxes
    private Transform databoxes;
    private Transform[] attributeBars;
    /// <summary>
    /// UpgradeAttributeRow components taken from attributeBars at the same index; they run the
    /// animated count-ups.
    /// </summary>
    private UpgradeAttributeRow[] attributeRows;

    private Animator playerAnimator;

    private Transform[] abilityBoxes;

    /// <summary>
    /// Filled by SetupAbilitiesBoxes with three slots per ability box; slots it never fills stay
    /// null.
    /// </summary>
    private Transform[] abilityInfoBoxes;

    /// <summary>
    /// Scratch slot for the stat box being filled inside the SetupAbilitiesBoxes loop.
    /// </summary>
    private Transform playerAbilityStat;

    private bool[] attributesUpdated;

    private bool[] abilitiesUpdated;
    /// <summary>
    /// Overwritten by each IncreaseAttributes call, so it holds the last row's delay plus 0.8
    /// seconds.
    /// </summary>
    private float attributesWaitTime;

    private float abilitiesWaitTime;

    // Use this for initialization
    void Start ()
    {
        // Comes from the same GameObject; DrawPlayerUpgradeScreen and Update both depend on it.
        this.gameManager = this.GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {

        // Polls only in GET_DATA, which is current after the GET_DATA case has run and
        // PLAYER_ANIMATION is queued.
        if (this.currentPhase == UpgradePhase.GET_DATA)
        {
            if (!gameManager.playerUpgradeRequestWaiting)
            {
                // A finished request with a success value of 0 ends the sequence and goes back to
                // the menu. Any other value runs PLAYER_ANIMATION, which changes currentPhase and
                // so stops this polling.
                if(gameManager.gameData.success == 0)
                {
                    Util.DebugLog("ajax requestfor player upgrade returned with false data");
                    this.ReturnToMainMenu();
                }
                else
                {
                    this.RequestUpgradePlayerStep();
                }
            }
            else if (!this.loadingSpinnerShown)
            {
                this.loadingSpinner.SetActive(true);
                this.loadingSpinnerShown = true;
            }
        }
	}

	/// <summary>
	/// Re-enables swiping, which DrawPlayerUpgradeScreen turned off, and sets FINISHED so Update
	/// stops polling. It reports the upgraded player's ID to GameManager, or 0 when no player was
	/// stored, for example after an early failure.
	/// </summary>
	public void ReturnToMainMenu ()
    {
        GameObject.Find ( "TouchInput" ).GetComponent<MobileInput>().SetSwipeState(true);
        this.sceneChanger.ChangeToMenuScene(MenuSceneChanger.SceneSource.UPGRADE_SCENE);
        this.currentPhase = UpgradePhase.FINISHED;
        if (this.upgradingPlayer != null)
        {
            GameManager.instance.ReturnFromPlayerUpgrade(this.upgradingPlayer.playerDataID);    
        }
        else
        {
            GameManager.instance.ReturnFromPlayerUpgrade(0);
        }
	}

    // Setup
    public void SetupObjectLinks()
    {
        var playerHolder = GameObject.Find("AnimatedPieces");
        var podiumHolder = GameObject.Find("Podium").transform;

        this.sceneAnimator = playerHolder.GetComponent<Animator>();

        // The card anchor is the first child of CurrentCardAnchor, so GenerateCard places new
        // cards beneath that child.
        this.currentCardAnchor = GameObject.Find("CurrentCardAnchor").transform.GetChild(0);
        this.playerAnchor = podiumHolder.Find("PlayerAnchor");
        this.podiumModel = podiumHolder.Find("PodiumBase");
        this.summaryCanvas = playerHolder.transform.Find("SummaryCanvas");

        this.newCardBurst = GameObject.Find("CurrentCardAnchor").transform.Find("NewCardBurst").GetComponent<ParticleSystem>();
        this.levelTextSparkles = GameObject.Find("CurrentCardAnchor").transform.Find("LevelTextSparkles").GetComponent<ParticleSystem>();
        this.playerGen = GameObject.Find("PlayerGenerator").GetComponent<PlayerModelGenerator>();
        this.sceneChanger = this.transform.GetComponent<MenuSceneChanger>();

        int numAttributes = 6, numAbilities = 2;
        this.databoxes = GameObject.Find("Databoxes").transform;
		this.loadingSpinner = databoxes.Find("LoadingSpinner").gameObject;

        Transform attributes = this.databoxes.Find("Attributes/Contents");
        this.attributeBars = new Transform[numAttributes];
        this.attributeRows = new UpgradeAttributeRow[numAttributes];

        for (int i = 0; i < numAttributes; ++i)
        {
            this.attributeBars[i] = attributes.Find("AttributeRow" + i);
            this.attributeRows[i] = this.attributeBars[i].GetComponent<UpgradeAttributeRow>();
        }
        this.attributesUpdated = new bool[numAttributes];

        Transform abilities = this.databoxes.transform.Find("Abilities");
        this.abilityBoxes = new Transform[numAbilities];

        for (int i = 0; i < numAbilities; ++i)
        {
            this.abilityBoxes[i] = abilities.Find("AbilityBox" + i);
        }

        this.abilitiesUpdated = new bool[numAbilities];
    }

    /// <summary>
    /// Entry point of an upgrade. It clears all tutorial flags, and while both menu screens exist
    /// it hides the tutorial hands and shows the career and play-match elements.
    /// </summary>
    public void DrawPlayerUpgradeScreen(PlayerData playerData)
    {
        if (this.gameManager.tutorialMode)
        {
            this.gameManager.tutorialHandSquad = false;
            this.gameManager.tutorialHandPlayer = false;
            this.gameManager.tutorialHandPlayerPopup = false;
            this.gameManager.tutorialMode = false;

            GameObject mainScreen = GameObject.Find("MainScreen");
            GameObject squadScreen = GameObject.Find("SquadScreen");

            if (mainScreen != null && squadScreen != null)
            {
                mainScreen.transform.Find("TutorialHand-Pack").gameObject.SetActive(false);
                mainScreen.transform.Find("TutorialHand-Squad").gameObject.SetActive(false);
                squadScreen.transform.Find("ScrollView").Find("Viewport").Find("Content").Find("Parent-TutorialHand-Player").Find("TutorialHand-Player").gameObject.SetActive(false);
                mainScreen.transform.Find("Panel").Find("CareerButton").gameObject.SetActive(true);
                mainScreen.transform.Find("Panel").Find("BackgroundArenaFade").gameObject.SetActive(true);
                mainScreen.transform.Find("TutorialHand-PlayMatch-Menu").gameObject.SetActive(true);
                mainScreen.transform.Find("TutorialHand-PlayMatch").gameObject.SetActive(true);
                
            }
        }

        this.currentPhaseFinished = false;
        // Later steps read the clone, while the request below is sent with the original
        // playerData.
        this.upgradingPlayer = (PlayerData)playerData.Clone();
        GameObject.Find ( "TouchInput" ).GetComponent<MobileInput>().SetSwipeState(false);

        // sceneChanger is normally set in SetupObjectLinks, which runs only once the upgrade scene
        // has loaded, so it is fetched here if still missing.
        if (this.sceneChanger == null)
        {
            this.sceneChanger = this.transform.GetComponent<MenuSceneChanger>();
        }

        this.sceneChanger.DisableMenuEventSystem();
        this.sceneChanger.ChangeToUpgradeScreen();

        gameManager.PlayClip(gameManager.mac.Pack_Open, false);

        this.gameManager.MakePlayerUpgradeRequest(playerData);
    }

    /// <summary>
    /// Order matters here. Links must exist before the podium materials can be read. Marking the
    /// phase finished and setting both phases to INITIAL_SETUP makes the PerformUpgradeStep call
    /// below run the setup case.
    /// </summary>
    public void UpgradeSceneLoaded()
    {
        this.SetupObjectLinks();
        this.SetupPodiumMaterials();
        this.UpgradePhaseComplete();

        this.currentPhase = UpgradePhase.INITIAL_SETUP;
        this.nextPhase = UpgradePhase.INITIAL_SETUP;
        this.PerformUpgradeStep();

        this.sceneAnimator.SetTrigger("SceneLoaded");
    }

    /// <summary>
    /// Every call, including a skip request, plays the upgrade clip.
    /// </summary>
    public void PerformUpgradeStep()
    {
        UpgradePhase newPhase = UpgradePhase.INITIAL_SETUP;

        gameManager.PlayClip(gameManager.mac.Upgrade_01, true);

        // Trace: after INITIAL_SETUP runs, current is INITIAL_SETUP and GET_DATA is queued. The
        // next call runs GET_DATA, and Update then runs PLAYER_ANIMATION once the request ends.
        // DoneAnimatingPlayer runs ATTRIBUTE_INCREASE, and its coroutine or a tap runs
        // ATTRIBUTE_FINAL.
        if (this.currentPhaseFinished == true)
        {
            // Reset before the case runs, so cases that call UpgradePhaseComplete leave the next
            // call free to advance at once, while the others wait for a callback or coroutine.
            this.currentPhaseFinished = false;
            switch (this.nextPhase)
            {
                case UpgradePhase.INITIAL_SETUP:
                {
                    // Builds the card, podium player, progress bar and podium colour from the
                    // stored player. The phase is marked complete, so the next call moves on to
                    // GET_DATA.
                    this.playerCardObject = this.GenerateCard();
                    this.GeneratePodiumPlayer();
                    this.SetupInitialProgressBar();
                    this.ChangePodiumColour(this.SelectCardPodiumColour());
					this.UpgradePhaseComplete();
                    newPhase = UpgradePhase.GET_DATA;
                    break;
                }
                case UpgradePhase.GET_DATA:
                {
                    newPhase = UpgradePhase.PLAYER_ANIMATION;
                    break;
                }
                case UpgradePhase.PLAYER_ANIMATION:
                {
                    if (this.loadingSpinnerShown)
                    {
                        this.loadingSpinner.SetActive(false);
                        this.loadingSpinnerShown = false;
                    }
                    // Cleared before the animation starts, so a tap during it goes to the skip
                    // branch until DoneAnimatingPlayer sets the flag.
                    this.playerDoneAnimating = false;
                    this.sceneAnimator.SetTrigger("AnimateUpgrade");
                    newPhase = UpgradePhase.ATTRIBUTE_INCREASE;
                    break;
                }
                case UpgradePhase.ATTRIBUTE_INCREASE:
                {
                    // Starts the timed row count-ups, then marks the phase complete. A tap during
                    // the count-ups therefore runs ATTRIBUTE_FINAL right away, which jumps every
                    // row to its end value.
                    this.SetupAttributeBars();
					this.UpgradePhaseComplete();
                    this.UpdateCardLevel();
                    this.HideChargeParticles();
					this.sceneAnimator.SetTrigger("ShowAttributes");
                    newPhase = UpgradePhase.ATTRIBUTE_FINAL;
                    break;
                }
                case UpgradePhase.ATTRIBUTE_FINAL:
                {
                    this.UpgradePhaseComplete();
                    this.SkipAllAttributes();
                    newPhase = UpgradePhase.ABILITIES_INCREASE;
                    break;
                }
                case UpgradePhase.ABILITIES_INCREASE:
                {
                    this.sceneAnimator.SetTrigger("ShowAbilities");
                    this.SetupAbilitiesBoxes();
                    // Left unfinished until DoneAnimatingAbilities marks the phase complete, so
                    // early taps set SkipAbilitiesEnter instead of advancing.
                    this.abilitiesDoneShowing = false;
                    newPhase = UpgradePhase.ABILITIES_FINAL;
                    break;
                }
                case UpgradePhase.ABILITIES_FINAL:
                {
                    this.UpgradePhaseComplete();
                    this.SkipAllAbilities();
                    newPhase = UpgradePhase.FINISHED;
                    break;
                }
                case UpgradePhase.FINISHED:
                {
                    this.ReturnToMainMenu();
                    break;
                }
                default:
                {
                    newPhase = UpgradePhase.FINISHED;
                    break;
                }
            }

            // The phase just run becomes current, and newPhase becomes the queued one.
            this.currentPhase = this.nextPhase;
            this.nextPhase = newPhase;
        }
        else
        {
            // Skip branch: taps while the player animation is still running push the scene and
            // player animators to their skip states.
            if (this.currentPhase == UpgradePhase.PLAYER_ANIMATION || this.currentPhase == UpgradePhase.ATTRIBUTE_INCREASE)
            {
                if (!this.playerDoneAnimating)
                {
                    this.sceneAnimator.SetBool("SkipUpgrade", true);
                    this.playerAnimator.SetTrigger("Skip");
                }
            }
            else if (this.currentPhase == UpgradePhase.ABILITIES_INCREASE)
            {
                if (!this.abilitiesDoneShowing)
                {
                    this.sceneAnimator.SetBool("SkipAbilitiesEnter", true);
                }
            }
        }
    }

    /// <summary>
    /// Kit choice: positionID 1 gets kit 0. Other positions use the first selected club kit, with 0
    /// replaced by 1001. The player model is attached under PlayerAnchor without keeping world
    /// position.
    /// </summary>
    private void GeneratePodiumPlayer()
    {
        int kitID = 1;
		if ( this.upgradingPlayer.positionID == 1 )
		{
			kitID = 0;
		}
		else
		{
			kitID = this.gameManager.gameData.selectedClubKits[0];
			if ( kitID == 0 )
			{
				kitID = 1001;
			}
		}
		GameObject playerModel = this.playerGen.GeneratePlayer(this.upgradingPlayer, kitID);
        playerModel.transform.SetParent(this.playerAnchor, false);

        // The generated player's first child gets the upgrade controller and root motion. It is
        // cached for the skip, Charge and Burst triggers.
        Animator anim = playerModel.transform.GetChild(0).GetComponent<Animator>();
        anim.applyRootMotion = true;
        anim.runtimeAnimatorController = Resources.Load("UpgradePlayerController") as RuntimeAnimatorController;
        this.playerAnimator = anim;

        this.currentPlayerGenerated = playerModel;
    }

    /// <summary>
    /// Instantiates the card prefab under the card anchor and fills it as a PackPlayer card from
    /// the stored player data.
    /// </summary>
    private GameObject GenerateCard()
    {
        GameObject newCardObj = null;

        newCardObj = GameObject.Instantiate(this.playerCardObjectPrefab, this.currentCardAnchor, false);
        RectTransform playerCardTransform = newCardObj.transform.GetComponent<RectTransform>();

        newCardObj.GetComponent<PlayerCard>().PlayerData = this.upgradingPlayer;
        newCardObj.GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.PackPlayer, false);
        this.SetCardBackAppearance(this.upgradingPlayer, newCardObj);

        return newCardObj;
    }

    /// <summary>
    /// One card type, worked out from rating and retired status, drives every shadow sprite on the
    /// card back and the scene's card glow overlay.
    /// </summary>
    private void SetCardBackAppearance(PlayerData data, GameObject card)
    {
        int cardType = PlayerFunctions.GetPlayerCardType(data.rating, data.retired);

        Transform cardTemplateBack = card.transform.Find("CardTemplate-Background");
        SpriteRenderer[] shadows = cardTemplateBack.Find("Shadows").GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < shadows.Length; i++)
        {
            shadows[i].GetComponent<CardImageController>().LoadCardTypeImage(cardType);
        }

		GameObject.Find("CurrentCardAnchor").transform.Find("CardGlowOverlay").GetComponent<CardImageController>().LoadCardTypeImage(cardType);

    }

    /// <summary>
    /// Shows the data box bar at the stored level and rating against that level's progress target.
    /// </summary>
    private void SetupInitialProgressBar()
    {
        Transform cardProgressTransform = GameObject.Find("CardDataBox").transform.GetChild(0).Find("ProgressBarAnchor");
        Transform cardProgress = cardProgressTransform.GetChild(0).transform;
        Transform defaultCardLevel = cardProgress.Find("CardTemplate-LevelProgress");

        int nextLevelTarget = PlayerFunctions.GetLevelProgressTarget(this.upgradingPlayer.level, this.upgradingPlayer.rating);
        cardProgress.Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().fillProgressBar(this.upgradingPlayer.level, this.upgradingPlayer.rating, nextLevelTarget, "N", false);
    }

    /// <summary>
    /// Public for outside callers such as animation events. Both the data box bar and the card's
    /// own bar run from the level target down to 0 over 2 seconds. The podium effects are tinted
    /// with the card colour, and the charge effect keeps playing until ATTRIBUTE_INCREASE calls
    /// HideChargeParticles.
    /// </summary>
    public void StartProgressBarDecrease()
    {
        Transform cardProgressTransform = GameObject.Find("CardDataBox").transform.GetChild(0).Find("ProgressBarAnchor");
        Transform cardProgress = cardProgressTransform.GetChild(0).transform;
        Transform progressBar = cardProgress.Find("CardTemplate-LevelOutterImage");
        ProgressBarController progBar = progressBar.GetComponent<ProgressBarController>();

        int nextLevelTarget = PlayerFunctions.GetLevelProgressTarget(this.upgradingPlayer.level, this.upgradingPlayer.rating);
        progBar.startProgressBarTransition(nextLevelTarget, 0, nextLevelTarget, 2f, true);

        Transform podiumObj = GameObject.Find("Podium").transform;
        string color = PlayerFunctions.GetPlayerCardColour(this.upgradingPlayer.rating, this.upgradingPlayer.retired);
        Color realColour = Util.HexToColour(color);

        ParticleSystem[] chargeEffects = podiumObj.Find("ChargeEffect").GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < chargeEffects.Length; i++)
        {
            chargeEffects[i].startColor = realColour;
        }

        podiumObj.Find("BurstEffect").GetComponent<ParticleSystem>().startColor = realColour;
        podiumObj.Find("UpgradeGlow").GetComponent<SpriteRenderer>().color = realColour;
        podiumObj.Find("UpgradeSunburst").GetComponent<SpriteRenderer>().color = realColour;

        podiumObj.Find("ChargeEffect").GetComponent<ParticleSystem>().Play();
        this.playerCardObject.transform.Find("CardTemplate-ProgressBar").GetChild(0).GetChild(0).GetComponent<ProgressBarController>().startProgressBarTransition(nextLevelTarget, 0, nextLevelTarget, 2f, true);
        
    }

    private void HideChargeParticles()
    {
        Transform podiumObj = GameObject.Find("Podium").transform;
        podiumObj.Find("ChargeEffect").GetComponent<ParticleSystem>().Stop();
    }

    /// <summary>
    /// Plays the podium burst and a card burst tinted with the player's card colour.
    /// </summary>
    public void PlayParticleBursts()
    {
        Transform podiumObj = GameObject.Find("Podium").transform;
        podiumObj.Find("BurstEffect").GetComponent<ParticleSystem>().Play();
        string color = PlayerFunctions.GetPlayerCardColour(this.upgradingPlayer.rating, this.upgradingPlayer.retired);
        this.newCardBurst.startColor = Util.HexToColour(color);
        this.newCardBurst.Play();
    }

    /// <summary>
    /// Only marks the phase as done. The next PerformUpgradeStep call then advances, unlike
    /// RequestUpgradePlayerStep, which advances immediately.
    /// </summary>
    public void UpgradePhaseComplete()
    {
        this.currentPhaseFinished = true;
    }

    public void RequestUpgradePlayerStep()
    {
        this.currentPhaseFinished = true;
        this.PerformUpgradeStep();
    }

    /// <summary>
    /// Shows the next level number. For example, a stored level of 4 puts 5 in place of the {1}
    /// token in the translated text, then starts the level bounce animation and sparkles.
    /// </summary>
    private void UpdateCardLevel()
    {
        string text = Translation.GetText("card-level-num");
        text = text.Replace("{1}", (this.upgradingPlayer.level + 1).ToString());

        if (this.playerCardObject.transform.Find("CardTemplate-Level").GetComponent<Text>() != null)
        {
            this.playerCardObject.transform.Find("CardTemplate-Level").GetComponent<Text>().text = text;
        }
        this.playerCardObject.transform.Find("CardTemplate-Level").GetComponent<Animator>().enabled = true;
        this.playerCardObject.transform.Find("CardTemplate-Level").GetComponent<Animator>().SetFloat("Bounce", 1.0f);
        this.levelTextSparkles.Play();
    }

    /// <summary>
    /// Builds a new Material from each of the renderer's three slots and assigns them back in the
    /// same order. ChangePodiumColour then tints the podiumBase copy held here. The podium mesh
    /// must have at least three material slots.
    /// </summary>
    private void SetupPodiumMaterials()
    {
        this.podiumWhite = new Material(this.podiumModel.GetComponent<MeshRenderer>().materials[0]);
        this.podiumGlow = new Material(this.podiumModel.GetComponent<MeshRenderer>().materials[1]);
        this.podiumBase = new Material(this.podiumModel.GetComponent<MeshRenderer>().materials[2]);

        var newMatArray = new Material[] { this.podiumWhite, this.podiumGlow, this.podiumBase };

        this.podiumModel.GetComponent<MeshRenderer>().materials = newMatArray;
    }

    /// <summary>
    /// Only the second entry of the pair is applied, and it goes to the base material.
    /// </summary>
    private void ChangePodiumColour(Color[] colours)
    {
        this.podiumBase.color = colours[1];
    }

    // Animation Callbacks
    public void DoneAnimatingPlayer()
    {
        this.playerDoneAnimating = true;
        this.sceneAnimator.SetBool("SkipUpgrade", false);
        if (this.currentPhase == UpgradePhase.PLAYER_ANIMATION)
        {
            this.RequestUpgradePlayerStep();
        }
    }

    /// <summary>
    /// Animation callback. Marking the phase complete lets the next tap or
    /// FinishAbilitiesIncreasing run ABILITIES_FINAL.
    /// </summary>
    public void DoneAnimatingAbilities()
    {
        this.abilitiesDoneShowing = true;
        this.sceneAnimator.SetBool("SkipAbilitiesEnter", false);
        this.UpgradePhaseComplete();
        
    }

    public void MakePlayerCharge()
    {
        this.playerAnimator.SetTrigger("Charge");
    }

    public void MakePlayerBurst()
    {
        this.playerAnimator.SetTrigger("Burst");
    }

    /// <summary>
    /// Compares grouped attributes at the current state with a clone whose levelRating is one
    /// higher, to show each row's gain. Rows are filled in enum order starting at row 0, and each
    /// value is looked up by the enum's integer value.
    /// </summary>
    private void SetupAttributeBars()
    {
		int[] managerLevels = GameManager.instance.gameData.managerLevelUnlocksData;
        int[] playerAttributes = PlayerAttributes.Instance().getGroupedPlayerAttributes(this.upgradingPlayer);

        PlayerData futurePlayer = (PlayerData)this.upgradingPlayer.Clone();
        futurePlayer.levelRating += 1;	// Fake the next level values
        int[] futurePlayerAttributes = PlayerAttributes.Instance().getGroupedPlayerAttributes(this.upgradingPlayer, futurePlayer);

        bool isGoalkeeper = (this.upgradingPlayer.positionID == 1);

        int i = 0;
        if (isGoalkeeper)
        {
            foreach (GroupedGKAttributes attr in System.Enum.GetValues(typeof(GroupedGKAttributes)))
            {
                this.SetAttribute(this.attributeBars[i], playerAttributes[(int)attr]);
                this.SetAttributeName(this.attributeBars[i], this.GetAttributeString(attr));
                this.SetAttributeColour(this.attributeBars[i], playerAttributes[(int)attr]);
                this.SetAttributeBar(this.attributeBars[i], playerAttributes[(int)attr]);
                this.SetAttributeIncrease(this.attributeBars[i], futurePlayerAttributes[(int)attr] - playerAttributes[(int)attr]);
                this.IncreaseAttributes(playerAttributes[(int)attr], futurePlayerAttributes[(int)attr], i);
                i++;
            }
            // Goalkeepers use fewer rows, so rows 4 and 5 are hidden.
            this.attributeBars[4].gameObject.SetActive(false);
            this.attributeBars[5].gameObject.SetActive(false);
        }
        else
        {
            foreach (GroupedOutfieldAttributes attr in System.Enum.GetValues(typeof(GroupedOutfieldAttributes)))
            {
                this.SetAttribute(this.attributeBars[i], playerAttributes[(int)attr]);
                this.SetAttributeName(this.attributeBars[i], this.GetAttributeString(attr));
                this.SetAttributeColour(this.attributeBars[i], playerAttributes[(int)attr]);
                this.SetAttributeBar(this.attributeBars[i], playerAttributes[(int)attr]);
                this.SetAttributeIncrease(this.attributeBars[i], futurePlayerAttributes[(int)attr] - playerAttributes[(int)attr]);
                this.IncreaseAttributes(playerAttributes[(int)attr], futurePlayerAttributes[(int)attr], i);
                i++;
            }
        }

        // The coroutine waits for the last row's count-up, then advances if ATTRIBUTE_INCREASE is
        // still current.
        this.StartCoroutine(this.FinishAttributesIncreasing());
    }

    /// <summary>
    /// Maps an outfield group to translated label text; an unmatched value yields an empty string.
    /// </summary>
    private string GetAttributeString(GroupedOutfieldAttributes attr)
    {
        switch (attr)
        {
            case GroupedOutfieldAttributes.Dribbling:
            {
                return Translation.GetText("attr-dribbling");
            }
            case GroupedOutfieldAttributes.Pace:
            {
                return Translation.GetText("attr-pace");
            }
            case GroupedOutfieldAttributes.Passing:
            {
                return Translation.GetText("attr-passing");
            }
            case GroupedOutfieldAttributes.Shooting:
            {
                return Translation.GetText("attr-shooting");
            }
            case GroupedOutfieldAttributes.Strength:
            {
                return Translation.GetText("attr-strength");
            }
            case GroupedOutfieldAttributes.Tackling:
            {
                return Translation.GetText("attr-tackling");
            }
            default:
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Goalkeeper version of the label lookup; an unmatched value also yields an empty string.
    /// </summary>
    private string GetAttributeString(GroupedGKAttributes attr)
    {
        switch (attr)
        {
            case GroupedGKAttributes.Goalkeeping:
            {
                return Translation.GetText("attr-goalkeeping");
            }
            case GroupedGKAttributes.Pace:
            {
                return Translation.GetText("attr-pace");
            }
            case GroupedGKAttributes.Passing:
            {
                return Translation.GetText("attr-passing");
            }
            case GroupedGKAttributes.Strength:
            {
                return Translation.GetText("attr-strength");
            }
            default:
            {
                return string.Empty;
            }
        }
    }

    public void SetAttributeName(Transform trans, string name)
    {
        if ( trans != null )
        {
            trans.Find("PlayerModal-Desc").GetComponent<Text>().text = name;
        }
    }

    private void SetAttribute(Transform attribute, int value)
    {
        attribute.Find("PlayerModal-Attr").GetComponentInChildren<Text>().text = value.ToString();
    }

    private void SetAttributeColour(Transform attribute, int value)
    {
        Color color = PlayerAttributeFunctions.getAttributeDisplayColour(value);
        attribute.Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = PlayerAttributeFunctions.getAttributeDisplayColour(value);
    }

    /// <summary>
    /// A zero gain shows blank text; a gain of 3 shows "+ 3".
    /// </summary>
    private void SetAttributeIncrease(Transform attribute, int increase)
    {
        if (increase == 0)
        {
            attribute.Find("PlayerModal-AttrChange").GetComponentInChildren<Text>().text = string.Empty;
        }
        else
        {
            attribute.Find("PlayerModal-AttrChange").GetComponentInChildren<Text>().text = "+ " + increase.ToString();
        }
    }

    /// <summary>
    /// The bar's RectTransform width is treated as a 0–100 scale. For a width of 200 and a value of
    /// 75, each point is 2 units, so the sprite is sized to 150 wide and tinted by value.
    /// </summary>
    private void SetAttributeBar(Transform attribute, int value)
    {
        Color color = PlayerAttributeFunctions.getAttributeDisplayColour(value);
        SpriteRenderer bar = attribute.Find("ProgressBackground/ProgressCurrent").GetComponent<SpriteRenderer>();
        float barWidth = bar.GetComponent<RectTransform>().sizeDelta.x;
		float progress = barWidth / 100;
        bar.size = new Vector3(progress * value, bar.size.y);
		
        bar.color = color;
    }

    /// <summary>
    /// Staggers the rows by 0.45 seconds each. Row 5 starts after 1.0 + 5 × 0.45 = 3.25 seconds,
    /// and that call leaves attributesWaitTime at 4.05.
    /// </summary>
    private void IncreaseAttributes(int start, int end, int barNum)
    {
        float delay = 1.0f + (barNum * 0.45f);
        this.attributeRows[barNum].StartIncreaseTransition(start, end, delay);
        this.attributesWaitTime = delay + 0.8f;
    }

    /// <summary>
    /// Null rows are skipped, and each remaining row jumps to its end value.
    /// </summary>
    private void SkipAllAttributes()
    {
        for (int i = 0; i < this.attributeRows.Length; i++)
        {
            if (this.attributeRows[i] != null)
            {
                this.attributeRows[i].GetComponent<UpgradeAttributeRow>().SkipIncrease();
            }
        }
    }

    /// <summary>
    /// The phase check makes this a no-op if a tap has already run ATTRIBUTE_FINAL.
    /// </summary>
    IEnumerator FinishAttributesIncreasing()
    {
        yield return new WaitForSeconds(this.attributesWaitTime);
        if (this.currentPhase == UpgradePhase.ATTRIBUTE_INCREASE)
        {
            this.RequestUpgradePlayerStep();
        }
    }

    /// <summary>
    /// Each ability fills three info slots, so six slots cover two abilities. Only stats whose
    /// value changes between the current level and the next get text, an image and a transition.
    /// </summary>
    private void SetupAbilitiesBoxes()
    {
        int totalAbilityStats = 0;
        this.abilityInfoBoxes = new Transform[6];

        for (int i = 0; i < this.upgradingPlayer.abilities.Length; ++i)
        {
            int abilityId = this.upgradingPlayer.abilities[i];
            ConfigPowerCardData abilityData = GameManager.instance.configData.configPowerCards[abilityId];

            var abilityImages = GameObject.Find("MenuGlobals").GetComponent<PlayerAbilityImageController>();

            Transform abilityIcon = this.abilityBoxes[i].Find("AbilityIcon");
            abilityImages.LoadAbilityImage(abilityId, abilityIcon);

            this.abilityBoxes[i].Find("AbilityName").GetComponent<Text>().text = abilityData.abilityName;

            for (int j = 0; j < 3; ++j)
            {
                this.abilityInfoBoxes[totalAbilityStats] = this.abilityBoxes[i].Find("AbilityInfo/AbilityAttr" + j);
                ++totalAbilityStats;
            }

            List<AbilityStatData> abilityStats = PlayerFunctions.GetAbilityStats(abilityId, this.upgradingPlayer.level);
            List<AbilityStatData> futureAbilityStats = PlayerFunctions.GetAbilityStats(abilityId, this.upgradingPlayer.level + 1);
            for (int j = 0; j < abilityStats.Count; ++j)
            {
                // Only make the box if we have a different value
                if (abilityStats[j].value != futureAbilityStats[j].value)
                {
                    // Maps stat j of the current ability to its slot. For the second ability,
                    // totalAbilityStats is 6, so stat 0 goes to slot 6 − 3 = 3.
                    this.playerAbilityStat = this.abilityInfoBoxes[totalAbilityStats - (3 - j)];
                    // Custom stats load their image by stat id, and all other stats load it by
                    // stat type.
                    if (abilityStats[j].type == (int)AbilityStatType.Custom)
                    {
                        abilityImages.LoadAbilityCustomStatImage(abilityStats[j].id, this.playerAbilityStat.transform.Find("AttrImage"));
                    }
                    else
                    {
                        abilityImages.LoadAbilityStatImage(abilityStats[j].type, this.playerAbilityStat.transform.Find("AttrImage"));
                    }

                    // Rounds the gain to one decimal place; a difference of 0.37 becomes 3.7,
                    // rounds to 4, and shows as 0.4.
                    float increase = Mathf.Round((futureAbilityStats[j].value - abilityStats[j].value) * 10) / 10;
                    
                    this.playerAbilityStat.transform.Find("AttrName").GetComponent<Text>().text = abilityStats[j].name;
                    this.playerAbilityStat.transform.Find("AttrCurr").GetComponent<Text>().text = abilityStats[j].prefix + abilityStats[j].value.ToString("F" + abilityStats[j].numDP) + " " + abilityStats[j].unit;
                    this.playerAbilityStat.transform.Find("AttrIncrease").GetComponent<Text>().text = "+" + increase + " " + abilityStats[j].unit;

                    var abilityBox = this.playerAbilityStat.GetComponent<UpgradeAbilityBox>();
                    int boxNum = j;
                    this.IncreaseAbilities(abilityBox, abilityStats[j].value, futureAbilityStats[j].value, abilityStats[j].unit, abilityStats[j].prefix, abilityStats[j].numDP, boxNum);
                }
            }

            // Hides unused slots from the end of this ability's three. For example, with 2 stats
            // one slot is hidden: slot totalAbilityStats − 1.
            int numRemainingAbilityStats = 3 - abilityStats.Count;
            if (abilityStats.Count < 3)
            {
                for (int j = 0; j < numRemainingAbilityStats; j++)
                {
                    this.abilityInfoBoxes[totalAbilityStats - (j + 1)].gameObject.SetActive(false);
                }
            }
        }

        // A player with one ability hides the second box.
        if (this.upgradingPlayer.abilities.Length == 1)
        {
            this.abilityBoxes[1].gameObject.SetActive(false);
        }

        this.StartCoroutine(this.FinishAbilitiesIncreasing());
    }

    /// <summary>
    /// Staggers by stat index in steps of 0.5 seconds. Index 2 starts after 2.0 seconds, and that
    /// call leaves abilitiesWaitTime at 2.8.
    /// </summary>
    private void IncreaseAbilities(UpgradeAbilityBox box, float start, float end, string units, string prefix, int dp, int abilityNum)
    {
        float delay = 1.0f + (abilityNum * 0.5f);
        box.StartIncreaseTransition(start, end, units, prefix, dp, delay);
        this.abilitiesWaitTime = delay + 0.8f;
    }

    /// <summary>
    /// Null entries are slots never filled for the current player, so they are skipped.
    /// </summary>
    private void SkipAllAbilities()
    {

        for (int i = 0; i < this.abilityInfoBoxes.Length; i++)
        {
            if (this.abilityInfoBoxes[i] != null)
            {
                this.abilityInfoBoxes[i].GetComponent<UpgradeAbilityBox>().SkipIncrease();
            }
        }
    }

    /// <summary>
    /// The phase check makes this a no-op once a tap has already run ABILITIES_FINAL.
    /// </summary>
    IEnumerator FinishAbilitiesIncreasing()
    {
        yield return new WaitForSeconds(this.abilitiesWaitTime);
        if (this.currentPhase == UpgradePhase.ABILITIES_INCREASE)
        {
            this.RequestUpgradePlayerStep();
        }
    }

    /// <summary>
    /// Returns a two-colour pair for the player's card type. A type not listed leaves both entries
    /// at the default Color.
    /// </summary>
    private Color[] SelectCardPodiumColour()
    {
        Color[] newColours = new Color[2];

        switch (PlayerFunctions.GetPlayerCardType(upgradingPlayer.rating, this.upgradingPlayer.retired))
        {
            case (int)PlayerCardTypes.Basic:
                newColours[0] = Util.HexToColour("18490DFF");
                newColours[1] = Util.HexToColour("6FA104FF");
                break;
            case (int)PlayerCardTypes.Rare:
                newColours[0] = Util.HexToColour("001833FF");
                newColours[1] = Util.HexToColour("2C68B2FF");
                break;
            case (int)PlayerCardTypes.Epic:
                newColours[0] = Util.HexToColour("24002CFF");
                newColours[1] = Util.HexToColour("B638B6FF");
                break;
            case (int)PlayerCardTypes.ElementalBronze:
                newColours[0] = Util.HexToColour("9A6D3EFF");
                newColours[1] = Util.HexToColour("CFAD8BFF");
                break;
            case (int)PlayerCardTypes.ElementalGold:
                newColours[0] = Util.HexToColour("4D3A02FF");
                newColours[1] = Util.HexToColour("AC9415FF");
                break;
            default:
                break;
        }

        return newColours;
    }

    /// <summary>
    /// Reads the clone stored by DrawPlayerUpgradeScreen, so it needs that call to have run first.
    /// </summary>
    public int GetUpgradingPlayerID()
    {
        return upgradingPlayer.playerDataID;
    }
}
