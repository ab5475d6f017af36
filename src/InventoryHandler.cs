using UnityEngine;
using System.Collections;

/// <summary>
/// Swaps a manager card slot from its locked picture to the open slot once the unlock animation
/// has played (slot 2 opens at level 3, slot 3 at level 6).
/// </summary>
public class InventoryHandler : MonoBehaviour {

	public static InventoryHandler instance = null;

	/// <summary>Length of the "UnlockSlot1" animation, in seconds.</summary>
	public float unlockAnimationTime = 1f;

	void Awake () {
		instance = this;
	}

	public IEnumerator DelayedRemoveSlot2 (GameObject lockedSlot) {
		return DelayedRemoveSlot(lockedSlot, "ActiveManagerInventorySlot2");
	}

	public IEnumerator DelayedRemoveSlot3 (GameObject lockedSlot) {
		return DelayedRemoveSlot(lockedSlot, "ActiveManagerInventorySlot3");
	}

	IEnumerator DelayedRemoveSlot (GameObject lockedSlot, string activeSlotName) {
		yield return new WaitForSeconds(unlockAnimationTime);
		// The open slot sits beside the locked one under the same holder.
		Transform holder = lockedSlot.transform.parent;
		lockedSlot.SetActive(false);
		holder.Find(activeSlotName).gameObject.SetActive(true);
	}
}
