/*
 * Stores progress on one question as a row of the QuestionState table: result counters, flags and
 * review stages. AddResult bumps the counter for a quiz outcome. Reviewd and ReviewAuto advance
 * the review stages, and they also update a stored review success count, the report's review count
 * and an achievement counter. GetQuestion loads the question content through the factory for the
 * stored category, testId and formId.
 */
using System;
using MiniJSON;

public class QuestionState
{
    public QuestionState ()
    {
    }

    [EasySQLiteManager.PrimaryKey]
    public string id { get; set; }
    public int category { get; set; }
    public int testId { get; set; }
    public int formId { get; set; }
    //学習者の解答
    public long time { get; set; }
    public int showCount { get; set; }

    //マスターフラグ
    public int masterFlag { get; set; }

    //重要フラグ
    public int starFlag { get; set; }

    //復習
    public int reviewFlag { get; set; }
    public long reviewTime { get; set; }
    public int review0 { get; set; }
    public int review1 { get; set; }
    public int review7 { get; set; }
    public int selection { get; set; }
    //正解フラグ
    public int state { get; set; }
    public int speedyCount { get; set; }
    public int correctCount { get; set; }
    public int wrongCount { get; set; }
    public int passCount { get; set; }
    public int timeoverCount { get; set; }

    public static void CreateTabel()
    {
        string sql = "CREATE TABLE \"QuestionState\" (\"id\" Text PRIMARY KEY NOT NULL, \"category\" INTEGER,\"testId\" INTEGER,\"formId\" INTEGER,\"time\" INTEGER,\"showCount\" INTEGER,\"masterFlag\" INTEGER,\"starFlag\" INTEGER,\"reviewFlag\" INTEGER,\"reviewTime\" INTEGER,\"review0\" INTEGER,\"review1\" INTEGER,\"review7\" INTEGER,\"selection\" INTEGER,\"state\" INTEGER,\"speedyCount\" INTEGER,\"correctCount\" INTEGER,\"wrongCount\" INTEGER,\"passCount\" INTEGER,\"timeoverCount\" INTEGER)";
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(sql);
    }

    public string GetTimeText() {
        UnityEngine.Debug.Log("time:"+time);
        if(time <= 0){
            return "-";
        }
        // time is read on the scale Reviewd uses for reviewTime: DateTime ticks divided by
        // 1,000,000, which is units of 0.1 s. Multiplying back restores ticks with the dropped
        // remainder as zero. A value of zero or less shows as a dash.
        return new DateTime(time * 1000000).ToString();
    }

    /// <summary>
    /// Any outcome outside the five listed cases leaves every counter unchanged.
    /// </summary>
    public void AddResult(EnumQuizeResult state){
        switch(state){
        case EnumQuizeResult.DoubleCircle:
            speedyCount++;
            break;
        case EnumQuizeResult.Correct:
            correctCount++;
            break;
        case EnumQuizeResult.Wrong:
            wrongCount++;
            break;
        case EnumQuizeResult.Pass:
            passCount++;
            break;
        case EnumQuizeResult.TimeOver:
            timeoverCount++;
            break;
        }
    }

    public Question GetQuestion(){
        Question question = StudyFactory.CreateFactory((EnumCategory)category).GetQuestion(testId,formId);
        return question;
    }

    public void Reviewd(EnumReviewType reviewType){
        // Dividing ticks by 1,000,000 stores the time in tenths of a second, the scale GetTimeText
        // expects.
        reviewTime = DateTime.Now.Ticks/1000000;
        switch(reviewType){
        case EnumReviewType.Latest:
            review0 = 1;
            break;
        case EnumReviewType.OneDay:
            review1 = 1;
            break;
        case EnumReviewType.OneWeek:
            review7 = 1;
            break;
        // Any other review type only logs, and the counters below still run.
        default:
            UnityEngine.Debug.Log("error");
            break;
        }

        //一定回数復習
        if (!IxdaLixUtil.GetBool ("PREF_KEY_GET_REVIEW_REWARD", false)) {
            int successCount = IxdaLixPlayerPrefs.GetInt ("PREF_KEY_REVIEW_SUCCESS_COUNT", 0);
            if (10 > successCount) {
                successCount++;
            }
            IxdaLixPlayerPrefs.SetInt ("PREF_KEY_REVIEW_SUCCESS_COUNT", successCount);
        }

        ReportModel.CountUpReviewNo ();

        // ACHIEVMENT
        AchievementStateDao.GetInst().CountUp(3, 1);
    }

    /// <summary>
    /// Does nothing unless reviewFlag is 1.
    /// </summary>
    public void ReviewAuto(){
        if (reviewFlag == 1) {
            //一定回数復習
            if (!IxdaLixUtil.GetBool ("PREF_KEY_GET_REVIEW_REWARD", false)) {
                int successCount = IxdaLixPlayerPrefs.GetInt ("PREF_KEY_REVIEW_SUCCESS_COUNT", 0);
                if (10 > successCount) {
                    successCount++;
                }
                IxdaLixPlayerPrefs.SetInt ("PREF_KEY_REVIEW_SUCCESS_COUNT", successCount);
            }

            ReportModel.CountUpReviewNo ();

            // ACHIEVMENT
            AchievementStateDao.GetInst().CountUp(3, 1);

            // Sets the first unset stage in the order review0, review1, review7. Setting review7,
            // or finding all three already set, clears reviewFlag so later calls do nothing.
            // Unlike Reviewd, this leaves reviewTime unchanged.
            if (review0 == 0) {
                review0 = 1;
            } else if (review1 == 0) {
                review1 = 1;
            }  else if (review7 == 0) {
                review7 = 1;
                reviewFlag = 0;
            } else {
                reviewFlag = 0;
            }  
        }

    }
}
