/*
 * Plain data holders for match state: per-side ability and substitution records, visual ability
 * events, pending team tactics, forcefields, and cState, which holds engine time with current,
 * next and previous engine state plus ball and teams. The types have no behaviour beyond storing
 * constructor arguments, so callers read and write the public fields directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAbilityState
{
	public string homeAway;
	public AbilityState ability;
	public ConfigPowerCardData abilityData;

	public cAbilityState(string homeAway, AbilityState ability, ConfigPowerCardData abilityData)
	{
		this.homeAway = homeAway;
		this.ability = ability;
		this.abilityData = abilityData;
	}
}

public class cSubState
{
	public string homeAway;
	public int on;
	public int off;

	public cSubState(string homeAway, int on, int off)
	{
		this.homeAway = homeAway;
		this.on = on;
		this.off = off;
	}
}

public class cVisualAbility
{
	public float time;
	public int abilityID;
	public float duration;
	public string homeAway;
	public int playerIndex; // @deprecated
	public int[] players; // -> passedTo.
	public int[] otherPlayers;
	public int replayCount;
	/// <summary>
	/// Each instance gets its own three-slot array, so instances never share coordinates.
	/// </summary>
	public float[] originCoords = new float[3];
}

public class cTeamTactics
{
	public int[][] lineUp;
	public cSquad.cInstructions inst;

	public bool pending;
}

public class cState
{
	public float time;
	public float clock;
	public int stateCount;
	public bool interruptState;
	public int currentPeriod;

	public int engineState;
	public float nextStateTime;
	public int nextEngineState;
	public string teamInPlay;
	public string nextTeamInPlay;
	public int seed;
	public int playerOnBall;
	public int nextPlayerOnBall;
	public int nextSeed;
	public int action;

	public int prevPlayerOnBall;
	public string prevTeamInPlay;
	public int prevAction;
	public float prevStateTime;
	public int prevEngineState;

	public Dictionary<string, object> engineStateInfo;
	public Dictionary<string, object> nextEngineStateInfo;
	public Dictionary<string, object> prevEngineStateInfo;

	/// <summary>
	/// Starts with exactly the keys "home" and "away", so either can be indexed on a new cState;
	/// reading any other key through the indexer throws.
	/// </summary>
	public Dictionary<string, cTeamState> teams = new Dictionary<string, cTeamState>()
	{
		{ "home", new cTeamState() },
		{ "away", new cTeamState() }
	};
	public cBallState ball = new cBallState();

	public List<cVisualAbility> visuals = new List<cVisualAbility>();

	public cState()
	{
	}
}

public class cForcefield
{
	public cForcefield(float timer, v3d pos, float radius)
	{
		this.timer = timer;
		// v3d is a reference type, so the forcefield keeps the caller's object, and later changes
		// to that object move the field.
		this.pos = pos;
		this.radius = radius;
	}

	public float timer;
	public v3d pos;
	public float radius;
}
