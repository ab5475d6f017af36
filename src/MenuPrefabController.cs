using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On the menu scene's SceneManager object: the menu prefabs. The top bar is made once into the
/// OverlayCanvas (it appears there as "TopBar2(Clone)") and kept by key for GetFromDictionary.
/// </summary>
public class MenuPrefabController : MonoBehaviour {

	public GameObject topBar;
	public GameObject packReward;
	public GameObject ballFlying;

	private Dictionary<string, GameObject> spawnedPrefabs = new Dictionary<string, GameObject>();

	void Start () {
		if (topBar != null) {
			GameObject overlayCanvas = GameObject.Find("OverlayCanvas");
			spawnedPrefabs["topBar"] = Instantiate(topBar, overlayCanvas.transform, false);
		}
	}

	/// <summary>The object made from the prefab with this key, or null when none was made.</summary>
	public GameObject GetFromDictionary (string key) {
		GameObject spawned;
		spawnedPrefabs.TryGetValue(key, out spawned);
		return spawned;
	}
}
