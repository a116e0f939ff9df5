/// <summary>
/// Network endpoint on a PhotonView for the game's messages. Send methods pass non-empty payloads
/// through IxdaLixUtil.Base64FromStringComp and issue a PUN RPC. The [PunRPC] receivers apply
/// StringFromBase64Comp and hand the result to MoTagServerController, MoTagClientController or
/// MoRPCWrapper. Methods ending in ToS target the master client, which acts as server, and ToC
/// methods target one player by actor number or every player. Null or empty payloads are sent
/// unchanged.
/// </summary>
public class MoRPCReciever : Photon.MonoBehaviour
{
    /// <summary>
    /// AllViaServer relays through the Photon server, so the sender also receives its own broadcast
    /// and all clients see these messages in the same order.
    /// </summary>
    public void NotifyRPCToC(int actionId, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.Base64FromStringComp(param);
        }

        photonView.RPC(
            "RecieveNotifyRPCToC",
            PhotonTargets.AllViaServer,
            new object[] { actionId, param }
        );
    }


    /// <summary>
    /// playerId travels inside the message so the master knows who sent it.
    /// </summary>
    public void NotifyRPCToS(
        string playerId,
        int actionId,
        string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.Base64FromStringComp(param);
        }

        photonView.RPC(
            "RecieveNotifyRPCToS",
            PhotonTargets.MasterClient,
            new object[] { playerId, actionId, param }
        );
    }

    public void ConfirmRPCToC(
        string sendPlayerId,
        string callId,
        int actionId,
        string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.Base64FromStringComp(param);
        }

        // sendPlayerId must be a Photon actor number in string form, because int.Parse throws on
        // any other text.
        photonView.RPC(
            "RecieveConfirmRPCToC",
            PhotonPlayer.Find(int.Parse(sendPlayerId)),
            new object[] { callId, actionId, param }
        );
    }

    public void ConfirmRPCToS(
        string callId,
        string playerId,
        int actionId,
        string param)
    {
        if (!string.IsNullOrEmpty(param) && param != string.Empty)
        {
            param = IxdaLixUtil.Base64FromStringComp(param);
        }

        photonView.RPC(
            "RecieveConfirmRPCToS",
            PhotonTargets.MasterClient,
            new object[] {  callId, playerId, actionId, param }
        );
    }

    /// <summary>
    /// Sends the answer to a ConfirmRPCToS back to the single player named by playerId.
    /// </summary>
    public void NotifyCallBackToC(string callId, string playerId, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.Base64FromStringComp(param);
        }

        photonView.RPC(
            "RecieveCallBackToC",
            PhotonPlayer.Find(int.Parse(playerId)),
            new object[] { callId, param }
        );
    }

    /// <summary>
    /// Sends the answer to a ConfirmRPCToC, always to the master client.
    /// </summary>
    public void NotifyCallBackToS(string callId, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.Base64FromStringComp(param);
        }

        photonView.RPC(
            "RecieveCallBackToS",
            PhotonTargets.MasterClient,
            new object[] { callId, param }
        );
    }

    /// <summary>
    /// Received only on the master client, because senders target PhotonTargets.MasterClient.
    /// </summary>
    [PunRPC]
    public void RecieveNotifyRPCToS(string playerId, int actionId, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.StringFromBase64Comp(param);
        }

        SingletonMonoBehaviour<MoTagServerController>.Instance.RecieveNotify(playerId, actionId, param);
    }
    /// <summary>
    /// Received by every player, the sender included, from NotifyRPCToC.
    /// </summary>
    [PunRPC]
    public void RecieveNotifyRPCToC(int actionId, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.StringFromBase64Comp(param);
        }

        SingletonMonoBehaviour<MoTagClientController>.Instance.RecieveNotify(actionId, param);
    }

    /// <summary>
    /// The callId is handed on so the server side can answer it through NotifyCallBackToC.
    /// </summary>
    [PunRPC]
    public void RecieveConfirmRPCToS(
        string callId, string playerId, 
        int actionId, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.StringFromBase64Comp(param);
        }
        SingletonMonoBehaviour<MoTagServerController>.Instance.RecieveConfirm(callId, playerId, actionId, param);
    }

    [PunRPC]
    public void RecieveConfirmRPCToC(
        string callId, 
        int actionId, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.StringFromBase64Comp(param);
        }
        SingletonMonoBehaviour<MoTagClientController>.Instance.RecieveConfirm(callId, actionId, param);
    }

    /// <summary>
    /// Replies go to MoRPCWrapper, which matches callId against its pending callbacks.
    /// </summary>
    [PunRPC]
    public void RecieveCallBackToC(string callId, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.StringFromBase64Comp(param);
        }

        SingletonMonoBehaviour<MoRPCWrapper>.Instance.RecieveCallBackToC(callId, param);
    }

    [PunRPC]
    public void RecieveCallBackToS(string callId, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            param = IxdaLixUtil.StringFromBase64Comp(param);
        }

        SingletonMonoBehaviour<MoRPCWrapper>.Instance.RecieveCallBackToS(callId, param);
    }
}
