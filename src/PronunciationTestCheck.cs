/*
 * Validates the pronunciation test master data when the component starts. Start loads every row
 * from PronunciationTestDao and first checks that test ids are unique. It then checks, per row,
 * that the answer id matches the row's own test id and that the same id and the three different
 * ids each fall in 1 to 126. Results are only logged and the returned bools are ignored, so every
 * row is checked even after a failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PronunciationTestCheck : MonoBehaviour
{
    private void Start()
    {
        List<PronunciationTest> all = PronunciationTestDao.GetInst().GetAll();

        CheckTestId(all);

        for (int i = 0; i < all.Count; i++)
        {
            CheckAnswerId(all[i]);
            CheckSameId(all[i]);
            CheckDifferent1Id(all[i]);
            CheckDifferent2Id(all[i]);
            CheckDifferent3Id(all[i]);
        }
    }

    public bool CheckTestId(List<PronunciationTest> pronunTestList)
    {
        // The keys record the test ids already seen; the first repeat logs and ends the scan, so a
        // later duplicate is not reported until the earlier one is removed.
        Dictionary<Int32, String> listCount = new Dictionary<Int32, String>();

        for (int i = 0; i < pronunTestList.Count; i++)
        {
            if (!listCount.ContainsKey(pronunTestList[i].testId))
            {
                listCount.Add(pronunTestList[i].testId, "PronunciationTest testId is listed");
            }
            else
            {
                Debug.LogError("PronunciationTest testId is not unique: " + pronunTestList[i].testId);
                return false;
            }
        }

        return true;
    }

    public bool CheckAnswerId(PronunciationTest pronunTest)
    {
        int i = pronunTest.answerId;
        int j = pronunTest.testId;

        // Each row's answer id must equal its own test id: a row with testId 12 and answerId 12
        // passes, and answerId 13 fails.
        if (i == j)
        {
            return true;
        }
        else
        {
            Debug.LogError("Pronunciation answerId: " + i + " is not on column testId " + j);
            return false;
        }
    }

    public bool CheckSameId(PronunciationTest pronunTest)
    {
        int i = pronunTest.sameId;

        // The bound is inclusive at both ends, so 1 and 126 pass while 0 and 127 fail; the three
        // different-id checks below use the same range.
        if (1 <= i && i <= 126)
        {
            return true;
        }
        else
        {
            Debug.LogError("Pronunciation sameId: " + i + " should be 1~126 at testId: " + pronunTest.testId);
            return false;
        }
    }

    public bool CheckDifferent1Id(PronunciationTest pronunTest)
    {
        int i = pronunTest.different1Id;

        if (1 <= i && i <= 126)
        {
            return true;
        }
        else
        {
            Debug.LogError("Pronunciation sameId: " + i + " should be 1~126 at testId: " + pronunTest.testId);
            return false;
        }
    }

    public bool CheckDifferent2Id(PronunciationTest pronunTest)
    {
        int i = pronunTest.different2Id;

        if (1 <= i && i <= 126)
        {
            return true;
        }
        else
        {
            Debug.LogError("Pronunciation sameId: " + i + " should be 1~126 at testId: " + pronunTest.testId);
            return false;
        }
    }

    public bool CheckDifferent3Id(PronunciationTest pronunTest)
    {
        int i = pronunTest.different3Id;

        if (1 <= i && i <= 126)
        {
            return true;
        }
        else
        {
            Debug.LogError("Pronunciation sameId: " + i + " should be 1~126 at testId: " + pronunTest.testId);
            return false;
        }
    }
}
