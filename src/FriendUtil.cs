/*
 * Static helpers for the friend feature: they cache and choose helper players, record cheers and
 * talk to the friend server. Helper data comes from a JSON list cached in player prefs under
 * PRE_KEY_FRIEND_CALL. The list is written by PopUpFriendCall, and GetHelperList filters it and
 * adds the player's friends. The chosen helper id is later turned back into a FriendDetailModel by
 * GetHelperModel. Each network method sends the user id as fromId and passes the response string
 * to its callback, or null when the post fails. Most of them wrap the request in a loading
 * animation and dismiss it in the response handler.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MiniJSON;

public class FriendUtil : MonoBehaviour {

	/// <summary>
	/// Returns null when the stored helper id is "0" (no helper chosen). Otherwise the cached
	/// helper list is searched first, and the stored friend detail is used when no entry matches.
	/// long.Parse throws if the pref holds a non-numeric string.
	/// </summary>
	public static FriendDetailModel GetHelperModel(){
		long helperId = long.Parse(IxdaLixPlayerPrefs.GetString("PRF_KEY_HELPER_ID", "0"));
		if(helperId == 0){
			return null;
		}
		string helpersJson = IxdaLixPlayerPrefs.GetString("PRE_KEY_FRIEND_CALL", string.Empty);
		if(helpersJson != string.Empty){
			IList json = (IList)Json.Deserialize(helpersJson);
			if(json != null){
				// The first cached entry whose fromId matches wins.
				foreach(IDictionary json2 in json){
					if(int.Parse(json2["fromId"].ToString()) == helperId){
						FriendDetailModel model = new FriendDetailModel(json2);
						return model;
					}
				}
			}
		}
		FriendDetailModel model2 =FriendRelationModelDao.GetInst().GetDetail(helperId);
		return model2;
	}
	/// <summary>
	/// Cached helpers come first and in cache order. Each one is kept only if its leader card
	/// exists in CardDao, it is not the current user, and a friend detail is stored for its id.
	/// </summary>
	public static List<int> GetHelperList(){
		string helpersJson = IxdaLixPlayerPrefs.GetString("PRE_KEY_FRIEND_CALL", string.Empty);
		List<int> helperList = new List<int>();
		if(helpersJson != string.Empty){
			IList json = (IList)Json.Deserialize(helpersJson);
			if(json != null){
				foreach(IDictionary json2 in json){
					FriendDetailModel model = new FriendDetailModel(json2);
					if(CardDao.GetInst().HasCard(model.leaderIcon)){
						if(model.fromId.ToString() != UserInfoDao.GetInst().userId
						   && FriendRelationModelDao.GetInst().HasDetail(model.fromId)){
							helperList.Add(model.fromId);
						}
					}
				}
			}
			else{
				IxdaLixPlayerPrefs.SetString("PRE_KEY_FRIEND_CALL", string.Empty);
				IxdaLixPlayerPrefs.SetString("PRE_KEY_FRIEND_CALL_DATE", string.Empty);
			}
		}
		// Clearing the fetch date makes PopUpFriendCall's freshness check fail, so the next
		// opening fetches from the server again.
		if(helperList.Count == 0){
			IxdaLixPlayerPrefs.SetString("PRE_KEY_FRIEND_CALL", string.Empty);
			IxdaLixPlayerPrefs.SetString("PRE_KEY_FRIEND_CALL_DATE", string.Empty);
		}
		// Outside the tutorial, friend ids from GetAllFriendDetailInCard are added after the
		// cached helpers. Only these added ids are checked against the list for duplicates.
		if(!GameFlagDao.GetInst().needTutorial){
			List<int> list = FriendRelationModelDao.GetInst().GetAllFriendDetailInCard();
			foreach(int i in list){
				if(!helperList.Contains(i)){
					helperList.Add (i);
				}
			}
		}
		return helperList;
	}

	/// <summary>
	/// onFinish is called on each path: at once when the user id is not numeric, directly after a
	/// successful register, and through the failure confirm's onFinish when registering fails.
	/// </summary>
	public static void LoginWithError(Action onFinish){
		try{
			long.Parse(UserInfoDao.GetInst().userId);
		}catch(FormatException fe){
			Debug.Log(fe.ToString());
			onFinish();
			return;
		}
		FriendDetailModel friendDetailModel = new FriendDetailModel();
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() =>{
			FriendDetailRegister(friendDetailModel, (result) => {
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				if(result == null){
					GameObject popup = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFailDetailRegister", true);
					ConfirmFailDetailRegisterController controller = popup.GetComponent<ConfirmFailDetailRegisterController>();
					controller.onFinish = onFinish;
					return;
				}else{
					onFinish();
				}
			});
		});
	}
	
	/// <summary>
	/// This variant shows no loading UI and no failure dialog. It returns silently when the user id
	/// is empty or not numeric.
	/// </summary>
	public static void Login(){
		if(UserInfoDao.GetInst().userId == string.Empty){
			return;
		}
		try{
			long.Parse(UserInfoDao.GetInst().userId);
		}catch(FormatException fe){
			Debug.Log(fe.ToString());
			return;
		}
		FriendDetailModel friendDetailModel = new FriendDetailModel();
		// The login analytics event is logged in the callback whether the result is null or not.
		FriendDetailRegister(friendDetailModel,(string result) => {
			FirebaseAnalyticsWrapper101.EventLogin();
		});
	}
	
	/// <summary>
	/// Stores the cheer date (yyyyMMdd) for this friend before any reward is given. The cookie
	/// reward depends on the friend's yesterdayAnswer: above 100 gives 2, 10 to 100 gives 1, and 9
	/// or less gives none. For example, 50 gives 1 cookie.
	/// </summary>
	public static void DoneCheer(long fromId, DateTime dateTime){
		FriendRelationModel model = FriendRelationModelDao.GetInst().Get(fromId);
		int cheerCoin = FriendRelationModelDao.GetInst().GetDetail(fromId).yesterdayAnswer;
		model.cheerDate = dateTime.ToString("yyyyMMdd");
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(model);
		if(cheerCoin > 100){
			UserInfoDao.GetInst().ObtainCookie(2);
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie("Friend","CheerOver100", 2);
		}else if(cheerCoin > 9){
			UserInfoDao.GetInst().ObtainCookie(1);
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie("Friend","CheerOver9", 1);
		}
	}

	/// <summary>
	/// Unlike DoneCheer, receiving a cheer always grants exactly 1 cookie once the date is stored.
	/// </summary>
	public static void DoneGetCheer(long fromId, DateTime dateTime){
		FriendRelationModel model = FriendRelationModelDao.GetInst().Get(fromId);
		model.getCheerDate = dateTime.ToString("yyyyMMdd");
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(model);
		UserInfoDao.GetInst().ObtainCookie(1);
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie("Friend","GetCheer", 1);
	}
	
	/// <summary>
	/// toIdList is sent as a JSON array. On success, achievement 11 is counted up by the number of
	/// ids sent.
	/// </summary>
	public static void Cheer(string[] toIdList, System.Action<string> callBack){
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("fromId", UserInfoDao.GetInst().userId + string.Empty);
			parameters.Add("toIdList", Json.Serialize(toIdList));
			SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://game-api.example/FriendRelationCheer", parameters
			                                                     ,(bool success, string result) => {
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				if(!success){
					callBack(null);
					return;
				}
				AchievementStateDao.GetInst().CountUp(11, toIdList.Length);
				callBack(result);
			}, null, 10f);
		});
	}
	
	/// <summary>
	/// During the tutorial the callback gets null at once, and no request or loading animation
	/// happens.
	/// </summary>
	public static void GetHelper(System.Action<string> callBack){
		if(GameFlagDao.GetInst().needTutorial){
			callBack(null);
			return;
		}
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("fromId", UserInfoDao.GetInst().userId + string.Empty);
			SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://game-api.example/FriendGetHelper", parameters
			                                                     ,(bool success, string result) => {
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				if(!success){
					callBack(null);
					return;
				}
				callBack(result);
			}, null, 10f);
		});
	}
	
	/// <summary>
	/// Shows no loading animation itself. It sets lockLoading before the post and clears it in the
	/// response handler before dismissing loading.
	/// </summary>
	public static void FriendGetRelation(System.Action<string> callBack){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("fromId", UserInfoDao.GetInst().userId + string.Empty);
		SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://game-api.example/FriendGetRelation", parameters
		                                                     ,(bool success, string result) => {
			SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			if(!success){
				callBack(null);
				return;
			}
			callBack(result);
		}, null, 10f);
	}

	/// <summary>
	/// Shows and dismisses no loading UI, so callers such as LoginWithError manage it themselves.
	/// The model is sent as the JSON string from GetJson.
	/// </summary>
	public static void FriendDetailRegister(FriendDetailModel friendDetailModel, System.Action<string> callBack){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("fromId", UserInfoDao.GetInst().userId + string.Empty);
		parameters.Add("detail", friendDetailModel.GetJson());
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://game-api.example/FriendDetailRegister", parameters
		                                                     ,(bool success, string result) => {
			if(!success){
				callBack(null);
				return;
			}
			callBack(result);
		}, null, 10f);
	}
	
	/// <summary>
	/// Deny and Accept send the single id as a one-element JSON array under toIdList, while Apply
	/// sends it as a plain toId value.
	/// </summary>
	public static void Deny(string toId, System.Action<string> callBack){
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("fromId", UserInfoDao.GetInst().userId + string.Empty);
			parameters.Add("toIdList", Json.Serialize(new string[]{toId}));
			SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://game-api.example/FriendRelationDeny", parameters
			                                                     ,(bool success, string result) => {
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				if(!success){
					callBack(null);
					return;
				}
				callBack(result);
			}, null, 10f);
		});
	}
	
	public static void Apply(string toId, System.Action<string> callBack){
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("fromId", UserInfoDao.GetInst().userId + string.Empty);
			parameters.Add("toId", toId.ToString());
			SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://game-api.example/FriendRelationApply", parameters
			                                                     ,(bool success, string result) => {
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				if(!success){
					callBack(null);
					return;
				}
				callBack(result);
			}, null, 10f);
		});
	}
	
	public static void Accept(string toId, System.Action<string> callBack){
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			Debug.Log("toId" + toId);
			parameters.Add("fromId", UserInfoDao.GetInst().userId + string.Empty);
			parameters.Add("toIdList", Json.Serialize(new string[]{toId}));
			SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://game-api.example/FriendRelationAccept", parameters
			                                                     ,(bool success, string result) => {
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				if(!success){
					callBack(null);
					return;
				}
				callBack(result);
			}, null, 10f);
		});
	}
}
