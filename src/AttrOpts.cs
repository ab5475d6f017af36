/// <summary>
/// Groups an integer date with five boolean flags as plain public fields.
/// </summary>
public class AttrOpts
{
	public int date;
	public bool randonage;
	public bool randphysical;
	public bool playertrainingon;
	public bool matchdayrating;
	public bool donotround;
}
