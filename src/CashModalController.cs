/*
 * Button handler that opens the cash modal through the ModalController singleton on each click,
 * passing cashLevel, CreditAmount and CashAmount. The fields are read at click time, so later
 * changes take effect.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class CashModalController : MonoBehaviour {
	public int cashLevel;
	public int CreditAmount;
	public int CashAmount;
	
	void Start () {
		GetComponent<Button>().onClick.AddListener(delegate{
			ModalController.Instance().showCashModal(cashLevel, CreditAmount, CashAmount);
		});
	}
}
