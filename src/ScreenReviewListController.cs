/*
 * Shows the answers of the last test as a paged list and, unless oneTime is set, records the
 * session. Each answer is saved one per frame, per-category accuracy may change the study level,
 * result counts are shown and an achievement counter is raised. Start builds questionStateList
 * once, and every other method pages through or reads that list. Close decides what comes next: in
 * battle it hands back to onFinish; otherwise it returns to the quest screen, shows an all-correct
 * notice, or opens a bonus screen for one randomly chosen missed question.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenReviewListController : MonoBehaviour, IClosable, ILogQuestionSelectable
{
	public TextMesh maxPageTextView; 
	public TextMesh nowPageTextView; 

	private List<QuestionState> questionStateList;
	private int nowPage = 1;
	private List<string> questionIdList = new List<string>();

	public IxdaLixPart[] questionArray = new IxdaLixPart[6];

	public GameObject nextButtonView;
	public GameObject backButtonView;
	public DelegateList.OnFinish onFinish;
	public bool oneTime;
	public GameObject closeButton;
	public GameObject reviewStartButton;
	public GameObject resultGroup;
	public TextMesh resultText;
	public TextMesh resultDoubleText;
	public TextMesh resultCircleText;
	public TextMesh resultMissText;
	public TextMesh resultPassText;
	public TextMesh resultTimeOverText;
	public bool onBattle;
	public bool canGetBonus = true;

	void Start ()
	{
		PerformanceManager.ChangeLowPerformance();

		questionStateList = TestStateHolder.GetQuestionStateListCopy();
		questionStateList.Reverse(); // 新しい回答順に並べ替え

		// Outside battle the list is regrouped by result, mistakes first: Wrong, Pass, TimeOver,
		// Correct, then DoubleCircle. Newest-first order is kept inside each group, and states
		// with any other value are dropped.
		if(!onBattle){			
			List<QuestionState> copyList = new List<QuestionState>();
			foreach(QuestionState state in questionStateList){
				if(state.state == (int)EnumQuizeResult.Wrong)copyList.Add(state);
			}
			foreach(QuestionState state in questionStateList){
				if(state.state == (int)EnumQuizeResult.Pass)copyList.Add(state);
			}
			foreach(QuestionState state in questionStateList){
				if(state.state == (int)EnumQuizeResult.TimeOver)copyList.Add(state);
			}
			foreach(QuestionState state in questionStateList){
				if(state.state == (int)EnumQuizeResult.Correct)copyList.Add(state);
			}
			foreach(QuestionState state in questionStateList){
				if(state.state == (int)EnumQuizeResult.DoubleCircle)copyList.Add(state);
			}
			questionStateList = copyList;
		}

		// questionIdList follows the final order of questionStateList.
		foreach(QuestionState state in questionStateList) {
			questionIdList.Add(state.id);
		}


		UpdateList();

		if(onBattle) {
			resultGroup.SetActive(false);
		}else {
			resultGroup.SetActive(true);
		}
		// In battle only the close button is shown; otherwise the review start button and the
		// result panel are shown.
		closeButton.SetActive(onBattle);
		reviewStartButton.SetActive(!onBattle);

		// With oneTime set, the list is only displayed: nothing is saved, counted, posted or
		// leveled.
		if(!oneTime){
			//保存する
			StartCoroutine(SaveQuestionState());

			// These arrays count answers by result, using the state as the index, so every state
			// must lie in 0 to 5. The word and grammar arrays count only those two categories.
			int[] stateArray = new int[6];
			int[] wordStateArray = new int[6];
			int[] grammerStateArray = new int[6];

			// The totals are floats so that the accuracy division below is not integer division.
			float wordNum = 0f;
			float grammerNum = 0f;
			foreach(QuestionState questionState in questionStateList){
				stateArray[questionState.state]++;
				if(questionState.category == (int)EnumCategory.Word){
					wordStateArray[questionState.state]++;
					wordNum++;
				}else if(questionState.category == (int)EnumCategory.Grammer){
					grammerStateArray[questionState.state]++;
					grammerNum++;
				}
			}

			// Levels change only when AutoLevelSetting is on. A session with no answers in a
			// category leaves that category's counter and level untouched.
			if(GameFlagDao.GetInst().GetFlag("AutoLevelSetting", false)){
				//レベル変動
				//単語
				if(wordNum != 0){
					// Accuracy counts DoubleCircle and Correct as right. For example, 9 right out
					// of 10 gives 0.9, which is not above 0.9, so the counter is left unchanged.
					float wordAccuracy = (wordStateArray[(int)EnumQuizeResult.DoubleCircle] + wordStateArray[(int)EnumQuizeResult.Correct]) / wordNum;
					// The stored counter is a streak: accuracy above 0.9 adds one, below 0.6
					// subtracts one, and anything in between keeps it.
					int wordAccuracyCount = GameFlagDao.GetInst().GetInt("PREF_KEY_WORD_ACCURACY_COUNT", 0);
					if(wordAccuracy > 0.9f){
						wordAccuracyCount++;
						// At +5 the level rises by one unless it would reach GetMaxLevel. After a
						// rise the counter resets to 0; at the cap it is held at 4, so the next
						// good session checks again.
						if(wordAccuracyCount >= 5){
							int levelSetting = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) + 1;
							if(levelSetting < new StudyWordFactory().GetMaxLevel()){
								GameFlagDao.GetInst().SetInt("WordLevelSetting", levelSetting);
								// The notice is queued on ConfirmManager rather than shown at
								// once. The lambda captures the new level and passes levelSetting
								// + 1 to GetLevelName.
								SingletonMonoBehaviour<ConfirmManager>.Instance.PutQueuedConfirm(()=>{
									SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChangeStudyLevelUp", true).GetComponent<ConfirmChangeStudyLevelController>().Set(
										"単語",
										StudyFactory.CreateFactory(EnumCategory.Word).GetLevelName(levelSetting + 1));
								});
								wordAccuracyCount = 0;
							}else{
								wordAccuracyCount = 4;
							}
						}						
					}else if(wordAccuracy < 0.6f){
						wordAccuracyCount--;
						// At -5 the level drops by one if it stays at 0 or above. At level 0 the
						// counter is held at -4 instead.
						if(wordAccuracyCount <= -5){
							int levelSetting = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) - 1;
							if(levelSetting >= 0){
								GameFlagDao.GetInst().SetInt("WordLevelSetting", levelSetting);
								SingletonMonoBehaviour<ConfirmManager>.Instance.PutQueuedConfirm(()=>{
									SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChangeStudyLevelDown", true).GetComponent<ConfirmChangeStudyLevelController>().Set(
										"単語",
										StudyFactory.CreateFactory(EnumCategory.Word).GetLevelName(levelSetting + 1));
								});
								wordAccuracyCount = 0;
							}else{
								wordAccuracyCount = -4;
							}
						}						
					}
					// The counter is saved for every session that has word answers, even when it
					// did not change.
					GameFlagDao.GetInst().SetInt("PREF_KEY_WORD_ACCURACY_COUNT", wordAccuracyCount);
				}

				//文法
				if(grammerNum != 0){
					// Grammar follows the same streak rules and thresholds as words, with its own
					// counter and level keys.
					float grammerAccuracy = (grammerStateArray[(int)EnumQuizeResult.DoubleCircle] + grammerStateArray[(int)EnumQuizeResult.Correct]) / grammerNum;
					int grammerAccuracyCount = GameFlagDao.GetInst().GetInt("PREF_KEY_GRAMMER_ACCURACY_COUNT", 0);
					if(grammerAccuracy > 0.9f){
						grammerAccuracyCount++;
						if(grammerAccuracyCount >= 5){
							int levelSetting = GameFlagDao.GetInst().GetInt("GrammerLevelSetting", 0) + 1;
							if(levelSetting < new StudyGrammerFactory().GetMaxLevel()){
								GameFlagDao.GetInst().SetInt("GrammerLevelSetting", levelSetting);
								SingletonMonoBehaviour<ConfirmManager>.Instance.PutQueuedConfirm(()=>{
									SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChangeStudyLevelUp", true).GetComponent<ConfirmChangeStudyLevelController>().Set(
										"文法",
										StudyFactory.CreateFactory(EnumCategory.Grammer).GetLevelName(levelSetting + 1));
								});
								grammerAccuracyCount = 0;
							}else{
								grammerAccuracyCount = 4;
							}
						}						
					}else if(grammerAccuracy < 0.6f){
						grammerAccuracyCount--;
						if(grammerAccuracyCount <= -5){
							int levelSetting = GameFlagDao.GetInst().GetInt("GrammerLevelSetting", 0) - 1;
							if(levelSetting >= 0){
								GameFlagDao.GetInst().SetInt("GrammerLevelSetting", levelSetting);
								SingletonMonoBehaviour<ConfirmManager>.Instance.PutQueuedConfirm(()=>{
									SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChangeStudyLevelDown", true).GetComponent<ConfirmChangeStudyLevelController>().Set(
										"文法",
										StudyFactory.CreateFactory(EnumCategory.Grammer).GetLevelName(levelSetting + 1));
								});
								grammerAccuracyCount = 0;
							}else{
								grammerAccuracyCount = -4;
							}
						}						
					}
					GameFlagDao.GetInst().SetInt("PREF_KEY_GRAMMER_ACCURACY_COUNT", grammerAccuracyCount);
				}
			}

			// "Correct" here again means DoubleCircle plus Correct, counted over every answer in
			// the list, not only word and grammar.
			resultText.text = string.Format("{0}問中{1}問正解", questionStateList.Count, stateArray[(int)EnumQuizeResult.DoubleCircle] + stateArray[(int)EnumQuizeResult.Correct]);
			
			AchievementStateDao.GetInst().CountUp((int)EnumAchievementId.Correct, stateArray[(int)EnumQuizeResult.DoubleCircle] + stateArray[(int)EnumQuizeResult.Correct]);
			resultDoubleText.text = ""+stateArray[(int)EnumQuizeResult.DoubleCircle];
			resultCircleText.text = ""+stateArray[(int)EnumQuizeResult.Correct];
			resultMissText.text = ""+stateArray[(int)EnumQuizeResult.Wrong];
			resultPassText.text = ""+stateArray[(int)EnumQuizeResult.Pass];
			resultTimeOverText.text = ""+stateArray[(int)EnumQuizeResult.TimeOver];

			// When enabled, the session text, answer count and duration are posted through
			// EasyStudyplusUtil, with one client pair for Android and another for every other OS.
			// The count comes from TestStateHolder's list, not from the regrouped list here.
			if(GameFlagDao.GetInst().onStudyplus){
				string postStudyplusText = TestStateHolder.GetStudyplusText();
				int durationTime = (int)TestStateHolder.GetDurationTime();
				if(IxdaLixUtil.GetOs() == "android"){
					EasyStudyplusUtil.PostWithTime("YOUR_STUDYPLUS_ANDROID_CLIENT_ID", "YOUR_STUDYPLUS_ANDROID_CLIENT_SECRET", postStudyplusText, TestStateHolder.GetQuestionStateList().Count, durationTime);	
				}else{
					EasyStudyplusUtil.PostWithTime("YOUR_STUDYPLUS_IOS_CLIENT_ID", "YOUR_STUDYPLUS_IOS_CLIENT_SECRET", postStudyplusText, TestStateHolder.GetQuestionStateList().Count, durationTime);	
				}
			}

			FriendUtil.Login();
		}
	}

	/// <summary>
	/// Yields before each put, so one answer is written per frame and the first write happens a
	/// frame after Start. An empty list writes nothing.
	/// </summary>
	public IEnumerator SaveQuestionState()
	{
		foreach(QuestionState questionState in questionStateList){
			yield return null;	
			QuestionStateDao.GetInst().Put(questionState);
		}
	}

	public void ReviewStartButton()
	{
		Close();	
	}

	public void Close()
	{
		// In battle, onFinish takes over if it is set; otherwise this screen dismisses itself.
		if(onBattle){
			if(onFinish != null){
				onFinish();
			}else{
				SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(gameObject);		
			}
		}else{
			// When no bonus is allowed, it goes straight to the quest screen and onFinish is not
			// called.
			if(!canGetBonus){
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, true);
			}else{
				// Bonus candidates are all answers that were neither DoubleCircle nor Correct.
				List<QuestionState> filteredList = new List<QuestionState>();
				foreach(QuestionState state in questionStateList){
					if((EnumQuizeResult)state.state == EnumQuizeResult.DoubleCircle || (EnumQuizeResult)state.state == EnumQuizeResult.Correct){
						//なにもしない
					}else{
						filteredList.Add(state);
					}
				}
				// With no misses, the all-correct notice runs onFinish when it finishes, or falls
				// back to the quest screen if onFinish is not set.
				if(filteredList.Count == 0){
					SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmBonusAllCorrect").GetComponent<ConfirmBonusAllCorrectController>().onFinish = ()=>{
						if(onFinish != null){
							onFinish();
						}else{
							SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, true);
						}
					};
				}else{
					// One missed answer is picked at random and passed to the bonus screen
					// together with onFinish.
					var randomElement = new System.Random();
					QuestionState bonusTestId = filteredList[randomElement.Next(filteredList.Count)];
					SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenReviewBonus", screen =>{
						screen.GetSafeComponent<ScreenReviewBonusController>().SetTestId(bonusTestId);
						screen.GetSafeComponent<ScreenReviewBonusController>().onFinish = onFinish;
					});
				}
			}
		}
	}

	private void UpdateList()
	{
		// Page count is a ceiling division; for example, 13 answers in 6 rows gives (13-1)/6+1 =
		// 3. An empty list gives 1 page.
		int totalPageNum = (questionStateList.Count-1)/questionArray.Length+1;
		maxPageTextView.text= ""+totalPageNum;
		nowPageTextView.text = nowPage+"";
		if(nowPage <= 1){
			backButtonView.gameObject.SetActive(false);
		}else{
			backButtonView.gameObject.SetActive(true);
		}
		// Next is hidden only on the exact last page, and Back on page 1 or below. ButtonBack and
		// ButtonNext do no range check of their own, so these hidden buttons are what keep nowPage
		// between 1 and totalPageNum.
		if(nowPage == totalPageNum){
			nextButtonView.gameObject.SetActive(false);
		}else{
			nextButtonView.gameObject.SetActive(true);
		}

		for (int i = 0;i < questionArray.Length ; i++){
			GameObject row = questionArray[i].part;
			int index = i +(nowPage-1)*questionArray.Length;
			if(index >= questionStateList.Count){
				row.SetActive(false);
			}else{
				row.SetActive(true);
				// The question is looked up in TestStateHolder first and taken from the answer
				// state itself only if that lookup returns null.
				Question question = TestStateHolder.GetQuestion(questionStateList[index].id);
				if(question == null)
					question = questionStateList[index].GetQuestion();
				// Rows get the absolute list index, which comes back through SelectQuestion and
				// OnReturn.
				row.GetComponent<PartQuestionRecordController>().Show(index, questionStateList[index], question);
			}
		}
	}

	public void SelectQuestion(int indexNo)
	{
		// The screen stack is saved before the detail popup opens, and OnReturn pops it, so the
		// two calls must stay paired.
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpQuestionDetail", 1);
		popUp.GetComponent<PopUpQuestionDetailController>().Show(indexNo, questionStateList, OnReturn);
	}

	public void OnReturn (int index) {
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
		if(gameObject != null)
			gameObject.SetActive(true); //画面のテンポが悪いので同期して表示させる
		// Returns to the page holding the last viewed question; for example, index 7 with 6 rows
		// is page 2.
		nowPage = (index / questionArray.Length) + 1;
		UpdateList();
	}

	public void ButtonBack()
	{
		nowPage--;
		UpdateList();
	}

	public void ButtonNext()
	{
		nowPage++;
		UpdateList();
	}

}
