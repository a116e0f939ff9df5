/*
 * Shows the timed skills applied to an enemy-side slot, drawn the same way as for allies. It takes
 * its parent TGEventEnemyController and CanAffectEnemyPlayer in place of the ally versions.
 * SetSkill, AddSkill and Remove keep two lists split by skill time: zero goes to the leader list
 * and the rest to the cycled list. Update shows one mark from the cycled list per loopTimeSec,
 * passing over skills that cannot affect the controller's player. An add animation holds the cycle
 * for two seconds.
 */
using System.Collections.Generic;

public class PartTGEventEnemySkillMarkController : UnityEngine.MonoBehaviour
{
	// for normal skill
	public UnityEngine.Sprite skillAttackSerial;
	public UnityEngine.Sprite skillAttackToAll;
	public UnityEngine.Sprite skillAttackUp1;
	public UnityEngine.Sprite skillAttackUp2;
	public UnityEngine.Sprite skillAttackUp3;
	public UnityEngine.Sprite skillAttackUpAll;
	public UnityEngine.Sprite skillDefenseUp1;
	public UnityEngine.Sprite skillDefenseUp2;
	public UnityEngine.Sprite skillDefenseUp3;
	public UnityEngine.Sprite skillDefenseUpAll;
	
	public UnityEngine.Sprite skillProtect;// for all
	public UnityEngine.Sprite skillProtect1;
	public UnityEngine.Sprite skillProtect2;
	public UnityEngine.Sprite skillProtect3;
	public UnityEngine.Sprite skillHp;
	
	public UnityEngine.SpriteRenderer spriteRenderer;
	public UnityEngine.SpriteRenderer leaderIcon;
	
	private int nextIndex = 0;
	private int nextLeaderIndex = 0;
	private float nowTimeSec = 0;
	/// <summary>
	/// Display time of one mark in seconds before the cycle advances.
	/// </summary>
	public float loopTimeSec = 1;
	
	/// <summary>
	/// Holds skills with nonzero time, in the order they were added; nextIndex indexes it.
	/// </summary>
	private List<Skill> skillList= new List<Skill>();
	private List<Skill> leaderSkillList = new List<Skill>();
	
	// for time
	public UnityEngine.SpriteRenderer skillTimeSprite;
	/// <summary>
	/// Picked by leftTime - 1; leftTime 0 or below shows no count sprite.
	/// </summary>
	public UnityEngine.Sprite[] timeCountArray;
	public UnityEngine.Sprite[] skillChangeAttribute;
	
	// for anim
	private int inAnimCount = 0;
	
	/// <summary>
	/// Clears both lists and refills them with the skills that need a mark; drawing waits for the
	/// next cycle step.
	/// </summary>
	public void SetSkill(List<Skill> list)
	{
		
		skillList.Clear();
		leaderSkillList.Clear();
		
		foreach (Skill skill in list)
		{
			if(NeedMark(skill))
			{
				if(skill.time == 0)leaderSkillList.Add(skill);
				else skillList.Add(skill);
			}
		}
	}
	
	/// <summary>
	/// A timed skill is always stored, but if CanAffectEnemyPlayer rejects it the method returns
	/// before animating or calling ShowEffect. Skills without a mark skip storage and go straight
	/// to ShowEffect.
	/// </summary>
	public void AddSkill(Skill skill)
	{
		if(NeedMark(skill))
		{
			if(skill.time == 0)	leaderSkillList.Add(skill);
			else
			{
				skillList.Add(skill);
				var part = transform.GetComponentInParent<TGEventEnemyController>();
				if(TGEventSkillManager.CanAffectEnemyPlayer(skill, part) == false) return;
			
				ShowAddAnimation(skill);
			}
		}
		// ShowEffect ignores time-0 skills, so leader skills produce no sound here.
		ShowEffect(skill);
	}

	/// <summary>
	/// Forces the new skill's mark and count on screen. Each add holds the cycle for two seconds,
	/// and several quick adds keep it held until the last delay expires.
	/// </summary>
	void ShowAddAnimation(Skill skill)
	{
		
		inAnimCount += 1;
		
		var sp = SelectMarkFromSkill(skill);
		spriteRenderer.sprite = sp;
		if(skill != null && skill.time != 0 && skill.leftTime >0)
		{
			// leftTime 2 selects timeCountArray[1].
			skillTimeSprite.sprite = timeCountArray[skill.leftTime - 1];
		}
		else
			skillTimeSprite.sprite = null;
		
		var anim = GetComponent<UnityEngine.Animator>();
		anim.SetTrigger("Anim");

		CoroutineCommon.CallWaitForSeconds(
			2,
			()=>{
				inAnimCount -= 1;
			}
		);
	}
	
	/// <summary>
	/// Removes from the time-matched list. Only an emptied list blanks its renderer; otherwise the
	/// display updates on the next cycle step.
	/// </summary>
	public void Remove(Skill skill)
	{
		if(NeedMark(skill))
		{
			if(skill.time == 0)	leaderSkillList.Remove(skill);
			else skillList.Remove(skill);
			
			if(skillList.Count == 0){
				spriteRenderer.sprite = null;
				skillTimeSprite.sprite = null;
			}
			if(leaderSkillList.Count == 0)
			{
				leaderIcon.sprite = null;
			}			
		}
	}
	
	/// <summary>
	/// For timed ids 1 to 10 it plays the selection sound and flashes the icon. Before that, id 6
	/// returns while part.ally is alive, ids 8 and 9 return when nsCount equals
	/// AllyModel.NSCOUNT_USED, and CanAffectEnemyPlayer must accept the skill.
	/// </summary>
	void ShowEffect(Skill skill)
	{
		if(skill.time == 0)return;
		
		switch (skill.id)
		{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				var part = transform.GetComponentInParent<TGEventEnemyController>();
				var ally = part.ally;
				if(skill.id == 6 && ally.IsAlive()) return;
				if(skill.id == 8 || skill.id == 9)
				{
					if(ally.nsCount == AllyModel.NSCOUNT_USED) return;
				}
				if(TGEventSkillManager.CanAffectEnemyPlayer(skill, part) == false)return;
			
			
				SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSelected");
				transform.GetComponentInParent<TGEventEnemyController>().iconPart.part.GetComponent<PartIconController>().FlashSoon();
				break;
			default:
				UnityEngine.Debug.Log("nomalskill should be 1~10.but :" + skill.id);
				break;
		}
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
		// The timer is frozen during add animations.
		if(inAnimCount > 0)
		{
			return;
		}
		
		nowTimeSec += UnityEngine.Time.deltaTime;
		// Resetting to zero drops any time past loopTimeSec.
		if(nowTimeSec > loopTimeSec)
		{
			ShowNext();
			nowTimeSec = 0;
		}
	}
	
	void ShowNormal()
	{
		if(skillList.Count == 0){
			spriteRenderer.sprite = null;
			skillTimeSprite.sprite = null;
			return;
		}
		
		// Keeps nextIndex valid after Remove has shortened the list.
		if(skillList.Count -1 < nextIndex)nextIndex = 0;
		
		// A null result means no listed skill currently affects the player; the mark and count are
		// then cleared.
		var skill = GetNextSkill();
		var sp = SelectMarkFromSkill(skill);
		spriteRenderer.sprite = sp;
		
		if(skill != null && skill.time != 0 && skill.leftTime > 0)
		{
			skillTimeSprite.sprite = timeCountArray[skill.leftTime - 1];
		}
		else
			skillTimeSprite.sprite = null;
		
		// Moves one past the shown skill, wrapping from the last index to 0.
		if(nextIndex < skillList.Count - 1)
		{
			nextIndex += 1;
		}else nextIndex = 0;
		
	}
	void ShowNext()
	{
		ShowNormal();
	}
	
	/// <summary>
	/// Walks the list at most once from nextIndex with wraparound and stops on the first skill
	/// CanAffectEnemyPlayer accepts, leaving nextIndex pointing at it. If none qualifies, nextIndex
	/// ends where it began and null is returned.
	/// </summary>
	public Skill GetNextSkill()
	{
		var part = transform.GetComponentInParent<TGEventEnemyController>();
		for (int i =0;i < skillList.Count;i++)
		{
			var cSkill = skillList[nextIndex];
			if(TGEventSkillManager.CanAffectEnemyPlayer(cSkill, part)) return cSkill;
			
			if(nextIndex < skillList.Count - 1)
			{
				nextIndex += 1;
			}
			else nextIndex = 0;
		}
		return null;
	}

	/// <summary>
	/// Converts skill id, and for ids 1, 4, 7 and 10 also enemyRange, into a sprite; null clears
	/// the renderer.
	/// </summary>
	UnityEngine.Sprite SelectMarkFromSkill(Skill skill)
	{
		if(skill == null) return null;
		switch (skill.id)
		{
			case 5:// 攻撃増加
			case 6:// 蘇生
			case 8:// ウィルス
			case 9:// 浄化
				UnityEngine.Debug.Log("NoMark for normalskill_id:" + skill.id);
				return null;
				
			case 7: // 属性増加
				// enemyRange is used minus one as the array index.
				return skillChangeAttribute[skill.enemyRange - 1];
				
			case 1:// 物理攻撃増加		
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
						UnityEngine.Debug.Log("leaderskill should be 1~7.but :" + skill.id);
						return null;
				}
			case 2:// 直列攻撃		
				return skillAttackSerial;
			case 3:// 全体攻撃		
				return skillAttackToAll;
			case 4:// 防御増加		
				// Ranges 1 to 3 map to leveled defense sprites and 4 to the all-targets sprite;
				// others log and give null.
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
						
						UnityEngine.Debug.Log("leaderskill should be 1~7.but :" + skill.id);
						return null;
				}
			case 10:// プロテクト
				// Any range outside 1 to 3, including 4, uses the all-targets protect sprite.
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
				
			default:
				UnityEngine.Debug.Log("nomalskill should be 1~10.but :" + skill.id);
				return null;
		}
		
	}
	
	/// <summary>
	/// Only ids 1, 2, 3, 4, 7 and 10 are stored for display. Ids 5, 6, 8 and 9 have no sprite, and
	/// unknown ids are logged.
	/// </summary>
	public bool NeedMark(Skill skill)
	{
		switch (skill.id)
		{
			case 5:// 攻撃増加
			case 6:// 蘇生
			case 8:// ウィルス
			case 9:// 浄化
				return false;
				
			case 1:// 物理攻撃増加		
			case 2:// 直列攻撃		
			case 3:// 全体攻撃		
			case 4:// 防御増加
			case 7:// 属性増加
			case 10:// プロテクト
				
				return true;
		
			default:
				UnityEngine.Debug.Log("nomalskill should be 1~10.but :" + skill.id);
				return false;
		}
	}

}
