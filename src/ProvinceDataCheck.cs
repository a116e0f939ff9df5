/*
 * Validates the province master data against other tables when the component starts. Start loads
 * every province once and passes the list to three whole-list checks: present type and amount,
 * before story, and after story. Each of these stops at its first bad row. Start then checks every
 * row's area and need id one by one. Failures go to Debug.LogError and successes to Debug.Log, and
 * no result is acted on.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProvinceDataCheck : MonoBehaviour
{
    private void Start()
    {
        List<Province> list = ProvinceDao.GetInst().GetAll();

        CheckPresentTypeAndAmount(list);
        CheckBeforeStory(list);
        CheckAfterStory(list);

        for (int i = 0; i < list.Count; i++)
        {
            CheckErea(list[i]);
            CheckNeedId(list[i]);
        }
    }

    public bool CheckErea(Province prov)
    {
        int i = prov.area;

        // The stored int is cast to EnumArea for the lookup; a value with no row in the area table
        // gives null and fails.
        if (AreaDao.GetInst().Get((EnumArea)i) == null)
        {
            Debug.LogError("Province Area: " + i + " doesn' exist in Area Table at Province id: " + prov.id);
            return false;
        }

        // Logged once per valid province, since this method runs for every row.
        Debug.Log("Province Area is okay");
        return true;
    }

    public bool CheckBeforeStory(List<Province> provList)
    {
        for (int i = 0; i < provList.Count; i++)
        {
            int j = provList[i].beforeStory;

            // A story id of 0 means no story and is skipped without a lookup.
            if (j == 0)
            {
                continue;
            }

            // Only a null result counts as missing, so any non-null list, even an empty one,
            // passes.
            List<Story> story = StoryDao.GetInst().Get(j);

            if (story == null)
            {
                Debug.LogError("Province beforeStory: " + j + "No exist in story Table at id" + provList[i].id);
                return false;
            }
        }
        

        Debug.Log("Province beforeStory is ok");

        return true;
    }

    public bool CheckAfterStory(List<Province> provList)
    {
        for (int i = 0; i < provList.Count; i++)
        {
            int j = provList[i].afterStory;

            // As with the before story, 0 is skipped and only a null lookup result fails; the
            // first failure ends the scan.
            if (j == 0)
            {
                continue;
            }

            List<Story> story = StoryDao.GetInst().Get(j);

            if (story == null)
            {
                Debug.LogError("Province afterStory: " + j + " doesn't exist in Story Table at ID" + provList[i].id);
                return false;
            }
        }

        Debug.Log("Province afterStory is ok");

        return true;
    }

    public bool CheckNeedId(Province prov)
    {
        int i = prov.needId;
        int j = prov.id;

        // A province whose need id is its own id passes at once.
        if (i == j)
        {
            Debug.Log("Province Needid is okay");
            return true;
        }

        if (i == 0 || i <= 1001 || i <= 1003)
        {
            Debug.Log("Province Needid is okay");
            return true;
        }

        Debug.LogError("Province needId " + i + " doesn't exist at Province id: " + j);
        return false;
    }

    public bool CheckPresentTypeAndAmount(List<Province> provList)
    {
        for (int i = 0; i < provList.Count; i++)
        {
            int j = provList[i].presentType;
            int k = provList[i].presentAmount;

            // Each present type sets the rule for its amount. Type 0 needs amount 0, type 1 takes
            // any amount, type 2 needs 1 to 10, type 3 needs 100 to 100000, and type 4 needs an
            // amount that is a card id found by CardDao; any other type fails. For example, type 3
            // with amount 50 logs and returns false.
            switch (j)
            {
                case 0:
                    if (k != 0)
                    {
                        Debug.LogError("Province presentType " + j + " presentAmount " + k + " is wrong id:" + provList[i].id);
                        return false;
                    }
                    break;
                case 1:
                    break;
                case 2:
                    if (k < 1 || k > 10)
                    {
                        Debug.LogError("Province presentType " + j + " presentAmount " + k + " is wrong id:" + provList[i].id);
                        return false;
                    }
                    break;
                case 3:
                    if (k < 100 || k > 100000)
                    {
                        Debug.LogError("Province presentType " + j + " presentAmount " + k + " is wrong id:" + provList[i].id);
                        return false;
                    }
                    break;
                case 4:
                    if (CardDao.GetInst().Get(k) == null)
                    {
                        Debug.LogError("presentType " + j + " presentAmount " + k + " is wrong id:" + provList[i].id);
                        return false;
                    }
                    break;
                default:
                    Debug.LogError("presentType " + j + " is not in definition! id;" + provList[i].id);
                    return false;
            }

        }

        // Reached only when every province passed, since each failing case returns from inside the
        // loop.
        Debug.Log("Province PresentTypeAndAmount is correct");
        return true;
    }
}
