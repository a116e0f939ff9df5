/*
 * Keeps, as static state, the two teams of an event battle and the normal skills each team has in
 * force, and answers the battle's questions from them. SetTeamA and SetTeamB must run first, since
 * nearly every method reads aDic or bDic. AddNormalSkill turns a played card into a Skill. Heal,
 * raise, skill countdown and attack count up act at once; attribute change acts at once and is
 * also listed; every other skill joins the caster's list. GetAllTimes, IsAllAttack,
 * GetTargetCardOnHandId and the two adjust methods then read those lists, and NextTurn counts them
 * down and drops expired skills. A side is picked by whether aDic holds the id, so anything not in
 * aDic is treated as team B.
 */
using System.Collections.Generic;
using UnityEngine;

public class TGEventServerSkillManager
{
    /// <summary>
    /// Team A and team B as given to SetTeamA and SetTeamB; idList holds card-on-hand ids as
    /// strings and list holds the models, and the methods here find a side through one or the
    /// other.
    /// </summary>
    static AllyGroup aDic;
    static AllyGroup bDic;

    /// <summary>
    /// Leader ids of each side, compared as strings with player ids in CanAffectAlly and parsed to
    /// an int in GetTargetCardOnHandId.
    /// </summary>
    public static string aLeaderId;
    public static string bLeaderId;

    //スキル一覧
    public static List<Skill> teamASkillList = new List<Skill>();
    /// <summary>
    /// Skills still in force for each side. Each keeps its leftTime, which NextTurn counts down.
    /// Order matters, because later entries win in GetNowAttribute and GetTargetCardOnHandId.
    /// </summary>
    public static List<Skill> teamBSkillList = new List<Skill>();

    /// <summary>
    /// Empties both skill lists but keeps the teams and leader ids; skills already pushed onto
    /// models with AddSkill stay on them.
    /// </summary>
    public static void Clear()
    {
        teamASkillList.Clear();
        teamBSkillList.Clear();
    }

    //チーム設定
    public static void SetTeamB(AllyGroup enemyList, string leaderId)
    {
        bDic = enemyList;
        bLeaderId = leaderId;
    }

    public static void SetTeamA(AllyGroup allyList, string leaderId)
    {
        aDic = allyList;
        aLeaderId = leaderId;
    }

    //カードに配置済みの通常スキルを設定
    public static void AddNormalSkill(Card card, AllyModel usedAlly)
    {
        // The card-on-hand id doubles as the caster's id: its string form decides the side in
        // every branch below.
        var cardOnHandId = usedAlly.cardOnHandId;
        // A card with nsId 0 yields null here, and nothing is applied or marked as used.
        var skill = BuildNormalSkill(card, cardOnHandId);
        if (skill == null)
        {
            return;
        }
        usedAlly.UsedSkill();

        //発動
        if (skill.allyRange != WarLogic.SRANGE_NULL)
        {
            // A skill with an ally range is pushed onto every model of the caster's side with
            // nonzero maxHp, whatever its id; NextTurn removes these copies from the models when
            // the listed skill expires.
            if (aDic.idList.Contains(cardOnHandId.ToString()))
            {
                foreach (var ally in aDic.list)
                {
                    if (ally.maxHp == 0)
                    {
                        continue;
                    }
                    ally.AddSkill(skill);
                }
            }
            else
            {
                foreach (var ally in bDic.list)
                {
                    if (ally.maxHp == 0)
                    {
                        continue;
                    }
                    ally.AddSkill(skill);
                }
            }
        }

        // Heel, Raise, ChangeAttribute, SkillCoundDown and AttackCountUp act at once. Of these,
        // only ChangeAttribute also puts the skill in a team list, so the other four are never
        // counted down by NextTurn.
        if (skill.id == WarLogic.NORMALSKILL_ID_HEEL)
        {
            Heel(skill, cardOnHandId);
        }
        else if (skill.id == WarLogic.NORMALSKILL_ID_RAISE)
        {
            Raise(skill, cardOnHandId);
        }
        else if (skill.id == WarLogic.NORMALSKILL_ID_CHANGEATTRIBUTE)
        {
            ChangeAttribute(skill, cardOnHandId);
        }
        else if (skill.id == WarLogic.NORMALSKILL_ID_SKILLCOUNTDOWN)
        {
            SkillCoundDown(skill, cardOnHandId);
        }
        else if (skill.id == WarLogic.NORMALSKILL_ID_ATTACKCOUNTUP)
        {
            AttackCountUp(skill, cardOnHandId);
        }
        else
        {
            // Every other skill id stays in force: it joins the caster's list, where the getters
            // below find it until NextTurn expires it.
            if (aDic.idList.Contains(cardOnHandId.ToString()))
            {
                teamASkillList.Add(skill);
            }
            else
            {
                teamBSkillList.Add(skill);
            }
        }
    }

    //ATTRIBUTE変更
    static void ChangeAttribute(Skill skill, int cardOnHandId)
    {
        // The skill is listed before the loop, so HasTmpAttribute and GetNowAttribute see it. Each
        // member with nonzero maxHp that allyRange matches takes enemyRange as its new attribute,
        // so here enemyRange carries the attribute given rather than a range.
        if (aDic.idList.Contains(cardOnHandId.ToString()))
        {
            teamASkillList.Add(skill);
            foreach (var ally in aDic.list)
            {
                if (ally.maxHp == 0)
                {
                    continue;
                }
                if (CanAffectAllyPlayer(skill, ally))
                {
                    ally.ChangeAttribute(skill.enemyRange);
                }
            }
        }
        else
        {
            teamBSkillList.Add(skill);
            foreach (var ally in bDic.list)
            {
                if (ally.maxHp == 0)
                {
                    continue;
                }
                if (CanAffectAllyPlayer(skill, ally))
                {
                    ally.ChangeAttribute(skill.enemyRange);
                }
            }
        }
    }

    //スキルカウントダウン
    static void SkillCoundDown(Skill skill, int cardOnHandId)
    {
        // Passes skill.amount to SkillCountDownForEvent for every member of the caster's own side
        // that allyRange matches; AttackCountUp makes the same call with a negated amount on the
        // other side.
        if (aDic.idList.Contains(cardOnHandId.ToString()))
        {
            foreach (var ally in aDic.list)
            {
                if (ally.maxHp == 0)
                {
                    continue;
                }
                if (CanAffectAllyPlayer(skill, ally))
                {
                    ally.SkillCountDownForEvent(skill.amount);
                }
            }
        }
        else
        {
            foreach (var ally in bDic.list)
            {
                if (ally.maxHp == 0)
                {
                    continue;
                }
                if (CanAffectAllyPlayer(skill, ally))
                {
                    ally.SkillCountDownForEvent(skill.amount);
                }
            }
        }
    }

    //攻撃回数増加
    static void AttackCountUp(Skill skill, int cardOnHandId)
    {
        // Works on the opposing side: a caster in team A reaches bDic, and the reverse. Matching
        // goes by enemyRange through CanAffectEnemy, which already returns false for maxHp 0, and
        // the amount is negated, e.g. amount 2 passes -2.
        if (aDic.idList.Contains(cardOnHandId.ToString()))
        {
            foreach (var ally in bDic.list)
            {
                if (CanAffectEnemy(skill, ally))
                {
                    ally.SkillCountDownForEvent(-skill.amount);
                }
            }
        }
        else
        {
            foreach (var ally in aDic.list)
            {
                if (CanAffectEnemy(skill, ally))
                {
                    ally.SkillCountDownForEvent(-skill.amount);
                }
            }
        }
    }

    static void Raise(Skill skill, int cardOnHandId)
    {
        // A member comes back only if its maxHp is nonzero, it is dead, it is not yet raised and
        // allyRange matches it. raised is set first, so a later Raise skill skips that member
        // while the flag stays set, and Recovery then gets skill.amount.
        if (aDic.idList.Contains(cardOnHandId.ToString()))
        {
            foreach (var ally in aDic.list)
            {
                if (ally.maxHp == 0)
                {
                    continue;
                }
                if (ally.raised)
                {
                    continue;
                }
                if (ally.IsAlive() == false)
                {
                    if (CanAffectAllyPlayer(skill, ally))
                    {
                        ally.raised = true;
                        ally.Recovery(skill.amount);
                    }
                }
            }
        }
        else
        {
            foreach (var ally in bDic.list)
            {
                if (ally.maxHp == 0)
                {
                    continue;
                }
                if (ally.raised)
                {
                    continue;
                }
                if (ally.IsAlive() == false)
                {
                    if (CanAffectAllyPlayer(skill, ally))
                    {
                        ally.raised = true;
                        ally.Recovery(skill.amount);
                    }
                }
            }
        }
    }

    //スキル：回復
    static void Heel(Skill skill, int cardOnHandId)
    {
        // Dead members are skipped, so this heals only living ones; members with maxHp 0 drop out
        // inside CanAffectAllyPlayer.
        if (aDic.idList.Contains(cardOnHandId.ToString()))
        {
            foreach (var ally in aDic.list)
            {
                if (ally.IsAlive() == false)
                {
                    continue;
                }
                if (CanAffectAllyPlayer(skill, ally))
                {
                    ally.Heel(skill.amount);
                }
            }
        }
        else
        {
            foreach (var ally in bDic.list)
            {
                if (ally.IsAlive() == false)
                {
                    continue;
                }
                if (CanAffectAllyPlayer(skill, ally))
                {
                    ally.Heel(skill.amount);
                }
            }
        }
    }

    //二回攻撃判定
    public static int GetAllTimes(AllyModel ally)
    {
        // Starts from one attack, and each multi-attack skill that reaches the ally adds amount -
        // 1. For example, skills of amount 2 and 3 give 1 + 1 + 2 = 4. The side comes from
        // aDic.list, so an ally not in it is read against team B's list.
        int aTimes = 1;

        if (aDic.list.Contains(ally))
        {
            foreach (var skill in teamASkillList)
            {
                if (skill.id == WarLogic.NORMALSKILL_ID_MULTIATTACK && CanAffectAllyPlayer(skill, ally))
                {
                    aTimes += skill.amount - 1;
                }
            }
            return aTimes;
        }
        foreach (var skill in teamBSkillList)
        {
            if (skill.id == WarLogic.NORMALSKILL_ID_MULTIATTACK && CanAffectAllyPlayer(skill, ally))
            {
                aTimes += skill.amount - 1;
            }
        }
        return aTimes;
    }

    //全体攻撃判定
    public static bool IsAllAttack(AllyModel ally)
    {
        // Returns true as soon as one all-attack skill of the ally's side reaches it, so list
        // order does not change the answer.
        if (aDic.list.Contains(ally))
        {
            foreach (var skill in teamASkillList)
            {
                if (skill.id == WarLogic.NORMALSKILL_ID_ALLATTACK && CanAffectAllyPlayer(skill, ally))
                {
                    return true;
                }
            }
            return false;
        }
        foreach (var skill in teamBSkillList)
        {
            if (skill.id == WarLogic.NORMALSKILL_ID_ALLATTACK && CanAffectAllyPlayer(skill, ally))
            {
                return true;
            }
        }
        return false;
    }

    //ターンを進める
    public static void NextTurn()
    {
        // Walks backwards so that Remove on the current entry leaves the lower, unvisited indexes
        // in place. A skill built with time 3 is removed on the third call. Only an exact hit on
        // zero removes it, and its copies are taken off every model of that side, maxHp 0 ones
        // included.
        for (int i = teamASkillList.Count; i > 0; i--)
        {
            Skill skill = teamASkillList[i - 1];

            skill.leftTime--;
            if (skill.leftTime == 0)
            {
                teamASkillList.Remove(skill);
                foreach (var ally in aDic.list)
                {
                    ally.Remove(skill);
                }
            }
        }

        // Attributes are rechecked only after expired skills are gone, so the check runs against
        // the trimmed list and models.
        foreach (var ally in aDic.list)
        {
            ally.CheckAttributeForTGEvent();
        }

        for (int i = teamBSkillList.Count; i > 0; i--)
        {
            Skill skill = teamBSkillList[i - 1];

            skill.leftTime--;
            if (skill.leftTime == 0)
            {
                teamBSkillList.Remove(skill);
                foreach (var ally in bDic.list)
                {
                    ally.Remove(skill);
                }
            }
        }

        foreach (var ally in bDic.list)
        {
            ally.CheckAttributeForTGEvent();
        }
    }

    /// <summary>
    /// Reports whether a skill with id 7 in the ally's side list matches it. Passing true makes the
    /// attribute ranges test originalAttribute, so an attribute already changed by such a skill
    /// does not alter the answer.
    /// </summary>
    public static bool HasTmpAttribute(AllyModel ally)
    {
        if (aDic.list.Contains(ally))
        {
            foreach (Skill skill in teamASkillList)
            {
                if (skill.id == 7 && CanAffectAllyPlayer(skill, ally, true))
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (Skill skill in teamBSkillList)
            {
                if (skill.id == 7 && CanAffectAllyPlayer(skill, ally, true))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //攻撃対象誘発判定
    public static AllyModel GetTargetCardOnHandId(string playerId, CharactorBaseModel attacker, Dictionary<string, AllyModel> enemyPlayerIdModelDic)
    {
        var attackerAttribute = attacker.attribute;

        // An attacker with maxHp 0 is never lured.
        if (attacker.maxHp == 0)
        {
            return null;
        }

        // 0 means none found, so a card-on-hand id of 0 can never come back as a lure target.
        int luredId = 0;//誘発カードID

        //敵側から探す
        if (aDic.idList.Contains(playerId))
        {
            // An attacker from team A is pulled by team B's skills, and the reverse. Each
            // qualifying skill overwrites luredId, so the last one in list order wins.
            foreach (Skill skill in teamBSkillList)
            {
                if (skill.id == WarLogic.NORMALSKILL_ID_LURE2)
                {
                    switch (skill.allyRange)
                    {
                        // allyRange 5 lures to the caster's own card while it is alive. With a
                        // fire, water or wind enemyRange, the attacker must also include that
                        // attribute; SRANGE_NULL or the temporary range pulls any attacker.
                        case 5:
                            if (enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                            {
                                switch (skill.enemyRange)
                                {
                                    case WarLogic.SRANGE_ENEMY_FIRE: //火
                                    case WarLogic.SRANGE_ENEMY_WATER: //水
                                    case WarLogic.SRANGE_ENEMY_WIND: //風
                                        if (WarLogic.IsIncludeAttribute(attackerAttribute, skill.enemyRange) && enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                                        {
                                            luredId = skill.cardOnHandId;
                                        }
                                        break;
                                    case WarLogic.SRANGE_NULL:
                                    case WarLogic.SRANGE_ENEMY_TMPATTRIBUTE: //一時3属性
                                        if (enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                                        {
                                            luredId = skill.cardOnHandId;
                                        }
                                        break;
                                    default:
                                        Debug.LogError("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                                        break;
                                }
                            }
                            break;
                        // allyRange 6 lures to the side's leader, parsed from bLeaderId, provided
                        // both the leader and the caster's card are alive.
                        case 6:
                            if (enemyPlayerIdModelDic[bLeaderId].IsAlive())
                            {
                                switch (skill.enemyRange)
                                {
                                    case WarLogic.SRANGE_ENEMY_FIRE: //火
                                    case WarLogic.SRANGE_ENEMY_WATER: //水
                                    case WarLogic.SRANGE_ENEMY_WIND: //風
                                        if (WarLogic.IsIncludeAttribute(attackerAttribute, skill.enemyRange) && enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                                        {
                                            luredId = int.Parse(bLeaderId);
                                        }
                                        break;
                                    case WarLogic.SRANGE_NULL:
                                    case WarLogic.SRANGE_ENEMY_TMPATTRIBUTE: //一時3属性
                                        if (enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                                        {
                                            luredId = int.Parse(bLeaderId);
                                        }
                                        break;
                                    default:
                                        Debug.LogError("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                                        break;
                                }
                            }
                            break;
                        default:
                            Debug.LogError("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                            break;
                    }
                }
                // A shield with allyRange 5 also lures to its caster's card by the same attribute
                // test; enemy ranges other than the four listed only log an error.
                if (skill.id == WarLogic.NORMALSKILL_ID_SHIELD && skill.allyRange == 5)
                {
                    switch (skill.enemyRange)
                    {
                        case WarLogic.SRANGE_ENEMY_FIRE: //火
                        case WarLogic.SRANGE_ENEMY_WATER: //水
                        case WarLogic.SRANGE_ENEMY_WIND: //風
                            if (WarLogic.IsIncludeAttribute(attackerAttribute, skill.enemyRange) && enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                            {
                                luredId = skill.cardOnHandId;
                            }
                            break;
                        case WarLogic.SRANGE_ENEMY_TMPATTRIBUTE: //一時3属性
                            if (enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                            {
                                luredId = skill.cardOnHandId;
                            }
                            break;
                        default:
                            Debug.LogError("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                            break;
                    }
                }
            }
        }
        //味方側から探す
        else
        {
            // Mirrors the block above over teamASkillList, with aLeaderId used for allyRange 6.
            foreach (Skill skill in teamASkillList)
            {
                if (skill.id == WarLogic.NORMALSKILL_ID_LURE2)
                {
                    switch (skill.allyRange)
                    {
                        case 5:
                            if (enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                            {
                                switch (skill.enemyRange)
                                {
                                    case WarLogic.SRANGE_ENEMY_FIRE: //火
                                    case WarLogic.SRANGE_ENEMY_WATER: //水
                                    case WarLogic.SRANGE_ENEMY_WIND: //風
                                        if (WarLogic.IsIncludeAttribute(attackerAttribute, skill.enemyRange) && enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                                        {
                                            luredId = skill.cardOnHandId;
                                        }
                                        break;
                                    case WarLogic.SRANGE_NULL:
                                    case WarLogic.SRANGE_ENEMY_TMPATTRIBUTE: //一時3属性
                                        if (enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                                        {
                                            luredId = skill.cardOnHandId;
                                        }
                                        break;
                                    default:
                                        Debug.LogError("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                                        break;
                                }
                            }
                            break;
                        case 6:
                            if (enemyPlayerIdModelDic[aLeaderId].IsAlive())
                            {
                                switch (skill.enemyRange)
                                {
                                    case WarLogic.SRANGE_ENEMY_FIRE: //火
                                    case WarLogic.SRANGE_ENEMY_WATER: //水
                                    case WarLogic.SRANGE_ENEMY_WIND: //風
                                        if (WarLogic.IsIncludeAttribute(attackerAttribute, skill.enemyRange) && enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                                        {
                                            luredId = int.Parse(aLeaderId);
                                        }
                                        break;
                                    case WarLogic.SRANGE_NULL:
                                    case WarLogic.SRANGE_ENEMY_TMPATTRIBUTE: //一時3属性
                                        if (enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                                        {
                                            luredId = int.Parse(aLeaderId);
                                        }
                                        break;
                                    default:
                                        Debug.LogError("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                                        break;
                                }
                            }
                            break;
                        default:
                            Debug.LogError("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                            break;
                    }
                }
                if (skill.id == WarLogic.NORMALSKILL_ID_SHIELD && skill.allyRange == 5)
                {
                    switch (skill.enemyRange)
                    {
                        case WarLogic.SRANGE_ENEMY_FIRE: //火
                        case WarLogic.SRANGE_ENEMY_WATER: //水
                        case WarLogic.SRANGE_ENEMY_WIND: //風
                            if (WarLogic.IsIncludeAttribute(attackerAttribute, skill.enemyRange) && enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                            {
                                luredId = skill.cardOnHandId;
                            }
                            break;
                        case WarLogic.SRANGE_ENEMY_TMPATTRIBUTE: //一時3属性
                            if (enemyPlayerIdModelDic[skill.cardOnHandId.ToString()].IsAlive())
                            {
                                luredId = skill.cardOnHandId;
                            }
                            break;
                        default:
                            Debug.LogError("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                            break;
                    }
                }
            }
        }
        //見つからなければnull
        if (luredId == 0)
        {
            return null;
        }
        // enemyPlayerIdModelDic must hold every caster and leader id it is indexed with, because
        // the indexer throws KeyNotFoundException for a missing key.
        return enemyPlayerIdModelDic[luredId.ToString()];
    }

    //ダメージ変更判定
    public static float GetShieldAjust(AllyModel target, AllyModel attacker)
    {
        // Each shield or lure skill of the target's side that covers the target by allyRange and
        // the attacker by enemyRange multiplies by 2 - (100 + amount) / 100. For example, amount
        // 30 gives 0.7, two such skills give 0.49, and amount 100 gives 0. Skills that miss
        // contribute 1.
        float ajust = 1;

        if (aDic.list.Contains(target))
        {
            foreach (var skill in teamASkillList)
            {
                //防御判定
                if (skill.id == WarLogic.NORMALSKILL_ID_SHIELD)
                {
                    ajust *= 2 - GetTimesByAlly(skill, target, attacker);
                }
                //防御判定
                if (skill.id == WarLogic.NORMALSKILL_ID_LURE2)
                {
                    ajust *= 2 - GetTimesByAlly(skill, target, attacker);
                }
            }
            return ajust;
        }
        foreach (var skill in teamBSkillList)
        {
            //防御判定
            if (skill.id == WarLogic.NORMALSKILL_ID_SHIELD)
            {
                ajust *= 2 - GetTimesByAlly(skill, target, attacker);
            }
            //防御判定
            if (skill.id == WarLogic.NORMALSKILL_ID_LURE2)
            {
                ajust *= 2 - GetTimesByAlly(skill, target, attacker);
            }
        }
        return ajust;
    }

    //攻撃力変更判定
    public static float GetDamageAjust(AllyModel attacker, AllyModel target)
    {
        // Each power-up of the attacker's side multiplies by (100 + amount) / 100 when it covers
        // the attacker and the target fits its enemyRange, e.g. amounts 50 and 20 give 1.5 × 1.2 =
        // 1.8. The attacker goes into GetTimesByAlly's first model slot because that slot is the
        // one tested against allyRange.
        float ajust = 1;

        if (aDic.list.Contains(attacker))
        {
            foreach (var skill in teamASkillList)
            {
                //攻撃判定
                if (skill.id == WarLogic.NORMALSKILL_ID_POWERUP)
                {
                    ajust *= GetTimesByAlly(skill, attacker, target);
                }
            }
            return ajust;
        }
        foreach (var skill in teamBSkillList)
        {
            //攻撃判定
            if (skill.id == WarLogic.NORMALSKILL_ID_POWERUP)
            {
                ajust *= GetTimesByAlly(skill, attacker, target);
            }
        }
        return ajust;
    }

    //味方への倍率を求める
    static float GetTimesByAlly(Skill skill, AllyModel target, AllyModel attacker)
    {
        // The first model must pass the allyRange test before the second is checked against
        // enemyRange, so a factor other than 1 needs both.
        if (CanAffectAllyPlayer(skill, target))
        {
            return GetTimesByEnemy(skill, attacker);
        }
        return 1;
    }

    //敵への倍率を求める
    static float GetTimesByEnemy(Skill skill, AllyModel attacker)
    {
        if (CanAffectEnemy(skill, attacker))
        {
            // amount is a percentage added to 100, e.g. 25 gives 1.25; float division keeps the
            // fraction.
            return (100f + skill.amount) / 100f;
        }
        return 1;
    }

    //カードから通常スキルを生成
    public static Skill BuildNormalSkill(Card card, int cardOnHandId)
    {
        if (card.nsId == 0)
        {
            return null;
        }
        // leftTime starts equal to time and is what NextTurn counts down; cardOnHandId records the
        // caster for the own-card range and for lure targets.
        var skill = new Skill()
        {
            id = card.nsId,
            detailId = card.nsDetailId,
            allyRange = card.nsAllyRange,
            enemyRange = card.nsEnemyRange,
            amountType = card.nsAmountType,
            amount = card.nsAmount,
            time = card.time,
            leftTime = card.time,
            needCount = card.needCount,
            cardOnHandId = cardOnHandId
        };
        return skill;
    }

    //allyにスキルが適用可能か
    public static bool CanAffectAllyPlayer(Skill skill, AllyModel target, bool needOriginalAttribute = false)
    {
        // The model's card-on-hand id string serves as its player id, which is how the leader case
        // below compares it with aLeaderId and bLeaderId.
        return CanAffectAlly(skill, target, target.cardOnHandId.ToString(), needOriginalAttribute);
    }

    public static bool CanAffectAlly(Skill skill, AllyModel target, string targetPlayerId, bool needOriginalAttribute = false)
    {
        // Models with maxHp 0 are never affected, which is why Heel and the adjust methods need no
        // separate check.
        if (target.maxHp == 0)
        {
            return false;
        }

        // Fire, water and wind ranges test whether the attribute includes them, while the
        // temporary range needs the attribute to equal FireWaterWind exactly.
        // needOriginalAttribute switches both tests to originalAttribute.
        switch (skill.allyRange)
        {
            case WarLogic.SRANGE_ALLY_FIRE:  //炎
            case WarLogic.SRANGE_ALLY_WATER: //水
            case WarLogic.SRANGE_ALLY_WIND:  //風
                if (needOriginalAttribute)
                {
                    if (WarLogic.IsIncludeAttribute(target.originalAttribute, skill.allyRange))
                    {
                        return true;
                    }
                }
                else
                {
                    if (WarLogic.IsIncludeAttribute(target.attribute, skill.allyRange))
                    {
                        return true;
                    }
                }
                break;
            case WarLogic.SKILL_RANGE_ALLY_ALL:  //全員
                return true;
            case WarLogic.SKILL_RANGE_ALLY_MYCARD:	//発動カード
                if (target.cardOnHandId == skill.cardOnHandId)
                {
                    return true;
                }
                break;
            case WarLogic.SKILL_RANGE_ALLY_LEADER:	//リーダー
                // The leader case picks the side from targetPlayerId, so an id outside aDic is
                // compared with bLeaderId.
                if (aDic.idList.Contains(targetPlayerId))
                {
                    if (targetPlayerId == aLeaderId)
                    {
                        return true;
                    }
                }
                else
                {
                    if (targetPlayerId == bLeaderId)
                    {
                        return true;
                    }
                }
                break;
            case WarLogic.SRANGE_ALLY_TMPATTRIBUTE: //一時3属性
                if (needOriginalAttribute)
                {
                    if (target.originalAttribute == EnumAttribute.FireWaterWind)
                    {
                        return true;
                    }
                }
                else
                {
                    if (target.attribute == EnumAttribute.FireWaterWind)
                    {
                        return true;
                    }
                }
                break;

            // A range value that matches no case logs an error and yields false.
            default:
                Debug.LogError("error");
                break;
        }
        return false;
    }

    //敵にスキルが適用可能か
    public static bool CanAffectEnemy(Skill skill, CharactorBaseModel target)
    {
        // Returns false for a model with maxHp 0. The all and temporary enemy ranges match any
        // other model, and the elemental ones test the current attribute, never originalAttribute.
        if (target.maxHp == 0)
        {
            return false;
        }
        switch (skill.enemyRange)
        {
            case WarLogic.SRANGE_ENEMY_FIRE: //炎
            case WarLogic.SRANGE_ENEMY_WATER: //水
            case WarLogic.SRANGE_ENEMY_WIND: //風
                if (WarLogic.IsIncludeAttribute(target.attribute, skill.enemyRange))
                {
                    return true;
                }
                break;
            case WarLogic.SRANGE_ENEMY_ALL: //全員
            case WarLogic.SRANGE_ENEMY_TMPATTRIBUTE: //一時3属性
                return true;

            default:
                Debug.LogError("error");
                break;
        }
        return false;
    }

    public static int GetNowAttribute(AllyModel ally, string targetPlayerId)
    {
        // Starts from originalAttribute and lets each id-7 skill of the side that covers the model
        // overwrite it with enemyRange, so the last matching skill in list order decides; with
        // none, the original value is returned.
        int attribute = (int)ally.originalAttribute;
        if (aDic.idList.Contains(targetPlayerId))
        {
            foreach (Skill skill in teamASkillList)
            {
                if (skill.id == 7 && CanAffectAlly(skill, ally, targetPlayerId, true))
                {
                    attribute = skill.enemyRange;
                }
            }
        }
        else
        {
            foreach (Skill skill in teamBSkillList)
            {
                if (skill.id == 7 && CanAffectAlly(skill, ally, targetPlayerId, true))
                {
                    attribute = skill.enemyRange;
                }
            }
        }
        return attribute;
    }
}
