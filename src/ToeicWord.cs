/// <summary>
/// Holds one row of the ToeicWord table and serves it through ISegment as a two-way vocabulary
/// question. Form 1 shows the Japanese meaning and asks for the English word, form 2 reverses this,
/// and any other form makes the form-dependent getters return "error". For the same form, each Jp
/// getter returns the opposite language of its plain counterpart. miss1 to miss3 hold segmentIds of
/// other rows, and each distractor getter fetches that row through ToeicWordDao on every call. The
/// sound getters return this entry's answer word (GetQuestionSound only for forms 1 and 2) and the
/// distractor rows' pronunciation field.
/// </summary>
public class ToeicWord : ISegment
{
	public ToeicWord()
	{
	}

	/// <summary>区切りID</summary>
	[EasySQLiteManager.PrimaryKey]
	public int segmentId { get; set; }
	/// <summary>グループID</summary>
	public int groupId { get; set; }
	/// <summary>答え（英語）</summary>
	public string answer { get; set; }
	/// <summary>答え（日本語）</summary>
	public string answerJp { get; set; }
	/// <summary>誤答１</summary>
	public int miss1 { get; set; }
	/// <summary>誤答２</summary>
	public int miss2 { get; set; }
	/// <summary>誤答３</summary>
	public int miss3 { get; set; }
	/// <summary>発音</summary>
	public string pronunciation { get; set; }
	/// <summary>レベルID</summary>
	public int levelId { get; set; }
	/// <summary>ジャンル</summary>
	public int typeId { get; set; }

	public string GetJp()
	{
		return answerJp;
	}
	public string GetPronunciation()
	{
		return pronunciation;
	}
	public string GetTitle()
	{
		return answer;
	}
	public int GetSegmentId()
	{
		return segmentId;
	}
	public string GetExplanation()
	{
		return answerJp;
	}
	public string GetQuestion(int formId)
	{
		switch (formId)
		{
			case 1:
				return answerJp;
			case 2:
				return answer;
			default:
				return "error";
		}
	}
	public string GetAnswer(int formId)
	{
		switch (formId)
		{
			case 1:
				return answer;
			case 2:
				return answerJp;
			default:
				return "error";
		}
	}
	public string GetMiss1(int formId)
	{
		switch (formId)
		{
			case 1:
				return ToeicWordDao.GetInst().Get(miss1).answer;
			case 2:
				return ToeicWordDao.GetInst().Get(miss1).answerJp;
			default:
				return "error";
		}
	}
	public string GetMiss2(int formId)
	{
		switch (formId)
		{
			case 1:
				return ToeicWordDao.GetInst().Get(miss2).answer;
			case 2:
				return ToeicWordDao.GetInst().Get(miss2).answerJp;
			default:
				return "error";
		}
	}
	public string GetMiss3(int formId)
	{
		switch (formId)
		{
			case 1:
				return ToeicWordDao.GetInst().Get(miss3).answer;
			case 2:
				return ToeicWordDao.GetInst().Get(miss3).answerJp;
			default:
				return "error";
		}
	}
	public string GetQuestionJp(int formId)
	{
		switch (formId)
		{
			case 1:
				return answer;
			case 2:
				return answerJp;
			default:
				return "error";
		}
	}
	public string GetAnswerJp(int formId)
	{
		switch (formId)
		{
			case 1:
				return answerJp;
			case 2:
				return answer;
			default:
				return "error";
		}
	}
	public string GetMiss1Jp(int formId)
	{
		switch (formId)
		{
			case 1:
				return ToeicWordDao.GetInst().Get(miss1).answerJp;
			case 2:
				return ToeicWordDao.GetInst().Get(miss1).answer;
			default:
				return "error";
		}
	}
	public string GetMiss2Jp(int formId)
	{
		switch (formId)
		{
			case 1:
				return ToeicWordDao.GetInst().Get(miss2).answerJp;
			case 2:
				return ToeicWordDao.GetInst().Get(miss2).answer;
			default:
				return "error";
		}
	}
	public string GetMiss3Jp(int formId)
	{
		switch (formId)
		{
			case 1:
				return ToeicWordDao.GetInst().Get(miss3).answerJp;
			case 2:
				return ToeicWordDao.GetInst().Get(miss3).answer;
			default:
				return "error";

		}
	}
	public string GetQuestionSound(int formId)
	{
		switch (formId)
		{
			case 1:
				return answer;
			case 2:
				return answer;
			default:
				return "error";
		}
	}
	public string GetAnswerSound(int formId)
	{
		return answer;
	}
	public string GetMiss1Sound(int formId)
	{
		return ToeicWordDao.GetInst().Get(miss1).pronunciation;
	}
	public string GetMiss2Sound(int formId)
	{
		return ToeicWordDao.GetInst().Get(miss2).pronunciation;
	}
	public string GetMiss3Sound(int formId)
	{
		return ToeicWordDao.GetInst().Get(miss3).pronunciation;
	}
}
