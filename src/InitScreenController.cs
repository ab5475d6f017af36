/*
 * On Start, activates each publisher logo exactly when its matching Util check returns true, and
 * deactivates the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitScreenController : MonoBehaviour {
	// Use this for initialization
	void Start () {
        var isSoccerManager = Util.IsSoccerManagerPublished();
        var isGameLevelOne = Util.IsGameLevelOnePublished();
		var isRussia = Util.IsRussiaPublished ();

        GameObject.Find("Logo").SetActive(isSoccerManager);
		GameObject.Find("LogoRussia").SetActive(isRussia);
		GameObject.Find("LogoGL1").SetActive(isGameLevelOne);
    }
}
