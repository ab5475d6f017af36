/*
 * Drives one card's press, select and deselect cycle under pointer input, and shows or hides the
 * shared "ValidPlayZone" object that marks where it may be played. Pointer down on an unselected
 * card sets the animator's Selected flag and shows the zone. The following pointer up selects the
 * card, and a later pointer up deselects it. While the card is selected, Update watches the
 * EventSystem's current selection to decide whether another card, the zone or something else has
 * taken focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardInputHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Ratio of screen pixels to MatchCanvas units, worked out once in the first Update; e.g. a
    /// 1080-pixel-wide screen over a 540-wide canvas gives 2.
    /// </summary>
    float screenWidthScale;
    float screenHeightScale;

    GameObject pitchCollider;
    Animator localAnimator;
    GameObject selected;
    bool isSelected;
    bool zoneLock;

    /// <summary>
    /// Rect used for the zone when cardID is above 1000; the full-pitch pair below is used for
    /// every other ID.
    /// </summary>
    Vector2 SIZE_YOUR_HALF = new Vector2(359, 240);
    Vector3 POS_YOUR_HALF = new Vector3(3, -88, 0);

    Vector2 SIZE_FULL_PITCH = new Vector2(359, 474);
    Vector3 POS_FULL_PITCH = new Vector3(3, 29, 0);
    /// <summary>
    /// Guards the one-time scale lookup in Update, which needs a MatchCanvas object to exist by the
    /// first frame.
    /// </summary>
    bool runOnce = true;

    private int cardID;
    private int slotNumber;
    private string cardName;

    // Use this for initialization
    void Start()
    {
        localAnimator = GetComponent<Animator>();
        isSelected = false;
        pitchCollider = GameObject.Find("ValidPlayZone");
    }

    /// <summary>
    /// cardID should be set before the first press, because ShowPlayableZone sizes the zone from
    /// it.
    /// </summary>
    public void SetupData(int slot, string name, int id)
    {
        cardName = name;
        cardID = id;
        slotNumber = slot;
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isSelected)
        {
            Press();
        }
    }

    /// <summary>
    /// Pointer up completes a press on an unselected card; on a selected card it deselects and
    /// hides the zone.
    /// </summary>
    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (!isSelected)
        {
            Select();
        }
        else
        {
            Deselect(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (runOnce)
        {
            //how big the canvas is
            Rect LocalCanvasSize = GameObject.Find("MatchCanvas").GetComponent<RectTransform>().rect;

            //scale factor to which the screen has been increased over the canvas
            screenWidthScale = Screen.width / LocalCanvasSize.width;
            screenHeightScale = Screen.height / LocalCanvasSize.height;

            runOnce = false;
        }

        if (isSelected)
        {
            // A selection of nothing, of the zone or of this card itself leaves the card selected.
            selected = EventSystem.current.currentSelectedGameObject;
            if (selected != null)
            {
                if (selected == pitchCollider)
                {
                    return;
                }
                else
                {
                    if (selected != this.gameObject)
                    {
                        // Deselect(false) leaves the zone shown for the other card, whose own
                        // Press also shows it; any other object hides the zone.
                        if (selected.GetComponent<CardInputHandler>() != null)
                        {
                            //Card is changing
                            Deselect(false);
                        }
                        else
                        {
                            //Card is being discarded
                            Deselect(true);
                        }
                    }
                }
            }
        }
    }

    private void Press()
    {
        localAnimator.SetBool("Selected", true);
        ShowPlayableZone();
    }

    private void Select()
    {
        // Clearing Selected and Reset here, and setting Reset while clearing Released in Deselect,
        // keeps the animator's flags from two states being set at once.
        localAnimator.SetBool("Released", true);
        localAnimator.SetBool("Selected", false);
        localAnimator.SetBool("Confirmed", false);
        localAnimator.SetBool("Reset", false);

        isSelected = true;
    }

    private void Deselect(bool hidePlayable)
    {
        localAnimator.SetBool("Reset", true);
        localAnimator.SetBool("Released", false);
        if(hidePlayable)
            HidePlayableZone();

        isSelected = false;
    }

    private void ShowPlayableZone()
    {
        pitchCollider.GetComponent<Image>().enabled = true;
        pitchCollider.GetComponent<Selectable>().enabled = true;
        zoneLock = true;

        Vector2 currentSize;
        Vector3 currentPos;

        // e.g. cardID 1001 gives 359x240 at (3,-88), while 1000 or below gives 359x474 at (3,29).
        if (cardID > 1000) {
            currentSize = SIZE_YOUR_HALF;
            currentPos = POS_YOUR_HALF;
        }
        else {
            currentSize = SIZE_FULL_PITCH;
            currentPos = POS_FULL_PITCH;
        }

        pitchCollider.GetComponent<RectTransform> ().sizeDelta = currentSize;
        pitchCollider.GetComponent<RectTransform>().localPosition = currentPos;
    }

    /// <summary>
    /// Only visibility and interactivity are switched off; size and position stay until the next
    /// ShowPlayableZone sets them again.
    /// </summary>
    private void HidePlayableZone()
    {
        pitchCollider.GetComponent<Image>().enabled = false;
        pitchCollider.GetComponent<Selectable>().enabled = false;
    }
}
