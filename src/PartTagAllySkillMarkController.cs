/*
 * Shows a rotating mark over one ally for the skills that affect it. Skills that pass NeedMark are
 * sorted by time: time 0 goes to leaderSkillList and the rest to skillList. Update counts time,
 * and once it passes loopTimeSec, ShowNext shows the next skill in skillList that TagSkillManager
 * lets affect the parent TagAllyController, with its remaining-turn sprite. AddSkill can play an
 * add animation that pauses the rotation for two seconds through inAnim. Remove clears the sprites
 * once a list empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartTagAllySkillMarkController : MonoBehaviour
{
	public Sprite skillAttackSerial;

	public Sprite skillAttackToAll;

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

	public SpriteRenderer leaderIcon;

	/// <summary>
	/// Index in skillList of the next skill to show; GetNextSkill and ShowNormal both move it
	/// forward and wrap it to 0 after the last entry.
	/// </summary>
	private int nextIndex;

	private int nextLeaderIndex;

	/// <summary>
	/// Seconds since the last rotation step; it is reset after each ShowNext and does not grow
	/// while inAnim is true.
	/// </summary>
	private float nowTimeSec;

	public float loopTimeSec = 1f;

	public SpriteRenderer skillTimeSprite;

	/// <summary>
	/// Indexed by leftTime - 1, so leftTime 1 shows element 0; leftTime must not exceed the array
	/// length.
	/// </summary>
	public Sprite[] timeCountArray;

	/// <summary>
	/// Indexed by enemyRange - 1 for skill id 7.
	/// </summary>
	public Sprite[] skillChangeAttribute;

	/// <summary>
	/// True from ShowAddAnimation until its 2-second callback runs; while it is set, Update does
	/// not rotate, so the add animation is not overwritten.
	/// </summary>
	private bool inAnim;

	private List<Skill> skillList = new List<Skill>();

	private List<Skill> leaderSkillList = new List<Skill>();

	/// <summary>
	/// Rebuilds both lists from the marked skills only, with no animation or effect; the sprites
	/// already shown stay until the next rotation step.
	/// </summary>
	public void SetSkill(List<Skill> list)
	{
		skillList.Clear();
		leaderSkillList.Clear();
		foreach (Skill item in list)
		{
			if (NeedMark(item))
			{
				if (item.time == 0)
				{
					leaderSkillList.Add(item);
				}
				else
				{
					skillList.Add(item);
				}
			}
		}
	}

	/// <summary>
	/// Unlike SetSkill, this calls ShowEffect for every skill, including those NeedMark rejects.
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
				TagAllyController componentInParent = base.transform.GetComponentInParent<TagAllyController>();
				// The skill is stored even when it cannot affect this ally; GetNextSkill filters
				// it again during rotation.
				if (TagSkillManager.CanAffectAllyPlayer(skill, componentInParent))
				{
					ShowAddAnimation(skill);
				}
			}
		}
		ShowEffect(skill);
	}

	private void ShowAddAnimation(Skill skill)
	{
		inAnim = true;
		Sprite sprite = SelectMarkFromSkill(skill);
		spriteRenderer.sprite = sprite;
		// Time 0 skills and skills with no turns left show no counter.
		if (skill != null && skill.time != 0 && skill.leftTime > 0)
		{
			skillTimeSprite.sprite = timeCountArray[skill.leftTime - 1];
		}
		else
		{
			skillTimeSprite.sprite = null;
		}
		Animator component = GetComponent<Animator>();
		component.SetTrigger("Anim");
		// Clears inAnim so Update resumes; nowTimeSec keeps its old value, so the next step can
		// come soon after.
		CoroutineCommon.CallWaitForSeconds(2f, delegate
		{
			inAnim = false;
		});
	}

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
			// Sprites are cleared only when the list is empty; otherwise the removed skill's mark
			// can stay until the next rotation step.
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

	private void ShowEffect(Skill skill)
	{
		// Time 0 skills never play the sound or flash.
		if (skill.time == 0)
		{
			return;
		}
		switch (skill.id)
		{
		default:
			Debug.Log("nomalskill should be 1~10.but :" + skill.id);
			break;
		case 9:
			Debug.Log("CrazyId_id:" + skill.id);
			break;
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 10:
			{
				TagAllyController componentInParent = base.transform.GetComponentInParent<TagAllyController>();
				AllyModel ally = componentInParent.ally;
				// Id 6 is skipped while the ally is alive and id 8 once nsCount equals
				// NSCOUNT_USED; the other listed ids play a sound and flash the icon if the skill
				// can affect the ally.
				if (skill.id == 6 && ally.IsAlive())
				{
					break;
				}
				if (skill.id == 8 && ally.nsCount == AllyModel.NSCOUNT_USED)
				{
					break;
				}
				if (TagSkillManager.CanAffectAllyPlayer(skill, componentInParent))
				{
					SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSelected");
					base.transform.GetComponentInParent<TagAllyController>().iconPart.part.GetComponent<PartIconController>().FlashSoon();
				}
				break;
			}
		}
	}

	private void Update()
	{
		if (!inAnim)
		{
			nowTimeSec += Time.deltaTime;
			if (nowTimeSec > loopTimeSec)
			{
				ShowNext();
				nowTimeSec = 0f;
			}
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
		// Resets nextIndex if Remove has shrunk skillList below it.
		if (skillList.Count - 1 < nextIndex)
		{
			nextIndex = 0;
		}
		// GetNextSkill may move nextIndex forward; it returns null when no skill applies, and then
		// both sprites are cleared.
		Skill nextSkill = GetNextSkill();
		Sprite sprite = SelectMarkFromSkill(nextSkill);
		spriteRenderer.sprite = sprite;
		if (nextSkill != null && nextSkill.time != 0 && nextSkill.leftTime > 0)
		{
			skillTimeSprite.sprite = timeCountArray[nextSkill.leftTime - 1];
		}
		else
		{
			skillTimeSprite.sprite = null;
		}
		// Steps past the skill just shown; with 3 skills and nextIndex 2, it wraps to 0.
		if (nextIndex < skillList.Count - 1)
		{
			nextIndex++;
		}
		else
		{
			nextIndex = 0;
		}
	}

	private void ShowNext()
	{
		ShowNormal();
	}

	/// <summary>
	/// Checks at most skillList.Count entries, starting at nextIndex and wrapping, and leaves
	/// nextIndex on the skill it returns. Example: 3 skills, only index 0 usable, nextIndex 1: it
	/// checks 1, then 2, then 0 and returns that one. nextIndex must be below Count on entry, which
	/// ShowNormal ensures.
	/// </summary>
	public Skill GetNextSkill()
	{
		TagAllyController componentInParent = base.transform.GetComponentInParent<TagAllyController>();
		for (int i = 0; i < skillList.Count; i++)
		{
			Skill skill = skillList[nextIndex];
			if (TagSkillManager.CanAffectAllyPlayer(skill, componentInParent))
			{
				return skill;
			}
			if (nextIndex < skillList.Count - 1)
			{
				nextIndex++;
			}
			else
			{
				nextIndex = 0;
			}
		}
		return null;
	}

	/// <summary>
	/// Ids 1, 4 and 10 pick a sprite by enemyRange, with 4 giving the all-range variant; ids 2 and
	/// 3 have one sprite each. For id 10, values outside 1 to 3 fall back to skillProtect, while
	/// ids 1 and 4 return null for them.
	/// </summary>
	private Sprite SelectMarkFromSkill(Skill skill)
	{
		if (skill == null)
		{
			return null;
		}
		switch (skill.id)
		{
		default:
			Debug.Log("nomalskill should be 1~10.but :" + skill.id);
			break;
		case 9:
		case 6:
		case 5:
		case 8:
			Debug.Log("NoMark for normalskill_id:" + skill.id);
			return null;
		case 7:
			// enemyRange must be between 1 and the length of skillChangeAttribute.
			return skillChangeAttribute[skill.enemyRange - 1];
		case 1:
			switch (skill.enemyRange)
			{
			default:
				Debug.Log("leaderskill should be 1~7.but :" + skill.id);
				return null;
			case 1:
				return skillAttackUp1;
			case 2:
				return skillAttackUp2;
			case 3:
				return skillAttackUp3;
			case 4:
				return skillAttackUpAll;
			}
		case 2:
			return skillAttackSerial;
		case 3:
			return skillAttackToAll;
		case 4:
			switch (skill.enemyRange)
			{
			default:
				Debug.Log("leaderskill should be 1~7.but :" + skill.id);
				return null;
			case 1:
				return skillDefenseUp1;
			case 2:
				return skillDefenseUp2;
			case 3:
				return skillDefenseUp3;
			case 4:
				return skillDefenseUpAll;
			}
		case 10:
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
			default:
				return skillProtect;
			}
		}
		return null;
	}

	/// <summary>
	/// True for ids 1, 2, 3, 4, 7 and 10, the ids SelectMarkFromSkill maps to sprites.
	/// </summary>
	public bool NeedMark(Skill skill)
	{
		switch (skill.id)
		{
		default:
			Debug.Log("nomalskill should be 1~10.but :" + skill.id);
			return false;
		case 9:
		case 6:
		case 5:
		case 8:
			return false;
		case 1:
		case 2:
		case 3:
		case 4:
		case 7:
		case 10:
			return true;
		}
	}
}
