/// <summary>
/// Holds the server's data-pack reply; getDatapackPlayersCallback fills these public fields from
/// JSON with JsonUtility.
/// </summary>
[System.Serializable]
public class DPDataDownload
{
	public DataPackData[] pack;
	public int dataPackID;
	public string Name;
	public int dataPackVote;
	public int dataPackRating;

	public int dataPackOwnID;
	public int dataPackNumVotes;
	public int dataPackChanged;
	public int numPackEditSlots;
	
	public int success;
}
