using UnityEngine;
using UnityEngine.UI;

/*
    This script is attached to a shop button that buys a pack when clicked
*/

public class ShopBuyPack : MonoBehaviour {

	public int packLevel;
	public int packSlot;
	public int CreditAmount;

	public Sprite freePackBkgnd;

	void Start () 
	{
		// GameManager is looked up at click time, so it must exist in the scene when the button is
		// pressed.
		GetComponent<Button>().onClick.AddListener(() => {GameObject.Find("GameManager").GetComponent<GameManager>().buyPack(packLevel, packSlot, CreditAmount); });
	}
}
