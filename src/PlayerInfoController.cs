/*
 * Shows a player's name in a child Text and toggles a child Animator's "startBlinking" flag to
 * make it flash.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoController : MonoBehaviour {

    /// <summary>
    /// Set in Start, so setName called before Start has no effect.
    /// </summary>
    private Text nameText;
    private bool isFlashing = false;

    // Use this for initialization
    void Start () {
        nameText = gameObject.GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update () {      
    }

    public void setName(string name) {
        if (nameText != null) {
            nameText.text = name;
        }
    }

    /// <summary>
    /// isFlashing stops the animator flag from being set again when the state doesn't change.
    /// </summary>
    public void setFlashing(bool flash) {
        if (flash) {
            if (!isFlashing) {
                GetComponentInChildren<Animator>().SetBool("startBlinking", true);
                isFlashing = true;
            }
        } else {
            if (isFlashing) {
                GetComponentInChildren<Animator>().SetBool("startBlinking", false);
                isFlashing = false;
            }
        }
    }

    public void SetupPlayerOnclick(PlayerUIElement element) {
    }
}
