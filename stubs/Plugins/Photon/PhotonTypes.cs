// Stand-in for Photon PUN: the small types the game names (targets, causes, RPC attribute, message info, stream).
using System;

public enum PhotonTargets
{
    MasterClient,
    AllViaServer,
}

// Why a connection failed or ended (sent with OnFailedToConnectToPhoton / OnConnectionFail).
public enum DisconnectCause
{
    ExceptionOnConnect,
    DisconnectByServer,
}

// Marks a method that PhotonView.RPC may call by name.
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public struct PhotonMessageInfo
{
}

public class PhotonStream
{
}

public class TypedLobby
{
}
