/// <summary>
/// Holds the game's constant codes plus a rectangle, a holder of named places and coordinate
/// helpers. cGameutil tests points against a cRect in x and z, turns a value into its clamped
/// fraction of a range, interpolates flat tables of x,y pairs, and maps coordinates to bits of an
/// int using cells 13 units square, eight bits per row.
/// </summary>
public class meConst {

	public const float slowTackleTime = 1f;
	public const bool DAVE_DEBUG = false;
	/// <summary>
	/// frameTick and gTimeStep hold the same value.
	/// </summary>
	public const float frameTick = 0.0333333f;
	public const float gTimeStep = 0.0333333f;
	public const float gBackTime = 10f;
	public const int numStarting = 5;
	public const int numSubs = 2;

	public const float HEADER_HEIGHT = 2.5f;

	public const int RULE_PITCH_MOD_X = 10;
	public const int RULE_PITCH_MOD_Y = 8;

	public const int CONST_TACTICS_PASSINGSTYLE_SHORT = 1;
	public const int CONST_TACTICS_PASSINGSTYLE_MIXED = 2;
	public const int CONST_TACTICS_PASSINGSTYLE_DIRECT = 3;
	public const int CONST_TACTICS_PASSINGSTYLE_LONGBALL = 4;

	public const int CONST_TACTICS_ATTACKINGSTYLE_MIXED = 1;
	public const int CONST_TACTICS_ATTACKINGSTYLE_BOTHFLANKS = 2;
	public const int CONST_TACTICS_ATTACKINGSTYLE_LEFTFLANK = 3;
	public const int CONST_TACTICS_ATTACKINGSTYLE_RIGHTFLANK = 4;
	public const int CONST_TACTICS_ATTACKINGSTYLE_MIDDLE = 5;

	public const int CONST_TACTICS_MENTALITY_VDEF = 1;
	public const int CONST_TACTICS_MENTALITY_DEF = 2;
	public const int CONST_TACTICS_MENTALITY_NORMAL = 3;
	public const int CONST_TACTICS_MENTALITY_ATT = 4;
	public const int CONST_TACTICS_MENTALITY_VATT = 5;

	public const int CONST_TACTICS_TEMPO_SLOW = 1;
	public const int CONST_TACTICS_TEMPO_NORMAL = 2;
	public const int CONST_TACTICS_TEMPO_FAST = 3;
}

public class posTypes {
	public const int keeper = 0;
	public const int defender = 1;
	public const int midfield = 2;
	public const int attacker = 3;
}
	
// results from querying which state the engine is updating
public class engineStates {
	// states when in real time
	public const int PLAYER_IN_CONTROL = 1;
	public const int GOAL = 2;
	public const int HITTING_POST = 3;
	public const int FOUL = 5;
	public const int THROW_IN = 7;
	public const int GOAL_KICK = 8;
	public const int CORNER = 9;
	public const int KEEPER_KICK = 12;
	public const int INTERCEPT = 13;
	public const int ARENA_WALL = 14;
	public const int FREE_BALL = 15;
	public const int SLIDING_TACKLE = 16;
	public const int SLOW_TACKLE = 17;
	public const int RESOLVE_TACKLE = 18;

	public const int MATCH_END = 52;
	public const int FIRST_HALF_END = 53;
	public const int SECOND_HALF_END = 54;
	public const int ET_FIRST_HALF_END = 55;
	public const int ET_SECOND_HALF_END = 56;
	public const int PENALTIES_END = 57;
	public const int KEEPER_MAKING_SAVE = 62;

	// states when in set piece
	public const int OUT_OF_PLAY = 100;
	public const int KICK_OFF_PREPARE = 101;
	public const int THROW_IN_PREPARE = 102;
	public const int GOAL_KICK_PREPARE = 103;
	public const int CORNER_PREPARE = 104;
	public const int FREE_KICK_PREPARE = 105;
	public const int PENALTY_PREPARE = 106;
	public const int THROW_IN_RETRIEVE = 107;
	public const int GOAL_KICK_RETURN = 108;
	public const int GOAL_KICK_RUN_DOWN = 109;
	public const int CORNER_MOVE_TO_FLAG = 110;
	public const int CORNER_RUN_DOWN = 111;
	public const int PENALTY_BALL_RETURN = 112;
	public const int FREE_KICK = 120;
	public const int PENALTY = 121;
	public const int KICK_OFF = 122;
	public const int KEEPER_KICK_PAUSE = 160;
	public const int KEEPER_KICK_WAIT = 161;
	public const int KEEPER_KICK_RUN_UP = 162;
	public const int PENALTY_RUN_DOWN = 163;
	public const int PENALTY_RUN_UP = 164;
	public const int FREE_KICK_RUN_UP = 165;
	public const int DROP_BALL = 170;

	/// <summary>
	/// Every code in this class is distinct, so one int can hold any single state.
	/// </summary>
	public const int GOAL_KICK_RUN_UP = 202;
	public const int CORNER_RUN_UP = 204;
	public const int FREE_KICK_PLAYER_SELECT = 205;
	public const int FREE_KICK_BALL_RETURN = 206;
	public const int MATCH_END_DEPART = 210;
	public const int HALF_END_DEPART = 211;
	public const int HALF_END_DEPART_END = 212;
	public const int FIRST_HALF_DEPART = 213;
	public const int SECOND_HALF_DEPART = 214;
	public const int ET_FIRST_HALF_DEPART = 215;
	public const int ET_SECOND_HALF_DEPART = 216;
	public const int PENALTIES_DEPART = 217;
	public const int HALF_TIME = 218;
	public const int PRE_ET = 219;
	public const int ET_HALF_TIME = 220;
	public const int PRE_PENALTIES = 221;
	public const int KICKOFF_RETURN = 224;
	public const int YELLOW_CARD = 230;
	public const int RED_CARD = 231;
	public const int SENDING_OFF = 232;
	public const int TACKLE = 233;
	public const int CARD_DECISION = 234;
	public const int NO_CARD = 235;
	public const int SECOND_YELLOW_CARD = 236;
	public const int SHOOTOUT_PREPARE = 240;
	public const int SHOOTOUT_BALL_RETURN = 241;
	public const int SHOOTOUT_RUN_DOWN = 242;
	public const int SHOOTOUT_RUN_UP = 243;
	public const int SHOOTOUT_PENALTY = 244;
	public const int SHOOTOUT_IN_PLAY = 245;
	public const int SHOOTOUT_LOOP = 246;
	public const int SHOOTOUT_CELEBRATE = 247;
	public const int SHOOTOUT_PRE_SHOOT = 248;
	public const int SHOOTOUT_COIN_TOSS = 249;
}

/// <summary>
/// inVerticalRectX reads topLeft as the corner with the larger x and z and bottomRight as the
/// smaller; y is not used.
/// </summary>
public class cRect {
	public v3d topLeft;
	public v3d bottomRight ;

	public cRect (v3d topLeft, v3d bottomRight) {
		this.bottomRight = bottomRight;
		this.topLeft = topLeft;
	}
}

/// <summary>
/// Fields stay null until assigned; the class has no constructor or logic of its own.
/// </summary>
public class cPlaces {
	public v3d[] topCorner;
	public v3d[] bottomCorner;
	public v3d corner;
	public v3d centreSpot;
	public v3d[] goal;
	public v3d[] penaltySpot;
	public cRect[] penaltyArea;
	public v3d[] frontPost;
	public v3d[] backPost;
	public v3d tunnel;
	public v3d[] subEntrance;
	public v3d[] bench;

}

public static class cGameutil {
	/// <summary>
	/// Bounds are inclusive. Example: topLeft (10,0,5), bottomRight (0,0,0) contain (10,99,5); with
	/// the corners swapped in x, no point passes.
	/// </summary>
	public static bool inVerticalRectX(v3d point, cRect rect){
		bool inRect =  point.vx <= rect.topLeft.vx
			&& point.vx >= rect.bottomRight.vx
			&& point.vz >= rect.bottomRight.vz
			&& point.vz <= rect.topLeft.vz;
		return inRect;
	}

	/// <summary>
	/// Zero counts as not positive and returns newRTL.
	/// </summary>
	public static int convertGoalDir(int goalDirection, int newLTR, int newRTL){
		if (goalDirection > 0){
			return newLTR;
		}
		return newRTL;
	}
			
	/// <summary>
	/// Clamps first, so the result stays within 0 to 1, and reversed ranges work: limitRange(15,
	/// 20, 10) gives -5/-10 = 0.5, and 25 clamps to 20 for 0. Equal bounds divide zero by zero.
	/// </summary>
	public static float limitRange(float val, float rangeFrom, float rangeTo){
		float max = UnityEngine.Mathf.Max(rangeFrom, rangeTo); 
		float min = UnityEngine.Mathf.Min(rangeFrom, rangeTo);
		if (val > max) val = max;
		else if (val < min) val = min;
		float dif1 = val - rangeFrom;
		return dif1 / (rangeTo - rangeFrom);
	}
	
	/// <summary>
	/// arr holds x,y pairs in rising x, at least two pairs. The loop stops at the first pair whose
	/// next x is not below t, or at the last segment, then interpolates linearly; t outside the
	/// table extends the end segments. Example: {0,0, 10,100, 20,50} with t=15 stops at i=2 and
	/// gives 100 - 50·5/10 = 75.
	/// </summary>
	public static float scoreFromArray(float t, float[] arr) {
		int i = 0;
		int iMax = arr.Length - 4;
		while (t > arr[i+2] && i < iMax) i+=2;
		return arr[i+1] + (arr[i+3] - arr[i+1]) * (t - arr[i]) / (arr[i+2] - arr[i]);
	}
	
	/// <summary>
	/// Column is floor((x+52)/13) and row floor((y+39)/13), and the bit index is column plus 8
	/// times row. Example: x=0, y=-39 gives column 4, row 0 and a result of 16.
	/// </summary>
	public static int CoordsToSector(float x, float y) {
		float yRange = 52f;
		float zRange = 39f;
		float yVal = UnityEngine.Mathf.Floor((x+yRange)/yRange*4f);
		yVal += UnityEngine.Mathf.Floor((y+zRange)/zRange*3f)*8f;
		return 1<<((int)yVal);
	}
	
	
	/// <summary>
	/// Builds a column mask from l0 to l1 and then places it in each row from z0 to z1, shifted 8
	/// bits per row.
	/// </summary>
	public static int boxToSector(float x0, float x1, float y0, float y1) {
		float yRange = 52f;
		float zRange = 39f;
		float l0 = UnityEngine.Mathf.Floor((x0+yRange)/yRange*4f);
		float l1 = UnityEngine.Mathf.Floor((x1+yRange)/yRange*4f);
		// Sets bits l0 through l1: for l0=2, l1=4, 1020 & 31 gives 28, bits 2 to 4. If l0 exceeds
		// l1 the mask and the result are 0.
		int x = (255<<((int)l0)) & (255>>(7-(int)l1));
		float z0 = UnityEngine.Mathf.Floor((y0+zRange)/zRange*3f);
		float z1 = UnityEngine.Mathf.Floor((y1+zRange)/zRange*3f);
		int y = 0;
		// When z0 exceeds z1 the loop never runs and the result is 0.
		for (int i=(int)z0; i<=z1; i++) {
			y |= x<<(i*8);
		}
		return y;
	}

}
