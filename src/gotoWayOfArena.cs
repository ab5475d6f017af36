using UnityEngine;

/// <summary>
/// Opens the Way of the Arena scene over the menu (after a match, or back from a pack opened
/// there).
/// </summary>
public class gotoWayOfArena : MonoBehaviour {

	public static gotoWayOfArena instance = null;

	void Awake () {
		instance = this;
	}

	public void goToWayofArena () {
		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		gm.isInWayOfArena = true;
		GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(false);
		gm.GetComponent<MenuSceneChanger>().DisableMenuEventSystem();
		gm.GetComponent<MenuSceneChanger>().ChangeToWayOfArenaScene();
	}
}
