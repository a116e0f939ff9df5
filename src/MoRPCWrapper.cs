/*
 * Request/response layer over MoRPCReciever. ConfirmServer and ConfirmClient send a request tagged
 * with a fresh call id and store the caller's callback with a timeout. The reply comes back
 * through RecieveCallBackToS or RecieveCallBackToC and runs the callback with true. Update fails
 * any call that outlives its timeout with false. Notify methods are one-way and store nothing. The
 * receiver exists between OnJoinRoom and OnLeftLoom; without it, sends are dropped and confirms
 * fail at once.
 */
using System.Collections.Generic;
using UnityEngine;


public class MoRPCWrapper : SingletonMonoBehaviour<MoRPCWrapper>
{
    private MoRPCReciever reciever;
    /// <summary>
    /// Shared by both confirm kinds and only incremented, so ids from this instance never repeat.
    /// </summary>
    private int callIndex;

    /// <summary>
    /// This and the two dictionaries below share the same call ids and are added to and removed
    /// from together.
    /// </summary>
    private Dictionary<string, System.Action<bool, string>> callBackDicOfC = new Dictionary<string, System.Action<bool, string>>();
    private Dictionary<string, float> timeOutDic = new Dictionary<string, float>();
    private Dictionary<string, float> timeStampDic = new Dictionary<string, float>();
    /// <summary>
    /// Reused buffer of expired ids, filled during a scan and cleared after it.
    /// </summary>
    private List<string> deleteCallIdList = new List<string>();

    private int index = 0;

    /// <summary>
    /// Checks timeouts every 30th frame, and only while calls are pending. Example: a 7-second call
    /// stamped at 12.0 is found expired by a check at 19.5, because 19.0 &lt; 19.5, and gets
    /// "timeout:7_12_19.5".
    /// </summary>
    void Update()
    {
        if (timeOutDic.Count == 0)
        {
            return;
        }
        index++;
        if (index < 30)
        {
            return;
        }
        index = 0;
        float nowTime = GetNowTime();
        // The key snapshot is scanned, and expired ids are removed only after every callback in
        // the scan has run.
        List<string> keyList = new List<string>(timeOutDic.Keys);
        foreach (string key in keyList)
        {
            float timeOut = timeOutDic[key];
            float limitTime = timeStampDic[key] + timeOut;
            if (limitTime < nowTime)
            {
                var callBack = callBackDicOfC[key];
                callBack(false, "timeout:" + timeOut + "_" + timeStampDic[key] + "_" + nowTime); 
                deleteCallIdList.Add(key);
            }
        }

        foreach (string deleteCallId in deleteCallIdList)
        {
            callBackDicOfC.Remove(deleteCallId);
            timeOutDic.Remove(deleteCallId);
            timeStampDic.Remove(deleteCallId);
        }
        deleteCallIdList.Clear();
    }

    public void OnJoinRoom()
    {
        // PhotonNetwork.Instantiate loads the "EWPhotonView" prefab by name and spawns it over the
        // network; its MoRPCReciever carries every later send.
        GameObject go = PhotonNetwork.Instantiate(
            "EWPhotonView",
            new Vector3(0, 0, 0),
            Quaternion.identity,
            0);

        reciever = go.GetComponent<MoRPCReciever>();
    }

    public void OnLeftLoom()
    {
        if (reciever != null)
        {
            // PhotonNetwork.Destroy removes the networked object on all clients.
            PhotonNetwork.Destroy(reciever.gameObject);
            reciever = null;
        }
    }

    /// <summary>
    /// サーバーからクライアントへの返信のみ
    /// </summary>
    public void NotifyCallBackToC(string playerId, string callId, string param = null)
    {
        if (reciever == null)
        {
            return;
        }
        // A null param is sent as string.Empty.
        if (param == null)
        {
            reciever.NotifyCallBackToC(callId, playerId, string.Empty);
        }
        else
        {
            reciever.NotifyCallBackToC(callId, playerId, param);
        }
    }

    public void NotifyCallBackToS(string callId, string param)
    {
        if (reciever == null)
        {
            return;
        }
        reciever.NotifyCallBackToS(callId, param);
    }

    public void RecieveCallBackToS(string callId, string param)
    {
        // Unknown ids are logged, which covers a reply arriving after its call timed out and was
        // removed.
        if (!callBackDicOfC.ContainsKey(callId))
        {
            Debug.Log("no callId in serve:" + callId);
            return;
        }
        System.Action<bool, string> callBack = callBackDicOfC[callId];
        // The entry is removed before the callback runs, so a later Update cannot also report this
        // call as timed out.
        RemoveCallBack(callId);
        callBack(true, param);
    }

    public void RecieveCallBackToC(string callId, string param)
    {
        if (!callBackDicOfC.ContainsKey(callId))
        {
            return;
        }
        System.Action<bool, string> callBack = callBackDicOfC[callId];
        RemoveCallBack(callId);
        callBack(true, param);
    }

    /// <summary>
    /// Fails at once with an empty message when no receiver exists. The call id joins this player's
    /// id and the counter, for example "P_3" for the third call, so the master can tell callers
    /// apart.
    /// </summary>
    public void ConfirmServer(MoEnumAction actionId, Dictionary<string, object> param, System.Action<bool, string> callBack, float timeOut = 7f)
    {
        if (reciever == null)
        {
            callBack(false, string.Empty);
            return;
        }
        callIndex++;
        var callId = MoUtilWrapper.GetMyId() + "_" + callIndex;
        AddCallBack(callId, callBack, timeOut);
        if (param == null)
        {
            reciever.ConfirmRPCToS(callId, MoUtilWrapper.GetMyId(), 
            (int)actionId, string.Empty);
        }
        else
        {
            reciever.ConfirmRPCToS(callId, MoUtilWrapper.GetMyId(), 
            (int)actionId, MiniJSON.Json.Serialize(param));
        }
    }

    public void ConfirmClient(MoEnumAction actionId, string playerId, Dictionary<string, object> param, System.Action<bool, string> callBack, float timeOut = 7f)
    {
        if (reciever == null)
        {
            callBack(false, string.Empty);
            return;
        }
        callIndex++;
        // Server-side ids use the "s_" prefix instead of a player id.
        var callId = "s_" + callIndex;
        AddCallBack(callId, callBack, timeOut);
        if (param == null)
        {
            reciever.ConfirmRPCToC(
                playerId, callId, 
                (int)actionId, 
                string.Empty);
        }
        else
        {
            reciever.ConfirmRPCToC(
                playerId, callId, 
                (int)actionId, 
                MiniJSON.Json.Serialize(param));
        }
    }

    public void NotifyServer(MoEnumAction actionId, Dictionary<string, object> param)
    {
        if (reciever == null)
        {
            return;
        }
        if (param == null)
        {
            reciever.NotifyRPCToS(MoUtilWrapper.GetMyId(), (int)actionId, string.Empty);
        }
        else
        {
            reciever.NotifyRPCToS(MoUtilWrapper.GetMyId(), (int)actionId, MiniJSON.Json.Serialize(param));
        }
    }

    /// <summary>
    /// The param string is sent as given, whereas NotifyServer serializes a dictionary to JSON.
    /// </summary>
    public void NotifyClient(MoEnumAction actionId, string param = null)
    {
        if (reciever == null)
        {
            return;
        }
        if (param == null)
        {
            reciever.NotifyRPCToC((int)actionId, string.Empty);
        }
        else
        {
            reciever.NotifyRPCToC((int)actionId, param);
        }
    }

    /// <summary>
    /// Dictionary.Add throws if the call id is already pending.
    /// </summary>
    private void AddCallBack(
        string callId,
        System.Action<bool, string> callBack,
        float timeOut
    )
    {
        callBackDicOfC.Add(callId, callBack);
        timeOutDic.Add(callId, timeOut);
        timeStampDic.Add(callId, GetNowTime());
    }

    private void RemoveCallBack(
        string callId
    )
    {
        callBackDicOfC.Remove(callId);
        timeOutDic.Remove(callId);
        timeStampDic.Remove(callId);
    }

    float GetNowTime()
    {
        return Time.realtimeSinceStartup;
    }
}
