/// <summary>
/// What an independent match player is doing (cPlayer.setIndependent): frozen in place, or
/// sliding through a tackle until its run is used up.
/// </summary>
public enum indyTypes
{
	FROZEN,
	SLIDING
}
