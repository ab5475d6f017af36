using UnityEngine;

/// <summary>
/// One player's action. PitchActionsHandler keeps these in its queue and archive lists.
/// </summary>
public class PitchAction {
	public bool played;
	public int actionType;
	public int timestamp;
	
	// For now use an indexed ref
	public int playerID;
	public int teamID;
	
	// Specific actions
	public int power = 0;
	/// <summary>
	/// -1 means no ability.
	/// </summary>
	public int abilityID = -1;
	public int targetPlayerShirtID;
	public float targetLocationX;
	public float targetLocationY;
}
