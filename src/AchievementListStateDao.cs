/*
 * Reads and writes per-achievement state rows in the dynamic database through a shared instance
 * created on first use. Get returns the first row for an id or null. ChangeState writes the given
 * state through StorageManagerFacade.Put. ChangeStateIfUnClear writes only when no row exists or
 * the stored state is UNCLEAR. Each Refresh method takes the AchievementList ids of one kindId (1,
 * 2 or 3) from the static database and writes state 0 for them.
 */
using UnityEngine;
using System;
[System.Serializable]
public class AchievementListStateDao
{

    /// <summary>
    /// Shared instance, created by the first GetInst call and reused afterwards.
    /// </summary>
    private static AchievementListStateDao inst = null;

    public static AchievementListStateDao GetInst()
    {
        if (inst == null)
        {
            inst = new AchievementListStateDao();
        }
        return inst;
    }

    //一つだけ出す予定だったが、複数ヒットするのでとりあえずそのままに。
    public AchievementListState Get(int id)
    {
        var ret = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<AchievementListState>("Select * from  AchievementListState where id = " + id);
        // With no stored row the result is null, and ChangeStateIfUnClear treats null the same as
        // an UNCLEAR row.
        if (ret.Count > 0)
        {
            return ret[0];
        }
        return null;
    }

    /// <summary>
    /// Changes the state.
    /// </summary>
    /// <param name="id">達成条件のid</param>
    public void ChangeState(int id, EnumAchievementState state)
    {
        // Builds a new row holding only id and state and hands it to StorageManagerFacade.Put with
        // id as the primary key; nothing is read first.
        var o = new AchievementListState();
        o.id = id;
        o.state = (int)state;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(o);
    }
    /// <summary>
    /// Changes the state.
    /// </summary>
    /// <param name="id">達成条件のid</param>
    public void ChangeStateIfUnClear(int id, EnumAchievementState state)
    {
        var a = Get(id);
        //nullで更新されていない場合は表示更新をしない。
        if (a!=null && a.state != (int)EnumAchievementState.UNCLEAR )
        {
            return;
        }

        ChangeState(id, state);
    }

    /// <summary>
    /// Refreshs the state of the daily.
    /// </summary>
    public void RefreshDaily()
    {
        var rets = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<AchievementList>("Select * from  AchievementList where kindId = 1");
        foreach (var ret in rets)
        {
            var o = new AchievementListState();
            o.id = ret.id;
            // State 0 is written for every id of this kind, whether or not a state row existed
            // before.
            o.state = 0;
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(o);
        }
    }
    /// <summary>
    /// Refreshs the state of the weekly.
    /// </summary>
    public void RefreshWeekly()
    {
        var rets = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<AchievementList>("Select * from  AchievementList where kindId = 2");
        foreach (var ret in rets)
        {
            var o = new AchievementListState();
            o.id = ret.id;
            o.state = 0;
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(o);
        }
    }
    /// <summary>
    /// Refreshs the state of the monthly.
    /// </summary>
    public void RefreshMonthly()
    {
        var rets = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<AchievementList>("Select * from  AchievementList where kindId = 3");
        foreach (var ret in rets)
        {
            var o = new AchievementListState();
            o.id = ret.id;
            o.state = 0;
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(o);
        }
    }
}
