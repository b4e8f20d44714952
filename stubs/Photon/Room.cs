// Stand-in for PUN's Room, RoomOptions and TypedLobby: the joined room as the relay reported it.
using System.Collections.Generic;

public class Room
{
    internal List<PhotonPlayer> players = new List<PhotonPlayer>();
    bool isOpen;

    internal Room(bool open)
    {
        isOpen = open;
    }

    public int playerCount { get { return players.Count; } }

    // A closed room is not joined at random; the change goes to the relay.
    public bool open
    {
        get { return isOpen; }
        set
        {
            isOpen = value;
            if (PhotonNetwork.room == this) PhotonNetwork.SetRoomOpen(value);
        }
    }

    internal void SetOpen(bool value)
    {
        isOpen = value;
    }
}

public class RoomOptions
{
    public int maxPlayers;
}

public class TypedLobby
{
}
