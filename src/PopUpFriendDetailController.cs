/*
 * Shows one friend at a time from an id list handed over by a friend screen, and runs the chosen
 * action for that friend against the server and local storage. Show stores the list, position,
 * server date and close callback. One Set method then picks which button group is visible. Each
 * successful action removes the current id, steps index back and calls NextButton, so the entry
 * that slid into that slot is shown next.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopUpFriendDetailController : MonoBehaviour {
	public FriendStatusController status;
	public GameObject nextButton;
	public GameObject returnButton;
	public GameObject backButton;

	public GameObject friendCheerDetailGroup;
	public GameObject friendGetCheerDetailGroup;
	public GameObject friendAcceptGroup;
	public GameObject friendListGroup;
	public GameObject friendWithDrawGroup;

	/// <summary>
	/// This is the same List instance the opening screen holds, so removals made here also shrink
	/// that screen's list until it reloads.
	/// </summary>
	private List<int> idList;
	private int index;
	private System.Action callBack;
	private DateTime dateTime;

	/// <summary>
	/// Each Set method turns on exactly one of the five groups and turns the other four off, so one
	/// call after Show decides which buttons are shown.
	/// </summary>
	public void SetCheer(){
		friendCheerDetailGroup.SetActive (true);
		friendGetCheerDetailGroup.SetActive (false);
		friendAcceptGroup.SetActive (false);
		friendListGroup.SetActive (false);
		friendWithDrawGroup.SetActive (false);
	}

	public void SetGetCheer(){
		friendCheerDetailGroup.SetActive (false);
		friendGetCheerDetailGroup.SetActive (true);
		friendAcceptGroup.SetActive (false);
		friendListGroup.SetActive (false);
		friendWithDrawGroup.SetActive (false);
	}

	public void SetAccept(){
		friendCheerDetailGroup.SetActive (false);
		friendGetCheerDetailGroup.SetActive (false);
		friendAcceptGroup.SetActive (true);
		friendListGroup.SetActive (false);
		friendWithDrawGroup.SetActive (false);
	}

	public void SetList(){
		friendCheerDetailGroup.SetActive (false);
		friendGetCheerDetailGroup.SetActive (false);
		friendAcceptGroup.SetActive (false);
		friendListGroup.SetActive (true);
		friendWithDrawGroup.SetActive (false);
	}

	public void SetWithDraw(){
		friendCheerDetailGroup.SetActive (false);
		friendGetCheerDetailGroup.SetActive (false);
		friendAcceptGroup.SetActive (false);
		friendListGroup.SetActive (false);
		friendWithDrawGroup.SetActive (true);
	}

	//表示
	public void Show(int index, List<int> idList, Action callBack, DateTime dateTime){
		// index must be a valid position in idList, because the status panel is drawn for that id
		// at once.
		this.idList = idList;
		this.index = index;
		this.callBack = callBack;
		this.dateTime = dateTime;
		status.Show (idList [index], dateTime, false);
	}

	public void CheerNextButton(){
		string[] toIds = new string[]{ idList[index].ToString () };
		FriendUtil.Cheer (toIds, (result) => {
			// A null or "0" reply counts as failure, and the friend stays in the list unmarked.
			if(result == null || result == "0"){
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
				return;
			}
			FriendUtil.DoneCheer(idList[index], dateTime);
			// Remove deletes the first entry equal to this id, which is the entry at index as long
			// as ids are unique. The decrement plus NextButton's increment returns to the same
			// position: with [5, 8, 9] at index 1, removing 8 gives [5, 9] and then index 1 shows
			// 9.
			idList.Remove(idList[index]);
			index--;
			NextButton();
		});
	}

	public void GetCheerNextButton(){
		// Marks the received cheer as done locally only; no server request is made.
		FriendUtil.DoneGetCheer(idList[index], dateTime);
		idList.Remove(idList[index]);
		index--;
		NextButton();
		AchievementStateDao.GetInst().CountUp(12);
	}

	public void FriendAcceptButton(){
		int applingCount = FriendRelationModelDao.GetInst().GetApplingCount();
		// Free slots are the limit minus friends minus the applying count: a limit of 30 with 25
		// friends and 5 applying leaves 0, so the request is refused.
		int restCount = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - applingCount;
		if(restCount <= 0){
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverFriendLimit", true);
			return;
		}
		FriendUtil.Accept(idList[index].ToString(), (result) => {
			if(result == null || result == "0"){
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
				return;
			}
			// On success the stored relation becomes a friend with no pending application and is
			// written back.
			FriendRelationModel relationModel = FriendRelationModelDao.GetInst().Get(idList[index]);
			relationModel.isFriend = 1;
			relationModel.applying = 0;
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(relationModel);
			idList.Remove(idList[index]);
			index--;
			NextButton();
		});
	}

	public void FriendDenyButton(){
		FriendUtil.Deny(idList[index].ToString(), (result) => {
			// Deny succeeds only on an exact "1" reply, which is stricter than the cheer and
			// accept checks.
			if(result == null || result != "1"){
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
				return;
			}
			FriendRelationModel relationModel = FriendRelationModelDao.GetInst().Get(idList[index]);
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteDB(relationModel);
			idList.Remove(idList[index]);
			index--;
			NextButton();
		});
	}

	public void DeleteFriendButton(){
		// Sends the same Deny request, checks the reply the same way and deletes the relation
		// locally, just as FriendDenyButton does.
		FriendUtil.Deny(idList[index].ToString(), (result) => {
			if(result == null || result != "1"){
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
				return;
			}
			FriendRelationModel relationModel = FriendRelationModelDao.GetInst().Get(idList[index]);
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteDB(relationModel);
			idList.Remove(idList[index]);
			index--;
			NextButton();
		});
	}

	public void BackButton(){
		index --;
		// Stepping back from the first entry closes the popup instead of wrapping around.
		if(index < 0){
			ReturnButton();
		}else{
			status.Show (idList [index], dateTime, false);
		}
	}

	public void ReturnButton(){
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
		// The popup is dismissed before the callback runs, so a reload in the callback sees the
		// list after all removals.
		if(callBack != null) callBack ();
	}

	public void NextButton(){
		index ++;
		// Reaching the end of the list, including after the last entry is removed, closes the
		// popup.
		if(idList.Count <= index){
			ReturnButton();
		}else{
			status.Show (idList [index], dateTime, false);
		}
	}
}
