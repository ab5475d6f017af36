using UnityEngine;
using System.Collections.Generic;

public class cPlayResult {

	//result of the play ended, comes from the dynamics
	public float t;
	/// <summary>
	/// State the engine ended in, with its details in engineStateInfo.
	/// </summary>
	public int engineState;
	public Dictionary<string, object> engineStateInfo;
	public string teamInPlay;
	public int action;
	public int playerOnBall;
	public bool backpass;
}
