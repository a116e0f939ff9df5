/*
 * Row class for one pronunciation quiz question that stores only word ids: the answer, a "same"
 * word and three wrong choices. Each accessor resolves an id through
 * PronunciationWordDefinitionDao. Some accessors then resolve that word's segmentId through
 * PronunciationSegmentDao, so every call runs fresh static-database queries. Question text and
 * sound depend on a formId matched against EnumPronunType constants. The answer and miss getters
 * ignore formId and return the word, Japanese or pronunciation field of their stored id.
 * PronunciationTestDao fetches tests by testId, or all at once, through a shared instance created
 * on first use.
 */
using UnityEngine;
using static EasySQLiteManager;
using System.Collections.Generic;

public class PronunciationTest
{
	public PronunciationTest(){}
	[PrimaryKey]
	public int testId {get;set;} 
	/// <summary>
	/// Id of the correct word; it drives GetTitle, GetPronunciation, GetSegmentId and all of the
	/// answer getters.
	/// </summary>
	public int answerId {get;set;} 
	/// <summary>
	/// Word id read only by the Word2Picture branches for question text, sound and the Japanese
	/// prompt.
	/// </summary>
	public int sameId {get;set;} 
	/// <summary>
	/// different1Id to different3Id feed GetMiss1 to GetMiss3 and their Jp and Pronunciation
	/// variants.
	/// </summary>
	public int different1Id {get;set;} 
	public int different2Id {get;set;} 
	public int different3Id {get;set;} 

	/// <summary>
	/// answerIdの発音を返します。
	/// </summary>
	/// <returns>The pronunciation.</returns>
	public string GetPronunciation()
	{
		// If answerId has no row, Get returns null and this member access throws
		// NullReferenceException.
		return PronunciationWordDefinitionDao.GetInst().Get(answerId).pronunciation;
	}
	/// <summary>
	/// answerIdの単語を返します。
	/// </summary>
	/// <returns>The title.</returns>
	public string GetTitle()
	{
		return PronunciationWordDefinitionDao.GetInst().Get(answerId).word;
	}
	public int GetSegmentId()
	{
		return PronunciationWordDefinitionDao.GetInst().Get(answerId).segmentId;
	}

	public string GetExplanation()
	{
		return string.Empty;
	}

	/// <summary>
	/// 形式に基づいて問題の音を返します。
	/// </summary>
	/// <returns>The question sound.</returns>
	public string GetQuestionSound(int formId)
	{
		// Picture2Naming and SoundPicking have no sound and return null; a formId outside the four
		// cases returns the literal "error".
		switch(formId)
		{
		case EnumPronunType.Picture2Naming:
			return null;
		case EnumPronunType.Naming2Picture:
			// Two lookups: the answer word first, then the segment it belongs to, whose mark is
			// returned.
			return PronunciationSegmentDao.GetInst().Get(PronunciationWordDefinitionDao.GetInst().Get(answerId).segmentId).mark;
		case EnumPronunType.Word2Picture:
			return PronunciationWordDefinitionDao.GetInst().Get(sameId).word;
		case EnumPronunType.SoundPicking:
			return null;
		default:
			return "error";
		}
	}
	/// <summary>
	/// 形式に基づいて問題を返します。
	/// </summary>
	/// <returns>The question.</returns>
	public string GetQuestion(int formId)
	{
		// Naming2Picture and Word2Picture match the strings returned by GetQuestionSound; the
		// other formats return text here.
		switch(formId)
		{
		case EnumPronunType.Picture2Naming:
			PronunciationSegment PSeg = PronunciationSegmentDao.GetInst().Get(PronunciationWordDefinitionDao.GetInst().Get(answerId).segmentId);
			// Builds three lines: the segment title, its trick, then its mark in Japanese corner
			// brackets.
			return PSeg.title + "\n" + PSeg.trick + "\n「" + PSeg.mark + "」";
		case EnumPronunType.Naming2Picture:
			return PronunciationSegmentDao.GetInst().Get(PronunciationWordDefinitionDao.GetInst().Get(answerId).segmentId).mark;
		case EnumPronunType.Word2Picture:
			return PronunciationWordDefinitionDao.GetInst().Get(sameId).word;
		case EnumPronunType.SoundPicking:
			// SoundPicking shows a fixed prompt instead of data from the ids.
			return "４つの選択肢の中から選んでね。";
		default:
			return "error";
		}
	}
	/// <summary>
	/// 形式に基づいた正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetAnswer(int formId)
	{
		// formId is not read, so every format has the same answer word.
		return PronunciationWordDefinitionDao.GetInst().Get(answerId).word;
	}
	/// <summary>
	/// 形式に基づいた不正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetMiss1(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(different1Id).word;
	}
	/// <summary>
	/// 形式に基づいた不正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetMiss2(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(different2Id).word;
	}
	/// <summary>
	/// 形式に基づいた不正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetMiss3(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(different3Id).word;
	}


	/// <summary>
	/// 形式に基づいて問題の日本語を返します。
	/// </summary>
	/// <returns>The question.</returns>
	public string GetQuestionJp(int formId)
	{
		// Differs from GetQuestion: Picture2Naming gives only the mark, Naming2Picture gives the
		// segment's GetTitle (also its mark), and Word2Picture gives the pronunciation rather than
		// the word.
		switch(formId)
		{
		case EnumPronunType.Picture2Naming:
			return PronunciationSegmentDao.GetInst().Get(PronunciationWordDefinitionDao.GetInst().Get(answerId).segmentId).mark;
		case EnumPronunType.Naming2Picture:
			return PronunciationSegmentDao.GetInst().Get(PronunciationWordDefinitionDao.GetInst().Get(answerId).segmentId).GetTitle();
		case EnumPronunType.Word2Picture:
			return PronunciationWordDefinitionDao.GetInst().Get(sameId).pronunciation;
		case EnumPronunType.SoundPicking:
			return "４つの選択肢の中から選んでね。";
		default:
			return "error";
		}
	}
	/// <summary>
	/// 形式に基づいた正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetAnswerJp(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(answerId).japanese;
	}
	/// <summary>
	/// 形式に基づいた正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetAnswerPronunciation(int formId)
	{
		// Same lookup as GetPronunciation; formId is ignored.
		return PronunciationWordDefinitionDao.GetInst().Get(answerId).pronunciation;
	}
	/// <summary>
	/// 形式に基づいた不正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetMiss1Jp(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(different1Id).japanese;
	}
	/// <summary>
	/// 形式に基づいた不正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetMiss2Jp(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(different2Id).japanese;
	}
	/// <summary>
	/// 形式に基づいた不正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetMiss3Jp(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(different3Id).japanese;;
	}
	/// <summary>
	/// 形式に基づいた不正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetMiss1Pronunciation(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(different1Id).pronunciation;
	}
	/// <summary>
	/// 形式に基づいた不正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetMiss2Pronunciation(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(different2Id).pronunciation;
	}
	/// <summary>
	/// 形式に基づいた不正解ワードを返します。
	/// </summary>
	/// <returns>The answer.</returns>
	public string GetMiss3Pronunciation(int formId)
	{
		return PronunciationWordDefinitionDao.GetInst().Get(different3Id).pronunciation;
	}
}
[System.Serializable]
public class PronunciationTestDao
{
	private static PronunciationTestDao inst;
	public PronunciationTestDao(){}

	/// <summary>
	/// テストIDより、テストを返します。
	/// </summary>
	/// <returns>The set.</returns>
	public PronunciationTest Get(int testId)
	{
		// Returns the first row with this testId, or null with a logged error when there is none.
		List<PronunciationTest> list = 
			StorageManagerFacade.Instance.QueryStaticDB<PronunciationTest>("Select * From PronunciationTest Where testId =" + testId + ";");
		if(list.Count == 0)
		{
			Debug.LogError("error list.count0:" + testId);
			return null;
		}
	
		return list[0];
	}
	
	public List<PronunciationTest> GetAll()
	{
		// An empty table logs an error and yields null rather than an empty list.
		List<PronunciationTest> list = StorageManagerFacade.Instance.QueryStaticDB<PronunciationTest>("Select * From PronunciationTest");
		if(list.Count == 0)
		{
			Debug.LogError("There's no id in PronunciationTest DB.testId");
			return null;
		}
		return list;
	}

	/// <summary>
	/// Created on the first call, then the same instance is returned.
	/// </summary>
	public static PronunciationTestDao GetInst()
	{
		if(inst == null)
		{
			inst = new PronunciationTestDao();
		}
		return inst;
	}
}
