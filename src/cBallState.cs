/*
 * Plain field holder: a p3dState movement, team, player number and two floats.
 */
using System;

public class cBallState
{
	public p3dState movement;
	public String team;
	public Int32 playerNum;
	public Single zpos0;
	public Single zpos1;
}
