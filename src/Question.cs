/*
 * Holds one quiz item: a question with its correct answer, three wrong choices, Japanese versions,
 * sound names and pronunciations, plus ids for category, test, form, level and type. The JSON
 * constructor and ToJson use the same flat set of MiniJSON keys. Time limits are derived from the
 * question's length. Category-dependent lookups go to the factory StudyFactory returns for the
 * category, and some of them pass this question along.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Question
{
    public int category { get; set; }
    public int testId { get; set; }
    public int formId { get; set; }
    public int levelId { get; set; }
    public int typeId { get; set; }
    public int questionTitleId { get; set; }
    public string subjectId { get; set; }

    public string question { get; set; }
    public string questionJp { get; set; }

    public string answer { get; set; }
    public string miss1 { get; set; }
    public string miss2 { get; set; }
    public string miss3 { get; set; }

    public string answerJp { get; set; }
    public string miss1Jp { get; set; }
    public string miss2Jp { get; set; }
    public string miss3Jp { get; set; }

    public string explanation { get; set; }

    public string soundAnswer { get; set; }
    public string soundQuestion { get; set; }
    public string soundMiss1 { get; set; }
    public string soundMiss2 { get; set; }
    public string soundMiss3 { get; set; }

    public string answerPronunciation { get; set; }
    public string miss1Pronunciation { get; set; }
    public string miss2Pronunciation { get; set; }
    public string miss3Pronunciation { get; set; }

    public Question() { 
    }

    public Question(string json) {
        // The payload must be a JSON object, because the cast to IDictionary fails for anything
        // else. Every key except explanation and the four pronunciation keys must hold a non-null
        // value, because ToString on a null entry throws.
        IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize(json);
        // Numbers go through ToString and int.Parse, so whichever numeric type the parser yields
        // becomes an int. A fractional value such as 3.5 fails to parse.
        category = int.Parse(dic["category"].ToString());
        testId = int.Parse(dic["testId"].ToString());
        formId = int.Parse(dic["formId"].ToString());
        levelId = int.Parse(dic["levelId"].ToString());
        typeId = int.Parse(dic["typeId"].ToString());
        questionTitleId = int.Parse(dic["questionTitleId"].ToString());

        subjectId = dic["subjectId"].ToString();

        question = dic["question"].ToString();
        questionJp = dic["questionJp"].ToString();

        answer = dic["answer"].ToString();
        miss1 = dic["miss1"].ToString();
        miss2 = dic["miss2"].ToString();
        miss3 = dic["miss3"].ToString();

        answerJp = dic["answerJp"].ToString();
        miss1Jp = dic["miss1Jp"].ToString();
        miss2Jp = dic["miss2Jp"].ToString();
        miss3Jp = dic["miss3Jp"].ToString();

        // explanation is optional: a null value leaves the property null instead of throwing.
        if (dic["explanation"] != null) {
            explanation = dic["explanation"].ToString();
        }

        soundAnswer = dic["soundAnswer"].ToString();
        soundQuestion = dic["soundQuestion"].ToString();
        soundMiss1 = dic["soundMiss1"].ToString();
        soundMiss2 = dic["soundMiss2"].ToString();
        soundMiss3 = dic["soundMiss3"].ToString();

        // The pronunciation entries are cast rather than converted. A null stays null, while a
        // non-string value throws an invalid cast.
        answerPronunciation = (string)dic ["answerPronunciation"];
        miss1Pronunciation = (string)dic ["miss1Pronunciation"];
        miss2Pronunciation = (string)dic ["miss2Pronunciation"];
        miss3Pronunciation = (string)dic ["miss3Pronunciation"];
    }

    public string ToJson() {
        // Null properties are written too, so every key appears in the output under the same name
        // the constructor reads.
        IDictionary dic = new Dictionary<string, object>();

        dic.Add ("category", category);
        dic.Add ("testId", testId);
        dic.Add ("formId", formId);
        dic.Add ("levelId", levelId);
        dic.Add ("typeId", typeId);
        dic.Add ("questionTitleId", questionTitleId);

        dic.Add("subjectId", subjectId);

        dic.Add("question", question);
        dic.Add("questionJp", questionJp);

        dic.Add("answer", answer);
        dic.Add("miss1", miss1);
        dic.Add("miss2", miss2);
        dic.Add("miss3", miss3);

        dic.Add("answerJp", answerJp);
        dic.Add("miss1Jp", miss1Jp);
        dic.Add("miss2Jp", miss2Jp);
        dic.Add("miss3Jp", miss3Jp);

        dic.Add("explanation", explanation);

        dic.Add("soundAnswer", soundAnswer);
        dic.Add("soundQuestion", soundQuestion);
        dic.Add("soundMiss1", soundMiss1);
        dic.Add("soundMiss2", soundMiss2);
        dic.Add("soundMiss3", soundMiss3);

        dic.Add("answerPronunciation", answerPronunciation);
        dic.Add("miss1Pronunciation", miss1Pronunciation);
        dic.Add("miss2Pronunciation", miss2Pronunciation);
        dic.Add("miss3Pronunciation", miss3Pronunciation);

        return MiniJSON.Json.Serialize(dic);
    }

    public float GetMaxTime()
    {
        if (question != null) {
            // Allows 30 seconds plus one second per full 10 characters. Integer division drops the
            // remainder, so a 45-character question gets 30 + 4 = 34 seconds and a null question
            // gets 30.
            return 30f + (question.Length / 10);
        }
        return 30f;
    }

    public float GetSpeedyTime()
    {
        if (question != null)
        {
            // Uses the same length rule on a 5-second base: a 45-character question gets 5 + 4 = 9
            // seconds.
            return 5f + (question.Length / 10);
        }
        return 5f;
    }

    public bool IsCenter(){
        // category is cast to EnumCategory to pick the factory, and the result depends on that
        // factory and formId.
        return StudyFactory.CreateFactory ((EnumCategory)category).IsCenterPosition (formId);
    }

    public string GetGenreTytle(){
        return StudyFactory.CreateFactory ((EnumCategory)category).GetGenreTitle (this);
    }

    public string GetQuestionTitle(){
        return StudyFactory.CreateFactory((EnumCategory)category).GetQuestionTitle(this);
    }

    /// <summary>
    /// Numbers the wrong choices 1 to 3, so the correct answer is reachable only through answer.
    /// Any other number logs an error and returns null.
    /// </summary>
    public string GetSelection(int no){
        switch(no){
        case 1:
            return miss1;
        case 2:
            return miss2;
        case 3:
            return miss3;
        default:
            Debug.LogError("GetSelection param is 1~3 but no is"+no);
            break;
        }
        return null;
    }

    /// <summary>
    /// Returns the sound name for wrong choice 1 to 3, with the same log-and-null rule for other
    /// numbers as GetSelection.
    /// </summary>
    public string GetSound(int no){
        switch(no){
            case 1:
                return soundMiss1;
            case 2:
                return soundMiss2;
            case 3:
                return soundMiss3;
            default:
                Debug.LogError("GetSelection param is 1~3 but no is"+no);
                break;
        }
        return null;
    }

    /// <summary>
    /// Returns the pronunciation of wrong choice 1 to 3, or null after logging for any other
    /// number.
    /// </summary>
    public string GetSelectionPronunciation(int no){
        switch(no){
        case 1:
            return miss1Pronunciation;
        case 2:
            return miss2Pronunciation;
        case 3:
            return miss3Pronunciation;
        default:
            Debug.LogError("GetSelection param is 1~3 but no is"+no);
            break;
        }
        return null;
    }

    /// <summary>
    /// Returns the Japanese text of wrong choice 1 to 3, or null after logging for any other
    /// number.
    /// </summary>
    public string GetSelectionJp(int no){
        switch(no){
        case 1:
            return miss1Jp;
        case 2:
            return miss2Jp;
        case 3:
            return miss3Jp;
        default:
            Debug.LogError("GetSelection param is 1~3 but no is"+no);
            break;
        }
        return null;
    }

    public void LogAll()
    {
        // Walks every public property by reflection and logs each name and value on its own line,
        // so properties added later are logged without changes here.
        System.Type type = this.GetType();
        System.Reflection.PropertyInfo[] pinfo = type.GetProperties();

        foreach (System.Reflection.PropertyInfo f in pinfo)
        {
            Debug.Log("f.Name;" + f.Name + " value:" + f.GetValue(this, null));
        }
    }
}
