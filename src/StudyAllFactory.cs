/*
 * StudyAbstractFactory for the "all" selection, where no single category applies. Label and name
 * methods return the fixed text "すべて" or "error", counts and levels return 0, and methods that
 * need a concrete category log an error and return null or nothing. Callers must be ready for null
 * from GetSegment, GetQuestion, CreateQuestionIndexList, ShowCategoryDetail and
 * GetSegmentTitleByTestId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StudyAllFactory : StudyAbstractFactory {

    public StudyAllFactory() {

    }

    public string GetVocabularyLabel() {
        return System.String.Empty;
    }
    public GameObject ShowCategoryDetail() {
        Debug.LogError("error");
        return null;
    }
    /// <summary>
    /// Returns true for every formId.
    /// </summary>
    public bool IsCenterPosition(int formId) {
        return true;
    }
    public string GetGenreTitle(Question question) {
        return "すべて";
    }
    /// <summary>
    /// Level and maximum level are both 0, as no category level exists for "all".
    /// </summary>
    public int GetLevel() {
        return 0;
    }
    public int GetMaxLevel() {
        return 0;
    }
    public ISegment GetSegment(int segmentId) {
        return null;
    }
    public string GetQuestionTitle(Question question) {
        return "error";
    }
    public int GetVocabulary() {
        return 0;
    }
    public string GetLevelName() {
        return "すべて";
    }
    public string GetLevelName(int level) {
        return "すべて";
    }
    public string GetCategoryLongName() {
        return "すべて";
    }
    public EnumQuestionType GetGenreTypeId(Question question) {
        // Every question maps to the Dami question type.
        return EnumQuestionType.Dami;
    }
	public string GetSegmentTitle(int segmentId) {
		return "error";
	}

// Formの作成用関数
  public string GetSegmentTitleByTestId(int testId) {
    return null;
  }
  public int GetTypeId(int testId) {
    return 0;
  }

    public void ShowPopUpSegmentDetail(Question question, bool hideReport){
        Debug.LogError("error");
    }
    public string GetSegmentTitle(Question question) {
        return "error";
    }
    public void ShowPopUpQuestionDetail(QuestionState testQuestionState, EnumReviewType reviewType) {
        Debug.LogError("error");
    }

    /// <summary>
    /// limitCount, needOnlyEnglish and levelSetting are ignored; no index list is built.
    /// </summary>
    public List<QuestionIndex> CreateQuestionIndexList(int limitCount, bool needOnlyEnglish = false, int levelSetting = 0) {
  	       Debug.LogError("error");
           return null;
    }

    public string GetQuestionRecordTitle(int testId) {
        return "error";
    }
    public string GetSegmentRecordTitle(int segmentId) {
        return "error";
    }
    public string GetCategoryName() {
        return "すべて";
    }
    public string GetTypeName(int typeId) {
            // Only the integer value of EnumExampleType.All maps to "すべて"; any other id logs
            // "error" followed by the id and returns "error".
            switch (typeId) {
                case (int)EnumExampleType.All:
                    return "すべて";
            }
            Debug.LogError("error" + typeId);
            return "error";
    }
    public int GetMaxTypeCount() {
        return 0;
    }
    public Question GetQuestion(int testId, int formId) {
        // Logs the testId only; formId is ignored and no question is returned.
        Debug.LogError("error" + testId);
        return null;

    }
}
