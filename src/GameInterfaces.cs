using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IAreaSelectable
{
	void AreaSelect(EnumArea enumArea);
}

public interface IBackable
{
	void Back();
}

// IBoard is built once: from UniClipboard.cs (public, the same two members, beside its users).
#if false
internal interface IBoard
{
	void SetText(string str);
	string GetText();
}
#endif

public interface ICardSelectable
{
	void PutSwapTeamCard(CardOnHand cardOnHand, int pos);
	void DragDownTeamCard(CardOnHand cardOnHand, int pos);
	void HideTeam();
	void ShowTeam(int nowIndex);
}

public interface IClosable
{
	void Close();
}

/// <summary>
/// The setter is part of the contract, so implementers must allow id to be assigned after
/// construction.
/// </summary>
public interface IDataBaseInsertable
{
	int id { get; set; }
}

public interface IIxdaLixPartable
{
	void PartOf(GameObject owner);
}

public interface IGenreSelectable
{
	void GenreSelect(Genre genre, GameObject genreView);
}

/// <summary>
/// This shares its name with ICardSelectable.PutSwapTeamCard but takes no position, so a class
/// implementing both interfaces needs both overloads.
/// </summary>
public interface IGetIconPositionable
{
	void PutSwapTeamCard(CardOnHand cardOnHand);
}

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}

public interface ILogGenreSelectable
{
	void SelectGenre(EnumQuestionType questionType);
}

public interface ILogNaviSelected
{
	void SelectedLogNavi(EnumLogSortType questionResult);
}

public interface ILogQuestionSelectable
{
	void SelectQuestion(int indexNo);
}

public interface INaviButton
{
	void Retire();
	void PlayerSkill();
}

public interface IOkButtonClickable
{
	void OkButton();
}

public interface IProvinceSelectable
{
	void ProvinceSelect(EnumProvince enumProvince);
	void BackToArea(EnumArea area);
}

public interface IRecieveBattleResult
{
	void GameOver();
	void Win(CardOnHand cardonHand);
	void SelectAttribute();
	void OnRecieveResult(EnumQuizeResult result);
	void Next();
}

public interface IRecieveFromEnemy
{
	bool HasGetCard();
	void RecieveCard(CardOnHand cardOnHand);
}

/// <summary>
/// Unlike IRecieveBattleResult.SelectAttribute, this method receives the chosen attribute.
/// </summary>
public interface IRecieveQuizeResult
{
	void SelectAttribute(EnumAttribute attribute);
	void OnRecieveResult(EnumQuizeResult result);
}

public interface ISegment
{
	int segmentId { get; set; }
	int typeId { get; set; }
	int levelId { get; set; }
	string GetTitle();
	int GetSegmentId();
	string GetExplanation();
	string GetJp();
}

public interface ISegmentDao<T>
{
	int GetCount(int level, int typeId);
	T Get(int segmentId);
}

public interface ISelectable
{
	void SelectSelection(int id);
}

public interface ISendText
{
	void SendText(string message);
}

public interface ISkipableAnimation
{
	void SkipAnimation();
}

public interface IStageSelectable
{
	void SelectStage(Stage stage);
}

/// <summary>
/// This declares the same Init and ShowNext as ITutorialLogic without deriving from it, so one
/// cannot be passed where the other is expected.
/// </summary>
public interface IStartingTutorialLogic
{
	void Init(Action onFinish, List<AnimationClip> list);
	void ShowNext();
}

public interface ITagMessageRecievable
{
	void RecieveMessage(string message, string playerId);
}

public interface ITutorialLogic
{
	void Init(Action onFinish, List<AnimationClip> list);
	void ShowNext();
	void GameOver();
	void Win(CardOnHand cardonHand);
	/// <summary>
	/// If these are implemented as iterators, their bodies run only when iterated, for example
	/// through StartCoroutine; a plain call runs nothing.
	/// </summary>
	IEnumerator SelectAttribute();
	IEnumerator OnRecieveResult();
	IEnumerator Next();
}

public interface IWarResultRecievable
{
	void Clear();
	void GameOver();
	void Next();
}

public interface StudyAbstractFactory
{
	bool IsCenterPosition(int formId);
	GameObject ShowCategoryDetail();
	string GetGenreTitle(Question question);
	int GetLevel();
	int GetMaxLevel();
	string GetQuestionTitle(Question question);
	int GetVocabulary();
	string GetVocabularyLabel();
	EnumQuestionType GetGenreTypeId(Question question);
	void ShowPopUpQuestionDetail(QuestionState testQuestionState, EnumReviewType reviewType);
	void ShowPopUpSegmentDetail(Question question, bool hideReport = false);
	int GetTypeId(int segmentId);
	ISegment GetSegment(int segmentId);
	Question GetQuestion(int testId, int formId);
	string GetLevelName(int level);
	string GetLevelName();
	string GetCategoryName();
	string GetCategoryLongName();
	string GetTypeName(int typeId);
	int GetMaxTypeCount();
	string GetSegmentRecordTitle(int segmentId);
	string GetQuestionRecordTitle(int testId);
	/// <summary>
	/// Default parameter values on an interface apply only to calls made through the interface
	/// type. A call through the implementing class uses that class's defaults.
	/// </summary>
	List<QuestionIndex> CreateQuestionIndexList(int limitCount, bool needOnlyEnglish = false, int levelSetting = 0);
	string GetSegmentTitle(int segmentId);
	string GetSegmentTitleByTestId(int testId);
}
