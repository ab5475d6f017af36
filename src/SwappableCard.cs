/*
 * Lets the pointer drag a player card onto a TacticsCards slot and passes an accepted drop to
 * Tactics.tacticsSwapPlayerIntoSlot. Each frame the button is held, Update raycasts under the
 * pointer, toggles the grow state of the hovered slot's card, starts a drag on the press frame if
 * this object is hit, and then moves the shared MovingCard object with the pointer. Releasing the
 * button calls StopDraggingCard, which puts the card back and decides whether the drop counts.
 * Valid slots depend on tactics.keeperBeingSwapped: slot 0 alone when it is set, any other slot
 * when it is not.
 */
using UnityEngine;

public class SwappableCard : MonoBehaviour
{

    /// <summary>
    /// Cleared after the first Update, which reads the canvas size there rather than in Start.
    /// </summary>
    bool runOnce = true;
    float screenWidthScale = 1f;
    float screenHeightScale = 1f;
    /// <summary>
    /// Set only by a press that hits this object; every later drag step and StopDraggingCard do
    /// nothing while it is false.
    /// </summary>
    bool dragging = false;
    bool movingCanvasSet = false;
    Vector3 mousePos = new Vector3();
    Vector3 tempMousePos = new Vector3();
    Vector3 mousePosDelta = new Vector3();
    Vector2 newCanvasPos = new Vector2();
    /// <summary>
    /// Anchored position of the card under its old parent, restored on release so the card returns
    /// to its slot whatever the outcome.
    /// </summary>
    Vector2 originalPos = new Vector2();
    GameObject movingCanvas;
    RectTransform movingCanvasRect;
    Transform parentReference;
    Transform playerCard;
    Tactics tactics;
    RaycastHit2D[] hits2D;
    /// <summary>
    /// Slot whose card was last grown, so the grow toggle runs once per change of slot and not
    /// every frame.
    /// </summary>
    SwappableElement lastElementHovered;
    SwappableElement thisElementHovered;
    /// <summary>
    /// Card currently grown for the hovered slot; it is shrunk before another is grown and when the
    /// drag ends.
    /// </summary>
    GameObject currentBigPlayerCard;


    // Use this for initialization
    void Start()
    {
        // The dragged card is reparented under MovingCard, so moving that holder moves the card.
        movingCanvas = GameObject.Find("MovingCard");
        tactics = GameObject.Find("GameManager").GetComponent<Tactics>();
    }

    // Update is called once per frame
    void Update()
    {

        if (runOnce)
        {
            // Ratio of screen pixels to GameCanvas units, used to turn pointer motion into
            // anchored-position motion; for example a 1080-pixel-wide screen over a 540-unit
            // canvas gives 2.
            Rect aRect = GameObject.Find("GameCanvas").GetComponent<RectTransform>().rect;
            screenWidthScale = Screen.width / aRect.width;
            screenHeightScale = Screen.height / aRect.height;
            movingCanvasRect = movingCanvas.GetComponent<RectTransform>();
            runOnce = false;
        }

        if (Input.GetMouseButton(0))
        {

            // A ray with zero direction returns every 2D collider at the pointer point, so
            // overlapping boxes all appear in hits2D.
            hits2D = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            for (int i = 0; i < hits2D.Length; i++)
            {

                // Only hit boxes parented to TacticsCards are slots; their grandparent holds the
                // playerbox objects, and the first child of each is the card that gets grown.
                if (hits2D[i].transform.parent.name == "TacticsCards")
                {

                    thisElementHovered = hits2D[i].transform.GetComponent<SwappableElement>();
                    // While the keeper is being swapped, only slot 0's card grows; hovering any
                    // other slot shrinks the grown card and forgets the hovered slot.
                    if (tactics.keeperBeingSwapped)
                    {
                        if (thisElementHovered.slotID == 0)
                        {

                            if (lastElementHovered != thisElementHovered)
                            {
                                lastElementHovered = thisElementHovered;
                                if (currentBigPlayerCard != null)
                                {
                                    Tactics.TogglePlayerCardGrow(currentBigPlayerCard, false);
                                }
                                currentBigPlayerCard = hits2D[i].transform.parent.parent.Find("playerbox" + thisElementHovered.slotID).GetChild(0).gameObject;
                                Tactics.TogglePlayerCardGrow(currentBigPlayerCard, true);

                            }

                        }
                        else
                        {
                            if (currentBigPlayerCard != null)
                            {
                                Tactics.TogglePlayerCardGrow(currentBigPlayerCard, false);
                                currentBigPlayerCard = null;
                                lastElementHovered = null;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise any slot except 0 grows on hover, and moving onto slot 0
                        // leaves the last grown card as it is.
                        if (thisElementHovered.slotID != 0)
                        {
     
                            if (lastElementHovered != thisElementHovered)
                            {
                                lastElementHovered = thisElementHovered;
                                if (currentBigPlayerCard != null)
                                {
                                    Tactics.TogglePlayerCardGrow(currentBigPlayerCard, false);
                                }
                                currentBigPlayerCard = hits2D[i].transform.parent.parent.Find("playerbox" + thisElementHovered.slotID).GetChild(0).gameObject;
                                Tactics.TogglePlayerCardGrow(currentBigPlayerCard, true);

                            }

                        }
                    }

                }
            }

            // A drag can start only on the press frame and only if this object itself is among the
            // hits; MobileInput's swipe state is switched off for the length of the drag.
            if (Input.GetMouseButtonDown(0))
            {
                for (int i = 0; i < hits2D.Length; i++)
                {
                    if (hits2D[i].transform == transform)
                    {
                        dragging = true;
                        GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(false);
                    }
                }

                if (dragging)
                {
                    mousePos = Input.mousePosition;
                    // The card is this object's first child; its parent is remembered so
                    // StopDraggingCard can reattach it.
                    playerCard = transform.GetChild(0);
                    originalPos = playerCard.GetComponent<RectTransform>().anchoredPosition;
                    parentReference = playerCard.parent.transform;
                    // The holder is first moved onto the card so that reparenting, which keeps
                    // world position, leaves the card where it was on screen.
                    movingCanvas.transform.position = playerCard.position;
                    playerCard.SetParent(movingCanvas.transform);
                    movingCanvasSet = true;
                }
            }
            else
            {
                if (dragging)
                {
                    tempMousePos = Input.mousePosition;
                    // The delta is previous minus current position, so subtracting it moves the
                    // holder with the pointer; a 20-pixel move right gives delta.x of -20, and
                    // with a scale of 2 the anchored x rises by 10.
                    mousePosDelta = mousePos - tempMousePos;
                    newCanvasPos = new Vector2(mousePosDelta.x / screenWidthScale, mousePosDelta.y / screenHeightScale);
                    movingCanvasRect.anchoredPosition -= newCanvasPos;
                    mousePos = tempMousePos;
                    // The card's sprites are put on the MenuText layer each drag frame;
                    // StopDraggingCard puts them back on Tactics.
                    SpriteRenderer[] spriteArray = playerCard.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer spriteRend in spriteArray){
                        spriteRend.sortingLayerName = "MenuText";
                    }
                }
            }
        }
        else
        {
            // Any frame without the button held ends a drag in progress.
            StopDraggingCard();
        }

    }

    public void StopDraggingCard(){
        // Raycasts again at the release point; the last TacticsCards hit decides both slotID and
        // whether the drop is accepted.
        if (dragging)
        {
            hits2D = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            bool dropped = false;
            string hitBoxName = string.Empty;
            int slotID = 0;

            for (int i = 0; i < hits2D.Length; i++)
            {
                hitBoxName = hits2D[i].transform.name;
                if (hits2D[i].transform.parent.name == "TacticsCards")
                {
                    dropped = true;
                    // The slot number is the hit box name after its first 16 characters, which
                    // must parse as an integer or int.Parse throws; a 16-character prefix followed
                    // by 3 gives slot 3.
                    slotID = int.Parse(hitBoxName.Remove(0, 16));
                    // Same rule as hovering: slot 0 only while the keeper is being swapped, any
                    // other slot otherwise.
                    if (tactics.keeperBeingSwapped)
                    {
                        if (slotID != 0)
                        {
                            dropped = false;
                        }
                    }
                    else
                    {
                        if (slotID == 0)
                        {
                            dropped = false;
                        }
                    }
                }
            }
            // Both the dragged card and any hovered card are shrunk, and the card returns to its
            // old parent and position before the swap is requested, so the layout is restored
            // whether or not the drop counts.
            Tactics.TogglePlayerCardGrow(playerCard.gameObject, false);
            if (currentBigPlayerCard != null)
            {
                Tactics.TogglePlayerCardGrow(currentBigPlayerCard, false);
            }
            playerCard.SetParent(parentReference);
            playerCard.GetComponent<RectTransform>().anchoredPosition = originalPos;
            dragging = false;

            if (dropped)
            {
                Util.DebugLog("Dropped card on: " + slotID);
                tactics.tacticsSwapPlayerIntoSlot(slotID);
            }

            SpriteRenderer[] spriteArray = playerCard.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spriteRend in spriteArray){
                spriteRend.sortingLayerName = "Tactics";
            }

            movingCanvasSet = false;
            // Turns swiping back on, matching the switch-off at drag start.
            GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(true);
        }
    }

}
