/*
 * Holds a player shirt ID and a keeper flag, both set together by SetSubButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubPitchButton : MonoBehaviour
{
    public int playerShirtID;
    public bool isKeeper;

    public SubPitchButton(){}

    public void SetSubButton(int playerID, bool keeper){
        playerShirtID = playerID;
        isKeeper = keeper;
    }

}
