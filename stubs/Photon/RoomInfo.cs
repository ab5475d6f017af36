// Stand-in for the Photon client's RoomInfo: a room is its name and its custom properties.
using System.Collections;

public class RoomInfo
{
	public RoomInfo(string name, Hashtable customProperties)
	{
		Name = name;
		CustomProperties = customProperties ?? new Hashtable();
	}

	public string Name { get; private set; }

	public Hashtable CustomProperties { get; private set; }
}
