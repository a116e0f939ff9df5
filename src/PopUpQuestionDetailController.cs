/*
 * Shows a question popup that pages through a list of questions, with the question text, the
 * answer and three wrong choices, their result counts and the star, master and review flags. A
 * Show overload fills either an id list or a state list, and UpdateView reads the entry at index
 * from whichever is set, preferring the id list when it has entries. The toggles save the state at
 * once. Back, or stepping past either end, dismisses the popup, disables the web view and passes
 * the current index to onReturn. The switch buttons swap the texts between English, Japanese and,
 * for category 3, pronunciation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PopUpQuestionDetailController : MonoBehaviour, IBackable
{
		public TextMesh questionTextView;

		public BoxCollider questionBack;

		public TextMesh questionTitleTextView;

		public TextMesh answerTextView;

		public TextMesh miss1TextView;

		public TextMesh miss2TextView;

		public TextMesh miss3TextView;

		public TextMesh levelText;

		public GameObject buttonSwitchJapanese;

		public GameObject buttonSwitchEnglish;

		public GameObject buttonSwitchPronunciation;

		public GameObject explanationButton;

		public Action<int> onReturn;

		public TextMesh resultDoubleText;

		public TextMesh resultCircleText;

		public TextMesh resultMissText;

		public TextMesh resultPassText;

		public TextMesh resultTimeOverText;

		public Question question;

		public QuestionState state;

		public TextMesh timeText;

		public SpriteRenderer masterToggle;

		public SpriteRenderer starToggle;

		public SpriteRenderer reviewToggle;

		public Sprite toggleOn;

		public Sprite toggleOff;

		private int index;

		public GameObject reportButton;

		public TextMesh categoryText;

		public GameObject selectionSound;

		/// <summary>
		/// One of two possible sources: UpdateView uses this list whenever it has entries, and
		/// questionStateList otherwise.
		/// </summary>
		private List<string> questionIdList = new List<string>();

		private List<QuestionState> questionStateList = new List<QuestionState>();

		/// <summary>
		/// Flips the star flag, updates its sprite and saves the state at once; MasterToggle and
		/// ReviewToggle do the same for their own flags.
		/// </summary>
		public void StarToggle()
		{
				if (this.state.starFlag == 1) {
						this.state.starFlag = 0;
						this.starToggle.sprite = this.toggleOff;
				} else {
						this.state.starFlag = 1;
						this.starToggle.sprite = this.toggleOn;
				}
				QuestionStateDao.GetInst().Put(this.state);
		}

		public void MasterToggle()
		{
				if (this.state.masterFlag == 1) {
						this.state.masterFlag = 0;
						this.masterToggle.sprite = this.toggleOff;
				} else {
						this.state.masterFlag = 1;
						this.masterToggle.sprite = this.toggleOn;
				}
				QuestionStateDao.GetInst().Put(this.state);
		}

		public void ReviewToggle()
		{
				if (this.state.reviewFlag == 1) {
						this.state.reviewFlag = 0;
						this.reviewToggle.sprite = this.toggleOff;
				} else {
						this.state.reviewFlag = 1;
						this.reviewToggle.sprite = this.toggleOn;
				}
				QuestionStateDao.GetInst().Put(this.state);
		}

		/// <summary>
		/// Appends id to questionIdList instead of replacing it, so index is read against the whole
		/// accumulated list.
		/// </summary>
		public void Show(int index, string id, Action<int> onReturn)
		{
				this.index = index;
				this.questionIdList.Add(id);
				this.onReturn = onReturn;
				this.UpdateView();
		}

		public void Show(int index, List<string> questionIdList, Action<int> onReturn)
		{
				this.index = index;
				this.questionIdList = questionIdList;
				this.onReturn = onReturn;
				this.UpdateView();
		}

		/// <summary>
		/// Takes effect only while questionIdList is empty, because UpdateView checks the id list
		/// first.
		/// </summary>
		public void Show(int index, List<QuestionState> questionStateList, Action<int> onReturn)
		{
				this.index = index;
				this.questionStateList = questionStateList;
				this.onReturn = onReturn;
				this.UpdateView();
		}

		public void UpdateView()
		{
				// Id list entries are fetched from storage on each view, while state list entries
				// are used as given.
				if (this.questionIdList.Count != 0) {
						this.state = QuestionStateDao.GetInst().Get(this.questionIdList [this.index]);
				} else {
						this.state = this.questionStateList [this.index];
				}
				this.question = this.state.GetQuestion();
				this.questionTextView.text = this.question.question;
				// The question-text collider, which lets QuestionBack open a dictionary, is on
				// only for forms 2 to 4 of category 1 and for form 3 of category 3.
				if (this.question.category == 1) {
						if (this.question.formId == 2 || this.question.formId == 3 || this.question.formId == 4) {
								this.questionBack.enabled = true;
						} else {
								this.questionBack.enabled = false;
						}
				} else if (this.question.category == 3 && this.question.formId == 3) {
						this.questionBack.enabled = true;
				} else {
						this.questionBack.enabled = false;
				}

				// Centered questions sit at x 350 and others at x 30 with left alignment, both at
				// y 1000; AutoBreak then rewraps the text.
				if (this.question.IsCenter()) {
						this.questionTextView.transform.SetLocalPositionX(350);
						this.questionTextView.transform.SetLocalPositionY(1000);
						this.questionTextView.anchor = TextAnchor.MiddleCenter;
						this.questionTextView.alignment = TextAlignment.Center;
				} else {
						this.questionTextView.transform.SetLocalPositionX(30);
						this.questionTextView.transform.SetLocalPositionY(1000);
						this.questionTextView.anchor = TextAnchor.MiddleLeft;
						this.questionTextView.alignment = TextAlignment.Left;
				}
				this.questionTextView.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
				// Non-breaking spaces become ordinary spaces in every displayed choice;
				// ShowJapanese, ShowEnglish and ShowPronunciation apply the same replacement.
				this.questionTitleTextView.text = this.question.GetQuestionTitle().Replace('\u00a0', ' ');
				this.answerTextView.text = this.question.answer.Replace('\u00a0', ' ');
				this.miss1TextView.text = this.question.miss1.Replace('\u00a0', ' ');
				this.miss2TextView.text = this.question.miss2.Replace('\u00a0', ' ');
				this.miss3TextView.text = this.question.miss3.Replace('\u00a0', ' ');

				this.resultDoubleText.text = state.speedyCount + string.Empty;
				this.resultCircleText.text = state.correctCount + string.Empty;
				this.resultMissText.text = state.wrongCount + string.Empty;
				this.resultPassText.text = state.passCount + string.Empty;
				this.resultTimeOverText.text = state.timeoverCount + string.Empty;

				// Enabled while the popup is shown; Back disables it again.
				SingletonMonoBehaviour<WebViewManager>.Instance.Enable();

				if (this.state.starFlag == 1) {
						this.starToggle.sprite = this.toggleOn;
				} else {
						this.starToggle.sprite = this.toggleOff;
				}

				if (this.state.masterFlag == 1) {
						this.masterToggle.sprite = this.toggleOn;
				} else {
						this.masterToggle.sprite = this.toggleOff;
				}

				if (this.state.reviewFlag == 1) {
						this.reviewToggle.sprite = this.toggleOn;
				} else {
						this.reviewToggle.sprite = this.toggleOff;
				}
				this.timeText.text = MyConst.GetTimeName(this.state.time);

				// The factory is chosen by casting the numeric category to EnumCategory, so the
				// question's category number must match that enum.
				this.levelText.text = StudyFactory.CreateFactory((EnumCategory)this.question.category).GetLevelName(this.question.levelId);
				this.categoryText.text = StudyFactory.CreateFactory((EnumCategory)this.question.category).GetCategoryName();

				// Category 3 starts with the pronunciation button. Other categories keep whatever
				// switch buttons are already active here, and BackButton and NextButton reset
				// them.
				if (this.question.category == 3) {
						this.buttonSwitchJapanese.SetActive(false);
						this.buttonSwitchPronunciation.SetActive(true);
						this.buttonSwitchEnglish.SetActive(false);
				}
				if (this.question.category == 1) {
						this.explanationButton.SetActive(false);
				} else {
						this.explanationButton.SetActive(true);
				}

				// The question sound button is hidden for category 3 except form 3, for form 1 of
				// categories 1 and 5, and when the question is null or only spaces. For example, a
				// question of "  " is empty once spaces are removed, so the button is hidden.
				if (this.question.category == 3 && this.question.formId != 3) {
						this.selectionSound.SetActive(false);
				} else if (this.question.category == 1 && this.question.formId == 1) {
						this.selectionSound.SetActive(false);
				} else if (this.question.category == 5 && this.question.formId == 1) {
						this.selectionSound.SetActive(false);
				} else if (this.question.question == null || this.question.question.Replace(" ", string.Empty) == string.Empty) {
						this.selectionSound.SetActive(false);
				} else {
						this.selectionSound.SetActive(true);
				}
		}

		/// <summary>
		/// Dismisses before invoking onReturn, so the caller redraws with the index the user ended
		/// on.
		/// </summary>
		public void Back()
		{
				SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
				SingletonMonoBehaviour<WebViewManager>.Instance.Disable();
				this.onReturn.Invoke(this.index);
		}

		public void BackButton()
		{
				// At the first question, going back closes the popup instead of wrapping around.
				if (this.index == 0) {
						this.ReturnButton();
				} else {
						this.index--;
						this.UpdateView();
						if (this.question.category == 3) {
								this.buttonSwitchJapanese.SetActive(false);
								this.buttonSwitchPronunciation.SetActive(true);
								this.buttonSwitchEnglish.SetActive(false);
						} else {
								this.buttonSwitchJapanese.SetActive(true);
								this.buttonSwitchPronunciation.SetActive(false);
								this.buttonSwitchEnglish.SetActive(false);
						}
				}
		}

		public void ReturnButton()
		{
				this.Back();
		}

		public void NextButton()
		{
				int num = 0;
				if (this.questionIdList.Count != 0) {
						num = this.questionIdList.Count;
				} else {
						num = this.questionStateList.Count;
				}
				// The count comes from the same list UpdateView reads; at the last index, Next
				// closes the popup.
				if (this.index == num - 1) {
						this.ReturnButton();
				} else {
						this.index++;
						this.UpdateView();
						if (this.question.category == 3) {
								this.buttonSwitchJapanese.SetActive(false);
								this.buttonSwitchPronunciation.SetActive(true);
								this.buttonSwitchEnglish.SetActive(false);
						} else {
								this.buttonSwitchJapanese.SetActive(true);
								this.buttonSwitchPronunciation.SetActive(false);
								this.buttonSwitchEnglish.SetActive(false);
						}
				}
		}

		/// <summary>
		/// The buttons cycle the displayed language. Category 3 goes from English to pronunciation
		/// to Japanese and back to English, and other categories alternate between English and
		/// Japanese. Each handler shows the button for the next step and then rewrites the texts.
		/// </summary>
		public void ButtonSwitchEnglish()
		{
				if (this.question.category == 3) {
						this.buttonSwitchJapanese.SetActive(false);
						this.buttonSwitchPronunciation.SetActive(true);
						this.buttonSwitchEnglish.SetActive(false);
				} else {
						this.buttonSwitchJapanese.SetActive(true);
						this.buttonSwitchPronunciation.SetActive(false);
						this.buttonSwitchEnglish.SetActive(false);
				}
				this.ShowEnglish();
		}

		public void ButtonSwitchPronunciation()
		{
				this.buttonSwitchJapanese.SetActive(true);
				this.buttonSwitchPronunciation.SetActive(false);
				this.buttonSwitchEnglish.SetActive(false);
				this.ShowPronunciation();
		}

		public void ButtonSwitchJapanese()
		{
				this.buttonSwitchJapanese.SetActive(false);
				this.buttonSwitchPronunciation.SetActive(false);
				this.buttonSwitchEnglish.SetActive(true);
				this.ShowJapanese();
		}

		private void ShowJapanese()
		{
				// Category 3, and forms 1 and 2 of categories 1 and 5, keep the English question
				// and switch only the choices; other questions use questionJp when it is set.
				if (this.question.category == 3) {
						if (this.question.question != null) {
								this.questionTextView.text = this.question.question.Replace('\u00a0', ' ');
						}
				} else if (this.question.category == 1 || this.question.category == 5) {
						if (this.question.formId == 1 || this.question.formId == 2) {
								this.questionTextView.text = this.question.question.Replace('\u00a0', ' ');
						} else {
								this.questionTextView.text = this.question.questionJp.Replace('\u00a0', ' ');
						}
				} else if (this.question.questionJp != null) {
						this.questionTextView.text = this.question.questionJp.Replace('\u00a0', ' ');
				}

				this.answerTextView.text = this.question.answerJp.Replace('\u00a0', ' ');
				this.miss1TextView.text = this.question.miss1Jp.Replace('\u00a0', ' ');
				this.miss2TextView.text = this.question.miss2Jp.Replace('\u00a0', ' ');
				this.miss3TextView.text = this.question.miss3Jp.Replace('\u00a0', ' ');
				this.questionTextView.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		}

		private void ShowEnglish()
		{
				// Restores the English question and choices. Outside forms 1 and 2 of categories 1
				// and 5, a null question leaves the current question text in place.
				if (this.question.category == 1 || this.question.category == 5) {
						if (this.question.formId == 1 || this.question.formId == 2) {
								this.questionTextView.text = this.question.question.Replace('\u00a0', ' ');
						} else if (this.question.question != null) {
								this.questionTextView.text = this.question.question.Replace('\u00a0', ' ');
						}
				} else if (this.question.question != null) {
						this.questionTextView.text = this.question.question.Replace('\u00a0', ' ');
				}

				this.answerTextView.text = this.question.answer.Replace('\u00a0', ' ');
				this.miss1TextView.text = this.question.miss1.Replace('\u00a0', ' ');
				this.miss2TextView.text = this.question.miss2.Replace('\u00a0', ' ');
				this.miss3TextView.text = this.question.miss3.Replace('\u00a0', ' ');
				this.questionTextView.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		}

		private void ShowPronunciation()
		{
				// The question keeps its English text; only the four choices switch to their
				// pronunciation strings.
				if (this.question.question != null) {
						this.questionTextView.text = this.question.question.Replace('\u00a0', ' ');
				}
				this.answerTextView.text = this.question.answerPronunciation.Replace('\u00a0', ' ');
				this.miss1TextView.text = this.question.miss1Pronunciation.Replace('\u00a0', ' ');
				this.miss2TextView.text = this.question.miss2Pronunciation.Replace('\u00a0', ' ');
				this.miss3TextView.text = this.question.miss3Pronunciation.Replace('\u00a0', ' ');
				this.questionTextView.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		}

		public void QuestionBack()
		{
				// Looks up whatever text is shown at the moment, which may be the English or the
				// Japanese version depending on the last switch.
				if (!string.IsNullOrEmpty(this.questionTextView.text)) {
						StudyLogic.OpenDictionary(this.questionTextView.text, base.gameObject);
				}
		}

		public void QuestionDetailButtonExplanation()
		{
				// With no written explanation, the popup state is saved and the category's factory
				// shows the segment detail for this question; otherwise a confirm dialog shows the
				// explanation.
				if (string.IsNullOrEmpty(this.question.explanation)) {
						SingletonMonoBehaviour<PopUpManager>.Instance.Save();
						StudyAbstractFactory studyAbstractFactory = StudyFactory.CreateFactory((EnumCategory)this.question.category);
						studyAbstractFactory.ShowPopUpSegmentDetail(this.question, false);
				} else {
						GameObject gameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmExplanation", false);
						gameObject.GetSafeComponent<ConfirmExplanationController>().SetQuestion(this.question, false);
				}
		}

		/// <summary>
		/// These four open the dictionary on a choice's sound text; the Sound handlers below stop
		/// any current speech and then send the same text to speech.
		/// </summary>
		public void PartSelectionAnswer()
		{
				StudyLogic.OpenDictionary(this.question.soundAnswer, base.gameObject);
		}

		public void PartSelectionMiss1()
		{
				StudyLogic.OpenDictionary(this.question.soundMiss1, base.gameObject);
		}

		public void PartSelectionMiss2()
		{
				StudyLogic.OpenDictionary(this.question.soundMiss2, base.gameObject);
		}

		public void PartSelectionMiss3()
		{
				StudyLogic.OpenDictionary(this.question.soundMiss3, base.gameObject);
		}

		public void SelectionAnswerSound()
		{
				TTSManager.StopSpeach();
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.question.soundAnswer, null, 1f);
		}

		public void SelectionMiss1Sound()
		{
				TTSManager.StopSpeach();
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.question.soundMiss1, null, 1f);
		}

		public void SelectionMiss2Sound()
		{
				TTSManager.StopSpeach();
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.question.soundMiss2, null, 1f);
		}

		public void SelectionMiss3Sound()
		{
				TTSManager.StopSpeach();
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.question.soundMiss3, null, 1f);
		}

		public void SelectionSound()
		{
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.question.soundQuestion, null, 1f);
		}

		/// <summary>
		/// Builds a report address whose query carries the question, the answer, the three wrong
		/// choices, the category, test and form ids, the app version and the OS. It escapes the
		/// query, logs the result and opens it in the web view.
		/// </summary>
		public void ReportButton()
		{
				string url = "https://docs.google.com/forms/d/REPORT_FORM_ID/viewform?entry.994317421&entry.1754003484" + Uri.EscapeUriString(string.Concat(new object[]
				{
						"=質問_",
						this.question.question,
						"_答え_",
						this.question.answer,
						"_選択肢1_",
						this.question.miss1,
						"_選択肢2_",
						this.question.miss2,
						"_選択肢3_",
						this.question.miss3,
						"&entry.1967020171=",
						this.question.category,
						"_",
						this.question.testId,
						"_",
						this.question.formId,
						"&entry.1597154619=Ver",
						EasyBundleInfoUtil.GetVersionCode(),
						"_",
						IxdaLixUtil.GetOs()
				}));
				Debug.Log("url" + url);
				SingletonMonoBehaviour<WebViewManager>.Instance.Show(url, base.gameObject, null);
		}
}
