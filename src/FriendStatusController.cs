/*
 * Shows one player's friend profile card and refreshes it after the name or message is edited.
 * Either Show overload fills the text meshes from a FriendDetailModel and keeps that model and the
 * reference time for later calls. LeaderIcon uses the kept model to open a card detail pop-up. The
 * two edit buttons open their pop-ups and, when the pop-up finishes, call Show again with a new
 * FriendDetailModel and the kept time. Show must run before LeaderIcon, because LeaderIcon reads
 * the stored detail.
 */
using UnityEngine;
using System;
using System.Globalization;

public class FriendStatusController : MonoBehaviour {

	public IxdaLixPart leaderIcon;
	public TextMesh leaderLevelText;
	public TextMesh playerName;
	public TextMesh playerLevelText;
	public TextMesh answerYesterdayText;
	public TextMesh cardAmountText;
	public TextMesh stageProgressText;
	public TextMesh tournamentFastText;
	public TextMesh tournamentLowcostText;
	public TextMesh uraClearText;
	public TextMesh friendText;
	public TextMesh messageText;
	public TextMesh lastLoginText;

	private DateTime dateTime;
	
	private FriendDetailModel detail;

	/// <summary>
	/// When true, LeaderIcon shows the card found through the player's own deck data instead of
	/// building one from the friend's leader card id and level.
	/// </summary>
	public bool isPlayer;
	
	/// <summary>
	/// Does nothing if the leader card id is not found in CardDao.
	/// </summary>
	public void LeaderIcon(){
		Card card = CardDao.GetInst().Get(detail.leaderIcon);
		if(card == null){
			return;
		}
		if(isPlayer){
			GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCharactorDetail", 1, false, true);
			// The card-on-hand id is read from DeckInfoArrayDao at (0, 1) and then looked up in
			// CardOnHandDao.
			CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(DeckInfoArrayDao.GetInst().Get(0, 1));
			popUp.GetComponent<PopUpCharactorDetailController>().SetCardOnHand(cardOnHand);
		}else{
			GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCharactorDetail", 1, false, true);
			CardOnHand cardOnHand = new CardOnHand();
			cardOnHand.cardId = detail.leaderIcon;
			cardOnHand.level = detail.leaderLevel;
			popUp.GetComponent<PopUpCharactorDetailController>().SetCardOnHandOfFriend(cardOnHand);
		}
	}
	
	/// <summary>
	/// Looks up the stored friend detail by id and passes it to the model overload.
	/// </summary>
	public void Show(int detailId, DateTime dateTime, bool isMine = false){
		Show (FriendRelationModelDao.GetInst().GetDetail(detailId), dateTime, isMine);
	}
	
	/// <summary>
	/// The dateTime given here is the "now" that the last-login age is measured against, and it is
	/// reused when an edit pop-up refreshes the view.
	/// </summary>
	public void Show(FriendDetailModel detail, DateTime dateTime, bool isMine = false){
		this.detail = detail;
		this.dateTime = dateTime;
		leaderIcon.part.GetComponent<PartIconController>().ShowCardById(detail.leaderIcon);
		leaderLevelText.text = detail.leaderLevel.ToString();
		playerName.text = detail.playerName;
		playerLevelText.text = detail.playerLevel.ToString ();
		answerYesterdayText.text = detail.yesterdayAnswer.ToString();
		cardAmountText.text = detail.cardAmount.ToString();
		// stageProgress is cast to EnumProvince, and "-" is shown when no province matches.
		Province province = ProvinceDao.GetInst().Get((EnumProvince)detail.stageProgress);
		if(province != null){
			stageProgressText.text = province.nameJp;
		}else{
			stageProgressText.text = "-";
		}
		tournamentFastText.text = detail.tournamentFast.ToString();
		tournamentLowcostText.text = detail.tournamentLowcost.ToString();
		uraClearText.text = detail.uraClear.ToString();
		// For the player's own card the friend count is shown with the limit, for example "12/30";
		// for other players only the count is shown.
		if(isMine){
			friendText.text = detail.friend + "/" + UserInfoDao.GetInst().GetFriendLimit();
		}else{
			friendText.text = detail.friend.ToString();
		}
		// Stored line breaks are removed so that AutoBreak can lay the message out again for this
		// text mesh.
		messageText.text = detail.messageText.Replace("\n", string.Empty);
		messageText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		if(lastLoginText != null){
			var sub = dateTime.Ticks - DateTime.ParseExact(detail.dateStr, 
			                                               "yyyyMMddHHmmss", 
			                                               CultureInfo.InvariantCulture).Ticks;
			// Ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds. For example,
			// 3 h 5 min gives 11100 s, which is under 86400 and so shows 11100 / 3600 = 3 with the
			// hours suffix.
			sub = sub / 10000000;
			if(sub < 60){
				lastLoginText.text = sub + "秒前";
			}else if(sub < 60 * 60){
				lastLoginText.text = sub / (60) + "分前";
			}else if(sub < 60 * 60 * 24){
				lastLoginText.text = sub / (60 * 60) + "時間前";
			}else{
				lastLoginText.text = sub / (60 * 60 * 24) + "日前";
				// Only at 2 or more whole days is yesterday's answer count shown as 0. For
				// example, 36 hours gives 1 day and keeps the count, while 48 hours gives 2 days
				// and resets it.
				if((sub / (60 * 60 * 24)) > 1){
					answerYesterdayText.text = "0";
				}
			}
		}
	}
	
	public void EditNameButton(){
		GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpTournamentName", 1);
		PopUpTournamentNameController controller = popUp.GetComponent<PopUpTournamentNameController>();
		controller.onFinish = () => {
			FriendDetailModel model = new FriendDetailModel();
			Show(model, dateTime, true);
		};
		controller.noteText.gameObject.SetActive(true);
	}
	
	public void EditMessageButton(){
		GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpFriendComment", 1);
		PopUpFriendCommentController controller = popUp.GetComponent<PopUpFriendCommentController>();
		controller.onFinish = () => {
			FriendDetailModel model = new FriendDetailModel();
			Show(model, dateTime, true);
		};
	}
}
