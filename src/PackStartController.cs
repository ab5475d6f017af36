/*
 * Makes a UI button start pack slot packSlot on the GameManager when clicked, finding GameManager
 * at click time.
 */
using UnityEngine;

public class PackStartController : MonoBehaviour
{
	public int packSlot;
	
	// Use this for initialization
	void Start ()
	{
		GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
		                                                          {
            GameObject.Find("GameManager").GetComponent<GameManager>().startPackSlot(packSlot);
		});
	}
}
