/*
 * Card definition with stats, evolution data and two skills whose fields are prefixed ns and ls. A
 * card can be built from a string-keyed dictionary and turned back into one. Hp and strength scale
 * linearly by level from the base value at level 1 to the max value at lvMax. Skill detail strings
 * are format templates filled with amount and time values.
 */
using UnityEngine;
using System.Collections;

public class Card
{
    public Card()
    {

    }
    /// <summary>
    /// Each value goes through ToString and then int.Parse, so a null value or non-numeric text
    /// throws; only evolutionCost may be null, and it then stays 0. storyId, evolutionStocks,
    /// comment and commentEnglish are not read and keep their defaults.
    /// </summary>
    public Card(System.Collections.IDictionary dic)
    {
        id = int.Parse(dic["id"].ToString());
        name = dic["name"].ToString();
        stageId = int.Parse(dic["stageId"].ToString());
        incidence = int.Parse(dic["incidence"].ToString());
        nowForm = int.Parse(dic["nowForm"].ToString());
        maxForm = int.Parse(dic["maxForm"].ToString());
        attribute = int.Parse(dic["attribute"].ToString());
        rank = int.Parse(dic["rank"].ToString());
        rare = int.Parse(dic["rare"].ToString());
        superCookie = int.Parse(dic["superCookie"].ToString());
        cost = int.Parse(dic["cost"].ToString());
        hpBase = int.Parse(dic["hpBase"].ToString());
        strBase = int.Parse(dic["strBase"].ToString());
        hpMax = int.Parse(dic["hpMax"].ToString());
        strMax = int.Parse(dic["strMax"].ToString());
        lvMax = int.Parse(dic["lvMax"].ToString());
        evolutionId = int.Parse(dic["evolutionId"].ToString());
        // A null evolutionCost is skipped, so the property keeps its default of 0 instead of
        // throwing.
        if (dic["evolutionCost"] != null)
        {

            evolutionCost = int.Parse(dic["evolutionCost"].ToString());
        }
        salePrice = int.Parse(dic["salePrice"].ToString());
        enhanceValue = int.Parse(dic["enhanceValue"].ToString());
        attackInterval = int.Parse(dic["attackInterval"].ToString());
        attackType = int.Parse(dic["attackType"].ToString());
        nsName = dic["nsName"].ToString();
        nsDetail = dic["nsDetail"].ToString();
        lsName = dic["lsName"].ToString();
        lsDetail = dic["lsDetail"].ToString();
        lsId = int.Parse(dic["lsId"].ToString());
        lsDetailId = int.Parse(dic["lsDetailId"].ToString());
        lsAllyRange = int.Parse(dic["lsAllyRange"].ToString());
        lsEnemyRange = int.Parse(dic["lsEnemyRange"].ToString());
        lsAmountType = int.Parse(dic["lsAmountType"].ToString());
        lsAmount = int.Parse(dic["lsAmount"].ToString());
        nsId = int.Parse(dic["nsId"].ToString());
        nsDetailId = int.Parse(dic["nsDetailId"].ToString());
        nsAllyRange = int.Parse(dic["nsAllyRange"].ToString());
        nsEnemyRange = int.Parse(dic["nsEnemyRange"].ToString());
        nsAmountType = int.Parse(dic["nsAmountType"].ToString());
        nsAmount = int.Parse(dic["nsAmount"].ToString());
        time = int.Parse(dic["time"].ToString());
        needCount = int.Parse(dic["needCount"].ToString());
    }
	[EasySQLiteManager.PrimaryKey]
    public int id { get; set; }
    public string name { get; set; }
    public int stageId { get; set; }
    public int storyId { get; set; }
    public int incidence { get; set; }
    public int nowForm { get; set; }
    public int maxForm { get; set; }
    public int attribute { get; set; }
    public int rank { get; set; }
    public int rare { get; set; }
    public int superCookie { get; set; }
    public int cost { get; set; }
    public int hpBase { get; set; }
    public int strBase { get; set; }
    public int hpMax { get; set; }
    public int strMax { get; set; }
    public int lvMax { get; set; }
    public int evolutionId { get; set; }
    public string evolutionStocks { get; set; }
    public int evolutionCost { get; set; }
    public int salePrice { get; set; }
    public int enhanceValue { get; set; }
    public int attackInterval { get; set; }
    public int attackType { get; set; }
    public string comment { get; set; }
    public string commentEnglish { get; set; }
    public string nsName { get; set; }
    public string nsDetail { get; set; }
    public string lsName { get; set; }
    public string lsDetail { get; set; }
    public int lsId { get; set; }
    public int lsDetailId { get; set; }
    public int lsAllyRange { get; set; }
    public int lsEnemyRange { get; set; }
    public int lsAmountType { get; set; }
    public int lsAmount { get; set; }
    public int nsId { get; set; }
    public int nsDetailId { get; set; }
    public int nsAllyRange { get; set; }
    public int nsEnemyRange { get; set; }
    public int nsAmountType { get; set; }
    public int nsAmount { get; set; }
    public int time { get; set; }
    public int needCount { get; set; }

    /// <summary>
    /// Writes the same keys that the dictionary constructor reads, so passing the result back
    /// through it restores those fields as long as no string field is null.
    /// </summary>
    public System.Collections.IDictionary ToDictionary()
    {
        // IDictionary.Add throws on a repeated key, so each key can appear only once in this list.
        System.Collections.IDictionary hash = new System.Collections.Generic.Dictionary<string, object>();
        hash.Add("id", id);
        hash.Add("name", name);
        hash.Add("stageId", stageId);
        hash.Add("incidence", incidence);
        hash.Add("nowForm", nowForm);
        hash.Add("maxForm", maxForm);
        hash.Add("attribute", attribute);
        hash.Add("rank", rank);
        hash.Add("rare", rare);
        hash.Add("superCookie", superCookie);
        hash.Add("cost", cost);
        hash.Add("hpBase", hpBase);
        hash.Add("strBase", strBase);
        hash.Add("hpMax", hpMax);
        hash.Add("strMax", strMax);
        hash.Add("lvMax", lvMax);
        hash.Add("evolutionId", evolutionId);
        hash.Add("evolutionCost", evolutionCost);
        hash.Add("salePrice", salePrice);
        hash.Add("enhanceValue", enhanceValue);
        hash.Add("attackInterval", attackInterval);
        hash.Add("attackType", attackType);
        hash.Add("nsName", nsName);
        hash.Add("nsDetail", nsDetail);
        hash.Add("lsName", lsName);
        hash.Add("lsDetail", lsDetail);
        hash.Add("lsId", lsId);
        hash.Add("lsDetailId", lsDetailId);
        hash.Add("lsAllyRange", lsAllyRange);
        hash.Add("lsEnemyRange", lsEnemyRange);
        hash.Add("lsAmountType", lsAmountType);
        hash.Add("lsAmount", lsAmount);
        hash.Add("nsId", nsId);
        hash.Add("nsDetailId", nsDetailId);
        hash.Add("nsAllyRange", nsAllyRange);
        hash.Add("nsEnemyRange", nsEnemyRange);
        hash.Add("nsAmountType", nsAmountType);
        hash.Add("nsAmount", nsAmount);
        hash.Add("time", time);
        hash.Add("needCount", needCount);
        return hash;
    }


    public int GetHp(int cardLevel)
    {
        float percentage;
        // With lvMax 1 the card is always at full stats, and this also avoids dividing by lvMax -
        // 1 = 0.
        if (lvMax == 1)
        {
            percentage = 1;
        }
        else
        {

            // Level 1 gives 0 and level lvMax gives 1; for example level 5 with lvMax 9 gives 4/8
            // = 0.5. Levels outside 1..lvMax are not clamped and go past the base or max value.
            percentage = (float)(cardLevel - 1) / (float)(lvMax - 1);
        }
        // Example: hpBase 100, hpMax 300, level 5 of 9 gives 100 + 200 * 0.5 = 200; the int cast
        // drops any fraction toward zero.
        return (int)(hpBase + (hpMax - hpBase) * percentage);
    }

    public string GetNsSkillDetail()
    {
        // nsDetail is a composite format string where {0} receives nsAmount and {1} receives time;
        // a placeholder index above 1 throws FormatException.
        return string.Format(nsDetail, nsAmount, time);
    }

    public string GetLsSkillDetail()
    {
        // lsDetail can use only {0}, which receives lsAmount.
        return string.Format(lsDetail, lsAmount);
    }

    /// <summary>
    /// Same linear level scaling as GetHp, applied between strBase and strMax.
    /// </summary>
    public int GetStr(int cardLevel)
    {
        float percentage;
        if (lvMax == 1)
        {
            percentage = 1;
        }
        else
        {

            percentage = (float)(cardLevel - 1) / (float)(lvMax - 1);
        }
        return (int)(strBase + (strMax - strBase) * percentage);
    }
}
