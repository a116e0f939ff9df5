/*
 * Drives one player's row on the tag-play result screen. Show stores the model and fills the name,
 * score texts and icon. It also disables the tap collider for the local player or an existing
 * friend. Tapping the background (BackGround) runs the friend-request flow against model.serverId.
 * PlayerLeftRoom greys out the row. ShowStamp and ShowMessage play animations. Show must run
 * before BackGround or IsSameID can use the model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TagPlayerResultViewController : MonoBehaviour {

	public IxdaLixPart icon;
	public TextMesh playerName;
	public TextMesh messageText;
	public TextMesh racioText;
	public TextMesh fastestText ;
	public GameObject stamp;
	public TagPlayerModel model;

	public SpriteRenderer backGround;
	public TextMesh leftText;


	/// <summary>
	/// Removing the pressed-color button component stops the greyed background from reacting to
	/// presses.
	/// </summary>
	public void PlayerLeftRoom() {
		backGround.color = Color.gray;
		Destroy (backGround.GetComponent<SpritePressedColorButton>());
		leftText.text = "退出しました。";
	}

	/// <summary>
	/// Does nothing for the local player. Free slots are the limit minus friends minus pending
	/// applications; for example, 30 − 25 − 5 = 0, which shows the over-limit dialog instead.
	/// </summary>
	public void BackGround()
	{
		if (this.model.serverId == UserInfoDao.GetInst().userId) {
			return;
		}

		int applyingCount =  FriendRelationModelDao.GetInst().GetApplingCount();
		int freeSpace = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - applyingCount ;
		if (freeSpace <= 0) {
			ConfirmManager.Instance.ShowConfirm("ConfirmOverFriendLimit");
			return;
		}



		var confirm = ConfirmManager.Instance.ShowConfirm("ConfirmCommonYesNo").GetComponent<ConfirmCommon>();
		confirm.SetTitle("友達申請しますか？");
		confirm.SetNote("友達はむらの友達ひろばで確認できるよ！");
		// Keeps the yes/no dialog open until the Apply callback closes it.
		confirm.DontDismiss();
		confirm.onYes = () => {
			FriendUtil.Apply(model.serverId, (string result) => {
				ConfirmManager.Instance.Dismiss(confirm.gameObject);
				EffectManager.Instance.DismissLoading();
				// Apply results: null means a network error, "0" means no such id, "2" means
				// already registered; anything else is parsed as friend detail JSON and stored.
				if(result == null) {
					ConfirmManager.Instance.ShowConfirm("ConfirmNetworkError").GetComponent<ConfirmCommon>();
					return;
				}

				if(result == "0") {
					ConfirmManager.Instance.ShowConfirm("ConfirmNoId").GetComponent<ConfirmCommon>();
					return;
				}

				if(result == "2") {
					var conf = ConfirmManager.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
					conf.SetTitle("IDは既に登録されています。");
					conf.SetNote("承認後、再度フレンド画面をお開きください。");
					return;
				}

				var idic = (IDictionary)MiniJSON.Json.Deserialize(result);
				var dic = new FriendDetailModel();
				dic.SetJson(idic);
				StorageManagerFacade.Instance.Put(dic);

				// After the player acknowledges, a pending relation (applying = 1) is stored from
				// this row's serverId. The collider is disabled so the same player can't be asked
				// again.
				ConfirmManager.Instance.ShowConfirm("ConfirmApplyDone").GetComponent<ConfirmCommon>().onYes = () => {
					var model = new FriendRelationModel();
					model.fromId = long.Parse(this.model.serverId);
					model.applying = 1;
					StorageManagerFacade.Instance.Put(model);
					GetComponentInChildren<BoxCollider>().enabled = false;
				};
			});

		};
	}

	/// <summary>
	/// The whole fill is wrapped in a try, so on an exception the row may be only partly filled and
	/// the error is just logged. The icon uses the cardId of the first deckArray entry.
	/// </summary>
	public void Show (TagPlayerModel model) {
		try {
            this.model = model;

            leftText.text = string.Empty;

            icon.part.GetComponent<PartIconController>().ShowCardById(int.Parse(model.deckArray[0]["cardId"].ToString()));

            playerName.text = model.playerName;
            messageText.text = string.Empty;
            racioText.text = model.racio.ToString();
            fastestText.text = model.fastest.ToString();

            stamp.SetActive(false);

            if (model.serverId == UserInfoDao.GetInst().userId)
            {
                GetComponentInChildren<BoxCollider>().enabled = false;
            }
            else if (FriendRelationModelDao.GetInst().IsFriend(model.serverId.ToString()))
            {
                GetComponentInChildren<BoxCollider>().enabled = false;
            }
        } catch (Exception ex) {
			UnityEngine.Debug.Log (ex.ToString());

		}
	}

	/// <summary>
	/// Starts at 0.9 height and ping-pongs to 1.05 every 0.5 seconds with no end.
	/// </summary>
	public void ShowStamp() {
		stamp.SetActive (true);
		stamp.transform.SetLocalScaleY (0.9f);	
		iTween.ScaleTo (stamp, iTween.Hash (
			"time", 0.5f,
			"y", 1.05f,
			"looptype", iTween.LoopType.pingPong,
			"easeType", "easeOutBack"
		));

	}

	/// <summary>
	/// フキダシコメント
	/// </summary>
	/// <param name="message">Message.</param>
	public void ShowMessage(string message)
	{
		// Outside the Waiting state, the animator is rebound and the message animation restarts
		// from the beginning. In Waiting, the Anim trigger starts it instead.
		Animator animator = messageText.transform.parent.gameObject.GetComponent<Animator>();
		if (!animator.GetCurrentAnimatorStateInfo (0).IsName ("Waiting")) {
		
			messageText.text = message;
			animator.Rebind ();
			animator.Play ("AnimationMessage");
		} else {
			messageText.text = message;
			animator.SetTrigger ("Anim");
		}

		// The comment sound plays 0.5 seconds after the message is shown.
		CoroutineCommon.CallWaitForSeconds (0.5f,()=>{
			SoundManagerFacede.Instance.PlayEffect("SfxCommentMessage");
		});

	}

	/// <summary>
	/// Matches on playerId, not serverId; returns false before Show has set a model.
	/// </summary>
	public  bool IsSameID(string id)
	{
		if (this.model == null) {
			return false;
		}

		if(id == this.model.playerId){
			return true;
		}

		return false;
	}


}
