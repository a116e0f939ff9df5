/*
 * Holds an ally's skills for display in two lists: timed skills (time not 0) and time-zero skills,
 * which are shown on the leader icon. Only skills that NeedMark accepts are stored. Every
 * loopTimeSec, Update advances a cursor in each list. It skips skills that
 * SkillManager.CanAffectAlly rejects for the parent ally and shows the chosen skill's sprite, plus
 * a remaining-time digit for timed skills. Skills added without a mark get a one-off flash through
 * ShowEffect instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartAllySkillMarkController : MonoBehaviour
{
    /// <summary>
    /// Timed skills feed spriteRenderer and skillTimeSprite; time-zero skills feed leaderIcon.
    /// </summary>
    List<Skill> skillList = new List<Skill>();
    List<Skill> leaderSkillList = new List<Skill>();

    public float loopTimeSec = 1;


    public Sprite skillAttackSerial;//z
    public Sprite skillAttackToAll;//Z

    public Sprite skillAttackUp1;
    public Sprite skillAttackUp2;
    public Sprite skillAttackUp3;
    public Sprite skillAttackUpAll;

    public Sprite skillDefenseUp1;
    public Sprite skillDefenseUp2;
    public Sprite skillDefenseUp3;
    public Sprite skillDefenseUpAll;

    public Sprite skillProtect;
    public Sprite skillProtect1;
    public Sprite skillProtect2;
    public Sprite skillProtect3;

    public Sprite skillHp;

    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// These cursors can be left past the end after Remove; ShowNormal and ShowLeader wrap them
    /// back to 0 before use.
    /// </summary>
    private int nextIndex;
    private int nextLeaderIndex;
    private float nowTimeSec;

    public SpriteRenderer leaderIcon;
    public SpriteRenderer skillTimeSprite;

    public Sprite[] timeCountArray;
    public Sprite[] skillChangeAttribute;

    /// <summary>
    /// Replaces both lists, but the cursors and the sprites on screen only change on the next
    /// Update tick.
    /// </summary>
    public void SetSkill(List<Skill> list)
    {
        skillList.Clear();
        leaderSkillList.Clear();
        foreach (var skill in list)
        {
            if (NeedMark(skill))
            {
                if (skill.time == 0)
                {
                    leaderSkillList.Add(skill);
                }
                else
                {
                    skillList.Add(skill);
                }
            }
        }
    }
    /// <summary>
    /// Duplicates are allowed, so adding the same skill twice makes it appear twice in the
    /// rotation. Skills with no mark are not stored and go to ShowEffect.
    /// </summary>
    public void AddSkill(Skill skill)
    {
        if (NeedMark(skill))
        {
            if (skill.time == 0)
            {
                leaderSkillList.Add(skill);
            }
            else
            {
                skillList.Add(skill);
            }
        }
        else
        {
            ShowEffect(skill);
        }
    }
    /// <summary>
    /// Removes the first matching entry. When a list becomes empty its renderers are cleared at
    /// once rather than waiting for the next tick.
    /// </summary>
    public void Remove(Skill skill)
    {
        if (NeedMark(skill))
        {
            if (skill.time == 0)
            {
                leaderSkillList.Remove(skill);
            }
            else
            {
                skillList.Remove(skill);
            }
            if (skillList.Count == 0)
            {
                spriteRenderer.sprite = null;
                skillTimeSprite.sprite = null;

            }
            if (leaderSkillList.Count == 0)
            {
                leaderIcon.sprite = null;
            }
        }
    }
    /// <summary>
    /// Acts only on timed skills. Called from AddSkill, those are ids 5, 6, 8 and 9, the timed ids
    /// NeedMark rejects. Id 6 does nothing while the ally is alive, and id 8 does nothing while its
    /// count is marked used. Otherwise ids 5 to 8 play the selection sound and flash the ally's
    /// icon, but only if CanAffectAlly accepts them.
    /// </summary>
    private void ShowEffect(Skill skill)
    {
        if (skill.time != 0)
        {
            switch (skill.id)
            {
                case 5:
                case 6:
                case 7:
                case 8:
                    var ally = GetComponentInParent<PartAllyController>().ally;
                    //すでにね
                    if (skill.id == 6 && ally.IsAlive())
                    {
                        return;
                    }
                    //盛り上がり足りない
                    if (skill.id == 8 && ally.nsCount == AllyModel.NSCOUNT_USED)
                    {
                        return;
                    }
                    if (SkillManager.CanAffectAlly(skill, ally))
                    {
                        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSelected");
                        GetComponentInParent<PartAllyController>().partIconAnchor.GetPartCompornent<PartIconController>().FlashSoon();
                    }
                    break;
                case 9://全体攻撃
                    Debug.Log("CrazyId_id:" + skill.id);
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 10:
                    return;
                default:
                    Debug.Log("nomalskill should be 1~10.but :" + skill.id);
                    break;
            }

        }

    }

    /// <summary>
    /// Once the accumulated time exceeds loopTimeSec, both marks advance and the timer resets to 0.
    /// Any time beyond the threshold is dropped. With the default of 1 the marks change about once
    /// a second.
    /// </summary>
    void Update()
    {
        nowTimeSec += Time.deltaTime;
        if (nowTimeSec > loopTimeSec)
        {
            ShowNext();
            nowTimeSec = 0;
        }
    }
    private void ShowNormal()
    {
        if (skillList.Count == 0)
        {
            spriteRenderer.sprite = null;
            skillTimeSprite.sprite = null;
            return;
        }
        // Wraps the cursor when the list has shrunk below it.
        if (skillList.Count - 1 < nextIndex)
        {
            nextIndex = 0;
        }
        Skill nextSkill = GetNextSkill();
        Sprite nextSprite = SelectMarkFromSkill(nextSkill);

        spriteRenderer.sprite = nextSprite;
        // timeCountArray is indexed by leftTime minus 1, so leftTime 3 shows element 2. The array
        // needs an entry for the largest leftTime in use.
        if (nextSkill != null && nextSkill.time != 0 && nextSkill.leftTime > 0)
        {
            skillTimeSprite.sprite = timeCountArray[nextSkill.leftTime - 1];
        }
        else
        {
            skillTimeSprite.sprite = null;
        }

        // Advances with wraparound; for example, in a list of 3 the cursor goes 2 to 0.
        // GetNextSkill may already have moved it past skipped skills.
        if (nextIndex < skillList.Count-1)
        {
            nextIndex++;
        }
        else
        {
            nextIndex = 0;
        }
    }

    /// <summary>
    /// Does the same as ShowNormal for the leader icon, without a time digit.
    /// </summary>
    private void ShowLeader()
    {
        if (leaderSkillList.Count == 0)
        {
            leaderIcon.sprite = null;
            return;
        }
        if (leaderSkillList.Count - 1 < nextLeaderIndex)
        {
            nextLeaderIndex = 0;
        }
        Skill nextSkill = GetNextLeaderSkill();
        Sprite nextSprite = SelectMarkFromSkill(nextSkill);
        leaderIcon.sprite = nextSprite;

        if (nextLeaderIndex < leaderSkillList.Count-1)
        {
            nextLeaderIndex++;
        }
        else
        {
            nextLeaderIndex = 0;
        }
    }
    private void ShowNext()
    {
        ShowNormal();

        ShowLeader();
    }

    /// <summary>
    /// Looks at no more than Count entries, starting at the cursor and wrapping, and returns the
    /// first skill CanAffectAlly accepts. The cursor stays on that skill. For example, with [A, B,
    /// C], cursor 1 and B rejected, the cursor moves to 2 and C is returned; ShowLeader then moves
    /// it to 0. If nothing is accepted it returns null, and the icon is cleared.
    /// </summary>
    public Skill GetNextLeaderSkill()
    {
        var ally = GetComponentInParent<PartAllyController>().ally;
        for (int i = 0; i < leaderSkillList.Count; i++)
        {
            var skill = leaderSkillList[nextLeaderIndex];
            if (SkillManager.CanAffectAlly(skill, ally))
            {
                return skill;
            }
            else
            {
                if (nextLeaderIndex < leaderSkillList.Count - 1)
                {
                    nextLeaderIndex++;
                }
                else
                {
                    nextLeaderIndex = 0;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Same scan as GetNextLeaderSkill, over the timed list and its cursor.
    /// </summary>
    public Skill GetNextSkill()
    {
        var ally = GetComponentInParent<PartAllyController>().ally;
        for (int i = 0; i < skillList.Count; i++)
        {
            var skill = skillList[nextIndex];
            if (SkillManager.CanAffectAlly(skill, ally))
            {
                return skill;
            }
            else
            {
                if (nextIndex < skillList.Count - 1)
                {
                    nextIndex++;
                }
                else
                {
                    nextIndex = 0;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The id means different things for time-zero and timed skills. Time-zero ids follow the
    /// leader table, except that 4 to 6 have no mark. Timed ids map as follows: 1 to attack up by
    /// range, 2 to serial, 3 to attack all, 4 to defense up by range, 7 to an attribute sprite and
    /// 10 to protect by range.
    /// </summary>
    private Sprite SelectMarkFromSkill(Skill skill)
    {
        if (skill == null)
        {
            return null;
        }
        if (skill.time == 0)
        {
            switch (skill.id)
            {
                case 1:
                    return skillHp;

                case 4:
                case 5:
                case 6:
                    return null;//ここには用事が無い

                case 2://攻撃力up
                    switch (skill.enemyRange)
                    {
                        case 1:
                            return skillAttackUp1;
                        case 2:
                            return skillAttackUp2;
                        case 3:
                            return skillAttackUp3;
                        case 4:
                            return skillAttackUpAll;
                        default:
                            Debug.Log("leaderskill should be 1~7.but :" + skill.id);
                            return null;
                    }
                case 3://防御力up
                    switch (skill.enemyRange)
                    {
                        case 1:
                            return skillDefenseUp1;
                        case 2:
                            return skillDefenseUp2;
                        case 3:
                            return skillDefenseUp3;
                        case 4:
                            return skillDefenseUpAll;
                        default:
                            Debug.Log("leaderskill should be 1~7.but :" + skill.id);
                            return null;
                    }
                case 7://加護
                    return skillProtect;
                case 8://連撃
                    return skillAttackSerial;
                case 9://全体攻撃
                    return skillAttackToAll;
                default:
                    Debug.Log("leaderskill should be 1~7.but :" + skill.id);
                    return null;

            }
        }
        else
        {
            switch (skill.id)
            {
                case 5:
                case 6:
                case 8:
                case 9:
                    Debug.Log("NoMark for normalskill_id:" + skill.id);
                    return null;
                case 7://逆属性
                    // enemyRange 1 selects element 0, so skillChangeAttribute needs one entry per
                    // range in use.
                    return skillChangeAttribute[skill.enemyRange - 1];
                case 1://攻撃力up
                    switch (skill.enemyRange)
                    {
                        case 1:
                            return skillAttackUp1;
                        case 2:
                            return skillAttackUp2;
                        case 3:
                            return skillAttackUp3;
                        case 4:
                            return skillAttackUpAll;
                        default:
                            Debug.Log("leaderskill should be 1~7.but :" + skill.id);
                            return null;
                    }
                case 2://連撃
                    return skillAttackSerial;
                case 3://全体攻撃
                    return skillAttackToAll;
                case 4://防御力up
                    switch (skill.enemyRange)
                    {
                        case 1:
                            return skillDefenseUp1;
                        case 2:
                            return skillDefenseUp2;
                        case 3:
                            return skillDefenseUp3;
                        case 4:
                            return skillDefenseUpAll;
                        default:
                            Debug.Log("leaderskill should be 1~7.but :" + skill.id);
                            return null;
                    }
                case 10://加護
                    switch (skill.enemyRange)
                    {
                        case 1:
                            return skillProtect1;
                        case 2:
                            return skillProtect2;
                        case 3:
                            return skillProtect3;
                        case 4:
                            return skillProtect;
                        // A protect range outside 1 to 3 falls back to the general protect sprite
                        // instead of null.
                        default:
                            return skillProtect;
                    }
                default:
                    Debug.Log("nomalskill should be 1~10.but :" + skill.id);
                    return null;

            }
        }
    }
    /// <summary>
    /// Reads skill.time with no null check, unlike the other mark classes. Time-zero ids 1 to 3 and
    /// 7 to 9 get marks; timed ids 1 to 4, 7 and 10 get marks. Every other id returns false.
    /// </summary>
    public bool NeedMark(Skill skill)
    {
        if (skill.time == 0)
        {
            switch (skill.id)
            {
                case 4:
                case 5:
                case 6:
                    return false;//時間0のものは出さない
                case 1:
                case 2:
                case 3:
                case 7:
                case 8:
                case 9:
                    return true;
                default:
                    Debug.Log("leaderskill should be 1~7.but :" + skill.id);
                    return false;
            }
        }
        else
        {

            switch (skill.id)
            {
                case 5:
                case 6:
                case 8:
                case 9:
                    return false;//時間あるものは通常お守りを出さない
                case 1:
                case 2:
                case 3:
                case 4:
                case 7:
                case 10:
                    return true;
                default:
                    Debug.Log("nomalskill should be 1~10.but :" + skill.id);
                    return false;
            }
        }
    }
}
