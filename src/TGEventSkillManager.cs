/*
 * Client-side counterpart of the server skill manager, working on dictionaries of ally and enemy
 * controllers keyed by player id instead of on model groups. SetAllyList and SetEnemyList must run
 * before the rest. AddNormalSkill pushes a played card's skill onto the controllers of one side,
 * runs the instant effects, and files lasting skills in allySkillList or enemySkillList. NextTurn
 * expires those skills from the lists and from every controller and its model. The CanAffect
 * methods decide whom a skill reaches, and GetAttribute and HasTmpAttribute read the lists for
 * temporary attribute changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class TGEventSkillManager
{
    /// <summary>
    /// Keyed by player id; a card-on-hand id turned into a string is looked up in these keys to
    /// pick the caster's side, so the two ids must agree.
    /// </summary>
    static Dictionary<string, TGEventAllyController> allyList;
    static Dictionary<string, TGEventEnemyController> enemyList;
    public static string allyLeaderId;
    public static string enemyLeaderId;

    //スキル一覧
    public static List<Skill> allySkillList = new List<Skill>();
    /// <summary>
    /// Skills in force for each side, counted down by NextTurn; list order decides GetAttribute and
    /// HasTmpAttribute ties.
    /// </summary>
    public static List<Skill> enemySkillList = new List<Skill>();

    /// <summary>
    /// Empties only the lists; the controllers, the leader ids and any skills already added to
    /// controllers stay.
    /// </summary>
    public static void Clear()
    {
        allySkillList.Clear();
        enemySkillList.Clear();
    }

    //パーティリストを設定する
    public static void SetEnemyList(Dictionary<string, TGEventEnemyController> enemyList, string leaderId)
    {
        TGEventSkillManager.enemyList = enemyList;
        enemyLeaderId = leaderId;
    }

    public static void SetAllyList(Dictionary<string, TGEventAllyController> allyList, string leaderId)
    {
        TGEventSkillManager.allyList = allyList;
        allyLeaderId = leaderId;
    }

    public static void AddNormalSkill(Card card, AllyModel usedAlly)
    {
        var cardOnHandId = usedAlly.cardOnHandId;
        // Here the skill is marked used before the card is checked, so a card with nsId 0 still
        // counts as used.
        usedAlly.UsedSkill();
        // BuildNormalSkill returns null when the card has no normal skill, so such a card applies
        // nothing.
        var skill = BuildNormalSkill(card, cardOnHandId);
        if (skill == null)
        {
            return;
        }

        // The skill is added to every controller with nonzero maxHp on one side, whatever its
        // allyRange: the caster's own side, or the opposing side for attack count up.
        if (allyList.ContainsKey(cardOnHandId.ToString()))
        {
            if (skill.id == WarLogic.NORMALSKILL_ID_ATTACKCOUNTUP)
            {
                foreach (var enemy in enemyList.Values)
                {
                    if (enemy.ally.maxHp == 0)
                    {
                        continue;
                    }
                    enemy.AddSkill(skill);
                }
            }
            else
            {
                foreach (var ally in allyList.Values)
                {
                    if (ally.ally.maxHp == 0)
                    {
                        continue;
                    }
                    ally.AddSkill(skill);
                }
            }
        }
        else
        {
            if (skill.id == WarLogic.NORMALSKILL_ID_ATTACKCOUNTUP)
            {
                foreach (var ally in allyList.Values)
                {
                    if (ally.ally.maxHp == 0)
                    {
                        continue;
                    }
                    ally.AddSkill(skill);
                }
            }
            else
            {
                foreach (var enemy in enemyList.Values)
                {
                    if (enemy.ally.maxHp == 0)
                    {
                        continue;
                    }
                    enemy.AddSkill(skill);
                }
            }
        }

        // Same dispatch as on the server: the five instant effects run now, only ChangeAttribute
        // among them also joins a list, and every other id is filed by the caster's side.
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
            if (allyList.ContainsKey(cardOnHandId.ToString()))
            {
                allySkillList.Add(skill);
            }
            else
            {
                enemySkillList.Add(skill);
            }
        }
    }

    //ATTRIBUTE変更
    static void ChangeAttribute(Skill skill, int cardOnHandId)
    {
        // Ally members are matched by allyRange. Enemy members go through CanAffectEnemyPlayer,
        // which runs the same CanAffectAlly test with the enemy controller's model and player id.
        // enemyRange is the attribute given.
        if (allyList.ContainsKey(cardOnHandId.ToString()))
        {
            allySkillList.Add(skill);
            foreach (var ally in allyList.Values)
            {
                if (ally.ally.maxHp == 0)
                {
                    continue;
                }
                if (CanAffectAllyPlayer(skill, ally))
                {
                    ally.ally.ChangeAttribute(skill.enemyRange);
                }
            }
        }
        else
        {
            enemySkillList.Add(skill);
            foreach (var enemy in enemyList.Values)
            {
                if (enemy.ally.maxHp == 0)
                {
                    continue;
                }
                if (CanAffectEnemyPlayer(skill, enemy))
                {
                    enemy.ally.ChangeAttribute(skill.enemyRange);
                }
            }
        }
    }

    //スキルカウントダウン
    static void SkillCoundDown(Skill skill, int cardOnHandId)
    {
        // Adds skill.amount through SkillCountDownForEvent to members of the caster's side that
        // have nonzero maxHp and that the skill matches.
        if (allyList.ContainsKey(cardOnHandId.ToString()))
        {
            foreach (var ally in allyList.Values)
            {
                if (ally.ally.maxHp == 0)
                {
                    continue;
                }
                if (CanAffectAllyPlayer(skill, ally))
                {
                    ally.ally.SkillCountDownForEvent(skill.amount);
                }
            }
        }
        else
        {
            foreach (var enemy in enemyList.Values)
            {
                if (enemy.ally.maxHp == 0)
                {
                    continue;
                }
                if (CanAffectEnemyPlayer(skill, enemy))
                {
                    enemy.ally.SkillCountDownForEvent(skill.amount);
                }
            }
        }
    }

    //攻撃回数増加
    static void AttackCountUp(Skill skill, int cardOnHandId)
    {
        // Targets the opposing side by enemyRange and passes the negated amount, e.g. amount 1
        // gives -1.
        if (allyList.ContainsKey(cardOnHandId.ToString()))
        {
            foreach (var enemy in enemyList.Values)
            {
                if (CanAffectEnemy(skill, enemy.ally))
                {
                    enemy.ally.SkillCountDownForEvent(-skill.amount);
                }
            }
        }
        else
        {
            foreach (var ally in allyList.Values)
            {
                if (CanAffectEnemy(skill, ally.ally))
                {
                    ally.ally.SkillCountDownForEvent(-skill.amount);
                }
            }
        }
    }

    static void Raise(Skill skill, int cardOnHandId)
    {
        // A member comes back only if its maxHp is nonzero, it is not flagged raised and it is
        // dead. The controller's Raise runs before Recovery restores skill.amount. raised is only
        // read in this method, and the Debug.Log lines trace members passed over.
        if (allyList.ContainsKey(cardOnHandId.ToString()))
        {
            foreach (var playerId in allyList.Keys)
            {
                var ally = allyList[playerId];

                if (ally.ally.maxHp == 0)
                {
                    continue;
                }
                if (ally.ally.raised)
                {
                    continue;
                }
                if (ally.ally.IsAlive() == false)
                {
                    if (CanAffectAllyPlayer(skill, ally))
                    {
                        ally.Raise();
                        ally.ally.Recovery(skill.amount);
                    }
                    else
                    {
                        Debug.Log("CanAffectAllyPlayer is false_" + ally.playerId);
                    }
                }
                else
                {
                    Debug.Log("ally.ally.nowHp" + ally.ally.nowHp + "_" + ally.playerId);
                }
            }
        }
        else
        {
            foreach (var playerId in enemyList.Keys)
            {
                var enemy = enemyList[playerId];

                if (enemy.ally.maxHp == 0)
                {
                    continue;
                }
                if (enemy.ally.raised)
                {
                    continue;
                }
                if (enemy.ally.IsAlive() == false)
                {
                    if (CanAffectEnemyPlayer(skill, enemy))
                    {
                        enemy.Raise();
                        enemy.ally.Recovery(skill.amount);
                    }
                    else
                    {
                        Debug.Log("CanAffectAllyPlayer is false_" + enemy.playerId);
                    }
                }
                else
                {
                    Debug.Log("enemy.ally.nowHp" + enemy.ally.nowHp + "_" + enemy.playerId);
                }
            }
        }
    }

    //スキル：回復
    static void Heel(Skill skill, int cardOnHandId)
    {
        // Dead members are skipped, so this heals only living ones that the skill's range matches.
        if (allyList.ContainsKey(cardOnHandId.ToString()))
        {
            foreach (var playerId in allyList.Keys)
            {
                var ally = allyList[playerId];

                if (ally.ally.IsAlive() == false)
                {
                    continue;
                }
                if (CanAffectAllyPlayer(skill, ally))
                {
                    ally.ally.Heel(skill.amount);
                }
            }
        }
        else
        {
            foreach (var playerId in enemyList.Keys)
            {
                var enemy = enemyList[playerId];

                if (enemy.ally.IsAlive() == false)
                {
                    continue;
                }
                if (CanAffectEnemyPlayer(skill, enemy))
                {
                    enemy.ally.Heel(skill.amount);
                }
            }
        }
    }

    //ターンを進める
    public static void NextTurn()
    {
        // The backward walk keeps Remove from disturbing unvisited entries. A skill that reaches
        // leftTime zero is taken off each model and each controller of that side, because
        // AddNormalSkill added it to the controllers.
        for (int i = allySkillList.Count; i > 0; i--)
        {
            Skill skill = allySkillList[i - 1];

            skill.leftTime--;
            if (skill.leftTime == 0)
            {
                allySkillList.Remove(skill);
                foreach (var ally in allyList.Values)
                {
                    ally.ally.Remove(skill);
                    ally.Remove(skill);
                }
            }
        }

        // Attributes are rechecked with each player id after expiry, so the check sees the trimmed
        // lists.
        foreach (var ally in allyList.Values)
        {
            ally.ally.CheckAttributeForTGClient(ally.playerId);
        }

        for (int i = enemySkillList.Count; i > 0; i--)
        {
            Skill skill = enemySkillList[i - 1];

            skill.leftTime--;
            if (skill.leftTime == 0)
            {
                enemySkillList.Remove(skill);
                foreach (var enemy in enemyList.Values)
                {
                    enemy.ally.Remove(skill);
                    enemy.Remove(skill);
                }
            }
        }

        foreach (var enemy in enemyList.Values)
        {
            enemy.ally.CheckAttributeForTGClient(enemy.playerId);
        }
    }

    /// <summary>
    /// Picks the side by targetId and returns true as soon as one id-7 skill covers the model by
    /// its originalAttribute.
    /// </summary>
    public static bool HasTmpAttribute(AllyModel ally, string targetId)
    {
        if (allyList.ContainsKey(targetId))
        {
            foreach (Skill skill in allySkillList)
            {
                if (skill.id == 7 && CanAffectAlly(skill, ally, targetId, true))
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (Skill skill in enemySkillList)
            {
                if (skill.id == 7 && CanAffectAlly(skill, ally, targetId, true))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reads only enemySkillList, testing the controller's model and player id against
    /// originalAttribute.
    /// </summary>
    public static bool HasTmpAttribute(TGEventEnemyController enemy)
    {
        foreach (Skill skill in enemySkillList)
        {
            if (skill.id == 7 && CanAffectEnemyPlayer(skill, enemy, true))
            {
                return true;
            }
        }
        return false;
    }

    public static Skill BuildNormalSkill(Card card, int cardOnHandId)
    {
        if (card.nsId == 0)
        {
            return null;
        }
        // leftTime starts at time, and cardOnHandId ties the skill to its caster for the own-card
        // range.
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
    public static bool CanAffectAllyPlayer(Skill skill, TGEventAllyController target, bool needOriginalAttribute = false)
    {
        // Both wrappers pass the controller's model and player id to CanAffectAlly, so allies and
        // enemies share one test and the leader case can find the side.
        return CanAffectAlly(skill, target.ally, target.playerId, needOriginalAttribute);
    }
    public static bool CanAffectEnemyPlayer(Skill skill, TGEventEnemyController target, bool needOriginalAttribute = false)
    {
        return CanAffectAlly(skill, target.ally, target.playerId, needOriginalAttribute);
    }
    public static bool CanAffectAlly(Skill skill, AllyModel target, string targetPlayerId, bool needOriginalAttribute = false)
    {
        // Here SRANGE_NULL falls back to CanAffectEnemy, so a skill with no ally range is judged
        // by its enemyRange. Neither CanAffect method in this class tests maxHp.
        switch (skill.allyRange)
        {
            case WarLogic.SRANGE_NULL:
                return CanAffectEnemy(skill, target);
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
            // The leader case picks the side by targetPlayerId, so ids outside allyList are
            // compared with enemyLeaderId.
            case WarLogic.SKILL_RANGE_ALLY_LEADER:	//リーダー
                if (allyList.ContainsKey(targetPlayerId))
                {
                    if (targetPlayerId == allyLeaderId)
                    {
                        return true;
                    }
                }
                else
                {
                    if (targetPlayerId == enemyLeaderId)
                    {
                        return true;
                    }
                }
                break;
            // Needs exact equality with FireWaterWind; needOriginalAttribute switches this test
            // and the elemental ones to originalAttribute.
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

            default:
                Debug.LogError("error");
                break;
        }
        return false;
    }

    //敵にスキルが適用可能か
    public static bool CanAffectEnemy(Skill skill, CharactorBaseModel target)
    {
        // Elemental enemy ranges test the current attribute by inclusion. The all and temporary
        // ranges accept any model, and other values log an error and give false.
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
            case WarLogic.SKILL_RANGE_ENEMY_ALL: //全員
            case WarLogic.SRANGE_ENEMY_TMPATTRIBUTE: //一時3属性
                return true;

            default:
                Debug.LogError("error");
                break;
        }
        return false;
    }

    public static int GetAttribute(AllyModel ally, string targetPlayerId)
    {
        // Starts from originalAttribute. Each id-7 skill of the model's side that covers it
        // overwrites the value with enemyRange, so the last match in list order wins.
        int attribute = (int)ally.originalAttribute;
        if (allyList.ContainsKey(targetPlayerId))
        {
            foreach (Skill skill in allySkillList)
            {
                if (skill.id == 7 && CanAffectAlly(skill, ally, targetPlayerId, true))
                {
                    attribute = skill.enemyRange;
                }
            }
        }
        else
        {
            foreach (Skill skill in enemySkillList)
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
