/*
 * Row type for the static CenterTest table, keyed by testId and tagged with levelId and typeId. It
 * holds a question, an answer and three miss strings, each with a Jp counterpart. GetTitle returns
 * subjectId, and GetSegmentId always returns 0.
 */
using UnityEngine;

public class CenterTest {

	[EasySQLiteManager.PrimaryKey]
	public int testId {
		get;
		set;
	}
	public int levelId {
		get;
		set;
	}

	public int typeId {
		get;
		set;
	}


	public string question {
		get;
		set;
	}

	public string answer {
		get;
		set;
	}

	public string miss1 {
		get;
		set;
	}

	public string miss2 {
		get;
		set;
	}

	public string miss3 {
		get;
		set;
	}


	public string subjectId {
		get;
		set;
	}

	public string explanation {
		get;
		set;
	}


	public string questionJp {
		get;
		set;
	}
	public string answerJp {
		get;
		set;
	}
	
	public string miss1Jp {
		get;
		set;
	}
	
	public string miss2Jp {
		get;
		set;
	}
	
	public string miss3Jp {
		get;
		set;
	}

	public string GetTitle ()
	{
		return subjectId;
	}
	
	public int GetSegmentId ()
	{
		
		return 0;
	}
	
	public string GetExplanation ()
	{
		return explanation;
	}
}
