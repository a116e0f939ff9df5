/*
 * Lists the entries from GetAcceptableDetailList in pages and opens the detail popup with the
 * accept group for the chosen one. It reloads everything when that popup closes. It also shows how
 * many more friends fit under the limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class ScreenFriendAccept : MonoBehaviour {
	public IxdaLixPart[] record;
	public SimplePageNavi navi;

	private List<int> list;
	private int nowPage;
	private DateTime dateTime;

	public TextMesh friendLimitText;

	// Use this for initialization
	void Start () {
		UpdateList ();
	}

	public void BackButton(){
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss (gameObject, true);
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop ().GetComponent<ScreenFriendController> ().UpdateView ();
	}

	public void SetDateTime(DateTime date){
		dateTime = date;
	}

	public void UpdateList(){
		list = FriendRelationModelDao.GetInst ().GetAcceptableDetailList ();
		nowPage = 1;
		// Page count is (Count - 1) / record.Length + 1: 7 entries on 5 records give 2 pages. 0
		// entries give 1 page, because -1 / 5 truncates to 0.
		navi.Init (1, (list.Count -1) / record.Length + 1, (page) => {
			nowPage = page;
			UpdateView();
			});
		UpdateView();

		int applingCount = FriendRelationModelDao.GetInst().GetApplingCount();
		int restCount = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - applingCount;
		friendLimitText.text = String.Format("フレンドの承認上限まであと{0}人", restCount);
	}

	void UpdateView(){
		for(int i=0; i<record.Length; i++){
			// Maps a record slot to a list position, so slot 0 on page 2 with 5 records is entry
			// 5; slots past the end are hidden.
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
		// Passes this screen's own list, so removals made in the popup apply here too, and passes
		// UpdateList as the close callback.
		popUp.Show(index, list, UpdateList, dateTime);
		popUp.SetAccept();
	}

}
