/*
 * Marks one player on the pitch as selected or not by showing the sprite of a sibling
 * "SelectedAction" object, and keeps that player's shirt number, keeper flag and team side.
 */
using UnityEngine;

public class PlayerPitchButton : MonoBehaviour {
    public bool selected;
    public int playerShirtID;
    public bool isKeeper;
    SpriteRenderer selectedEffect;
    public bool isYourTeam;

    void Start() {
        selectedEffect = transform.parent.Find("SelectedAction").GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Toggles selection: a second call deselects.
    /// </summary>
    public void Selected() {
        if (selected) {
            Deselected();
        }
        else {
            selectedEffect.enabled = true;
            selected = true;
        }
    }

    public void Deselected() {
        selectedEffect.enabled = false;
        selected = false;
    }

    public void SetPlayer(int playerID, bool keeper) {
        playerShirtID = playerID;
        isKeeper = keeper;
    }

    public void SetTeam(bool yourTeam) {
        isYourTeam = yourTeam;
    }

}
