/*
 * Holds one player's simulation state: the current cRun, timing and form counters, and a
 * zero-filled 29-slot attribute array; playerInput starts as null.
 */
using UnityEngine;

public class cPlayerState {
	public int playerNum;
	public int teamPos;
	public float[] attributes;
	public cRun run;
	public float deadTime;
	public float freshness;
	public float startTime;
	public float formSuccess;
	public float formTries;
	public float formAddons;
	public float workDone;


	public cPlayerInput playerInput = null;

	public cPlayerState() 
	{
		attributes = new float[29];
	}
}
