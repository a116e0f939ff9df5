/*
 * Fetches a server-driven banner and popup notice at most once a day. CheckServer compares a
 * stored tick timestamp with one day ago and, when online, SendServer posts player identifiers
 * behind a loading overlay. OnSendFinish dismisses the overlay, parses the JSON reply, records the
 * timestamp, then passes banner fields to UpdateBanner and popup fields to ShowPopUp. Banner and
 * popup ids stored in player prefs decide whether the cached banner image is cleared and whether a
 * popup is shown. Action ids "1", "2" and "3" open a URL, a popup or a confirm dialog.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using MiniJSON;
using System.IO;
using System;

public class ServerNotificationManager {
	
	public static bool CheckServer()
	{

		// The default "0" makes a first run always due; long.Parse throws if the stored value is
		// not numeric.
		string dateStr = IxdaLixPlayerPrefs.GetString("P_K_SERVER_NOTIFICATION_TIMESTAMP", "0");
		long timeStamp = long.Parse(dateStr);

		// Example: if the last success was 30 hours ago, the stored ticks are earlier than now
		// minus one day, so a request is sent.
		if (DateTime.Now.AddDays(-1).Ticks > timeStamp && IxdaLixUtil.IsOnline()) {
			SendServer();
			return true;
		}
		return false;
	}

	public static void SendServer()
	{
		// The overlay is dismissed in OnSendFinish whether or not the request succeeds.
		GameObject loading = SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithoutAnim (() => {

		});
		
		Dictionary<string, string> post = new Dictionary<string, string>();
		
		//identifier
		post.Add("lv", UserInfoDao.GetInst().lv.ToString());
		post.Add("os", IxdaLixUtil.GetOs());
		post.Add("ver", EasyBundleInfoUtil.GetVersionName());
		post.Add("pkg", EasyBundleInfoUtil.GetIdentifier());
		post.Add("userId", UserInfoDao.GetInst().userId);
		
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://server.example/ServerNotification",post,OnSendFinish, null, 5.0f);
	}
	
	public static void OnSendFinish(bool success, string result)
	{
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading ();
		
		if(success == false){
			return;
		}	
		
		try{
			
			// A non-object reply or any missing key throws into the catch before the timestamp is
			// saved, so the next check retries.
			IDictionary resultDic = (IDictionary)Json.Deserialize(result);
			
			string bannerId = resultDic["bannerId"].ToString();
			string bannerUrl = resultDic["bannerUrl"].ToString();
			string bannerActionId = resultDic["bannerActionId"].ToString();
			string bannerAction = resultDic["bannerAction"].ToString();
			string popUpId = resultDic["popUpId"].ToString();
			string popUpTitle = resultDic["popUpTitle"].ToString();
			string popUpNote = resultDic["popUpNote"].ToString();
			string popUpActionId = resultDic["popUpActionId"].ToString();
			string popUpAction = resultDic["popUpAction"].ToString();

			// Reached only after all nine keys were read.
			IxdaLixPlayerPrefs.SetString("P_K_SERVER_NOTIFICATION_TIMESTAMP", DateTime.Now.Ticks.ToString() );
			
			string preBannerId = IxdaLixPlayerPrefs.GetString("P_K_SERVER_BANNER_ID", "0");
			// A new banner id stores the full reply and deletes the image file at the same path
			// UpdateBanner downloads to.
			if(preBannerId != bannerId){

				IxdaLixPlayerPrefs.SetString("P_K_SERVER_NOTIFICATION_INFO", result);
				IxdaLixPlayerPrefs.SetString("P_K_SERVER_BANNER_ID", bannerId);

				File.Delete (IxdaLixUtil.GetStorageBasePath () + "/bannerUrl");
			}
			UpdateBanner(bannerId, bannerUrl, bannerActionId, bannerAction);

			
			string prePopUpId = IxdaLixPlayerPrefs.GetString("P_K_SERVER_POPUP_ID", "0");
			
			// An id of "0" means no popup, and an id equal to the stored one is not shown again.
			if(prePopUpId != popUpId && popUpId != "0"){

				IxdaLixPlayerPrefs.SetString("P_K_SERVER_POPUP_ID", popUpId);

				ShowPopUp(popUpTitle, popUpNote, popUpActionId, popUpAction);
			}
			
		}catch(Exception){
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading ();
		}		
		
	}
	
	
	public static void UpdateBanner(string bannerId, string bannerUrl, string bannerActionId, string bannerAction, PartMyStatusController status = null)
	{
		// Id "0" restores the default logo from Resources instead of downloading.
		if (bannerId == "0") {
			if (status == null) {
				GameObject statusObject = GameObject.Find("PartMyStatus(Clone)");
				if (statusObject != null)
					status = statusObject.GetComponent<PartMyStatusController>();
			}
			if (status != null) {
				status.SetTitleLog(Resources.Load<Sprite>("Sprite/Campaign/LogoDef"), () => {
				});
			}
			return;
		}

		string stringPath = IxdaLixUtil.GetStorageBasePath() + "/bannerUrl";		
		SingletonMonoBehaviour<NetWorkManager>.Instance.LoadByteArrayFromUrl (bannerUrl, stringPath, 10f, (success, path) => {
			
			// The callback ignores its success flag and only checks that the file exists.
			if(!IxdaLixUtil.HasFile(stringPath))
				return;

			Texture2D tex; 
			
			// LoadImage replaces the 2x2 placeholder size with the decoded image's size.
			tex = new Texture2D(2, 2);
			tex.LoadImage(File.ReadAllBytes(stringPath));
			
			Sprite findTitleLogoImageSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),Vector2.zero, 1f);
			
			if(status == null){
				GameObject statusObject = GameObject.Find("PartMyStatus(Clone)");
				if(statusObject == null)
					return;
				status = statusObject.GetComponent<PartMyStatusController>();
			}
			status.SetTitleLog(findTitleLogoImageSprite, () => {
				
				// Any other action id leaves a tap on the banner doing nothing.
				switch(bannerActionId)
				{
				case "1":
					Application.OpenURL(bannerAction);
					break;
				case "2":
					SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp(bannerAction, 1, false, true);
					break;
				case "3":
					SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm(bannerAction, true);
					break;
				}

			});
			
		},false);
	}
	
	public static void ShowPopUp(string popUpTitle, string popUpNote, string popUpActionId, string popUpAction)
	{
		ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmCommonServerNotification", true).GetComponent<ConfirmCommon>();
		confirm.SetTitle(popUpTitle);
		confirm.SetNote(popUpNote);
		// The action runs only when the user confirms.
		confirm.onYes = ()=>{
			
			switch(popUpActionId)
			{
			case "1":
				Application.OpenURL(popUpAction);
				break;
			case "2":
				SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp(popUpAction, 1, false, true);
				break;
			case "3":
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm(popUpAction, true);
				break;
			}
			
		};
		
	}
}
