/*
 * Tracks the skills in play during a tag battle in static state shared by every caller: the kept
 * normal skills, the ally and enemy controller lists, and the leader's player id. SetEnemyList and
 * SetAllyList must run before AddNormalSkill or NextTurn, which walk those lists. AddNormalSkill
 * builds a Skill from a card, shows it on enemies or attaches it to allies, then applies an
 * immediate effect or keeps it in normalSkillList. The query methods read that list to derive
 * attack counts, all-target attacks, attributes and damage multipliers. NextTurn counts kept
 * skills down and removes expired ones from the list and from every ally.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 特殊スキル、ノーマルスキルを管理するクラス、計算にも使われる
 * 入り口から各スキルにとび、異なるスキルidから各処理
*/

public class TagSkillManager {
    // ノーマルスキルリスト
    public static List<Skill> normalSkillList = new List<Skill>();

    /// <summary>
    /// These lists are static and keep their last value until the Set methods replace them.
    /// </summary>
    static List<TagAllyController> allyList;
    static List<TagEnemyController> enemyList;
    public static string leaderId;

    /**
     * クリア
     */
    public static void Clear() {
        // Only the skill list is emptied; the ally and enemy lists and leaderId keep their
        // previous values.
        normalSkillList.Clear();

    }

    public static void SetEnemyList(List<TagEnemyController> enemyList) {
        TagSkillManager.enemyList = enemyList;
    }

    public static void SetAllyList(List<TagAllyController> allyList, string leaderId) {
        TagSkillManager.allyList = allyList;
        TagSkillManager.leaderId = leaderId;
    }

    /**
     * スキルを追加する
     */
    public static void AddNormalSkill(Card card, int cardOnHandId) {
        // A card with nsId 0 yields null and adds nothing.
        var skill = BuildNormalSkill(card, cardOnHandId);
        if (skill == null) {
            return;
        }

        // allyRange 0 marks an enemy-side skill, whose effect is shown on every enemy matching
        // enemyRange. Otherwise the skill is attached to every ally with non-zero maxHp, with no
        // CanAffect check at this point.
        if (skill.allyRange == 0) { // 敵にかかる場合
            foreach (var enemyController in enemyList) {
                if (TagSkillManager.CanAffectEnemy(skill, enemyController.enemyModel)) {
                    enemyController.ShowSkillEffect (skill);
                }

            }


        } else {
            foreach (var ally in allyList) {
                if (ally.ally.maxHp == 0) {
                    continue;
                }
                ally.AddSkill(skill);
            }
        }
        // Ids 5, 6, 8 and 9 act once and are never stored, so NextTurn never counts them down. Id
        // 7 is stored inside ChangeAttribute. All other ids are only stored, for the query methods
        // to read.
        if (skill.id == 5) {
            /*
             * 各スキルに必要な処理 
             * リザルト計算時、飛ばしてもいい処理
             */
            Heel(skill);

        } else if (skill.id == 6) {
            Raise(skill);

        } else if (skill.id == 7) {
            ChangeAttribute(skill);

        } else if (skill.id == 8) {
            SkillCoundDown(skill);

        } else if (skill.id == 9) {
            AttackCountUp(skill);

        } else {
            normalSkillList.Add(skill);
        }
            
    }

    static void ChangeAttribute(Skill skill) {
        // Stored first so HasTmpAttribute and GetNowAttribute see it. For id 7, enemyRange holds
        // the new attribute value rather than an enemy range.
        normalSkillList.Add(skill);
        foreach (var ally in allyList) {
            if (ally.ally.maxHp == 0) {
                continue;
            }
            if(!CanAffectAllyPlayer(skill, ally)) {
                continue;

            }
            ally.ally.ChangeAttribute(skill.enemyRange);
        }

    }

    static void SkillCoundDown(Skill skill) {
        foreach (var ally in allyList) {
            if (ally.ally.maxHp == 0) {
                continue;
            }
            if(!CanAffectAllyPlayer(skill, ally)) {
                continue;

            }
            // Each matching ally's skill count drops by amount.
            ally.ally.SkillCountDown(skill.amount);
        }

    }

    static void AttackCountUp(Skill skill) {
        foreach (var enemyController in enemyList) {
            if(!CanAffectEnemy(skill, enemyController.enemyModel)) {
                continue;
            }
            // Adds amount to the count of each enemy matching enemyRange.
            enemyController.enemyModel.AddCount(skill.amount);
        }
    }

    static void Raise(Skill skill) {
        for (int i = 0; i < allyList.Count; i ++) {
            TagAllyController controller = allyList [i];
            if (controller.ally.maxHp == 0) {
                continue;
            }
            // Allies whose raised flag is set are skipped; only dead ones that match are revived
            // and recover amount.
            if(controller.ally.raised){
                continue;
            }

            if (!controller.ally.IsAlive () && CanAffectAllyPlayer (skill, controller)) {
                controller.Raise();
                controller.ally.Recovery (skill.amount);

            }

        }

    }

    static void Heel(Skill skill) {
        for (var i = 0; i < allyList.Count; i ++) {
            TagAllyController controller = allyList [i];
            // Only living allies are healed; dead ones stay dead.
            if (!controller.ally.IsAlive ()) {
                continue;

            }
            if(!CanAffectAllyPlayer(skill, controller)) {
                continue;
            }
            controller.ally.Heel(skill.amount);

        }

    }

    /// <summary>
    /// Starts at 1 and adds amount - 1 for each matching id 2 skill. For example, skills with
    /// amounts 2 and 3 give 1 + 1 + 2 = 4.
    /// </summary>
    public static int GetAllTimes(TagAllyController ally) {
        int times = 1;
        foreach (var skill in normalSkillList) {
            if (skill.id == 2 && CanAffectAllyPlayer(skill, ally)) {
                times += skill.amount - 1;
            }
        }
        return times;
    }

    /// <summary>
    /// True as soon as any id 3 skill reaches this ally.
    /// </summary>
    public static bool IsAllAttack(TagAllyController ally) {
        foreach (var skill in normalSkillList) {
            if (skill.id == 3 && CanAffectAllyPlayer(skill, ally)) {
                return true;
            }
        }
        return false;
    }

    /**
     * ターンが終わった時
     */
    public static void NextTurn() {

        // Walks backwards so Remove does not shift unvisited items. A skill with leftTime 1
        // expires this turn. One created with time 0 drops to -1, never equals 0 and stays.
        for (int i = normalSkillList.Count; i > 0; i --) {
            Skill skill = normalSkillList [i - 1];
            skill.leftTime --;
            if (skill.leftTime == 0) {
                normalSkillList.Remove(skill);
                foreach (var ally in allyList) {
                    ally.ally.Remove(skill);
                    ally.Remove(skill);
                }
            }

        }
        // Runs after all expiries are removed, so every ally checks its attribute against the
        // updated list.
        foreach (var ally in allyList) {
            ally.CheckAttribute();

        }

    }

    public static bool HasTmpAttribute(TagAllyController ally) {
        foreach (var skill in normalSkillList) {
            // Uses the original attribute so a changed attribute does not decide whether the
            // change still applies.
            if (skill.id == 7 && CanAffectAllyPlayer(skill, ally, true)) {
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// The last matching id 7 skill in the list wins, and its enemyRange becomes the attribute.
    /// </summary>
    public static int GetNowAttribute(TagAllyController ally) {
        int attribute = (int)ally.ally.originalAttribute;
        foreach (var skill in normalSkillList) {
            if (skill.id == 7 && CanAffectAllyPlayer(skill, ally, true)) {
                attribute = skill.enemyRange;
            }
        }
        return attribute;

    }

    // 攻撃側と防御側がスキルを持っている場合
    public static float GetShieldAjust(TagAllyController target, EnemyModel attacker) {
        float ajust = 1.0f;

        foreach (var skill in normalSkillList) {
            if (skill.id == 4) {
                ajust *= 2 - GetTimesByAlly(skill, target, attacker);
            }
            if (skill.id == 10) {
                ajust *= 2 - GetTimesByAlly(skill, target, attacker);
            }
        }
        return ajust;
    }

    /// <summary>
    /// Product of (100 + amount) / 100 over id 1 skills reaching both sides; one skill with amount
    /// 20 gives 1.2.
    /// </summary>
    public static float GetDamageAjust(TagAllyController attacker, EnemyModel target) {
        float ajust = 1.0f;

        foreach (var skill in normalSkillList) {
            if(skill.id == 1) {
                ajust *= GetTimesByAlly(skill, attacker, target);
 
            }
        }
        return ajust;
    }

    static float GetTimesByAlly(Skill skill, TagAllyController ally, EnemyModel target) {
        // The ally side must match before the enemy is checked; otherwise the factor is neutral.
        if (CanAffectAllyPlayer(skill, ally)) {
           return GetTimesByEnemy(skill, target);
             
        }
        return 1.0f;

    }

    static float GetTimesByEnemy(Skill skill, EnemyModel target) {
        if (CanAffectEnemy(skill, target)) {
            // amount is a percent bonus: 50 gives 1.5.
            return (100f+skill.amount)/100f;

        }
        return 1.0f;

    }

    public static Skill BuildNormalSkill(Card card, int cardOnHandId) {
        if (card.nsId == 0) {
            /*
             * 加工前のnoブレイドなどはスキルが0でパーツが付いてくる
             * その場合null
             */

            return null;
        }

        Skill skill = new Skill ();
        skill.id = card.nsId ;
        skill.detailId = card.nsDetailId ;
        skill.allyRange = card.nsAllyRange;
        skill.enemyRange = card.nsEnemyRange;
        skill.amountType = card.nsAmountType;
        skill.amount = card.nsAmount;
        skill.time = card.time;
        // leftTime starts at the card's time and is counted down by NextTurn.
        skill.leftTime = card.time;
        skill.needCount = card.needCount;
        skill.cardOnHandId = cardOnHandId;
        return skill;

    }

    // TagAllyControllerの一部
    public static bool CanAffectAllyPlayer(Skill skill, TagAllyController target, bool needOriginalAttribute = false) {
        return CanAffectAlly(skill, target.ally, target.playerId, needOriginalAttribute);

    }

    public static bool CanAffectAlly(Skill skill, AllyModel target, string targetPlayerId, bool needOriginalAttribute = false) {
        // Values 1 to 3 test attribute inclusion through WarLogic, 4 hits everyone, 5 matches the
        // same card-on-hand id, and 6 matches the leader's player. Value 7 requires exactly
        // FireWaterWind. Any other value, 0 included, logs an error and returns false.
        switch (skill.allyRange) {
            case 1:
            case 2:
            case 3:
                if (needOriginalAttribute) {
                    if (WarLogic.IsIncludeAttribute(target.originalAttribute, skill.allyRange)) {
                        return true;
                    }

                } else {
                    if (WarLogic.IsIncludeAttribute(target.attribute, skill.allyRange)) {
                        return true;
                    }
                }
                break;
            case 4:
                return true;

            case 5:
                if (target.cardOnHandId == skill.cardOnHandId) {
                    return true;
                }

                break;
            case 6:
                if (targetPlayerId == leaderId) {
                    return true;
                }
                break;
            case 7:
                // 赤青緑
                if (needOriginalAttribute) {
                    if (target.originalAttribute == EnumAttribute.FireWaterWind) {
                        return true;
                    }

                } else {
                    if (target.attribute == EnumAttribute.FireWaterWind) {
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

    public static bool CanAffectEnemy(Skill skill, EnemyModel target) {
        // Values 0 and 4 match every enemy and 1 to 3 test attribute inclusion; any other value
        // logs an error and returns false.
        switch (skill.enemyRange) {
            case 1:
            case 2:
            case 3:
                if (WarLogic.IsIncludeAttribute(target.attribute, skill.enemyRange)) {
                    return true;
                }
                break;
            case 0:
            case 4:
                return true;

            default:
                Debug.LogError("error");
                break;


        }
        return false;


    }



}
