/*
 * Stores this player's relationship with one other player as a row keyed by that player's fromId:
 * friend and pending-application flags as 0/1 integers, cheer counts and date strings. IsDoneCheer
 * and IsDoneGetCheer test whether a cheer was recorded for a given day, and SetJson merges server
 * data into the row and reports whether anything changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using static EasySQLiteManager;

public class FriendRelationModel {
        [PrimaryKey]
        public long fromId { get; set; }
        public int todayCheer { get; set; }
        public int yesterdayCheer { get; set; }
        public int isFriend { get; set; }
		public int applying { get; set; }
        public string date { get; set; }
        public string cheerDate { get; set; }
        public string getCheerDate { get; set; }
        public static void CreateTabel()
        {
            string sql = "CREATE TABLE \"FriendRelationModel\" (\""+
                "fromId" + "\" INTEGER PRIMARY KEY NOT NULL, \""+
                "todayCheer" + "\" INTEGER,\""+
                "yesterdayCheer" + "\" INTEGER,\"" +
				"applying" + "\" INTEGER,\"" +
                "isFriend" + "\" INTEGER,\"" +
                "cheerDate" + "\" TEXT,\"" +
                "getCheerDate" + "\" TEXT,\"" +
                "date" + "\" TEXT)";
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(sql);
        }
    public bool IsDoneCheer(System.DateTime dateTime)
    {        
        // A day matches only when cheerDate holds the same 8-digit year-month-day string; a null
        // cheerDate never matches.
        if (dateTime.ToString("yyyyMMdd") == cheerDate)
        {
            return true;
        }
        return false;
    }
    public bool IsDoneGetCheer(System.DateTime dateTime)
    {        
        if (dateTime.ToString("yyyyMMdd") == getCheerDate)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only fromId, todayCheer, yesterdayCheer, isFriend and date come from the server; applying,
    /// cheerDate and getCheerDate keep their local values.
    /// </summary>
    public bool SetJson(IDictionary dic)
    {
        bool flag = false;
        // fromId is parsed as int before being widened to long, so ids above the int range throw.
        int fromId1 = int.Parse(dic["fromId"].ToString());
        int todayCheer1 = int.Parse(dic["todayCheer"].ToString());
        int yesterdayCheer1 = int.Parse(dic["yesterdayCheer"].ToString());
        int isFriend1 = int.Parse(dic["isFriend"].ToString());
        string date1 = (string)dic["date"];

        if (fromId != fromId1)
        {
            fromId = fromId1;
            flag = true;
        }
        if (todayCheer != todayCheer1)
        {
            todayCheer = todayCheer1;
            flag = true;
        }
        if (yesterdayCheer != yesterdayCheer1)
        {
            yesterdayCheer = yesterdayCheer1;
            flag = true;
        }
        if (isFriend != isFriend1)
        {
            isFriend = isFriend1;
            flag = true;
        }
        if (date != date1)
        {
            date = date1;
            flag = true;
        }
        // True when at least one of the five fields differed, e.g. only isFriend going from 0 to
        // 1.
        return flag;
    }

}
