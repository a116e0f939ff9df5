// Stand-in for Photon PUN: rooms as listed in the lobby (RoomInfo), the joined Room and RoomOptions.
using System.Collections.Generic;
using ExitGames.Client.Photon;

/// <summary>
/// RoomInfo holds a lobby listing; Room adds the joined room's players and master, and passes local
/// changes on to the relay when online.
/// </summary>
public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
}

public class RoomInfo
{
    protected internal bool openField = true;
    protected internal bool visibleField = true;
    protected readonly Hashtable properties = new Hashtable();

    public RoomInfo(string name)
    {
        this.name = name;
    }

    public string name { get; private set; }

    public int maxPlayers { get; internal set; }

    public int playerCount { get; internal set; }

    public Hashtable customProperties
    {
        get { return properties; }
    }

    public bool open
    {
        get { return openField; }
    }

    public bool visible
    {
        get { return visibleField; }
    }
}

public class Room : RoomInfo
{
    public Room(string name, RoomOptions options) : base(name)
    {
        if (options != null)
        {
            openField = options.isOpen;
            visibleField = options.isVisible;
            maxPlayers = options.maxPlayers;
            Merge(properties, options.customRoomProperties);
        }
    }

    // The players in this room, in joining order; the first to join is the master client.
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

    internal PhotonPlayer masterClient;

    internal void AddPlayer(PhotonPlayer player)
    {
        players.Add(player);
        playerCount = players.Count;
        if (masterClient == null)
        {
            masterClient = player;
        }
    }

    public new bool open
    {
        get { return openField; }
        set
        {
            openField = value;
            PhotonNetwork.ToRelayIfOnline("SetRoomOpen", "value", value);
        }
    }

    public new bool visible
    {
        get { return visibleField; }
        set
        {
            visibleField = value;
            PhotonNetwork.ToRelayIfOnline("SetRoomVisible", "value", value);
        }
    }

    /// <summary>
    /// expectedValues and webForward are ignored: PUN applies the change only if the current values
    /// match expectedValues, while this stub always applies it.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        Merge(properties, propertiesToSet);
        PhotonNetwork.ToRelayIfOnline("SetRoomProperties", "props", propertiesToSet);
        PhotonNetwork.SendToAll("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }

    // Sets each key; a null value removes the key.
    internal static void Merge(Hashtable target, Hashtable changes)
    {
        if (changes == null)
        {
            return;
        }
        foreach (var pair in changes)
        {
            if (pair.Value == null)
            {
                target.Remove(pair.Key);
            }
            else
            {
                target[pair.Key] = pair.Value;
            }
        }
    }
}
