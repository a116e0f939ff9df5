/*
 * Shows the review lists in three tabs, pages through the questions of the selected tab, and
 * tracks a daily review bonus. Awake asks the server for the current time, and that instant plus
 * elapsed Time.time drives a once-per-second countdown to the end of the day. A day change resets
 * the bonus flag and the success count kept in player prefs. UpdateList loads the three id lists,
 * the tab buttons point list at one of them, and UpdateView and StartButton both read list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScreenStudyReviewController : MonoBehaviour {

	/// <summary>
	/// The tab buttons pair up as OneDayBack with Latest and latestState, OneWeekBack with OneDay
	/// and oneDayState, and OneMonthBack with OneWeek and oneWeekState.
	/// </summary>
	EnumReviewType reviewType;
	public TextMesh oneDayText;
	public TextMesh oneWeekText;
	public TextMesh oneMonthText;
	public SpriteRenderer oneDayBack;
	public SpriteRenderer oneWeekBack;
	public SpriteRenderer oneMonthBack;
	public IxdaLixPart[] recordArray;
	List<string> latestState;
	List<string> oneDayState;
	List<string> oneWeekState;
	int nowPage;
	public SimplePageNavi navi;

	/// <summary>
	/// These hold the server time and the Time.time at the moment it arrived; adding the elapsed
	/// game time gives the current clock without asking the server again.
	/// </summary>
	System.DateTime startDateTime;
	float startTime;
	public TextMesh timeText;
	public TextMesh untilText;
	public SpriteRenderer notificationToggle;
	public Sprite onSprite;
	public Sprite offSprite;

	List<string> list;

	public GameObject startButton;

	public void CloseButton() {
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudy");
	}

	void GetNowTime() {
		SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
		TournamentLogic.ConfirmDate((dateTime)=> {
			SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			// A default DateTime from ConfirmDate counts as a failed request.
			if(dateTime.CompareTo(new DateTime()) == 0) {
				ShowError();
				return;
			}
			// The returned time is moved forward nine hours before the day comparison and the
			// countdown use it.
			dateTime = dateTime.Add(new TimeSpan(9,0,0));
			startDateTime = dateTime;
			startTime = Time.time;
			string targetDay = IxdaLixPlayerPrefs.GetString("PREF_KEY_REVIEW_TARGET_DAY",string.Empty);
			// When the stored day string differs from today, the bonus flag and the success count
			// start over.
			if(targetDay!=dateTime.ToShortDateString()) {
				IxdaLixUtil.SetBool("PREF_KEY_GET_REVIEW_REWARD",false);
				IxdaLixPlayerPrefs.SetString("PREF_KEY_REVIEW_TARGET_DAY",dateTime.ToShortDateString());
				IxdaLixPlayerPrefs.SetInt("PREF_KEY_REVIEW_SUCCESS_COUNT",0);
			}
			UpdateUntilText();
		});
	}

	public void UpdateUntilText() {
		bool getFlag = IxdaLixUtil.GetBool("PREF_KEY_GET_REVIEW_REWARD",false);
		if(getFlag) {
			untilText.text = "今日も復習お疲れさま！";
		}else {
			int successCount = IxdaLixPlayerPrefs.GetInt("PREF_KEY_REVIEW_SUCCESS_COUNT",0);
			// At ten successes the bonus is granted once: one chocolate is given, the flag is set
			// and the count is reset. Otherwise the remainder is shown, e.g. 7 successes leave 3.
			if(successCount>=10) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmReviewReward");
				IxdaLixUtil.SetBool("PREF_KEY_GET_REVIEW_REWARD",true);
				UserInfoDao.GetInst().ObtainChocolate(1);
				IxdaLixPlayerPrefs.SetInt("PREF_KEY_REVIEW_SUCCESS_COUNT",0);
				untilText.text = "今日も復習お疲れさま！";
				SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("EveryDayReviewBonus","Review",1);
			}else {
				untilText.text = string.Format("あと{0}問で復習ボーナスゲット！",10-successCount);
			}
		}
	}

	float intervalTime;
	bool isError;

	void Update() {
		if(isError) {
			return;
		}
		intervalTime += Time.deltaTime;
		// Redraws about once a second and stops entirely after a failed time request.
		if(intervalTime>1.0f) {
			UpdateTimeView();
			intervalTime = 0.0f;
		}
	}

	void UpdateTimeView() {
		DateTime calcTime = startDateTime.AddSeconds(Time.time-startTime);
		bool getFlag = IxdaLixUtil.GetBool("PREF_KEY_GET_REVIEW_REWARD",false);
		if(getFlag) {
			// Shows the time left in the day, so at 14:20:05 it reads 9 hours 39 minutes 54
			// seconds.
			timeText.text = string.Format("更新時刻まで{0}時間{1}分{2}秒",23-calcTime.Hour,59-calcTime.Minute,59-calcTime.Second);
		}else {
			timeText.text = string.Format("あと{0}時間{1}分{2}秒で今日のボーナスを逃しちゃうよ！",23-calcTime.Hour,59-calcTime.Minute,59-calcTime.Second);
		}
	}

	void ShowError() {
		isError = true;
		timeText.text = "通信エラー";
		UpdateUntilText();
	}

	/// <summary>
	/// The time request starts in Awake, before Start builds the lists.
	/// </summary>
	void Awake() {
		GetNowTime();
	}

	void Start() {
		int notification = GameFlagDao.GetInst().GetInt("SettingNotification4",0);
		if(notification==0) {
			notificationToggle.sprite = offSprite;
		}else {
			notificationToggle.sprite = onSprite;
		}
		reviewType = EnumReviewType.Latest;
		oneDayBack.color = new Color(1,0.7f,0.5f);
		oneWeekBack.color = Color.white;
		oneMonthBack.color = Color.white;
		nowPage = 1;
		UpdateList();
		UpdateView();
	}

	public void OneDayBack() {
		reviewType = EnumReviewType.Latest;
		list = latestState;
		oneDayBack.color = new Color(1,0.7f,0.5f);
		oneWeekBack.color = Color.white;
		oneMonthBack.color = Color.white;
		nowPage = 1;
		navi.Init(1,(latestState.Count-1)/recordArray.Length + 1,(page)=> {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
	}
	public void OneWeekBack() {
		reviewType = EnumReviewType.OneDay;
		list = oneDayState;
		oneDayBack.color = Color.white;
		oneWeekBack.color = new Color(1,0.7f,0.5f);
		oneMonthBack.color = Color.white;
		nowPage = 1;
		navi.Init(1,(oneDayState.Count-1)/recordArray.Length + 1,(page)=> {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
	}
	public void OneMonthBack() {
		reviewType = EnumReviewType.OneWeek;
		oneDayBack.color = Color.white;
		oneWeekBack.color = Color.white;
		oneMonthBack.color = new Color(1,0.7f,0.5f);
		list = oneWeekState;
		nowPage = 1;
		navi.Init(1,(oneWeekState.Count-1)/recordArray.Length + 1,(page)=> {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
	}
	public void NotificationToggleButton() {
		int notification = GameFlagDao.GetInst().GetInt("SettingNotification4",0);
		// When notifications are off, the popup decides and the icon is re-read when it closes;
		// when they are on, the toggle turns them off directly.
		if(notification==0) {
			SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpMenuNotification").GetComponent<PopUpMenuNotificationController>().onClose = ()=> {
				notification = GameFlagDao.GetInst().GetInt("SettingNotification4",0);
				if(notification==0) {
					notificationToggle.sprite = offSprite;
				}else {
					notificationToggle.sprite = onSprite;
				}
			};
		}else {
			GameFlagDao.GetInst().SetInt("SettingNotification4",0);
			notificationToggle.sprite = offSprite;
		}
	}
	public void UpdateList() {
		latestState = QuestionStateDao.GetInst().GetLatestReviewStateList();
		// The week and month queries land in oneDayState and oneWeekState, matching the tab
		// pairing above.
		oneDayState = QuestionStateDao.GetInst().GetOneWeekReviewStateList();
		oneWeekState = QuestionStateDao.GetInst().GetOneMonthReviewStateList();
		switch(reviewType) {
		case EnumReviewType.Latest:
			list = latestState;
			break;
		case EnumReviewType.OneDay:
			list = oneDayState;
			break;
		case EnumReviewType.OneWeek:
			list = oneWeekState;
			break;
		}
		nowPage = 1;

		// Pages round up as in the other lists, and an empty list still yields one page.
		navi.Init(1,(list.Count-1)/recordArray.Length + 1,(page)=> {
			nowPage = page;
			UpdateView();
		});
	}
	public void UpdateView() {
		for(int i=0;i<recordArray.Length;i++) {
			int index = i + (nowPage-1)*recordArray.Length;
			if(index<list.Count) {
				recordArray[i].part.gameObject.SetActive(true);
				// Each entry is an id string resolved to its QuestionState; index is declared per
				// iteration, so every row's callback keeps its own position.
				QuestionState state = QuestionStateDao.GetInst().Get(list[index]);
				recordArray[i].part.GetComponent<PartReviewRecordController>().Show(index,state,(QuestionState state2)=> {
					// Opening a row shows the detail popup over the whole list, and closing it
					// lands on the page that holds the last viewed index.
					SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpQuestionDetail").GetComponent<PopUpQuestionDetailController>().Show(index,list,(returnIndex)=> {
						OnReturn(returnIndex);
					});
				});
			}else {
				recordArray[i].part.gameObject.SetActive(false);
			}
		}

		oneDayText.text = string.Format("({0})",latestState.Count);
		oneWeekText.text = string.Format("({0})",oneDayState.Count);
		oneMonthText.text = string.Format("({0})",oneWeekState.Count);
		// With no entries, the start button and the page navigator are hidden.
		if(list.Count==0) {
			startButton.SetActive(false);
		}else {
			startButton.SetActive(true);
		}
		if(list.Count==0) {
			navi.gameObject.SetActive(false);
		}else {
			navi.gameObject.SetActive(true);
		}
	}

	public void OnReturn(int index) {
		nowPage = index / recordArray.Length + 1;
		// Unlike the tab handlers, this starts the navigator at the page for index, e.g. index 12
		// with 5 slots is page 3.
		navi.Init(nowPage,(list.Count-1)/recordArray.Length + 1,(page)=> {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
	}

	public void StartButton() {
		// The screen state is saved before the review popup receives the current list and tab
		// type.
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();

		PopUpQuestionDetailForReviewController controller = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpQuestionDetailForReview").GetComponent<PopUpQuestionDetailForReviewController>();
		controller.ShowList(list,reviewType);
	}
}
