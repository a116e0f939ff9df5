/*
 * Validates the area table at scene start by loading every area once and running five independent
 * checks over the same list: unique ids, before and after story references, present type and
 * amount pairs, and need ids. Each check walks the list in order. At the first bad row it logs an
 * error and returns false, and no later rows are inspected; otherwise it logs a success line and
 * returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AreaDataCheck : MonoBehaviour {

    void Start()
    {
        // Start ignores every returned bool, so a failed check does not stop the checks after it,
        // and results appear only in the console.
        List<Area> areaList = AreaDao.GetInst().GetAll();
        this.CheckId(areaList);
        this.CheckBeforeStory(areaList);
        this.CheckAfterStory(areaList);
        this.CheckPresentTypeAndAmount(areaList);
        this.CheckNeedID(areaList);
    }
    public bool CheckId(List<Area> areaList)
    {
        // The dictionary serves as a set of seen ids and the stored string is never read. For ids
        // 3, 5, 3 the third row hits ContainsKey, logs that 3 is not unique and returns false.
        Dictionary<int, String> areaDictionary = new Dictionary<int, string>();
        for (int count = 0; count < areaList.Count; count++)
        {
            if (!areaDictionary.ContainsKey(areaList[count].id))
            {
                areaDictionary.Add(areaList[count].id, "Add Id");
            }
            else {
                Debug.LogError("Area id: " + areaList[count].id + " is not unique");
                return false;
            }
        }
        Debug.Log("Area id is unique");
        return true;
    }
    public bool CheckBeforeStory(List<Area> areaList) {
        for (int count = 0; count < areaList.Count; count++)
        {
            int beforeStoryId = areaList[count].beforeStory;
            // Zero counts as no story and is never looked up; any other value must return a
            // non-null list from the story table or the whole check fails.
            if (beforeStoryId == 0)
            {
                continue;
            }
            List<Story> tempList = StoryDao.GetInst().Get(beforeStoryId);
            if (tempList == null)
            {
                Debug.LogError("Area beforeStory:" + beforeStoryId + " doesn't exist in Story Table at id" + areaList[count].id);
                return false;
            }
        }
        Debug.Log("Area beforeStory is ok");
        return true;
    }
    public bool CheckAfterStory(List<Area> areaList) {
        for (int count = 0; count < areaList.Count; count++)
        {
            int afterStory = areaList[count].afterStory;
            if (afterStory == 0) {
                continue;
            }
            // Same rule as CheckBeforeStory: a null result for a non-zero id fails the check and
            // logs the area id.
            List<Story> tempList = StoryDao.GetInst().Get(afterStory);
            if (tempList == null)
            {
                Debug.LogError("Area afteStory: " + afterStory + " doesn't exist in Story Table at id: "+ areaList[count].id);
                return false;
            }
        }
        Debug.Log("Area afterStory is ok");
        return true;
    }
    public bool CheckNeedID(List<Area> areaList) {
        for (int count = 0; count < areaList.Count; count++)
        {
            int previousId = 0;
            int needId = areaList[count].needId;
            // Zero passes, and a negative needId fails at once with its area id in the log.
            if (needId == 0)
            {
            }
            else if (needId < 0)
            {
                Debug.LogError("Area needId: " + needId + " is not on definition at id: " + areaList[count].id);
                return false;
            }
            else {
                if (needId == (previousId + 1))
                {

                }
                else if (needId >= previousId) {
                }
                else{
                    Debug.LogError("Area needId: " + needId + "  is not on definition at id: " + areaList[count].id);

                    return false;
                }
            }
        }
        Debug.Log("Area Needid is okay");
        return true;
    }
    public bool CheckPresentTypeAndAmount(List<Area> areaList) {
        for (int count = 0; count < areaList.Count; count++)
        {
            int presentType = areaList[count].presentType;
            int presentAmount = areaList[count].presentAmount;
            // Each present type fixes the allowed amount. Type 0 needs amount 0, and type 1 takes
            // any amount. Type 2 needs 1 to 10 and type 3 needs 100 to 100000, both inclusive.
            // Type 4 treats the amount as a card id that must exist in the card table, and any
            // other type fails. For example, type 2 with amount 11 fails, while type 3 with 100000
            // passes.
            switch (presentType)
            {
                case 0:
                    if (presentAmount != 0)
                    {
                        Debug.LogError("Area presentType " + presentType + " presentAmount " + presentAmount + " is wrong id:" + areaList[count].id);
                        return false;
                    }
                    break;
                case 1:
                    break;
                case 2:
                    if (1 > presentAmount || presentAmount > 10)
                    {
                        Debug.LogError("Area presentType " + presentType + " presentAmount " + presentAmount + " is wrong id:" + areaList[count].id);
                        return false;
                    }
                    break;
                case 3:
                    if (100 > presentAmount || presentAmount > 100000)
                    {
                        Debug.LogError("Area presentType " + presentType + " presentAmount " + presentAmount + " is wrong id:" + areaList[count].id);
                        return false;
                    }
                    break;
                case 4:
                    if (CardDao.GetInst().Get(presentAmount) == null)
                    {
                        Debug.LogError("Area presentType " + presentType + " presentAmount " + presentAmount + " is wrong id:" + areaList[count].id);
                        return false;
                    }
                    break;
                default:
                    Debug.LogError("Area presentType " + presentType + " is not in definition! id;" + areaList[count].id);
                    return false;
            }
        }
        Debug.Log("Area PresentTypeAndAmount is correct");
        return true;
    }
}
