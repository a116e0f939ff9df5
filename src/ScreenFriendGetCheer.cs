/*
 * Pages through the indices of entries with a cheer still to collect for the set date, filling the
 * fixed record parts on each page. UpdateList reloads the list, returns to page 1, rebuilds the
 * navigator, and shows the collect-all group only when something is left. Tapping a record opens a
 * detail popup that calls UpdateList back. Collect-all collects every entry, adds their count to
 * achievement 12 and reloads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ScreenFriendGetCheer : MonoBehaviour {
	public IxdaLixPart[] record;
	public SimplePageNavi navi;
	// Indexを表示用に加工したList
	List<int> list;
	int nowPage;
	/// <summary>
	/// Keeps its default value until SetDateTime is called; UpdateList queries with it formatted as
	/// yyyyMMdd.
	/// </summary>
	DateTime dateTime;
	public GameObject getcheerAllButtonGroup;

	public void SetDateTime(DateTime date) {
		dateTime = date;
	}

	void Start() {
		UpdateList();
	}
		
	public void BackButton() {
		ScreenManager manager = SingletonMonoBehaviour<ScreenManager>.Instance;
		manager.Dismiss(gameObject, true);
		manager.Pop().GetComponent<ScreenFriendController>().UpdateView();
	}

	public void UpdateList() {
		list = FriendRelationModelDao.GetInst()
			.GetGetCheerableDetailList(dateTime.ToString("yyyyMMdd"));
		nowPage = 1;

		// The page count is (Count−1)/record.Length+1 with integer division, so it is never below
		// 1: with 5 records, 0 entries gives 1 page and 11 entries give 3.
		navi.Init(1, (list.Count - 1) / record.Length + 1, (int page) => {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
		//もらっていない応援チケがあった場合「すべてもらう」ボタン表示
		if (list.Count == 0)
		{
			getcheerAllButtonGroup.SetActive(false);
		}
		else
		{
			getcheerAllButtonGroup.SetActive(true);
		}
	}

	void UpdateView() {
		for (int i = 0; i < record.Length; ++i) {
			// Page p covers list positions (p−1)·record.Length through p·record.Length−1; slots
			// past the end of the list are hidden.
			var index = i + (record.Length * (nowPage - 1));
			if (index < list.Count) {
				record[i].part.GetComponent<PartFriendRecordController> ().Show (index, list [index], Select, dateTime);
				record[i].part.SetActive(true);
			} else {
				record[i].part.SetActive(false);
			}
		}
	}
		
	//各レコードに登録する関数
	public void Select(int index) {
		var popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpFriendDetail").GetComponent<PopUpFriendDetailController>();
		popUp.Show(index, list, UpdateList, dateTime);
		// 応援もらうボタンを表示
		popUp.SetGetCheer();
	}

	//すべてもらうボタンが押されたときの挙動
	public void GetCheerAllButton()
	{
		for(int i = 0; i < list.Count; i++)
		{
			// Every listed entry is collected before the achievement is counted, and the count
			// added is list.Count.
			FriendUtil.DoneGetCheer(list[i],dateTime);
		}
		// アチーブメント：あなたの応援（12）加算
		AchievementStateDao.GetInst().CountUp(12, list.Count);
		UpdateList();
	}

	//もらえる応援チケの説明文出力
	public void HelpGetCheerButton()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmHelpCheerGet");
	}

}
