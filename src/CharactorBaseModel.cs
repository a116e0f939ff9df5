/*
 * Models a combatant with two hit-point tracks. nowHp is the logical track: Damage lowers it as
 * soon as an attack resolves, and IsAlive reads it. nowDamageHp is the display track: DamageEffect
 * lowers it later, when the attack effect finishes, so the view can lag behind the logic. Attack
 * decides how many hits there are and who takes them, AttackEach computes and applies each hit and
 * starts an effect coroutine, and OnAttackFinished passes the result on to the target's
 * DamageEffect. SetObserver must run before Damage, DamageEffect or GetTargetAnchor, because those
 * call the observer without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharactorBaseModel
{
	/// <summary>
	/// Bundles the view callbacks for one combatant. Only onCardGet is optional, and Damage checks
	/// it for null before calling it.
	/// </summary>
	public class ChacactorObserver
	{
		public DelegateList.OnDamage onDamage;

		public DelegateList.OnDie onDie;

		public DelegateList.OnRecovery onRecovery;

		public DelegateList.GetTargetAnchor getTargetAnchor;

		public Action updateView;

		public Action onCardGet;

		public ChacactorObserver(DelegateList.OnDamage onDamage, DelegateList.OnDie onDie, DelegateList.OnRecovery onRecovery, DelegateList.GetTargetAnchor getTargetAnchor, Action updateView, Action onCardGet = null)
		{
			this.onDamage = onDamage;
			this.onDie = onDie;
			this.onRecovery = onRecovery;
			this.getTargetAnchor = getTargetAnchor;
			this.updateView = updateView;
			this.onCardGet = onCardGet;
		}
	}

	public float maxHp;

	public float nowHp;

	public float str;

	public EnumAttribute attribute;

	public Card card;

	public ChacactorObserver observer;

	public bool doneDieEffect;

	public float nowDamageHp;

	public bool isTag;

	public bool raised;

	public GameObject GetTargetAnchor()
	{
		return observer.getTargetAnchor();
	}

	public void SetObserver(ChacactorObserver observer)
	{
		this.observer = observer;
	}

	public void Recovery(float percent = 100f)
	{
		// Sets HP to a percentage of maxHp, rounded up. For example, maxHp 75 at 50 percent gives
		// ceil(37.5) = 38. Both tracks are set equal and the die effect is re-armed, so a defeated
		// combatant can play its death again.
		nowHp = Mathf.CeilToInt(maxHp * percent / 100f);
		nowDamageHp = nowHp;
		doneDieEffect = false;
		if (observer != null)
		{
			observer.onRecovery();
		}
	}

	public void Heel(float percent = 100f)
	{
		// Adds a percentage of maxHp, truncates toward zero and caps at maxHp. For example, nowHp
		// 40 and maxHp 100 at 30 percent gives 70. Unlike Recovery, this leaves doneDieEffect as
		// it was.
		nowHp = (int)(nowHp + maxHp * percent / 100f);
		if (nowHp > maxHp)
		{
			nowHp = maxHp;
		}
		nowDamageHp = nowHp;
		if (observer != null)
		{
			observer.onRecovery();
		}
	}

	/// <summary>
	/// Lowers only the logical track, clamping so nowHp stops at zero rather than going negative.
	/// The display track waits for DamageEffect.
	/// </summary>
	public void Damage(float damage)
	{
		if (damage > nowHp)
		{
			damage = nowHp;
		}
		nowHp -= damage;
		if (observer.onCardGet != null)
		{
			observer.onCardGet();
		}
	}

	public void DamageEffect(EnumAttribute attribute, float damage)
	{
		// The unclamped value goes to onDamage, so the shown number is the full hit even when it
		// is more than the HP left.
		float originalDamage = damage;
		if (damage > nowDamageHp)
		{
			damage = nowDamageHp;
		}
		nowDamageHp -= damage;
		observer.onDamage(originalDamage, attribute);
		// onDie fires on every call that leaves the display track at or below zero. doneDieEffect
		// is set here but not checked first.
		if (nowDamageHp <= 0f)
		{
			observer.onDie();
			doneDieEffect = true;
		}
	}

	public void DamageEffectTGEvebt(EnumAttribute attribute, float damage, float leftHp)
	{
		float originalDamage = damage;
		if (damage > nowDamageHp)
		{
			damage = nowDamageHp;
		}
		// Unlike DamageEffect, the display track is taken directly from the caller's leftHp
		// instead of being reduced by damage.
		nowDamageHp = leftHp;
		observer.onDamage(originalDamage, attribute);
		if (nowDamageHp <= 0f)
		{
			observer.onDie();
			doneDieEffect = true;
		}
	}

	public bool IsAlive()
	{
		// Aliveness follows the logical track, so a target can count as dead while its display
		// still shows HP.
		if (nowHp <= 0f)
		{
			return false;
		}
		return true;
	}

	public void Attack<T>(CharactorGroup<T> targetList, GameObject effectAttacBeforeAnchor, bool isSpeedy = false, int englishLevel = 1) where T : CharactorBaseModel
	{
		// Enemies take their hit pattern from card.attackType: values 1 to 3 are the hit count,
		// and 9 hits every living target once per pass. Any other value logs an error and keeps a
		// single hit on one target. Allies get both values from SkillManager.
		bool isAllAttack = false;
		int attackTimes = 1;
		if (GetType() == typeof(EnemyModel))
		{
			switch (card.attackType)
			{
			case 1:
			case 2:
			case 3:
				attackTimes = card.attackType;
				break;
			case 9:
				isAllAttack = true;
				break;
			default:
				Debug.LogError("attacktype is not found :" + card.attackType);
				break;
			}
		}
		else
		{
			isAllAttack = SkillManager.IsAllAttack((AllyModel)this);
			attackTimes = SkillManager.GetAllTimes((AllyModel)this);
		}
		// For an enemy, a nonzero id forces targeting of the living ally whose cardOnHandId
		// matches. If several match, the last one in the list wins.
		int targetCardOnHandId = SkillManager.GetTargetCardOnHandId(attribute);
		AllyModel allyModel = null;
		if (GetType() == typeof(EnemyModel) && targetCardOnHandId != 0)
		{
			List<T> alives = targetList.GetAlives();
			foreach (T item in alives)
			{
				if (((AllyModel)(object)item).cardOnHandId == targetCardOnHandId)
				{
					allyModel = (AllyModel)(object)item;
				}
			}
		}
		// Each pass index i is passed on as delayCount to stagger the effects. In all-attack mode
		// with a forced target, that ally is hit once for each living target. A forced target that
		// has died is skipped for that pass. Otherwise WarLogic.ChooseTarget picks a target for
		// each hit.
		for (int i = 0; i < attackTimes; i++)
		{
			if (isAllAttack)
			{
				foreach (CharactorBaseModel alive in targetList.GetAlives())
				{
					if (allyModel == null)
					{
						AttackEach(alive, effectAttacBeforeAnchor, isSpeedy, i, englishLevel);
					}
					else
					{
						AttackEach(allyModel, effectAttacBeforeAnchor, isSpeedy, i, englishLevel);
					}
				}
				continue;
			}
			if (allyModel != null)
			{
				if (allyModel.IsAlive())
				{
					AttackEach(allyModel, effectAttacBeforeAnchor, isSpeedy, i, englishLevel);
				}
				continue;
			}
			CharactorBaseModel nowTargetCharactor = WarLogic.ChooseTarget(targetList, this);
			AttackEach(nowTargetCharactor, effectAttacBeforeAnchor, isSpeedy, i, englishLevel);
		}
	}

	private void AttackEach(CharactorBaseModel nowTargetCharactor, GameObject effectAttacBeforeAnchor, bool isSpeedy, int delayCount, int englishLevel)
	{
		if (nowTargetCharactor == null)
		{
			return;
		}
		float damage = WarLogic.CaluculateAllyDamege(nowTargetCharactor, this, isSpeedy);
		// The level scales the damage. For example, a base of 100 at level 5 becomes 115. Values
		// outside 1 to 8 are logged and leave the damage unchanged.
		switch (englishLevel)
		{
		case 1:
			break;
		case 2:
			damage *= 1.03f;
			break;
		case 3:
			damage *= 1.06f;
			break;
		case 4:
			damage *= 1.09f;
			break;
		case 5:
			damage *= 1.15f;
			break;
		case 6:
			damage *= 1.2f;
			break;
		case 7:
			damage *= 1.25f;
			break;
		case 8:
			damage *= 1.35f;
			break;
		default:
			Debug.Log("Error!" + englishLevel);
			break;
		}
		// The logical HP drops at once. The effect controller gets OnAttackFinished as its
		// callback, together with the attribute, the target and the damage.
		nowTargetCharactor.Damage(damage);
		GameObject effectObject = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectAttack", effectAttacBeforeAnchor);
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine(effectObject.GetComponent<EffectAttackController>().Set(attribute, nowTargetCharactor, OnAttackFinished, damage, delayCount));
	}

	public void OnAttackFinished(float damage, EnumAttribute attribute, CharactorBaseModel nowTargetCharactor)
	{
		if (nowTargetCharactor != null)
		{
			nowTargetCharactor.DamageEffect(attribute, damage);
			// This only clears the local parameter.
			nowTargetCharactor = null;
		}
	}
}
