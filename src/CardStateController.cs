/*
 * Keeps a list of card objects that callers add through AddCardToList.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardStateController : MonoBehaviour
{
    private const int IDLE_STATE = 0;
    private const int HELD_STATE = 1;
    private const int WAITING_STATE = 2;

    private List<GameObject> cardsReady;
    private GameObject cardBeingPlaced;

    // Use this for initialization
    void Start()
    {
        // The list exists only after Start, so AddCardToList calls made before then have no list
        // to add to.
        cardsReady = new List<GameObject>();
    }

    public void AddCardToList(GameObject newCard)
    {
        cardsReady.Add(newCard);
    }
}
