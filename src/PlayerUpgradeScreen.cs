/*
 * Plays the post-match upgrade sequence for one player as a frame-driven state machine.
 * DrawUpgradeStart builds the card, progress bar and hidden attribute panel from the pre-upgrade
 * values. DrawUpgradeEnd then reads the updated player data, collects the attributes and ability
 * stats that differ, and starts the sequence. Update drives UpdateScreen each frame through the
 * PROGRESS_ constants in order, and the phases share their state through the fields t, runOnceOnly
 * and pause. SkipScreen and Unpause are called from outside: they speed phases up, move past the
 * two pause phases and release the slide phases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BRITEVEX.Player.PlayerFunctions;
using BRITEVEX.Player.PlayerAttributeFunctions;

using UnityEngine;
using UnityEngine.UI;

// handles transition from end of match to upgared player's card, where it shows increase in stats and level progress
public class PlayerUpgradeScreen : MonoBehaviour
{
	public GameManager gm;
	public GameObject playerCardPrefab;
	public GameObject progressBarPrefab;
	public GameObject outfieldAttributesPrefab;
	public GameObject gkAttributesPrefab;
	protected GameObject playerAbilityStatTemplate;

	protected Transform closeButton;
	protected Transform attributeOuter;
	protected Transform abilityTemplate;
	/// <summary>
	/// Two slots, one per shown ability; SlideInAbilities and SlideOutScreen index them by
	/// abilityProgress.
	/// </summary>
	protected List<Transform> abilitiesOuter = new List<Transform>();
	
	protected GameObject playerCard;
	protected GameObject progressBar;
	protected GameObject attributes;
    protected GameObject playerAbility;
	protected GameObject playerAbilityStat;
	
	protected int playerDataId;
	protected PlayerData playerData;
    protected int startLevel;
	protected int startLevelProgress;
	protected bool isKeeper;
	
	private int attrProgress;
	protected float attrChange;
	protected int attrCount;
	protected string attrSign = string.Empty;
	protected int attrNumDP;

	private int abilityProgress;
	private int abilityCount;
	private int abilityStatProgress;
	
	/// <summary>
	/// Number of changed stats for each ability, indexed like abilityProgress.
	/// </summary>
	private List<int> abilityStatCount = new List<int>();
	
	private bool transitionInProgress;
	/// <summary>
	/// Interpolation value shared by all timed phases, counted from 0 up past 1 and reset to 0 when
	/// a phase ends.
	/// </summary>
	private float t;
	/// <summary>
	/// Seconds per timed step; each phase sets its own value on entry, and 0 makes the step finish
	/// within a frame.
	/// </summary>
	private float animateTime = 0.75f;
	private int progress;
	private int nextProgress;
	/// <summary>
	/// Marks that the current phase has done its one-time setup; each phase clears it when it hands
	/// over to nextProgress.
	/// </summary>
	private bool runOnceOnly;
	/// <summary>
	/// Set by the slide phases and cleared by Unpause; those phases wait while it is true.
	/// </summary>
	public bool pause;
	public bool skipScreen;

	/// <summary>
	/// Phase order. UpdateScreen advances by copying nextProgress into progress, except at the two
	/// pause phases, which only SkipScreen moves on.
	/// </summary>
	private const int PROGRESS_ANIMATE_PROGRESS_BAR = 0;
	private const int PROGRESS_UPDATE_LEVEL = 1;
	private const int PROGRESS_SLIDEIN_ATTRIBUTES = 2;
	private const int PROGRESS_UPDATE_ATTRIBUTES = 3;
	private const int PROGRESS_PAUSE_ATTRIBUTES = 4;
	private const int PROGRESS_CLEAR_ATTRIBUTES = 5;
	private const int PROGRESS_PREPARE_ABILITY_SCREEN = 6;
	private const int PROGRESS_UPDATE_ABILITY = 7;
	private const int PROGRESS_PAUSE_ABILITY = 8;
	private const int PROGRESS_END = 9;
	
	protected List<Transform> attributeAllTrans = new List<Transform>();
	/// <summary>
	/// Parallel to attributeAllTrans: the start and target value of each changed attribute.
	/// </summary>
	protected List<int> attributeChangesOldVal = new List<int>();
	protected List<int> attributeChangesNewVal = new List<int>();
	
	/// <summary>
	/// In all these nested lists the outer index is the ability and the inner index is the changed
	/// stat.
	/// </summary>
	protected List<List<Transform>> abilityAllTrans = new List<List<Transform>>();
	protected List<List<string>> abilityStatName = new List<List<string>>();
	protected List<List<float>> abilityStatOldVal = new List<List<float>>();
	protected List<List<float>> abilityStatNewVal = new List<List<float>>();
	protected List<List<string>> abilityStatPrefix = new List<List<string>>();
	protected List<List<string>> abilityStatUnit = new List<List<string>>();
	protected List<List<int>> abilityNumDP = new List<List<int>>();

	/// <summary>
	/// Caches child objects by name; the close button and the stat template start hidden, and the
	/// template is cloned once per changed stat.
	/// </summary>
	void Awake()
	{
		gm = GameManager.Instance();

		abilityTemplate = transform.Find("Ability");

		attributeOuter = transform.Find("AttributesOuter");

		abilitiesOuter.Add(transform.Find("Ability1Outer"));
		abilitiesOuter.Add(transform.Find("Ability2Outer"));
		closeButton = transform.Find("CloseButton");
        playerAbilityStatTemplate = transform.Find("PlayerAbilityStat").gameObject;
		
		closeButton.gameObject.SetActive(false);
		playerAbilityStatTemplate.SetActive(false);
		
		closeButton.GetComponentInChildren<Text>().text = Translation.GetText("close");
		closeButton.GetComponent<Button>().onClick.AddListener(delegate() {
		});
	}

	/// <summary>
	/// Must run before DrawUpgradeEnd, which relies on the playerDataId, isKeeper and attribute
	/// panel set here. playerId must be present in gm.gameData.playerDataIDs, and position 1
	/// selects the goalkeeper layout.
	/// </summary>
	public void DrawUpgradeStart(int playerId, string playerName, int level, int levelProgress, int rating, string photoFileName, int position, int[] playerAttributes)
	{
		playerDataId = playerId;
		startLevel = level;
		startLevelProgress = levelProgress;
		isKeeper = position == 1;
		int index = Array.IndexOf(gm.gameData.playerDataIDs, playerId);

		// The card and bar sprites are put on the OverlayNoTopBar sorting layer, the same layer
		// the attribute panel uses below.
		playerCard = Instantiate(playerCardPrefab, transform.Find("PlayerCard"), false);
		playerCard.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		playerCard.GetComponent<PlayerCard>().PlayerData = gm.gameData.playerData[index];
		playerCard.GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.UpgradePlayer, false);
		playerCard.transform.Find("CardTemplate-Background").GetComponent<SpriteRenderer>().sortingLayerName = "OverlayNoTopBar";
		playerCard.transform.Find("CardTemplate-Image").GetComponent<SpriteRenderer>().sortingLayerName = "OverlayNoTopBar";
		playerCard.transform.Find("CardTemplate-Background/Shadow").GetComponent<SpriteRenderer>().sortingLayerName = "OverlayNoTopBar";

		// Shows the starting level; UpdateLevel later rewrites this text with the new level.
		transform.Find("Upgrade-Level").GetComponent<Text>().text = Translation.GetText("card-level-num").Replace("{1}", level.ToString());
		

		transform.Find("Upgrade-PlayerName").gameObject.SetActive(false);
		
		Transform progressBarOuter = transform.Find("CardTemplate-ProgressBar").transform;
		progressBar = Instantiate(progressBarPrefab, progressBarOuter, false);
		
		progressBar.transform.Find("CardTemplate-LevelOutterImage").GetComponent<SpriteRenderer>().sortingLayerName = "OverlayNoTopBar";
		progressBar.transform.Find("CardTemplate-LevelOutterImage").Find("ProgressBarInner").GetComponent<SpriteRenderer>().sortingLayerName = "OverlayNoTopBar";

		progressBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		// set progress bar to start value
		progressBar.transform.Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().fillProgressBar(level, rating, levelProgress, "N", false);

		if(isKeeper)
		{
			attributes = Instantiate(gkAttributesPrefab, transform, false);
		}
		else
		{
			attributes = Instantiate(outfieldAttributesPrefab, transform, false);
		}
		attributes.GetComponent<PlayerAttributesInit>().setAttributeNames();
		attributes.GetComponent<PlayerAttributesInit>().setAttributeSortingLayers("OverlayNoTopBar");
		// Kept inactive; DrawUpgradeEnd reparents only the changed attributes out of this panel.
		attributes.SetActive(false);

		// Fills the panel with the start values, which DrawUpgradeEnd later compares with the
		// updated data.
		PlayerAttributeFunctions.drawAttributes(isKeeper, playerAttributes, attributes, 1f, null);
	}
	/// <summary>
	/// Reads the updated player data, compares it with the values drawn by DrawUpgradeStart, sets
	/// up the changed rows and starts the animation; returns the player id.
	/// </summary>
	public int DrawUpgradeEnd()
	{
		GameData gameData = GameObject.Find("GameManager").GetComponent<GameManager>().gameData;
		int index = Array.IndexOf(gameData.playerDataIDs, playerDataId);
		playerData = gameData.playerData[index];

		// collect the attributes whose value changed
		Transform attrTrans;
		int attrUpdatedValue;
		int attrOriginalValue;
		// Indexed by the grouped enum value, so the enum order must match this array.
		int[] groupedAttributes = PlayerAttributes.Instance().getGroupedPlayerAttributes(playerData);
		if(isKeeper)
		{
			foreach (GroupedGKAttributes attr in Enum.GetValues(typeof(GroupedGKAttributes))) 
			{
				attrTrans = PlayerAttributeFunctions.getAttributeGameObject(attr, attributes);
				attrUpdatedValue = PlayerAttributeFunctions.getAttribute(attrTrans);
				attrOriginalValue = groupedAttributes[(int)attr];
				// The shown value becomes the start and the data value the target; for example, a
				// shown 60 with a data value of 64 stores 60 and 64 and counts one change.
				if(attrUpdatedValue != attrOriginalValue)
				{
					attributeAllTrans.Add(attrTrans);
					attributeChangesOldVal.Add(attrUpdatedValue);
					attributeChangesNewVal.Add(attrOriginalValue);
					attrCount++;
				}
			}
		}
		else
		{
			foreach (GroupedOutfieldAttributes attr in Enum.GetValues(typeof(GroupedOutfieldAttributes))) 
			{
				attrTrans = PlayerAttributeFunctions.getAttributeGameObject(attr, attributes);
				attrUpdatedValue = PlayerAttributeFunctions.getAttribute(attrTrans);
				attrOriginalValue = groupedAttributes[(int)attr];
				if(attrUpdatedValue != attrOriginalValue)
				{
					attributeAllTrans.Add(attrTrans);
					attributeChangesOldVal.Add(attrUpdatedValue);
					attributeChangesNewVal.Add(attrOriginalValue);
					attrCount++;
				}
			}
		}

		// Set transition states to original values
		for (int j=0; j < attrCount; j++) 
		{
			// The k-th changed attribute goes centred into slot Upgrade-Attribute(k+1) under
			// attributeOuter; unchanged ones stay in the hidden panel.
			Transform attrOuter = attributeOuter.Find("Upgrade-Attribute" + (j+1));
			attributeAllTrans[j].SetParent(attrOuter);
			attributeAllTrans[j].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}

        // draw player Card abilities whose stats changed
        SetupAbilityStats();

		// The close button appears 15 seconds after this call, whatever phase is running.
		StartCoroutine(ShowCloseBtn());

		// From here on, Update drives UpdateScreen every frame.
		transitionInProgress = true;
		gm.PlayClip(gm.mac.Pack_Open, false);
		return playerDataId;
	}
	
	IEnumerator ShowCloseBtn () 
	{
		// wait 15 seconds
		yield return new WaitForSeconds(15.0f);
		
		closeButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// For each ability the card type allows, places the ability header in slot Upgrade-Attribute1
	/// of its outer, plus a row for each stat whose value differs between the previous and current
	/// level, and fills the nested lists UpdateAbility reads. Stats are matched by index, so the
	/// two stat lists must line up.
	/// </summary>
	void SetupAbilityStats()
	{
		// abilityCount must not exceed the two entries of abilitiesOuter.
		abilityCount = PlayerFunctions.GetNumberOfPlayerAbilities(PlayerFunctions.GetPlayerCardType(playerData.rating, "N"));
		for (int i = 0; i < abilityCount; i++) 
		{
			int abId = playerData.abilities[i];
			abilityStatCount.Add(0);
			abilityStatProgress = 0;
			
			ConfigPowerCardData abilityData = GameManager.instance.configData.configPowerCards[abId];
			Transform attrOuter = abilitiesOuter[i].Find("Upgrade-Attribute1");
			
			Transform playerAbilityTrans = Instantiate(abilityTemplate, attrOuter, false);
			Transform image = playerAbilityTrans.Find("AbilityImage");
			Transform nameText = playerAbilityTrans.Find("AbilityName");
			
			PlayerAbilityImageController imgController = GameObject.Find("MenuGlobals").GetComponent<PlayerAbilityImageController>();
			imgController.LoadAbilityImage(abId, image);
			nameText.GetComponent<Text>().text = abilityData.abilityName;
			
			playerAbilityTrans.SetParent(attrOuter);
			playerAbilityTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			
			// Level minus one gives the pre-upgrade stat values.
			List<AbilityStatData> stats = PlayerFunctions.GetAbilityStats(abId, playerData.level-1);
			List<AbilityStatData> updatedStats = PlayerFunctions.GetAbilityStats(abId, playerData.level);
			
			abilityAllTrans.Add(new List<Transform>());
			abilityStatName.Add(new List<string>());
			abilityStatOldVal.Add(new List<float>());
			abilityStatNewVal.Add(new List<float>());
			abilityStatUnit.Add(new List<string>());
			abilityStatPrefix.Add(new List<string>());
			abilityNumDP.Add(new List<int>());

			for (int j = 0; j < stats.Count; j++) 
			{
				if(stats[j].value != updatedStats[j].value)
				{
					// Changed stats fill slots from Upgrade-Attribute2 upward: the first goes to
					// 2, the second to 3.
					attrOuter = abilitiesOuter[i].Find("Upgrade-Attribute"+ (abilityStatCount[i] + 2));
					
					playerAbilityStat = Instantiate(playerAbilityStatTemplate, attrOuter, false);
					playerAbilityStat.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
					
					// Type 0 marks a stat with its own image looked up by id; other types share
					// one image per type.
					if(stats[j].type == 0) 
					{
					    imgController.LoadAbilityCustomStatImage(stats[j].id, playerAbilityStat.transform.Find("StatImg"));

                    }
					
					else
					{
					    imgController.LoadAbilityStatImage(stats[j].type, playerAbilityStat.transform.Find("StatImg"));
					}
					
					playerAbilityStat.transform.Find("StatName").GetComponent<Text>().text = stats[j].name;
					// Starts by showing the old value with the stat's own decimal places;
					// UpdateAbility rewrites it during the animation.
					playerAbilityStat.transform.Find("StatVal").GetComponent<Text>().text = stats[j].prefix + stats[j].value.ToString("F" + stats[j].numDP) +  stats[j].unit;
					playerAbilityStat.transform.Find("StatChange").GetComponent<Text>().text = string.Empty;
					playerAbilityStat.SetActive(true);
					
					abilityAllTrans[i].Add(playerAbilityStat.transform);
					abilityStatName[i].Add(stats[j].name);
					abilityStatOldVal[i].Add(stats[j].value);
					abilityStatNewVal[i].Add(updatedStats[j].value);
					abilityStatUnit[i].Add(stats[j].unit);
					abilityStatPrefix[i].Add(stats[j].prefix);
					abilityNumDP[i].Add(stats[j].numDP);

					abilityStatCount[i]++;
				}
			}
		}
	}
	
	void Update() 
	{
		if(transitionInProgress)
		{
			UpdateScreen();
		}
	}
	
	/// <summary>
	/// Runs one frame of the current phase; each phase method moves progress to nextProgress when
	/// it finishes.
	/// </summary>
	void UpdateScreen()
	{
		if(progress == PROGRESS_ANIMATE_PROGRESS_BAR)
		{
			nextProgress = PROGRESS_UPDATE_LEVEL;
			UpdateProgressBar();
		}
		else if(progress == PROGRESS_UPDATE_LEVEL)
		{
			nextProgress = PROGRESS_SLIDEIN_ATTRIBUTES;
			UpdateLevel();
		}
		else if(progress == PROGRESS_SLIDEIN_ATTRIBUTES)
		{
			nextProgress = PROGRESS_UPDATE_ATTRIBUTES;
			SlideInAttributes();
		}
		else if(progress == PROGRESS_UPDATE_ATTRIBUTES)
		{
			nextProgress = PROGRESS_PAUSE_ATTRIBUTES;
			UpdateAttributes();
		}
		else if(progress == PROGRESS_PAUSE_ATTRIBUTES)
		{
			// Waits here with no timer until SkipScreen moves progress on.
			nextProgress = PROGRESS_CLEAR_ATTRIBUTES;
		}
		else if(progress == PROGRESS_CLEAR_ATTRIBUTES)
		{
			nextProgress = PROGRESS_PREPARE_ABILITY_SCREEN;
			SlideOutScreen(); // doesn't have to slide out, but I do it to hide the instantly swapped panes
		}
		else if(progress == PROGRESS_PREPARE_ABILITY_SCREEN)
		{
			nextProgress = PROGRESS_UPDATE_ABILITY;
			SlideInAbilities();
		}
		else if(progress == PROGRESS_UPDATE_ABILITY)
		{
			// If more abilities remain, a pause comes before the next one. With abilityCount 2,
			// ability 0 leads to PROGRESS_PAUSE_ABILITY and ability 1 leads to PROGRESS_END.
			if(abilityProgress < (abilityCount-1))
			{
				nextProgress = PROGRESS_PAUSE_ABILITY;
			}
			else
			{
				nextProgress = PROGRESS_END;
			}
		
			// abilityStatCount is indexed by abilityProgress, so at least one ability is needed
			// here; an ability with no changed stats moves on at once.
			if(abilityStatProgress < abilityStatCount[abilityProgress])
			{
				UpdateAbility();
			}
			else
			{
				abilityStatProgress = 0;
				progress = nextProgress;
			}
		}
		else if(progress == PROGRESS_PAUSE_ABILITY)
		{
			// Waits like the attribute pause. SkipScreen then raises abilityProgress, so
			// PROGRESS_CLEAR_ATTRIBUTES removes the shown ability and the next one slides in.
			nextProgress = PROGRESS_CLEAR_ATTRIBUTES;
		}

		else
		{
			// PROGRESS_END, and any other value, stops the per-frame updates.
			transitionInProgress = false;
		}
	}

	/// <summary>
	/// Handles a skip request and returns true only once the sequence has reached PROGRESS_END.
	/// During running phases it sets skipScreen and zeroes animateTime, so the current timed step
	/// and all later ones finish in a frame; nothing in this class clears skipScreen. At a pause
	/// phase it advances to the stored nextProgress instead.
	/// </summary>
	public bool SkipScreen()
	{
		if (progress < PROGRESS_PAUSE_ATTRIBUTES)
		{
			skipScreen = true;
			animateTime = 0.0f;
		    return false;
		}
		else if(progress == PROGRESS_PAUSE_ATTRIBUTES)
        {
            progress = nextProgress;
            return false;
        }
		else if(progress > PROGRESS_PAUSE_ATTRIBUTES && progress < PROGRESS_PAUSE_ABILITY)
		{
			skipScreen = true;
			animateTime =0.0f;
		    return false;
		}
		else if(progress == PROGRESS_PAUSE_ABILITY)
		{
			// Moving to the next ability before PROGRESS_CLEAR_ATTRIBUTES makes SlideOutScreen
			// pick abilitiesOuter[0] when abilityProgress is 1.
			abilityProgress++;
            progress = nextProgress;
            return false;
		}
		
		else if(progress >= PROGRESS_UPDATE_ABILITY && progress < PROGRESS_END)
		{
			skipScreen = true;
			animateTime = 0.0f;
		    return false;
		}
        else if(progress == PROGRESS_END)
        {
	        return true;
        }

        return false;
    }
	
	/// <summary>
	/// Releases the slide phases that wait on pause; PlayerUpgradeScreenAttribute calls it.
	/// </summary>
	public void Unpause()
	{
		pause = false;;
	}
	
	/// <summary>
	/// Animates the level bar from the start progress to the target for the start level and current
	/// rating. The bar gets half the phase time, so with 1.5 s it fills in 0.75 s and the phase
	/// then waits out the rest.
	/// </summary>
	void UpdateProgressBar()
	{
		if(!runOnceOnly)
		{
			animateTime = skipScreen ? 0f : 1.5f;
			
			// Set progress bar from original value to updated value
			int newProgress = PlayerFunctions.GetLevelProgressTarget(startLevel, playerData.rating);
			progressBar.transform.Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().startProgressBarTransition(startLevelProgress,0, newProgress, animateTime*0.5f, false);
			runOnceOnly = true;
		}
		
		// At 60 frames per second each frame adds about 1/90, so t passes 1 after roughly 90
		// frames. With animateTime 0 the float division gives infinity, and the phase ends on the
		// next frame.
		if(t < 1 )
		{
			t += Time.deltaTime/animateTime;
		}
		else
		{
			t = 0f;
			progress = nextProgress;
			runOnceOnly = false;
		}
	}
	
	/// <summary>
	/// Shows the new level in green and plays the card particles tinted by card type, then waits
	/// for animateTime.
	/// </summary>
	void UpdateLevel()
	{
		if(!runOnceOnly)
		{
			animateTime = skipScreen ? 0f : 0.5f;
			
			transform.Find("Upgrade-Level").GetComponent<Text>().text = Translation.GetText("card-level-num").Replace("{1}", playerData.level.ToString());
			transform.Find("Upgrade-Level").GetComponent<Text>().color = Util.HexToColour("01FF03");

			// Card type is taken from the current rating; any type other than the three below
			// plays no particles.
			int playerRating = PlayerFunctions.GetPlayerCardType(playerData.rating, "N");

			// play particle effects matching the card type
			if(playerRating == (int)PlayerCardType.Standard) // card type bronze
			{
				transform.Find("CardTemplate-Image").Find("ParticlesFireflies").GetComponent<ParticleSystem>().Play();
				transform.Find("CardTemplate-Image").Find("ParticlesFireflies").GetComponent<ParticleSystem>().startColor = new Color(1f, 0.7f, 0.27f, 0.5f);
			}
			if(playerRating == (int)PlayerCardType.Premium)	// card type silver
			{
				transform.Find("CardTemplate-Image").Find("ParticlesFireflies").GetComponent<ParticleSystem>().Play();
				transform.Find("CardTemplate-Image").Find("ParticlesFireflies").GetComponent<ParticleSystem>().startColor = new Color(0f, 1f, 1f, 0.5f);
			}
			if(playerRating == (int)PlayerCardType.Elite)	// card type gold
			{
				transform.Find("CardTemplate-Image").Find("ParticlesFireflies").GetComponent<ParticleSystem>().Play();
				transform.Find("CardTemplate-Image").Find("ParticlesFireflies").GetComponent<ParticleSystem>().startColor = new Color(1f, 0f, 1f, 0.5f);
			}

			runOnceOnly = true;
		}
		
		
		if(t < 1 )
		{
			t += Time.deltaTime/animateTime;
		}
		else
		{
			t = 0f;
			progress = nextProgress;
			runOnceOnly = false;
		}
	}
	
	/// <summary>
	/// Triggers the attribute panel slide, then waits until Unpause clears pause, unless the screen
	/// is being skipped.
	/// </summary>
	void SlideInAttributes()
	{
		if(!runOnceOnly)
		{
		    animateTime = skipScreen ? 0f : 0.1f;
			
        	if(skipScreen)
			{
				attributeOuter.GetComponent<Animator>().SetTrigger("slideInstant");
			}
        	else
        	{
				attributeOuter.GetComponent<Animator>().SetTrigger("startSliding");
        	}
            
			pause = true;
			runOnceOnly = true;
		}
		
		if(!pause || skipScreen)
		{
			progress = nextProgress;
			runOnceOnly = false;
		}
	}
	
	/// <summary>
	/// Animates the changed attributes one at a time, then resets attrProgress so the count starts
	/// from zero next time.
	/// </summary>
	void UpdateAttributes()
	{
		if(!runOnceOnly)
		{
			animateTime = skipScreen ? 0f : 0.25f;
			
			runOnceOnly = true;
		}

		if(attrProgress < attrCount)
		{
			UpdateAttribute();
		}
		else
		{
			attrProgress = 0;
			progress = nextProgress;
			runOnceOnly = false;
		}
		
	}
	
	/// <summary>
	/// Writes the interpolated value before advancing t; for example, start 60 and target 64 at t
	/// 0.5 show 62 and "+ 2". Once t reaches 1, the final colour is set and the next attribute
	/// starts with t at 0.
	/// </summary>
	void UpdateAttribute()
	{
		// change value text from original to updated
		int i = attrProgress;
		attributeAllTrans[i].Find("PlayerModal-Attr").GetComponentInChildren<Text>().text =  Mathf.Round(Mathf.Lerp(attributeChangesOldVal[i], attributeChangesNewVal[i], t)).ToString();
		
		int attrDiff = attributeChangesNewVal[i] - attributeChangesOldVal[i];
		attributeAllTrans[i].Find("PlayerModal-AttrChange").GetComponent<Text>().text = "+ " + Mathf.Round(Mathf.Lerp(0, attrDiff, t)).ToString();
		
		if(t < 1 )
		{
			t += Time.deltaTime/animateTime;
		}
		else
		{
			// change attribute colour to match new value
			PlayerAttributeFunctions.setAttributeColour(attributeAllTrans[i], attributeChangesNewVal[i]);

			t = 0f;
			attrProgress++;
		}
	}
	
	/// <summary>
	/// Removes the panel that was shown before the next ability: attributeOuter when
	/// abilityProgress is 0, and abilitiesOuter[0] when it is 1. Unlike the slide-in phases, it
	/// waits for Unpause even when skipping, and only then destroys the panel.
	/// </summary>
	void SlideOutScreen()
	{
		Transform objectToDespawn;
		switch(abilityProgress) {
		    case 0:
		    default:
		        objectToDespawn = attributeOuter;
		        break;
		    case 1:
		        objectToDespawn = abilitiesOuter[abilityProgress - 1];
		        break;
		}

		
		if(!runOnceOnly)
		{
			animateTime = skipScreen ? 0f : 0.1f;
		
        	if(skipScreen)
			{	
				objectToDespawn.GetComponentInParent<Animator>().SetTrigger("slideOutInstant");
			}
        	else
        	{
				objectToDespawn.GetComponentInParent<Animator>().SetTrigger("slideOutInstant");
        	}
            
			pause = true;
			runOnceOnly = true;
		}
		
		if(!pause)
		{
			Destroy(objectToDespawn.gameObject);
			
			progress = nextProgress;
			runOnceOnly = false;
		}
	}
	
	/// <summary>
	/// Slides in the outer at abilityProgress and plays the upgrade clip, then waits for Unpause
	/// unless skipping.
	/// </summary>
	void SlideInAbilities()
	{
		if(!runOnceOnly)
		{
			animateTime = skipScreen ? 0f : 0.75f;
			
        	if(skipScreen)
			{
				abilitiesOuter[abilityProgress].GetComponent<Animator>().SetTrigger("slideInstant");
			}
        	else
        	{
				abilitiesOuter[abilityProgress].GetComponent<Animator>().SetTrigger("slideInstant");

        	}
			
			gm.PlayClip(gm.mac.Upgrade_02, true);
			
			pause = true;
			runOnceOnly = true;
		}
		if(!pause || skipScreen)
		{
			progress = nextProgress;
			runOnceOnly = false;
		}
	}
	
	/// <summary>
	/// Animates one changed stat of the current ability. On entry it works out the change, caps its
	/// decimal places at 1 and picks a "+" for increases; a negative change keeps its own minus
	/// sign.
	/// </summary>
	void UpdateAbility()
	{
		int i = abilityStatProgress;
		
		if(!runOnceOnly)
		{
			
			attrChange = abilityStatNewVal[abilityProgress][i] - abilityStatOldVal[abilityProgress][i];
			attrNumDP = Util.GetNumDecimalPlaces(attrChange);
			if(attrNumDP > 1)
			{
				attrNumDP = 1;
			}

			if(attrChange > 0)
			{
				attrSign = "+";
			}
			else
			{
				attrSign = string.Empty;
			}

			runOnceOnly = true;
		}
		
		// Does nothing while paused, unless the screen is being skipped.
		if(!pause || skipScreen)
		{
			float value, changeValue = 0;
			string attrValText = string.Empty;
			string attrChangeValText = string.Empty;
			
			
			value = Mathf.Lerp(abilityStatOldVal[abilityProgress][i], abilityStatNewVal[abilityProgress][i], t);
			changeValue = Mathf.Lerp(0, attrChange, t);
				
			
			// For example, old 10, new 12.5, unit "%" and an empty prefix, with one decimal place,
			// show "12.5%" and "+2.5%" at t 1.
			if(abilityStatUnit[abilityProgress][i] != string.Empty)
			{
				attrValText = abilityStatPrefix[abilityProgress][i] + value.ToString("F" + attrNumDP) + abilityStatUnit[abilityProgress][i];
				attrChangeValText = attrSign + changeValue.ToString("F" + attrNumDP) + abilityStatUnit[abilityProgress][i];;
			}
			else
			{
				attrValText = abilityStatPrefix[abilityProgress][i] + value.ToString("F" + attrNumDP);
				attrChangeValText = attrSign + changeValue.ToString("F" + attrNumDP);
			}
				
			abilityAllTrans[abilityProgress][i].Find("StatVal").GetComponentInChildren<Text>().text = attrValText;
			abilityAllTrans[abilityProgress][i].Find("StatChange").GetComponent<Text>().text = attrChangeValText;
			
			if(t < 1 )
			{
				t += Time.deltaTime/animateTime;
			}
			else
			{
				// Clearing runOnceOnly makes the next stat recompute its change and sign.
				t = 0f;
				abilityStatProgress++;
				runOnceOnly = false;
			}
		}
	}

}
