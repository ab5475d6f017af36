using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

/*
    This script is attached to a shop button that buys cash when clicked
*/

public class ShopCashActions : MonoBehaviour {

	public int cashLevel;

	void Start () 
	{
		// The cash tier is passed straight to GameManager.buyCash on each click.
		GetComponent<Button>().onClick.AddListener(() => { GameObject.Find("GameManager").GetComponent<GameManager>().buyCash(cashLevel); });
	}
}
