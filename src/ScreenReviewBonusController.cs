/*
 * Runs one timed four-choice question with a 30-second limit. SetTestId must be called first: it
 * shows the question, may read it aloud, starts the timer and places the correct answer in a
 * random slot among three distractors. Update shrinks the time gauge until either SelectSelection
 * or OnTimeOver ends the round. Both reveal the answers and play an effect whose finish calls
 * OnShowResultFinished, which shows a success or failure confirm and then runs onFinish, or
 * returns to the quest screen when onFinish is null.
 */
using UnityEngine;

public class ScreenReviewBonusController : MonoBehaviour , ISelectable {

	public IxdaLixPart anchorTweet;
	public QuestionController question;
	public QuestionTitleController questionTitle;
	public GameObject[] selectionAnchor;	
	public int answer;
	public int selectedNo;
	public Genre nowGenre;
	public int exploreCount;
	public GameObject timeGage;
	Question test;
	float starttime;
	/// <summary>
	/// The gauge's full X scale is gageMax. At 15 s elapsed it is 285 × (30 − 15) / 30 = 142.5.
	/// </summary>
	float timeMax = 30f;
	float gageMax = 285;
	public bool inTime;
	float time;
	public DelegateList.OnFinish onFinish = null;

	public float timeForShowResult = 2f;
		
	// Update is called once per frame
	void Update () {

		// inTime is cleared by both ending paths, so OnTimeOver fires only once per round.
		if (inTime) {
			timeGage.transform.SetLocalScaleX(gageMax*(timeMax - GetElapsedTime () ) / timeMax);
			if (GetElapsedTime () > timeMax) {
				OnTimeOver ();
			}
		}	
	}

	float GetElapsedTime () {
		return Time.time - starttime;
	}

	public void SetTestId(QuestionState stage){
		
		test = stage.GetQuestion ();
		
		//set question
		question.Show (test);
		questionTitle.Show (test);

		// Reads the question aloud when TTS is on. Categories 1 and 5 are skipped for formId 1,
		// and category 3 is skipped for formId 3.
		if (GameFlagDao.GetInst ().GetFlag ("SelectToggleTts", true)) {
			if (test.category == 1 || test.category == 5) {
				if (test.formId != 1) {
					SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech (test.question);
				}
			} else if (test.category == 3) {
				if (test.formId != 3) {
					SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech (test.question);
				}
			}
		}
		
		//stage start time
		starttime = Time.time;
		inTime = true;
		
		//set selection
		answer = new System.Random().Next(4)+1;
		// j walks through the distractors in order and skips the answer slot. With answer = 2,
		// slots 1, 3 and 4 get selections 1, 2 and 3.
		int j = 1;
		for(int i = 1 ; i <= 4 ; i ++){
			string title;	string sound;
			if(i == answer){
				title = test.answer;
				sound = test.soundAnswer;
			}else{
				title = test.GetSelection(j);
				sound = test.GetSound(j);
				j += 1;
			}
			
			//4択の回答が出なかったり音声も流して欲しくない所
			if (test.category == 1 && test.formId == 2) {
				selectionAnchor [i - 1].GetPartCompornent<PartSelectionController> ().Show (i, title, null , false);
			} else if (test.category == 5 && test.formId == 2) {
				selectionAnchor [i - 1].GetPartCompornent<PartSelectionController> ().Show (i, title, null , false);
			} else {
				if (GameFlagDao.GetInst ().GetFlag ("SelectToggleTts", true)) {
					SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech (sound);
				}
				selectionAnchor [i - 1].GetPartCompornent<PartSelectionController> ().Show (i, title, sound ,false);
			}
		}
		
		
	}
	
	public void SelectSelection(int no){
		
		inTime = false;
		// The elapsed time decides whether a correct answer earns the speedy effect.
		time = Time.time - starttime;
		selectedNo = no;
		
		
		//show right or wrong
		int j = 1;
		for(int i = 1 ; i<= 4;i++){
			if(i == answer){
				selectionAnchor[i-1].GetPartCompornent<PartSelectionController>().ShowCorrectWithJp(test.answerJp);
			}else{
				selectionAnchor[i-1].GetPartCompornent<PartSelectionController>().ShowWrongWithJp(test.GetSelectionJp(j));
				j = j + 1;
			}
		}
		
		
		if(GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true)){
			SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(test.soundAnswer);
		}
		
		if(selectedNo == answer){
			if(time < test.GetSpeedyTime()){
				GameObject effectSpeedCorrect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectCorrectSpeedy", 1);
				effectSpeedCorrect.GetComponent<EffectController> ().SetOnFinish (OnShowResultFinished);
			}else{
				GameObject effectCorrect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectCorrect", 1);
				effectCorrect.GetComponent<EffectController>().SetOnFinish(OnShowResultFinished);
			}
		}else{
			GameObject effectWrong = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight ("EffectsWrong");
			effectWrong.GetComponent<EffectController>().SetOnFinish(OnShowResultFinished);
		}
	
	}
	
	public void OnTimeOver(){
		
		inTime = false;
		// -1 never equals answer (1–4), so a timeout always leads to the failure confirm.
		selectedNo = -1;
		//show right or wrong
		for(int i = 1 ; i<= 4;i++){
			if(i == answer){
				selectionAnchor[i-1].GetPartCompornent<PartSelectionController>().ShowCorrect(false);
			}else{
				selectionAnchor[i-1].GetPartCompornent<PartSelectionController>().ShowWrong(false);
			}
		}
		GameObject effectTimeUp = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTimeUp", 1);
		effectTimeUp.GetComponent<EffectController>().SetOnFinish(OnShowResultFinished);
	}

	public void OnShowResultFinished()
	{
		// Runs after either confirm finishes. With no onFinish set, it falls back to showing
		// ScreenQuest.
		System.Action showConfirm = () => {
			if(onFinish == null) {
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest");
			} else {
				onFinish();
			}
		};

		if (selectedNo == answer) {
			GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance
				.ShowConfirm ("ConfirmBonusReviewCorrect", true);
			confirm.GetComponent<ConfirmBonusReviewCorrectController> ().onFinish = showConfirm;
		} else {
			GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance
				.ShowConfirm ("ConfirmBonusReviewFail", true);

			confirm.GetComponent<ConfirmBonusReviewFailController> ().onFinish = showConfirm;
		}
	}
}
