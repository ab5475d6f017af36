/*
 * Forwards an attributeUpgrade call to the parent PlayerUpgradeScreen's Unpause.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUpgradeScreenAttribute : MonoBehaviour {

	public void attributeUpgrade() {
		Debug.Log("do attribute value change");
		GetComponentInParent<PlayerUpgradeScreen>().Unpause();
	}
}
