/*
 * Builds the report card and keeps the per-day statistics it reads. The static Save stamps
 * yesterday, records yesterday's word and grammar level numbers, raises the stored day counter and
 * pushes analytics. isNewDate compares yesterday against the day Save last stamped. On an
 * instance, Show starts StartAnim, which picks a layout from level changes, counts up the figures
 * with ShowGold, and has the graph controller load the last seven days before choosing a medal. It
 * ends with a comment looked up by yesterday's question count, and OkButton tears the card down
 * and restores the music StartAnim saved.
 */
using DG.Tweening;
using Fugaku;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReportCardController : MonoBehaviour
{
	/// <summary>
	/// Panel that StartAnim moves to y 1500, tweens to y 4000 over 2 s, and destroys once the
	/// count-ups begin.
	/// </summary>
	public GameObject force;

	public GameObject upGroup;

	public GameObject graphGroup;

	public GameObject commentGroup;

	public GameObject okButton;

	public GameObject shareButton;

	public Text mondaiText;

	public Text ruikeiText;

	public Text continueText;

	public Image bestMard;

	public Text wordLevelText;

	public Text gramaerLevelText;

	public ReportGraphController graphController;

	public TypefaceAnimator commentText;

	public Image piyokoImage;

	public GameObject continueObj;

	public GameObject ruikeiObj;

	public GameObject mondaiObj;

	public GameObject wordLevelObj;

	public GameObject grammerLevelObj;

	/// <summary>
	/// Stamped day as a yyyyMMdd integer; 0 means not yet read from PlayerPrefs, so isNewDate
	/// reloads it, and Save overwrites it.
	/// </summary>
	private static int savedDateCache;

	/// <summary>
	/// Milestone medal sprites, used only when yesterday's count is at least 10 but not a seven-day
	/// best; the highest threshold not above the count wins.
	/// </summary>
	public Sprite icon1000;

	public Sprite icon700;

	public Sprite icon500;

	public Sprite icon300;

	public Sprite icon200;

	public Sprite icon100;

	public Sprite icon50;

	public Sprite icon30;

	public Sprite icon10;

	/// <summary>
	/// Track that was playing before StartAnim switched to its own BGM; stays null until then.
	/// </summary>
	private string beforeBGM;

	/// <summary>
	/// Returns true when yesterday, as a yyyyMMdd number, is later than the stamped day. Save
	/// stamps yesterday, so the result is false for the rest of that day and true from the next day
	/// on. With no stored key the cache stays 0, any real date beats it, and the read repeats on
	/// every call.
	/// </summary>
	public static bool isNewDate()
	{
		if (ReportCardController.savedDateCache == 0)
		{
			ReportCardController.savedDateCache = IxdaLixPlayerPrefs.GetInt("PRE_KEY_LAST_DAY", 0);
			// A stored -1 is replaced by today's date, which keeps the result false until two days
			// later.
			if (ReportCardController.savedDateCache == -1)
			{
				ReportCardController.savedDateCache = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
				IxdaLixPlayerPrefs.SetInt("PRE_KEY_LAST_DAY", ReportCardController.savedDateCache);
			}
		}
		// yyyyMMdd integers sort in calendar order, so a plain comparison works across month and
		// year ends.
		int num = int.Parse(DateTime.Now.AddDays(-1.0).ToString("yyyyMMdd"));
		return num > ReportCardController.savedDateCache;
	}

	/// <summary>
	/// PK_CONNO serves as a day counter here: it is read, possibly seeded from older data, and
	/// written back one higher, and StartAnim later shows it. Every call also re-stamps yesterday
	/// so isNewDate turns false for the rest of today.
	/// </summary>
	public static void Save()
	{
		int dayCount = IxdaLixPlayerPrefs.GetInt("PK_CONNO", 0);
		// Zero means the counter was never set, so older per-day keys are migrated first: for each
		// login day, the keys suffixed with the short date string of the day i+1 days back are
		// copied into ReportModel and then deleted.
		if (dayCount == 0)
		{
			ConfigurationManager.LoginInfo loginInfo = new ConfigurationManager.LoginInfo();
			loginInfo = IxdaLixUtil.LoadModelFromPlayerPrefs<ConfigurationManager.LoginInfo>(loginInfo);
			dayCount = loginInfo.totalLoginDay;
			for (int i = 0; i < dayCount; i++)
			{
				string text = DateTime.Now.AddDays((double)(-(double)(i + 1))).ToShortDateString();
				int answerAmount = IxdaLixPlayerPrefs.GetInt("PRE_KEY_ANSWERAMOUNT" + text, -1);
				int factoryAmount = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_AMOUNT" + text, -1);
				// A day with neither key still gets a zero row; when only one of the two exists,
				// the other's -1 default becomes 0 through Mathf.Max.
				if (answerAmount == -1 && factoryAmount == -1)
				{
					ReportModel.Insert(i + 1, 0, 0);
				}
				else
				{
					ReportModel.Insert(i + 1, Mathf.Max(answerAmount, 0), Mathf.Max(factoryAmount, 0));
					if (answerAmount != -1)
					{
						IxdaLixPlayerPrefs.DeleteKey("PRE_KEY_ANSWERAMOUNT" + text);
					}
					if (factoryAmount != -1)
					{
						IxdaLixPlayerPrefs.DeleteKey("PRF_KEY_FOCTORY_AMOUNT" + text);
					}
				}
			}
			// Seeds the counter with the login-day total; when that total is above 0, later calls
			// skip the migration.
			IxdaLixPlayerPrefs.SetInt("PK_CONNO", dayCount);
		}
		ReportCardController.savedDateCache = int.Parse(DateTime.Now.AddDays(-1.0).ToString("yyyyMMdd"));
		IxdaLixPlayerPrefs.SetInt("PRE_KEY_LAST_DAY", ReportCardController.savedDateCache);
		int grammerAccuracyCount = GameFlagDao.GetInst().GetInt("PREF_KEY_GRAMMER_ACCURACY_COUNT", 0);
		int grammerLevelSetting = GameFlagDao.GetInst().GetInt("GrammerLevelSetting", 0);
		int wordAccuracyCount = GameFlagDao.GetInst().GetInt("PREF_KEY_WORD_ACCURACY_COUNT", 0);
		int wordLevelSetting = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0);
		// Level number = setting × 10 + accuracy count rounded down to a multiple of 5, + 5,
		// clamped to 0..79. Example: setting 2 and count 7 give 20 + 5 + 5 = 30, whose tens digit
		// 3 the graph shows as level name 4.
		int glNo = grammerLevelSetting * 10 + 5 * (grammerAccuracyCount / 5) + 5;
		int wlNo = wordLevelSetting * 10 + 5 * (wordAccuracyCount / 5) + 5;
		if (glNo > 79)
		{
			glNo = 79;
		}
		else if (glNo < 0)
		{
			glNo = 0;
		}
		if (wlNo > 79)
		{
			wlNo = 79;
		}
		else if (wlNo < 0)
		{
			wlNo = 0;
		}
		ReportModel.CheckYesterday();
		ReportModel.SetWlNo(wlNo);
		ReportModel.SetGlNo(glNo);
		// Counts today; this stored value is the continue figure StartAnim displays.
		dayCount++;
		IxdaLixPlayerPrefs.SetInt("PK_CONNO", dayCount);
		FirebaseAnalyticsWrapper101.SetUserProperty("PropatyWordLevel", wordLevelSetting);
		FirebaseAnalyticsWrapper101.SetUserProperty("PropatyGrammerLevel", grammerLevelSetting);
		FirebaseAnalyticsWrapper101.SetUserProperty("PropertyStorySetting", IxdaLixPlayerPrefs.GetInt("StorySetting", -1));
		FirebaseAnalyticsWrapper101.SetUserProperty("PropertyStoryLanguageSetting", IxdaLixPlayerPrefs.GetInt("StoryLanguageSetting", -1));
		FirebaseAnalyticsWrapper101.SetUserProperty("PropertyStorySpeakSetting", IxdaLixPlayerPrefs.GetInt("StorySpeakSetting", -1));
		FirebaseAnalyticsWrapper101.SetUserId(UserInfoDao.GetInst().userId);
		int clearUraCount = ProvinceDao.GetInst().GetClearUraCount();
		FirebaseAnalyticsWrapper101.SetUserProperty("UraClear", AnalyticsFacade.GetNumber(clearUraCount, new int[]
		{
			1,
			4,
			10,
			20,
			40
		}));
		// The reached stage number is cast to EnumProvince to look up that stage's area.
		int area = ProvinceDao.GetInst().Get((EnumProvince)ProvinceDao.GetInst().GetReachedStage()).area;
		FirebaseAnalyticsWrapper101.SetUserProperty("ReachArea", area);
		FirebaseAnalyticsWrapper101.SetUserProperty("PlayerLevel", AnalyticsFacade.GetNumber(UserInfoDao.GetInst().lv, new int[]
		{
			10,
			30,
			60,
			100,
			200
		}));
		int totalCard = GetCardRecordDao.GetInst().TotalCard();
		FirebaseAnalyticsWrapper101.SetUserProperty("CardAmount", AnalyticsFacade.GetNumber(totalCard, new int[]
		{
			30,
			100,
			200,
			500,
			1000
		}));
		int correctCount = QuestionStateDao.GetInst().GetCorrectCount(EnumCategory.All, 0, 0, EnumMark.All);
		FirebaseAnalyticsWrapper101.SetUserProperty("CorrectQuestion", AnalyticsFacade.GetNumber(correctCount, new int[]
		{
			100,
			500,
			1000,
			5000,
			10000,
			20000
		}));
		int totalQuestionNo = ReportModel.GetTotalQuestionNo();
		FirebaseAnalyticsWrapper101.SetUserProperty("TotalQuestion", AnalyticsFacade.GetNumber(totalQuestionNo, new int[]
		{
			100,
			500,
			1000,
			5000,
			10000,
			20000,
			100000
		}));
		// Average questions per day; dayCount is at least 1 after the increment, so the division cannot
		// be by zero.
		FirebaseAnalyticsWrapper101.SetUserProperty("AverageQuestion", AnalyticsFacade.GetNumber(totalQuestionNo / dayCount, new int[]
		{
			10,
			50,
			100,
			200,
			500
		}));
		FirebaseAnalyticsWrapper101.SetUserProperty("LoginDays", AnalyticsFacade.GetNumber(dayCount, new int[]
		{
			10,
			30,
			100,
			200,
			500,
			1000
		}));
		// Same prefix as the migrated dated keys, but read without a date suffix.
		int totalSnack = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_AMOUNT", 0);
		FirebaseAnalyticsWrapper101.SetUserProperty("TotalSnack", AnalyticsFacade.GetNumber(totalSnack, new int[]
		{
			1,
			100,
			1000,
			10000,
			100000
		}));
		int totalQuestClear = IxdaLixPlayerPrefs.GetInt("PRE_KEY_ACHIEVEMENT_TOTAL_BULK_REACH_AMOUNT", 0);
		FirebaseAnalyticsWrapper101.SetUserProperty("TotalQuestClear", AnalyticsFacade.GetNumber(totalQuestClear, new int[]
		{
			10,
			30,
			60,
			100,
			200
		}));
		int totalReviewNo = ReportModel.GetTotalReviewNo();
		FirebaseAnalyticsWrapper101.SetUserProperty("TotalReview", AnalyticsFacade.GetNumber(totalReviewNo, new int[]
		{
			1,
			100,
			1000,
			10000,
			100000
		}));
		bool anto = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ANTO", true);
		bool ende = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENDE", true);
		bool enjp = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENJP", true);
		bool jpen = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_JPEN", true);
		bool syno = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_SYNO", true);
		// Counts the enabled word-question categories, 0 to 5; each flag defaults to true, so an
		// unset profile reports 5.
		int wordDetail = 0;
		if (anto)
		{
			wordDetail++;
		}
		if (ende)
		{
			wordDetail++;
		}
		if (enjp)
		{
			wordDetail++;
		}
		if (jpen)
		{
			wordDetail++;
		}
		if (syno)
		{
			wordDetail++;
		}
		FirebaseAnalyticsWrapper101.SetUserProperty("WordDetail", wordDetail);
		int yesterdayQuestionNo = ReportModel.GetYesterdayQuestionNo();
		FirebaseAnalyticsWrapper101.EventCustomValue("EventYesterdayQuestion", yesterdayQuestionNo);
		int yesterdayFactoryNo = ReportModel.GetYesterdayFactoryNo();
		FirebaseAnalyticsWrapper101.EventCustomValue("EventYesterdaySnack", yesterdayFactoryNo);
		int yesterdayReviewNo = ReportModel.GetYesterdayReviewNo();
		FirebaseAnalyticsWrapper101.EventCustomValue("EventYesterdayReview", yesterdayReviewNo);
	}

	/// <summary>
	/// The coroutine starts first, yet zeroing the medal and level-row scales here still precedes
	/// its use of them: StartAnim touches neither before its first wait, and later scales them up
	/// only for the cases it picks.
	/// </summary>
	public void Show()
	{
		SingletonMonoBehaviour<AdmobFacade>.Instance.Hide();
		base.StartCoroutine(this.StartAnim());
		this.bestMard.transform.DOScale(Vector3.zero, 0f);
		this.wordLevelText.transform.parent.DOScaleY(0f, 0f);
		this.gramaerLevelText.transform.parent.DOScaleY(0f, 0f);
	}

	public void ShareButton()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayClick();
		// Shares the comment text that StartAnim filled in, with a fixed hashtag appended.
		EasyShare.Tweet(this.commentText.GetComponent<Text>().text + " #英語物語", true, "Report", string.Empty);
	}

	public void OkButton()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayClick();
		// Destroy takes effect at the end of the frame, so the lines below still run; unloading
		// and GC.Collect then free assets that are no longer referenced.
		UnityEngine.Object.Destroy(base.gameObject);
		Resources.UnloadUnusedAssets();
		GC.Collect();
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		// Null when StartAnim never reached the point where it saved the previous track.
		if (this.beforeBGM != null)
		{
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM(this.beforeBGM);
		}
	}

	/// <summary>
	/// Paces the whole card with WaitForSeconds. Layout and data come first, then the header,
	/// count-ups, medal, level rows, graph and comment, mostly half a second apart.
	/// </summary>
	private IEnumerator StartAnim()
	{
		bool needWordLevel = false;
		bool needGrammerLevel = false;
		this.shareButton.SetActive(false);
		this.okButton.SetActive(false);
		// Levels are compared by tens digit, so only a rise in tier counts. A drop or a move
		// within a tier shows nothing, and the labels name tier + 1.
		int yesterDayLevel = ReportModel.GetWordLevel(1) / 10;
		int ago2DayLevel = ReportModel.GetWordLevel(2) / 10;
		if (yesterDayLevel - ago2DayLevel > 0)
		{
			needWordLevel = true;
			this.wordLevelText.text = StudyFactory.word.GetLevelName(ago2DayLevel + 1) + "→" + StudyFactory.word.GetLevelName(yesterDayLevel + 1);
		}
		int yesterDayGLevel = ReportModel.GetGrammerLevel(1) / 10;
		int ago2DayGLevel = ReportModel.GetGrammerLevel(2) / 10;
		if (yesterDayGLevel - ago2DayGLevel > 0)
		{
			needGrammerLevel = true;
			this.gramaerLevelText.text = StudyFactory.grammer.GetLevelName(ago2DayGLevel + 1) + "→" + StudyFactory.grammer.GetLevelName(yesterDayGLevel + 1);
		}
		// Three layouts by how many level rows show. With both, each gets its own height. With
		// none, the rows are hidden and the rest are spaced wider. With one, both rows share y 418
		// and only the needed one stays active.
		if (needWordLevel && needGrammerLevel)
		{
			this.commentGroup.transform.localPosition = Vector3.zero;
			this.graphGroup.transform.localPosition = Vector3.zero;
			this.continueObj.transform.SetLocalPositionY(152f);
			this.ruikeiObj.transform.SetLocalPositionY(233f);
			this.mondaiObj.transform.SetLocalPositionY(312f);
			this.wordLevelObj.transform.SetLocalPositionY(436f);
			this.grammerLevelObj.transform.SetLocalPositionY(374.8f);
		}
		else if (!needWordLevel && !needGrammerLevel)
		{
			this.commentGroup.transform.SetLocalPositionY(15f);
			this.graphGroup.transform.SetLocalPositionY(29f);
			this.continueObj.transform.SetLocalPositionY(206f);
			this.ruikeiObj.transform.SetLocalPositionY(304f);
			this.mondaiObj.transform.SetLocalPositionY(404f);
			this.wordLevelObj.SetActive(false);
			this.grammerLevelObj.SetActive(false);
		}
		else
		{
			this.commentGroup.transform.SetLocalPositionY(13f);
			this.graphGroup.transform.SetLocalPositionY(13f);
			this.continueObj.transform.SetLocalPositionY(169f);
			this.ruikeiObj.transform.SetLocalPositionY(262f);
			this.mondaiObj.transform.SetLocalPositionY(350f);
			this.wordLevelObj.transform.SetLocalPositionY(418f);
			this.grammerLevelObj.transform.SetLocalPositionY(418f);
			this.wordLevelObj.SetActive(needWordLevel);
			this.grammerLevelObj.SetActive(needGrammerLevel);
		}
		int continueNo = IxdaLixPlayerPrefs.GetInt("PK_CONNO", 0);
		int mondaiNo = ReportModel.GetYesterdayQuestionNo();
		int ruikeiNo = ReportModel.GetTotalQuestionNo();
		FirebaseAnalyticsWrapper101.EventPostScore((long)mondaiNo, -1L, null);
		// Saved before switching tracks so OkButton can restore it.
		this.beforeBGM = SingletonMonoBehaviour<SoundManagerFacede>.Instance.soundName;
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("AfterBattle");
		this.force.transform.SetLocalPositionY(1500f);
		this.force.transform.DOLocalMoveY(4000f, 2f, false).SetEase(Ease.OutQuart);
		yield return new WaitForSeconds(0.5f);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxPlace");
		yield return new WaitForSeconds(1f);
		Image[] images = this.upGroup.transform.GetComponentsInChildren<Image>();
		int i = 0;
		while (i < images.Length)
		{
			images[i].DOFade(1f, 0.5f).SetEase(Ease.InQuad);
			i++;
		}
		yield return new WaitForSeconds(0.5f);
		this.shareButton.SetActive(true);
		this.okButton.SetActive(true);
		// The buttons appear before the count-ups finish; each ShowGold runs in its own coroutine,
		// started half a second after the previous one.
		base.StartCoroutine(this.ShowGold(this.mondaiText, mondaiNo));
		yield return new WaitForSeconds(0.5f);
		// By now 2.5 s of waits have passed, so the panel's 2 s tween is over; child mesh effects
		// are turned off and the panel removed.
		base.GetComponentInChildren<Deformer>().enabled = false;
		base.GetComponentInChildren<Subdivide>().enabled = false;
		UnityEngine.Object.Destroy(this.force);
		base.StartCoroutine(this.ShowGold(this.ruikeiText, ruikeiNo));
		yield return new WaitForSeconds(0.5f);
		base.StartCoroutine(this.ShowGold(this.continueText, continueNo));
		// Init must run before graphController.Show below, which reads the days it loads. It
		// returns true when no loaded day has more questions than yesterday; a best with at least
		// one question gets the medal as set in the scene. Otherwise, counts of 10 or more get a
		// milestone sprite, e.g. 350 picks icon300.
		if (this.graphController.Init(mondaiNo) && mondaiNo != 0)
		{
			yield return new WaitForSeconds(0.5f);
			this.bestMard.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
		}
		else if (mondaiNo >= 10)
		{
			yield return new WaitForSeconds(0.5f);
			this.bestMard.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
			if (mondaiNo >= 1000)
			{
				this.bestMard.sprite = this.icon1000;
			}
			else if (mondaiNo >= 700)
			{
				this.bestMard.sprite = this.icon700;
			}
			else if (mondaiNo >= 500)
			{
				this.bestMard.sprite = this.icon500;
			}
			else if (mondaiNo >= 300)
			{
				this.bestMard.sprite = this.icon300;
			}
			else if (mondaiNo >= 200)
			{
				this.bestMard.sprite = this.icon200;
			}
			else if (mondaiNo >= 100)
			{
				this.bestMard.sprite = this.icon100;
			}
			else if (mondaiNo >= 50)
			{
				this.bestMard.sprite = this.icon50;
			}
			else if (mondaiNo >= 30)
			{
				this.bestMard.sprite = this.icon30;
			}
			else if (mondaiNo >= 10)
			{
				this.bestMard.sprite = this.icon10;
			}
		}
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxCheer");
		if (needWordLevel)
		{
			yield return new WaitForSeconds(0.5f);
			this.wordLevelText.transform.parent.DOScaleY(1f, 0.5f);
		}
		if (needGrammerLevel)
		{
			yield return new WaitForSeconds(0.5f);
			this.gramaerLevelText.transform.parent.DOScaleY(1f, 0.5f);
		}
		yield return new WaitForSeconds(1f);
		images = this.graphGroup.transform.GetComponentsInChildren<Image>();
		int j = 0;
		while (j < images.Length)
		{
			images[j].DOFade(1f, 1f).SetEase(Ease.InQuad);
			j++;
		}
		yield return new WaitForSeconds(0.5f);
		base.StartCoroutine(this.graphController.Show());
		images = this.commentGroup.transform.GetComponentsInChildren<Image>();
		int l = 0;
		while (l < images.Length)
		{
			images[l].DOFade(1f, 0.5f).SetEase(Ease.InQuad);
			l++;
		}
		// Takes the first PiyoComment row whose min..max range holds yesterday's count; with no
		// row, a fixed error comment with the count appended and stamp 1 are used.
		List<PiyoComment> piyoList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<PiyoComment>("Select * From PiyoComment Where min <=" + mondaiNo + " and max >=" + mondaiNo);
		PiyoComment piyoIcon;
		if (piyoList.Count > 0)
		{
			piyoIcon = piyoList[0];
		}
		else
		{
			piyoIcon = new PiyoComment();
			piyoIcon.comment = "エラーが起きたっぴよ" + mondaiNo;
			piyoIcon.icon = 1;
		}
		this.commentText.GetComponent<Text>().text = piyoIcon.comment;
		this.commentText.Play();
		// Sprite path is built from the icon number, e.g. icon 3 loads Sprite/Stamp/Stamp3.
		this.piyokoImage.sprite = Resources.Load<Sprite>("Sprite/Stamp/Stamp" + piyoIcon.icon);
		SingletonMonoBehaviour<AdmobFacade>.Instance.Hide();
		yield break;
	}

	/// <summary>
	/// Counts the label up in 15 steps of ceil(amount / 15), 0.03 s apart, clamping overshoot, then
	/// writes the exact value. Example: 100 gives steps of 7, whose fifteenth sum 105 is shown as
	/// 100; 0 stays at 0 throughout.
	/// </summary>
	private IEnumerator ShowGold(Text targetText, int amount)
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
		int increasingGold = 0;
		int increaseAmount = Mathf.CeilToInt((float)amount / 15f);
		for (int i = 0; i < 15; i++)
		{
			increasingGold += increaseAmount;
			targetText.text = Mathf.Min(increasingGold, amount).ToString();
			yield return new WaitForSeconds(0.03f);
		}
		targetText.text = amount.ToString();
		yield break;
	}
}
