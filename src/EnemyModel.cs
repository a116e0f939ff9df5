/*
 * Represents an enemy built from card data at a given level, with an attack countdown. count
 * starts at attackInterval. AddCount changes it only while no skill countdown is active, and
 * RefreshCount resets both the count and that flag.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyModel : CharactorBaseModel
{
	public const int PROBABILITY_DEFAULT = -1;

	public int attackInterval;

	public int count;

	public int level;

	public float probability;

	public int eatCookie;

	public int eatChocolate;

	private Action<Skill> showSkillEffect;

	public bool isBoss;

	public bool inCountDown;

	public EnemyModel(int cardId, int level, float hpTime, float strTime, float probability = -1f)
	{
		this.probability = probability;
		this.level = level;
		card = CardDao.GetInst().Get(cardId);
		// A card with a single level uses its base stats, which also avoids dividing by lvMax - 1
		// = 0.
		if (card.lvMax == 1)
		{
			maxHp = (int)((float)card.hpBase * hpTime);
			str = (float)card.strBase * strTime;
		}
		else
		{
			// Stats are interpolated linearly between base and max by level. For example, hpBase
			// 100, hpMax 500, lvMax 5 and level 3 give 100 + 400*2/4 = 300, then times a hpTime of
			// 1.5 gives 450.
			maxHp = (int)((card.hpBase + (card.hpMax - card.hpBase) * (level - 1) / (card.lvMax - 1)) * hpTime);
			str = (card.strBase + (card.strMax - card.strBase) * (level - 1) / (card.lvMax - 1)) * strTime;
		}
		nowHp = maxHp;
		attackInterval = card.attackInterval;
		RefreshCount();
		attribute = (EnumAttribute)card.attribute;
		eatCookie = 0;
		eatChocolate = 0;
		inCountDown = false;
	}

	public void SetShowSkillEffect(Action<Skill> showSkillEffect)
	{
		this.showSkillEffect = showSkillEffect;
	}

	public void RefreshCount()
	{
		count = attackInterval;
		inCountDown = false;
	}

	public void ShowSkillEffect(Skill skill)
	{
		// The skill effect shows once per countdown. Setting inCountDown also freezes AddCount
		// until RefreshCount clears it.
		if (!inCountDown)
		{
			inCountDown = true;
			if (showSkillEffect != null)
			{
				showSkillEffect(skill);
			}
		}
	}

	public void AddCount(int amount)
	{
		if (!inCountDown)
		{
			count += amount;
			if (observer != null)
			{
				observer.updateView();
			}
		}
	}

	/// <summary>
	/// Restores both HP tracks, the countdown and the eat counters, so the same enemy can fight
	/// again.
	/// </summary>
	public void Init()
	{
		nowHp = maxHp;
		nowDamageHp = nowHp;
		RefreshCount();
		doneDieEffect = false;
		eatCookie = 0;
		eatChocolate = 0;
	}
}
