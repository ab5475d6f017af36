using UnityEngine;

/// <summary>
/// In-app purchases of the shop's credit bundles and special offers. A product is bought through
/// the platform's store; a paid purchase is handed to GameManager.buyCoins, which has the server
/// verify it. This build has no store to pay with, so every purchase ends unpaid.
/// </summary>
public class IAPManager : MonoBehaviour {

	/// <summary>True once a store has been reached; nothing here sets it.</summary>
	public bool storeAvailable = false;

	public void OnPurchaseClicked (string productId) {
		Util.DebugLog("###IAPManager.OnPurchaseClicked() productId: " + productId);
		if (!storeAvailable) {
			OnPurchaseFailed(productId);
		}
	}

	void OnPurchaseFailed (string productId) {
		Util.DebugLog("###IAPManager.OnPurchaseFailed() productId: " + productId);
		GameObject.Find("GameManager").GetComponent<GameManager>().ShowToast(Translation.GetText("purchase-could-not-be-verified"), false);
	}
}
