/*
 * Passes the upgrade scene's clicks and callbacks to an UpgradePlayer found on the GameManager
 * object, and tells it when the scene wakes. On the first Update it activates the secondary scene
 * and, on ultra-thin devices, widens the camera and stretches two canvas reference heights.
 */
using UnityEngine;
using UnityEngine.UI;


public class UpgradeSceneManager : MonoBehaviour
{
    /// <summary>
    /// Awake needs an object named GameManager that carries both this and the scene changer
    /// component.
    /// </summary>
    private UpgradePlayer openingController;
    private MenuSceneChanger sceneChanger;
    /// <summary>
    /// Public, so setting it back to true repeats the first-frame setup on the next Update.
    /// </summary>
    public bool runOnce = true;


    void Awake()
    {
        openingController = GameObject.Find("GameManager").GetComponent<UpgradePlayer>();
        sceneChanger = GameObject.Find("GameManager").GetComponent<MenuSceneChanger>();
        openingController.UpgradeSceneLoaded();
    }


    void Update()
    {
        if (runOnce)
        {
            Debug.Log ("********** UpgradeSceneManager::calling it... ***************");
            sceneChanger.SetSecondarySceneActive(true);
            runOnce = false;
			if (GameManager.instance.isUltraThinDevice) {
				GetComponentInChildren<Camera>().fieldOfView = 67.0f;
				CanvasScaler faderCanvasScaler = GameObject.Find("FaderCanvas").GetComponent<CanvasScaler>();
				// Width is kept and height becomes 667 divided by thinRatio; a ratio of 0.5 gives
				// 1334.
				faderCanvasScaler.referenceResolution = new Vector2(faderCanvasScaler.referenceResolution.x, 667f / GameManager.instance.thinRatio);
				CanvasScaler databoxesCanvasScaler = GameObject.Find("Databoxes").GetComponent<CanvasScaler>();
				databoxesCanvasScaler.referenceResolution = new Vector2(databoxesCanvasScaler.referenceResolution.x, 667f / GameManager.instance.thinRatio);
			}
        }

        // Each left click advances one upgrade step, including on the first frame.
        if (Input.GetMouseButtonDown(0))
        {
            openingController.PerformUpgradeStep();
        }
    }


    /// <summary>
    /// This and each method below pass the call straight to the UpgradePlayer.
    /// </summary>
    public void AnimationPhaseFinished()
    {
        openingController.UpgradePhaseComplete();
    }


    public void PerformNextOpeningStep()
    {
        openingController.RequestUpgradePlayerStep();
    }

    public void StartProgressBarDecreasing ()
    {
        openingController.StartProgressBarDecrease();
    }

    public void PlayParticleBursts()
    {
        openingController.PlayParticleBursts();
    }

    public void DoneAnimatingPlayer()
    {
        openingController.DoneAnimatingPlayer();
    }

    public void DoneAnimatingAbilities()
    {
        openingController.DoneAnimatingAbilities();
    }

    public void MakePlayerCharge()
    {
        openingController.MakePlayerCharge();
    }

    public void MakePlayerBurst()
    {
        openingController.MakePlayerBurst();
    }

}
