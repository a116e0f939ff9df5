/*
 * Validates the pronunciation segment master data once, when the component starts. It fetches
 * every row from PronunciationSegmentDao and checks that segment ids are unique across the list.
 * It then checks each row's type id, mark and book reference. Every check reports a failure only
 * through Debug.LogError and returns a bool that Start discards, so a bad row never stops the
 * remaining rows or checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PronunciationSegmentCheck : MonoBehaviour
{
    private void Start()
    {
        List<PronunciationSegment> all = PronunciationSegmentDao.GetInst().GetAll();
        // Uniqueness is checked over the whole list first and stops at the first repeated id, so
        // with ids 4, 9, 4, 9 only 4 is reported.
        CheckSegmentId(all);
        for (int i = 0; i < all.Count; i++)
        {
            CheckTypeId(all[i]);
            CheckMark(all[i]);
            CheckBookRef(all[i]);
        }
    }

    /// <summary>
    /// Only the dictionary keys are used, as the set of ids already seen; the stored text is never
    /// read.
    /// </summary>
    public bool CheckSegmentId(List<PronunciationSegment> pronunSegmentList)
    {
        Dictionary<Int32, String> listCount = new Dictionary<Int32, String>();

        for (int i = 0; i < pronunSegmentList.Count; i++)
        {
            if (!listCount.ContainsKey(pronunSegmentList[i].segmentId))
            {
                listCount.Add(pronunSegmentList[i].segmentId, "PronunciationSegment segmentId is listed");
            }
            else
            {
                Debug.LogError("PronunciationSegment segmentId is not unique: " + pronunSegmentList[i].segmentId);
                return false;
            }
        }

        return true;
    }

    public bool CheckTypeId(PronunciationSegment pronunSegment)
    {
        int i = pronunSegment.typeId;

        // Only type ids 1 and 2 pass; every other value, including 0, is logged with the segment
        // id.
        if (i == 1 || i == 2)
        {
            return true;
        }
        else
        {
            Debug.LogError("PronunciationSegment typedId: " + i + " should be 1~3 at segmentId: " + pronunSegment.segmentId);
            return false;
        }
    }

    public bool CheckBookRef(PronunciationSegment pronunSegment)
    {
        int i = pronunSegment.bookRef;

        // Zero is accepted as no reference, so together with the next branch the valid range is 0
        // to 19; for example 20 or -1 fails.
        if (i == 0)
        {
            return true;
        }
        else if (1 <= i && i <= 19)
        {
            return true;
        }
        else
        {
            Debug.LogError("PronunciationSegment bookRef: " + i + " should be 1~19 at segmendId: " + pronunSegment.segmentId);
            return false;
        }
    }

    public bool CheckMark(PronunciationSegment pronunSegment)
    {
        string str = pronunSegment.mark;

        // A mark fails when it is null or empty; a string of spaces still passes.
        if (str != string.Empty && str != null)
        {
            return true;
        }

        Debug.LogError("PronunciationSegment mark is empty at segmentId: " + pronunSegment.segmentId);

        return false;
    }
}
