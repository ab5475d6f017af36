/*
 * Forwards pack-opening scene events to the PackOpening component on the GameManager object, and
 * turns clicks into opening steps. Awake caches PackOpening and MenuSceneChanger and reads
 * PackSceneLoaded() into firstLoad. While firstLoad is false, the first Update makes the secondary
 * scene active, enables the child camera and adjusts for ultra-thin devices. After that, each left
 * mouse press requests the next opening step. The parameterless public methods pass straight
 * through to PackOpening, so other components can trigger each phase here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PackSceneManager : MonoBehaviour {
	private PackOpening openingController;
	private MenuSceneChanger sceneChanger;
	private bool firstLoad;
	public bool runOnce = true;
	
	// Use this for initialization
	void Awake () {
		openingController = GameObject.Find ("GameManager").GetComponent<PackOpening>();
		sceneChanger = GameObject.Find ("GameManager").GetComponent<MenuSceneChanger>();
		// When this returns true, Update does nothing at all: no scene setup and no click
		// handling.
		firstLoad = openingController.PackSceneLoaded ();
	}
	
	// Update is called once per frame
	void Update () {
		if(!firstLoad) {
			// runOnce is public, so if it starts false the one-time setup is skipped while clicks
			// still work.
			if(runOnce) {
				sceneChanger.SetSecondarySceneActive (true);
                runOnce = false;
                GetComponentInChildren<Camera>().enabled = true;
                if (GameManager.instance.isUltraThinDevice)
                {
                    GetComponentInChildren<Camera>().fieldOfView = 67;
                    CanvasScaler summaryCanvasScaler = GameObject.Find("SummaryCanvas").GetComponent<CanvasScaler>();
                    // Only the height changes and the width is kept: with thinRatio 0.5 the height
                    // becomes 667 / 0.5 = 1334.
                    summaryCanvasScaler.referenceResolution = new Vector2(summaryCanvasScaler.referenceResolution.x, 667f / GameManager.instance.thinRatio);
                }
			}
			// This is true only on the frame the button goes down, so holding the button gives one
			// step.
			if(Input.GetMouseButtonDown(0)) {
				openingController.PerformPackOpeningStep();
			}
				
		}
	}
	
	public void AnimationPhaseFinished() {
		openingController.OpeningPhaseComplete();
	}
	
	public void PerformNextOpeningStep() {
		openingController.RequestPackOpeningStep();
	}
	
	public void ShowCardBack() {
		// true shows the card back; ShowCardFront passes false for the front.
		openingController.ShowCardBack(true);
	}
	
	public void ShowCardFront() {
		openingController.ShowCardBack(false);
	}
	
	public void DrawPackSummaryScreen() {
		openingController.DrawPackOpeningSummary();
	}
	
	public void DoneOpeningPack() {
		openingController.DoneOpeningPack();
	}
	
	public void DoneShowingSummary() {
		openingController.DoneShowingSummary();
	}
	public void DoneShowingCard() {
		openingController.DoneShowingCard();
	}
	
	public void PlayNewCardEffects() {
		openingController.PlayNewCardEffects();
	}
}
