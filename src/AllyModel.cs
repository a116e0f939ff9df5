/*
 * Holds one ally's battle state built from a card and a hand entry: HP and strength scaled by
 * level, element attribute, and a countdown (nsCount) toward its special skill. Init computes the
 * stats and then calls InitCount, which needs card and skillUsedCountForTGEvent already set. The
 * countdown and attribute methods notify the inherited observer so a bound view can redraw. The
 * skill list is mirrored into an optional skill-mark view. A temporary attribute change keeps the
 * card's own attribute until a Check method finds no temporary effect left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AllyModel : CharactorBaseModel
{
    /// <summary>
    /// Sentinel meaning no countdown applies, and the countdown methods leave it unchanged.
    /// </summary>
    public const int NSCOUNT_INIT = -9999;

    /// <summary>
    /// Sentinel set once the special skill has been used, after which countdowns are ignored.
    /// </summary>
    public const int NSCOUNT_USED = -9998;

    public bool isLeader;

    public int cardOnHandId;

    public int nsCount;

    public int targetEnemy = -1;

    public EnumAttribute originalAttribute;

    public bool usingTmpAttribute;

    private PartAllySkillMarkController partSkillMark;

    private List<Skill> skillList = new List<Skill>();

    public int rank;

    public int skillUsedCountForTGEvent;

    public AllyModel(CardOnHand cardOnHand)
    {
        // Looks up card data by the hand entry's cardId. The two-argument constructor lets the
        // caller pass a card it has already altered.
        this.Init(cardOnHand, CardDao.GetInst().Get(cardOnHand.cardId));
    }

    public AllyModel(CardOnHand cardOnHand, Card card)
    {
        this.Init(cardOnHand, card);
    }

    public void UsedSkill()
    {
        this.skillUsedCountForTGEvent++;
    }

    public void Init(CardOnHand cardOnHand, Card card)
    {
        this.card = card;
        this.cardOnHandId = cardOnHand.id;
        // With lvMax 1 the level formula would divide by zero, so the card gets its full max stats
        // directly.
        if (card.lvMax == 1)
        {
            this.maxHp = (float)(card.hpBase + (card.hpMax - card.hpBase));
            this.str = (float)(card.strBase + (card.strMax - card.strBase));
        }
        else
        {
            // Linear interpolation in integer arithmetic, truncated before the float cast. For
            // hpBase 100, hpMax 200 and level 5 of lvMax 10: 100 + 100*4/9 = 100 + 44 = 144.
            this.maxHp = (float)(card.hpBase + (card.hpMax - card.hpBase) * (cardOnHand.level - 1) / (card.lvMax - 1));
            this.str = (float)(card.strBase + (card.strMax - card.strBase) * (cardOnHand.level - 1) / (card.lvMax - 1));
        }
        this.nowHp = this.maxHp;
        this.nowDamageHp = this.nowHp;
        this.attribute = (EnumAttribute)card.attribute;
        this.rank = card.rank;
        this.targetEnemy = -1;
        this.skillUsedCountForTGEvent = 0;
        this.InitCount();
    }

    public void SetPartSkillMark(PartAllySkillMarkController partSkillMark)
    {
        this.partSkillMark = partSkillMark;
        // The view is given the existing skill list so it starts in step. Later AddSkill and
        // Remove calls update both the list and the view.
        partSkillMark.SetSkill(this.skillList);
    }

    public void AddSkill(Skill skill)
    {
        this.skillList.Add(skill);
        if (this.partSkillMark != null)
        {
            this.partSkillMark.AddSkill(skill);
        }
    }

    public void Remove(Skill skill)
    {
        this.skillList.Remove(skill);
        if (this.partSkillMark != null)
        {
            this.partSkillMark.Remove(skill);
        }
    }

    public void InitCount()
    {
        // A card with nsId 0 has no special skill, so no countdown is kept.
        if (this.card.nsId == 0)
        {
            this.nsCount = NSCOUNT_INIT;
            return;
        }
        // After more than one event use (a count of 2 or more) the countdown is disabled. Init
        // zeroes the count first, so this branch only takes effect in later InitCount calls.
        if (this.skillUsedCountForTGEvent > 1)
        {
            this.nsCount = NSCOUNT_INIT;
            return;
        }
        this.nsCount = this.card.needCount;
    }

    public void SkillCountDown(int amount)
    {
        if (this.nsCount == NSCOUNT_USED)
        {
            return;
        }
        if (this.nsCount == NSCOUNT_INIT)
        {
            return;
        }
        // Clamped at 0, the ready value: a count of 2 minus 3 gives 0.
        this.nsCount -= amount;
        if (this.nsCount < 0)
        {
            this.nsCount = 0;
        }
        if (this.observer != null)
        {
            this.observer.updateView();
        }
    }

    public void SkillCountDownForEvent(int amount)
    {
        if (this.nsCount == NSCOUNT_USED)
        {
            return;
        }
        if (this.nsCount == NSCOUNT_INIT)
        {
            return;
        }
        // Unlike SkillCountDown, this does not clamp, so 2 minus 3 gives -1.
        this.nsCount -= amount;
        if (this.observer != null)
        {
            this.observer.updateView();
        }
    }

    public void ChangeAttribute(int tmpAttribute)
    {
        // Only the first temporary change saves the attribute, so stacked changes still restore
        // the card's own attribute.
        if (!this.usingTmpAttribute)
        {
            this.originalAttribute = this.attribute;
        }
        this.usingTmpAttribute = true;
        this.attribute = (EnumAttribute)tmpAttribute;
        if (this.observer != null)
        {
            this.observer.updateView();
        }
    }

    public void CheckAttribute()
    {
        if (!this.usingTmpAttribute)
        {
            return;
        }
        // Reverts when SkillManager reports no remaining temporary attribute. Otherwise it
        // switches to the reported attribute if that differs.
        if (!SkillManager.HasTmpAttribute(this))
        {
            this.usingTmpAttribute = false;
            this.attribute = this.originalAttribute;
            if (this.observer != null)
            {
                this.observer.updateView();
            }
        }
        else
        {
            int nowAttribute = SkillManager.GetNowAttribute(this);
            if ((int)this.attribute != nowAttribute)
            {
                this.ChangeAttribute(nowAttribute);
            }
        }
    }

    public void CheckAttributeForTGClient(string targetId)
    {
        if (!this.usingTmpAttribute)
        {
            return;
        }
        // Same as CheckAttribute, but asks TGEventSkillManager about the given target id.
        if (!TGEventSkillManager.HasTmpAttribute(this, targetId))
        {
            this.usingTmpAttribute = false;
            this.attribute = this.originalAttribute;
            if (this.observer != null)
            {
                this.observer.updateView();
            }
        }
        else
        {
            int attribute = TGEventSkillManager.GetAttribute(this, targetId);
            if ((int)this.attribute != attribute)
            {
                this.ChangeAttribute(attribute);
            }
        }
    }

    public void CheckAttributeForTGEvent()
    {
        if (!this.usingTmpAttribute)
        {
            return;
        }
        // Presence is checked with TGEventServerSkillManager, but the attribute itself is read
        // from TGEventSkillManager using this ally's id as text.
        if (!TGEventServerSkillManager.HasTmpAttribute(this))
        {
            this.usingTmpAttribute = false;
            this.attribute = this.originalAttribute;
            if (this.observer != null)
            {
                this.observer.updateView();
            }
        }
        else
        {
            int attribute = TGEventSkillManager.GetAttribute(this, this.cardOnHandId.ToString());
            if ((int)this.attribute != attribute)
            {
                this.ChangeAttribute(attribute);
            }
        }
    }
}
