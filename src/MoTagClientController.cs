/*
 * Routes tag-battle server traffic between the RPC wrapper and the battle and waiting screens.
 * RecieveNotify and RecieveConfirm cast the incoming action id to MoEnumAction, handle the tag
 * actions here and pass every other id to TGMoClientController. Each incoming handler parses its
 * JSON payload with MiniJSON, looks up the screen controller in the scene with FindObjectOfType,
 * and drops the message if that screen is absent. Each outgoing ToS method builds a parameter
 * dictionary, calls ConfirmServer, and turns the reply into a bool, a list or a model for its
 * caller. The isBackGround flag is shared by the background, foreground and master-client confirm
 * calls.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class MoTagClientController : SingletonMonoBehaviour<MoTagClientController>
{
    /// <summary>
    /// Set to true by NotifyBackGround, and back to false by NotifyForeGround and by
    /// ConfirmMasterClientToS; nothing in this class reads it.
    /// </summary>
    public bool isBackGround = false;

    #region notify
    public void NotifyPlayerRemoveToC(string param)
    {
        // The payload must be a JSON object, and the playerId key must be present, because
        // ToString is called on the looked-up value with no null check.
        IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param);
        string playerId = json["playerId"].ToString();
        ScreenTagPlayBattleController battleController = GameObject.FindObjectOfType<ScreenTagPlayBattleController>();
        if (battleController != null)
        {
            battleController.NotifyRemovePlayer(playerId);
        }
    }
    //when app go into bg
    public void NotifyBackGround()
    {
        isBackGround = true;
    }
    public void NotifyMasterClientSwitched()
    {
        ScreenTagPlayBattleController battleController = GameObject.FindObjectOfType<ScreenTagPlayBattleController>();
        if (battleController != null)
        {
            // The battle is cancelled before the room is left, and the reason string "switch"
            // tells LeftRoom apart from the "kick" case in NotifyLeftRoom.
            battleController.CancelBattleByReader();
            battleController.LeftRoom("switch");
        }
    }

    public void NotifyLeftRoom()
    {
        ScreenTagPlayBattleController battleController = GameObject.FindObjectOfType<ScreenTagPlayBattleController>();
        if (battleController != null)
        {
            battleController.LeftRoom("kick");
        }
    }

    public void NotifyForeGround()
    {
        isBackGround = false;
    }
    #endregion

    #region Confirm
    /// <summary>
    /// The callback gets the server's raw reply, and the current Photon ping is sent with the
    /// request.
    /// </summary>
    public void ConfirmMasterClientToS(System.Action<bool,string> callBack)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("pingTime", PhotonNetwork.GetPing());
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.GetMasterClientToS, param, callBack, 10);
        // The flag is cleared as soon as the request is issued, not when the reply arrives, so it
        // is already false while the call is still pending.
        isBackGround = false;
    }

    /// <summary>
    /// A failed call gives the callback null rather than an empty list, so callers must check the
    /// bool before they use the list.
    /// </summary>
    public void GetPlayerList(Action<bool, List<TagPlayerModel>> callBack)
    {
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.GetPlayerListToS, null, (result, param) =>
        {
            if (!result) { callBack(false, null); return; }
            List<TagPlayerModel> players = new List<TagPlayerModel>();
            // The reply must be a JSON array of objects, and each object becomes one
            // TagPlayerModel in array order; an empty array yields an empty list with success
            // true.
            IList json = (IList)MiniJSON.Json.Deserialize(param);
            foreach (IDictionary dic in json)
            {
                players.Add(new TagPlayerModel(dic));
            }

            callBack(true, players);
        }, 7);
    }

    /// <summary>
    /// Confirms expect a reply keyed by callId, so the only action handled here, SendTimeUpToC,
    /// receives the callId in order to answer the server.
    /// </summary>
    public void RecieveConfirm(string callId, int actionId, string param)
    {
        MoEnumAction action = (MoEnumAction)actionId;
        switch (action)
        {
            case MoEnumAction.SendTimeUpToC:
                OnRecieveSendTimeUpToC(callId, actionId, param);
                break;
            default:
                TGMoClientController.Instance.RecieveConfirm(callId, actionId, param);
                break;
        }
    }
    #endregion

    #region Notify
    /// <summary>
    /// Nine notify actions are handled here and any other id falls through to TGMoClientController,
    /// so a new tag action needs a case here or it goes to that controller.
    /// </summary>
    public void RecieveNotify(int actionId, string param)
    {
        MoEnumAction action = (MoEnumAction)actionId;
        switch (action)
        {
            case MoEnumAction.NotifyStartToC:
                NotifyStartToC(param);
                break;
            case MoEnumAction.NotifyReadyToC:
                NotifyReadyToC(param);
                break;
            case MoEnumAction.NotifySelectionToC:
                NotifySelectionToC(param);
                break;
            case MoEnumAction.NotifyMessageToC:
                NotifyMessageToC(param);
                break;
            case MoEnumAction.NotifyTargetToC:
                NotifyTargetToC(param);
                break;
            case MoEnumAction.NotifyRemovePlayerToC:
                NotifyPlayerRemoveToC(param);
                break;
            case MoEnumAction.NotifySkillFireToC:
                NotifySkillFireToC(param);
                break;
            case MoEnumAction.NotifySkillRemoveToC:
                NotifySkillRemoveToC(param);
                break;
            case MoEnumAction.NotifySkillCountDownToC:
                NotifySkillCountDownToC(param);
                break;
            default:
                TGMoClientController.Instance.RecieveNotify(actionId, param);
                break;
        }
    }
    #endregion

    public void NotifySkillCountDownToC(string param)
    {
        IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param);
        string playerId = json["playerId"].ToString();
        // countDic is a nested JSON object and is passed to the battle controller unparsed.
        IDictionary countDic = (IDictionary)json["countDic"];

        ScreenTagPlayBattleController battleController = GameObject.FindObjectOfType<ScreenTagPlayBattleController>();
        if (battleController != null)
        {
            // The coroutine runs on this singleton, not on the battle controller, so its lifetime
            // follows this component.
            StartCoroutine(battleController.NotifySkillCountDown(playerId, countDic));
        }
    }

    public void NotifySkillRemoveToC(string param)
    {
        IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param);
        string playerId = json["playerId"].ToString();
        ScreenTagPlayBattleController battleController = GameObject.FindObjectOfType<ScreenTagPlayBattleController>();
        if (battleController != null)
        {
            battleController.NotifySkillRemove(playerId);
        }
    }

    public void NotifySkillFireToC(string param)
    {
        IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param);
        string playerId = json["playerId"].ToString();

        ScreenTagPlayBattleController battleController = GameObject.FindObjectOfType<ScreenTagPlayBattleController>();
        if (battleController != null)
        {
            battleController.NotifySkillFire(playerId);
        }
    }

    public void SendSkillRemoveToS(string playerId, Action<bool> callBack)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("playerId", playerId);
        // Success needs three things: the call itself succeeds, the reply is non-empty, and its
        // result field is exactly "success". For example, a reply of {"result":"fail"} yields
        // false.
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.SendSkillRemoveToS, param, (isSuccess, param2) =>
        {
            if (!isSuccess)
            {
                callBack(false);
                return;
            }
            if (string.IsNullOrEmpty(param2))
            {
                callBack(false);
                return;
            }
            IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param2);
            string result = json["result"].ToString();
            if (result == "success")
            {
                callBack(true);
            }
            else
            {
                callBack(false);
            }
        }, 7);
    }

    /// <summary>
    /// A one-way notify with no payload and no callback, so the caller gets no acknowledgement.
    /// </summary>
    public void NotifyBackToS()
    {
        MoRPCWrapper.Instance.NotifyServer(MoEnumAction.NotifyBackToS, null);
    }

    public void SendSkillFireToS(string playerId, Action<bool> callBack)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("playerId", playerId);
        // Same reply check as SendSkillRemoveToS: a failed call, an empty reply or any result
        // other than "success" all yield false.
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.SendSkillFireToS, param, (isSuccess, param2) =>
        {
            if (!isSuccess)
            {
                callBack(false);
                return;
            }
            if (string.IsNullOrEmpty(param2))
            {
                callBack(false);
                return;
            }

            IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param2);
            string result = json["result"].ToString();
            if (result == "success")
            {
                callBack(true);
            }
            else
            {
                callBack(false);
            }
        }, 7);
    }

    //send start
    public void SendQuizeStartToS(Action<bool, float> callBack)
    {
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.SendQuizeStartToS, null, (isSuccess, param) =>
        {
            if (!isSuccess)
            {
                Debug.Log("param:" + param);
                callBack(false, 0);
                return;
            }
            // The success reply is parsed as a bare float rather than JSON; a comma from a host
            // whose locale writes one is read as the decimal point, and float.Parse uses the
            // invariant culture and throws on an empty or non-numeric reply.
            callBack(true, float.Parse(param.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture));
        }, 12);
    }

    /// <summary>
    /// Both the target and the sender id go to the server, so the client may send on behalf of a
    /// given playerId.
    /// </summary>
    public void SendTargetToS(string playerId,int targetEnemyId, Action<bool> callBack)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("targetEnemyId", targetEnemyId);
        param.Add("playerId", playerId);
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.SendTargetToS, param, (isSuccess, param2) =>
        {
            if (!isSuccess)
            {
                Debug.Log("param:" + param2);
                callBack(false);
                return;
            }
            // On this path isSuccess is already true, and the reply body is ignored.
            callBack(isSuccess);

        }, 7);
    }

    public void GetResultToS(Action<bool,List<TagPlayerModel>> callBack)
    {
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.GetResultToS, null, (isSuccess, param) =>
        {
            if (!isSuccess)
            {
                Debug.Log("param" + param);
                callBack(false, null);
                return;
            }
            else
            {
                List<TagPlayerModel> playerList = new List<TagPlayerModel>();
                // The reply is read as a JSON array of player objects, parsed the same way as in
                // GetPlayerList.
                IList oriPlayers = (IList)MiniJSON.Json.Deserialize(param);
                foreach (IDictionary json in oriPlayers)
                {
                    playerList.Add(new TagPlayerModel(json));
                }
                callBack(true, playerList);
            }
        }, 7);
    }

    public void SendMessageToS(string message, Action<bool> callBack)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("message", message);
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.SendMessageToS, param, (isSuccess, param2) =>
        {
            if (!isSuccess)
            {
                callBack(false);
                return;
            }
            // As in SendTargetToS, the reply body is ignored and only the call outcome reaches the
            // caller.
            callBack(isSuccess);
        }, 7);
    }

    public void SendStartToS(Action<bool, string> resultCallBack)
    {
        // Both outcomes pass the raw reply string on, so on failure the caller also receives the
        // server's text.
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.SendStartToS, null, (bool isSuccess, string param) =>
        {
            if (!isSuccess)
            {
                Debug.Log("param:" + param);
                resultCallBack(false, param);
                return;
            }
            resultCallBack(isSuccess, param);
        }, 7);
    }

    public void GetQuestionToS(Action<Question, int, float, float> callBack)
    {
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.GetQuestionToS, null, (isSuccess, param) =>
        {
            if (!isSuccess)
            {
                Debug.Log("param:" + param);
                // Failure is signalled by a null Question with all numbers at zero, so callers
                // should check for null and not rely on the numbers.
                callBack(null, 0, 0, 0);
                return;
            }
            IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param);
            string question = json["question"].ToString();
            // The numeric fields come back as JSON values and are parsed from their string form,
            // so an integer answer such as 2 and a float such as 3.5 both work.
            int answer = int.Parse(json["answer"].ToString());
            float speedyTime = float.Parse(json["speedyTime"].ToString());
            float maxTime = float.Parse(json["maxTime"].ToString());

            callBack(new Question(question), answer, speedyTime, maxTime);
        }, 7);
    }

    public void SendAnswerToS(int selectionId, Action<TagResultModel> resultCallBack, float timeOutTime)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("selectionId", selectionId);
        // The confirm waits for timeOutTime plus 15, so a 20 passed by the caller becomes 35 here.
        MoRPCWrapper.Instance.ConfirmServer(MoEnumAction.SendAnswerToS, param, (bool isSuccess, string param2) =>
        {
            if (!isSuccess)
            {
                resultCallBack(null);
                return;
            }
            // Malformed replies are caught, so a bad reply and a failed call both reach the caller
            // as null and cannot be told apart.
            try
            {
                IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param2);
                string result = json["result"].ToString();
                resultCallBack(new TagResultModel(result));
            }
            catch (Exception e)
            {
                Debug.Log("param"+param2);
                Debug.Log("e:" + e.ToString());
                resultCallBack(null);
            }

        }, timeOutTime + 15);
    }

    public void NotifyTargetToC(string param)
    {
        IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param);
        string playerId = json["playerId"].ToString();
        // targetEnemyId may arrive as a JSON number or as a string, because it is converted
        // through ToString before int.Parse.
        int targetEnemyId = int.Parse(json["targetEnemyId"].ToString());
        ScreenTagPlayBattleController battleController = GameObject.FindObjectOfType<ScreenTagPlayBattleController>();
        if (battleController != null)
        {
            battleController.NotifyTarget(playerId, targetEnemyId);
        }
    }

    /// <summary>
    /// The acknowledgement goes back with the same callId and echoes the received param, but only
    /// when a battle screen exists; with no battle screen the server gets no reply to this confirm.
    /// </summary>
    public void OnRecieveSendTimeUpToC(string callId, int actionId, string param)
    {
        ScreenTagPlayBattleController battleController = GameObject.FindObjectOfType<ScreenTagPlayBattleController>();
        if (battleController != null)
        {
            battleController.NotifyTimeUp();
            MoRPCWrapper.Instance.NotifyCallBackToS(callId, param);
        }
    }
    public void NotifyMessageToC(string param)
    {
        IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param);
        string message = json["message"].ToString();
        string playerId = json["playerId"].ToString();
        // The Photon player id is compared as a string, so the local player's own messages are
        // dropped and only other players' messages reach the screen.
        if (playerId == PhotonNetwork.player.ID.ToString())
        {
            return;
        }
        else
        {
            // The current screen's children are searched for any component that implements the
            // interface, and the as cast gives null when none is found, so the message is then
            // dropped.
            ITagMessageRecievable messageRecievable = ScreenManager.Instance.screen.GetComponentInChildren(typeof(ITagMessageRecievable)) as ITagMessageRecievable;
            if (messageRecievable != null)
            {
                messageRecievable.RecieveMessage(message, playerId);
            }
        }
    }
    public void NotifySelectionToC(string param)
    {
        IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(param);
        string playerId = json["playerId"].ToString();
        int selectionId = int.Parse(json["selectionId"].ToString());
        ScreenTagPlayBattleController battleController = GameObject.FindObjectOfType<ScreenTagPlayBattleController>();
        if (battleController != null)
        {
            battleController.NotifySelectionToC(playerId, selectionId);
        }
    }
    public void NotifyReadyToC(string param)
    {
        ScreenTagPlayWaitController controller = GameObject.FindObjectOfType<ScreenTagPlayWaitController>();
        if (controller != null)
        {
            // The ready payload is passed on unparsed, and the waiting screen interprets it.
            controller.NotifyReadyToC(param);
        }
    }
    public void NotifyStartToC(string param)
    {
        ScreenTagPlayWaitController controller = GameObject.FindObjectOfType<ScreenTagPlayWaitController>();
        if (controller != null)
        {
            // The start payload is wrapped in a Stage before it reaches the waiting screen.
            controller.NotifyStartToC(new Stage(param));
        }
    }
}
