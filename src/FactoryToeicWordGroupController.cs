/*
 * Runs a fill-in-the-missing-letter quiz over words loaded from ToeicWordDao. ShowWord hides one
 * letter of the answer and offers it among five letter choices, then fades in the blanked word and
 * its pronunciation. The five selection buttons all go through Answer, which locks input with
 * canAnswer, records correct counts in SegmentStateDao and notifies the owner. The next question
 * starts through Next, either after the correct-answer effect or after a five-second countdown.
 * The master and star buttons toggle flags on the current word's segment state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FactoryToeicWordGroupController : IxdaLixPartableBehaviour<ScreenFactoryController> {

	public TextMesh japaneseText;

	public TextMesh englishText;
    public TextMesh pronunciationText;

    public TextMesh[] selectText;

	/// <summary>
	/// Word ids passed to ToeicWordDao.Get, in quiz order; index points at the current one.
	/// </summary>
	private List<int> word;
	
	private int index;

	private bool canAnswer;

	private ToeicWord nowWord;

	public Sprite masterOn;

    public Sprite masterOff;

    public Sprite starOn;
    public Sprite starOff;


    public IxdaLixViewToggleButton toggle;

    public SpriteRenderer master;

    public SpriteRenderer star;

	private SegmentState state;


	/// <summary>
	/// Pool for the wrong choices; it holds lower-case letters only.
	/// </summary>
	private string[] alphabetArray = new string[]{"a","b","c","d","e","f","g","h","i","j","k","l","m","n","o","p","q","r","s","t","u","v","w","x","y","z"};



	private List<string> selectCharactorList = new List<string>();

	private int answerPosition;

	public void ButtonMaster(){
		// state is null when the current word has no stored state, so a fresh one is created here
		// and saved by the Put below.
		if ( state == null ) {
			state = SegmentStateDao.GetFreshState (EnumCategory.ToeicWord, nowWord.segmentId);
		}
		if (state.masterFlag == 0) {
			state.masterFlag = 1;
		}else{
			state.masterFlag =0;
		}
		if (state.masterFlag == 1) {
			master.sprite = masterOn;
		} else {
			master.sprite = masterOff;
		}
		SegmentStateDao.GetInst ().Put (state);
	}

	public void ButtonStar(){
		if ( state == null ) {
			state = SegmentStateDao.GetFreshState (EnumCategory.ToeicWord, nowWord.segmentId);
		}
		if (state.starFlag == 0) {
			state.starFlag = 1;
		}else{
			state.starFlag =0;
		}
		if (state.starFlag == 1) {
			star.sprite = starOn;
		} else {
			star.sprite = starOff;
		}
		SegmentStateDao.GetInst ().Put (state);
	}


	void Awake() {

		Refresh ();

		for (int i = 0 ; i < 5; i++) {
			selectText [i].text = string.Empty;
		}

        toggle.AddOnChangeToggleListner((bool isOn) =>
        {
            if ( isOn)
            {
                if (nowWord != null)
                {
                    pronunciationText.text =nowWord.pronunciation;
                }
            }
            else
            {
                pronunciationText.text = string.Empty;
            }
        });
		
	}

	public void ShowNextQuestion(){
		StartCoroutine (ShowWord ());
	}

	IEnumerator ShowWord(){

		// Once every loaded id has been shown, reloads the list and starts again at 0.
		if (word == null || word.Count <= index) {
			Refresh ();
		}

		selectCharactorList.Clear ();

		nowWord = ToeicWordDao.GetInst ().Get (word [index]);
		japaneseText.text = nowWord.answerJp;

		state = SegmentStateDao.GetInst ().Get (EnumCategory.ToeicWord, nowWord.segmentId);
		if (state != null && state.masterFlag == 1) {
			master.sprite = masterOn;
		} else{
			master.sprite = masterOff;
		}
		if ( state != null && state.starFlag == 1) {
			star.sprite = starOn;
		}else{
			star.sprite = starOff;
		}

		// Picks the hidden letter from the answer with spaces removed, so it is never a space. For
		// example, "take off" becomes "takeoff"; position 2 gives "k" and the question "ta_e off".
		// Every occurrence of that letter is blanked.
		var answerPos = Random.Range (0, nowWord.answer.Replace (" ", string.Empty).Length);
		var answerCharactor = nowWord.answer.Replace (" ", string.Empty).Substring(answerPos,1);
		var question = nowWord.answer.Replace (answerCharactor, "_");

		englishText.text = string.Empty;
        pronunciationText.text = string.Empty;

		while(selectCharactorList.Count < 4){
			var missPos = Random.Range (0, alphabetArray.Length);
			var missCharactor = alphabetArray[missPos];
			// A wrong letter must differ from the hidden one, must not already be chosen in either
			// case, and must not appear anywhere in the answer. Drawing repeats until four letters
			// pass.
			if(answerCharactor != missCharactor && !selectCharactorList.Contains(missCharactor)
				&& !selectCharactorList.Contains(missCharactor.ToUpper()) && !nowWord.answer.Contains(missCharactor)){
				selectCharactorList.Add(missCharactor);
			}
		}

		// Range is 0 to 4, because the upper bound is exclusive. Inserting into the four wrong
		// letters gives five choices that match selectText and Sellect1 to Sellect5.
		answerPosition = Random.Range (0, 5);

		selectCharactorList.Insert (answerPosition, answerCharactor);

		for (int i = 0 ; i < selectCharactorList.Count ; i++) {
			selectText [i].text = selectCharactorList [i];
		}
		canAnswer = true;

		yield return new WaitForSeconds (0.5f);

		// Answer clears canAnswer, so choosing during either wait stops the rest of the reveal.
		if (!canAnswer) {
			yield break ;
		}
		englishText.text = question;
		IxdaLixUtil.FadeZelo (englishText.gameObject);
		TweenFacade.FadeTo(englishText.gameObject , 0.5f , 1f);


		yield return new WaitForSeconds (0.8f);
		if (!canAnswer) {
            yield break;
        }
		IxdaLixUtil.FadeZelo (pronunciationText.gameObject);
		TweenFacade.FadeTo(pronunciationText.gameObject , 0.5f , 1f);
        if (IxdaLixUtil.GetBool("FactoryPhone", true))
        {
            pronunciationText.text = nowWord.pronunciation;
		}

	    
	}

	void Refresh(){
		
		word = ToeicWordDao.GetInst().GetForFactory(100);

		index = 0;

	}

	void Next(){
		index++;
		StartCoroutine (ShowWord());
	}

	/// <summary>
	/// Counts down 5 to 1 across the five choice slots, one second each, then moves on.
	/// </summary>
	IEnumerator WrongNext(){
		selectText [0].text = "5";

		yield return new WaitForSeconds (1f);

		selectText [1].text = "4";

		yield return new WaitForSeconds (1f);

		selectText [2].text = "3";

		yield return new WaitForSeconds (1f);

		selectText [3].text = "2";

		yield return new WaitForSeconds (1f);

		selectText [4].text = "1";

		yield return new WaitForSeconds (1f);

		Next ();

	}

	IEnumerator Con(){
		// Fades the correct-answer effect in over 0.2 s; after 0.5 s it starts the next word and
		// fades the effect out.
		GameObject prefab = EffectManager.Instance.ShowHight ("EffectCorrectFactory");

		IxdaLixUtil.FadeZelo (prefab);
		TweenFacade.FadeTo(prefab , 0.2f , 1f);

		yield return new WaitForSeconds (0.5f);

		Next ();
		TweenFacade.FadeTo(prefab , 0.2f , 0f);
	}

	private void Answer(int selectIndex){

		// Accepts only the first choice per question; ShowWord sets canAnswer true again.
		if (!canAnswer) {
			return;
		}
		canAnswer = false;

		englishText.text = nowWord.answer;

		for (int i = 0; i < 5 ; i++) {
			selectText [i].text = string.Empty;
		}

			if (selectIndex == answerPosition) {

				StartCoroutine (Con ());

				// Re-reads the stored state, creating one if it is missing, so correctCount is
				// kept per segment.
				var state = SegmentStateDao.GetInst ().Get (EnumCategory.ToeicWord ,nowWord.segmentId);
				if (state == null) {
					state = SegmentStateDao.GetFreshState (EnumCategory.ToeicWord, nowWord.segmentId);
				}
				state.correctCount++;
				SegmentStateDao.GetInst ().Put (state);
				owner.Correct ();
			} else {
				var ef = EffectManager.Instance.ShowHight ("EffectsWrong");

				StartCoroutine (WrongNext ());
				//次の問題に移行


				owner.Wrong ();
				//間違った。
			}


		// Speaks the full answer after either outcome when the stored TTS flag is on.
		if (GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true))
		{
            SelectionSound();
		}
	}

	public void Sellect1 () {
		//正解を出す

		Answer (0);
    }

    public void Sellect2()
    {
        //正解を出す
        Answer(1);
    }

    public void Sellect3()
    {
        //正解を出す

        Answer(2);
    }
    public void Sellect4()
    {
        //正解を出す

        Answer(3);
    }
    public void Sellect5()
    {
        //正解を出す
        Answer(4);
    }

    public void SelectionSound()
    {
        TTSManager.Instance.SendTextToSpeech(nowWord.answer, null, 1f);
	}

	public void FinishButton(){
		owner.Finish ();
	}
}
