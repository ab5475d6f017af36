using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a pack slot: a tap opens the pack modal for the pack in this slot (start unlocking it, or
/// open it now for CreditAmount credits).
/// </summary>
public class PackModalController : MonoBehaviour {

	public int packLevel;
	public int packSlot;
	public int CreditAmount;

	void Start () {
		GetComponent<Button>().onClick.AddListener(ShowPackModal);
	}

	public void ShowPackModal () {
		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		// Same modal type (5) and arena (the club's own) as the daily login pack.
		ModalController.Instance().showPackModal(packLevel, packSlot, CreditAmount, 5, Util.GetArenaLevel(gm.gameData.clubData.gamePoints));
	}
}
