/*
 * Shows a review popup that steps through a list of stored question states one at a time, puts the
 * correct answer in a random one of four selection slots, scores the first tap and rewards gold
 * when the run ends. ShowList starts at the last id and ButtonNext steps backward; each step goes
 * through Show. SelectSelection then records the result, saves it via QuestionStateDao and reveals
 * the after-answer panel. The fields answer, isAfter, isCorrect and index carry state between
 * these calls, and isAfter turns later taps into dictionary lookups. ButtonFinish totals
 * correctCount, grants gold and, on confirmation, refreshes the review screen underneath.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpQuestionDetailForReviewController : MonoBehaviour,ISelectable {

	public TextMesh questionTextView;
	public BoxCollider questionBack;
	public TextMesh questionTitleTextView;
	public PartSelectionController[] selectionArray;

	public GameObject buttonSwitchJapanese;
	public GameObject buttonSwitchEnglish;

	public TextMesh resultDoubleText;
	public TextMesh resultCircleText;
	public TextMesh resultMissText;
	public TextMesh resultPassText;
	public TextMesh resultTimeOverText;
	
	private Question question;
	/// <summary>
	/// 0-based slot (0 to 3) that holds the correct answer; selection ids from the slot controllers
	/// are 1-based, hence the comparisons with answer + 1.
	/// </summary>
	private int answer;
	
	public GameObject afterAnswerGroup;
	/// <summary>
	/// False while waiting for an answer; the first tap sets it so that later taps open the
	/// dictionary and QuestionBack responds; ButtonNext clears it.
	/// </summary>
	private bool isAfter;
	
	private QuestionState testQuestionState;
	/// <summary>
	/// Result of the question on screen, added to correctCount only when ButtonNext or ButtonFinish
	/// leaves that question.
	/// </summary>
	private bool isCorrect;
	private EnumReviewType reviewType;
	
	/// <summary>
	/// Position in testQuestionStateList, counting down from the last element to 0.
	/// </summary>
	private int index;
	List<string> testQuestionStateList;
	private int correctCount;

	public TextMesh untilText;
	public GameObject selectionSound;

	// Use this for initialization
	void Start () {
		// The after-answer panel stays hidden until the first answer is given.
		afterAnswerGroup.SetActive(false);
	}

	/// <summary>
	/// Set by ShowList; ButtonFinish subtracts it to get the session length in seconds.
	/// </summary>
	private float timeStart;

	public void ShowList(List<string> testQuestionStateList,EnumReviewType reviewType){
		timeStart = Time.realtimeSinceStartup;
		this.testQuestionStateList = testQuestionStateList;
		// Starts from the end of the list, so the list must hold at least one id.
		index = testQuestionStateList.Count -1 ;
		
		Show(testQuestionStateList[index],reviewType);
	}

	public void Show(string testQuestionStateId, EnumReviewType reviewType){
		Show(QuestionStateDao.GetInst().Get(testQuestionStateId),reviewType);
	}

	public void Show(QuestionState testQuestionState, EnumReviewType reviewType)
	{
		this.reviewType = reviewType;
		this.testQuestionState = testQuestionState;
		
		question = testQuestionState.GetQuestion();
		
		// With the flag on (default true), the question is read aloud for categories 1 and 5
		// unless formId is 1, and for category 3 unless formId is 3.
		if (GameFlagDao.GetInst().GetFlag("SelectToggleTts", true))
		{
			if (((question.category == 1) || (question.category == 5)) && (question.formId != 1))
			{
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(question.question, null);
			}
			else if ((question.category == 3) && (question.formId != 3))
			{
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(question.question, null);
			}
		}

		this.questionTextView.text = question.question;
	untilText.text = string.Empty;
		if (question.IsCenter())
		{
			this.questionTextView.transform.SetLocalPositionX((float) 350);
			this.questionTextView.transform.SetLocalPositionY((float) 950);
			this.questionTextView.anchor = TextAnchor.MiddleCenter;
		}
		else
		{
			this.questionTextView.anchor = TextAnchor.UpperLeft;
			this.questionTextView.transform.SetLocalPositionX((float) 30);
			this.questionTextView.transform.SetLocalPositionY((float) 1030);
		}
		
		// Random.Range on ints excludes the max, giving 0 to 3. The other slots take misses 1, 2,
		// 3 in slot order: with answer = 1, slot 0 gets miss 1, slot 1 the answer, slot 2 miss 2
		// and slot 3 miss 3.
		answer = Random.Range(0, 4);
		int nowMissIndex = 1; // Index of 0 is always answer
		// The text is re-broken after it changes, and again in every Show* method.
		this.questionTextView.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak(null);
		
		questionTitleTextView.text = question.GetQuestionTitle();
		
		for (int i = 0; i < selectionArray.Length; i++)
		{
			PartSelectionController controller = selectionArray[i];
			controller.PartOf(gameObject);
			string selection;
			string sound;
			if (i == answer)
			{
				selection = question.answer;
				sound = question.soundAnswer;
				
			}
			else
			{
				selection = question.GetSelection(nowMissIndex);
				sound = question.GetSound(nowMissIndex);
				nowMissIndex++;
			}
			
			controller.Hide();
			// In category 1 or 5 with formId 2, slots show without their sound button and nothing
			// is spoken. In every other case each slot's sound is sent to TTS when the flag is on.
			if ((question.category == 1) && (question.formId == 2))
			{
				controller.Show(i + 1, selection, sound, false);
				controller.selectionSound.SetActive(false);
			}
			else if ((question.category == 5) && (question.formId == 2))
			{
				controller.Show(i + 1, selection, sound, false);
				controller.selectionSound.SetActive(false);
			}
			else
			{
				if (GameFlagDao.GetInst().GetFlag("SelectToggleTts", true))
				{
					SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(sound, null);
				}
				controller.Show(i + 1, selection, sound, false);
			}
		}
		
		// Each question starts with the Japanese switch button shown and the English one hidden.
		buttonSwitchJapanese.SetActive(true);
		buttonSwitchEnglish.SetActive(false);
		// The question sound button is hidden for these category/form pairs and when the question
		// text is null or only spaces.
		if(question.category == 3 && question.formId != 3)
		{
			selectionSound.SetActive(false);
		}
		else if(question.category == 1 && question.formId == 1)
		{
			selectionSound.SetActive(false);
		}
		else if(question.category == 5 && question.formId == 1)
		{
			selectionSound.SetActive(false);
		}
		else if(question.question == null || question.question.Replace(" ", string.Empty).Equals(string.Empty))
		{
			selectionSound.SetActive(false);
		}
		else
		{
			selectionSound.SetActive(true);
			
		}
	}
	#region Event handler
	public void SelectSelection(int id)
	{
		// The first tap scores; every later tap opens the dictionary for the tapped slot. Ids
		// below the answer map to that miss index and ids above it to id - 1: with answer = 2, id
		// 4 looks up GetSelection(3).
		if (!isAfter)
		{
			isAfter = true;
			if (id == answer + 1)
			{
				SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectCorrect", null);
				isCorrect = true;
				// Correct: the result is added and Reviewd is called with the review type of this
				// run.
				testQuestionState.AddResult(EnumQuizeResult.Correct);
				testQuestionState.Reviewd(reviewType);
			}
			else
			{
				testQuestionState.AddResult(EnumQuizeResult.Wrong);
				// Wrong: the review0/1/7 counters are zeroed and reviewTime is set to now in ticks
				// / 1,000,000, that is units of 100 ms, since a tick is 100 ns.
				testQuestionState.review0 = 0;
				testQuestionState.review1 = 0;
				testQuestionState.review7 = 0;
				testQuestionState.reviewTime = System.DateTime.Now.Ticks/1000000;
				SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectsWrong", null);
				isCorrect = false;
			}
			
			
			// Saved for both outcomes before the panel is shown.
			QuestionStateDao.GetInst().Put(testQuestionState);
			
			// Uses the same miss order as Show, so each slot gets the Japanese text of the string
			// it displayed.
			int nowMissIndex = 1;
			for (int i = 0; i < selectionArray.Length; ++i)
			{
				PartSelectionController controller = selectionArray[i];
				if (i == answer)
				{
					controller.ShowCorrectWithJp(question.answerJp);
					
					controller.noView.gameObject.SetActive(false);
					controller.selectionSound.SetActive(true);
				}
				else
				{
					controller.ShowWrongWithJp(question.GetSelectionJp(nowMissIndex));
					controller.noView.gameObject.SetActive(false);
					controller.selectionSound.SetActive(true);
					nowMissIndex++;
				}
			}
			
			// Speaks the answer's sound when "CurrentToggleTts" is on (default true).
			if (GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true))
			{
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(question.soundAnswer, null);
			}
			
			ShowAfterAnswer();
		}
		else
		{
			//辞書モード
			if (id == answer + 1)
			{
				//正解をタップした
				StudyLogic.OpenDictionary(question.answer,gameObject);
			}
			else if (id < answer + 1)
			{
				//回答より上の選択肢をタップした
				StudyLogic.OpenDictionary(question.GetSelection(id),gameObject);
			}
			else if (id > answer + 1)
			{
				//回答より下の選択肢杖タップした
				StudyLogic.OpenDictionary(question.GetSelection(id -1),gameObject);
			}
		}
	}
	
	public void ButtonNext()
	{
		// Stops any running speech before leaving the question.
		TTSManager.StopSpeach();
		
		
		// Decrements before checking: -1 means the list is exhausted. ButtonFinish then counts the
		// last result itself, so it is not counted here.
		index--;
		if(index == -1){
			ButtonFinish();
			return;
		}
		
		if(isCorrect){
			correctCount++;
		}
		
		for (int i = 0; i < selectionArray.Length; i++)
		{
			PartSelectionController controller = selectionArray[i];
			controller.Hide();
		}
		
		
		
		// Cleared before Show so the next question accepts an answer.
		isAfter = false;
		afterAnswerGroup.SetActive(false);
		Show(testQuestionStateList[index],reviewType);
	}
	
	public void ButtonFinish()
	{
		//最後の問題の結果も足す
		if(isCorrect){
			correctCount++;
		}
		
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		
		ConfirmCommon confirmController;
		// Gold is 500 per correct answer, times 1.5 (truncated) when boughtShrineMoreEx50 is set:
		// 3 correct gives 1500, or 2250.
		if(correctCount > 0){
			confirmController= SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("ConfirmReviewQuestionSuccess").GetComponent<ConfirmCommon>();
			int gold =(500 * correctCount);
			if(GameFlagDao.GetInst().boughtShrineMoreEx50)
				gold = (int)(((double)gold * 1.5));
			
			UserInfoDao.GetInst().ObtainGold(gold);
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("DetailReview", correctCount.ToString(), gold);
			confirmController.SetTitle(gold+"Gゲット！");
			
			// If the reward pref is set, a fixed note is shown. Otherwise the note shows 10 minus
			// PREF_KEY_REVIEW_SUCCESS_COUNT, e.g. a count of 4 shows 6.
			if(IxdaLixUtil.GetBool("PREF_KEY_GET_REVIEW_REWARD",false)){
				confirmController.SetNote("今日の復習ボーナスはもうゲット済みだよ。");
			}else{
				
				int reviewSuccessCount = IxdaLixPlayerPrefs.GetInt("PREF_KEY_REVIEW_SUCCESS_COUNT",0);
				confirmController.SetNote(string.Format("あと{0}問で復習ボーナスゲット！",(10 - reviewSuccessCount)));
			}
			
		}else{
			confirmController = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("ConfirmReviewQuestionFail").GetComponent<ConfirmCommon>();
		}
		
		// On yes, all popups close, the screen stack is popped and the revealed
		// ScreenStudyReviewController reloads its list, view and until text.
		confirmController.onYes = () =>
		{
			SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
			ScreenStudyReviewController screenStudyReviewController = SingletonMonoBehaviour<ScreenManager>.Instance.Pop().GetComponent<ScreenStudyReviewController>();
			screenStudyReviewController.UpdateList();
			
			screenStudyReviewController.UpdateView();
			
			screenStudyReviewController.UpdateUntilText();
		};
		
		// When onStudyplus is set, posts the correct count and the elapsed seconds since ShowList,
		// truncated to int, using the key pair chosen by GetOs.
		if(GameFlagDao.GetInst().onStudyplus){
			string message = correctCount + "問復習！";
			float seconds = Time.realtimeSinceStartup - timeStart;
			if(IxdaLixUtil.GetOs() == "android"){
				EasyStudyplusUtil.PostWithTime("YOUR_STUDYPLUS_ANDROID_CONSUMER_KEY","YOUR_STUDYPLUS_ANDROID_CONSUMER_SECRET",message,correctCount,(int)seconds);
			}else{
				EasyStudyplusUtil.PostWithTime("YOUR_STUDYPLUS_IOS_CONSUMER_KEY","YOUR_STUDYPLUS_IOS_CONSUMER_SECRET",message,correctCount,(int)seconds);
			}
		}
	}
	#endregion
	
	#region Private method
	
	private void ShowAfterAnswer()
	{
		
		afterAnswerGroup.SetActive(true);
		
		// These counts come from testQuestionState, which already includes the result that
		// SelectSelection added.
		resultDoubleText.text = testQuestionState.speedyCount + string.Empty;
		resultCircleText.text = testQuestionState.correctCount + string.Empty;
		resultMissText.text = testQuestionState.wrongCount + string.Empty;
		resultPassText.text = testQuestionState.passCount + string.Empty;
		resultTimeOverText.text = testQuestionState.timeoverCount + string.Empty;

		//あと10問で復習ボーナスゲット！
		//もらってたらちがう
		//今日も復習お疲れさま！
		bool rewardGotten = IxdaLixUtil.GetBool("PREF_KEY_GET_REVIEW_REWARD",false);
		// Same until-text rule as the note in ButtonFinish.
		if(rewardGotten){
			untilText.text = "今日も復習お疲れさま！";
		}else{
			int reviewSuccessCount = IxdaLixPlayerPrefs.GetInt("PREF_KEY_REVIEW_SUCCESS_COUNT",0);
			untilText.text = string.Format("あと{0}問で復習ボーナスゲット！",(10 - reviewSuccessCount));
		}

		SingletonMonoBehaviour<WebViewManager>.Instance.Enable();
		
		// The questionBack collider is enabled only for categories 1 and 5 with formId 2 to 4, and
		// for category 3 with formId 3.
		if (question.category == 1 || question.category == 5)
		{
			if (question.formId == 2 || question.formId ==3 || question.formId ==4 ){
				questionBack.enabled = true;
			}else{
				questionBack.enabled = false;
			}
		}
		else if (question.category == 3)
		{
			if(question.formId == 3)
			{
				questionBack.enabled = true;
			}else{
				questionBack.enabled = false;
			}
			
		}
		else
		{
			
			questionBack.enabled = false;
		}
	}


	
	#endregion
	
	#region Switch features
	/// <summary>
	/// The two switch handlers each hide their own button and show the other, so exactly one is
	/// visible.
	/// </summary>
	public void ButtonSwitchEnglish()
	{
		buttonSwitchJapanese.SetActive(true);
		buttonSwitchEnglish.SetActive(false);
		ShowEnglish();
	}
	
	public void ButtonSwitchPronunciation()
	{
		ShowPronunciation();
	}
	
	public void ButtonSwitchJapanese()
	{
		buttonSwitchJapanese.SetActive(false);
		buttonSwitchEnglish.SetActive(true);
		ShowJapanese();
	}
	
	
	private void ShowJapanese()
	{
		// Category 3 keeps the English question even in Japanese mode. Non-breaking spaces are
		// replaced with plain spaces, and a null source leaves the current text.
		if (question.category == 3)
		{
			if (question.question != null)
			{
				this.questionTextView.text = question.question.Replace('\u00A0', ' ');
			}
		}
		else
		{
			if (question.questionJp != null)
			{
				this.questionTextView.text = question.questionJp.Replace('\u00A0', ' ');
			}
		}
		this.questionTextView.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak(null);
		
	}
	
	private void ShowEnglish()
	{
		if (question.question != null)
		{
			this.questionTextView.text = question.question.Replace('\u00A0', ' ');
		}
		this.questionTextView.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak(null);
	}
	

	
	/// <summary>
	/// Shows all four slots again with pronunciation strings, using the same miss order, and passes
	/// true as the last Show argument where Show passes false.
	/// </summary>
	private void ShowPronunciation()
	{
		if (question.questionJp != null)
		{
			this.questionTextView.text = question.question.Replace('\u00A0', ' ');

		}
		
		this.questionTextView.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak(null);
		
		int nowMissIndex = 1; // Index of 0 is always answer
		for (int i = 0; i < selectionArray.Length; i++)
		{
			PartSelectionController controller = selectionArray[i];
			controller.PartOf(gameObject);
			
			if (i == answer)
			{
				controller.Show(i + 1, question.answerPronunciation.Replace('\u00A0', ' '), question.soundAnswer, true);
			}
			else
			{
				controller.Show(i + 1, question.GetSelectionPronunciation(nowMissIndex).Replace('\u00A0', ' '), question.GetSound(nowMissIndex), true);
				nowMissIndex++;
			}
		}
	}
	
	public void QuestionDetailButtonExplanation()
	{
		// With no explanation text, the popup state is saved and a category-specific factory opens
		// the segment detail; otherwise the ConfirmExplanation popup gets the question.
		if (string.IsNullOrEmpty(question.explanation))
		{
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
			StudyAbstractFactory factory = StudyFactory.CreateFactory((EnumCategory)question.category);
			factory.ShowPopUpSegmentDetail(question, false);
		}
		else
		{
			GameObject confirmObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmExplanation");
			confirmObject.GetSafeComponent<ConfirmExplanationController>().SetQuestion(question, false);
		}
	}

	public void SelectionSound()
	{
		// Current speech is stopped so the question sound does not overlap it.
		TTSManager.StopSpeach();
	   SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(question.soundQuestion, null);
	}
	
	#endregion

	//問題へのクレーム報告
	public void ReportButton(){
		// Builds a form query from the question text, the answer, the three misses,
		// category/testId/formId, the version code and the OS, escapes it with Uri.EscapeUriString
		// and opens it in the web view.
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("https://docs.google.com/forms/d/YOUR_FORM_ID/viewform?entry.994317421&entry.1754003484"
		                                                     + System.Uri.EscapeUriString("=質問_"+question.question+"_答え_"+question.answer+"_選択肢1_"+question.miss1+"_選択肢2_"+question.miss2+"_選択肢3_"+question.miss3+"&entry.1967020171="+question.category+"_"+question.testId+"_"+question.formId+"&entry.1597154619=Ver"+EasyBundleInfoUtil.GetVersionCode()+"_"+IxdaLixUtil.GetOs()),gameObject,null);
	}
	
	
	public void QuestionBack(){
		// Works only after answering and when the question text is non-empty.
		if(isAfter && !string.IsNullOrEmpty(questionTextView.text)){
			StudyLogic.OpenDictionary(questionTextView.text,gameObject);
		}
	}
}
