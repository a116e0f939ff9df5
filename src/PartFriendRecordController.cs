/*
 * A single row in the friend list. Show fills it from a stored friend detail, measured against the
 * caller's current time. Back reports the row's index to the list's callback. Icon opens the
 * friend's leader card detail, so Show must run first.
 */
using UnityEngine;
using System;
using System.Globalization;

public class PartFriendRecordController : MonoBehaviour {

	public IxdaLixPart icon;
	public TextMesh levelText;
	public TextMesh nameText;
	public TextMesh lastLoginText;
	public TextMesh answeredYesterdayText;

	private Action<int> callBack;
	private int index;
	private FriendDetailModel detail;
	/// <summary>
	/// Any exception is caught and logged, so a missing detail or an unparsable dateStr leaves the
	/// row partly filled instead of failing the list.
	/// </summary>
	public void Show(int index, int detailId, System.Action<int> callBack, DateTime nowDate){
		try{
			this.callBack = callBack;
			this.index = index;
			detail = FriendRelationModelDao.GetInst().GetDetail(detailId);
			icon.part.GetComponent<PartIconController>().ShowCardById(detail.leaderIcon);
			levelText.text = detail.leaderLevel.ToString();
			nameText.text = detail.playerName;
			var sub = nowDate.Ticks - DateTime.ParseExact(detail.dateStr, 
			                                              "yyyyMMddHHmmss", 
			                                              CultureInfo.InvariantCulture).Ticks;
			// Ticks divided by 10,000,000 gives seconds. For example, 90 s shows 90 / 60 = 1 with
			// the minutes suffix.
			sub = sub / 10000000;
			if(sub < 60){
				lastLoginText.text = sub + "秒前";
			}else if(sub < 60 * 60){
				lastLoginText.text = sub / (60) + "分前";
			}else if(sub < 60 * 60 * 24){
				lastLoginText.text = sub / (60 * 60) + "時間前";
			}else{
				lastLoginText.text = sub / (60 * 60 * 24) + "日前";
			}
			// At 2 or more whole days since login, yesterday's answer count is shown as 0. This is
			// checked on its own, after the age text is set.
			if((sub / (60 * 60 * 24)) > 1){
				answeredYesterdayText.text = "0";
			}else{
				answeredYesterdayText.text = detail.yesterdayAnswer.ToString();
			}
		}catch(Exception e){
			Debug.Log(e.ToString());
		}
	}
	
	public void Back(){
		callBack(index);
	}
	
	public void Icon(){
		Card card = CardDao.GetInst().Get(detail.leaderIcon);
		if(card == null){
			return;
		}
		GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCharactorDetail", 1, false, true);
		CardOnHand cardOnHand = new CardOnHand();
		cardOnHand.cardId = detail.leaderIcon;
		cardOnHand.level = detail.leaderLevel;
		popUp.GetComponent<PopUpCharactorDetailController>().SetCardOnHandOfFriend(cardOnHand);
	}
}
