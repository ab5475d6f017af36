/*
 * Long-press drag-and-drop for player cards whose hit boxes are children of this object, swapping
 * two slots through Tactics.tacticsSwapPlayersInSlots. Outside edit mode, Update times a press on
 * a nonzero slot and enters edit mode once the hold time is met and the pointer has moved past the
 * dead zone; edit mode sets the cards wobbling and turns swiping off. In edit mode, a pressed
 * frame picks up the card under the pointer, parks it on the shared MovingCard object and moves
 * that object with the pointer, growing whichever other card is hovered. Release puts the card
 * back, may swap, and leaves edit mode. Slot 0 is never picked up or swapped.
 */
using UnityEngine;

public class SwappableController : MonoBehaviour
{
    bool runOnce = true;
    /// <summary>
    /// Seconds a press must be held, counted outside matches only, before pointer movement can open
    /// edit mode; at 60 fps, three frames of about 0.0167 s each pass it.
    /// </summary>
    float maxHoldTime = 0.05f;
    float screenWidthScale = 1f;
    float screenHeightScale = 1f;
    /// <summary>
    /// Pointer travel in screen pixels from the first press that is needed to enter edit mode once
    /// the hold time is met.
    /// </summary>
    float deadZoneDistance = 10f;

    /// <summary>
    /// When false, presses neither start the hold timer nor pick up a card in edit mode, though the
    /// first frame after EnterEditMode still picks one up.
    /// </summary>
    public bool draggingEnabled = true;
    bool dragging = false;
    bool pressed = false;
    bool holding = false;
    bool editMode = false;
    /// <summary>
    /// Set by EnterEditMode so the next pressed frame picks up a card even though it is not a new
    /// press; cleared once that pickup has run.
    /// </summary>
    bool justEnteredEditMode = false;
    /// <summary>
    /// Recomputed on each press; in a match the hold time is skipped and only the dead zone counts.
    /// </summary>
    bool isMatch = false;
    float timeHeld = 0f;
    Vector3 mousePos = new Vector3();
    Vector3 firstPressPos;
    /// <summary>
    /// True from pickup until release; it gates both following the pointer and the drop handling.
    /// </summary>
    bool mousePosSet = false;

    Vector3 tempMousePos = new Vector3();
    Vector3 mousePosDelta = new Vector3();
    Vector2 newCanvasPos = new Vector2();
    Vector2 originalPos = new Vector2();
    Vector2 startCanvasPos = new Vector2();

    GameObject movingCanvas;
    RectTransform movingCanvasRect;
    Transform parentReference;
    Transform playerCard;
    /// <summary>
    /// Slot being dragged; set on a press outside edit mode and replaced at pickup in edit mode.
    /// </summary>
    SwappableElement elementToDrag;
    SwappableElement elementToSwapWith;
    Tactics tactics;
    RaycastHit2D[] hits2D;
    SwappableElement lastElementHovered;
    SwappableElement thisElementHovered;
    GameObject currentBigPlayerCard;

    Vector3 currentMouseWorldPos = new Vector3();

    /// <summary>
    /// Camera for every screen-to-world conversion: UICamera when one exists, else the main camera.
    /// </summary>
    Camera camToUse;
    /// <summary>
    /// Name prefix which, joined with a slot ID, names the sibling of this object whose first child
    /// is that slot's card.
    /// </summary>
    public string hitboxNames;

    void Start()
    {
        movingCanvas = GameObject.Find("MovingCard");
        tactics = GameObject.Find("GameManager").GetComponent<Tactics>();
        if (GameObject.Find("UICamera") != null){
            camToUse = GameObject.Find("UICamera").GetComponent<Camera>();
        } else {
            camToUse = Camera.main;
        }
    }

    void Update()
    {
        if (runOnce)
        {
            Rect aRect;
            if ((bool)GameObject.Find("GameCanvas")){
                aRect = GameObject.Find("GameCanvas").GetComponent<RectTransform>().rect;
            } else
            {
                aRect = GameObject.Find("MatchCanvas").GetComponent<RectTransform>().rect;
            }
            screenWidthScale = Screen.width / aRect.width;
            screenHeightScale = Screen.height / aRect.height;
            movingCanvasRect = movingCanvas.GetComponent<RectTransform>();
            runOnce = false;
        }


        if (editMode){
            
            // In edit mode a held button means picking up or dragging, and its release means
            // dropping.
            if (Input.GetMouseButton(0))
            {
                hits2D = Physics2D.RaycastAll(camToUse.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                // Hover growth runs only while a card is carried: over its own slot any grown card
                // shrinks; over another nonzero slot that slot's card grows once per change of
                // slot; slot 0 changes nothing.
                if (elementToDrag != null){

                    for (int i = 0; i < hits2D.Length; i++)
                    {
                        if (hits2D[i].transform.parent == transform)
                        {
                            thisElementHovered = hits2D[i].transform.GetComponent<SwappableElement>();
                            if (thisElementHovered.slotID == elementToDrag.slotID)
                            {
                                if (currentBigPlayerCard != null)
                                {
                                    Tactics.TogglePlayerCardGrow(currentBigPlayerCard, false);
                                }
                                currentBigPlayerCard = null;
                                lastElementHovered = null;
                            }
                            else if (thisElementHovered.slotID != 0)
                            {
                                if (lastElementHovered != thisElementHovered)
                                {
                                    lastElementHovered = thisElementHovered;
                                    if (currentBigPlayerCard != null)
                                    {
                                        Tactics.TogglePlayerCardGrow(currentBigPlayerCard, false);
                                    }
                                    currentBigPlayerCard = transform.parent.Find(hitboxNames+thisElementHovered.slotID).GetChild(0).gameObject;
                                    Tactics.TogglePlayerCardGrow(currentBigPlayerCard, true);
                                }
                            }
                        }
                    }
                }
    
                // Pickup runs on a fresh press or on the first pressed frame after entering edit
                // mode. The last child hit decides, and a slot 0 there yields nothing; if no child
                // is hit, elementToDrag keeps its earlier value, such as the slot pressed before
                // edit mode began.
                if ((Input.GetMouseButtonDown(0) && draggingEnabled) || justEnteredEditMode)
                {
                    for (int i = 0; i < hits2D.Length; i++)
                    {
                        if (hits2D[i].transform.parent == transform)
                        {
                            elementToDrag = hits2D[i].transform.GetComponent<SwappableElement>();
                            if (elementToDrag.slotID == 0)
                            {
                                elementToDrag = null;
                            }
                        }                  
                    }

                    if (elementToDrag == null)
                    {
                        LeaveEditMode();
                    }
                    else
                    {
                        mousePosSet = true;
                        mousePos = Input.mousePosition;
                        playerCard = transform.parent.Find(hitboxNames + elementToDrag.slotID).GetChild(0);
                        originalPos = playerCard.GetComponent<RectTransform>().anchoredPosition;
                        parentReference = playerCard.parent.transform;

                        // A screen point with z of 10 converts to a world point 10 units in front
                        // of camToUse; the holder and the card are both placed there so the card's
                        // position sits under the pointer.
                        currentMouseWorldPos = Input.mousePosition;
                        currentMouseWorldPos.z = 10f;
                        currentMouseWorldPos = camToUse.ScreenToWorldPoint(currentMouseWorldPos);

                        movingCanvas.transform.position = currentMouseWorldPos;
                        // The card is reparented under MovingCard so moving the holder each frame
                        // carries it; parentReference and originalPos let release put it back.
                        playerCard.SetParent(movingCanvas.transform);
                        playerCard.transform.position = currentMouseWorldPos;
                        // Grown with an extra argument of 0.75 while carried; release turns it off
                        // with the two-argument call.
                        Tactics.TogglePlayerCardGrow(playerCard.gameObject, true, 0.75f);

                        SpriteRenderer[] spriteArray = playerCard.GetComponentsInChildren<SpriteRenderer>();
                        foreach (SpriteRenderer spriteRend in spriteArray)
                        {
                            // In a match, the card's sprites go on the Toast layer at orders 189
                            // to 199, 40 above the orders used at rest, keeping their stacking:
                            // ChangedHighlight lowest, then Image, Levelbox and FitnessShadow,
                            // FitnessPanel, the FitnessLevel sprites, and any other sprite on top.
                            if (GameObject.Find("MatchCanvas") != null){
                                spriteRend.sortingLayerName = "Toast";
                                switch (spriteRend.gameObject.name)
                                {
                                    case "Image":
                                        spriteRend.sortingOrder = 190;
                                        break;
                                    case "ChangedHighlight":
                                        spriteRend.sortingOrder = 189;
                                        break;
                                    case "Levelbox":
                                        spriteRend.sortingOrder = 191;
                                        break;
                                    case "FitnessPanel":
                                        spriteRend.sortingOrder = 192;
                                        break;
                                    case "FitnessShadow":
                                        spriteRend.sortingOrder = 191;
                                        break;
                                    case "FitnessLevel0":
                                    case "FitnessLevel1":
                                    case "FitnessLevel2":
                                    case "FitnessLevel3":
                                    case "FitnessLevel4":
                                        spriteRend.sortingOrder = 193;
                                        break;
                                    default:
                                        spriteRend.sortingOrder = 199;
                                        break;
                                }
                            } else {
                                // Outside a match, only the layer changes, to MenuText, and a
                                // sprite named CardTemplateInfoButton or any direct child of one
                                // keeps its layer.
                                if (spriteRend.name != "CardTemplateInfoButton" && spriteRend.transform.parent.name != "CardTemplateInfoButton"){
                                    spriteRend.sortingLayerName = "MenuText";
                                }
                            }
                        }

                    }

                    // The player drop-down is hidden at pickup and again at release.
                    GameObject.Find("MenuGlobals").GetComponent<PlayerDropDownController>().HideDropDown();

                    if (justEnteredEditMode){
                        justEnteredEditMode = false;

                        // After the entry pickup, ScreenScroller, when present, has its screen
                        // positions reset.
                        if (GameObject.Find("ScreenScroller") != null){
                            ScreenController sc = GameObject.Find("ScreenScroller").transform.GetComponent<ScreenController>();
                            sc.ResetScreenPositons();
                        }
                    }                   

                }
                else
                {
                    // While the button stays held after pickup, only the holder moves, following
                    // the pointer at the same 10-unit depth.
                    if (mousePosSet){
                        currentMouseWorldPos = Input.mousePosition;
                        currentMouseWorldPos.z = 10f;
                        currentMouseWorldPos = camToUse.ScreenToWorldPoint(currentMouseWorldPos);
                        movingCanvas.transform.position = currentMouseWorldPos;

                    }
                }
            }
            else
            {
                // Release is handled only after a pickup; a release in edit mode with nothing
                // picked up leaves edit mode on, and the next press either picks up a card or
                // leaves.
                if (mousePosSet){
                    RaycastHit2D[] hits2D = Physics2D.RaycastAll(camToUse.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                    bool dropped = false;

                    // Any child hit counts as a drop, and the last one becomes elementToSwapWith.
                    for (int i = 0; i < hits2D.Length; i++)
                    {
                        if (hits2D[i].transform.parent == transform)
                        {
                            dropped = true;
                            elementToSwapWith = hits2D[i].transform.GetComponent<SwappableElement>();

                        }
                    }
                    // The card returns to its old parent and anchored position before any swap, so
                    // the layout is restored whether or not a swap follows.
                    playerCard.SetParent(parentReference);
                    playerCard.GetComponent<RectTransform>().anchoredPosition = originalPos;
                    SpriteRenderer[] spriteArray = playerCard.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer spriteRend in spriteArray)
                    {
                        // Sorting returns to the values at rest: Toast at orders 149 to 159 in a
                        // match, Tactics outside one, with the same CardTemplateInfoButton
                        // exception.
                        if (GameObject.Find("MatchCanvas") != null){
                            spriteRend.sortingLayerName = "Toast";
                            switch (spriteRend.gameObject.name)
                            {
                                case "Image":
                                    spriteRend.sortingOrder = 150;
                                    break;
                                case "ChangedHighlight":
                                    spriteRend.sortingOrder = 149;
                                    break;
                                case "Levelbox":
                                    spriteRend.sortingOrder = 151;
                                    break;
                                case "FitnessPanel":
                                    spriteRend.sortingOrder = 152;
                                    break;
                                case "FitnessShadow":
                                    spriteRend.sortingOrder = 151;
                                    break;
                                case "FitnessLevel0":
                                case "FitnessLevel1":
                                case "FitnessLevel2":
                                case "FitnessLevel3":
                                case "FitnessLevel4":
                                    spriteRend.sortingOrder = 153;
                                    break;
                                default:
                                    spriteRend.sortingOrder = 159;
                                    break;
                                }
                            }else{
                                if (spriteRend.name != "CardTemplateInfoButton" && spriteRend.transform.parent.name != "CardTemplateInfoButton"){
                                    spriteRend.sortingLayerName = "Tactics";
                                }
                        }
                    }

                    GameObject.Find("MenuGlobals").GetComponent<PlayerDropDownController>().HideDropDown();
                    Tactics.TogglePlayerCardGrow(playerCard.gameObject, false);
                    if (currentBigPlayerCard != null)
                    {
                        Tactics.TogglePlayerCardGrow(currentBigPlayerCard, false);
                    }
                    // A swap needs a drop on a different element whose slot is not 0; dragging
                    // slot 2 onto slot 5 calls tacticsSwapPlayersInSlots(2, 5), while dropping
                    // back on slot 2 changes nothing.
                    if (dropped)
                    {
                        Util.DebugLog("Dropped card on: " + elementToSwapWith.slotID);
                        if (elementToSwapWith != elementToDrag)
                        {
                            if (elementToSwapWith.slotID != 0){
                                tactics.tacticsSwapPlayersInSlots(elementToDrag.slotID, elementToSwapWith.slotID);
                            }
                        }
                    }
                    // Edit mode ends after every release that followed a pickup, whether dropped
                    // or not.
                    LeaveEditMode();
                    elementToDrag = null;
                    mousePosSet = false;
                }
            }
        }
        else
        {
            // Outside edit mode, a press on a child with a nonzero slot starts the hold timer; a
            // frame without the button held clears holding.
            if (Input.GetMouseButton(0) && draggingEnabled)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    isMatch = (GameObject.Find("MatchCanvas") != null);
                    firstPressPos = Input.mousePosition;

                    // camToUse is null only when there is no UICamera and no camera tagged main,
                    // and then no press can start a hold.
                    if (camToUse != null){
                        hits2D = Physics2D.RaycastAll(camToUse.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                        for (int i = 0; i < hits2D.Length; i++)
                        {
                            if (hits2D[i].transform.parent == transform)
                            {
                                elementToDrag = hits2D[i].transform.GetComponent<SwappableElement>();
                                if (elementToDrag.slotID != 0)
                                {
                                    timeHeld = 0f;
                                    holding = true;
                                }
                            }
                        }
                    }
  
                }
                    
                if (holding)
                {
                    // Outside a match, time accumulates while MobileInput's lockDirection is 0 and
                    // resets to 0 whenever it is nonzero, so a press during a locked swipe never
                    // reaches maxHoldTime.
                    if ((timeHeld < maxHoldTime) && !isMatch){
                        if (GameObject.Find("TouchInput") != null){
                            if(GameObject.Find("TouchInput").GetComponent<MobileInput>().lockDirection != 0){
                                timeHeld = 0;
                            }else{
                                timeHeld += Time.deltaTime;   
                            }
                        } else {
                            timeHeld += Time.deltaTime; 
                        }
                    }
                    else
                    {
                        // Once the hold time is met, moving more than 10 pixels from the first
                        // press enters edit mode; at 60 fps, after three frames, a pointer 12
                        // pixels away qualifies.
                        if (Vector2.Distance(Input.mousePosition, firstPressPos) > deadZoneDistance){
                            EnterEditMode();
                        }
                    }
                }

            }
            else
            {
                if (holding){
                    holding = false;
                }
            }
        }



    }

    /// <summary>
    /// Marks edit mode, arms the entry pickup, sets every card except slot 0 wobbling, turns
    /// swiping off when TouchInput exists, and zeroes timeHeld for the next hold.
    /// </summary>
    void EnterEditMode()
    {
        editMode = true;
        justEnteredEditMode = true;
        Util.DebugLog("NOW IN EDIT MODE");
        SwappableElement[] listOfElements = GetComponentsInChildren<SwappableElement>();
        for (int i = 0; i < listOfElements.Length; i++)
        {
            if (listOfElements[i].slotID != 0)
            {
                Tactics.TogglePlayerCardWobble(transform.parent.Find(hitboxNames + listOfElements[i].slotID).GetChild(0).gameObject, true);
            }
        }
        if (GameObject.Find("TouchInput") != null)
        {
            GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(false);
        }

        timeHeld = 0f;
    }

    /// <summary>
    /// Mirror of EnterEditMode: clears edit mode, stops the wobble on the same cards and turns
    /// swiping back on; justEnteredEditMode is left as it is.
    /// </summary>
    void LeaveEditMode()
    {
        editMode = false;
        Util.DebugLog("EDIT MODE DISABLED");
        SwappableElement[] listOfElements = GetComponentsInChildren<SwappableElement>();
        for (int i = 0; i < listOfElements.Length; i++)
        {
            if (listOfElements[i].slotID != 0)
            {
                Tactics.TogglePlayerCardWobble(transform.parent.Find(hitboxNames + listOfElements[i].slotID).GetChild(0).gameObject, false);
            }
        }
        if (GameObject.Find("TouchInput") != null)
        {
            GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(true);
        }
    }
}
