/*
 * Finds the LinkAndroid and LinkOther buttons by scene object name once in Start and stores them;
 * Update is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseLinkDeviceModal : MonoBehaviour {
	private UnityEngine.UI.Button LinkAndroid, LinkOther;

	void Start () {
		LinkAndroid = GameObject.Find ("LinkAndroid").GetComponent<Button>();
		LinkOther = GameObject.Find ("LinkOther").GetComponent<Button>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
