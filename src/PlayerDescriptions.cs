/// <summary>
/// A player's play style (PlayerData.positionDescription). The numbers are the ones the server
/// stores, listed in PlayerFunctions: kk = 1, def = 10, gdef = 11, bpd = 12, fb = 13, wb = 14,
/// bwm = 20, dlp = 21, btbm = 22, dmid = 23, play = 24, wm = 25, wing = 27, amid = 28, tm = 40,
/// fini = 41, wfwd = 42, for = 43, str = 44. The tens give the line: 1 keeper, 10s defenders,
/// 20s midfielders, 40s forwards. 0 means none is stored.
/// </summary>
public enum PlayerDescriptions
{
	GK = 1,
	D = 10,
	GD = 11,
	BPD = 12,
	FB = 13,
	WB = 14,
	BWM = 20,
	DLP = 21,
	BTBM = 22,
	DM = 23,
	PLAY = 24,
	WM = 25,
	W = 27,
	AM = 28,
	TM = 40,
	FINI = 41,
	WFWD = 42,
	F = 43,
	ST = 44
}
