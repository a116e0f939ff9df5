/*
 * Shows the login bonus popup and turns each day-count reward into a stored Present. Set fills the
 * continuous and total login rows, creates a Present for each reward whose type is not 0, and
 * inserts that Present or updates it once it has an id. A rewarded video can double both amounts
 * once, and then Set runs again with the saved login info so the doubled values are shown and
 * written back. Start decides whether the ad-setting controls and dialog appear, and Update
 * replays a label animation every five seconds.
 */
using UnityEngine;

public class PopUpLoginBonusController : MonoBehaviour {
	public DelegateList.OnFinish onFinish;

	public TextMesh continuousLoginDayText;
	public TextMesh continuousLoginPresentTypeText;
	public TextMesh continuousLoginPresentAmountText;
	public TextMesh continuousLoginPresentUnitText;
	public TextMesh totalLoginDayText;
	public TextMesh totalLoginPresentTypeText;
	public TextMesh totalLoginPresentAmountText;
	public TextMesh totalLoginPresentUnitText;

	public Animator loginSaleLabelAnimator;
	/// <summary>
	/// Seconds since the sale label animation last fired, reset by Start and Update.
	/// </summary>
	private float time;
	public GameObject videoGroup;
	/// <summary>
	/// Set after the first successful video so the doubling cannot happen twice.
	/// </summary>
	private bool videoFlag;
	public GameObject buyGroup;
	private Present continuousPresent;
	private Present totalPresent;
	/// <summary>
	/// Kept by Set so VideoResult can redraw with the same data after doubling.
	/// </summary>
	private ConfigurationManager.LoginInfo loginInfo;
	public TextMesh adSettingText;
	public GameObject interstitialSetting;

	public void VideoButton () {
		ConfirmVideoRewardController confirmScreen = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmVideoReward").GetComponent<ConfirmVideoRewardController>();
		confirmScreen.SetNote("");
		// The video group is hidden before playback starts, and VideoResult shows it again when
		// the video fails.
		confirmScreen.SetTitle("動画を最後まで\n見てボーナス２倍に！", "Login", delegate() {
			videoGroup.SetActive(false);
			SingletonMonoBehaviour<MyVideoManager>.Instance.PlayVideo(VideoResult);
		});
	}

	private void VideoResult(bool result) {
		if (videoFlag) {
			return;
		}
		if (result) {
			videoFlag = true;
			videoGroup.SetActive(false);
			if (continuousPresent != null) {
				// An amount of 3 becomes 6. Set then finds the Present already created and keeps
				// it, so the doubled amount is shown and saved.
				continuousPresent.presentAmount *= 2;
			}
			if (totalPresent != null) {
				totalPresent.presentAmount *= 2;
			}
			// Each Present now has an id from the first Set, so this call goes to Update and not
			// Insert.
			Set(loginInfo);
		} else {
			videoGroup.SetActive(true);
		}
		SingletonMonoBehaviour<MyAnalyticsManager>.Instance.SendVideoComplete("login", result);
	}

	public void ButtonTwitter() {
		
		EasyShare.Tweet(" #英語物語 ", true, "ScreenFriend", "");
	}
	
	public void Set(ConfigurationManager.LoginInfo loginInfo) {
		this.loginInfo = loginInfo;
		continuousLoginDayText.text = loginInfo.continuousLoginDay + "";

		// A present type of 0 creates no Present. The insert or update at the end skips any
		// Present that was not created.
		if (loginInfo.continuousLoginPresentType != 0 && continuousPresent == null) {
			continuousPresent = new Present();
			continuousPresent.lv = 1;
			continuousPresent.reason = "連続ログインボーナス";
			continuousPresent.presentAmount = loginInfo.continuousLoginPresentAmount;
			continuousPresent.presentType = loginInfo.continuousLoginPresentType;
		}

		switch ((EnumPresentType)loginInfo.continuousLoginPresentType) {
		case EnumPresentType.Chocolate:
			continuousLoginPresentTypeText.text = "チョコレート";
			continuousLoginPresentUnitText.text = "こ ゲット!";
			// The amount text reads from the Present, not from loginInfo, so it shows the doubled
			// value after a video.
			continuousLoginPresentAmountText.text = continuousPresent.presentAmount + "";
			break;
		case EnumPresentType.Gold:
			continuousLoginPresentTypeText.text = "お金";
			continuousLoginPresentUnitText.text = "G ゲット!";
			continuousLoginPresentAmountText.text = continuousPresent.presentAmount + "";
			break;
		case EnumPresentType.Cookie:
			continuousLoginPresentTypeText.text = "クッキー";
			continuousLoginPresentUnitText.text = "こ ゲット!";
			continuousLoginPresentAmountText.text = continuousPresent.presentAmount + "";
			break;
		case EnumPresentType.Card:
			// For cards, the reward amount is passed to the card lookup, and the card's name is
			// shown without any amount text.
			continuousLoginPresentTypeText.text = CardDao.GetInst().Get(loginInfo.continuousLoginPresentAmount).name + "のカード";
			continuousLoginPresentUnitText.gameObject.SetActive(false);
			break;
		default:
			continuousLoginPresentTypeText.gameObject.SetActive(false);
			continuousLoginPresentUnitText.gameObject.SetActive(false);
			break;
		}

		totalLoginDayText.text = loginInfo.totalLoginDay + "";
		IxdaLixPlayerPrefs.SetInt("PK_CONNO", loginInfo.totalLoginDay);


		if (loginInfo.totalLoginPresentType != 0 && totalPresent == null) {
			totalPresent = new Present();
			totalPresent.lv = 1;
			totalPresent.reason = "通算ログインボーナス";
			totalPresent.presentAmount = loginInfo.totalLoginPresentAmount;
			totalPresent.presentType = loginInfo.totalLoginPresentType;
		}
		switch ((EnumPresentType)loginInfo.totalLoginPresentType) {
		case EnumPresentType.Chocolate:
			totalLoginPresentTypeText.text = "チョコレート";
			totalLoginPresentUnitText.text = "こ ゲット!";
			totalLoginPresentAmountText.text = totalPresent.presentAmount + "";
			break;
		case EnumPresentType.Gold:
			totalLoginPresentTypeText.text = "お金";
			totalLoginPresentUnitText.text = "G ゲット!";
			totalLoginPresentAmountText.text = totalPresent.presentAmount + "";
			break;
		case EnumPresentType.Cookie:
			totalLoginPresentTypeText.text = "クッキー";
			totalLoginPresentUnitText.text = "こ ゲット!";
			totalLoginPresentAmountText.text = totalPresent.presentAmount + "";
			break;
		case EnumPresentType.Card:
			totalLoginPresentTypeText.text = CardDao.GetInst().Get(loginInfo.totalLoginPresentAmount).name + "のカード";
			totalLoginPresentUnitText.gameObject.SetActive(false);
			break;
		default:
			totalLoginPresentTypeText.gameObject.SetActive(false);
			totalLoginPresentUnitText.gameObject.SetActive(false);
			break;
		}

		// An id of 0 marks a Present not yet stored. The id that Insert returns is kept so later
		// calls update the same row.
		if (continuousPresent != null && continuousPresent.id == 0) {
			continuousPresent.id = PresentDao.GetInst().Insert(continuousPresent);
		} else if (continuousPresent != null) {
			PresentDao.GetInst().Update(continuousPresent);
		}	

		if (totalPresent != null && totalPresent.id == 0) {
			totalPresent.id = PresentDao.GetInst().Insert(totalPresent);
		} else if (totalPresent != null) {
			PresentDao.GetInst().Update(totalPresent);
		}
	}

	public void BuyButton() {
		PurchaseManager.GetInst(this.gameObject).OpenPurchasePopUp("login_choco", "PopUpLoginBonusController");
	}
	
	public void ButtonOk() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);

		// One lottery ticket is granted only when the ad bonus setting is on, a purchase was made,
		// or the shrine ad removal was bought. In that case onFinish waits until the user answers
		// yes in the ad bonus dialog.
		if (IxdaLixUtil.GetBool("PRE_KEY_ADDSETTING", false) || PurchaseManager.didPurchase || GameFlagDao.GetInst().boughtShrineDeleteAd) {
			UserInfoDao.GetInst().ObtainLotteryTicket(1);

			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmAdBonus").GetComponent<ConfirmCommon>().onYes = delegate ()  {
				if (onFinish != null) {
					onFinish();
				}
			};
		} else {
			if (onFinish != null) {
				onFinish();
			}
		}
	}

	public void FinishBuy() {
		buyGroup.SetActive(false);
	}
	
	public void ButtonLegal() {
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("http://story-app.example/?p=618", this.gameObject, null);
	}

	
	private void Start() {
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseView("login_choco", "PopUpLoginBonusController");

		time = 0;

		videoFlag = false;
		if (SingletonMonoBehaviour<AdmobFacade>.Instance.NeedShowInterstitial()) {
			// The ad-setting dialog opens on its own only while its preference key has never been
			// stored.
			if (!IxdaLixPlayerPrefs.HasKey("PRE_KEY_ADDSETTING")) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmAdSetting").GetComponent<ConfirmAdSettingController>().onDone = delegate() {
					UpdateAdSetting();
				};
			}
			// The interstitial setting controls appear only when interstitials are needed and
			// nothing has been bought.
			if (PurchaseManager.didPurchase) {
				interstitialSetting.SetActive(false);
			} else {
				interstitialSetting.SetActive(true);
			}
		} else {
			interstitialSetting.SetActive(false);
		}
	}

	/// <summary>
	/// 広告フリー許可ダイアログ
	/// </summary>
	public void AdSettingButton () {
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmAdSetting").GetComponent<ConfirmAdSettingController>().onDone = delegate() {
			UpdateAdSetting();
		};
	}

	/// <summary>
	/// 広告フリーON／OFF表記
	/// </summary>
	private void UpdateAdSetting () {
		if (IxdaLixUtil.GetBool("PRE_KEY_ADDSETTING", false)) {
			adSettingText.text = "広告ボーナス設定（現在の状態:On)";
		} else {
			adSettingText.text = "広告ボーナス設定（現在の状態:OFF)";
		}
	}



	
	void Update() {
		time += Time.deltaTime;
		// Elapsed time accumulates each frame, and once it passes 5 seconds the trigger fires and
		// the count restarts.
		if (5 < time) {
			loginSaleLabelAnimator.SetTrigger("LoginSaleLabelAnim");
			time = 0;
		}
	}
	
}
