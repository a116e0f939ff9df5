/*
 * Takes a numeric friend id typed into an immediate-mode text field and sends a friend application
 * for it. OkButton checks free slots, that the id parses and that it isn't the user's own id, then
 * calls the server. Every outcome shows a confirm dialog whose yes handler clears isLoading. Until
 * then the field is hidden and nothing else gets processed.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;


public class ScreenFriendApply : MonoBehaviour {

	public Font fontJp;
	private bool isLoading = false;

	public TextMesh friendApplyLimitText;
	private DateTime dateTime;

	public void SetDateTime(DateTime date){
		dateTime = date;
	}

	public void BackButton(){
		// Both buttons do nothing while the on-screen keyboard is visible.
		if (TouchScreenKeyboard.visible) {
			return;
		}
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss (gameObject, true);
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop ().GetComponent<ScreenFriendController> ().UpdateView ();
	}

	public void ApplingFriendButton(){
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendAppling", (screen)=>{
			screen.GetComponent<ScreenFriendAppling>().SetDateTime(dateTime);
		});
	}

	private GUIStyle style = null;
	private Rect rect;

	public string input = string.Empty;

	// Use this for initialization
	void Start () {
		UpdateLimit ();
		TouchScreenKeyboard.hideInput = true;
	}

	void UpdateLimit(){
		int applingCount = FriendRelationModelDao.GetInst().GetApplingCount();
		int restCount = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - applingCount;
		friendApplyLimitText.text = String.Format("申請上限まであと{0}人", restCount);
	}

	void OnGUI() {
		if(isLoading){
			return;
		}
		// GUIスタイルを先に生成
		if(style == null){
			// Fits a 720x1280 portrait frame inside the screen. On 1440x1920, 1440*1280/720 = 2560
			// is more than 1920, so the frame is 1080x1920 and centred. On 1080x1920 the test
			// fails and the frame fills the screen.
			int frameWidth = Screen.width;
			int frameHeight = Screen.height;
			int width;
			int height;
			if (frameWidth * 1280 / 720 > frameHeight) {
				width = frameHeight * 720 / 1280;
				height = frameHeight;
			} else {
				width = frameWidth;
				height = frameWidth * 1280 / 720;
			}
			this.style = new GUIStyle(GUI.skin.textField);
			this.style.alignment = TextAnchor.UpperCenter;
			this.style.fontSize = height * 40 / 1280;
			this.style.font  = fontJp;
			// With the 1080x1920 frame on a 1440 wide screen: x = 180 + 75 = 255, y = 960 - 25 =
			// 935, width 930, height 90 and font 60.
			rect = new Rect (((frameWidth - width) / 2) + (width * 50 / 720), (frameHeight / 2f) - (width * 30 / 1280) , width * 620 / 720, height * 60 / 1280);
		}
		// テキストボックスを表示
		input = Regex.Replace(GUI.TextField(rect, input, this.style).Replace("\n", string.Empty), "[^0-9]", string.Empty);
		// Every frame the text is stripped of newlines and non-digits and then cut to 25
		// characters, so input holds only digits but may be empty.
		input = input.Substring(0, Math.Min(input.Length,25));
	}

	public void OkButton(){
		if(TouchScreenKeyboard.visible){
			return;
		}
		// Set before the checks, so each early exit below has to clear it in its dialog's yes
		// handler.
		isLoading = true;
		int applingCount = FriendRelationModelDao.GetInst().GetApplingCount();
		int restCount = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - applingCount;
		if(restCount <= 0){
			ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverFriendLimit", true).GetComponent<ConfirmCommon>();
			confirmCommon.GetComponent<ConfirmCommon>().onYes = ()=> {
				isLoading = false;
			};
			return;
		}
		try{
			// Used only to validate: an empty field, or digits beyond the range of long, throws
			// and is reported as a wrong id.
			long.Parse (input);
		}catch(Exception){
			ConfirmCommon cc = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
			cc.SetTitle("Idが誤ってます。"); 
			cc.SetNote("Idは半角数字で入力してください");
			cc.GetComponent<ConfirmCommon>().onYes = ()=> {
				isLoading = false;
			};
			return;
		}

		if(input == UserInfoDao.GetInst().userId){
				ConfirmCommon cc = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
			    cc.SetTitle("自分のIdは入力できません。"); 
				cc.SetNote("友達のIdを入力してね。");
				cc.GetComponent<ConfirmCommon>().onYes = ()=> {
					isLoading = false;
				};
				return;
		}

		// Replies: null means a network error, "0" an unknown id and "2" an id already registered;
		// anything else is the friend's detail as JSON.
		FriendUtil.Apply(input, (result) => {
			if (result == null) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmNetworkError", true).GetComponent<ConfirmCommon>().onYes = ()=> {
					isLoading = false;
				};
				return;
			}
			if (result == "0") {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmNoId", true).GetComponent<ConfirmCommon>().onYes = ()=> {
					isLoading = false;
				};
				return;
			}
			if (result == "2") {
				ConfirmCommon cc = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmCommon", true).GetComponent<ConfirmCommon>();
				cc.SetTitle("IDは既に登録されています。");
				cc.SetNote("承認後、再度フレンド画面をお開きください。");
				cc.GetComponent<ConfirmCommon>().onYes = ()=> {
					isLoading = false;
				};
				return;
			}
			IDictionary dic = (IDictionary)Json.Deserialize(result);
			FriendDetailModel tmpModel = new FriendDetailModel (dic);
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put (tmpModel);

			// The pending relation is written, and the limit text refreshed, only after the user
			// confirms the done dialog.
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmApplyDone", true).GetComponent<ConfirmCommon>().onYes = ()=> {
				// リスト追加
				FriendRelationModel model = new FriendRelationModel ();
				model.fromId = long.Parse (input);
				model.applying = 1;
				SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put (model);
				isLoading = false;
				UpdateLimit();
			};
		});
	}
}
