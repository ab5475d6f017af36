// Stand-in for the Photon client (PhotonNetwork and Room): the multiplayer service is a server that
// cannot be had here. Plain: connecting always works and the rooms live in memory in this process,
// so the only player in any room is this client. A room is joined by name or at random by matching
// custom properties; an event raised in a room goes to the other players in it, and with no other
// player nobody receives it. OnEventCall is never called, because no one else sends.
using System.Collections;
using System.Collections.Generic;

public class Room : RoomInfo
{
	public Room(string name, Hashtable customProperties, int maxPlayers) : base(name, customProperties)
	{
		MaxPlayers = maxPlayers;
	}

	public int MaxPlayers { get; private set; }

	public int PlayerCount { get; internal set; }
}

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	/// <summary>Called with each event another player in the room raises.</summary>
	public static EventCallback OnEventCall;

	static readonly List<Room> rooms = new List<Room>();

	public static bool connected { get; private set; }

	public static Room room { get; private set; }

	public static bool inRoom { get { return room != null; } }

	/// <summary>The address of the server this client is connected to; empty when not connected.</summary>
	public static string ServerAddress { get { return connected ? "127.0.0.1:5055" : string.Empty; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		connected = true;
		return true;
	}

	public static void Disconnect()
	{
		LeaveRoom();
		connected = false;
	}

	public static RoomInfo[] GetRoomList()
	{
		return rooms.ToArray();
	}

	public static bool CreateRoom(string roomName, Hashtable customProperties, int maxPlayers)
	{
		if (!connected || inRoom || rooms.Exists(r => r.Name == roomName))
		{
			return false;
		}
		Room created = new Room(roomName, customProperties, maxPlayers);
		rooms.Add(created);
		Enter(created);
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!connected || inRoom)
		{
			return false;
		}
		Room found = rooms.Find(r => r.Name == roomName && r.PlayerCount < r.MaxPlayers);
		if (found == null)
		{
			return false;
		}
		Enter(found);
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, Hashtable customProperties, int maxPlayers)
	{
		return JoinRoom(roomName) || CreateRoom(roomName, customProperties, maxPlayers);
	}

	/// <summary>Joins an open room whose custom properties hold every expected key and value.</summary>
	public static bool JoinRandomRoom(Hashtable expectedCustomProperties)
	{
		if (!connected || inRoom)
		{
			return false;
		}
		foreach (Room candidate in rooms)
		{
			if (candidate.PlayerCount < candidate.MaxPlayers && Matches(candidate, expectedCustomProperties))
			{
				Enter(candidate);
				return true;
			}
		}
		return false;
	}

	public static bool LeaveRoom()
	{
		if (room == null)
		{
			return false;
		}
		room.PlayerCount--;
		if (room.PlayerCount <= 0)
		{
			rooms.Remove(room);
		}
		room = null;
		return true;
	}

	/// <summary>Sends an event to the other players in the room; false when not in a room.</summary>
	public static bool RaiseEvent(byte eventCode, object content)
	{
		// This client is the only player in any room here, so there is no one to deliver to.
		return inRoom;
	}

	static void Enter(Room target)
	{
		target.PlayerCount++;
		room = target;
	}

	static bool Matches(Room candidate, Hashtable expected)
	{
		if (expected == null)
		{
			return true;
		}
		foreach (DictionaryEntry entry in expected)
		{
			if (!candidate.CustomProperties.ContainsKey(entry.Key) || !Equals(candidate.CustomProperties[entry.Key], entry.Value))
			{
				return false;
			}
		}
		return true;
	}
}
