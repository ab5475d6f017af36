using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// Holds up to MAX_KITS chosen kits per club and enforces that no two filled slots share either of
/// their two colours before saving the choice to the server.
/// </summary>
public class KitImageController : MonoBehaviour {
    public UnityEngine.Sprite[] kitImages;
    public UnityEngine.Sprite noKitImage;

    public UnityEngine.Sprite defaultHomeKitImage;
    public Dictionary<string, UnityEngine.Sprite> kits;

    private KitData[] kitSlots = new KitData[MAX_KITS];

    public const int MAX_KITS = 3;

    private int selectedKitSlot = 0;

    public void LoadKitImage(int kitID, Transform target) {
        // Load a kit image into the parameter target subject to the kit sizes dictating its scale
        SpriteRenderer spriteRenderer = target.GetComponent<SpriteRenderer>();
        // The renderer size is captured before the sprite swap and restored after it, so every kit
        // keeps the slot's size whatever the new sprite's own size.
        Vector2 size = new Vector2();
        size.x = spriteRenderer.size.x;
        size.y = spriteRenderer.size.y;
        // Kit IDs are 1-based, so kit 1 is kitImages[0]; an ID of 0 or above kitImages.Length
        // throws.
        spriteRenderer.sprite = kitImages[kitID - 1];
        spriteRenderer.size = size;
    }

    public void LoadNoKitImage(Transform target) {
        // Load a kit image into the parameter target subject to the kit sizes dictating its scale
        SpriteRenderer spriteRenderer = target.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = noKitImage;

        // Make it partially transparent
        spriteRenderer.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
    }

    public void LoadDefaultHomeKitImage(Transform target) {
        // Load a kit image into the parameter target subject to the kit sizes dictating its scale
        SpriteRenderer spriteRenderer = target.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = defaultHomeKitImage;
    }

    public void SaveKitSelection() {
        AjaxRequest ajaxRequest = this.gameObject.AddComponent<AjaxRequest>();

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "saveKit");
     
        // An empty slot is sent as "0", the same value InitialiseKitSelection reads back as "no
        // kit".
        postData.Add("kit1", kitSlots[0] == null ? "0" : kitSlots[0].KitID.ToString());
        postData.Add("kit2", kitSlots[1] == null ? "0" : kitSlots[1].KitID.ToString());
        postData.Add("kit3", kitSlots[2] == null ? "0" : kitSlots[2].KitID.ToString());

        // The callback is empty, so local game data is updated below whether or not the post
        // succeeds.
        ajaxRequest.Post(postData, SaveKitCallback);

        // Update the local game data
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        // Assumes selectedClubKits already has at least MAX_KITS entries; a shorter or null array
        // throws here.
        for (int k = 0; k < KitImageController.MAX_KITS; k++) {
            // Set the kits on the main gameData
            gm.gameData.selectedClubKits[k] = kitSlots[k] == null ? 0 : kitSlots[k].KitID;
        }

        // Update the kit chosen icon in the squad screen to whatever the chosen kit is
        GameObject.Find("MenuGlobals").GetComponent<KitImageController>().DrawKitChooseSquadIcon();
    }

    public void SaveKitCallback(UnityWebRequest response) {

    }

    public void InitialiseKitSelection() {
        // Populate the kit slots based on the loaded kits from Init
        selectedKitSlot = -1;   // No slots initially selected

        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        if(gm.gameData.selectedClubKits != null) {
            // Entries beyond MAX_KITS would overrun kitSlots, so the loaded array must not be
            // longer than three.
            for(int k=0; k < gm.gameData.selectedClubKits.Length; k++) {
                if(gm.gameData.selectedClubKits[k] > 0) {
                    kitSlots[k] = gm.GetKitData(gm.gameData.selectedClubKits[k]);
                } else {
                    kitSlots[k] = null;
                }
            }
        }
    }

    /// <summary>
    /// Passing -1 deselects every slot without clearing any kit.
    /// </summary>
    public void StartKitSelect(int kitSlot) {
        // Render the selector hitboxes. Reset the other 2 slots
        selectedKitSlot = kitSlot;

        // Loop over each kit slot
        for(int k=0; k < MAX_KITS; k++) {
            GameObject selectedKitContainer = GameObject.Find("SelectedKit" + (k+1));
            Color spriteColor = selectedKitContainer.GetComponent<SpriteRenderer>().color;

            if(k == kitSlot) {
                // Make this slot green and wobble it
                selectedKitContainer.GetComponent<Animator>().SetLayerWeight(1, 1.0f);
                selectedKitContainer.GetComponent<Animator>().SetBool("Wobble", true);
                selectedKitContainer.GetComponent<SpriteRenderer>().color = Util.HexToColour("00C500FF");
            } else {
                // Reset other slots to white
                selectedKitContainer.GetComponent<Animator>().SetLayerWeight(1, 0.0f);
                selectedKitContainer.GetComponent<Animator>().SetBool("Wobble", false);
                selectedKitContainer.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, spriteColor.a);
            }
        }

        // Wipe the kit that we're trying to change from the slot list (this will clear the no. 3 slot if a kit is in there that isn't compatible with the proposed kit we're trying to put in slot 2
        if(kitSlot >= 0) {
            kitSlots[kitSlot] = null;
        }

        // Update slots in the UI
        DrawKitSlots();

        // Recolour kits based on suitability w/ existing slots
        DrawKitsAvailability();

        // Save kit selection to DB
        SaveKitSelection();
    }

    // Called by the SetKitScreen when a kit is selected
    public void SelectKit(int kitID) {
        if (selectedKitSlot >= 0) {
            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

            // Fill the kit slot in the UI with this kit if it's viable
            GameObject selector = GameObject.Find("SelectedKit" + (selectedKitSlot + 1));
            Transform spriteRenderer = selector.transform.Find("Image");

            // Choosing a clashing kit, or the kit already in the slot, falls through to the clash
            // toast.
            if (CanSelectKit(selectedKitSlot, kitID)) {
                // Can fill the requested kit slot w/ this kit without issue
                if (kitSlots[selectedKitSlot] == null || kitSlots[selectedKitSlot].KitID != kitID) {
                    // Only action this if we're actually trying to change the kit
                    // We're trying to unfill a kit slot where we've chosen the kit that's already there
                    if(kitSlots[selectedKitSlot] != null && kitSlots[selectedKitSlot].KitID == kitID) {
                        kitSlots[selectedKitSlot] = null;
                    }else{
                        KitData kit = gm.GetKitData(kitID);
                        kitSlots[selectedKitSlot] = kit;
                    }

                    // Show the image
                    spriteRenderer.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

                    // Deselect the slot
                    StartKitSelect(-1);

                    // Save kit selection
                    SaveKitSelection();
                    return;
                }
            }

            gm.ShowToast(Translation.GetText("kit-colour-clash"), true);
        }
    }

    public void DrawKitsAvailability() {
        // Do this by going down the list of kits and updating the alpha value for each one
        GameObject kitRows = GameObject.Find("ChooseKitRows(Clone)");

        for(int k=0; k < kitRows.transform.childCount; k++) {
            Transform childRow = kitRows.transform.GetChild(k);
            DrawKitAvailability(childRow);
        }
    }

    public void DrawKitAvailability(Transform kitRow) {
        if (kitRow.gameObject.activeInHierarchy) {
            // Get the kit ID
            int kitID = int.Parse(kitRow.name.Substring(9));

            // Pull the hitbox for this row
            GameObject selector = GameObject.Find("HitboxRow" + kitID);

            // Only rows that fit the edited slot and differ from its current kit stay fully
            // opaque; everything else is set to alpha 0.5.
            if(selectedKitSlot >= 0 && CanSelectKit(selectedKitSlot, kitID)) {
                // The kit is clickable but let the colour stand. This slot was already filled
                if (kitSlots[selectedKitSlot] == null || kitSlots[selectedKitSlot].KitID != kitID) {
                    // Make the kit row row opaque
                    Color currentKitRowColor = kitRow.GetComponent<SpriteRenderer>().color;
                    kitRow.GetComponent<SpriteRenderer>().color = new Color(currentKitRowColor.r, currentKitRowColor.g, currentKitRowColor.b, 1);
                    return;
                }
            }

            // The colours are a clash. Make the kit row translucent
            Color currentColor = kitRow.GetComponent<SpriteRenderer>().color;
            kitRow.GetComponent<SpriteRenderer>().color = new Color(currentColor.r, currentColor.g, currentColor.b, 0.5f);
        }
    }

    public void DrawKitSlots() {
        /* Create or discard the kit images in the slots. No animation or actual SetKit() calls. 
        All that is done here is a static representation of the slots from the kits object */

        for (int k = 0; k < MAX_KITS; k++) {
            // Setup
            GameObject selector = GameObject.Find("SelectedKit" + (k + 1));
            Color selectorColor = selector.GetComponent<SpriteRenderer>().color;
            
            // Image set-up
            if (kitSlots[k] != null) {
                LoadKitImage(kitSlots[k].KitID, selector.transform.Find("Image"));
            } else {
                LoadNoKitImage(selector.transform.Find("Image"));
            }

            // Copied into a local so each listener captures its own slot number rather than the
            // shared loop variable.
            int slot = k;
            // Link up on-click action
            selector.GetComponent<Button>().onClick.RemoveAllListeners();
            selector.GetComponent<Button>().onClick.AddListener(() => { StartKitSelect(slot); });
        }
    }

    public void DrawKitChooseSquadIcon() {
        // Show the kit chosen button on the squad screen
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        if (gm.gameData.selectedClubKits != null && gm.gameData.selectedClubKits.Length > 0) {
            Transform kitImageContainer = GameObject.Find("ChooseKitButton/KitImage").transform;

            // Slot 0 is shown as the club's main kit; with no kit there the default home image is
            // used.
            if (gm.gameData.selectedClubKits[0] > 0) {
                LoadKitImage(gm.gameData.selectedClubKits[0], kitImageContainer);
            } else {
                LoadDefaultHomeKitImage(kitImageContainer);
            }
        }
    }

    /// <summary>
    /// Returns true when kitID shares no colour with any filled slot other than kitSlot; with every
    /// other slot empty it is always true.
    /// </summary>
    private bool CanSelectKit(int kitSlot, int kitID) {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        // Get kit object for the selected kit
        bool isCompatible = true;
        KitData kit = gm.GetKitData(kitID);

        // Loop over the current kit slots, and make sure we're not clashing colours with them
        for (int k = 0; k < MAX_KITS; k++) {
            if (k != kitSlot) {
                KitData otherKit = kitSlots[k];

                if (otherKit != null) {
                    // Check if there's any allowance for colour clash in the kits
                    isCompatible = AreKitsCompatible(kit, otherKit);

                    if (!isCompatible) {
                        break;
                    }
                }
            }
        }

        return isCompatible;
    }

    /// <summary>
    /// Two kits are compatible only if none of their four colour pairings match, e.g. red/white
    /// against blue/white clashes on white.
    /// </summary>
    private bool AreKitsCompatible(KitData kit1, KitData kit2) {
        // Determine if two kits have a valid colour combination
        bool isCompatible = false;
        
        if(    kit1.Colour1 != kit2.Colour1 
            && kit1.Colour1 != kit2.Colour2 
            && kit1.Colour2 != kit2.Colour1 
            && kit1.Colour2 != kit2.Colour2) {
            isCompatible = true;
        }

        return isCompatible;
    }
}
