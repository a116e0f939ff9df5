/*
 * Validates the word definition master data when the component starts. Every definition must name
 * a segment that exists in the pronunciation segment table, and definition ids must be unique.
 * Both checks stop at their first failure and only log it. The reference check runs first, and its
 * result does not stop the id check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WordDefinitionCheck : MonoBehaviour
{
    private void Start()
    {
        List<PronunciationWordDefinition> all = PronunciationWordDefinitionDao.GetInst().GetAll();
        CheckSegmentid(all);

        CheckWordDefinition(all);
        
        
    }

    public bool CheckWordDefinition(List<PronunciationWordDefinition> wordDefinitionList)
    {
        // Only the keys matter; the first repeated id logs and ends the scan.
        Dictionary<Int32, String> listCount = new Dictionary<Int32, String>();

        for (int i = 0; i < wordDefinitionList.Count; i++)
        {
            if (!listCount.ContainsKey(wordDefinitionList[i].id))
            {
                listCount.Add(wordDefinitionList[i].id, "PronunciationWordDefinition id is listed");
            }
            else
            {
                Debug.LogError("PronunciationWordDefinition id is not unique: " + wordDefinitionList[i].id);
                return false;
            }
        }

        return true;
    }

    public bool CheckSegmentid(List<PronunciationWordDefinition> wordDefinitionList)
    {
        for (int i = 0; i < wordDefinitionList.Count; i++)
        {
            int segmentid = wordDefinitionList[i].segmentId;

            // Segment id 0 is treated as blank and fails before any lookup.
            if (segmentid == 0)
            {
                Debug.LogError("PronunciationWordDefinition segment is blank at id" + wordDefinitionList[i].id);
                return false;
            }

            // A null result from PronunciationSegmentDao means the referenced segment does not
            // exist, and the scan stops at that row.
            PronunciationSegment segment = PronunciationSegmentDao.GetInst().Get(segmentid);

            if (segment == null)
            {
                Debug.LogError("PronunciationWordDefinition segmentId : " + segmentid + " doesn't exist in PronunciationSegment Table at segmentid: " + wordDefinitionList[i].segmentId);
                return false;
            }
        }

        return true;
    }
}
