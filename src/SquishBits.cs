/*
 * Bit flags, each a distinct power of two from 1 to 16384. Any set of them can be OR-ed into one
 * int and tested with a bitwise AND, and the fifteen flags use the low fifteen bits.
 */
using UnityEngine;

public class squishBits
{
	public const int currentPeriod			= 1;
	public const int teamInPlay				= 2;
	public const int nextTeamInPlay			= 4;
	
	public const int prevTeamInPlay			= 8;
	public const int resetTimers			= 16;
	public const int slowHome				= 32;
	
	public const int slowAway				= 64;
	public const int truncated				= 128;
	public const int passAction				= 256;
	
	public const int playerNums 			= 512;
	public const int abilityUsed			= 1024;
	public const int abilityUsed2			= 2048;
	
	public const int visionRunner			= 4096;
	public const int penaltyUpdate			= 8192;
	
	public const int tossWin				= 16384;
}
