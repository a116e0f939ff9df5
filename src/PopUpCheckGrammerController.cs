/*
 * Runs an adaptive grammar self-check that starts from the stored GrammerLevelSetting and draws
 * three random segments for level wordLevel+1. The user marks each segment as known or unknown.
 * Three knowns move up a level with a fresh set, two unknowns move down a level, and two knowns
 * with one unknown end the check. upStop and downStop keep the level moving in one direction only;
 * Result saves the final level and replaces this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpCheckGrammerController : MonoBehaviour {
    int level;

    public TextMesh questionTitleText;

    public TextMesh questionContentText;

    List<GrammerSegment> list;
    private int count;

    private int knowCount;
    private int unknownCount;

    private int wordLevel;

    private bool upStop;
    private bool downStop;

    void Start()
    {
        wordLevel = GameFlagDao.GetInst().GetInt("GrammerLevelSetting", 0);

        UpdateList();

        Show(list[count]);
    }

    /// <summary>
    /// Replaces the set and resets count and both tallies; returns true only when exactly three
    /// segments came back.
    /// </summary>
    private bool UpdateList()
    {
        list = GrammerSegmentDao.GetInst().GetRandomly(wordLevel+1, 3);
        count = 0;
        knowCount = 0;
        unknownCount = 0;

        if (list == null)
        {
            return false;
        }
        else
        {
            if(list.Count == 3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    void Show(GrammerSegment grammerSegment)
    {
        questionTitleText.text = grammerSegment.title;
        questionContentText.text = grammerSegment.explanation;

        questionContentText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
        // count then points at the next item, so Check reads list[count] directly.
        count++;
    }

    //unknown
    public void UnknowButton()
    {
        unknownCount++;
        Check();
    }

    //know
    public void KnowButton()
    {
        knowCount++;
        Check();
    }

    /// <summary>
    /// Each set takes at most three answers before a decision, so list[count] stays within 0 to 2.
    /// For example, at level 2 three knowns give level 3 with downStop set, and then two unknowns
    /// end the check at 3.
    /// </summary>
    void Check()
    {
        if (knowCount == 3)
        {
            if (upStop)
            {
                Result(wordLevel);
            }
            else
            {
                wordLevel++;
                downStop = true;

                //S
                bool check = UpdateList();
                Debug.Log("wordLevel:" + wordLevel);
                if (check)
                {
                    Show(list[count]);
                }
                else
                {
                    // The new level has no full set, so the last level passed is saved.
                    Result(wordLevel-1);
                }
            }
        }
        else if (knowCount == 2 && unknownCount == 1)
        {
            Result(wordLevel);
        }
        else if (unknownCount >= 2)
        {
            if (downStop || wordLevel == 0)
            {
                Result(wordLevel);
            }
            else
            {
                wordLevel--;
                upStop = true;
                UpdateList();
                Show(list[count]);
            }
        }
        else
        {
            Show(list[count]);
        }
    }

    void Result(int level)
    {
        GameFlagDao.GetInst().SetInt("GrammerLevelSetting", level);
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpResultCheckGrammer", 1);
    }

}
