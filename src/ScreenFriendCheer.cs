/*
 * Pages through the friends returned for the server date and sends cheers either one at a time
 * through the detail popup or all at once. The cheer-all group is hidden when the list is empty.
 * After every change the list is rebuilt from storage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ScreenFriendCheer : MonoBehaviour {
	public IxdaLixPart[] record;
	public SimplePageNavi navi;

	private List<int> list;
	private int nowPage;
	private DateTime dateTime;
	public GameObject cheerAllButtonGroup;

	// Use this for initialization
	void Start () {
		UpdateList ();
	}

	public void SetDateTime(DateTime date){
		dateTime = date;
	}

	public void BackButton(){
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss (gameObject, true);
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop ().GetComponent<ScreenFriendController> ().UpdateView ();
	}

	public void UpdateList(){
		// Filters by the server date as yyyyMMdd, so dateTime must be set before this runs or the
		// default date is used.
		list = FriendRelationModelDao.GetInst ().GetCheerableDetailList (dateTime.ToString ("yyyyMMdd"));
		nowPage = 1;
		navi.Init (1, (list.Count -1) / record.Length + 1, (page) => {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
		if(list.Count == 0){
			cheerAllButtonGroup.SetActive(false);
		}else{
			cheerAllButtonGroup.SetActive(true);
		}
	}

	void UpdateView(){
		for(int i=0; i<record.Length; i++){
			int index = i + record.Length * (nowPage - 1);
			if(index < list.Count){
				record[i].part.GetComponent<PartFriendRecordController>().Show(index, list[index], Select, dateTime);
				record[i].part.SetActive(true);
			}else{
				record[i].part.SetActive(false);
			}
		}
	}

	public void Select(int index){
		PopUpFriendDetailController popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp ("PopUpFriendDetail", 1).GetComponent<PopUpFriendDetailController>();
		popUp.Show(index, list, UpdateList, dateTime);
		// Opens the popup with the cheer group; each cheer sent there removes that friend from
		// this shared list.
		popUp.SetCheer();
	}

	public void CheerAllButton(){
		// Collects every listed id, not only the current page, into one cheer request.
		string[] toIds = new string[list.Count];
		for (int i = 0; i < list.Count; i++) {
			toIds [i] =list [i].ToString ();
		}
		FriendUtil.Cheer (toIds, (result) => {
			if(result == null || result == "0"){
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
				return;
			}
			// Friends are marked done only after the server accepts the batch; on failure nothing
			// is marked and the list stays as it was.
			foreach(int i in list){
				FriendUtil.DoneCheer(i,dateTime);
			}
			UpdateList ();
		});
	}

	public void HelpCheerButton(){
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmHelpCheer", true);
	}

}
