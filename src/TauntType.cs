/// <summary>
/// A taunt sent during a match. Values 1 to 8 are the image taunts (image value - 1 is loaded);
/// 9 to 14 are the six text taunts, on the taunt panel's buttons Taunt9 to Taunt14
/// (MatchInitializer).
/// </summary>
public enum TauntType
{
	Text1 = 9,
	Text2 = 10,
	Text3 = 11,
	Text4 = 12,
	Text5 = 13,
	Text6 = 14
}
