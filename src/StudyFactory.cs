/*
 * Routes category-level calls to one of six shared factory instances, which are created once when
 * the class is first used and returned by CreateFactory for the matching EnumCategory. All the
 * static helpers go through CreateFactory, so an unmapped category logs an error and then fails
 * with a null reference on the member call.
 */
using UnityEngine;

public class StudyFactory {
    public StudyFactory () {

    }
    public static StudyAbstractFactory all = new StudyAllFactory();
    public static StudyAbstractFactory word = new StudyWordFactory();
    public static StudyAbstractFactory grammer = new StudyGrammerFactory();
	public static StudyAbstractFactory pronunciation = new StudyPronunciationFactory();
    public static StudyAbstractFactory center = new StudyCenterFactory();
    public static StudyAbstractFactory toeicWork = new StudyToeicWordFactory();

    /// <summary>
    /// Segment lists leave out All and Center; the Center factory returns null from GetSegment.
    /// </summary>
    public static EnumCategory[] GetCategoryListForSegment () {
        return new[] {EnumCategory.ToeicWord,EnumCategory.Word,EnumCategory.Grammer,EnumCategory.Pronunciation};
    }
    /// <summary>
    /// The question list adds All in front and Center at the end, keeping the segment list's order
    /// in between.
    /// </summary>
    public static EnumCategory[] GetCategoryListForQuestion () {
		return new[] {EnumCategory.All,EnumCategory.ToeicWord,EnumCategory.Word,EnumCategory.Grammer,EnumCategory.Pronunciation, EnumCategory.Center};
	}
	

    public static string GetLevelName (EnumCategory category, int levelSetting) {
        return CreateFactory(category).GetLevelName(levelSetting);
    }

    public static string GetCategoryName (EnumCategory category) {
        return CreateFactory(category).GetCategoryLongName();
    }

	public static StudyAbstractFactory CreateFactory (EnumCategory category) {
        switch (category) {
            case EnumCategory.All:
                return all;
            case EnumCategory.Word:
                return word;
            case EnumCategory.Grammer:
                return grammer;
            case EnumCategory.Pronunciation:
                return pronunciation;
            case EnumCategory.Center:
                return center;
            case EnumCategory.ToeicWord:
                return toeicWork;
            default:
                Debug.LogError("error");
                return null;
        }
    }

    public static Question GetQuestion(EnumCategory category,int testId,int formId){
        return CreateFactory(category).GetQuestion(testId, formId);
    }

    /// <summary>
    /// The stored int category is cast straight to EnumCategory, so the numbers the factories write
    /// (2, 3, 4 and 5 in the grammar, pronunciation, center and TOEIC word factories) must equal
    /// the enum values for the index to reach the factory that made it.
    /// </summary>
    public static Question GetQuestion(QuestionIndex questionIndex){
        var factory = CreateFactory((EnumCategory)questionIndex.category);
        return factory.GetQuestion(questionIndex.testId, questionIndex.formId);
    }


    public static string GetCategoryLongName (EnumCategory category) {
        return CreateFactory(category).GetCategoryName();
    }

    public static string GetTypeName(EnumCategory category,int typeId){
        return CreateFactory(category).GetTypeName(typeId);
    }

    public static int GetMaxTypeCount(EnumCategory category){
        return CreateFactory(category).GetMaxTypeCount();
    }
}
