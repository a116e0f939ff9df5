/*
 * Drives one quiz round in battle as a state machine. The genre cards are shown, the player picks
 * a genre, the choices animate in and a timer runs, then the player answers, passes or times out.
 * The result is saved through quizeLogic and reported to the owner, and the view hides and returns
 * to the genre cards. Each entry point begins with ChangeStateIfFailReturnTrue, and a true return
 * aborts the call, so repeated taps or late tween callbacks do nothing. Tween callbacks named by
 * string advance the later states.
 */
using UnityEngine;

public class GroupQuizeController : IxdaLixGroupableBehaviour<IRecieveQuizeResult>, IGenreSelectable, ISelectable
{
	public enum QuizState
	{
		Init = 0,
		ShowGenre = 1,
		GenreToSelection = 2,
		ShowSelection = 3,
		ShowResult = 4,
		SelectionToHide = 5,
		Hide = 6,
		HideToGenre = 7
	}

	/// <summary>
	/// This is the full width of the time gage in local scale units. The code writes the literal
	/// 289 where it is used.
	/// </summary>
	private const float gageMax = 289f;

	public GameObject genre1;

	public GameObject genre2;

	public GameObject genre3;

	public GameObject genre4;

	public QuestionController question;

	public QuestionTitleController questionTitle;

	public GameObject[] selectionAnchor;

	public int answer;

	public int selectedNo;

	public Genre nowGenre;

	public int exploreCount;

	public GameObject timeGage;

	public GameObject timeSpeedyGage;

	/// <summary>
	/// Holds the current round's question. It is set when the choices appear and read by the timer
	/// and the result handlers.
	/// </summary>
	private Question test;

	/// <summary>
	/// Zero means the timer has not started counting yet.
	/// </summary>
	private float starttime;

	public bool inTime;

	private float time;

	private EasyTextMeshTypeWritter typeWriter;

	public GameObject setGenreView;

	public GameObject setQuestionView;

	public GameObject setSelectionView;

	private PartExploreNavi navi;

	public float timeForShowResult = 2f;

	public IxdaLixState<QuizState> state = new IxdaLixState<QuizState>(QuizState.Init);

	public TextMesh questionBeforeResultText;

	private QuizeLogic quizeLogic = new QuizeLogic();

	public void OnPoolInit()
	{
		// Resetting to Init lets a pooled instance start a new cycle. navi is found by its clone
		// name and may stay null, so every use checks it.
		state = new IxdaLixState<QuizState>(QuizState.Init);
		GameObject naviObject = GameObject.Find("PartExploreNavi(Clone)");
		if (GameObject.Find("PartExploreNavi(Clone)") != null)
		{
			navi = naviObject.GetComponent<PartExploreNavi>();
		}
	}

	public void ChangeQuizeLogic(QuizeLogic quizeLogic)
	{
		this.quizeLogic = quizeLogic;
	}

	protected override void Awake()
	{
		base.Awake();
		typeWriter = GameObjectExtention.GetSafeComponent<EasyTextMeshTypeWritter>(question.gameObject);
	}

	public void GenreInit(int exploreCount, bool isFirstBattle)
	{
		// This proceeds only from Init.
		if (!state.ChangeStateIfFailReturnTrue(QuizState.Init, QuizState.ShowGenre))
		{
			if (navi != null)
			{
				navi.EnablePlayerSkill();
			}
			this.exploreCount = exploreCount;
			PartGenreController genreController1 = genre1.GetPartCompornent<PartGenreController>();
			genreController1.Show(0, isFirstBattle);
			PartGenreController genreController2 = genre2.GetPartCompornent<PartGenreController>();
			genreController2.Show(1, isFirstBattle);
			PartGenreController genreController3 = genre3.GetPartCompornent<PartGenreController>();
			genreController3.Show(2, isFirstBattle);
			PartGenreController genreController4 = genre4.GetPartCompornent<PartGenreController>();
			genreController4.Show(3, isFirstBattle);
			SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
			TweenFacade.Stop(setSelectionView);
			// Anchors 0 to 3 hold choices 1 to 4. They are hidden and the choice view faded out,
			// so a reused instance starts clean.
			for (int i = 1; i <= 4; i++)
			{
				selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().Hide();
			}
			IxdaLixUtil.FadeZelo(setSelectionView);
		}
	}

	/// <summary>
	/// Re-deals all four genre cards with the second argument set to true and makes them shine. No
	/// state check is made here.
	/// </summary>
	public void GenreShuffle()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSelected");
		PartGenreController genreController1 = genre1.GetPartCompornent<PartGenreController>();
		genreController1.Show(0, true);
		PartGenreController genreController2 = genre2.GetPartCompornent<PartGenreController>();
		genreController2.Show(1, true);
		PartGenreController genreController3 = genre3.GetPartCompornent<PartGenreController>();
		genreController3.Show(2, true);
		PartGenreController genreController4 = genre4.GetPartCompornent<PartGenreController>();
		genreController4.Show(3, true);
		PartGenreController shineController1 = genre1.GetPartCompornent<PartGenreController>();
		shineController1.Shine();
		PartGenreController shineController2 = genre2.GetPartCompornent<PartGenreController>();
		shineController2.Shine();
		PartGenreController shineController3 = genre3.GetPartCompornent<PartGenreController>();
		shineController3.Shine();
		PartGenreController shineController4 = genre4.GetPartCompornent<PartGenreController>();
		shineController4.Shine();
	}

	public void GenreSelect(Genre genre, GameObject genreView)
	{
		// The call is ignored unless the genre cards are showing.
		if (state.ChangeStateIfFailReturnTrue(QuizState.ShowGenre, QuizState.GenreToSelection))
		{
			return;
		}
		if (navi != null)
		{
			navi.DisablePlayerSkill();
			navi.DisableRecordButton();
		}
		SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
		if (genreView != null)
		{
			PartGenreController component = genreView.GetComponent<PartGenreController>();
			component.Reflesh();
		}
		nowGenre = genre;
		// The owner learns the genre's attribute before the question appears.
		owner.SelectAttribute(genre.attribute);
		TweenFacade.FadeTo(setGenreView, 0.5f, 0f);
		TweenFacade.ScaleXYTo(setQuestionView, 1f, 1f, 1f);
		// After the 0.5 second fade, the genre view is swapped for the choice view. The choice
		// view's fade-in tween then calls OnShowSelectionAnimationFinished.
		CoroutineCommon.CallWaitForSeconds(0.5f, delegate
		{
			setGenreView.SetActive(false);
			setSelectionView.SetActive(true);
			TweenFacade.Stop(setSelectionView);
			IxdaLixUtil.FadeZelo(setSelectionView);
			setSelectionView.transform.SetLocalScaleY(1f);
			TweenFacade.FadeTo(setSelectionView, 0.5f, 1f, base.gameObject, "OnShowSelectionAnimationFinished");
		});
	}

	public void SetStartTime()
	{
		starttime = 0f;
	}

	private void Update()
	{
		if (inTime)
		{
			// While the typewriter is still typing, starttime moves forward every frame, so the
			// time limit counts from when typing ends.
			if (!typeWriter.IsTypeFinished())
			{
				starttime = Time.time;
				return;
			}
			if (starttime == 0f)
			{
				starttime = Time.time;
			}
			// The gage scale runs negative in proportion to elapsed time. For example, with a 10
			// second limit, 2.5 seconds gives -2.5/10*289 = -72.25, and the limit itself gives
			// -289.
			timeGage.transform.SetLocalScaleX((0f - GetElapsedTime()) / test.GetMaxTime() * 289f);
			if (GetElapsedTime() > test.GetMaxTime())
			{
				OnTimeOver();
			}
		}
	}

	private float GetElapsedTime()
	{
		return Time.time - starttime;
	}

	public void OnShowSelectionAnimationFinished()
	{
		if (state.ChangeStateIfFailReturnTrue(QuizState.GenreToSelection, QuizState.ShowSelection))
		{
			return;
		}
		test = nowGenre.question;
		// The question is read aloud only for categories 1 and 5 with formId other than 1, or for
		// category 3 with formId 3.
		if (GameFlagDao.GetInst().GetFlag("SelectToggleTts", true))
		{
			if (test.category == 1 || test.category == 5)
			{
				if (test.formId != 1)
				{
					SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(test.question);
				}
			}
			else if (test.category == 3 && test.formId == 3)
			{
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(test.question);
			}
		}
		// The speedy mark sits at the speedy fraction of the gage. For example, 3 of 10 seconds
		// gives about -86.7.
		timeSpeedyGage.transform.SetLocalScaleX((0f - test.GetSpeedyTime()) / test.GetMaxTime() * 289f);
		question.Show(test);
		questionTitle.Show(test);
		QuestionState questionState = QuestionStateDao.GetInst().Get(test.category, test.testId, test.formId);
		questionBeforeResultText.gameObject.SetActive(true);
		// The label shows how this question went last time, or New if no state is stored. An
		// unknown state leaves the earlier text.
		if (questionState == null)
		{
			questionBeforeResultText.text = "New";
		}
		else
		{
			switch ((EnumQuizeResult)questionState.state)
			{
			case EnumQuizeResult.DoubleCircle:
				questionBeforeResultText.text = "前回：◎";
				break;
			case EnumQuizeResult.Correct:
				questionBeforeResultText.text = "前回：◯";
				break;
			case EnumQuizeResult.TimeOver:
				questionBeforeResultText.text = "前回：時間切れ";
				break;
			case EnumQuizeResult.Pass:
				questionBeforeResultText.text = "前回：Pass";
				break;
			case EnumQuizeResult.Wrong:
				questionBeforeResultText.text = "前回：☓";
				break;
			}
		}
		starttime = 0f;
		inTime = true;
		// answer is the 1 to 4 position of the correct answer, and the other positions take
		// selections 1 to 3 in order. For example, with answer 2, position 1 gets selection 1,
		// position 3 gets selection 2 and position 4 gets selection 3.
		answer = quizeLogic.GetAnserPosition();
		int selectionIndex = 1;
		for (int i = 1; i <= 4; i++)
		{
			string label;
			string sound;
			if (i == answer)
			{
				label = test.answer;
				sound = test.soundAnswer;
			}
			else
			{
				label = test.GetSelection(selectionIndex);
				sound = test.GetSound(selectionIndex);
				selectionIndex++;
			}
			// Only the final fall-through case reads each choice aloud. Categories 1 and 5 with
			// formId 2 get no sound, while category 3 and category 4 other than typeId 3 get a
			// sound but no speech.
			if (test.category == 1 && test.formId == 2)
			{
				selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowWithAnim(i, label, null, false);
				continue;
			}
			if (test.category == 5 && test.formId == 2)
			{
				selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowWithAnim(i, label, null, false);
				continue;
			}
			if (test.category == 3)
			{
				selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowWithAnim(i, label, sound, false);
				continue;
			}
			if (test.category == 4 && test.typeId != 3)
			{
				selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowWithAnim(i, label, sound, false);
				continue;
			}
			selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowWithAnim(i, label, sound, false);
			if (GameFlagDao.GetInst().GetFlag("SelectToggleTts", true))
			{
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(sound);
			}
		}
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
	}

	public void SelectSelection(int no)
	{
		questionBeforeResultText.gameObject.SetActive(false);
		bool stateChangeFailed = false;
		// Only the state transition is under the lock. The rest runs outside it.
		lock (this)
		{
			if (state.ChangeStateIfFailReturnTrue(QuizState.ShowSelection, QuizState.ShowResult))
			{
				stateChangeFailed = true;
			}
		}
		if (stateChangeFailed)
		{
			return;
		}
		SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
		inTime = false;
		time = Time.time - starttime;
		selectedNo = no;
		int index = 1;
		for (int i = 1; i <= 4; i++)
		{
			if (i == answer)
			{
				selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowCorrectWithJp(test.answerJp);
				continue;
			}
			selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowWrongWithJp(test.GetSelectionJp(index));
			index++;
		}
		quizeLogic.SaveResult(test, selectedNo, answer, exploreCount, time);
		if (GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true))
		{
			SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(test.soundAnswer);
		}
		// A correct answer shows its effect and goes on to the result at once, with a speedy
		// effect if it came in under the speedy time. A wrong answer waits for its effect to
		// finish first.
		if (selectedNo == answer)
		{
			if (time < test.GetSpeedyTime())
			{
				GameObject speedyEffect = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectCorrectSpeedy");
				speedyEffect.GetComponent<EffectController>().SetOnFinish(null);
			}
			else
			{
				GameObject correctEffect = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectCorrect");
				correctEffect.GetComponent<EffectController>().SetOnFinish(null);
			}
			OnShowResultFinished();
		}
		else
		{
			GameObject wrongEffect = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectsWrong");
			wrongEffect.GetComponent<EffectController>().SetOnFinish(OnShowResultFinished);
		}
	}

	public void ButtonPass()
	{
		if (!state.ChangeStateIfFailReturnTrue(QuizState.ShowSelection, QuizState.ShowResult))
		{
			SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
			inTime = false;
			float elapsedTime = GetElapsedTime();
			// -2 marks a pass and -1 marks a time-out. OnShowResultFinished sorts only -1 as
			// TimeOver, so a pass is reported as Wrong.
			selectedNo = -2;
			int index = 1;
			for (int i = 1; i <= 4; i++)
			{
				if (i == answer)
				{
					selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowCorrectWithJp(test.answerJp);
					continue;
				}
				selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowWrongWithJp(test.GetSelectionJp(index));
				index++;
			}
			quizeLogic.SaveResult(test, selectedNo, answer, exploreCount, elapsedTime);
			// After the pass effect, OnShowResultFinished runs.
			SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectPass", 1).GetSafeComponent<EffectController>().SetOnFinish(OnShowResultFinished);
		}
	}

	public void OnTimeOver()
	{
		if (!state.ChangeStateIfFailReturnTrue(QuizState.ShowSelection, QuizState.ShowResult))
		{
			SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
			inTime = false;
			float elapsedTime = GetElapsedTime();
			selectedNo = -1;
			int index = 1;
			for (int i = 1; i <= 4; i++)
			{
				if (i == answer)
				{
					selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowCorrectWithJp(test.answerJp);
					continue;
				}
				selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().ShowWrongWithJp(test.GetSelectionJp(index));
				index++;
			}
			quizeLogic.SaveResult(test, selectedNo, answer, exploreCount, elapsedTime);
			GameObject timeUpEffect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTimeUp", 1);
			// After the time-up effect, OnShowResultFinished runs.
			timeUpEffect.GetComponent<EffectController>().SetOnFinish(OnShowResultFinished);
		}
	}

	public void OnShowResultFinished()
	{
		if (!state.ChangeStateIfFailReturnTrue(QuizState.ShowResult, QuizState.SelectionToHide))
		{
			// The question view scales to zero, and its tween calls OnHideFinished.
			TweenFacade.ScaleXYTo(setQuestionView, 1f, 1f, 0f, base.gameObject, "OnHideFinished");
			EnumQuizeResult result;
			if (selectedNo == answer)
			{
				// For a correct answer, time under the speedy limit gives DoubleCircle and
				// otherwise Correct.
				result = ((!(time < test.GetSpeedyTime())) ? EnumQuizeResult.Correct : EnumQuizeResult.DoubleCircle);
			}
			else
			{
				result = ((selectedNo != -1) ? EnumQuizeResult.Wrong : EnumQuizeResult.TimeOver);
			}
			owner.OnRecieveResult(result);
		}
	}

	public void OnHideFinished()
	{
		if (!state.ChangeStateIfFailReturnTrue(QuizState.SelectionToHide, QuizState.Hide))
		{
			question.Clear();
			questionTitle.Clear();
			// The gage is restored to full width for the next round.
			timeGage.transform.SetLocalScaleX(289f);
		}
	}

	public void Show()
	{
		// Show is accepted from Hide, or from ShowResult when it arrives before the hide tween
		// ends. It returns only if both transitions fail.
		if (state.ChangeStateIfFailReturnTrue(QuizState.Hide, QuizState.HideToGenre) && state.ChangeStateIfFailReturnTrue(QuizState.ShowResult, QuizState.HideToGenre))
		{
			Debug.Log("state" + state.nowState);
			return;
		}
		for (int i = 1; i <= 4; i++)
		{
			StartCoroutine(selectionAnchor[i - 1].GetPartCompornent<PartSelectionController>().HideWithAnim());
		}
		TweenFacade.FadeTo(setSelectionView, 0.2f, 0f);
		// After 0.2 seconds, the genre view returns and its fade-in tween calls
		// OnGenreShowFinished.
		CoroutineCommon.CallWaitForSeconds(0.2f, delegate
		{
			setGenreView.SetActive(true);
			TweenFacade.Stop(setSelectionView);
			IxdaLixUtil.FadeZelo(setSelectionView);
			setSelectionView.SetActive(false);
			TweenFacade.FadeTo(setGenreView, 0.2f, 1f, base.gameObject, "OnGenreShowFinished");
			SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		});
	}

	public void OnGenreShowFinished()
	{
		if (navi != null)
		{
			navi.EnablePlayerSkill();
		}
		// This completes the cycle, so GenreSelect is accepted again.
		state.ChangeStateIfFailReturnTrue(QuizState.HideToGenre, QuizState.ShowGenre);
	}
}
