/*
 * A row that shows one helper candidate: leader card, names, levels and the leader skill text.
 * Back passes the row index to the owner's callback. Icon opens a card detail pop-up on top of the
 * saved pop-up and confirm stacks and restores them when it closes. needHideConfirm decides
 * whether the confirm stack is restored as well.
 */
using UnityEngine;

public class PartHelperRecordController : MonoBehaviour {

	public IxdaLixPart icon;
	public TextMesh levelText;
	public TextMesh nameText;
	public TextMesh playerLevel;
	public TextMesh leaderSkillText;

	FriendDetailModel detail;
	System.Action<int> callBack;
	int index;
	bool needHideConfirm;

	public void Show(int index, int detailId, System.Action<int> callBack, bool needHideConfirm = false){
		Show (index, FriendRelationModelDao.GetInst().GetDetail(detailId), callBack, needHideConfirm);
	}

	/// <summary>
	/// On a null detail the callback and flag are still stored, but index and detail are not. Back
	/// then reports the previous index, or 0, and Icon does nothing.
	/// </summary>
	public void Show(int index, FriendDetailModel detail, System.Action<int> callBack, bool needHideConfirm = false){
		this.callBack = callBack;
		this.needHideConfirm = needHideConfirm;
		if(detail == null){
			return;
		}
		this.index = index;
		this.detail = detail;
		icon.part.GetComponent<PartIconController>().ShowCardById(detail.leaderIcon);
		levelText.text = detail.leaderLevel.ToString();
		nameText.text = detail.playerName;
		playerLevel.text = detail.playerLevel.ToString();
		// Assumes the leader card exists in CardDao, because its leader skill text is read
		// directly.
		leaderSkillText.text = CardDao.GetInst().Get(detail.leaderIcon).GetLsSkillDetail();
	}
	
	/// <summary>
	/// Turns off the collider of the "Back" child so that the row no longer takes taps.
	/// </summary>
	public void UnableClickBack(){
		transform.FindChild("Back").GetComponent<BoxCollider>().enabled = false;
	}
	
	public void Back(){
		callBack(index);
	}
	
	public void Icon(){
		if(detail == null){
			return;
		}
		Card card = CardDao.GetInst().Get(detail.leaderIcon);
		if(card == null){
			return;
		}
		// Both managers are saved before the detail pop-up opens, so that onClose can pop back to
		// this state.
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
		GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpCharactorDetail", 1);
		CardOnHand cardOnHand = new CardOnHand();
		cardOnHand.cardId = detail.leaderIcon;
		cardOnHand.level = detail.leaderLevel;
		popUp.GetComponent<PopUpCharactorDetailController>().SetCardOnHandOfFriend(cardOnHand);
		popUp.GetComponent<PopUpCharactorDetailController>().onClose = (nowIndex) => {
			SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
			// PopUpFriendCall passes needHideConfirm as true, so only the pop-up stack is restored
			// there.
			if(!needHideConfirm){
				SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
			}
		};
	}
}
