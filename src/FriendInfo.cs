using UnityEngine;


/// <summary>
/// Values can only be set inside this assembly or by subclasses.
/// </summary>
public class FriendInfo
{
    /// <summary>Name of the player. Unique per Photon server.</summary>
    public string Name { get; protected internal set; }

    /// <summary>Indicates if the player is currently connected to Photon (on master- or game-server).</summary>
    public bool IsOnline { get; protected internal set; }

    /// <summary>Null when unknown/not online. Set by server, if online. Room name otherwise.</summary>
    public string Room { get; protected internal set; }


    /// <summary>If the player is in a room.</summary>
    public bool IsInRoom
    {
        // Online with a null or empty room name counts as not in a room.
        get { return this.IsOnline && !string.IsNullOrEmpty(this.Room); }
    }


    /// <summary>Returns a summary about this friend</summary>
    public override string ToString()
    {
        // Tab-separated name and one of three states: offline, playing or on master.
        return string.Format("{0}\t is: {1}", this.Name, (!this.IsOnline) ? "offline" : ((this.IsInRoom) ? "playing" : "on master"));
    }
}
