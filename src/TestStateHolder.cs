/*
 * Keeps the answer log of the current stage in static fields. Clear(stage) empties the answer list
 * and question map, remembers the stage and starts a timer, which Update advances only while an
 * instance of this component is enabled. Answers are appended with AddTestStateRecored. The ratio,
 * summary text and boss check read that log and the stored stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TestStateHolder : MonoBehaviour {
    public static List<QuestionState> testStateRecord = new List<QuestionState>();
    public static Dictionary<string, Question> questionMap = new Dictionary<string, Question>();
    private static Stage stage;
    public static int latestLevel = 1;

    private static float duration;
    private static bool isCounting;

    void Update() {
        // 計測
        if (isCounting) {
            duration += Time.deltaTime;
        }
    }

    public static List<QuestionState> GetQuestionStateList() {
        return testStateRecord;
    }

    public static List<QuestionState> GetQuestionStateListCopy() {
        return new List<QuestionState>(testStateRecord);
    }

    /// <summary>
    /// Counts DoubleCircle and Correct as right and everything else as wrong: 8 records with 2
    /// wrong give 0.75. An empty log gives 0/0, which as a float is NaN.
    /// </summary>
    public static float GetCorrectRacio() {
        List<QuestionState> wrongs = new List<QuestionState>();
        List<QuestionState> copy = GetQuestionStateListCopy();

        foreach (QuestionState test in copy) {
            switch (test.state) {
                case (int)EnumQuizeResult.DoubleCircle:
                case (int)EnumQuizeResult.Correct:
                    break;
                default:
                    wrongs.Add(test);
                    break;
            }
        }

        float ret = (float)(copy.Count - wrongs.Count) / (float)copy.Count;
        return ret;
    }

    public static Question GetQuestion(string id) {
        if (questionMap.ContainsKey(id)) {
            return questionMap[id];
        }

        return null;
    }

    /// <summary>
    /// Every answer is appended, including repeats of an id, but the map keeps the question first
    /// stored for that id.
    /// </summary>
    public static void AddTestStateRecored(QuestionState testState, Question question) {
        testStateRecord.Add(testState);
        if (!questionMap.ContainsKey(testState.id)) {
            questionMap.Add(testState.id, question);
        }
    }

    public static void Clear(Stage stage) {
        TestStateHolder.stage = stage;
        testStateRecord.Clear();
        questionMap.Clear();
        isCounting = true;
    }

    /// <summary>
    /// Stops the timer and builds a summary of total and correct answers for the stored stage,
    /// prefixed by its province name unless that is NoProvince. Clear must have set the stage
    /// first.
    /// </summary>
    public static string GetStudyplusText() {
        isCounting = false;
        int correctCount = 0;

        foreach (QuestionState state in testStateRecord) {
            if (state.state == (int)EnumQuizeResult.DoubleCircle || state.state == (int)EnumQuizeResult.Correct) {
                correctCount++;
            }
        }

        string provinceName = string.Empty;
        if (stage.province != (int)EnumProvince.NoProvince) {
            provinceName = ProvinceDao.GetInst().Get((EnumProvince)stage.province).nameJp + "の";
        } 

        return provinceName + stage.nameJp + "にて" + testStateRecord.Count + "問中" + correctCount + "問正解!";
    }

    // ボス戦のための時間
    // スタディプラスが、ボス戦中は、計測しないように
    public static float GetDurationTime() {
        // Reads and zeroes the elapsed time, so each call returns only the time counted since the
        // previous call.
        float ret = duration;
        duration = 0f;
        return ret;
    }

    public static bool isSpecialBoss() {

        if (stage == null) {
            return false;
        }  
        
        // Integer division makes id / URASTAGE_NO equal 1 for every id from URASTAGE_NO up to
        // twice that value minus one, when the constant is positive.
        if(stage.id == 20000 || stage.id == 135 || stage.id / MyConst.URASTAGE_NO == 1) {
            return true;
        }

        if (stage.province == (int)EnumProvince.AztecIntiChi ||
            stage.province == (int)EnumProvince.Bahamut ||
            stage.province == (int)EnumProvince.Corridor ||
            stage.province == (int)EnumProvince.GalapagosIsland ||
            stage.province == (int)EnumProvince.NoProvince
        ) {
            return true;
        }

        return false;
    }
}
