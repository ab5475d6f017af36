/*
 * Hooks a UI button that, on click, disables swipe input and starts multiplayer play through the
 * scene's PhotonMultiplayer component, choosing the game type from the player's club data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MPButton : MonoBehaviour {

    void Start() {
        gameObject.GetComponent<Button>().onClick.AddListener(delegate {

            // fetch players & prefab in scene
            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            PhotonMultiplayer photonMultiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

            // turn off swiping
            GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(false);

            // play game
            if (gm.gameData.clubData.tutorialComplete == 1)
            {
                photonMultiplayer.FindLadderGame(-1, 0);
            }
            else
            {
                photonMultiplayer.StartTutorialGame(gm.gameData.clubData.tutorialWins, 0);
            }
        });
    }
}
