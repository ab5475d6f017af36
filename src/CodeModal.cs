/*
 * Shows a random nine-digit link code, posts it to the server with postaction "setlinkcode", and
 * counts down from 90 seconds. The modal closes when the count reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CodeModal : MonoBehaviour {
	private Text CodeText;
	private Text Timer;
	private float timeLeft;

	// Use this for initialization
	void Start () {
		CodeText = GameObject.Find("CodeText").GetComponent<Text>();
		Timer = GameObject.Find("CountdownLabel").GetComponent<Text>();
		timeLeft = 90;
		GenerateLinkCode();
	}
	
	// Update is called once per frame
	void Update () {
		timeLeft -= Time.deltaTime;
		// Convert.ToInt32 rounds to the nearest integer, so 89.6 seconds left displays as 90.
		Timer.text = System.Convert.ToInt32(timeLeft).ToString();
		if (timeLeft <= 0){
			ModalController.Instance().closeModal();
		}

	}

	void GenerateLinkCode(){
		
		byte[] randomBytes = new byte[4];
		using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create()) {
			rng.GetBytes(randomBytes);
		}
		// The remainder is 0 to 899999998, so the code always lies between 100000000 and 999999998
		// and has exactly nine digits.
		int code = 100000000 + (int)(System.BitConverter.ToUInt32(randomBytes, 0) % 899999999u);
		CodeText.text = code.ToString();

		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

		AjaxRequest ar = gm.gameObject.GetComponent<AjaxRequest>();
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("postaction","setlinkcode");
		dict.Add("linkcode",code.ToString());
		ar.Post(dict, LinkCodeCallBack);
		

	}

	public void LinkCodeCallBack(UnityEngine.Networking.UnityWebRequest response){

	}
}
