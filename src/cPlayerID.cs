/*
 * Pairs a player number with a team string, both public and mutable.
 */
using UnityEngine;

public class cPlayerID {
	public int playerNum;
	public string team;

	public cPlayerID(int playerNum, string team) {
		this.playerNum = playerNum;
		this.team = team;
	}
}
