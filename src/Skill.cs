/*
 * Holds the skill state of one battle in static fields and answers combat queries from it. Skill
 * is a plain record built from a card's leader (ls) or normal (ns) fields. SetAllyGroup and
 * SetEnemyGroup must run before AddLeaderSkill or AddNormalSkill, which walk those groups;
 * AddLeaderSkill also installs the helper skill from a stored card id. Normal skills either act at
 * once or join normalSkillList, which NextTurn ages. The Get and Is methods fold leader, helper
 * and listed skills into multipliers, counts and flags, gated by CanAffectAlly and CanAffectEnemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill
{
		public int id;
		public int detailId;
		public int allyRange;
		public int enemyRange;
		public int amountType;
		public int amount;
		public int needCount;
		public int time;
		/// <summary>
		/// Owning card-on-hand id. A skill with allyRange 5 targets only the ally with this id.
		/// </summary>
		public int cardOnHandId;

		/// <summary>
		/// Copied from time at build. NextTurn decrements it and drops the skill only when it hits
		/// exactly 0, so a starting value of 0 or below is never removed by that check.
		/// </summary>
		public int leftTime;
}

public class SkillManager
{
		public static Skill leaderSkill;
		public static Skill helperSkill;
		public static int leaderId;
		private static AllyGroup allyGroup;
		private static EnemyGroup enemyGroup;
		/// <summary>
		/// Holds normal skills that were not consumed at once. Clear empties it but leaves leaderId
		/// and both groups set.
		/// </summary>
		public static List<Skill> normalSkillList = new List<Skill> ();

		public static void Clear ()
		{
				leaderSkill = null;
				helperSkill = null;
				normalSkillList.Clear ();
		}

		public static void SetEnemyGroup (EnemyGroup enemyGroup)
		{
				SkillManager.enemyGroup = enemyGroup;
		}

		public static void SetAllyGroup (AllyGroup allyGroup)
		{
				SkillManager.allyGroup = allyGroup;
		}

		public static void SetLeaderId (int leaderId)
		{
				SkillManager.leaderId = leaderId;
		}

		public static void AddLeaderSkill (Card card, int cardOnHandId)
		{
				// leaderId must be set before AddHelperSkill, which copies it into the helper
				// skill's cardOnHandId.
				leaderId = cardOnHandId;

				int helperCardId = IxdaLixPlayerPrefs.GetInt ("PRF_KEY_HELPER_CARDID", 0);
				if (helperCardId == 0) {
						// A stored helper id of 0 clears helperSkill by passing null.
						AddHelperSkill (null);
				} else {
						AddHelperSkill (CardDao.GetInst ().Get (helperCardId));
				}

				leaderSkill = BuildLeaderSkill (card, cardOnHandId);
				if (leaderSkill == null) {
						return;
				}

				// Only living allies receive the skill; allies that are dead at this point never
				// get it.
				foreach (AllyModel ally in allyGroup.GetAlives()) {
						ally.AddSkill (leaderSkill);
				}
		}

		public static void AddHelperSkill (Card card)
		{
				helperSkill = BuildLeaderSkill (card, leaderId);
				if (helperSkill == null) {
						return;
				}
				foreach (AllyModel ally in allyGroup.GetAlives()) {
						ally.AddSkill (helperSkill);
				}
		}

		public static void AddNormalSkill (Card card, int cardOnHandId)
		{
				Skill skill = BuildNormalSkill (card, cardOnHandId);
				if (skill == null) {
						return;
				}
				//スキルによる即時発動系の場合
				if (skill.id == 5) {
						Heel (skill);
				} else if (skill.id == 6) {
						Raise (skill);
				} else if (skill.id == 7) {
						ChangeAttribute (skill);
				} else if (skill.id == 8) {
						SkillCoundDown (skill);
				} else if (skill.id == 9) {
						AttackCountUp (skill);
				} else {
						// Ids 5, 6, 8 and 9 run once and are never stored, so NextTurn never ages
						// them. Id 7 stores itself inside ChangeAttribute.
						normalSkillList.Add (skill);
				}

				// With allyRange 0 the skill is enemy-facing: effects are only shown on matching
				// enemies. Otherwise every ally, dead or alive, gets the skill.
				if (skill.allyRange == 0) {
						foreach (EnemyModel enemy in enemyGroup.GetAlives()) {
								if (CanAffectEnemy (skill, enemy)) {
										enemy.ShowSkillEffect (skill);
								}
						}
				} else {
						foreach (AllyModel ally in allyGroup.GetAll()) {
								ally.AddSkill (skill);
						}
				}
		}

		private static void ChangeAttribute (Skill skill)
		{
				normalSkillList.Add (skill);

				foreach (AllyModel ally in allyGroup.GetAll()) {
						if (CanAffectAlly (skill, ally)) {
								// Here enemyRange is used as the new attribute value, the same
								// value GetNowAttribute returns.
								ally.ChangeAttribute (skill.enemyRange);
						}
				}
		}

		private static void SkillCoundDown (Skill skill)
		{
				foreach (AllyModel ally in allyGroup.GetAlives()) {
						if (CanAffectAlly (skill, ally)) {
								ally.SkillCountDown (skill.amount);
						}
				}
		}

		private static void AttackCountUp (Skill skill)
		{
				// Enemies are matched by enemyRange, not allyRange.
				foreach (EnemyModel enemy in enemyGroup.GetAlives()) {
						if (CanAffectEnemy (skill, enemy)) {
								enemy.AddCount (skill.amount);
						}
				}
		}

		private static void Raise (Skill skill)
		{
				for (int i = 0; i < allyGroup.Count(); i++) {
						AllyModel ally = allyGroup.Get (i);
						// maxHp 0 marks an empty slot.
						if (ally.maxHp == 0) {
								continue;
						}
						if (ally.raised) {
								continue;
						}
            if(!ally.IsAlive()) {
							if (CanAffectAlly (skill, ally)) {
                    // Only tagged allies are flagged as raised; the others stay eligible for later
                    // raise skills.
                    if(ally.isTag) {
                        ally.raised = true;
                    }
										ally.Recovery (skill.amount);
								}
						}

				}
		}

		private static void Heel (Skill skill)
		{
				// Only living allies are healed; Raise handles the dead.
				List<AllyModel> allies = allyGroup.GetAlives ();
				for (int i = 0; i < allies.Count; i++) {
						AllyModel ally = allies [i];
						if (CanAffectAlly (skill, ally)) {
								ally.Heel (skill.amount);
						}
				}
		}

		/// <summary>
		/// Starts at 1 and adds amount - 1 for each matching skill. Leader and helper skills match
		/// id 8, listed skills id 2. Example: a leader amount of 2 and one listed amount of 3 give
		/// 1 + 1 + 2 = 4.
		/// </summary>
		public static int GetAllTimes (AllyModel ally)
		{
				int times = 1;
				if (leaderSkill != null && leaderSkill.id == 8 && CanAffectAlly (leaderSkill, ally)) {
						times = times + leaderSkill.amount - 1;
				}
				if (helperSkill != null && helperSkill.id == 8 && CanAffectAlly (helperSkill, ally)) {
						times = times + helperSkill.amount - 1;
				}
				foreach (Skill skill in normalSkillList) {
						if (skill.id == 2 && CanAffectAlly (skill, ally)) {
								times = times + skill.amount - 1;
						}
				}
				return times;
		}

		/// <summary>
		/// Leader and helper skills match id 9 and listed skills id 3. The first match that affects
		/// the ally returns true.
		/// </summary>
		public static bool IsAllAttack (AllyModel ally)
		{
				if (leaderSkill != null && leaderSkill.id == 9 && CanAffectAlly (leaderSkill, ally)) {
						return true;
				}
				if (helperSkill != null && helperSkill.id == 9 && CanAffectAlly (helperSkill, ally)) {
						return true;
				}
				foreach (Skill skill in normalSkillList) {
						if (skill.id == 3 && CanAffectAlly (skill, ally)) {
								return true;
						}
				}

				return false;
		}

		public static void NextTurn ()
		{
				// Walks backwards so that Remove on the current item does not shift entries still
				// to be visited.
				for (int i = normalSkillList.Count; i > 0; i--) {
						Skill skill = normalSkillList [i - 1];
						skill.leftTime--;
						if (skill.leftTime == 0) {
								normalSkillList.Remove (skill);
								foreach (AllyModel ally in allyGroup.GetAll()) {
										ally.Remove (skill);
								}
						}
				}

				// Every ally re-checks its attribute once per turn, after expired skills have been
				// removed.
				foreach (AllyModel ally in allyGroup.GetAll()) {
						ally.CheckAttribute ();
				}
		}

		public static bool HasTmpAttribute (AllyModel ally)
		{
				foreach (Skill skill in SkillManager.normalSkillList) {
						// Checks the original attribute, so a temporary change cannot make or
						// break the match.
						if (skill.id == 7 && CanAffectAlly (skill, ally, true)) {
								return true;
						}
				}

				return false;
		}

    /// <summary>
    /// Returns the last matching card-on-hand id, since each later match overwrites the earlier
    /// one, or 0 when nothing matches. A leader or helper skill with id 7 selects leaderId. A
    /// listed id 10 skill selects its own card (allyRange 5) or the leader (allyRange 6), and a
    /// listed id 4 skill selects its own card. An enemyRange of 1 to 3 must equal the given
    /// attribute, while 0 and 4 match any attribute (0 does not apply for id 4).
    /// </summary>
    public static int GetTargetCardOnHandId(EnumAttribute attribute) {
            int targetCardOnHandId = 0;
            if(SkillManager.leaderSkill != null && SkillManager.leaderSkill.id == 7) {
              targetCardOnHandId = leaderId;
            }
            if(SkillManager.helperSkill != null && SkillManager.helperSkill.id == 7) {
              targetCardOnHandId = leaderId;
            }
            foreach (Skill skill in SkillManager.normalSkillList) {
                    if (skill.id == 10) {
                            switch (skill.allyRange) {
                                    case 5:
                                            switch (skill.enemyRange) {
                                                    case 1:
                                                    case 2:
                                                    case 3:
                                                            if (skill.enemyRange == (int)attribute) {
                                                                    targetCardOnHandId = skill.cardOnHandId;
                                                            }
                                                            break;
                                                    case 0:
                                                    case 4:
                                                            targetCardOnHandId = skill.cardOnHandId;
                                                            break;
                                                    default:
                                                            Debug.LogError ("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                                                            break;
                                            }
                                            break;
                                    case 6:
                                            switch (skill.enemyRange) {
                                                    case 1:
                                                    case 2:
                                                    case 3:
                                                            if (skill.enemyRange == (int)attribute) {
                                                                    targetCardOnHandId = leaderId;
                                                            }
                                                            break;
                                                    case 0:
                                                    case 4:
                                                            targetCardOnHandId = leaderId;
                                                            break;
                                                    default:
                                                            Debug.LogError ("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                                                            break;
                                            }
                                            break;
                                    default:
                                            Debug.LogError ("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                                            break;
                            }
                    }

                    if (skill.id == 4) {
                            if (skill.allyRange == 5) {
                                    switch (skill.enemyRange) {
                                            case 1:
                                            case 2:
                                            case 3:
                                                    if (skill.enemyRange == (int)attribute) {
                                                            targetCardOnHandId = skill.cardOnHandId;
                                                    }
                                                    break;
                                            case 4:
                                                    targetCardOnHandId = skill.cardOnHandId;
                                                    break;
                                            default:
                                                    Debug.LogError ("not found allyRange;" + skill.detailId + " skill.allyRange:" + skill.allyRange);
                                                    break;
                                    }
                            }
                    }
            }

            return targetCardOnHandId;
    }

		/// <summary>
		/// Multiplicative: a leader amount of 20 gives 1.2, and adding a helper amount of 10 gives
		/// 1.2 * 1.1 = 1.32.
		/// </summary>
		public static float GetGoldAjust ()
		{
				float ajust = 1f;
				if (SkillManager.leaderSkill != null && SkillManager.leaderSkill.id == 5) {
						ajust = ajust * (100 + leaderSkill.amount) / 100;
				}

				if (SkillManager.helperSkill != null && SkillManager.helperSkill.id == 5) {
						ajust = ajust * (100 + helperSkill.amount) / 100;
				}
				return ajust;
		}

		/// <summary>
		/// Same scheme as GetGoldAjust, but leader and helper skills match id 6.
		/// </summary>
		public static float GetExAjust ()
		{
				float ajust = 1f;
				if (SkillManager.leaderSkill != null && SkillManager.leaderSkill.id == 6) {
						ajust = ajust * (100 + leaderSkill.amount) / 100;
				}

				if (SkillManager.helperSkill != null && SkillManager.helperSkill.id == 6) {
						ajust = ajust * (100 + helperSkill.amount) / 100;
				}
				return ajust;
		}

		/// <summary>
		/// Additive from 0: a leader amount of 5 and a helper amount of 3 give 8.
		/// </summary>
		public static float GetCardGetAdjust ()
		{
				float ajust = 0;
				if (SkillManager.leaderSkill != null && SkillManager.leaderSkill.id == 4) {
						ajust = ajust + leaderSkill.amount;
				}

				if (SkillManager.helperSkill != null && SkillManager.helperSkill.id == 4) {
						ajust = ajust + helperSkill.amount;
				}
				return ajust;
		}

		/// <summary>
		/// Each matching skill multiplies by 2 minus its damage factor. Amount 30 affecting both
		/// sides gives 2 - 1.3 = 0.7, and an unaffected pair gives 1. Amounts over 100 make the
		/// factor negative. Leader and helper skills match id 3, listed skills ids 4 and 10.
		/// </summary>
		public static float GetShieldAjust (AllyModel target, CharactorBaseModel attacker)
		{
				float ajust = 1f;
				if (SkillManager.leaderSkill != null && SkillManager.leaderSkill.id == 3) {
						ajust = ajust * (2 - GetTimesByAlly (leaderSkill, target, attacker));
				}

				if (SkillManager.helperSkill != null && SkillManager.helperSkill.id == 3) {
						ajust = ajust * (2 - GetTimesByAlly (helperSkill, target, attacker));
				}

				foreach (Skill skill in SkillManager.normalSkillList) {
						if (skill.id == 4) {
								ajust = ajust * (2 - GetTimesByAlly (skill, target, attacker));
						}
            if (skill.id == 10) {
                ajust = ajust * (2 - GetTimesByAlly (skill, target, attacker));
            }
				}

				return ajust;
		}


		/// <summary>
		/// Leader and helper skills match id 2 and listed skills id 1. Each affecting skill
		/// multiplies by (100 + amount) / 100, so amount 50 gives 1.5.
		/// </summary>
		public static float GetDamageAjust (AllyModel attacker, CharactorBaseModel target)
		{
				float ajust = 1f;
				if (SkillManager.leaderSkill != null && SkillManager.leaderSkill.id == 2) {
						ajust = ajust * GetTimesByAlly (leaderSkill, attacker, target);
				}
				if (SkillManager.helperSkill != null && SkillManager.helperSkill.id == 2) {
						ajust = ajust * GetTimesByAlly (helperSkill, attacker, target);
				}

				foreach (Skill skill in SkillManager.normalSkillList) {
						if (skill.id == 1) {
								ajust = ajust * GetTimesByAlly (skill, attacker, target);
						}
				}

				return ajust;
		}

		/// <summary>
		/// for アタッカー、の場合だけ.
		/// ally:味方キャラ
		/// target:敵
		/// </summary>
		private static float GetTimesByAlly (Skill skill, AllyModel ally, CharactorBaseModel target)
		{
				// Both the ally side and the target side must match for the factor to apply.
				if (CanAffectAlly (skill, ally)) {
						return GetTimesByEnemy (skill, target);
				} else {
						return 1f;
				}
		}

		/// <summary>
		/// for アタッカー、シールドどちらの場合もあるので、
		/// 敵から見て計算する
		/// </summary>
		private static float GetTimesByEnemy (Skill skill, CharactorBaseModel target)
		{
				if (CanAffectEnemy (skill, target)) {
						return (100f + skill.amount) / 100f;
				} else {
						return 1f;
				}
		}


		/// <summary>
		/// Reads leaderSkill and helperSkill, so HP is only scaled once AddLeaderSkill has run, and
		/// a second call scales it again. Integer math truncates: maxHp 105 with amount 10 gives
		/// 11550 / 100 = 115. Current HP is reset to the new maximum.
		/// </summary>
		public static void UpdateHp (AllyModel model)
		{
				if (leaderSkill != null) {
						int id = leaderSkill.id;
						if (id == 1 && CanAffectAlly (leaderSkill, model)) {
								model.maxHp = model.maxHp * (100 + leaderSkill.amount) / 100;
								model.nowHp = model.maxHp;
						}
				}

				if (helperSkill != null) {
						int id = helperSkill.id;
						if (id == 1 && CanAffectAlly (helperSkill, model)) {
								model.maxHp = model.maxHp * (100 + helperSkill.amount) / 100;
								model.nowHp = model.maxHp;
						}
				}

				model.nowDamageHp = model.nowHp;
		}

		public static Skill BuildLeaderSkill (Card card, int cardOnHandId)
		{
				// A null card or an lsId of 0 means no skill. time and leftTime stay 0 because
				// leader skills are never aged.
				if (card == null) {
						return null;
				}
				if (card.lsId == 0) {
						return null;
				}

				Skill skill = new Skill () {
						id = card.lsId,
						detailId = card.lsDetailId,
						allyRange = card.lsAllyRange,
						enemyRange = card.lsEnemyRange,
						amountType = card.lsAmountType,
						amount = card.lsAmount,
						cardOnHandId = cardOnHandId
				};
				return skill;
		}

		/// <summary>
		/// Unlike BuildLeaderSkill, the card must not be null. On a null return here
		/// AddNormalSkill does nothing.
		/// </summary>
		public static Skill BuildNormalSkill (Card card, int cardOnHandId)
		{
				if (card.nsId == 0) {
						return null;
				}
				// leftTime starts equal to time so that NextTurn can count it down.
				Skill skill = new Skill () {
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

		public static bool CanAffectAlly (Skill skill, AllyModel target, bool needOriginalAttribute = false)
		{
				// Empty slots (maxHp 0) are never affected.
				if (target.maxHp == 0) {
						return false;
				}

				// Ranges: 1 to 3 by attribute inclusion, 4 for all, 5 for the owning card, 6 for
				// the leader, 7 for exact FireWaterWind. Any other value, including 0, logs and
				// returns false. needOriginalAttribute compares originalAttribute instead of the
				// current attribute.
				if (skill.allyRange >= 1 && skill.allyRange <= 3) {
						if (needOriginalAttribute) {
								if (WarLogic.IsIncludeAttribute (target.originalAttribute, skill.allyRange)) {
										return true;
								}
						} else {
								if (WarLogic.IsIncludeAttribute (target.attribute, skill.allyRange)) {
										return true;
								}
						}
				} else if (skill.allyRange == 4) {
						return true;
				} else if (skill.allyRange == 5) {
						if (target.cardOnHandId == skill.cardOnHandId) {
								return true;
						}
				} else if (skill.allyRange == 6) {
						if (target.cardOnHandId == leaderId) {
								return true;
						}
				} else if (skill.allyRange == 7) {
						if (needOriginalAttribute) {
								if (target.originalAttribute == EnumAttribute.FireWaterWind) {
										return true;
								}
						} else {
								if (target.attribute == EnumAttribute.FireWaterWind) {
										return true;
								}
						}
				} else {
						Debug.LogError ("error" + skill.allyRange);
				}
				return false;
		}

		public static bool CanAffectEnemy (Skill skill, CharactorBaseModel target)
		{
				// Values 1 to 3 match by attribute inclusion, and 0 and 4 hit every enemy. Other
				// values log and return false.
				if (skill.enemyRange >= 1 && skill.enemyRange <= 3) {
						if (WarLogic.IsIncludeAttribute (target.attribute, skill.enemyRange)) {
								return true;
						}

				} else if (skill.enemyRange == 0 || skill.enemyRange == 4) {
						return true;
				} else {
						Debug.LogError ("error");
				}
				return false;
		}

		public static int GetNowAttribute (AllyModel ally)
		{
				// The last matching id 7 listed skill wins, and its enemyRange becomes the
				// attribute.
				int now = (int)ally.originalAttribute;
				foreach (Skill skill in SkillManager.normalSkillList) {
						if (skill.id == 7 && CanAffectAlly (skill, ally, true)) {
								now = skill.enemyRange;
						}
				}

				return now;
		}
}
