using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// On the GameManager object: opens the pack opening, player upgrade and Way of the Arena scenes
/// over the menu scene and closes them again. While one is open the menu's camera and input are
/// off; the menu keeps its state underneath.
/// </summary>
public class MenuSceneChanger : MonoBehaviour {

	public enum SceneSource { PACK_SCENE, UPGRADE_SCENE, WAYOFARENA_SCENE }

	public const string PackSceneName = "PackScene";
	public const string UpgradeSceneName = "UpgradeScene";
	public const string WayOfArenaSceneName = "WayOfArenaScene";

	private EventSystem menuEventSystem;

	public static string GetSceneName (SceneSource source) {
		switch (source) {
			case SceneSource.UPGRADE_SCENE:
				return UpgradeSceneName;
			case SceneSource.WAYOFARENA_SCENE:
				return WayOfArenaSceneName;
			case SceneSource.PACK_SCENE:
			default:
				return PackSceneName;
		}
	}

	/// <summary>
	/// The pack scene is loaded once with the menu and closed again: PackOpening.PackSceneLoaded answers
	/// this first load with nothing, so that every pack bought later opens in a scene already loaded once.
	/// </summary>
	IEnumerator Start () {
		SceneManager.LoadScene(PackSceneName, LoadSceneMode.Additive);
		yield return null;
		SceneManager.UnloadSceneAsync(PackSceneName);
	}

	/// <summary>Taps stop reaching the menu while another scene is on top of it.</summary>
	public void DisableMenuEventSystem () {
		menuEventSystem = EventSystem.current;
		if (menuEventSystem != null) {
			menuEventSystem.enabled = false;
		}
	}

	public void ChangeToPackScene () {
		SceneManager.LoadScene(PackSceneName, LoadSceneMode.Additive);
	}

	public void ChangeToUpgradeScreen () {
		SceneManager.LoadScene(UpgradeSceneName, LoadSceneMode.Additive);
	}

	public void ChangeToWayOfArenaScene () {
		SceneManager.LoadScene(WayOfArenaSceneName, LoadSceneMode.Additive);
	}

	/// <summary>
	/// Called by the opened scene on its first frame (true): its own camera shows instead of the
	/// menu's. False gives the view back to the menu.
	/// </summary>
	public void SetSecondarySceneActive (bool active) {
		GameObject menuCamera = GameObject.Find("SceneManager/CameraAnchor/MenuCamera");
		if (menuCamera != null) {
			menuCamera.GetComponent<Camera>().enabled = !active;
		}
	}

	/// <summary>Closes the scene that was opened over the menu and gives the menu its view and input back.</summary>
	public void ChangeToMenuScene (SceneSource source) {
		SceneManager.UnloadSceneAsync(GetSceneName(source));
		SetSecondarySceneActive(false);
		if (menuEventSystem != null) {
			menuEventSystem.enabled = true;
		}
	}
}
