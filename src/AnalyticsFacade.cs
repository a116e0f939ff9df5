/*
 * Routes game events to a GoogleAnalyticsV4 component, plus Firebase for app open and stage reach.
 * It builds category, action, label and value from the caller's arguments and the player's level.
 * On Start it opens a session and logs a Start screen whose custom dimension 12 marks Amazon
 * builds. Every sender except LogTransaction returns at once when isDebug is set.
 */
using System;

using UnityEngine;

public class AnalyticsFacade : SingletonMonoBehaviour<AnalyticsFacade>
{
    public GoogleAnalyticsV4 googleAnalytics;
    public bool amazonBuild = false;

    public bool isDebug = false;

    void Start()
    {
		if(isDebug)
		{
			return;
		}

        FirebaseAnalyticsWrapper101.EventAppOpen();
        // The session is started before the first screen hit is logged.
        googleAnalytics.StartSession();

        if (amazonBuild)
        {
            googleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("Start").SetCustomDimension(12, "amazon"));
        }
        else
        {
            googleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("Start").SetCustomDimension(12, string.Empty));
        }
    }

    public void Reach(string id)
    {
		if(isDebug)
		{
			return;
		}

		// The install time is stored as DateTime ticks on the first Reach call, with "0" as the
		// not-yet-saved marker, so the first call reports day 0.
		string installDay = IxdaLixPlayerPrefs.GetString("PRF_KEY_INSTALL_DAY","0");
		if(installDay == "0")
		{
			installDay = DateTime.Now.Ticks.ToString();
			IxdaLixPlayerPrefs.SetString("PRF_KEY_INSTALL_DAY",installDay);
		}

		long installDate = long.Parse(installDay);


		// Ticks are 100 ns each, so dividing by 10,000,000 gives seconds and then by 60, 60 and 24
		// gives whole days. For example, 36 hours since install sends "1" as the label, with the
		// player level as the value.
		long diffTicks = DateTime.Now.Ticks - installDate;
		
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.SendEventValue(
			"Reach", 
			id, 
			(diffTicks / 10000000 / 60 / 60 / 24).ToString(),
			UserInfoDao.GetInst().lv);

        FirebaseAnalyticsWrapper101.EventCustomSet("Reach",
                                           "Stage",
                                           id);
	}

    /// <summary>
    /// Get the number.
    /// </summary>
    /// <returns>The number.</returns>
    /// <param name="no">No.</param>
    /// <param name="list">Must be Large Affter 1 （2 1 は1 2 2は2)</param>
    public static int GetNumber(int no, int[] list)
    {
        // Returns the 1-based position of the first threshold greater than no; with list {2, 5},
        // no = 1 gives 1 and no = 3 gives 2.
        for(int i = 0; i < list.Length; i++)
        {
            if(no < list[i])
            {
                return i + 1;
            }
        }

        return list.Length + 2;
    }
    
    public void Share(string fromInfo)
    {
        SendEvent("Share", fromInfo, UserInfoDao.GetInst().lv.ToString());
    }

    public void StageDetail(string id, string label)
    {
        SendEvent("StageDetail", id, label);
    }
    
    public void Click(string action, string label)
    {
        SendEvent("Click", action, label);
    }

    /// <summary>
    /// The resource counters prefix the category, put the level in the label and send count as the
    /// value.
    /// </summary>
    public void Chocolate(string category, string action, int count)
    {
        SendEventValue(
            "Chocolate_" + category, 
            action, 
            UserInfoDao.GetInst().lv.ToString(),
            count);
    }

    public void Cookie(string category, string action, int count)
    {
        SendEventValue(
            "Cookie_" + category,
            action,
            UserInfoDao.GetInst().lv.ToString(),
            count);
    }

    public void Gold(string category, string action, int count)
    {
		SendEventValue(
			"Gold_" + category,
			action,
			UserInfoDao.GetInst().lv.ToString(),
			count);

    }

    public void Ap(string category, string action, int count)
    {
        SendEventValue(
            "Ap_" + category,
            action,
            UserInfoDao.GetInst().lv.ToString(),
            count);
    }
    
    /// <summary>
	/// Purchase
	/// Purchase_From どっからきたのか
	/// 
	/// Purchase_View 表示された
	/// Purchase_Try おかねをよういしたのか
	/// Purchase_Done 購入完了
    /// </summary>

    public void PurchaseFrom(string itemId, string from)
    {
        // The purchase events send the source screen as the label and the player level as the
        // numeric value.
        SendEventValue(
            "Purchase_From",
            itemId,
            from,
            UserInfoDao.GetInst().lv);
    }

    public void PurchaseView(string itemId, string from)
    {
        SendEventValue(
            "Purchase_View",
            itemId,
            from,
            UserInfoDao.GetInst().lv);
    }

    public void PurchaseTry(string itemId, string from)
    {
        SendEventValue(
            "Purchase_Try",
            itemId,
            from,
            UserInfoDao.GetInst().lv);
    }

    public void PurchaseDone(string itemId, string from)
    {
        SendEventValue(
            "Purchase_Done",
            itemId,
            from,
            UserInfoDao.GetInst().lv);
    }

    public void ShowScreen(string name)
    {
		if(isDebug)
		{
			return;
		}
        googleAnalytics.LogScreen(name);
    }

    private void SendEventValue(string category, string action, string label, long value)
    {
		if(isDebug)
		{
			return;
		}
        googleAnalytics.LogEvent(category, action, label, value);
    }

    public void SendEvent(string category, string action, string label)
    {
		if(isDebug)
		{
			return;
		}
        // Plain events always send a value of 1.
        googleAnalytics.LogEvent(category, action, label, 1);
    }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
		if(isDebug)
		{
			return;
		}
        googleAnalytics.LogSocial(socialNetwork, socialAction, socialTarget);
    }

    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
    {
        googleAnalytics.LogTransaction(transID, affiliation, revenue, tax, shipping);
    }
}
