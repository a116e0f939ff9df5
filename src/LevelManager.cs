/*
 * Averages the word and grammar level settings over the categories whose flags ("CategoryEnable1"
 * and "CategoryEnable2") are set, and returns 0 when neither is set. For example, with both
 * enabled at levels 3 and 6 the result is 4.5; with only the first enabled at level 3, it is 3.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static float GetAverageLevel()
    {
        float totalLevel = 0;
        float divider = 0;
        if (GameFlagDao.GetInst().GetFlag("CategoryEnable" + 1, false))
        {
            totalLevel += GameFlagDao.GetInst().GetInt("WordLevelSetting", 0);
            divider++;
        }
        if (GameFlagDao.GetInst().GetFlag("CategoryEnable" + 2, false))
        {
            totalLevel += GameFlagDao.GetInst().GetInt("GrammerLevelSetting", 0);
            divider++;
        }
        if (divider == 0)
        {
            return 0;
        }
        else
        {
            return totalLevel / divider;
        }
    }
}
