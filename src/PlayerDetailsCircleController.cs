/*
 * Drives the small on-pitch badge for one player: name, level, a five-segment fitness bar, two
 * ability recharge icons, a blink animation, a short ability-name toast and the opposition aiming
 * arrow. Child objects are looked up by name under this transform, or under the parent's first
 * child for the name text, and some are cached on first use. Start captures the fade targets and
 * their starting alpha. SetDetailsFadeAmount later scales those alphas. UpdateCircleIcons uses
 * per-slot flags so that the recharge effects fire only when a slot's recharge changes, not on
 * every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerFunctions;

public class PlayerDetailsCircleController : MonoBehaviour
{
    private bool isFlashing = false;
    public int numSprites = 0;

    private Text playerText;
    private MatchCardCycler cardCycler;

    /// <summary>
    /// One flag per recharge icon slot, recording whether that icon's sprite is currently enabled;
    /// both start true, so the first UpdateCircleIcons call switches off any slot that is not
    /// recharged.
    /// </summary>
    private bool[] abilityIconShownFlags = new bool[2];
    private bool hideAbilityIcons = false;

    private OppositionSwingometer oppArrow;
    private Color setupColour;
    private bool doOnce = true;
    private PlayerAbilityImageController abilityImageController;

    /// <summary>
    /// Ten fade targets: slots 0-4 are the level panel, its shadow, the fitness panel and the two
    /// recharge fills, and slots 5-9 are FitnessLevel0..4. fadingMax holds each one's alpha as
    /// captured in Start.
    /// </summary>
    private SpriteRenderer[] fadingSprites = new SpriteRenderer[10];
    private float[] fadingMax = new float[10];

    /// <summary>
    /// Used both as the number of fitness segments and as the offset of those segments inside
    /// fadingSprites.
    /// </summary>
    private const int extraSprites = 5;

    private bool fadeVarsSetup = false;
    private bool faded = false;
    private CanvasGroup textGroup;

    private Transform fill1;
    private Transform fill2;

    public float lastFitnessLevel = -1;

    
    private SpriteRenderer[] fitnessBar;
    private bool fitnessShown = false;

    private AbilityButtonController abilitiesButtons;

    // Start is called before the first frame update
    void Start()
    {
        
        // Marks both icons as shown so the flag logic in UpdateCircleIcons starts from the
        // sprites' visible state.
        abilityIconShownFlags[0] = true;
        abilityIconShownFlags[1] = true;
        if (this.transform.Find("LevelPanel") != null)
        {
            fadingSprites[0] = this.transform.Find("LevelPanel").GetComponent<SpriteRenderer>();
            fadingSprites[1] = this.transform.Find("LevelPanel/PanelShadow").GetComponent<SpriteRenderer>();
            fadingSprites[2] = this.transform.Find("FitnessPanel").GetComponent<SpriteRenderer>();
            

            fadingSprites[3] = this.transform.Find("RechargeFill1").GetComponent<SpriteRenderer>();
            fadingSprites[4] = this.transform.Find("RechargeFill2").GetComponent<SpriteRenderer>();

            // Fills slots 5-9: for i = 0 it stores FitnessLevel0 at index 5, and for i = 4 it
            // stores FitnessLevel4 at index 9.
            for (int i = 0; i < extraSprites; i++)
            {
                fadingSprites[i + extraSprites] = this.transform.Find("FitnessPanel").Find("FitnessLevel" + i).GetComponent<SpriteRenderer>();
            }

            for (int i = 0; i < fadingSprites.Length; i++)
            {
                // Records the alpha each sprite starts with, so fading scales from that value
                // rather than from fully opaque.
                fadingMax[i] = fadingSprites[i].color.a;
            }

            textGroup = this.GetComponent<CanvasGroup>();
            // SetDetailsFadeAmount does nothing until this is set, so badges without a LevelPanel
            // never fade.
            fadeVarsSetup = true;
        }
    }


    // Update is called once per frame
    void Update()
    {
        if(doOnce)
        {
            // Searches every frame until the swingometer child exists. Once found, doOnce is
            // cleared and the search stops.
            if (this.transform.Find("OppPlayerSwingometer")!=null)
            {
                this.oppArrow = this.transform.Find("OppPlayerSwingometer").GetComponent<OppositionSwingometer>();
                doOnce = false;
            }
            if(this.oppArrow!=null )
            {
                // The arrow receives setupColour only in the frame it is found, so a later
                // setFitnessColour call does not recolour it.
                oppArrow.SetupColour(setupColour);      
            }
        }
    }

    public void SetName(string name)
    {
        // The name label lives under the parent's first child, not under this transform.
        Transform t = transform.parent.GetChild(0).Find("NameText");
        playerText = t.GetComponent<Text>();
        playerText.text = name;
    }


    public void setFitnessColour(Color colour)
    {

        // The feet circle gets the team colour with zero alpha, while the level panel and
        // highlight below get it fully opaque.
        colour.a = 0;
        transform.Find("FeetCircle").GetComponent<SpriteRenderer>().color = colour;

        colour.a = 1;
        transform.Find("LevelPanel").GetComponent<SpriteRenderer>().color = colour;
        transform.Find("Highlight").GetComponent<SpriteRenderer>().color = colour;

        // Runs before the dark-colour check, so the first call caches the segments and hides the
        // fitness panel before it is recoloured.
        SetupFitness();
        // When Util.IsColourTooDark reports the colour as dark, the fitness panel and level text
        // switch to white, and the text outline switches to black.
        if (Util.IsColourTooDark(colour))
        {
            this.transform.Find("FitnessPanel").GetComponent<SpriteRenderer>().color = Util.HexToColour("FFFFFFB8");
            this.transform.Find("LevelPanel/LevelText").GetComponent<Text>().color = Util.HexToColour("FFFFFFFF");
            this.transform.Find("LevelPanel/LevelText").GetComponent<Outline>().effectColor = Util.HexToColour("000000FF");
        }

        if(fitnessBar!=null)
        {
            for (int i = 0; i < extraSprites; i++)
            {
                fitnessBar[i].color = colour;
            }
        }

        // Kept for Update, which passes it to the swingometer once that object is found.
        setupColour = colour;
        
    }


    /// <summary>
    /// Caches the five FitnessLevel segment renderers on the first call that finds FitnessPanel,
    /// and hides that panel at that moment. Later calls do nothing.
    /// </summary>
    public void SetupFitness()
    {
        if(fitnessBar==null)
        {
            Transform fitness = this.transform.Find("FitnessPanel");
            if (fitness != null)
            {
                fitnessBar = new SpriteRenderer[extraSprites];
                for (int i = 0; i < extraSprites; i++)
                {
                    fitnessBar[i] = fitness.Find("FitnessLevel" + i).GetComponent<SpriteRenderer>();
                }
                fitness.gameObject.SetActive(false);
            }
        }
        
    }
    
    public void SetFitnessBar(float fitness)
    {

        // Maps fitness in 0..1 onto lit segments as (2·fitness − 1)·5. For example, 0.8 gives 3,
        // 1.0 gives 5, and anything at or below 0.5 gives 0 or less.
        float n = ((fitness - (1 - fitness)) * extraSprites);
        int n1 = (int)Mathf.Round(n);


        // The panel is first revealed once fewer than all five segments would be lit. It is not
        // hidden again here.
        if (n1 < extraSprites && fitnessShown==false)
        {
            this.transform.Find("FitnessPanel").gameObject.SetActive(true);
            fitnessShown = true;
        }

        // The clamp comes after the visibility check, so negative counts still count as "not full"
        // when that check runs.
        n1 = Mathf.Clamp(n1, 0, extraSprites);

        SetupFitness();
        if (fitnessBar!=null)
        {
            // Enables the first n1 segments and disables the rest. For example, n1 = 3 lights
            // segments 0-2 and turns off 3-4.
            for (int i = 0; i < n1; i++)
            {
                fitnessBar[i].enabled = true;
            }
            for (int i = n1; i < extraSprites; i++)
            {
                fitnessBar[i].enabled = false;
            }
        }
    }

    public void SetDetailsFadeAmount(float fade)
    {
        if (fadeVarsSetup)
        {
            // Only acts when fade is below 1 or a previous call has run, so an initial call with 1
            // leaves the sprites untouched.
            if (fade<1f || faded)
            {
                Color refColor;
                for (int i = 0; i < fadingSprites.Length; i++)
                {
                    refColor = fadingSprites[i].color;
                    if (fade != 0 && fade != 1)
                    {
                        // Each alpha is scaled by the maximum captured in Start, so a sprite that
                        // started at 0.5 alpha never exceeds 0.5.
                        refColor.a = (1f - fade) * fadingMax[i];
                    }
                    else
                    {
                        refColor.a = fade * fadingMax[i];
                    }
                    fadingSprites[i].color = refColor;
                }
                if (fade != 0 && fade != 1)
                {
                    textGroup.alpha = 1f - fade;
                }
                else
                {
                    textGroup.alpha = fade;
                }
                if (fade >= 1f)
                {
                    this.faded = false;
                }
                this.faded = true;
            }
        }
    }

    public void setPlayerLevelNumber(int level)
    {
        Text text = this.transform.Find("LevelPanel").Find("LevelText").GetComponent<Text>();
        text.text = level.ToString();
    }

    public void SetPlayerAbilityIcon(int abilityID, int index) {

        // GameObject.Find is retried on each call until it succeeds. After that the controller and
        // both fill transforms stay cached.
        if (abilityImageController == null)
            abilityImageController = GameObject.Find("MenuGlobals").GetComponent<PlayerAbilityImageController>();

        if (fill1 == null)
            fill1 = transform.Find("RechargeFill1");

        if (fill2 == null)
            fill2 = transform.Find("RechargeFill2");

        // load up some icons
        if (abilityImageController != null && fill1 != null && fill2 != null)
        {
            // Index 0 loads into the first recharge fill, and any other index loads into the
            // second.
            if(index==0)
                abilityImageController.LoadAbilityImage(abilityID, fill1);
            else
                abilityImageController.LoadAbilityImage(abilityID, fill2);

        }
    }

    public void setAbilityCost(float percentage)
    {
    }

    public void setFitness(float fitness, int shirtID)
    {
        // Converts a 0-100 value into 0..1. Work happens only when the value differs from the last
        // one stored, and the card cycler lookup runs only while that reference is null.
        float fitnessLevel = fitness / 100;
        if (fitnessLevel != lastFitnessLevel)
        {
            if (this.cardCycler == null)
            {
                this.cardCycler = GameObject.Find("LeftPlayerAbilitySlot").GetComponent<MatchCardCycler>();
            }

            lastFitnessLevel = fitnessLevel;
        }
    }

    /// <summary>
    /// Syncs the recharge icons with player.abilitiesRecharge, where a value of 0 means the slot is
    /// ready. The shown flags make the effects edge-triggered: particles, animator triggers and
    /// button clearing run once per change to 0, not every call.
    /// </summary>
    public void UpdateCircleIcons(cPlayer player)
    {
        SpriteRenderer showSprite = null;
        // While hidden by HideNameAndLevel, every slot is turned off whatever its recharge value.
        // ShowPlayerAbility lifts this, and icons reappear on the next call that sees a slot at 0.
        if (hideAbilityIcons)
        {
            if (player.abilitiesRecharge != null)
            {
                // A player with a single ability never uses the second icon, so that icon is
                // switched off once here.
                if (player.abilitiesRecharge.Length == 1 && abilityIconShownFlags[1] == true)
                {
                    showSprite = this.transform.Find("RechargeFill2").GetComponent<SpriteRenderer>();
                    showSprite.enabled = false;
                    abilityIconShownFlags[1] = false;
                }
                for (int i = 0; i < player.abilitiesRecharge.Length; i++)
                {
                    // Turn off when we stop drawing as we won't have a canvas to draw to
                    if (abilityIconShownFlags[i] == true)
                    {
                        showSprite = this.transform.Find("RechargeFill" + (i + 1)).GetComponent<SpriteRenderer>();
                        showSprite.enabled = false;
                        abilityIconShownFlags[i] = false;
                    }
                }
            }
        }
        else
        {
            if (player.abilitiesRecharge != null)
            {
                if (player.abilitiesRecharge.Length == 1 && abilityIconShownFlags[1] == true)
                {
                    showSprite = this.transform.Find("RechargeFill2").GetComponent<SpriteRenderer>();
                    showSprite.enabled = false;
                    abilityIconShownFlags[1] = false;
                }
                for (int i = 0; i < player.abilitiesRecharge.Length; i++)
                {
                    if (player.abilitiesRecharge[i] == 0)
                    {
                        if (abilityIconShownFlags[i] == false)
                        {
                            showSprite = this.transform.Find("RechargeFill" + (i + 1)).GetComponent<SpriteRenderer>();
                            showSprite.enabled = true;
                            // The recharge effects (fireflies, fill animation and the button
                            // reset) fire only on the call where this slot first becomes ready.
                            this.transform.Find("RechargeFireflies").GetComponent<ParticleSystem>().Play();
                            this.transform.Find("RechargeFill" + (i + 1)).GetComponent<Animator>().SetTrigger("AbilityRecharged");

                            if (abilitiesButtons == null)
                            {
                                abilitiesButtons = GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>();
                            }

                            if (abilitiesButtons != null)
                            {
                                abilitiesButtons.ClearButtonUsed();
                            }

                            // Only the first slot also pulses the circle highlight.
                            if (i == 0)
                            {
                                this.transform.Find("Highlight").GetComponent<Animator>().SetTrigger("AbilityRecharged");
                            }

                            abilityIconShownFlags[i] = true;
                        }
                    }
                    else
                    {
                        // Turn off when we stop drawing as we won't have a canvas to draw to
                        if (abilityIconShownFlags[i] == true)
                        {
                            showSprite = this.transform.Find("RechargeFill" + (i + 1)).GetComponent<SpriteRenderer>();
                            showSprite.enabled = false;
                            abilityIconShownFlags[i] = false;
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// Writes the animator bool only when the requested state differs from the cached one, avoiding
    /// repeated SetBool calls each frame.
    /// </summary>
    public void setFlashing(Boolean flash)
    {
        if (flash)
        {
            if (!isFlashing)
            {
                this.GetComponent<Animator>().SetBool("startBlinking", true);
                isFlashing = true;
            }
        }
        else
        {
            if (isFlashing)
            {
                this.GetComponent<Animator>().SetBool("startBlinking", false);
                isFlashing = false;
            }
        }
    }

    public void showAbilityToast(string abilityName)
    {
        // The toast is the parent's seventh child, at index 6, and is expected to carry a
        // TextMesh.
        this.transform.parent.GetChild(6).GetComponent<TextMesh>().text = abilityName;
        this.transform.parent.GetChild(6).gameObject.SetActive(true);
        // Each call starts its own 1.5-second timer, and the toast is hidden whenever any pending
        // timer ends.
        StartCoroutine(HideAbilityToast());
    }

    IEnumerator HideAbilityToast()
    {
        yield return new WaitForSeconds(1.5f);
        this.transform.parent.GetChild(6).gameObject.SetActive(false);
    }

    public void SetPowerBarFill(float fillAmount)
    {
        Transform powerBar = transform.Find("FitnessFill");
        Image powerBarImage = powerBar.GetComponent<Image>();
        powerBarImage.fillAmount = fillAmount;
    }


    /// <summary>
    /// Hides the name, level and fitness panels, and tells UpdateCircleIcons to switch off the
    /// ability icons. The Show methods below undo these one at a time.
    /// </summary>
    public void HideNameAndLevel()
    {
        transform.parent.GetChild(0).Find("NameText").gameObject.SetActive(false);
        transform.Find("LevelPanel").gameObject.SetActive(false);
        transform.Find("FitnessPanel").gameObject.SetActive(false);
        hideAbilityIcons = true;
    }

    public void ShowPlayerName()
    {
        transform.parent.GetChild(0).Find("NameText").gameObject.SetActive(true);
    }

    public void ShowPlayerLevel()
    {
        transform.Find("LevelPanel").gameObject.SetActive(true);
    }

    public void ShowPlayerFitness()
    {
        transform.Find("FitnessPanel").gameObject.SetActive(true);
    }

    public void ShowPlayerAbility()
    {
        hideAbilityIcons = false;
    }

    /// <summary>
    /// Both aimer methods use the swingometer cached by Update, so they need at least one frame to
    /// have run after that child exists.
    /// </summary>
    public void ShowAimerArrow()
    {
        oppArrow.StartSwinging();
    }

    public void HideAimerArrow()
    {
        oppArrow.StopSwinging();
        oppArrow.HideSwingArrow();
    }
}
