/*
 * Runs a server-side team battle between two sides of players, where each player fields an
 * AllyGroup and a per-player place index picks the ally now fighting. Init builds the groups and
 * appends a zero-HP end marker to each. HasMoreTeamA and HasMoreTeamB move dead fighters on and
 * reset used skill counters, and SetAllyEnemy republishes each side's current fighters to
 * TGEventServerSkillManager after places change. Players queue skills with SetSkill, and the
 * FireSkill phase methods fire queued skills by the card's nsId and move the player into
 * usedSkillSet. AttackEnemy picks targets on the other side, and GetAllyAttack computes, scales
 * and applies the damage, returning TagAttackModel records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerTGEventBattleManager
{
    public const int PLAYER_AJUST = 100000;

    /// <summary>
    /// Per player id, the group of allies that player fields in order; Init appends a marker ally
    /// with maxHp 0 as the last entry.
    /// </summary>
    private Dictionary<string, AllyGroup> teamAGroupList;

    /// <summary>
    /// Per player id, the index into that player's group of the ally now fighting. It starts at 0,
    /// goes up when that ally dies, and goes down when a revive steps back onto the last real ally.
    /// </summary>
    private Dictionary<string, int> teamAPlaceDic;

    /// <summary>
    /// Team B counterparts of the two team A maps above, kept by the same rules.
    /// </summary>
    private Dictionary<string, AllyGroup> teamBGroupList;

    private Dictionary<string, int> teamBPlaceDic;

    /// <summary>
    /// Selects the damage multiplier in GetAllyAttack: 1 leaves damage as is, 2 to 7 add 0.1 per
    /// level, and 8 gives 1.99. Any other value is logged and applies no scaling.
    /// </summary>
    public int englishLevel;

    /// <summary>
    /// Passed with team A's current allies to TGEventServerSkillManager.SetTeamA on every
    /// SetAllyEnemy, including the one inside Init, so it should be set before Init.
    /// </summary>
    public string teamALeaderId;

    public string teamBLeaderId;

    /// <summary>
    /// Kept from Init only to read each player's selfMode during AttackEnemy.
    /// </summary>
    private Dictionary<string, TagPlayerModel> teamA;

    private Dictionary<string, TagPlayerModel> teamB;

    /// <summary>
    /// Player ids with a skill requested but not yet fired. An entry leaves when its skill fires,
    /// when CheckSkill finds the skill not ready, when RemoveSkill is called, or when the player's
    /// current ally dies.
    /// </summary>
    private HashSet<string> skillSet = new HashSet<string>();

    /// <summary>
    /// Player ids whose queued skill fired in one of the FireSkill phases; it grows until
    /// ClearUsedSkillSet and is what GetSkillSet hands out.
    /// </summary>
    private HashSet<string> usedSkillSet = new HashSet<string>();

    public void SetTeamALeaderId(string id)
    {
        this.teamALeaderId = id;
    }

    public void SetTeamBLeaderId(string id)
    {
        this.teamBLeaderId = id;
    }

    /// <summary>
    /// Queues a skill request; the HashSet ignores a repeat for the same player. Nothing is checked
    /// here, so readiness is filtered later by CheckSkill.
    /// </summary>
    public void SetSkill(string playerId)
    {
        this.skillSet.Add(playerId);
    }

    /// <summary>
    /// Drops every queued player whose current ally still has nsCount above zero, meaning the skill
    /// is not ready. Removals are collected first because changing a HashSet while enumerating it
    /// throws InvalidOperationException.
    /// </summary>
    public void CheckSkill()
    {
        List<string> list = new List<string>();
        foreach (string playerId in this.skillSet)
        {
            AllyModel allyModel;
            // A player not found in team A is taken to be in team B, and an id in neither team
            // throws KeyNotFoundException at the team B lookup. The same lookup pattern recurs
            // across the class.
            if (this.teamAGroupList.ContainsKey(playerId))
            {
                allyModel = this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]);
            }
            else
            {
                allyModel = this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]);
            }
            if (allyModel.nsCount > 0)
            {
                list.Add(playerId);
            }
        }
        foreach (string item in list)
        {
            this.skillSet.Remove(item);
        }
    }

    /// <summary>
    /// Same readiness rule as CheckSkill: a count of zero or below means ready.
    /// </summary>
    public bool CanUseSkill(string playerId)
    {
        AllyModel allyModel;
        if (this.teamAGroupList.ContainsKey(playerId))
        {
            allyModel = this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]);
        }
        else
        {
            allyModel = this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]);
        }
        return allyModel.nsCount <= 0;
    }

    /// <summary>
    /// Handles skills with nsId 8 or 9 at once, outside the queued phases. It reads neither
    /// skillSet nor nsCount readiness, only whether the skill was already used. It returns true
    /// when the skill was added and the ally marked used; such players are not recorded in
    /// usedSkillSet.
    /// </summary>
    public bool CheckCountDownOrUpSkill(string playerId)
    {
        AllyModel allyModel;
        if (this.teamAGroupList.ContainsKey(playerId))
        {
            allyModel = this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]);
        }
        else
        {
            allyModel = this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]);
        }
        if (allyModel.nsCount == AllyModel.NSCOUNT_USED)
        {
            return false;
        }
        if (allyModel.card.nsId == 8 || allyModel.card.nsId == 9)
        {
            TGEventServerSkillManager.AddNormalSkill(allyModel.card, allyModel);
            allyModel.nsCount = AllyModel.NSCOUNT_USED;
            return true;
        }
        return false;
    }

    public void SetEnglishLevel(int englishLevel)
    {
        this.englishLevel = englishLevel;
    }

    public void RemoveSkill(string playerId)
    {
        if (this.skillSet.Contains(playerId))
        {
            this.skillSet.Remove(playerId);
        }
    }

    /// <summary>
    /// Returns the live usedSkillSet, not skillSet, so callers see later changes and their own
    /// edits affect this manager.
    /// </summary>
    public HashSet<string> GetSkillSet()
    {
        return this.usedSkillSet;
    }

    public void ClearUsedSkillSet()
    {
        this.usedSkillSet.Clear();
    }

    /// <summary>
    /// Maps each team A player id to the nsCount of that player's current ally.
    /// </summary>
    public Dictionary<string, int> GetACount()
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
        foreach (string item in this.teamAGroupList.Keys)
        {
            dictionary.Add(item, this.teamAGroupList[item].Get(this.teamAPlaceDic[item]).nsCount);
        }
        return dictionary;
    }

    public Dictionary<string, int> GetBCount()
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
        foreach (string item in this.teamBGroupList.Keys)
        {
            dictionary.Add(item, this.teamBGroupList[item].Get(this.teamBPlaceDic[item]).nsCount);
        }
        return dictionary;
    }

    /// <summary>
    /// Team B entries are added first, then team A; an id present in both teams makes
    /// Dictionary.Add throw ArgumentException.
    /// </summary>
    public Dictionary<string, int> GetAllCount()
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
        foreach (string item in this.teamBGroupList.Keys)
        {
            dictionary.Add(item, this.teamBGroupList[item].Get(this.teamBPlaceDic[item]).nsCount);
        }
        foreach (string item2 in this.teamAGroupList.Keys)
        {
            dictionary.Add(item2, this.teamAGroupList[item2].Get(this.teamAPlaceDic[item2]).nsCount);
        }
        return dictionary;
    }

    /// <summary>
    /// Snapshots the current ally of every player on each side into fresh AllyGroups, with the
    /// player ids in idList at matching positions. It hands them to TGEventServerSkillManager
    /// together with the leader ids. It must run after any change to a place index so the skill
    /// manager sees the allies now fighting.
    /// </summary>
    private void SetAllyEnemy()
    {
        AllyGroup allyGroup = new AllyGroup();
        foreach (string item in this.teamAGroupList.Keys)
        {
            AllyModel model = this.teamAGroupList[item].Get(this.teamAPlaceDic[item]);
            allyGroup.list.Add(model);
            allyGroup.idList.Add(item);
        }
        TGEventServerSkillManager.SetTeamA(allyGroup, this.teamALeaderId);
        AllyGroup allyGroup2 = new AllyGroup();
        foreach (string item2 in this.teamBGroupList.Keys)
        {
            AllyModel model2 = this.teamBGroupList[item2].Get(this.teamBPlaceDic[item2]);
            allyGroup2.list.Add(model2);
            allyGroup2.idList.Add(item2);
        }
        TGEventServerSkillManager.SetTeamB(allyGroup2, this.teamBLeaderId);
    }

    /// <summary>
    /// Returns the live place map; changing it moves players to other allies without SetAllyEnemy
    /// being run.
    /// </summary>
    public Dictionary<string, int> GetAPlaceDic()
    {
        return this.teamAPlaceDic;
    }

    public Dictionary<string, int> GetBPlaceDic()
    {
        return this.teamBPlaceDic;
    }

    /// <summary>
    /// Stores the chosen enemy id on the player's current ally only; once the place index moves,
    /// the next ally keeps its own targetEnemy value.
    /// </summary>
    public void SetTarget(string playerId, int enemyId)
    {
        if (this.teamAGroupList.ContainsKey(playerId))
        {
            this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]).targetEnemy = enemyId;
        }
        else
        {
            this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]).targetEnemy = enemyId;
        }
    }

    /// <summary>
    /// Boosts or advances each team A player through HasMoreTeamA(string), returning true if at
    /// least one still has a real ally. For players still in play, a current ally whose skill was
    /// used gets its counter reset through InitCount. SetAllyEnemy runs last because places may
    /// have moved.
    /// </summary>
    public bool HasMoreTeamA()
    {
        bool result = false;
        foreach (string item in this.teamAGroupList.Keys)
        {
            if (this.HasMoreTeamA(item))
            {
                result = true;
                AllyModel allyModel = this.teamAGroupList[item].Get(this.teamAPlaceDic[item]);
                if (allyModel != null)
                {
                    if (allyModel.nsCount == AllyModel.NSCOUNT_USED)
                    {
                        allyModel.InitCount();
                    }
                }
            }
        }
        this.SetAllyEnemy();
        return result;
    }

    public bool HasMoreTeamB()
    {
        bool result = false;
        foreach (string item in this.teamBGroupList.Keys)
        {
            if (this.HasMoreTeamB(item))
            {
                result = true;
                AllyModel allyModel = this.teamBGroupList[item].Get(this.teamBPlaceDic[item]);
                if (allyModel != null)
                {
                    if (allyModel.nsCount == AllyModel.NSCOUNT_USED)
                    {
                        allyModel.InitCount();
                    }
                }
            }
        }
        this.SetAllyEnemy();
        return result;
    }

    /// <summary>
    /// Counts down every ally in the player's group by one step through CoundDownAllForEvent, not
    /// just the current one.
    /// </summary>
    public void CountDownAlly(string playerId)
    {
        if (this.teamAGroupList.ContainsKey(playerId))
        {
            AllyGroup allyGroup = this.teamAGroupList[playerId];
            allyGroup.CoundDownAllForEvent(1);
        }
        else
        {
            AllyGroup allyGroup2 = this.teamBGroupList[playerId];
            allyGroup2.CoundDownAllForEvent(1);
        }
    }

    /// <summary>
    /// Returns false at once when the current ally is the end marker (maxHp 0). A living ally has
    /// its str multiplied by 1.3 on every call, so the boost compounds: 1000 becomes 1300, then
    /// 1690. A dead ally moves the place index to the next ally, cancels any queued skill and
    /// passes on a temporary attribute. The result tells whether the new current ally is real.
    /// </summary>
    public bool HasMoreTeamA(string playerId)
    {
        if (this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]).maxHp == 0f)
        {
            return false;
        }
        if (this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]).IsAlive())
        {
            this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]).str *= 1.3f;
        }
        else
        {
            int num = this.teamAPlaceDic[playerId];
            this.teamAPlaceDic[playerId]++;
            int num2 = this.teamAPlaceDic[playerId];
            // The queued skill belonged to the dead ally, so it is dropped rather than fired by
            // the next one.
            if (this.skillSet.Contains(playerId))
            {
                this.skillSet.Remove(playerId);
            }
            // When the fallen ally was using a temporary attribute, the attribute the skill
            // manager reports for it is applied to the next ally, so the effect carries across the
            // switch.
            if (this.teamAGroupList[playerId].Get(num).usingTmpAttribute)
            {
                this.teamAGroupList[playerId].Get(num2).ChangeAttribute(TGEventServerSkillManager.GetNowAttribute(this.teamAGroupList[playerId].Get(num), playerId));
            }
        }
        // After advancing, reaching the end marker gives false, meaning this player has no allies
        // left.
        return this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]).maxHp != 0f;
    }

    /// <summary>
    /// Team B twin of HasMoreTeamA(string), with the same boost, advance and attribute handover
    /// rules.
    /// </summary>
    public bool HasMoreTeamB(string playerId)
    {
        if (this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]).maxHp == 0f)
        {
            return false;
        }
        if (this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]).IsAlive())
        {
            this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]).str *= 1.3f;
        }
        else
        {
            int num = this.teamBPlaceDic[playerId];
            this.teamBPlaceDic[playerId]++;
            int num2 = this.teamBPlaceDic[playerId];
            if (this.skillSet.Contains(playerId))
            {
                this.skillSet.Remove(playerId);
            }
            if (this.teamBGroupList[playerId].Get(num).usingTmpAttribute)
            {
                this.teamBGroupList[playerId].Get(num2).ChangeAttribute(TGEventServerSkillManager.GetNowAttribute(this.teamBGroupList[playerId].Get(num), playerId));
            }
        }
        return this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]).maxHp != 0f;
    }

    /// <summary>
    /// Takes the two rosters keyed by player id, builds each player's group for the given event and
    /// starts every place index at 0. Because of int.Parse on the key, every player id must be a
    /// numeric string or FormatException is thrown. It ends with SetAllyEnemy, so leader ids should
    /// already be set.
    /// </summary>
    public void Init(Dictionary<string, TagPlayerModel> teamA, Dictionary<string, TagPlayerModel> teamB, int eventId)
    {
        this.teamA = teamA;
        this.teamB = teamB;
        this.teamAGroupList = new Dictionary<string, AllyGroup>();
        this.teamAPlaceDic = new Dictionary<string, int>();
        this.teamBGroupList = new Dictionary<string, AllyGroup>();
        this.teamBPlaceDic = new Dictionary<string, int>();
        foreach (string item in teamA.Keys)
        {
            TagPlayerModel tagPlayerModel = teamA[item];
            AllyGroup allyGroup = tagPlayerModel.CreateAllyGroupForEvent(eventId);
            // End marker appended after the player's real allies. Its maxHp and nowHp of 0 make
            // HasMoreTeamA/B report the player as finished once the index reaches it, and its
            // cardOnHandId holds the player id as a number.
            AllyModel allyModel = new AllyModel(new CardOnHand(394, 1, 0));
            allyModel.attribute = EnumAttribute.FireWaterWind;
            allyModel.str = 1000f;
            allyModel.cardOnHandId = int.Parse(item);
            allyModel.maxHp = 0f;
            allyModel.nowHp = 0f;
            allyModel.isTag = true;
            allyGroup.list.Add(allyModel);
            this.teamAGroupList.Add(item, allyGroup);
            this.teamAPlaceDic.Add(item, 0);
        }
        foreach (string item2 in teamB.Keys)
        {
            TagPlayerModel tagPlayerModel2 = teamB[item2];
            AllyGroup allyGroup2 = tagPlayerModel2.CreateAllyGroupForEvent(eventId);
            AllyModel allyModel2 = new AllyModel(new CardOnHand(394, 1, 0));
            allyModel2.attribute = EnumAttribute.FireWaterWind;
            allyModel2.str = 1000f;
            allyModel2.cardOnHandId = int.Parse(item2);
            allyModel2.maxHp = 0f;
            allyModel2.nowHp = 0f;
            allyModel2.isTag = true;
            allyGroup2.list.Add(allyModel2);
            this.teamBGroupList.Add(item2, allyGroup2);
            this.teamBPlaceDic.Add(item2, 0);
        }
        this.SetAllyEnemy();
    }

    /// <summary>
    /// Fires queued skills whose card nsId is 7 or 5. Each fired skill is added through
    /// TGEventServerSkillManager, its ally is marked NSCOUNT_USED, and the player moves from
    /// skillSet to usedSkillSet. Other queued skills stay for later phases. It returns at once when
    /// nothing is queued.
    /// </summary>
    public void FireSkillBeforeAttackSkill()
    {
        if (this.skillSet.Count == 0)
        {
            return;
        }
        List<string> list = new List<string>();
        foreach (string playerId in this.skillSet)
        {
            AllyModel allyModel;
            if (this.teamAGroupList.ContainsKey(playerId))
            {
                allyModel = this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]);
            }
            else
            {
                allyModel = this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]);
            }
            if (allyModel.card.nsId == 7 || allyModel.card.nsId == 5)
            {
                TGEventServerSkillManager.AddNormalSkill(allyModel.card, allyModel);
                allyModel.nsCount = AllyModel.NSCOUNT_USED;
                list.Add(playerId);
            }
        }
        foreach (string item in list)
        {
            this.skillSet.Remove(item);
            this.usedSkillSet.Add(item);
        }
    }

    /// <summary>
    /// Same flow as FireSkillBeforeAttackSkill, for nsId 1, 2 or 3.
    /// </summary>
    public void FireSkillBeforeAttack()
    {
        if (this.skillSet.Count == 0)
        {
            return;
        }
        List<string> list = new List<string>();
        foreach (string playerId in this.skillSet)
        {
            AllyModel allyModel;
            if (this.teamAGroupList.ContainsKey(playerId))
            {
                allyModel = this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]);
            }
            else
            {
                allyModel = this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]);
            }
            if (allyModel.card.nsId == 1 || allyModel.card.nsId == 2 || allyModel.card.nsId == 3)
            {
                TGEventServerSkillManager.AddNormalSkill(allyModel.card, allyModel);
                allyModel.nsCount = AllyModel.NSCOUNT_USED;
                list.Add(playerId);
            }
        }
        foreach (string item in list)
        {
            this.skillSet.Remove(item);
            this.usedSkillSet.Add(item);
        }
    }

    /// <summary>
    /// Same flow as the other phases, for nsId 10 or 4.
    /// </summary>
    public void FireSkillBeforeEnemyAttack()
    {
        if (this.skillSet.Count == 0)
        {
            return;
        }
        List<string> list = new List<string>();
        foreach (string playerId in this.skillSet)
        {
            AllyModel allyModel;
            if (this.teamAGroupList.ContainsKey(playerId))
            {
                allyModel = this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]);
            }
            else
            {
                allyModel = this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]);
            }
            if (allyModel.card.nsId == 10 || allyModel.card.nsId == 4)
            {
                TGEventServerSkillManager.AddNormalSkill(allyModel.card, allyModel);
                allyModel.nsCount = AllyModel.NSCOUNT_USED;
                list.Add(playerId);
            }
        }
        foreach (string item in list)
        {
            this.skillSet.Remove(item);
            this.usedSkillSet.Add(item);
        }
    }

    /// <summary>
    /// Handles nsId 6, which fires only when the caster's side has fewer living current allies than
    /// players and some fallen ally there can be affected. Fired skills move the player to
    /// usedSkillSet as in the other phases.
    /// </summary>
    public void FireSkillAfterEnemyAttack()
    {
        if (this.skillSet.Count == 0)
        {
            return;
        }
        List<string> list = new List<string>();
        // Snapshots of each side's current allies, taken once before the loop and used only to
        // compare the living count against the group size.
        AllyGroup allyGroup = new AllyGroup();
        foreach (string item in this.teamAGroupList.Keys)
        {
            AllyModel item2 = this.teamAGroupList[item].Get(this.teamAPlaceDic[item]);
            allyGroup.list.Add(item2);
        }
        AllyGroup allyGroup2 = new AllyGroup();
        foreach (string item3 in this.teamBGroupList.Keys)
        {
            AllyModel item4 = this.teamBGroupList[item3].Get(this.teamBPlaceDic[item3]);
            allyGroup2.list.Add(item4);
        }
        foreach (string playerId in this.skillSet)
        {
            AllyModel allyModel;
            if (this.teamAGroupList.ContainsKey(playerId))
            {
                allyModel = this.teamAGroupList[playerId].Get(this.teamAPlaceDic[playerId]);
                // Skills queued by team A players with another nsId, or when every team A ally is
                // alive, are left in skillSet.
                if (allyModel.card.nsId == 6 && allyGroup.GetAlives().Count < allyGroup.Count())
                {
                    Skill skill = TGEventServerSkillManager.BuildNormalSkill(allyModel.card, allyModel.cardOnHandId);
                    bool flag = false;
                    foreach (string item5 in this.teamAGroupList.Keys)
                    {
                        AllyModel allyModel2 = this.teamAGroupList[item5].Get(this.teamAPlaceDic[item5]);
                        // Only fallen allies not already raised are candidates.
                        if (allyModel2.nowHp == 0f && !allyModel2.raised)
                        {
                            // A real ally at the current place with zero HP has died, but its
                            // player has not yet advanced, so it only needs CanAffectAlly to
                            // approve it.
                            if (allyModel2.maxHp != 0f)
                            {
                                if (TGEventServerSkillManager.CanAffectAlly(skill, allyModel2, item5, false))
                                {
                                    flag = true;
                                }
                            }
                            else
                            {
                                // Here the current entry is the end marker, so the player already
                                // ran out and the last real ally sits one place back. If that ally
                                // qualifies, the index steps back so it is in play again. Example:
                                // with three allies plus the marker, place 3 is on the marker and
                                // this turns it back to 2.
                                AllyModel allyModel3 = this.teamAGroupList[item5].Get(this.teamAPlaceDic[item5] - 1);
                                allyModel3.CheckAttributeForTGEvent();
                                if (!allyModel3.raised && TGEventServerSkillManager.CanAffectAlly(skill, allyModel3, item5, false))
                                {
                                    this.teamAPlaceDic[item5]--;
                                    flag = true;
                                }
                            }
                        }
                    }
                    // SetAllyEnemy runs before the skill is added so the skill manager's team
                    // lists include any ally just stepped back onto.
                    if (flag)
                    {
                        this.SetAllyEnemy();
                        TGEventServerSkillManager.AddNormalSkill(allyModel.card, allyModel);
                        allyModel.nsCount = AllyModel.NSCOUNT_USED;
                        list.Add(playerId);
                    }
                }
                continue;
            }
            // Team B path, reached only for players not in team A; it mirrors the team A branch
            // above.
            allyModel = this.teamBGroupList[playerId].Get(this.teamBPlaceDic[playerId]);
            if (allyModel.card.nsId != 6 || allyGroup2.GetAlives().Count >= allyGroup2.Count())
            {
                continue;
            }
            Skill skill2 = TGEventServerSkillManager.BuildNormalSkill(allyModel.card, allyModel.cardOnHandId);
            bool flag2 = false;
            foreach (string item6 in this.teamBGroupList.Keys)
            {
                AllyModel allyModel4 = this.teamBGroupList[item6].Get(this.teamBPlaceDic[item6]);
                if (allyModel4.nowHp == 0f && !allyModel4.raised)
                {
                    if (allyModel4.maxHp != 0f)
                    {
                        if (TGEventServerSkillManager.CanAffectAlly(skill2, allyModel4, item6, false))
                        {
                            flag2 = true;
                        }
                    }
                    else
                    {
                        // Unlike the team A branch, raised is checked before
                        // CheckAttributeForTGEvent is called on the stepped-back candidate.
                        AllyModel allyModel5 = this.teamBGroupList[item6].Get(this.teamBPlaceDic[item6] - 1);
                        if (!allyModel5.raised)
                        {
                            allyModel5.CheckAttributeForTGEvent();
                            if (TGEventServerSkillManager.CanAffectAlly(skill2, allyModel5, item6, false))
                            {
                                this.teamBPlaceDic[item6]--;
                                flag2 = true;
                            }
                        }
                    }
                }
            }
            if (flag2)
            {
                this.SetAllyEnemy();
                TGEventServerSkillManager.AddNormalSkill(allyModel.card, allyModel);
                allyModel.nsCount = AllyModel.NSCOUNT_USED;
                list.Add(playerId);
            }
        }
        foreach (string item7 in list)
        {
            this.skillSet.Remove(item7);
            this.usedSkillSet.Add(item7);
        }
    }

    /// <summary>
    /// Builds a snapshot of the opposing side's current allies, with maps from ally to player id
    /// and back, then runs GetAllTimes rounds of attacks. It returns one TagAttackModel per hit.
    /// Damage is applied to targets as it is produced, so later hits in the same call see the
    /// reduced HP.
    /// </summary>
    public List<TagAttackModel> AttackEnemy(string playerId, bool isSpeedy)
    {
        List<TagAttackModel> list = new List<TagAttackModel>();
        if (this.teamAGroupList.ContainsKey(playerId))
        {
            AllyGroup allyGroup = this.teamAGroupList[playerId];
            AllyModel allyModel = allyGroup.Get(this.teamAPlaceDic[playerId]);
            // IsAllAttack switches between hitting every living enemy and a single chosen target
            // per round.
            bool flag = TGEventServerSkillManager.IsAllAttack(allyModel);
            int allTimes = TGEventServerSkillManager.GetAllTimes(allyModel);
            AllyGroup allyGroup2 = new AllyGroup();
            Dictionary<AllyModel, string> dictionary = new Dictionary<AllyModel, string>();
            Dictionary<string, AllyModel> dictionary2 = new Dictionary<string, AllyModel>();
            foreach (string item in this.teamBGroupList.Keys)
            {
                AllyModel allyModel2 = this.teamBGroupList[item].Get(this.teamBPlaceDic[item]);
                allyGroup2.list.Add(allyModel2);
                dictionary.Add(allyModel2, item);
                dictionary2.Add(item, allyModel2);
            }
            for (int i = 0; i < allTimes; i++)
            {
                if (flag)
                {
                    // A non-null result forces every hit of the round onto that one ally. The loop
                    // still runs once per enemy alive at its start, and hits stop as soon as the
                    // target dies. Example: three living enemies and a forced target give up to
                    // three hits on it. Its id comes from its cardOnHandId, not from the map.
                    AllyModel targetCardOnHandId = TGEventServerSkillManager.GetTargetCardOnHandId(playerId, allyModel, dictionary2);
                    foreach (AllyModel item2 in allyGroup2.GetAlives())
                    {
                        if (targetCardOnHandId != null)
                        {
                            if (targetCardOnHandId.IsAlive())
                            {
                                list.Add(this.GetAllyAttack(allyModel, targetCardOnHandId, playerId, targetCardOnHandId.cardOnHandId.ToString(), isSpeedy, this.teamA[playerId].selfMode));
                            }
                        }
                        else
                        {
                            // With no forced target, each enemy alive at the start of the round is
                            // hit once.
                            list.Add(this.GetAllyAttack(allyModel, item2, playerId, dictionary[item2], isSpeedy, this.teamA[playerId].selfMode));
                        }
                    }
                    continue;
                }
                // Single-target rounds skip the hit when no target is returned.
                AllyModel allyModel3 = WarLogic.ChooseTargetInTGEvent(playerId, allyGroup2, allyModel, dictionary2);
                if (allyModel3 != null)
                {
                    list.Add(this.GetAllyAttack(allyModel, allyModel3, playerId, dictionary[allyModel3], isSpeedy, this.teamA[playerId].selfMode));
                }
            }
            return list;
        }
        // Team B attacker path, the mirror of the team A branch with team A as the opposing side.
        AllyGroup allyGroup3 = this.teamBGroupList[playerId];
        AllyModel allyModel4 = allyGroup3.Get(this.teamBPlaceDic[playerId]);
        bool flag2 = TGEventServerSkillManager.IsAllAttack(allyModel4);
        int allTimes2 = TGEventServerSkillManager.GetAllTimes(allyModel4);
        AllyGroup allyGroup4 = new AllyGroup();
        Dictionary<AllyModel, string> dictionary3 = new Dictionary<AllyModel, string>();
        Dictionary<string, AllyModel> dictionary4 = new Dictionary<string, AllyModel>();
        foreach (string item3 in this.teamAGroupList.Keys)
        {
            AllyModel allyModel5 = this.teamAGroupList[item3].Get(this.teamAPlaceDic[item3]);
            allyGroup4.list.Add(allyModel5);
            dictionary3.Add(allyModel5, item3);
            dictionary4.Add(item3, allyModel5);
        }
        for (int j = 0; j < allTimes2; j++)
        {
            if (flag2)
            {
                AllyModel targetCardOnHandId2 = TGEventServerSkillManager.GetTargetCardOnHandId(playerId, allyModel4, dictionary4);
                foreach (AllyModel item4 in allyGroup4.GetAlives())
                {
                    if (targetCardOnHandId2 != null)
                    {
                        if (targetCardOnHandId2.IsAlive())
                        {
                            list.Add(this.GetAllyAttack(allyModel4, targetCardOnHandId2, playerId, targetCardOnHandId2.cardOnHandId.ToString(), isSpeedy, this.teamB[playerId].selfMode));
                        }
                    }
                    else
                    {
                        list.Add(this.GetAllyAttack(allyModel4, item4, playerId, dictionary3[item4], isSpeedy, this.teamB[playerId].selfMode));
                    }
                }
                continue;
            }
            AllyModel allyModel6 = WarLogic.ChooseTargetInTGEvent(playerId, allyGroup4, allyModel4, dictionary4);
            if (allyModel6 != null)
            {
                list.Add(this.GetAllyAttack(allyModel4, allyModel6, playerId, dictionary3[allyModel6], isSpeedy, this.teamB[playerId].selfMode));
            }
        }
        return list;
    }

    /// <summary>
    /// Gets the base damage from WarLogic, scales it by englishLevel and selfMode, and subtracts it
    /// from the target's nowHp with a floor of 0. The recorded damage is the full scaled value even
    /// when it exceeds the remaining HP. Example: base 100 at level 3 in selfMode gives 100 × 1.2 ×
    /// 1.2 = 144, and a target with 90 HP is left at 0 while the record shows 144.
    /// </summary>
    private TagAttackModel GetAllyAttack(AllyModel allyModel, AllyModel target, string playerId, string targetId, bool isSpeedy, bool selfMode)
    {
        float num = WarLogic.CaluculateAllyDamegeInTGEvent(target, allyModel, isSpeedy);
        switch (this.englishLevel)
        {
            case 1:
                break;
            case 2:
                num *= 1.1f;
                break;
            case 3:
                num *= 1.2f;
                break;
            case 4:
                num *= 1.3f;
                break;
            case 5:
                num *= 1.4f;
                break;
            case 6:
                num *= 1.5f;
                break;
            case 7:
                num *= 1.6f;
                break;
            case 8:
                num *= 1.99f;
                break;
            default:
                // Levels outside 1 to 8 are logged and the damage stays unscaled.
                Debug.Log("Error!" + this.englishLevel);
                break;
        }
        if (selfMode)
        {
            num *= 1.2f;
        }
        // No drop is rolled here, so every record carries 0.
        int getCardId = 0;
        if (num > target.nowHp)
        {
            target.nowHp = 0f;
        }
        else
        {
            target.nowHp -= num;
        }
        // int.Parse requires targetId to be numeric; leftHp is read after the damage is applied.
        return new TagAttackModel
        {
            playerId = playerId,
            enemyId = int.Parse(targetId),
            damage = num,
            leftHp = target.nowHp,
            attribute = (int)allyModel.attribute,
            getCardId = getCardId
        };
    }

    /// <summary>
    /// A probability of -1 means no drop. Otherwise the roll is made through IxdaLixUtil.Encount,
    /// and 0 is returned when nothing drops.
    /// </summary>
    private int GetDropCard(EnemyModel target)
    {
        if (target.probability == -1f)
        {
            return 0;
        }
        // On a successful roll, the result is the target's card id.
        float num = target.probability;
        if (IxdaLixUtil.Encount(num))
        {
            int nowId = target.card.id;
            return nowId;
        }
        return 0;
    }
}
