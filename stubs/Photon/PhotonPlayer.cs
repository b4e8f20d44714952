// Stand-in for PUN's PhotonPlayer: a member of the room (actor number and name).
public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string name { get; internal set; }
    public bool isLocal { get; private set; }

    internal PhotonPlayer(int id, string name, bool isLocal)
    {
        ID = id;
        this.name = name ?? "";
        this.isLocal = isLocal;
    }

    internal static PhotonPlayer Find(int id)
    {
        Room room = PhotonNetwork.room;
        return room == null ? null : room.players.Find(p => p.ID == id);
    }

    public override string ToString()
    {
        return "#" + ID + " '" + name + "'";
    }
}
