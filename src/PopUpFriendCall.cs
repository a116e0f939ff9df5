/*
 * A paged pop-up for choosing a helper before play. Start either uses the cached helper list, when
 * offline or fetched within the last hour, or hides itself while it fetches a fresh list from the
 * server. The fresh list is cached in prefs and stored model by model. UpdateList builds ids
 * through FriendUtil.GetHelperList, and the page navigator redraws the record rows. Select and
 * ButtonNoNeed write the helper prefs that FriendUtil.GetHelperModel reads, then close the pop-up
 * and run onNext.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PopUpFriendCall : MonoBehaviour {
	public IxdaLixPart[] record;
	public SimplePageNavi navi;
	
	List<int> list;
	int nowPage;
	
	Action onNext;
	
	private void Start(){
		// While offline the cache is used even if it is stale or empty.
		if(!IxdaLixUtil.IsOnline() || IsAlreayGet()){
			UpdateList();
		}else{
			// The pop-up is hidden until the server answers and then shown again. A null or empty
			// result leaves the cache as it was.
			gameObject.SetActive(false);
			FriendUtil.GetHelper((result) => {
				gameObject.SetActive(true);
				if(result != null && result != string.Empty){
					IxdaLixPlayerPrefs.SetString("PRE_KEY_FRIEND_CALL", result);
					IxdaLixPlayerPrefs.SetString("PRE_KEY_FRIEND_CALL_DATE", DateTime.Now.ToString());
					IList json = (IList)Json.Deserialize(result);
					if(json != null){
						foreach(IDictionary unit in json){
							FriendDetailModel model = new FriendDetailModel(unit);
							SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(model);
						}
					}
				}
				UpdateList();
			});
		}
	}
	
	/// <summary>
	/// If stage 4 is not cleared, ButtonNoNeed runs at once, which closes the pop-up and calls this
	/// onNext. onNext is stored first so that call reaches it.
	/// </summary>
	public void SetOnNext(Action onNext){
		this.onNext = onNext;
		if(!StageStateDao.GetInst().IsClear(4)){
			ButtonNoNeed();
		}
	}
	
	/// <summary>
	/// Returns true only when the stored fetch date parses and lies within the last hour. For
	/// example, a fetch at 10:30 checked at 11:20 gives a cutoff of 10:20, which is earlier than
	/// 10:30, so the cache is reused. A date that cannot be parsed counts as not fetched.
	/// </summary>
	private bool IsAlreayGet(){
		string str = IxdaLixPlayerPrefs.GetString("PRE_KEY_FRIEND_CALL_DATE", string.Empty);
		if(str == string.Empty){
			return false;
		}else{
			try{
				DateTime nowDate = DateTime.Now;
				DateTime getDate = DateTime.Parse(str);
				DateTime anHourAgo = nowDate.AddHours(-1);
				if(anHourAgo.CompareTo(getDate) > 0){
					return false;
				}
				return true;
			}catch(Exception){
				return false;
			}
		}
	}
	
	public void BackButton(){
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
	}
	
	public void UpdateList(){
		list = FriendUtil.GetHelperList();
		// With no candidates, the network error confirm is shown and its Yes button continues as
		// if no helper were chosen.
		if(list.Count == 0){
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true)
				.GetComponent<ConfirmCommon>().onYes = () => {					
				GoNext();
			};
			return;
		}
		nowPage = 1;
		// Page count is (count - 1) / rows + 1. For example, 7 helpers with 3 rows gives 6 / 3 + 1
		// = 3 pages.
		navi.Init(1, (list.Count-1)/record.Length + 1, (int page) => {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
	}
	
	private void UpdateView(){
		for(int i=0; i<record.Length; i++){
			// Row i on page p shows list index i + rows * (p - 1). For example, page 3 with 3 rows
			// gives 6, 7 and 8, and only index 6 exists when there are 7 helpers.
			int index = i + (record.Length*(nowPage-1));
			if(index < list.Count){
				record[i].part.GetComponent<PartHelperRecordController>().Show(index, list[index], Select, true);
				record[i].part.SetActive(true);
			}else{
				record[i].part.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// index is a position in list, not a friend id. The helper's current leader card id is stored
	/// with the id so that HelperHolder can use it later.
	/// </summary>
	public void Select(int index){
		IxdaLixPlayerPrefs.SetString("PRF_KEY_HELPER_ID", list[index].ToString());
		IxdaLixPlayerPrefs.SetInt("PRF_KEY_HELPER_CARDID",
		                         (FriendRelationModelDao.GetInst().GetDetail(list[index]).leaderIcon));
		GoNext();
	}
	
	/// <summary>
	/// A helper id of "0" makes FriendUtil.GetHelperModel return null.
	/// </summary>
	public void ButtonNoNeed(){
		IxdaLixPlayerPrefs.SetString("PRF_KEY_HELPER_ID", "0");
		IxdaLixPlayerPrefs.SetInt("PRF_KEY_HELPER_CARDID", 0);
		GoNext();
	}
	
	public void ButtonBack(){
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		if(onNext != null){
			onNext();
		}
	}
	
	private void GoNext(){
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		if(onNext != null){
			onNext();
		}
	}
}
