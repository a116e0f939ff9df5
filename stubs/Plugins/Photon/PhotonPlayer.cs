// Stand-in for Photon PUN: a player (the local one or one in the room) with its custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    readonly Hashtable properties = new Hashtable();

    public PhotonPlayer(bool isLocal, int id)
    {
        this.isLocal = isLocal;
        ID = id;
    }

    public int ID { get; internal set; }

    public bool isLocal { get; private set; }

    public Hashtable customProperties
    {
        get { return properties; }
    }

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        Room.Merge(properties, propertiesToSet);
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.ToRelayIfOnline("SetPlayerProperties", "props", propertiesToSet);
            PhotonNetwork.SendToAll("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet });
        }
    }

    // The player with this ID in the current room, or null.
    public static PhotonPlayer Find(int id)
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (player.ID == id)
            {
                return player;
            }
        }
        return null;
    }

    public override string ToString()
    {
        return "#" + ID;
    }
}
