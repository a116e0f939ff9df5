/*
 * Fills one row of a question list. The row shows the answer and its Japanese form, a result mark
 * and a master checkbox. Check toggles the stored masterFlag and saves it with QuestionStateDao.
 * LabelBack reports the row's index to the owner.
 */
using UnityEngine;

public class PartQuestionRecordController: IxdaLixPartableBehaviour<ILogQuestionSelectable>
{
    private Question question;
	private int indexNo;
	private QuestionState state;

	public SpriteRenderer masterCheckBox;
	/// <summary>
	/// 漢字表示
	/// </summary>
	public TextMesh jpText;

	public TextMesh subjectId;
	public SpriteRenderer mark;
	public Sprite masterOn;
    public Sprite masterOff;


	/// 削除回答一覧に設定をする
	public void Show(int no, QuestionState state, Question question)
	{
		this.state = state;
		this.question = question;
		indexNo = no;
		// Text longer than 16 characters becomes its first 15 characters plus "..". A 17-character
		// answer shows 15 characters followed by "..", while a 16-character one is shown whole.
		if (question.answer.Length > 16) {
			subjectId.text = question.answer.Substring (0, 15) + "..";
		} else {
			subjectId.text = question.answer;
		}
		if (question.answerJp.Length > 16) {
			jpText.text = "(" + question.answerJp.Substring (0, 15) + "..)";
		} else {
			jpText.text = "(" + question.answerJp + ")";
		}
		EnumQuizeResult result;
		// A question with no stored state counts as NotYet, and its checkbox shows off.
		if (state == null) {
			result = EnumQuizeResult.NotYet;
		} else {
			result = (EnumQuizeResult)state.state;
		}
		switch (result) {
		case EnumQuizeResult.Correct:
		    mark.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.ResultMack,"Circle");
			break;
		case EnumQuizeResult.DoubleCircle:
			mark.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.ResultMack,"DoubleCircle");
			break;
		case EnumQuizeResult.NotYet:
			mark.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.ResultMack,"NotYet");
			break;
		case EnumQuizeResult.Pass:
			mark.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.ResultMack,"Pass");
			break;
		case EnumQuizeResult.TimeOver:
			mark.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.ResultMack,"TimeOver");
			break;
		case EnumQuizeResult.Wrong:
			// The Wrong result uses the sprite named "Miss".
			mark.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.ResultMack,"Miss");
			break;
		}
		if (state != null && state.masterFlag == 1) {
			masterCheckBox.sprite = masterOn;
		} else {
			masterCheckBox.sprite = masterOff;
		}
	}

	/**
	 * 要問題削除チェックがついているかをトグルする。
	 * 問題削除登録-30406
	 */
	public void Check () {
		// Rows without a stored state cannot be toggled.
		if (state == null) {
			return;
		}
		// Only a value of 1 counts as on, so any other stored value becomes 1 when toggled.
		if (state.masterFlag == 1) {
			masterCheckBox.sprite = masterOff;
			state.masterFlag = 0;
		} else {
			masterCheckBox.sprite = masterOn;
			state.masterFlag = 1;
		}
		// The change is saved immediately, at each toggle.
		QuestionStateDao.GetInst().Put(state);
	}
	
	public void LabelBack () {
		owner.SelectQuestion (indexNo);
	}
}
