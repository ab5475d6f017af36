using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the free pack and goal pack buttons of the main screen: their two backgrounds (pack ready,
/// no pack), and a tap opens the pack once GameManager's timer says it is ready.
/// </summary>
public class PackOnClick : MonoBehaviour {

	public Sprite freePackBkgnd;
	public Sprite noPackBkgnd;
	public int packLevel;

	void Start () {
		if (GetComponent<Button>() != null) {
			GetComponent<Button>().onClick.AddListener(OpenPack);
		}
	}

	public void OpenPack () {
		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		bool ready;
		if (name == "GoalPack") {
			ready = gm.goalPackState == GameManager.GoalPackState.GoalPackAvailable;
		} else {
			ready = gm.freePackState == GameManager.PackState.PackAvailable;
		}
		if (ready) {
			gm.buyPack(packLevel, 0, 0);
		}
	}
}
