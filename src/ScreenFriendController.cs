/*
 * Waits hidden until the server returns relation and detail lists, then mirrors them into local
 * storage and shows three badge counts and a countdown to the next server day. Awake first makes
 * sure a user id exists; if not, it runs a server check and re-enters itself afterwards. The
 * reply's server time becomes dateTime. Every sub-screen button passes dateTime on, and UpdateView
 * uses it to recount when a sub-screen returns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Globalization;


public class ScreenFriendController : MonoBehaviour {

	public TextMesh timeTitle;
	public SpriteRenderer getCheerCount;
	public SpriteRenderer cheerCount;
	public SpriteRenderer acceptCount;

	private DateTime dateTime;
	/// <summary>
	/// Holds Time.time from when the data arrived and stays 0 until then, which lets OnDestroy skip
	/// the login call.
	/// </summary>
	private float startTime;
	/// <summary>
	/// Seconds since the countdown text was last refreshed.
	/// </summary>
	private float intervalTime;

	public FriendStatusController friendStatusController;

	public void ShareButton(){
		EasyShare.Tweet (" #英語物語 ", true, "ScreenFriend", string.Empty);
	}

	void OnDestroy(){
		if (startTime == 0) {
			return;
		}
		FriendUtil.Login ();
	}

	public void CheerButton(){
		// Each sub-screen button saves the screen stack first, then hands the server dateTime to
		// the screen it opens.
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendCheer", (screen)=>{
			screen.GetComponent<ScreenFriendCheer>().SetDateTime(dateTime);
		});
	}

	public void GetCheerButton(){
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendGetCheer", (screen)=>{
			screen.GetComponent<ScreenFriendGetCheer>().SetDateTime(dateTime);
		});
	}

	public void ListButton(){
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendList", (screen)=>{
			screen.GetComponent<ScreenFriendList>().SetDateTime(dateTime);
		});
	}

	public void AcceptButton(){
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendAccept", (screen)=>{
			screen.GetComponent<ScreenFriendAccept>().SetDateTime(dateTime);
		});
	}

	public void ApplyButton(){
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendApply", (screen)=>{
			screen.GetComponent<ScreenFriendApply>().SetDateTime(dateTime);
		});
	}

	public void SendButton(){
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendInvite", null);
	}

	void Awake(){
		// Kept inactive until the relation reply arrives, so Update and the countdown don't run
		// before then.
		gameObject.SetActive (false);
		// With a missing or "0" user id, loading is locked and a server check runs. afterFinish
		// then re-enters Awake once the id is present, or shows a network error and backs out.
		if (string.IsNullOrEmpty( UserInfoDao.GetInst().userId) || UserInfoDao.GetInst().userId == "0") {
			SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
			ConfigurationManager.afterFinish = () => {
				SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				if(string.IsNullOrEmpty( UserInfoDao.GetInst().userId) || UserInfoDao.GetInst().userId == "0"){
					ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true).GetComponent<ConfirmCommon>();
					confirmCommon.onYes = ()=> {
						// Backing out dismisses this screen and pops both the screen stack and the
						// popup stack.
						SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss (gameObject, true);
						SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
						SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
					};
				}else{
					Awake ();
				}
			};
			// サーバ確認
			ConfigurationManager.ConfirmServer ();
			return;
		}
		var sftime = Time.realtimeSinceStartup;
		FriendUtil.FriendGetRelation ((result) => {
			if(result == null){
				ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true).GetComponent<ConfirmCommon>();
				confirmCommon.onYes = ()=> {
					SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss (gameObject, true);
					SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
					SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
				};
				return;
			}
			gameObject.SetActive(true);
			IDictionary dic;
			try{
				// A malformed reply can throw here; that case is folded into the null check below.
				dic = (IDictionary)Json.Deserialize(result);
			}catch(Exception){
				dic = null;
			}
			if(dic == null){
				ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true).GetComponent<ConfirmCommon>();
				confirmCommon.onYes = ()=> {
					SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss (gameObject, true);
					SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
					SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
				};
				return;
			}
			// relationList and detailList arrive as JSON strings inside the JSON, so each one is
			// deserialized a second time.
			IList relationList = (IList)Json.Deserialize((string)dic["relationList"]);
			IList detailList = (IList)Json.Deserialize((string)dic["detailList"]);
			string time = (string)dic["time"];
			int applingCount = 0;
			int cheerCountInt = 0;
			int getCountInt = 0;
			// The server time, in yyyyMMddHHmmss form, becomes the date that all cheer checks and
			// the countdown use.
			dateTime = DateTime.ParseExact(time, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);

			FriendDetailModel tmp = new FriendDetailModel ();
			friendStatusController.Show (tmp, dateTime, true);

			startTime = Time.time;

			List<long> keep = new List<long> ();

			List<long> ids = new List<long>();
			List<FriendRelationModel> keepList1 =new List<FriendRelationModel>();
			List<FriendRelationModel> addList =new List<FriendRelationModel>();
			// For each relation from the server, unknown ids are created and queued for insert.
			// Known ones are queued for update only when SetJson reports a change. The three badge
			// counts are tallied from the merged values.
			foreach(IDictionary d in relationList){
				bool isNew = false;
				int fromId = int.Parse(d["fromId"].ToString());
				FriendRelationModel model = FriendRelationModelDao.GetInst().Get(fromId);
				if(model == null){
					model= new FriendRelationModel();
					isNew = true;
					ids.Add(fromId);
				}
				bool change = model.SetJson(d);
				if(isNew){
					addList.Add(model);
				}else if(change){
					keepList1.Add(model);
				}
				if(model.isFriend == 0 && model.applying == 0){
					applingCount ++;
				}
				if(model.isFriend == 1 && !model.IsDoneCheer(dateTime)){
					cheerCountInt++;
				}
				if(model.yesterdayCheer == 1 && !model.IsDoneGetCheer(dateTime)){
					getCountInt ++;
				}
				keep.Add(model.fromId);
			}
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.UpdateAll(keepList1);
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.InsertAll(addList);
			getCheerCount.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, getCountInt + string.Empty);
			cheerCount.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, cheerCountInt + string.Empty);
			acceptCount.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, applingCount + string.Empty);

			// Any stored relation whose fromId wasn't in the reply is deleted, so local relations
			// match the server list.
			List<FriendRelationModel> models = FriendRelationModelDao.GetInst().GetAll();
			foreach(FriendRelationModel m in models){
				if(!keep.Contains(m.fromId)){
					SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteDB(m);
				}
			}
			List<FriendDetailModel> keepList = new List<FriendDetailModel>();
			List<FriendDetailModel> addList2 = new List<FriendDetailModel>();
			foreach(IDictionary d in detailList){
				FriendDetailModel model = new FriendDetailModel(d);
				// Details are split by whether a row already exists; if either batch fails, the
				// error is logged and the sync carries on.
				if(SingletonMonoBehaviour<StorageManagerFacade>.Instance.HasRecord(model)){
					keepList.Add(model);
				}else{
					addList2.Add(model);
				}
			}
			try{
				SingletonMonoBehaviour<StorageManagerFacade>.Instance.UpdateAll(keepList);
			}catch (Exception e){
				Debug.Log(e.ToString());
			}
			try{
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.InsertAll(addList2);
			}catch (Exception e){
				Debug.Log(e.ToString());
			}

			// Details with no matching relation are deleted, except ids listed in the cached JSON
			// under PRE_KEY_FRIEND_CALL, which are kept.
			List<FriendDetailModel> deleteList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<FriendDetailModel>("Select fromId from FriendDetailModel EXCEPT SELECT fromId from FriendRelationModel");
			string json = IxdaLixPlayerPrefs.GetString("PRE_KEY_FRIEND_CALL", string.Empty);
			List<int> callKeep = new List<int>();
			if (json != string.Empty) {
				//キャッシュを載せる
				IList cacheDic = ((IList)Json.Deserialize (json));
				if(cacheDic != null){
					foreach(IDictionary d in cacheDic){
						callKeep.Add(int.Parse(d["fromId"].ToString()));
					}
				}
			}
			foreach(FriendDetailModel m in deleteList){
				if(!callKeep.Contains(m.fromId)){
					SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteDB(m);
				}
			}
			// Runs after details are inserted and pruned, so a relation survives only if some
			// detail row, new or older, matches its fromId.
			List<FriendRelationModel> deleteList2 = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<FriendRelationModel>("Select fromId from FriendRelationModel EXCEPT SELECT fromId from FriendDetailModel");
			foreach(FriendRelationModel m in deleteList2){
				SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteDB(m);
			}
		});
	}

	void UpdateTimeView(){
		// Advances the server time by the seconds elapsed since load and counts down to midnight:
		// at 14:20:05 the text reads 9 hours, 39 minutes and 54 seconds.
		DateTime time = dateTime.AddSeconds (Time.time - startTime);
		timeTitle.text = String.Format ("日付の更新まであと{0}時間{1}分{2}秒", 23 - time.Hour, 59 - time.Minute, 59 - time.Second);
	}

	public void UpdateView(){
		// Recounts the badges from local storage with the same three rules used in Awake, without
		// calling the server; the sub-screens call this when they close.
		int applingCount = 0;
		int cheerCountInt = 0;
		int getCountInt = 0;
		List<FriendRelationModel> models = FriendRelationModelDao.GetInst().GetAll();
		foreach(FriendRelationModel model in models){
			if(model.isFriend == 0 && model.applying == 0){
				applingCount ++;
			}
			if(model.isFriend == 1 && !model.IsDoneCheer(dateTime)){
				cheerCountInt++;
			}
			if(model.yesterdayCheer == 1 && !model.IsDoneGetCheer(dateTime)){
				getCountInt ++;
			}
		}
		getCheerCount.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, getCountInt + string.Empty);
		cheerCount.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, cheerCountInt + string.Empty);
		acceptCount.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, applingCount + string.Empty);
		FriendDetailModel tmp = new FriendDetailModel ();
		friendStatusController.Show (tmp, dateTime, true);
	}

	void Update(){
		intervalTime += Time.deltaTime;
		// Refreshes the countdown about once a second; the part of a second past the threshold is
		// dropped when the timer resets.
		if (intervalTime > 1) {
			UpdateTimeView();
			intervalTime = 0;
		}
	}
}
