/*
 * Restores the menu scene when it starts. It applies the stored music setting to the menu's audio
 * source, resets the overlay frame, and then acts on two GameManager flags. Rejoining after a
 * disconnection re-binds the clan and menu camera and authenticates again. A finished match
 * re-binds the same objects, redraws the initial screens and clears the match lineup. The two
 * checks are independent, so both run when both flags are set.
 */
using UnityEngine;

public class RedrawGeneratedMenu : MonoBehaviour
{
	private void Start()
	{
		GameManager component = GameObject.Find("GameManager").GetComponent<GameManager>();
		Util.DebugLog("Start RedrawGeneratedMenu");
		GameObject gameObject = GameObject.Find("MainScreen/Audio Source");
		if (gameObject != null)
		{
			// Music is stored as 0 or 1, giving a volume of 0 or 0.5.
			gameObject.GetComponent<AudioSource>().volume = PlayerPrefs.GetInt("Music") * 0.5f;
		}
		component.ResetOverlayFrame(false);
		if (component.rejoiningMatchAfterDisconnection)
		{
			Util.DebugLog("RedrawGeneratedMenu - Rejoining after match disconnection");
			component.clan = GameObject.Find("Clan").GetComponent<Clan>();
			GameObject.Find("PersistantCanvas").GetComponent<Canvas>().worldCamera = GameObject.Find("SceneManager/CameraAnchor/MenuCamera").GetComponent<Camera>();
			component.setupLoadingBar("InitScreen");
			component.AuthenticateUser();
		}
		if (component.matchJustFinished)
		{
			component.clan = GameObject.Find("Clan").GetComponent<Clan>();
			GameObject.Find("PersistantCanvas").GetComponent<Canvas>().worldCamera = GameObject.Find("SceneManager/CameraAnchor/MenuCamera").GetComponent<Camera>();
			Util.DebugLog("matchJustFinished:" + component.matchJustFinished);
			component.setupLoadingBar("InitScreen");
			Util.DebugLog("setupLoadingBar:");
			component.startProgressBarTransition(10, 50, 100, 1f);
			Util.DebugLog("startProgressBarTransition:");
			component.drawInitialScreens();
			Util.DebugLog("drawInitialScreens:");
			// Clearing is skipped when no tactics data exists.
			if (component.gameData.matchTacticsData != null)
			{
				component.gameData.matchTacticsData.lineup = null;
				component.gameData.matchTacticsDataSnapshot = null;
			}
			Util.DebugLog("match tactics cleared");
			component.shopCardsShown = false;
			component.TurnShopPlayerCards();
		}
		else
		{
			Util.DebugLog("matchJustFinished:" + component.matchJustFinished);
		}
	}

	private void Update()
	{
	}
}
