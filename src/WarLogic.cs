/*
 * Battle rules shared by ally and enemy turns: picking a target, the attribute an attacker uses,
 * damage, and attribute matchups. ChooseTarget works through a fixed order of forced targets, then
 * for ally attackers lowest HP, lowest count and best matchup, and finally a random alive target;
 * the TG event variant asks TGEventServerSkillManager first. Both damage methods multiply strength
 * by GetAttributeEffect, a random factor and skill adjustments, and the normal one also adds the
 * current chain. The class keeps no state of its own; skill and chain state come from
 * SkillManager, ChainHolder and the TG manager.
 */
using System;
using UnityEngine;

public class WarLogic {
	public WarLogic() {
	}

	#region Constants

	/// <summary>
	/// Normal skill ids (Card.nsId, Skill.id); TagSkillManager compares the same numbers as literals.
	/// </summary>
	public const int NORMALSKILL_ID_POWERUP = 1;
	public const int NORMALSKILL_ID_MULTIATTACK = 2;
	public const int NORMALSKILL_ID_ALLATTACK = 3;
	public const int NORMALSKILL_ID_SHIELD = 4;
	public const int NORMALSKILL_ID_HEEL = 5;
	public const int NORMALSKILL_ID_RAISE = 6;
	public const int NORMALSKILL_ID_CHANGEATTRIBUTE = 7;
	public const int NORMALSKILL_ID_SKILLCOUNTDOWN = 8;
	public const int NORMALSKILL_ID_ATTACKCOUNTUP = 9;
	public const int NORMALSKILL_ID_LURE2 = 10;

	/// <summary>
	/// Skill ranges (Skill.allyRange, Skill.enemyRange). 0 is no ally range; 1 to 3 pick one
	/// attribute. For allies 4 is everyone, 5 the casting card, 6 the leader and 7 the three-attribute
	/// type; for enemies 0 and 4 both reach everyone.
	/// </summary>
	public const int SRANGE_NULL = 0;
	public const int SRANGE_ALLY_FIRE = 1;
	public const int SRANGE_ALLY_WATER = 2;
	public const int SRANGE_ALLY_WIND = 3;
	public const int SKILL_RANGE_ALLY_ALL = 4;
	public const int SKILL_RANGE_ALLY_MYCARD = 5;
	public const int SKILL_RANGE_ALLY_LEADER = 6;
	public const int SRANGE_ALLY_TMPATTRIBUTE = 7;
	public const int SRANGE_ENEMY_ALL = 0;
	public const int SKILL_RANGE_ENEMY_ALL = 0;
	public const int SRANGE_ENEMY_FIRE = 1;
	public const int SRANGE_ENEMY_WATER = 2;
	public const int SRANGE_ENEMY_WIND = 3;
	public const int SRANGE_ENEMY_TMPATTRIBUTE = 4;

	#endregion

	#region Methods

	/// <summary>
	/// Returns null only when no target is alive; every other result is alive. The checks run in
	/// order and the first hit wins, so moving a branch changes who gets attacked.
	/// </summary>
	public static T ChooseTarget<T>(CharactorGroup<T> targetList, CharactorBaseModel attacker)
		where T : CharactorBaseModel {

		var aliveTargetList = targetList.GetAlives();
		if (aliveTargetList.Count == 0) {
			return null;
		}

		// 特定の味方を狙う
		if (attacker.isTag) {
			// targetEnemy is looked up with targetList.Get, not in the alive list, and -1 means no
			// target; a chosen target that has died falls through to the later rules.
			int targetPosition = (attacker as AllyModel).targetEnemy;
			if (targetPosition != -1) {
				var target = targetList.Get(targetPosition);
				if (target.IsAlive()) {
					return target;
				}
			}
		}else if (typeof(AllyModel) == attacker.GetType() && attacker.observer != null){
            // Only an attacker whose runtime type is exactly AllyModel gets here; its target comes
            // from the SelectableTarget under the parent of its target anchor, and a missing or
            // dead enemy falls through.
            var selectableTarget = attacker.GetTargetAnchor().transform.parent.GetComponentInChildren<SelectableTarget>();
            var targetEnemyController = selectableTarget.partEnemyController;
            if (targetEnemyController != null && targetEnemyController.enemy.IsAlive()) {
                return (T)Convert.ChangeType(targetEnemyController.enemy, typeof(T));
            }
        }else {
			// カードのスキルの影響
			int targetCardOnHandId = SkillManager.GetTargetCardOnHandId(attacker.attribute);
			if (targetCardOnHandId != 0) {
				foreach (T target in aliveTargetList) {
					if ((target as AllyModel).cardOnHandId == targetCardOnHandId) {
						return target;
					}
				}
			}
		}

		// 味方のHPが低い場合はそいつを狙う
		if (typeof(AllyModel) == attacker.GetType()) {
			// HP半分以下でreturn
			float targetRate = 1.0f;
			int targetPosition = -1;
			for(int i = 0; i < aliveTargetList.Count; i++){
				float hpRate = aliveTargetList[i].nowHp / aliveTargetList[i].maxHp;
				if (hpRate < targetRate) {
					targetRate = hpRate;
					targetPosition = i;
				}
			}

			if (targetRate != 1f) {
				return aliveTargetList[targetPosition];
			}

			// 敵が二人以上いたら、挑発回数が少ないほうを出す
			int targetCount = 999;
			System.Collections.Generic.List<int> targetPositionList = new System.Collections.Generic.List<int>();
			for (int i = 0; i < aliveTargetList.Count; i++) {
				int count = (aliveTargetList[i] as EnemyModel).count;
				if (count < targetCount) {
					targetCount = count;
					targetPositionList.Clear();
					targetPositionList.Add(i);
				}
				else if (count == targetCount) {
					targetPositionList.Add(i);
				}
			}

			if (targetPositionList.Count == 1) {
				return aliveTargetList[targetPositionList[0]];
			}
			else if (targetPositionList.Count > 1) {
				// Ties on count go to the best attribute matchup. GetAttributeEffect returns at
				// least 0.5 on every path, so the first candidate always beats the starting 0 and
				// selectedPositions is never empty; equally good matchups are split at random.
				float targetGeneratedDamage = 0;
				var selectedPositions = new System.Collections.Generic.List<int>();
				for (int i = 0; i < targetPositionList.Count; i++) {
					var generatedDamage = GetAttributeEffect(attacker.attribute, aliveTargetList[targetPositionList[i]].attribute);
					if (generatedDamage > targetGeneratedDamage) {
						targetGeneratedDamage = generatedDamage;
						selectedPositions.Clear();
						selectedPositions.Add(targetPositionList[i]);
					}
					else if (generatedDamage == targetGeneratedDamage) {
						selectedPositions.Add(targetPositionList[i]);
					}
				}
				return aliveTargetList[selectedPositions[UnityEngine.Random.Range(0, selectedPositions.Count)]];
			}
		}

		// Attackers that are not exactly AllyModel and had no forced target, and any other case
		// that falls through, get a uniform pick; Range on ints excludes the upper bound.
		return aliveTargetList[UnityEngine.Random.Range(0, aliveTargetList.Count)];
	}

	

	/// <summary>
	/// In the TG event both sides are AllyModel. The server skill manager's forced target comes
	/// first; then targetEnemy is matched against cardOnHandId, not a list position as in
	/// ChooseTarget; otherwise a random alive ally is chosen.
	/// </summary>
	public static AllyModel ChooseTargetInTGEvent(string playerId, AllyGroup targetList, CharactorBaseModel attacker
, System.Collections.Generic.Dictionary<string, AllyModel> enemyPlayerIdModelDic
) {

		var aliveTargetList = targetList.GetAlives();
		if (aliveTargetList.Count == 0) {
			return null;
		}

		var target = TGEventServerSkillManager.GetTargetCardOnHandId(playerId, attacker, enemyPlayerIdModelDic);
		if (target != null){
			return (AllyModel)target;
		}

		// 特定の味方を狙う
		int targetPosition = (attacker as AllyModel).targetEnemy;
		if (targetPosition != -1)
		{
			foreach(var ally in targetList.GetAlives()){
				if((ally as AllyModel).cardOnHandId == targetPosition){
					return (AllyModel)ally;
				}
			}
		}

		return aliveTargetList[UnityEngine.Random.Range(0, aliveTargetList.Count)];
	}

	/// <summary>
	/// A single-attribute attacker keeps its own attribute, and a two-attribute one uses the
	/// attribute it lacks, so FireWater uses Wind. A three-attribute attacker mirrors a single
	/// target, answers a two-attribute target with that target's missing attribute, and uses Fire
	/// against a three-attribute or unknown target. target is read only in that last case.
	/// </summary>
	public static EnumAttribute ChooseAttribute(EnumAttribute attacker, EnumAttribute target) {
		switch (attacker) {
			case EnumAttribute.Fire:
				return EnumAttribute.Fire;
			case EnumAttribute.Water:
				return EnumAttribute.Water;
			case EnumAttribute.Wind:
				return EnumAttribute.Wind;
			case EnumAttribute.FireWater:
				return EnumAttribute.Wind;
			case EnumAttribute.WaterWind:
				return EnumAttribute.Fire;
			case EnumAttribute.WindFire:
				return EnumAttribute.Water;
			case EnumAttribute.FireWaterWind:
				switch (target) {
					case EnumAttribute.Fire:
						return EnumAttribute.Fire;
					case EnumAttribute.Water:
						return EnumAttribute.Water;
					case EnumAttribute.Wind:
						return EnumAttribute.Wind;
					case EnumAttribute.FireWater:
						return EnumAttribute.Wind;
					case EnumAttribute.WaterWind:
						return EnumAttribute.Fire;
					case EnumAttribute.WindFire:
						return EnumAttribute.Water;
					case EnumAttribute.FireWaterWind:
						return EnumAttribute.Fire;
					default:
						return EnumAttribute.Fire;
				}
			default:
				break;
		}
		// An unknown attacker is logged and returned unchanged.
		Debug.Log("Error");

		return attacker;
	}

	// とりあえず↓を段階で取る。
	// baseEffect はモデルが取り出す
	public static float CaluculateAllyDamege(CharactorBaseModel target, CharactorBaseModel attacker, bool isSpeedy) {
		// Example: str 200, Fire against Wind (1.5), a random roll of 1.0, chain 20, speedy, and
		// no skill changes give 100 × 1.5 × (1.0 + 0.2) × 1.2 = 216. Chain and damage adjust apply
		// only when the attacker's runtime type is exactly AllyModel, and the shield adjust only
		// when the target's is.
		float chain = 0;
		float nanigoreAdd = 1f;
		// 連鎖の影響
		if (typeof(AllyModel) == attacker.GetType()) {
			// The chain value is divided by 100 and added to the random factor, so chain 20 adds
			// 0.2.
			chain = ChainHolder.GetNowChain() / 100f;
			// カードのダメージ補正
			// 特定の味方を強化する
			nanigoreAdd = SkillManager.GetDamageAjust(attacker as AllyModel, target);
		}

		// 防御力調整
		float shieldAdjust = 1f;
		if (typeof(AllyModel) == target.GetType()) {
			shieldAdjust = SkillManager.GetShieldAjust(target as AllyModel, attacker);
		}

		float speedyDamageValue = 1f;
		if (isSpeedy) {
			speedyDamageValue = 1.2f;
		}

		// The float Range includes both 0.9 and 1.1, so without chain the damage varies by up to
		// 10 percent either way.
		float damage = attacker.str / 2f * GetAttributeEffect(attacker.attribute, target.attribute) * (UnityEngine.Random.Range(0.9f, 1.1f) + chain) * speedyDamageValue * nanigoreAdd * shieldAdjust;

		return damage;
	}

	// とりあえず↓を段階で取る。
	// baseEffect はモデルが取り出す
	public static float CaluculateAllyDamegeInTGEvent(CharactorBaseModel target, CharactorBaseModel attacker, bool isSpeedy) {
		float nanigoreAdd = 1f;

		// カードのダメージ補正
		// 特定の味方を強化する
		nanigoreAdd = TGEventServerSkillManager.GetDamageAjust(attacker as AllyModel, target as AllyModel);

		// 防御力調整
		float shieldAdjust = 1f;
		shieldAdjust = TGEventServerSkillManager.GetShieldAjust(target as AllyModel, attacker as AllyModel);

		float speedyDamageValue = 1f;
		if (isSpeedy)
		{
			speedyDamageValue = 1.2f;
		}

		float damage = attacker.str / 2f * GetAttributeEffect(attacker.attribute, target.attribute) * (UnityEngine.Random.Range(0.9f, 1.1f)) * speedyDamageValue * nanigoreAdd * shieldAdjust;

		return damage;
	}

	/// <summary>
	/// Rows are the attacker's attribute and columns the target's. Single attributes follow a
	/// cycle: Fire gets 1.5 on Wind, Water 1.5 on Fire and Wind 1.5 on Water, with 0.5 the other
	/// way round. Equal attributes return 1 before the table, and a three-attribute attacker always
	/// gets 1.
	/// </summary>
	public static float GetAttributeEffect(EnumAttribute from, EnumAttribute to) {
		if (from == to) {
			return 1;
		}

		switch (from) {
			case EnumAttribute.Fire:
				switch (to) {
					case EnumAttribute.Fire:
						return 1;
					case EnumAttribute.Water:
						return 0.5f;
					case EnumAttribute.Wind:
						return 1.5f;
					case EnumAttribute.FireWater:
						return 0.75f;
					case EnumAttribute.WaterWind:
						return 1f;
					case EnumAttribute.WindFire:
						return 1.25f;
					case EnumAttribute.FireWaterWind:
						return 1f;
					default:
						Debug.LogError("there is no attribute about :" + from);
						break;
				}
				break;
			case EnumAttribute.Water:
				switch (to) {
					case EnumAttribute.Fire:
						return 1.5f;
					case EnumAttribute.Water:
						return 1f;
					case EnumAttribute.Wind:
						return 0.5f;
					case EnumAttribute.FireWater:
						return 1.25f;
					case EnumAttribute.WaterWind:
						return 0.75f;
					case EnumAttribute.WindFire:
						return 1f;
					case EnumAttribute.FireWaterWind:
						return 1f;
					default:
						Debug.LogError("there is no attribute about :" + from);
						break;
				}
				break;
			case EnumAttribute.Wind:
				switch (to) {
					case EnumAttribute.Fire:
						return 0.5f;
					case EnumAttribute.Water:
						return 1.5f;
					case EnumAttribute.Wind:
						return 0.5f;
					case EnumAttribute.FireWater:
						return 1f;
					case EnumAttribute.WaterWind:
						return 1f;
					case EnumAttribute.WindFire:
						return 1.25f;
					case EnumAttribute.FireWaterWind:
						return 0.75f;
					default:
						Debug.LogError("there is no attribute about :" + from);
						break;
				}
				break;
			// Two-attribute attackers stay between 0.75 and 1.25 against single targets, and
			// between 0.875 and 1.125 against each other, so FireWater on WindFire gives 1.125.
			case EnumAttribute.FireWater:
				switch (to) {
					case EnumAttribute.Fire:
						return 1.25f;
					case EnumAttribute.Water:
						return 0.75f;
					case EnumAttribute.Wind:
						return 1f;
					case EnumAttribute.FireWater:
						return 1f;
					case EnumAttribute.WaterWind:
						return 0.875f;
					case EnumAttribute.WindFire:
						return 1.125f;
					case EnumAttribute.FireWaterWind:
						return 1f;
					default:
						Debug.LogError("there is no attribute about :" + from);
						break;
				}
				break;
			case EnumAttribute.WaterWind:
				switch (to) {
					case EnumAttribute.Fire:
						return 1;
					case EnumAttribute.Water:
						return 1.25f;
					case EnumAttribute.Wind:
						return 0.75f;
					case EnumAttribute.FireWater:
						return 1.125f;
					case EnumAttribute.WaterWind:
						return 1f;
					case EnumAttribute.WindFire:
						return 0.875f;
					case EnumAttribute.FireWaterWind:
						return 1f;
					default:
						Debug.LogError("there is no attribute about :" + from);
						break;
				}
				break;
			case EnumAttribute.WindFire:
				switch (to) {
					case EnumAttribute.Fire:
						return 0.75f;
					case EnumAttribute.Water:
						return 1f;
					case EnumAttribute.Wind:
						return 1.25f;
					case EnumAttribute.FireWater:
						return 0.875f;
					case EnumAttribute.WaterWind:
						return 1.125f;
					case EnumAttribute.WindFire:
						return 1f;
					case EnumAttribute.FireWaterWind:
						return 1f;
					default:
						Debug.LogError("there is no attribute about :" + from);
						break;
				}
				break;
			case EnumAttribute.FireWaterWind:
				return 1;
			default:
				Debug.LogError("there is no attribute about :" + from);
				break;
		}

		// An attribute outside the table is logged and falls back to a neutral 1, so damage goes
		// on without an attribute change.
		Debug.LogError("there is no attribute about :" + from);
		return 1;
	}

	/// <summary>
	/// True when content and the attribute stored as boxInt share at least one element: Fire is in
	/// FireWater but not in WaterWind, and FireWater overlaps WindFire through Fire. A
	/// three-attribute content or box is always true. boxInt is cast straight to EnumAttribute, so
	/// a number outside the enum reaches a default branch.
	/// </summary>
	public static bool IsIncludeAttribute(EnumAttribute content, int boxInt) {
		var box = (EnumAttribute)boxInt;
		switch (content) {
			case EnumAttribute.Fire:
				switch (box) {
					case EnumAttribute.Fire:
						return true;
					case EnumAttribute.Water:
						return false;
					case EnumAttribute.Wind:
						return false;
					case EnumAttribute.FireWater:
						return true;
					case EnumAttribute.WaterWind:
						return false;
					case EnumAttribute.WindFire:
						return true;
					case EnumAttribute.FireWaterWind:
						return true;
					default:
						break;
				}
				break;
			case EnumAttribute.Water:
				switch (box) {
					case EnumAttribute.Fire:
						return false;
					case EnumAttribute.Water:
						return true;
					case EnumAttribute.Wind:
						return false;
					case EnumAttribute.FireWater:
						return true;
					case EnumAttribute.WaterWind:
						return true;
					case EnumAttribute.WindFire:
						return false;
					case EnumAttribute.FireWaterWind:
						return true;
					default:
						break;
				}
				break;
			case EnumAttribute.Wind:
				switch (box) {
					case EnumAttribute.Fire:
						return false;
					case EnumAttribute.Water:
						return false;
					case EnumAttribute.Wind:
						return true;
					case EnumAttribute.FireWater:
						return false;
					case EnumAttribute.WaterWind:
						return true;
					case EnumAttribute.WindFire:
						return true;
					case EnumAttribute.FireWaterWind:
						return true;
					default:
						break;
				}
				break;
			case EnumAttribute.FireWater:
				switch (box) {
					case EnumAttribute.Fire:
						return true;
					case EnumAttribute.Water:
						return true;
					case EnumAttribute.Wind:
						return false;
					case EnumAttribute.FireWater:
						return true;
					case EnumAttribute.WaterWind:
						return true;
					case EnumAttribute.WindFire:
						return true;
					case EnumAttribute.FireWaterWind:
						return true;
					default:
						break;
				}
				break;
			case EnumAttribute.WaterWind:
				switch (box) {
					case EnumAttribute.Fire:
						return false;
					case EnumAttribute.Water:
						return true;
					case EnumAttribute.Wind:
						return true;
					case EnumAttribute.FireWater:
						return true;
					case EnumAttribute.WaterWind:
						return true;
					case EnumAttribute.WindFire:
						return true;
					case EnumAttribute.FireWaterWind:
						return true;
					default:
						break;
				}
				break;
			case EnumAttribute.WindFire:
				switch (box) {
					case EnumAttribute.Fire:
						return true;
					case EnumAttribute.Water:
						return false;
					case EnumAttribute.Wind:
						return true;
					case EnumAttribute.FireWater:
						return true;
					case EnumAttribute.WaterWind:
						return true;
					case EnumAttribute.WindFire:
						return true;
					case EnumAttribute.FireWaterWind:
						return true;
					default:
						break;
				}
				break;
			case EnumAttribute.FireWaterWind:
				return true;
			default:
				break;
		}

		// Unknown values are logged and count as not included.
		Debug.LogError("there is no attribute about :" + content + "_" + box);
		return false;
	}

	#endregion
}
