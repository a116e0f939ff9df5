/*
 * Keeps progress counters per achievement id in the dynamic database through a shared instance
 * created on first use. CountUp and CountSetDay first call AchievementUtil.RefreshAchievementState
 * and make their write inside its callback, so the write happens only when that callback runs; the
 * callback's arguments are not used. Each write reads the row for the id, starts a row with zeroed
 * counters if none exists, changes the counters and stores it with StorageManagerFacade.Put. The
 * Refresh methods set one period counter to zero on every stored row.
 */
using UnityEngine;
using System;
[System.Serializable]
public class AchievementStateDao
{
    /// <summary>
    /// Numbered ids 1 to 26; Get, CountUp and CountSetDay take such an int as the AchievementState
    /// primary key.
    /// </summary>
    public const int FACTORY = 1;
    public const int SOLVE_QUESTION = 2;
    public const int REVIEW_QUESTION = 3;
    public const int SELL = 4;
    public const int STRENGTHEN = 5;
    public const int PROGRESS = 6;
    public const int EXCEEDLIMIT = 7;
    public const int COOKIE_GACHA = 8;
    public const int CHOCO_GACHA = 9;
    public const int SUPER_COOKIE_GACHA = 10;
    public const int CHEER_FRIEND = 11;
    public const int GET_CHEER = 12;
    public const int HIKING_CLEAR = 13;
    public const int TAG_CLEAR = 14;
    public const int WEEKLY_CLEAR = 15;
    public const int GIVE_COOKIE = 16;
    public const int GIVE_CHOCORATE = 17;
    public const int CHOCO10_GACHA = 18;
    public const int HIKING_SPEED_NO1 = 19;
    public const int HIKING_COST_NO1 = 20;
    public const int MONTHLY_CLEAR = 21;
    public const int URA_CLEAR = 22;
    public const int WORD_SOLVE = 23;
    public const int GRAMMER_SOLVE = 24;
    public const int CENTER_SOLVE = 25;
    public const int COMPLETE_CLEAR = 26;

    private static AchievementStateDao inst = null;

    public static AchievementStateDao GetInst()
    {
        if (inst == null)
        {
            inst = new AchievementStateDao();
        }
        return inst;
    }

    /// <summary>
    /// Never returns null: for an id with no stored row it returns an unsaved object whose four
    /// counters are 0, and nothing is written to the table.
    /// </summary>
    public AchievementState Get(int achievementListId)
    {
        var ret = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<AchievementState>("Select * from AchievementState where id = " + achievementListId);
        if (ret.Count == 0)
        {
            var temp = new AchievementState()
            {
                id = achievementListId,
            };
            return temp;
        }
        return ret[0];
    }

    public void CountUp(int id, int amount = 1)
    {
        // Example: CountUp(SELL, 2) runs CountUpDel only when RefreshAchievementState invokes this
        // callback, so the count lands after that refresh step.
        AchievementUtil.RefreshAchievementState((isSucsess, date) =>
        {
            CountUpDel(id, amount);
        });
    }

    public void CountSetDay(int id, int amount)
    {
        AchievementUtil.RefreshAchievementState((isSucsess, date) =>
        {
            CountSetDayDel(id, amount);
        });
    }

    private void CountUpDel(int id, int amount)
    {
        var ret = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<AchievementState>("Select * from  AchievementState where id =" + id);
        AchievementState achi;
        // A missing row starts with all counters at 0, so a first CountUp(id, 1) stores 1 in each
        // of them.
        if (ret.Count == 0)
        {
            achi = new AchievementState();
            achi.id = id;
        }
        else
        {
            achi = ret[0];
        }
        // The period counters and onceCount all add amount: CountUp(x, 5) adds 5 to each.
        achi.daylyCount += amount;
        achi.weeklyCount += amount;
        achi.monthlyCount += amount;
        achi.onceCount += amount;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(achi);
    }

    private void CountSetDayDel(int id, int amount)
    {
        var ret = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<AchievementState>("Select * from  AchievementState where id =" + id);
        AchievementState achi;
        if (ret.Count == 0)
        {
            achi = new AchievementState();
            achi.id = id;
        }
        else
        {
            achi = ret[0];
        }
        // Only the daily counter is overwritten: stored counts of 3/7/9/20 with amount 5 become
        // 5/7/9/20.
        achi.daylyCount = amount;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(achi);
    }

    /// <summary>
    /// Stores a caller-modified row, for example one returned by Get, including a row that was not
    /// yet in the table.
    /// </summary>
    public void Put(AchievementState achievementState)
    {
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(achievementState);
    }

    public void RefreshDaily()
    {
        // Rows are kept and written back one at a time with only daylyCount set to 0; the other
        // counters keep their stored values.
        var rets = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<AchievementState>("Select * from  AchievementState");
        foreach (var ret in rets)
        {
            ret.daylyCount = 0;
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(ret);
        }
    }

    /// <summary>
    /// Refreshes the weekly.
    /// </summary>
    public void RefreshWeekly()
    {
        // Same pattern as RefreshDaily, but only weeklyCount is set to 0.
        var rets = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<AchievementState>("Select * from  AchievementState");
        foreach (var ret in rets)
        {
            ret.weeklyCount = 0;
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(ret);
        }
    }
    /// <summary>
    /// Refreshes the monthly.
    /// </summary>
    public void RefreshMonthly()
    {
        // Same pattern as RefreshDaily, but only monthlyCount is set to 0.
        var rets = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<AchievementState>("Select * from  AchievementState");
        foreach (var ret in rets)
        {
            ret.monthlyCount = 0;
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(ret);
        }
    }
}
