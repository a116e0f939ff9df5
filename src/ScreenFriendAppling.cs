/*
 * Pages through the entries from GetApplingFriendDetail and opens the detail popup with only its
 * list group for the chosen one. It shows how many applications remain. On back it either runs
 * onFinish or refreshes the friend screen underneath.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ScreenFriendAppling : MonoBehaviour {
	public IxdaLixPart[] record;
	public SimplePageNavi navi;

	private List<int> list;
	private int nowPage;
	private DateTime dateTime;

	public TextMesh friendApplyLimitText;

	/// <summary>
	/// When set, this replaces the default back step of popping and refreshing the friend screen;
	/// the screen is dismissed either way.
	/// </summary>
	public System.Action onFinish;

	public void SetDateTime(DateTime date){
		dateTime = date;
	}

	// Use this for initialization
	void Start () {
		UpdateList ();
	}

	public void BackButton(){
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss (gameObject, true);
		if (onFinish == null) {
			SingletonMonoBehaviour<ScreenManager>.Instance.Pop ().GetComponent<ScreenFriendController> ().UpdateView ();
		}else{
			onFinish();
		}
	}

	public void UpdateList(){
		list = FriendRelationModelDao.GetInst ().GetApplingFriendDetail ();
		nowPage = 1;
		// Uses the same page maths as the other friend lists, with 0 entries still giving one page
		// where every record is hidden.
		navi.Init (1, (list.Count -1) / record.Length + 1, (page) => {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
		int applingCount = FriendRelationModelDao.GetInst().GetApplingCount();
		// Remaining slots are the limit minus friends minus the applying count; nothing clamps
		// this value, so it can be shown as negative.
		int restCount = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - applingCount;
		friendApplyLimitText.text = String.Format("申請上限まであと{0}人", restCount);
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
		// The popup edits this same list instance, and UpdateList reloads it from storage when the
		// popup closes.
		popUp.Show(index, list, UpdateList, dateTime);
		popUp.SetList();
	}
}
