// Stand-in for the Photon cloud: the one place where online-mode PUN messages go to the relay on 127.0.0.1
// (env PHOTON_RELAY = host:port). The relay itself comes later; until then connecting fails.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class PhotonRelay
{
    // Rooms listed in the lobby and players on the server, as the relay reports them.
    internal static readonly List<RoomInfo> roomList = new List<RoomInfo>();

    internal static int countOfPlayers;

    internal static string Address
    {
        get { return Environment.GetEnvironmentVariable("PHOTON_RELAY"); }
    }

    // True once connected to the relay.
    internal static bool Connect(string gameVersion)
    {
        if (string.IsNullOrEmpty(Address))
        {
            Debug.Log("[Photon] no relay (PHOTON_RELAY unset): can't connect");
            return false;
        }
        Debug.Log("[Photon] relay at " + Address + " is not supported yet: can't connect");
        return false;
    }

    // Every online operation (rooms, properties, RPCs, master client, kicks) goes out here.
    internal static bool Send(string operation, params object[] data)
    {
        Debug.LogWarning("[Photon] not sent to the relay: " + operation);
        return false;
    }
}
