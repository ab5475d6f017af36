using UnityEngine;

/// <summary>
/// In-app purchases of the shop's credit bundles and special offers. A product paid through the
/// platform's store would be handed to GameManager.buyCoins, which has the server verify it; this
/// build reaches no store, so every purchase ends unpaid and the player is told so.
/// </summary>
public class IAPManager : MonoBehaviour {

	public void OnPurchaseClicked (string productId) {
		Util.DebugLog("###IAPManager.OnPurchaseClicked() productId: " + productId);
		OnPurchaseFailed(productId);
	}

	void OnPurchaseFailed (string productId) {
		Util.DebugLog("###IAPManager.OnPurchaseFailed() productId: " + productId);
		GameObject.Find("GameManager").GetComponent<GameManager>().ShowToast(Translation.GetText("purchase-could-not-be-verified"), false);
	}
}
