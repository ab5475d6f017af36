/*
 * Logs a message when a pointer is released over this element. Start also caches the
 * MatchCardCycler found on LeftPlayerAbilitySlot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AbilityTrigger : MonoBehaviour, IPointerUpHandler {

    MatchCardCycler cardController;

    // Use this for initialization
    void Start () {
        cardController = GameObject.Find("LeftPlayerAbilitySlot").GetComponent<MatchCardCycler>();
    }

    public void OnPointerUp(PointerEventData eventData) {
        print("Clicked ability");
    }
}
