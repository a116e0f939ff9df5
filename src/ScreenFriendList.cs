/*
 * Pages through all friend records the same way as ScreenFriendGetCheer and shows the remaining
 * friend slots and the count against the limit. UpdateList reloads the list, resets to page 1,
 * rebuilds the navigator and recomputes both texts. It is also the callback for the detail popup
 * and for a confirmed limit purchase, so either action refreshes this screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScreenFriendList : MonoBehaviour {
	public IxdaLixPart[] record;
	public SimplePageNavi navi;
	// Indexを表示用に加工したList
	List<int> list;
	int nowPage;
	DateTime dateTime;
	// フレンド上限残り人数のテキスト
	public TextMesh friendLimitText;
	// 現フレンド数/上限のテキスト
	public TextMesh friendMaxText;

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
			.GetAllFriendDetail();
		nowPage = 1;

		// Integer division keeps at least one page: 0 friends gives 1 page, and 6 friends with 3
		// records gives 5/3+1 = 2.
		navi.Init(1, (list.Count - 1) / record.Length + 1, (int page) => {
			nowPage = page;
			UpdateView();
		});
		UpdateView();

		// Remaining slots are the limit minus the current count, e.g. a limit of 30 with 28
		// friends shows 2. Nothing clamps the result, so a count above the limit shows a negative
		// number.
		int tmpAdd = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount();

		// フレンド上限残り人数を表示
		friendLimitText.text = "フレンドの上限まであと" + tmpAdd + "人";

		// 現フレンド数/フレンド上限
		friendMaxText.text = FriendRelationModelDao.GetInst().GetFriendCount() + "/" + UserInfoDao.GetInst().GetFriendLimit();
	}

	void UpdateView() {
		for (int i = 0; i < record.Length; ++i) {
			// Same slot-to-index mapping as ScreenFriendGetCheer; unused slots are deactivated.
			var index = i + (record.Length * (nowPage - 1));
			if (index < list.Count) {
				record[i].part.GetComponent<PartFriendRecordController> ().Show (index, list [index], Select, dateTime);
				record[i].part.SetActive(true);
			} else {
				record[i].part.SetActive(false);
			}
		}
	}

	// フレンド上限購入確認ボタンが押されたときの挙動
	public void ButtonBuyFriend()
	{
		var popUp = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmAddMaxFriend").GetComponent<ConfirmAddMaxFriendController>();
		// Running UpdateList on Yes updates both counter texts after the purchase.
		popUp.onYes = UpdateList;
	}
		
	//各レコードに登録する関数
	public void Select(int index) {
		var popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpFriendDetail").GetComponent<PopUpFriendDetailController>();
		popUp.Show(index, list, UpdateList, dateTime);
		// Unlike the cheer screen, the popup is set up with SetList rather than SetGetCheer.
		popUp.SetList();
	}
}
