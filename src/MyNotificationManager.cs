/*
 * Schedules local notifications when the app is paused and clears them when it resumes, choosing
 * them from settings flags and progress read through the DAO singletons. Each notification has a
 * numeric ID, and CancelAll withdraws every ID that SetNotification can schedule. At startup, a
 * launch notification code other than -1 is converted to a string and passed to OnNotifyCode.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class MyNotificationManager : MonoBehaviour {
	private static Dictionary<string, int> _NotificationCodeDic;

	private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);
	void Start () {
		int notifyCode = EasyNotificationUtil.GetNotifyCode();
		if(notifyCode != -1) {
			OnNotifyCode(notifyCode + string.Empty);
		}
	}
	
	public void OnNotifyCode(string code) {
		Debug.Log ("Notify_" + code);

		switch (code) {
			case "1":
				break;
			case "2":
				break;
			case "3":
				break;
			case "4":
				break;
		}
	}
	
	void OnApplicationPause(bool pauseStatus) {
		
		// Pausing schedules the notifications, and resuming cancels each scheduled ID before
		// deleting any remaining entries.
		if(pauseStatus) {
			SetNotification();
		} else {
			CancelAll();
			EasyNotificationUtil.DeleteAll();
		}
	}
	
	void SetNotification() {
		if(GameFlagDao.GetInst().GetFlag("SettingNotification1",false)) {
			if(UserInfoDao.GetInst().maxAp > UserInfoDao.GetInst().nowAp) {
				float multiple;
				if(GameFlagDao.GetInst().boughtShrineApTwice) {
					multiple = 2.5f;
				} else {
					multiple = 5f;
				}
				// addPoint is truncated to a whole number of at least 1, and multiple is the
				// number of minutes per recovery step. Example: maxAp 100, nowAp 80 and multiple 5
				// give addPoint 5 and shortAp 15, so seconds = ceil(15/5) * 300 + 300 = 1200.
				float addPoint = (int)Mathf.Max(UserInfoDao.GetInst().maxAp * 0.05f, 1f);
				float shortAp = Mathf.Max(UserInfoDao.GetInst().maxAp - UserInfoDao.GetInst().nowAp - addPoint,0f);
				int seconds = (int)(Mathf.CeilToInt(shortAp / addPoint) * multiple * 60f + multiple * 60f);
				EasyNotificationUtil.Notify (seconds, "やる気が満タンになりました!",1);
			}
		}
		if(GameFlagDao.GetInst().GetFlag("SettingNotification3",false)) {
            // The UTC clock is shifted by nine hours, and the delay runs until 23:59:59 of that
            // shifted day.
            DateTime now = DateTime.UtcNow.AddHours(9);
            DateTime datetime = new DateTime(now.Year,now.Month,now.Day,23,59,59);
			var ts = datetime - now;
			int seconds = (int)ts.TotalSeconds;
			EasyNotificationUtil.Notify (seconds, "新しいレースに挑戦できるよ！",3);
		}
		int time = GameFlagDao.GetInst().GetInt("SettingNotification4",0);
		if(time != 0) {
			bool done = IxdaLixUtil.GetBool("PREF_KEY_GET_REVIEW_REWARD",false);
			if(!done) {
                DateTime now = DateTime.UtcNow.AddHours(9);
                DateTime datetime = new DateTime(now.Year,now.Month,now.Day,23,59,59);
				var ts = datetime - now;
				int seconds = (int)ts.TotalSeconds;
				// Fires the stored number of hours before the end of the day. At 20:00:00 with
				// time 2, the delay is 14399 - 7200 = 7199 seconds, and an offset longer than the
				// time left is clamped to zero.
				seconds -= time * 60 *60;
				if(seconds < 0 ) {
					seconds = 0;
				}
				EasyNotificationUtil.Notify (seconds, "復習ボーナスの期限が迫ってるよ！",4);
			}
		}
		// Players who have cleared stage 36 get a different set of messages. The first Notify
		// argument is the delay in seconds.
		if(StageStateDao.GetInst().IsClear(36)) {
			EasyNotificationUtil.Notify (255600 , "久々に英語にふれてみない？",5);
			EasyNotificationUtil.Notify (342000, "出身地のキャラはもうゲットした?",8);
			EasyNotificationUtil.Notify (601200 , "ストーリーを英語で読むとすごく力がつくよ！",9);
			EasyNotificationUtil.Notify (860400 , "協力プレイをクリアするとチョコがもらえるよ！",10);
		} else {

			List<string> reviewStateList = QuestionStateDao.GetInst().GetLatestReviewStateList();
			int count = ReportModel.GetTodayQuestionNo();
			// A count of zero selects a generic message instead of quoting the count.
			if(count == 0) {
				EasyNotificationUtil.Notify (79200 , "英語物語で成績が上がった人は結構いるよ！",5);
			} else {
				EasyNotificationUtil.Notify (79200 , "昨日は" + count + "問も答えてるすごい！今日も英語に答えよう！",5);
			}
			EasyNotificationUtil.Notify (169200 , "復習すべき問題が" + reviewStateList.Count + "問あるよ！",6);
			EasyNotificationUtil.Notify (255600 , "成績表が届いてるよ！",7);
			EasyNotificationUtil.Notify (342000, "出身地のキャラはもうゲットした?",8);
			EasyNotificationUtil.Notify (601200 , "ストーリーを英語で読むとすごく力がつくよ！",9);
			EasyNotificationUtil.Notify (860400 , "久々に英語にふれてみない？",10);
		}

	}


	void CancelAll() {
		EasyNotificationUtil.Cancel(1);
		EasyNotificationUtil.Cancel(3);
		EasyNotificationUtil.Cancel(4);
		EasyNotificationUtil.Cancel(5);
		EasyNotificationUtil.Cancel(6);
		EasyNotificationUtil.Cancel(7);
		EasyNotificationUtil.Cancel(8);
		EasyNotificationUtil.Cancel(9);
		EasyNotificationUtil.Cancel(10);

	}

	public static long GetUnixTime(DateTime targetTime) {
		targetTime = targetTime.ToUniversalTime();
		return (long)(targetTime - UNIX_EPOCH).TotalSeconds;
	}
}
