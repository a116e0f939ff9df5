/*
 * Handles the client side of networked tag play. Requests go to the server through
 * MoRPCWrapper.ConfirmServer, and notifications pushed by the server arrive through RecieveNotify
 * and RecieveConfirm. Each request builds a parameter dictionary, names an action and a timeout,
 * and turns the string reply into typed values for the caller's callback, with false or null
 * standing for failure. Incoming notifications are parsed from JSON and passed to whichever
 * battle, matching or wait screen is found in the scene at that moment; when that screen is
 * absent, the notification is dropped. isBackGround is set while the app is paused and cleared on
 * resume or when ConfirmMasterClientToS is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TGMoClientController : SingletonMonoBehaviour<TGMoClientController>
{
	/// <summary>
	/// Set only when a pause arrives with no matching screen present; cleared by NotifyForeGround
	/// and by ConfirmMasterClientToS.
	/// </summary>
	public bool isBackGround;
	public void NotifyBackGround()
	{
		// Going to the background during matching ends tag play at once instead of setting the
		// flag, so isBackGround stays false in that case.
		ScreenTGEventMatchingController matchingController = FindObjectOfType<ScreenTGEventMatchingController>();
		if (matchingController != null)
		{
			TGEventUtil.FinishTagPlay("待機中にバックグラウンドへ\n移行したためエラーが発生しました。");
			return;
		}
		Debug.Log("NotifyBackGround");
		isBackGround = true;
	}

	public void NotifyMasterClientSwitched()
	{
		// A master client switch only cancels the battle when a battle screen exists; on any other
		// screen it is ignored here.
		ScreenTGEventBattleController battleController = FindObjectOfType<ScreenTGEventBattleController>();
		if (battleController != null)
		{
			battleController.CancelBattleByLeader("switch");
			return;
		}
	}

	public void NotifyLeftRoom()
	{
		// Leaving the room is reported to the battle screen as "kick"; with no battle screen,
		// nothing happens.
		ScreenTGEventBattleController battleController = FindObjectOfType<ScreenTGEventBattleController>();
		if (battleController != null)
		{
			battleController.LeftRoom("kick");
			return;
		}
	}

	public void NotifyForeGround()
	{
		Debug.Log("NotifyForeGround");
		isBackGround = false;
	}

	public void ConfirmMasterClientToS(Action<bool, string> callBack)
	{
		// Sends the current Photon ping with a 10 second timeout and hands the raw reply to
		// callBack. isBackGround is cleared when the request is sent, not when the reply arrives.
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("pingTime", PhotonNetwork.GetPing());
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGGetMasterClientToS, parameters, callBack, 10f);
		isBackGround = false;
	}

	public void GetPlayerList(Action<bool, List<TagPlayerModel>, List<TagPlayerModel>> callBack, int eventId)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("eventId", eventId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGGetPlayerListToS, parameters, delegate(bool result, string param)
		{
			// A reply text of "error" counts as failure just as a transport failure does, and both
			// lists are null then.
			if (!result || param == "error")
			{
				callBack(false, null, null);
			}
			else
			{
				List<TagPlayerModel> teamADic = new List<TagPlayerModel>();
				List<TagPlayerModel> teamBDic = new List<TagPlayerModel>();
				// The reply must be a JSON object holding "teamA" and "teamB" arrays of player
				// objects, each turned into a TagPlayerModel in reply order.
				IDictionary data = MiniJSON.Json.Deserialize(param) as IDictionary;
				IList teamA = data["teamA"] as IList;
				IList teamB = data["teamB"] as IList;
				foreach (IDictionary playerData in teamA)
				{
					teamADic.Add(new TagPlayerModel(playerData));
				}
				foreach (IDictionary playerData2 in teamB)
				{
					teamBDic.Add(new TagPlayerModel(playerData2));
				}
				// Success needs equal team sizes: 3 and 3 gives true, 3 and 2 gives false. In the
				// unequal case the parsed lists are still passed on.
				if (teamADic.Count == teamBDic.Count)
				{
					callBack(true, teamADic, teamBDic);
				}
				else
				{
					callBack(false, teamADic, teamBDic);
				}
			}
		}, 7f);
	}

	public void RecieveConfirm(string callId, int actionId, string param)
	{
		MoEnumAction moAction = (MoEnumAction)actionId;
		// Only TGSendTimeUpToC is handled as a confirm request; any other action id is logged and
		// gets no reply.
		if (moAction != MoEnumAction.TGSendTimeUpToC)
		{
			Debug.Log("actionId is wrong :" + actionId);
		}
		else
		{
			OnRecieveSendTimeUpToC(callId, actionId, param);
		}
	}

	public void RecieveNotify(int actionId, string param)
	{
		// Sends each pushed notification to its parser by action id; ids not listed here are
		// logged and dropped.
		switch ((MoEnumAction)actionId)
		{
		case MoEnumAction.TGNotifySelectionToC:
			NotifySelectionToC(param);
			break;
		case MoEnumAction.TGNotifySkillCountDownToC:
			NotifySkillCountDownToC(param);
			break;
		case MoEnumAction.TGNotifyRemovePlayerToC:
			NotifyPlayerRemoveToC(param);
			break;
		case MoEnumAction.TGNotifyMessageToC:
			NotifyMessageToC(param);
			break;
		case MoEnumAction.TGNotifyTargetToC:
			NotifyTargetToC(param);
			break;
		case MoEnumAction.TGNotifySkillFireToC:
			NotifySkillFireToC(param);
			break;
		case MoEnumAction.TGNotifySkillRemoveToC:
			NotifySkillRemoveToC(param);
			break;
		default:
			Debug.Log("actionId is wrong :" + actionId);
			break;
		}
	}

	public void NotifySkillCountDownToC(string param)
	{
		// countDic is passed to the battle screen as the raw JSON object, unchecked.
		IDictionary json = MiniJSON.Json.Deserialize(param) as IDictionary;
		string playerId = json["playerId"].ToString();
		IDictionary countDic = json["countDic"] as IDictionary;
		ScreenTGEventBattleController battleController = FindObjectOfType<ScreenTGEventBattleController>();
		if (battleController != null)
		{
			// The countdown coroutine is started on this object rather than on the battle screen,
			// so its lifetime follows this object.
			StartCoroutine(battleController.NotifySkillCountDown(playerId, countDic));
		}
	}

	public void NotifyPlayerRemoveToC(string param)
	{
		// Expects a JSON object with "playerId", which is passed on as text; NotifySkillRemoveToC
		// and NotifySkillFireToC read the same shape.
		IDictionary json = MiniJSON.Json.Deserialize(param) as IDictionary;
		string playerId = json["playerId"].ToString();
		ScreenTGEventBattleController battleController = FindObjectOfType<ScreenTGEventBattleController>();
		if (battleController != null)
		{
			battleController.NotifyRemovePlayer(playerId);
		}
	}

	public void NotifySkillRemoveToC(string param)
	{
		IDictionary json = MiniJSON.Json.Deserialize(param) as IDictionary;
		string playerId = json["playerId"].ToString();
		ScreenTGEventBattleController battleController = FindObjectOfType<ScreenTGEventBattleController>();
		if (battleController != null)
		{
			battleController.NotifySkillRemove(playerId);
		}
	}

	public void NotifySkillFireToC(string param)
	{
		IDictionary json = MiniJSON.Json.Deserialize(param) as IDictionary;
		string playerId = json["playerId"].ToString();
		ScreenTGEventBattleController battleController = FindObjectOfType<ScreenTGEventBattleController>();
		if (battleController != null)
		{
			battleController.NotifySkillFire(playerId);
		}
	}

	public void SendSkillRemoveToS(string playerId, Action<bool> callBack)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("playerId", playerId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGSendSkillRemoveToS, parameters, delegate(bool isSuccess, string param)
		{
			// True needs three things: a transport success, a non-empty reply, and a JSON "result"
			// field equal to "success". Any other result text gives false.
			if (!isSuccess)
			{
				callBack(false);
			}
			else if (string.IsNullOrEmpty(param))
			{
				callBack(false);
			}
			else
			{
				IDictionary data = MiniJSON.Json.Deserialize(param) as IDictionary;
				string response = data["result"].ToString();
				if (response == "success")
				{
					callBack(true);
				}
				else
				{
					callBack(false);
				}
			}
		}, 7f);
	}

	public void SendSkillFireToS(string playerId, Action<bool> callBack)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("playerId", playerId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGSendSkillFireToS, parameters, delegate(bool isSuccess, string param)
		{
			// Same reply rules as SendSkillRemoveToS: only a "result" of "success" yields true.
			if (!isSuccess)
			{
				callBack(false);
			}
			else if (string.IsNullOrEmpty(param))
			{
				callBack(false);
			}
			else
			{
				IDictionary data = MiniJSON.Json.Deserialize(param) as IDictionary;
				string response = data["result"].ToString();
				if (response == "success")
				{
					callBack(true);
				}
				else
				{
					callBack(false);
				}
			}
		}, 7f);
	}

	public void SendQuizeStartToS(Action<bool, float> callBack)
	{
		// No parameters are sent. The 12 second timeout is longer than the 7 seconds most requests
		// here use, and a failure reports 0.
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGSendQuizeStartToS, null, delegate(bool isSuccess, string param)
		{
			if (!isSuccess)
			{
				Debug.Log("param:" + param);
				callBack(false, 0f);
			}
			else
			{
				// A successful reply must be a bare number, or float.Parse throws. A comma from a
				// host whose locale writes one is read as the decimal point.
				callBack(true, float.Parse(param.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture));
			}
		}, 12f);
	}

	public void SendTargetToS(string playerId, int targetEnemyId, Action<bool> callBack)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("targetEnemyId", targetEnemyId);
		parameters.Add("playerId", playerId);
		// The reply content is ignored; callBack receives only whether the server confirmed.
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGSendTargetToS, parameters, delegate(bool isSuccess, string param)
		{
			if (!isSuccess)
			{
				Debug.Log("param:" + param);
				callBack(false);
			}
			else
			{
				callBack(isSuccess);
			}
		}, 7f);
	}

	public void GetResultToS(Action<bool, List<TagPlayerModel>> callBack)
	{
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGGetResultToS, null, delegate(bool isSuccess, string param)
		{
			if (!isSuccess)
			{
				Debug.Log("param" + param);
				callBack(false, null);
			}
			else
			{
				List<TagPlayerModel> playerList = new List<TagPlayerModel>();
				// The reply must be a JSON array of player objects, kept in the server's order.
				IList data = MiniJSON.Json.Deserialize(param) as IList;
				foreach (IDictionary playerData in data)
				{
					playerList.Add(new TagPlayerModel(playerData));
				}
				callBack(true, playerList);
			}
		}, 7f);
	}

	public void SendMessageToS(string message, Action<bool> callBack)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("message", message);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGSendMessageToS, parameters, delegate(bool isSuccess, string param)
		{
			if (!isSuccess)
			{
				callBack(false);
			}
			else
			{
				callBack(isSuccess);
			}
		}, 7f);
	}

	public void SendStartToS(Action<bool, string> resultCallBack)
	{
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.SendStartToS, null, delegate(bool isSuccess, string param)
		{
			// The raw reply is passed through on both success and failure, so the caller can read
			// any error text from it.
			if (!isSuccess)
			{
				Debug.Log("param:" + param);
				resultCallBack(false, param);
			}
			else
			{
				resultCallBack(isSuccess, param);
			}
		}, 7f);
	}

	public void GetQuestionToS(Action<Question, int, float, float> callBack)
	{
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGGetQuestionToS, null, delegate(bool isSuccess, string param)
		{
			if (!isSuccess)
			{
				Debug.Log("param:" + param);
				callBack(null, 0, 0f, 0f);
			}
			else
			{
				// A null or empty reply is treated as a failure: null question, zero answer and
				// zero times.
				if (param == null || param == string.Empty)
				{
					Debug.Log("param:" + param);
					callBack(null, 0, 0f, 0f);
					return;
				}
				IDictionary data = MiniJSON.Json.Deserialize(param) as IDictionary;
				string question = data["question"].ToString();
				// The answer and both times are parsed from the text of the JSON values; the float
				// parses use the current culture.
				int correct = int.Parse(data["answer"].ToString());
				float speedyTime = float.Parse(data["speedyTime"].ToString());
				float maxTime = float.Parse(data["maxTime"].ToString());
				callBack(new Question(question), correct, speedyTime, maxTime);
			}
		}, 7f);
	}

	public void SendAnswerToS(int selectionId, Action<TGEventResultModel> resultCallBack, float elapsedTime, float timeOutTime)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		// Only selectionId and elapsedTime are sent; timeOutTime only sets the wait, e.g. 10 gives
		// a 25 second timeout.
		parameters.Add("selectionId", selectionId);
		parameters.Add("elapsedTime", elapsedTime);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmServer(MoEnumAction.TGSendAnswerToS, parameters, delegate(bool isSuccess, string param)
		{
			if (!isSuccess)
			{
				resultCallBack(null);
			}
			else
			{
				// Any parse failure, such as a missing "result" field, is caught, logged and
				// reported as a null result, the same as a transport failure.
				try
				{
					IDictionary data = MiniJSON.Json.Deserialize(param) as IDictionary;
					string resultString = data["result"].ToString();
					resultCallBack(new TGEventResultModel(resultString));
				}
				catch (Exception e)
				{
					Debug.Log("param" + param);
					Debug.Log("e:" + e);
					resultCallBack(null);
				}
			}
		}, timeOutTime + 15f);
	}

	public void NotifyTargetToC(string param)
	{
		IDictionary json = MiniJSON.Json.Deserialize(param) as IDictionary;
		string playerId = json["playerId"].ToString();
		// targetEnemyId is read through its text with int.Parse before it reaches the battle
		// screen.
		int targetEnemyId = int.Parse(json["targetEnemyId"].ToString());
		ScreenTGEventBattleController battleController = FindObjectOfType<ScreenTGEventBattleController>();
		if (battleController != null)
		{
			battleController.NotifyTarget(playerId, targetEnemyId);
		}
	}

	public void OnRecieveSendTimeUpToC(string callId, int actionId, string param)
	{
		ScreenTGEventBattleController battleController = FindObjectOfType<ScreenTGEventBattleController>();
		// The time-up is passed to the battle screen before the server is answered. With no battle
		// screen, the call id is never answered.
		if (battleController != null)
		{
			battleController.NotifyTimeUp();
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToS(callId, param);
		}
	}

	public void NotifyMessageToC(string param)
	{
		IDictionary json = MiniJSON.Json.Deserialize(param) as IDictionary;
		string message = json["message"].ToString();
		string playerId = json["playerId"].ToString();
		// Messages tagged with the local Photon player's id are skipped; the ids are compared as
		// strings.
		if (playerId == PhotonNetwork.player.ID.ToString())
		{
			return;
		}
		// The receiver is looked up under the current screen each time, so any screen with a
		// component implementing ITagMessageRecievable gets the message, not only the battle
		// screen.
		ITagMessageRecievable recievable = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren(typeof(ITagMessageRecievable)) as ITagMessageRecievable;
		if (recievable != null)
		{
			recievable.RecieveMessage(message, playerId);
		}
	}

	public void NotifySelectionToC(string param)
	{
		IDictionary json = MiniJSON.Json.Deserialize(param) as IDictionary;
		string playerId = json["playerId"].ToString();
		// Same shape as a target notification: a "playerId" plus an integer "selectionId" parsed
		// from its text.
		int selectionId = int.Parse(json["selectionId"].ToString());
		ScreenTGEventBattleController battleController = FindObjectOfType<ScreenTGEventBattleController>();
		if (battleController != null)
		{
			battleController.NotifySelectionToC(playerId, selectionId);
		}
	}

	public void NotifyReadyToC(string param)
	{
		ScreenTagPlayWaitController waitController = FindObjectOfType<ScreenTagPlayWaitController>();
		if (waitController != null)
		{
			waitController.NotifyReadyToC(param);
		}
	}

	public void NotifyStartToC(string param)
	{
		ScreenTagPlayWaitController waitController = FindObjectOfType<ScreenTagPlayWaitController>();
		if (waitController != null)
		{
			// The start payload is wrapped in a Stage before it reaches the wait screen.
			waitController.NotifyStartToC(new Stage(param));
		}
	}
}
