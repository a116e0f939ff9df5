/*
 * Fills one player's row on an event result screen from a TagPlayerModel and runs the
 * friend-request flow when the row is tapped. Show sets the win or lose background and disables
 * the row's collider for the local user or an existing friend. BackGround checks friend capacity,
 * asks for confirmation, sends the request, and reports the server result in follow-up dialogs. A
 * confirmed request also disables the collider, so the row can't send again. PlayerLeftRoom greys
 * the row and removes its press effect.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TGEventPlayerResultViewController : MonoBehaviour {
	public IxdaLixPart icon;
	public TextMesh playerName;
	public TextMesh messageText;
	public TextMesh racioText;
	public TextMesh fastestText;
	public GameObject stamp;
	public TagPlayerModel model;
	public SpriteRenderer backGround;
	public TextMesh leftText;
	public Sprite winBack;
	public Sprite loseBack;

	public void PlayerLeftRoom() {
		this.backGround.color = Color.gray;
		// Removing the press-colour button stops taps from recolouring the greyed background.
		UnityEngine.Object.Destroy(this.backGround.GetComponent<SpritePressedColorButton>());
		this.leftText.text = "退出しました。";
	}

	public void BackGround() {
		if(this.model.serverId == UserInfoDao.GetInst().userId) {
			return;
		}
		int applingCount = FriendRelationModelDao.GetInst().GetApplingCount();
		// Free slots = limit - friends - pending requests. For example, 50 - 47 - 3 = 0 shows the
		// over-limit dialog instead.
		int num = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - applingCount;
		if(num <= 0) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverFriendLimit", true);
			return;
		}
		GameObject confirmObj = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo", true);
		ConfirmCommon confirmCommon = confirmObj.GetComponent<ConfirmCommon>();
		confirmCommon.SetTitle("友達申請しますか？");
		confirmCommon.SetNote("友達はむらの友達ひろばで確認できるよ！");
		// The dialog is kept open after Yes so the Apply callback can dismiss it once the server
		// replies.
		confirmCommon.DontDismiss();
		confirmCommon.onYes = delegate() {
			FriendUtil.Apply(this.model.serverId, delegate(string result) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(confirmObj);
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				// null means a network failure, and "0" and "2" are specific refusal codes. Any
				// other reply is parsed as JSON friend details and stored.
				if(result == null) {
					SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true).GetComponent<ConfirmCommon>();
				} else if(result == "0") {
					SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNoId", true).GetComponent<ConfirmCommon>();
				} else if(result == "2") {
					ConfirmCommon confirmCommon2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
					confirmCommon2.SetTitle("IDは既に登録されています。");
					confirmCommon2.SetNote("承認後、再度フレンド画面をお開きください。");
				} else {
					IDictionary model = (IDictionary)MiniJSON.Json.Deserialize(result);
					FriendDetailModel friendDetailModel = new FriendDetailModel();
					friendDetailModel.SetJson(model);
					SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(friendDetailModel);
					GameObject confirmObj2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmApplyDone", true);
					confirmObj2.GetComponent<ConfirmCommon>().onYes = delegate() {
						FriendRelationModel friendRelationModel = new FriendRelationModel();
						// Stores a pending relation from this player and disables the collider.
						// long.Parse throws if serverId is not numeric.
						friendRelationModel.fromId = long.Parse(this.model.serverId);
						friendRelationModel.applying = 1;
						SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(friendRelationModel);
						base.GetComponentInChildren<BoxCollider>().enabled = false;
					};
				}
			});
		};
	}

	public void Show(TagPlayerModel model, bool isWin) {
		// The background is set outside the try block. Failures while filling the rest are only
		// logged, which can leave the row partly filled.
		if(isWin) {
			this.backGround.sprite = this.winBack;
		} else {
			this.backGround.sprite = this.loseBack;
		}
		try {
			this.model = model;
			this.leftText.text = string.Empty;
			this.icon.part.GetComponent<PartIconController>().ShowCardById(model.leaderIcon);
			this.playerName.text = model.playerName;
			this.messageText.text = string.Empty;
			this.racioText.text = model.racio.ToString();
			this.fastestText.text = model.fastest.ToString();
			this.stamp.SetActive(false);
			if(model.serverId == UserInfoDao.GetInst().userId) {
				base.GetComponentInChildren<BoxCollider>().enabled = false;
			} else if(FriendRelationModelDao.GetInst().IsFriend(model.serverId.ToString())) {
				base.GetComponentInChildren<BoxCollider>().enabled = false;
			}
		} catch(Exception ex) {
			Debug.Log(ex.ToString());
		}
	}

	public void ShowStamp() {
		this.stamp.SetActive(true);
		TransformExtention.SetLocalScaleY(this.stamp.transform, 0.9f);
		iTween.ScaleTo(this.stamp, iTween.Hash(new object[] {
			"time",
			0.5f,
			"y",
			1.05f,
			"looptype",
			iTween.LoopType.pingPong,
			"easeType",
			"easeOutBack"
		}));
	}

	public void ShowMessage(string message) {
		Animator animator = this.messageText.transform.parent.gameObject.GetComponent<Animator>();
		// Outside the "Waiting" state the animation is restarted from scratch. In that state the
		// "Anim" trigger advances it instead.
		if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Waiting")) {
			this.messageText.text = message;
			animator.Rebind();
			animator.Play("AnimationMessage");
		} else {
			this.messageText.text = message;
			animator.SetTrigger("Anim");
		}
		CoroutineCommon.CallWaitForSeconds(0.5f, delegate() {
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxCommentMessage");
		});
	}

	public bool IsSameID(string id) {
		// Returns false when no model is set, and matches on playerId rather than serverId.
		return !(this.model == null) && id == this.model.playerId;
	}
}
