/*
 * Gathers the fixed tuning data for the match simulation: phase codes, action weights, shot and
 * tackle limits looked up by name, movement speeds, pitch dimensions, kick ranges and restart
 * timings. The static dictionaries are shared by every caller, while the nested dimension, kick
 * and timing objects are created again for each cMatchSetup instance. cMovement reads the
 * movements table to build its speed bands. All lookups are by string key, and a missing key makes
 * the Dictionary indexer throw, so names must match exactly.
 */
using UnityEngine;
using System.Collections.Generic;

public class cMatchSetup {
	/// <summary>
	/// Six increasing phase codes, 1 to 6, declared as float; the ET-prefixed three follow the
	/// first three in the same order.
	/// </summary>
	public const float CONST_TIMING_KO = 1;
	public const float CONST_TIMING_HT = 2;
	public const float CONST_TIMING_FT = 3;
	public const float CONST_TIMING_ETKO = 4;
	public const float CONST_TIMING_ETHT = 5;
	public const float CONST_TIMING_ETFT = 6;


	/// <summary>
	/// Action weights on one shared scale, from 1 for LONGBALL up to 20000 for HOLD, with
	/// CATCH_WEIGHT set to 0; CLEAR_PANIC_CHANCE sits among them but is a 0 to 1 fraction, not a
	/// weight.
	/// </summary>
	public const float CROSS_WEIGHT = 10095;
	public const float CLEAR_WEIGHT = 65;
	public const float CLEAR_PANIC_WEIGHT = 65;
	public const float CLEAR_PANIC_CHANCE = 0.3f;

	public const float PASS_WEIGHT = 200;
	public const float BACKPASS_WEIGHT = 2300;
	public const float LONGBALL_WEIGHT = 1;
	public const float SPACEBALL_WEIGHT = 100.5f;
	public const float HOLD_WEIGHT = 20000;
	public const float STANDOFF_WEIGHT = 1500;
	public const float CATCH_WEIGHT = 0;
	public const float DRIBBLE_WEIGHT = 1800;
	public const float SHOOT_WEIGHT = 10000;

	public const float HEADER_HEIGHT = 2.5f;
	public const float SKILL_SKEW = 2;
	public const float MIN_FRESHNESS = 0.1f;
	public const float MAX_FRESHNESS = 0.2f;
	public const float FRESHNESS_UPDATE_TICK = 1;
	public const bool isArena = true;

	/// <summary>
	/// Names goal type codes 1 to 3 only; any other code, such as the 300 that cMatchStats counts
	/// as an own goal, has no entry here.
	/// </summary>
	public static Dictionary<int, string> goalTypes = new Dictionary<int, string> () { 
		{ 1, "openplay" },
		{ 2, "header" }, 
		{ 3, "corner" }
	};

	/// <summary>
	/// Limits for AI decisions, looked up by exact key. Angle entries are in radians, as the 60 *
	/// Mathf.PI / 180 header entry shows. The four shotsOutBox outcome fractions (OffTarget,
	/// Blocked, Saved, Scored) add up to 1.0: 0.45 + 0.31 + 0.21 + 0.03.
	/// </summary>
	public static Dictionary<string, float> aiDefines = new Dictionary<string, float> () {
		{"crossFKDistX", 20f},
		{"crossFKDistY", 20f},
		{"directFKDistMin", 25f},
		{"directFKDistMax", 30f},
		{"maxHeightKick",0.2f},
		{"maxHeightVolley",1.2f},
		{"maxDistTapIn", 2f},
		{"outPostTapIn", 1f},
		{"inPostAimTapIn", 1f},
		{"noCurlDistX",5f},
		{"maxDistPlaced", 20f},
		{"maxDistShot", 30f},
		{"maxDistVolley", 20f},
		{"maxAboveHeadHeader", 0.3f},
		{"maxDistHeader", 12f},
		{"maxShotDist",28f},
		{"maxShotWidth", 15f},
		{"maxHeaderDist", 30f},
		{"maxHeaderWidth", 9f},
		{"narrowShotDist", 2f},
		{"narrowShotAllowedWidth",8f},
		{"neverShootNarrowDist",0.3f},
		{"maxShotErrH", 0.3926991f},
		{"maxShotErrV", 0.19634955f},
		{"maxHeadedShotErrV",60 * Mathf.PI / 180},
		{"maxShotErrPower",0.5f},
		{"percShotsOutBox", 0.45f},
		{"shotsOutBoxOffTarget", 0.45f},
		{"shotsOutBoxBlocked", 0.31f},
		{"shotsOutBoxSaved", 0.21f},
		{"shotsOutBoxScored", 0.03f},
		{"shotsOutsideBoxSavedMin", 0.7f},
		{"shotsOutisdeBoxSavedMax", 1.0f},
		{"maxTackleReachDistance", 1f}, 
		{"challengeWinChance", 0.2f}
	};

	/// <summary>
	/// cMovement builds its bands from the first three speeds by taking midpoints, so with these
	/// values jog spans 4 to 9. The negative back speed is not read there.
	/// </summary>
	public static Dictionary<string, float> movements = new Dictionary<string, float> () {
		{"walk", 2.0f},
		{"jog", 6.0f},
		{"sprint", 12.0f},
		{"back", -5.0f}
	};

	/// <summary>
	/// Two groups, each made of two lists of the numbers 1 to 5; unlike the static tables above,
	/// this array is created for each instance.
	/// </summary>
	public int[][][] tutorialPlayers = new int[][][] { new int[][] { new int[] { 1, 2, 3, 4, 5 }, new int[] { 1, 2, 3, 4, 5 } }, new int[][] { new int[] { 1, 2, 3, 4, 5 }, new int[] { 1, 2, 3, 4, 5 } } };
	/// <summary>
	/// Sizes are given as v2d pairs, v3d triples or single floats; because a new instance is made
	/// for each cMatchSetup, editing one setup's dimensions leaves the others unchanged.
	/// </summary>
	public class cDimensions {
		public v2d pitchmin = new v2d(90f, 45f);
		public v2d pitchmax = new v2d(120f, 90f);
		public v2d penaltyarea = new v2d(24.75f, 60.449997f);
		public float penaltyAreaRadius=21f;
		//area
		public v2d goalarea = new v2d(8.25f, 27.449999f);
		public float penaltyspot = 16.5f;
		public v3d goal = new v3d (2f, 14.64f, 2.44f);
		public float post = 0.05f;
		public float centreCircle = 13.724999f;

		public float wall = 9.15f;
		public float cornerwall = 9.15f;
		public float penwall = 13.724999f;
		public float cornerarc = 0.915f;
	}
		
	/// <summary>
	/// Each kick kind gets a cRange built from two bounds, and strike and drive share the same 35
	/// to 55. maxCurl is 5 degrees in radians, about 0.087.
	/// </summary>
	public class cKick {
		public cRange touch = new cRange(0, 5);
		public cRange roll = new cRange(5, 12);
		public cRange place = new cRange(25, 30);
		public cRange strike = new cRange(35, 55);
		public cRange drive = new cRange(35, 55);
		public cRange head = new cRange(8, 16);
		public float maxCurl = Mathf.PI * 5 / 180;
	}

	public cDimensions dimensions = new cDimensions ();
	public cKick kick = new cKick ();

	/// <summary>
	/// Restart delays in seconds; each restart kind holds a pair of values.
	/// </summary>
	public class cTimings {
		/* in seconds */
		public float[] goalKickReturn = new float[]{7.0f, 5.0f};
		/* in seconds */
		public float[] cornerReturn = new float[]{3f, 0f};
		/* in seconds */
		public float[] throwInReturn = new float[]{3f, 5f};
		/* time for a goal replay */
		public float replayMaxTime = 6f;
		/* default stoppage time (e.g. sub time), if the ball is on the pitch, otherwise it will not add time on to even out match length */
		public float subStoppageTime = 30f;
		/* the time below still applies for a goal */
		public float goalStoppageTime = 5f;
	}
	public cTimings timings = new cTimings ();
}
