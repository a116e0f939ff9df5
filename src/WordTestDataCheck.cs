/*
 * Validates the word test master data when the component starts. Segment ids must be unique across
 * all rows, and they are also the key each error message uses to point at a row. Start then runs
 * eight per-row checks: type id 1 to 4, level id 1 to 8, and whether each English and Japanese
 * text pair is filled in consistently. Every check only logs and returns a bool that is ignored,
 * so all rows are checked regardless of failures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WordTestDataCheck : MonoBehaviour
{
    private void Start()
    {
        List<WordTest> wordTestList = WordTestDao.GetInst().GetAll();
        CheckSegmentId(wordTestList);

        CheckSegmentId(wordTestList);
        

        for (int i = 0; i < wordTestList.Count; i++)
        {
            CheckTypeId(wordTestList[i]);
            CheckLevelId(wordTestList[i]);
            CheckAnswerJPandAnswer(wordTestList[i]);
            CheckMiss1JPandMiss1(wordTestList[i]);
            CheckMiss2JPandMiss2(wordTestList[i]);
            CheckMiss3JPandMiss3(wordTestList[i]);
            CheckSynonymandSynonymJP(wordTestList[i]);
            CheckAnytonymandAntonymJP(wordTestList[i]);


        }
    }

    public bool CheckSegmentId(List<WordTest> wordSegmentList)
    {
        // Only the keys matter; on the first repeated segment id the scan logs it and returns
        // false.
        Dictionary<Int32, String> listCount = new Dictionary<Int32, String>();

        for (int i = 0; i < wordSegmentList.Count; i++)
        {
            if (!listCount.ContainsKey(wordSegmentList[i].segmentId))
            {
                listCount.Add(wordSegmentList[i].segmentId, "WordTest segmentId is listed");
            }
            else
            {
                Debug.LogError("WordTest segmentId is not unique: " + wordSegmentList[i].segmentId);
                return false;
            }
        }

        return true;
    }

    public bool CheckTypeId(WordTest wordList)
    {
        int i = wordList.typeId;

        // Both bounds are inclusive: 1 and 4 pass, and 0 and 5 fail.
        if (i >= 1 && i <= 4)
        {
            return true;
        }
        else
        {
            Debug.LogError("WordTest type id: " + i + " is not on definintion at segmentId: " + wordList.segmentId);
            return false;
        }
    }

    public bool CheckLevelId(WordTest wordCheck)
    {
        int i = wordCheck.levelId;

        // Accepted levels are 1 through 8 inclusive; 0 or 9 fails.
        if (i >= 1 && i <= 8)
        {
            return true;
        }
        else
        {
            Debug.LogError("WordTest levelId: " + i + " Should be 1~7 at segmentId: " + wordCheck.segmentId);
            return false;
        }
    }

    public bool CheckAnswerJPandAnswer(WordTest wordCheck)
    {
        string answer = wordCheck.answer;
        string answerJP = wordCheck.answerJp;

        // Only null counts as missing here, so an empty string in either field still passes; the
        // answer and its Japanese text must both be non-null.
        if (answer != null && answerJP != null)
        {
            return true;
        }
        else
        {
            Debug.LogError("WordTest answer or answerJP is empty at segment : " + wordCheck.segmentId);
            return false;
        }
    }

    public bool CheckMiss1JPandMiss1(WordTest wordCheck)
    {
        string miss1 = wordCheck.miss1;
        string miss1JP = wordCheck.miss1Jp;

        // The three miss pairs follow the same rule as the answer: both fields of each pair must
        // be non-null.
        if (miss1 != null && miss1JP != null)
        {
            return true;
        }
        else
        {
            Debug.LogError("WordTest miss1 or miss1Jp is empty at segment :" + wordCheck.segmentId);
            return false;
        }
    }

    public bool CheckMiss2JPandMiss2(WordTest wordCheck)
    {
        string miss2 = wordCheck.miss2;
        string miss2JP = wordCheck.miss2Jp;

        if (miss2 != null && miss2JP != null)
        {
            return true;
        }
        else
        {
            Debug.LogError("Wordtest miss2 and miss2Jp is empty at segment :" + wordCheck.segmentId);
            return false;
        }
    }

    public bool CheckMiss3JPandMiss3(WordTest wordCheck)
    {
        string miss3 = wordCheck.miss3;
        string miss3JP = wordCheck.miss3Jp;

        if (miss3 != null && miss3JP != null)
        {
            return true;
        }
        else
        {
            Debug.LogError("Wordtest miss3 and miss3Jp is empty at segment ID :" + wordCheck.segmentId);
            return false;
        }
    }

    public bool CheckSynonymandSynonymJP(WordTest wordCheck)
    {
        string synonym = wordCheck.synonym;
        string synonymJP = wordCheck.synonymJp;

        // Synonyms are optional as a pair. Both set or both null passes, and only one without the
        // other fails; for example, a synonym with a null synonymJp returns false.
        if (synonym != null && synonymJP != null)
        {
            return true;
        }

        if (synonym == null && synonymJP == null)
        {
            return true;
        }

        else
        {
            Debug.LogError("Wordtest synonym and synonymJP is empty at segment ID :" + wordCheck.segmentId);
            return false;
        }
        
    }

    public bool CheckAnytonymandAntonymJP(WordTest wordCheck)
    {
        string antonym = wordCheck.antonym;
        string antonymJP = wordCheck.antonymJp;

        // Antonyms follow the same both-or-neither rule as synonyms.
        if (antonym != null && antonymJP != null)
        {
            return true;
        }

        if (antonym == null && antonymJP == null)
        {
            return true;
        }
        
        else
        {
            Debug.LogError("WordTest anytonym and antonymJP is empty at segment ID: " + wordCheck.segmentId);
            return false;
        }

    }
}
