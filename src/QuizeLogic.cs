/*
 * Picks a question attribute weighted by the average level, chooses the correct answer slot, and
 * records an answer. SaveResult turns the chosen slot into a result kind and an exploreId, sets
 * TestStateHolder.latestLevel by category, and hands all of it to QuestionStateDao.
 */
using System;
using UnityEngine;

public class QuizeLogic {
	public QuizeLogic() {
	}

	#region Methods

	public static EnumAttribute SelectAttribute() {
		// Half the average level moves weight from the first three entries to the next three:
		// average level 10 gives 15, 15, 15, 15, 15, 15, 10.
		float addition = LevelManager.GetAverageLevel()/2f;

		return (EnumAttribute)(IxdaLixUtil.EncountArray(new float[] { 20 - addition, 20 - addition, 20 - addition, 10 + addition, 10 + addition, 10 + addition, 10 }) + 1);
	}

	public virtual int GetAnserPosition() {
		System.Random sr = new System.Random();
		//intの取得
		int num = sr.Next(4);
		// Next(4) yields 0 to 3, so slots run 1 to 4.
		return num + 1;
	}

	public virtual void SaveResult(Question test, int i, int answer, int exploreCount, float time) {
		EnumQuizeResult enumResult = EnumQuizeResult.TimeOver;

		// 解答位置を入れる
		if (i == answer) {
			if (time < test.GetSpeedyTime()) {
                // ダブルピースにしたらしいが、そのまま実装
                enumResult = EnumQuizeResult.DoubleCircle;
			}
			else
			{
				enumResult = EnumQuizeResult.Correct;
			}
		}
		else if (i == -1) {
			enumResult = EnumQuizeResult.TimeOver;
		}
        else if (i == -2) {
            enumResult = EnumQuizeResult.Pass;
        }
        else {
			enumResult = EnumQuizeResult.Wrong;
		}

        // exploreId counts the chosen slot among the wrong ones: with answer 3, slot 4 gives 3 and
        // slot 2 gives 2. Since answer is at least 1, a pass (-2) lands in the last branch and
        // stays -2.
        int exploreId = 0;

        if (i == answer)
        {
            exploreId = 0;
        }
        else if (i == -1)
        {
            exploreId = -1;
        }
       else if (i > answer)
        {
            exploreId = i - 1;
        }
       else if (i < answer)
        {
            exploreId = i;
        }

        if (test.category == (int)EnumCategory.DailyQuestion) {
            TestStateHolder.latestLevel = test.levelId + 3;
        }
        else if (test.category == (int)EnumCategory.Normal) {
            TestStateHolder.latestLevel = 8; // サンタ
        }
        else if (test.category == (int)EnumCategory.CookieChallenge) {
            TestStateHolder.latestLevel = 3;
        }
        else {
            TestStateHolder.latestLevel = test.levelId;
        }

		QuestionStateDao.GetInst().Answer(test, (EnumCategory)test.category, test.testId, test.formId, enumResult, exploreId);
	}
    
    #endregion
}
