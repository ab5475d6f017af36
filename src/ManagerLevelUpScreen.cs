/*
 * Drives the manager level-up panel. Awake localises its labels and wires the attribute boost
 * plus, minus, reset and close buttons. DrawScreen fills the panel with the current club level's
 * values at once. DrawLevelUpScreen first shows the previous level's values, then starts a
 * per-frame sequence in Update that reveals the new level, inventory slots, special ability uses,
 * points total and tactical changes one step at a time. Spending points edits the unlocks array
 * held in GameManager's game data, posts it to the server and redraws the boosts when the reply
 * comes back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerAttributeFunctions;
using SimpleJSON;


public class ManagerLevelUpScreen : MonoBehaviour {
	
	/// <summary>
	/// Child objects cached in Awake; the lookups there use exact child names, so renaming a child
	/// in the hierarchy breaks Awake.
	/// </summary>
	private GameObject managerLevelText;
	private GameObject closeButton;
	private GameObject managerLevelImage;

	private GameObject playerPowerRecharge;
	private Text playerPowerRechargeText;
	private Text playerPowerRechargeChange;
	private GameObject ptsPanel;
	private GameObject perksPanel;
	private List<Transform> perksRows;

	/// <summary>
	/// Club level passed in by the caller, so DrawLevelUpScreen can show pre-level-up values and
	/// the phases can detect which counts changed.
	/// </summary>
	private int oldManagerLevel;
	/// <summary>
	/// Current club level, read from game data in InitData.
	/// </summary>
	private int managerLevel;
	private float diffPlayerPowerRecharge;
	/// <summary>
	/// Points not yet spent on attribute boosts. It is decremented by the plus buttons, incremented
	/// by the minus buttons and refilled by reset.
	/// </summary>
	private int availablePts;
	/// <summary>
	/// Point cap for the previous level, (level - 2) * 2 + 1. It is shown only by
	/// DrawLevelUpScreen, until UpdateManagerLevelPerks swaps in maxAvailablePts.
	/// </summary>
	private int oldMaxAvailablePts;
	private int maxAvailablePts = 1;
	/// <summary>
	/// Seven per-attribute boost counts, indexed 0 = goalkeeping through 6 = pace. After InitData
	/// this is the same array object as the game data's managerLevelUnlocksData, so edits here show
	/// up in DrawAttributeRewards.
	/// </summary>
	private int[] managerLevelUnlocks;
	private bool transitionInProgress = false;
	/// <summary>
	/// Seconds each animated phase takes for t to climb from 0 to 1. It is 2 for the first phase
	/// and set to 1 after it.
	/// </summary>
	private float animateTime=2.0f;
	private float t = 0.0f;
	/// <summary>
	/// Index of the current level-up phase run by UpdateScreen. Values 0 to 4 pick a phase; any
	/// higher value ends the sequence.
	/// </summary>
	private int progress = 0;
	/// <summary>
	/// Lets a phase do its first-frame work once. Each phase resets it to false when it finishes,
	/// so the next phase starts clean.
	/// </summary>
	private bool runOnceOnly= false;

	/// <summary>
	/// First instance created. Later copies destroy their own GameObject in Awake.
	/// </summary>
	private static ManagerLevelUpScreen instance;

    private void Awake()
    {
        if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (this.gameObject);
		}

        // The lookups below expect exact child names, including spaces and numbered suffixes such
        // as "EliteCard (1)" and "Text (2)".
        managerLevelText = transform.Find("LevelUpText").gameObject;
        managerLevelImage = transform.Find("ManagerLevelImg").gameObject;
        ptsPanel = transform.Find("PtsPanel").gameObject;
        

        // Static labels are localised once here. The per-level counts are written later by
        // DrawScreen, DrawLevelUpScreen and the animation phases.
        transform.Find("LevelUpText").GetComponent<Text>().text = Translation.GetText("manager-level");
        transform.Find("LevelUpTextDesciption").GetComponent<Text>().text = Translation.GetText("tooltip-managerlevel2");
        transform.Find("SpecialAbilitiesPanel").Find("SpecialAbilitiesHeading").GetComponentInChildren<Text>().text = Translation.GetText("special-abilities");        
        transform.Find("SpecialAbilitiesPanel").Find("SpecialAbilitiesDescription").GetComponent<Text>().text = Translation.GetText("special-abilities-info");
        transform.Find("SpecialAbilitiesPanel").Find("GoodCard").Find("Text").GetComponent<Text>().text = Translation.GetText("card-level-good");
        transform.Find("SpecialAbilitiesPanel").Find("GoodCard").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");
        transform.Find("SpecialAbilitiesPanel").Find("SuperbCard").Find("Text").GetComponent<Text>().text = Translation.GetText("card-level-superb");
        transform.Find("SpecialAbilitiesPanel").Find("SuperbCard").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");
        transform.Find("SpecialAbilitiesPanel").Find("EliteCard (1)").Find("Text").GetComponent<Text>().text = Translation.GetText("card-level-elite");
        transform.Find("SpecialAbilitiesPanel").Find("EliteCard (1)").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");
        transform.Find("SpecialAbilitiesPanel").Find("LegendCard").Find("Text").GetComponent<Text>().text = Translation.GetText("card-level-legend");
        transform.Find("SpecialAbilitiesPanel").Find("LegendCard").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");
        transform.Find("AttributeBoostPanel").Find("SpecialAbilitiesHeading").GetComponentInChildren<Text>().text = Translation.GetText("attributes-boost");
        transform.Find("AttributeBoostPanel").Find("AttributeBoostDescription").GetComponent<Text>().text = Translation.GetText("manager-levelup-reward");
        transform.Find("TacticalChangesPanel").Find("TacticalChangesHeading").GetComponentInChildren<Text>().text = Translation.GetText("tactical-changes");
        transform.Find("TacticalChangesPanel").Find("TacticalChangesDescription").GetComponent<Text>().text = Translation.GetText("tactical-changes-info");
        transform.Find("TacticalChangesPanel").Find("EliteCard (1)").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");   
        ptsPanel.transform.Find("PtsResetButton").Find("Text").GetComponent<Text>().text = Translation.GetText("string-reset");
        perksPanel = transform.Find("AttributeBoostPanel").Find("ManagerPanelAttributesBoost").gameObject;

   
        // Each attribute row's caption comes from PlayerAttributeFunctions, in the same row order
        // the buttons and DrawAttributeRewards use.
        perksPanel.transform.Find("PlayerModal-GoalkeeperOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = PlayerAttributeFunctions.GetAttributeString(GroupedGKAttributes.Goalkeeping);
        perksPanel.transform.Find("PlayerModal-TacklingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Tackling);
        perksPanel.transform.Find("PlayerModal-PassingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Passing);
        perksPanel.transform.Find("PlayerModal-DribblingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Dribbling);
        perksPanel.transform.Find("PlayerModal-ShootingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Shooting);
        perksPanel.transform.Find("PlayerModal-StrengthOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Strength);
        perksPanel.transform.Find("PlayerModal-PaceOutter").Find("PlayerModal-Desc").GetComponent<Text>().text = PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Pace);
            
        // Plus buttons pass the row's index into managerLevelUnlocks. The index order 0 to 6 must
        // match the switch in DrawAttributeRewards.
        perksPanel.transform.Find("PlayerModal-GoalkeeperOutter").Find("Plus").GetComponent<Button>().onClick.AddListener(() => {
            SetManagerUnlockPts(0);
        });
        perksPanel.transform.Find("PlayerModal-TacklingOutter").Find("Plus").GetComponent<Button>().onClick.AddListener(() => {
            SetManagerUnlockPts(1);
        });
        perksPanel.transform.Find("PlayerModal-PassingOutter").Find("Plus").GetComponent<Button>().onClick.AddListener(() => {
            SetManagerUnlockPts(2);
        });
        perksPanel.transform.Find("PlayerModal-DribblingOutter").Find("Plus").GetComponent<Button>().onClick.AddListener(() => {
            SetManagerUnlockPts(3);
        });
        perksPanel.transform.Find("PlayerModal-ShootingOutter").Find("Plus").GetComponent<Button>().onClick.AddListener(() => {
            SetManagerUnlockPts(4);
        });
        perksPanel.transform.Find("PlayerModal-StrengthOutter").Find("Plus").GetComponent<Button>().onClick.AddListener(() => {
            SetManagerUnlockPts(5);
        });
        perksPanel.transform.Find("PlayerModal-PaceOutter").Find("Plus").GetComponent<Button>().onClick.AddListener(() => {
            SetManagerUnlockPts(6);
        });

        // Minus buttons take back one point from the same index.
        perksPanel.transform.Find("PlayerModal-GoalkeeperOutter").Find("minus").GetComponent<Button>().onClick.AddListener(() => {
            UnsetManagerUnlockPts(0);
        });
        perksPanel.transform.Find("PlayerModal-TacklingOutter").Find("minus").GetComponent<Button>().onClick.AddListener(() => {
            UnsetManagerUnlockPts(1);
        });
        perksPanel.transform.Find("PlayerModal-PassingOutter").Find("minus").GetComponent<Button>().onClick.AddListener(() => {
            UnsetManagerUnlockPts(2);
        });
        perksPanel.transform.Find("PlayerModal-DribblingOutter").Find("minus").GetComponent<Button>().onClick.AddListener(() => {
            UnsetManagerUnlockPts(3);
        });
        perksPanel.transform.Find("PlayerModal-ShootingOutter").Find("minus").GetComponent<Button>().onClick.AddListener(() => {
            UnsetManagerUnlockPts(4);
        });
        perksPanel.transform.Find("PlayerModal-StrengthOutter").Find("minus").GetComponent<Button>().onClick.AddListener(() => {
            UnsetManagerUnlockPts(5);
        });
        perksPanel.transform.Find("PlayerModal-PaceOutter").Find("minus").GetComponent<Button>().onClick.AddListener(() => {
            UnsetManagerUnlockPts(6);
        });

        ptsPanel.transform.Find("PtsResetButton").GetComponent<Button>().onClick.AddListener(() => {
            ResetManagerUnlockPts();
        });


        // The GameManager is captured here, so the close handler below uses this instance even if
        // the lookup would differ later.
        GameManager gm = GameManager.Instance();
        transform.Find("CloseButton").Find("Text").GetComponent<Text>().text = Translation.GetText("close");
        transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(
			() => {
                // Closing removes the whole panel, redraws the squad screen and turns swipe input
                // back on for the TouchInput object's MobileInput.
                Destroy(this.gameObject);
                gm.redrawSquadScreen(false);
                GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(true);
            }
		);
	}

	public void DrawLevelUpScreen(int startLevel){
		// Kept so the phases can compare old and new uses. The initial counts below are drawn for
		// startLevel, not the current level.
		oldManagerLevel = startLevel;
		// InitData must run before anything is drawn, because it binds managerLevelUnlocks and
		// sets the point counts.
		InitData ();
		
		managerLevelImage.transform.Find ("ManagerLevelText").GetComponent<Text> ().text = oldManagerLevel.ToString();
		transform.Find("TacticalChangesPanel").Find("EliteCard (1)").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetTacticalChangesUses(startLevel);
		transform.Find("SpecialAbilitiesPanel").Find("GoodCard").Find("Text (1)").GetComponent<Text>().text ="x" + Util.GetSpecialAbilitiesUses(0, startLevel);
		transform.Find("SpecialAbilitiesPanel").Find("SuperbCard").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetSpecialAbilitiesUses(1, startLevel);
		transform.Find("SpecialAbilitiesPanel").Find("EliteCard (1)").Find("Text (1)").GetComponent<Text>().text ="x" + Util.GetSpecialAbilitiesUses(2, startLevel);
		transform.Find("SpecialAbilitiesPanel").Find("LegendCard").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetSpecialAbilitiesUses(3, startLevel);
		DrawAttributeRewards ();
		// Shows the previous level's cap, e.g. level 4 gives "availablePts / 5".
		// UpdateManagerLevelPerks later replaces it with "/ 7".
		ptsPanel.transform.Find ("PtsTotal").GetComponent<Text> ().text = availablePts + " / " + (oldMaxAvailablePts);
		GameManager g = GameManager.Instance ();
		g.PlayClip (g.mac.Pack_Open, false);
		// Starts the per-frame sequence in Update. The close button stays hidden until
		// UpdateTacticalPerks, the last phase, shows it again.
		transitionInProgress = true;
		transform.Find ("CloseButton").gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Static view with no animation. Every count is drawn for the current managerLevel, and
	/// startLevel is stored but not drawn.
	/// </summary>
	public void DrawScreen(int startLevel){
		oldManagerLevel = startLevel;
		InitData ();

		managerLevelImage.transform.Find ("ManagerLevelText").GetComponent<Text> ().text = managerLevel.ToString();
        transform.Find("TacticalChangesPanel").Find("EliteCard (1)").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetTacticalChangesUses(managerLevel);
		
		transform.Find("SpecialAbilitiesPanel").Find("GoodCard").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetSpecialAbilitiesUses(0, managerLevel);
		transform.Find("SpecialAbilitiesPanel").Find("SuperbCard").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetSpecialAbilitiesUses(1, managerLevel);
		transform.Find("SpecialAbilitiesPanel").Find("EliteCard (1)").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetSpecialAbilitiesUses(2, managerLevel);
		transform.Find("SpecialAbilitiesPanel").Find("LegendCard").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetSpecialAbilitiesUses(3, managerLevel);

		DrawAttributeRewards ();

		// Cap is (level - 1) * 2 + 1; for example, level 4 gives 7.
		ptsPanel.transform.Find ("PtsTotal").GetComponent<Text> ().text = availablePts + " / " + maxAvailablePts;
	}

	/// <summary>
	/// Advances the level-up sequence once per frame while it is running. DrawScreen never sets
	/// transitionInProgress, so nothing happens here in the static view.
	/// </summary>
	private void Update(){
		if (transitionInProgress) {
			UpdateScreen();
		}
	}

	private void InitData(){
		// Found by object name "GameManager", so it needs an active object with that name in the
		// scene.
		GameManager gm=GameObject.Find("GameManager").GetComponent<GameManager>();
		managerLevel = gm.gameData.clubData.level;
		// An empty array is replaced with seven zeros so the fixed indices 0 to 6 used by the
		// buttons and redraws are valid.
		if (gm.gameData.managerLevelUnlocksData.Length == 0) {
			gm.gameData.managerLevelUnlocksData = new int[7];
		}
		managerLevelUnlocks = gm.gameData.managerLevelUnlocksData;
		// Remaining points come from GameManager. The caps below are derived from the club level
		// instead: level 1 gives max 1 and old max -1, and level 3 gives 5 and 3.
		availablePts = gm.GetAvailableManagerLevelPoints();
		maxAvailablePts = ((gm.gameData.clubData.level - 1) * 2 + 1);
		oldMaxAvailablePts= ((gm.gameData.clubData.level - 2) * 2 + 1);
	}

	/// <summary>
	/// Refunds one point from an attribute only if it has one. There is no check against
	/// maxAvailablePts here.
	/// </summary>
	private void UnsetManagerUnlockPts(int type)
	{
        
        // A count of zero leaves everything as it is and sends no request.
        if (managerLevelUnlocks[type] > 0)
        {
            availablePts++;
            managerLevelUnlocks[type]--;
            saveManagerUnlockPts();
        }
    }

    /// <summary>
    /// Spends one point on an attribute. It needs a free point and a count under 5; otherwise it
    /// shows one of two toasts and saves nothing.
    /// </summary>
    private void SetManagerUnlockPts(int type)
    {
        if (availablePts > 0)
        {
            if (managerLevelUnlocks[type] < 5)
            {
                availablePts--;
                managerLevelUnlocks[type]++;
                saveManagerUnlockPts();
            }
            else
            {
                GameManager gm = GameManager.Instance();
                string toastMessage = Translation.GetText("maximum-attribute-boost");
                string replaceString = string.Empty;
                // The localised message carries a "{number}" placeholder, which is filled with the
                // per-attribute cap of 5.
                replaceString = toastMessage.Replace("{number}", 5.ToString());

                gm.ShowToast(replaceString, false);
            }
        }
        else
        {
            GameManager gm = GameManager.Instance();

            gm.ShowToast(Translation.GetText("all-attribute-boost"), false);
        }
    }

    /// <summary>
    /// Returns every spent point. Both the cap and the free points are reset to (level - 1) * 2 +
    /// 1, e.g. 5 at level 3.
    /// </summary>
    private void ResetManagerUnlockPts()
	{
		GameManager gm=GameObject.Find("GameManager").GetComponent<GameManager>();
        // Bounce animation on the reset button itself, as click feedback.
        ptsPanel.transform.Find("PtsResetButton").GetComponent<Animator>().SetTrigger("startbounce");
		maxAvailablePts = ((gm.gameData.clubData.level - 1) * 2 + 1);
		availablePts = ((gm.gameData.clubData.level - 1) * 2 + 1);
		for (int i = 0; i < 7; i++)
		{
			managerLevelUnlocks[i] = 0;
		}
		saveManagerUnlockPts();
	}

	/// <summary>
	/// Posts all seven counts as one comma-joined list; for example, {2,0,1,0,0,0,0} becomes
	/// "2,0,1,0,0,0,0". The screen is redrawn only in the callback.
	/// </summary>
	private void saveManagerUnlockPts(){
		AjaxRequest ajax = GetComponent<AjaxRequest> ();
		Dictionary<string, string> arguments = new Dictionary<string, string> ();
		arguments.Add ("postaction", "setManagerLevelUnlocks");
		// Each int is converted to its string form so string.Join can concatenate the array into a
		// single comma-separated value.
		arguments.Add ("pts", string.Join(",", (new List<int>(managerLevelUnlocks)).ConvertAll<string>(delegate (int i) { return i.ToString(); }).ToArray()));
		ajax.Post (arguments, new AjaxRequestWWWCallback (SetManagerUnlockPtsCallBack));		
	}

	/// <summary>
	/// Runs when the post returns. It redraws the boost labels and the "free / max" total from
	/// local state, and refreshes GameManager's points notification.
	/// </summary>
	public void SetManagerUnlockPtsCallBack(UnityWebRequest response){
		JSONNode data = JSON.Parse (response.downloadHandler.text);
		GameManager gm = GameManager.instance;
		DrawAttributeRewards ();
		ptsPanel.transform.Find ("PtsTotal").GetComponent<Text> ().text = availablePts + " / " + maxAvailablePts;
		gm.SetManagerLevelPointsNotification ();
	}

	/// <summary>
	/// Fills each attribute row's boost label from the game data's unlocks array. The whole array
	/// is passed to GetManagerLevelAttributeBoost for each attribute.
	/// </summary>
	private void DrawAttributeRewards(){
		int[] pts = GameManager.instance.gameData.managerLevelUnlocksData;
		string LocationString = string.Empty;
		for (int i = 0; i < 7; i++)
		{
			
			int lifetime = 0;
			// Maps index to attribute and to row name. The order must match the button indices
			// wired in Awake.
			switch (i)
            {
                case 0:
					lifetime=PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedGKAttributes.Goalkeeping, pts);
					LocationString="PlayerModal-GoalkeeperOutter";
                    break;
                case 1:
                    lifetime = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Tackling, pts);
					LocationString="PlayerModal-TacklingOutter";
                    break;
                case 2:
                    lifetime = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Passing, pts);
					LocationString="PlayerModal-PassingOutter";
                    break;
                case 3:
                    lifetime = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Dribbling, pts);
					LocationString="PlayerModal-DribblingOutter";
                    break;
                case 4:
                    lifetime = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Shooting, pts);
					LocationString="PlayerModal-ShootingOutter";
                    break;
                case 5:
                    lifetime = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Strength, pts);
					LocationString="PlayerModal-StrengthOutter";
                    break;
                case 6:
                    lifetime = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Pace, pts);
					LocationString="PlayerModal-PaceOutter";
                    break;

            }

			// Positive boosts show with a "+" prefix, e.g. "+3". Zero or negative values both show
			// as "0".
			if (lifetime > 0)
			{
				perksPanel.transform.Find(LocationString).Find("PlayerModal-AttrManagerBoost").GetComponent<Text>().text = "+" + lifetime;
            }
			else{
				perksPanel.transform.Find(LocationString).Find("PlayerModal-AttrManagerBoost").GetComponent<Text>().text ="0";
			}
		}
	}

	/// <summary>
	/// The phases run in this fixed order. Phase 1 finishes in a single frame; the others wait
	/// until t reaches 1. With the default times that is about 2 seconds for phase 0 and 1 second
	/// each for phases 2 to 4.
	/// </summary>
	private void UpdateScreen(){
		switch (progress) {
		case 0: UpdateManagerLevel ();
			break;
		case 1: UpdateInventorySlots ();
			break;
		case 2: UpdatePlayerPowerRecharge ();
			break;
		case 3: UpdateManagerLevelPerks ();
			break;
		case 4: UpdateTacticalPerks ();
			break;
		default:
			transitionInProgress = false;
			break;
		}
	}

	private void UpdateInventorySlots(){
		// if it is level 3, replace locked slot two with active slot two
		// if level is 6, replace locked slot three with active slot three
		GameObject ActiveSlotHolder = GameObject.Find ("OverlayCanvas/ManagerLevelUpScreen/ActiveManagerCardsPanel/ActiveManagerCardsHolder");
		// Checks locked slots 1 to 3 by name suffix. Slot 1 always ends up unlocked, and slots 2
		// and 3 react only at their exact level.
		for (int i = 1; i < 4; i++) {
			// Uses an absolute scene path, so the panel has to sit at
			// OverlayCanvas/ManagerLevelUpScreen for this to resolve.
			GameObject lockedSlot = ActiveSlotHolder.transform.Find ("ActiveManagerInventorySlotLocked"+i).gameObject;
			if(lockedSlot!=null){
				if(lockedSlot.name=="ActiveManagerInventorySlotLocked2"){
					if( GameManager.instance.gameData.clubData.level == 3){
						lockedSlot.SetActive(true);
						ActiveSlotHolder.transform.Find("ActiveManagerInventorySlot2").gameObject.SetActive(false);
						// The locked overlay is shown and animated over the hidden active slot.
						// InventoryHandler's DelayedRemoveSlot2 coroutine, started on this
						// component, then receives the overlay.
						lockedSlot.GetComponent<Animator>().Play("UnlockSlot1");
                        StartCoroutine(InventoryHandler.instance.DelayedRemoveSlot2(lockedSlot));
                    }
				}
				else if(lockedSlot.name=="ActiveManagerInventorySlotLocked3"){
					if( GameManager.instance.gameData.clubData.level == 6){
						lockedSlot.SetActive(true);
						ActiveSlotHolder.transform.Find("ActiveManagerInventorySlot3").gameObject.SetActive(false);
						lockedSlot.GetComponent<Animator>().Play("UnlockSlot1");
                        StartCoroutine(InventoryHandler.instance.DelayedRemoveSlot3(lockedSlot));
                    }
				}
				else{
					lockedSlot.SetActive(false);
					ActiveSlotHolder.transform.Find("ActiveManagerInventorySlot1").gameObject.SetActive(true);
				}
			}
		}
		// Moves on next frame without waiting on t.
		progress++;
	}


	
	private void UpdateManagerLevel()
	{
		// The level-up toast is shown on the first frame of this phase only.
		if (!runOnceOnly)
		{
			runOnceOnly = true;
			GameManager g = GameManager.Instance ();
			g.ShowToast (Translation.GetText("string-levelup"), false);
		}
		if(t<1)
		{
			// At 60 fps with animateTime 2, t gains about 0.0083 per frame, so this phase lasts
			// roughly 120 frames.
			t += Time.deltaTime/animateTime;
		}
		else
		{
			//Start Bounce here
			t=0;
            // Later phases are faster: one second each.
            animateTime=1.0f; 
			progress++;
			managerLevelImage.GetComponentInChildren<Animator>().SetTrigger("startbounce");
			managerLevelImage.transform.Find("MLTextToast").GetComponent<Toast>().ShowSelf();
			// The displayed level switches from the old to the new value only when the bounce
			// starts.
			managerLevelImage.transform.Find("ManagerLevelText").GetComponent<Text>().text = managerLevel.ToString();  
			runOnceOnly = false;
		}
	}

	/// <summary>
	/// Despite its name, this phase updates the Good, Superb and Elite special ability counts. Only
	/// cards whose per-match uses differ between oldManagerLevel and managerLevel get a toast and
	/// bounce.
	/// </summary>
	private void UpdatePlayerPowerRecharge()
	{
		if (!runOnceOnly){
			runOnceOnly=true;
		}
		if(t<1)
		{
			t += Time.deltaTime/animateTime;
		}
		else
		{
						
			if (Util.GetSpecialAbilitiesUses(0, oldManagerLevel) != Util.GetSpecialAbilitiesUses(0, managerLevel)) {
                transform.Find("SpecialAbilitiesPanel").Find("GoodCard").Find("GTextToast").GetComponent<Toast>().ShowSelf();
				transform.Find("SpecialAbilitiesPanel").Find("GoodCard").GetComponentInChildren<Animator>().SetTrigger("startbounce");
			}
			
			if (Util.GetSpecialAbilitiesUses(1, oldManagerLevel) != Util.GetSpecialAbilitiesUses(1, managerLevel)) {
                transform.Find("SpecialAbilitiesPanel").Find("SuperbCard").Find("STextToast").GetComponent<Toast>().ShowSelf();
				transform.Find("SpecialAbilitiesPanel").Find("SuperbCard").GetComponentInChildren<Animator>().SetTrigger("startbounce");
			}
			if (Util.GetSpecialAbilitiesUses(2, oldManagerLevel) != Util.GetSpecialAbilitiesUses(2, managerLevel)) {
                transform.Find("SpecialAbilitiesPanel").Find("EliteCard (1)").Find("ETextToast").GetComponent<Toast>().ShowSelf();
				transform.Find("SpecialAbilitiesPanel").Find("EliteCard (1)").GetComponentInChildren<Animator>().SetTrigger("startbounce"); 
			}
			// All three counts are rewritten, changed or not.
			transform.Find("SpecialAbilitiesPanel").Find("GoodCard").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetSpecialAbilitiesUses(0, managerLevel);
			transform.Find("SpecialAbilitiesPanel").Find("SuperbCard").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetSpecialAbilitiesUses(1, managerLevel);
			transform.Find("SpecialAbilitiesPanel").Find("EliteCard (1)").Find("Text (1)").GetComponent<Text>().text ="x" + Util.GetSpecialAbilitiesUses(2, managerLevel);
			// t, progress and runOnceOnly are reset together so the next phase starts its own
			// timer from zero.
			t=0;
			progress++;
			runOnceOnly = false;

        }
	}

	/// <summary>
	/// Reveals the points panel, replacing the previous level's cap with the current one.
	/// </summary>
	private void UpdateManagerLevelPerks()
	{
		if (!runOnceOnly){
			runOnceOnly=true;
		}
		if(t<1)
		{
			t += Time.deltaTime/animateTime;
		}
		else
		{

			// Bounce Attribute
			ptsPanel.transform.Find("ATextToast").GetComponent<Toast>().ShowSelf();
			ptsPanel.GetComponentInChildren<Animator>().SetTrigger("startbounce");
			// The total now shows "free / (level - 1) * 2 + 1", the same format DrawScreen and the
			// save callback use.
			ptsPanel.transform.Find ("PtsTotal").GetComponent<Text> ().text = availablePts + " / " + maxAvailablePts;

			t = 0;
			progress++;
			runOnceOnly = false;

		}
	}

	/// <summary>
	/// Final phase. It updates the tactical changes count and makes the panel closable again.
	/// </summary>
	private void UpdateTacticalPerks()
	{
		if (!runOnceOnly){
			Util.DebugLog("###UpdateTacticalPerks ");
			runOnceOnly=true;
		}
		if(t<1)
		{
			t += Time.deltaTime/animateTime;
		}
		else
		{
			// Toast and bounce only when the tactical change uses differ between the two levels.
			if (Util.GetTacticalChangesUses(oldManagerLevel) != Util.GetTacticalChangesUses(managerLevel)) {
                transform.Find("TacticalChangesPanel").Find("TTextToast").GetComponent<Toast>().ShowSelf();
				transform.Find("TacticalChangesPanel").GetComponentInChildren<Animator>().SetTrigger("startbounce");
			}
			transform.Find("TacticalChangesPanel").Find("EliteCard (1)").Find("Text (1)").GetComponent<Text>().text = "x" + Util.GetTacticalChangesUses(managerLevel);
			t = 0;
			// Progress becomes 5 here, so the next UpdateScreen call hits the default case and
			// ends the sequence.
			progress++;
			runOnceOnly= false;
			// The close button reappears only after every phase has run.
			transform.Find("CloseButton").gameObject.SetActive (true);
		}
	}
}
