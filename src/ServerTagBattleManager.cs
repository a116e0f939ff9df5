/*
 * Runs a server-side tag battle between several players' ally lineups and a sequence of enemy
 * waves. It keeps each player's active ally slot and the current wave index as shared state. Init
 * must run first: it sorts the players, builds each lineup with a trailing zero-HP placeholder
 * ally, and pushes the active allies and wave into SkillManager. Each turn, queued skill requests
 * are fired at the matching phase hook, and allies and enemies attack, both changing HP in place
 * and returning TagAttackModel records. HasMoreEnemy, IsGameOver and HasMoreAlly then advance
 * waves and slots, and IsGameOver re-syncs SkillManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ServerTagBattleManager {

	public const int PLAYER_AJUST = 100000;
	/// <summary>
	/// Waves in battle order; enemyPlace indexes the current one and can equal Count once the last
	/// wave is cleared.
	/// </summary>
	private List<EnemyGroup> enemyList;
	/// <summary>
	/// Keyed by the Photon player ID as a string; each lineup ends with the zero-maxHp placeholder
	/// added in Init.
	/// </summary>
	private Dictionary<string, AllyGroup> allyGroupList;
	/// <summary>
	/// Index of each player's active ally in their lineup; HasMoreAlly moves it forward and
	/// FireSkillAfterEnemyAttack can step it back.
	/// </summary>
	private Dictionary<string, int> allyPlaceDic;
	public int enemyPlace;
	/// <summary>
	/// Players whose normal skill is requested but not yet fired; the FireSkill hooks move fired
	/// entries into usedSkillSet.
	/// </summary>
	private HashSet<string> skillSet = new HashSet<string>();
	private HashSet<string> usedSkillSet = new HashSet<string>();
	/// <summary>
	/// One flag per wave index, set once a card drop is granted on that wave, so each wave yields
	/// at most one drop.
	/// </summary>
	private Dictionary<int, bool> getCardDicOfEnemyPlace;
	/// <summary>
	/// Selects the damage multiplier in GetAllyAttack; the initial 0 falls into the default branch
	/// and leaves damage unscaled.
	/// </summary>
	public int englishLevel = 0;
	public string masterId;
	private Dictionary<string, TagPlayerModel> team;

	public ServerTagBattleManager() {
	}
	public void SetSkill(string playerId) {
		skillSet.Add(playerId);
	}
	public bool CheckCountDownSkill(string playerId){
		// Fires at once for nsId 8 only, outside the phase hooks, and leaves skillSet and
		// usedSkillSet untouched.
		AllyModel ally = allyGroupList[playerId].Get(allyPlaceDic[playerId]);
		if(ally.card.nsId == 8){
			SkillManager.AddNormalSkill(ally.card, ally.cardOnHandId);
			ally.nsCount = AllyModel.NSCOUNT_USED;
			return true;
		}
		return false;
	}
	public void SetEnglishLevel(int englishLevel) {
		this.englishLevel = englishLevel;
	}

	public void RemoveSkill(string playerId) {
		skillSet.Remove(playerId);
	}
	public HashSet<string> GetSkillSet() {
		return this.usedSkillSet;
	}
	public void ClearUsedSkillSet() {
		usedSkillSet.Clear ();
	}

	/// <summary>
	/// Reports each player's active ally nsCount, which reads NSCOUNT_USED after its skill has
	/// fired.
	/// </summary>
	public Dictionary<string, int> GetAllyCount() {
		Dictionary<string, int> countByPlayerId = new Dictionary<string, int>();
		foreach (string playerId in allyGroupList.Keys) {
			countByPlayerId.Add(playerId, allyGroupList[playerId].Get(allyPlaceDic[playerId]).nsCount);
		}
		return countByPlayerId;
	}


	/// <summary>
	/// Pushes the current front line into SkillManager: every player's active ally as one combined
	/// group, the master client's ally as leader, and the current wave unless all waves are
	/// cleared. Re-run it whenever slots or enemyPlace change.
	/// </summary>
	private void SetAllyEnemy() {
		AllyGroup allyGroup = new AllyGroup();
		foreach (string playerId in allyGroupList.Keys) {
			AllyModel ally = allyGroupList[playerId].Get(allyPlaceDic[playerId]);
			allyGroup.list.Add(ally);
			if (playerId == masterId) {
				SkillManager.SetLeaderId(ally.cardOnHandId);
			}
		}
		SkillManager.SetAllyGroup(allyGroup);
		
		if (enemyPlace < enemyList.Count) {
			EnemyGroup enemys = enemyList [enemyPlace];
			SkillManager.SetEnemyGroup (enemys);
		}
	}

	public Dictionary<int, int> GetEnemyCount() {
		Dictionary<int, int> countByEnemyId = new Dictionary<int, int>();
		EnemyGroup enemyGroup;
		// 全滅時は0が使われている模様
		if (enemyPlace == enemyList.Count) {
			enemyGroup = enemyList[enemyPlace-1];
		} else {
			enemyGroup = enemyList[enemyPlace];
		}
		for (int i = 0; i < enemyGroup.Count (); i++) {
			// Keys are enemy positions in the wave; values are each enemy's remaining count before
			// it acts.
			countByEnemyId.Add(i, enemyGroup.Get(i).count);
		}
		return countByEnemyId;
	}
	
	public Dictionary<string, int> GetAllyPlaceDic() {
		return allyPlaceDic;
	}
	public int GetEnemyPlace() {
		return enemyPlace;
	}
	
	public void SetTarget(string playerId, int enemyId) {
		allyGroupList[playerId].Get(allyPlaceDic[playerId]).targetEnemy = enemyId;
	}
	
	//全滅で、まだステージ残ってる
	public bool HasMoreEnemy() {
		// Advances at most one wave per call, and only past a wiped-out wave; with 2 waves, a
		// wiped wave 1 moves enemyPlace to 2 and returns false.
		if (enemyPlace < enemyList.Count && enemyList [enemyPlace].IsWipeout ()) {
			enemyPlace++;
		}
		if (enemyPlace < enemyList.Count) {
			return true;
		}		
		return false;
	}
	
	public void CountDownAlly(string playerId) {
		AllyGroup allyGroup = allyGroupList [playerId];
		allyGroup.CoundDownAll (1);
	}
	
	public bool IsGameOver() {
		// Stays true only if no player has a usable ally. HasMoreAlly runs for every player with
		// no early exit, so dead active allies are replaced here as a side effect.
		bool better = true;
		foreach (string playerId in allyGroupList.Keys) {
			if(HasMoreAlly(playerId)) {
				better = false;
				AllyModel ally = allyGroupList[playerId].Get(allyPlaceDic[playerId]);
				// Resets the spent skill counter of the active ally through InitCount.
				if(ally != null && ally.nsCount == AllyModel.NSCOUNT_USED){
					ally.InitCount();
				}
			}
		}
		// Re-syncs SkillManager with any allies that HasMoreAlly just swapped in.
		SetAllyEnemy ();
		return better;
	}
	public bool IsWipeout () {
		// Indexes enemyList directly, so callers must keep enemyPlace below Count.
		if (enemyList [enemyPlace].IsWipeout ()) {
			return true;
		} else {
			return false;
		}
	}
	
	public bool HasMoreAlly(string playerId) {
		// The placeholder at the end of each lineup has maxHp 0, so reaching it means the player
		// has no allies left.
		if (allyGroupList[playerId].Get(allyPlaceDic[playerId]).maxHp == 0) {
			return false;
		}
		// A dead active ally is replaced by the next slot, moving only one slot per call.
		if (!allyGroupList[playerId].Get(allyPlaceDic[playerId]).IsAlive()) {
			int oldplace = allyPlaceDic[playerId];
			allyPlaceDic[playerId]++;
			int nowplace = allyPlaceDic[playerId];
			// 次に出てきたキャラがスキル使用モーションを変えていたとき、戻す処理。
			if(skillSet.Contains(playerId)){
				skillSet.Remove(playerId);
			}
			// 死んだ仲間の属性に変化していたなら、次の仲間へコピーする処理。
			if(allyGroupList[playerId].Get(oldplace).usingTmpAttribute){
				allyGroupList[playerId].Get(nowplace).ChangeAttribute (SkillManager.GetNowAttribute(allyGroupList[playerId].Get(oldplace)));
			}
		}
		// Rechecked after a possible advance, so landing on the placeholder returns false.
		if (allyGroupList[playerId].Get(allyPlaceDic[playerId]).maxHp != 0) {
			return true;
		}
		return false;
	}

	public void Init(List<EnemyGroup> enemyList, PhotonPlayer[] playerArray, Dictionary<string, TagPlayerModel> team) {
		this.team = team;
		enemyPlace = 0;
		// Stored as a string to match the allyGroupList keys; SetAllyEnemy uses it to pick the
		// leader.
		masterId = PhotonNetwork.masterClient.ID.ToString();

		this.enemyList = enemyList;
		//ここでPlayerId順にソートするとPersonIdTagModel.sortedAryと一致する。
		Array.Sort(playerArray, delegate(PhotonPlayer x, PhotonPlayer y) {
			return x.ID - y.ID;
		});
		allyGroupList = new Dictionary<string,AllyGroup>();
		allyPlaceDic = new Dictionary<string, int>();
		//ドロップ制限設定
		getCardDicOfEnemyPlace = new Dictionary<int, bool>();
		// Every wave starts with no drop granted.
		for (int i = 0; i < enemyList.Count; ++i) {
			getCardDicOfEnemyPlace.Add (i, false);
		}
		
		for (int i = 0; i < playerArray.Length; i++) {
			// Each lineup is built from that player's Photon custom properties.
			TagPlayerModel player = new TagPlayerModel (playerArray[i].ID, playerArray[i].customProperties, false);
			AllyGroup senders = player.CreateAllyGroup();
			
			//servant battle
			AllyModel allymodel = new AllyModel(new CardOnHand(394, 1, 0));
			allymodel.attribute = EnumAttribute.FireWaterWind;
			allymodel.str = 2000;
			allymodel.maxHp = 0;
			allymodel.nowHp = 0;
			allymodel.isTag = true;
			senders.list.Add(allymodel);

			allyGroupList.Add (playerArray[i].ID.ToString(), senders);
			allyPlaceDic.Add (playerArray[i].ID.ToString(), 0);
		}
		
		// Publishes the first wave and each player's first ally to SkillManager.
		SetAllyEnemy ();
	}
	
	/// <summary>
	/// Phase hook for nsId 7 and 5. Each FireSkill hook fires matching queued skills, marks them
	/// NSCOUNT_USED, then moves them from skillSet to usedSkillSet.
	/// </summary>
	public void FireSkillBeforeAttackSkill() {
		if (skillSet.Count == 0) {
			return;
		}
		// Removals are applied after the loop because a HashSet cannot be modified while it is
		// being enumerated.
		List<string> removes = new List<string> ();
		foreach (string playerId in skillSet) {
			AllyModel ally = allyGroupList [playerId].Get (allyPlaceDic [playerId]);
			if (ally.card.nsId == 7 || ally.card.nsId == 5) {
				SkillManager.AddNormalSkill (ally.card, ally.cardOnHandId);
				ally.nsCount = AllyModel.NSCOUNT_USED;
				removes.Add (playerId);
			}
		}
		foreach (string playerId in removes) {
			skillSet.Remove (playerId);
			usedSkillSet.Add(playerId);
		}
	}
	
	/// <summary>
	/// Same pattern for nsId 1, 2 and 3; requests with other ids stay queued for the other hooks.
	/// </summary>
	public void FireSkillBeforeAttack() {
		if (skillSet.Count == 0) {
			return;
		}
		List<string> removes = new List<string> ();
		foreach (string playerId in skillSet) {
			AllyModel ally = allyGroupList [playerId].Get (allyPlaceDic [playerId]);
			if (ally.card.nsId == 1
			    || ally.card.nsId == 2
			    || ally.card.nsId == 3) {
				SkillManager.AddNormalSkill(ally.card, ally.cardOnHandId);
				ally.nsCount = AllyModel.NSCOUNT_USED;
				removes.Add (playerId);
			}
		}
		foreach (string playerId in removes) {
			skillSet.Remove (playerId);
			this.usedSkillSet.Add(playerId);
		}
	}
	/// <summary>
	/// Same pattern for nsId 10, 9 and 4.
	/// </summary>
	public void FireSkillBeforeEnemyAttack(){
		if (skillSet.Count == 0) {
			return;
		}
		List<string> removes = new List<string> ();
		foreach (string playerId in skillSet) {
			AllyModel ally = allyGroupList [playerId].Get (allyPlaceDic [playerId]);
			if (ally.card.nsId == 10
			    || ally.card.nsId == 9
			    || ally.card.nsId == 4) {
				SkillManager.AddNormalSkill(ally.card, ally.cardOnHandId);
				ally.nsCount = AllyModel.NSCOUNT_USED;
				removes.Add (playerId);
			}
		}
		foreach (string playerId in removes) {
			skillSet.Remove (playerId);
			usedSkillSet.Add(playerId);
		}
		
	}
	public void FireSkillAfterEnemyAttack(){
		if (skillSet.Count == 0) {
			return;
		}
		List<string> removes = new List<string> ();
		// Combined active allies, used only to test whether anyone is down; this local name hides
		// the team field.
		AllyGroup team = new AllyGroup();
		foreach (string playerId in allyGroupList.Keys){
			AllyModel ally = allyGroupList[playerId].Get(allyPlaceDic[playerId]);
			team.list.Add(ally);
		}
		// スキル発動
		foreach (string playerId in skillSet) {
			AllyModel ally = allyGroupList [playerId].Get (allyPlaceDic [playerId]);
			// Only nsId 6 fires here, and only when at least one active ally is not alive.
			if (ally.card.nsId == 6 && team.GetAlives().Count < team.Count()) {
				Skill skill = SkillManager.BuildNormalSkill(ally.card, ally.cardOnHandId);
				
				bool has_effective_member = false;
				// 発動可能かチェック
				foreach (string targetPlayerId in allyGroupList.Keys){
					AllyModel target = allyGroupList [targetPlayerId].Get (allyPlaceDic [targetPlayerId]);
					// A candidate is an active ally at 0 HP that has not already been raised.
					if (target.nowHp == 0 && !target.raised) {
						// 出撃中のアライメンバーなら、対象になるか
						if (target.maxHp != 0) {
							if(SkillManager.CanAffectAlly (skill, target, false)) {
								has_effective_member = true;
							}
						// まだ出撃してないメンバーなら、さかのぼって対象になるか
						} else {
							// The active slot is the placeholder, so the previous, dead ally is
							// tested instead. If it qualifies, the slot steps back so that ally
							// becomes active again; for example, placeholder slot 3 becomes slot
							// 2.
							AllyModel prevTarget = allyGroupList [targetPlayerId].Get (allyPlaceDic [targetPlayerId]-1);
							if(!prevTarget.raised && SkillManager.CanAffectAlly (skill, prevTarget, false)) {
								allyPlaceDic[targetPlayerId]--;
								has_effective_member = true;
							}

						}
					}
				}
				// If nobody qualifies, the request stays in skillSet for a later turn.
				if(has_effective_member){
					// Runs before the skill is added so SkillManager sees any stepped-back allies.
					SetAllyEnemy ();	// 次のメンバーの出撃
					SkillManager.AddNormalSkill(ally.card, ally.cardOnHandId);
					ally.nsCount = AllyModel.NSCOUNT_USED;
					removes.Add (playerId);
				}
			}
		}
		foreach (string playerId in removes) {
			skillSet.Remove (playerId);
			usedSkillSet.Add(playerId);
		}
	}
	
	/// <summary>
	/// Produces one record per hit. Each of the times passes hits every living enemy for an
	/// all-attack, or one chosen target otherwise; 2 passes against 3 living enemies give 6
	/// records. GetAlives is re-read each pass, so enemies killed earlier drop out.
	/// </summary>
	public List<TagAttackModel> AttackEnemy(string playerId, bool isSpeedy) {
		List<TagAttackModel> attacks = new List<TagAttackModel>();
		AllyGroup allyGroup = allyGroupList [playerId];
		AllyModel allyModel = allyGroup.Get (allyPlaceDic [playerId]);
		
		bool isAllAttack = SkillManager.IsAllAttack(allyModel);
		int times = SkillManager.GetAllTimes(allyModel);
		for (int i = 0; i < times; i++) {
			if (isAllAttack) {
				foreach (EnemyModel enemy in enemyList[enemyPlace].GetAlives()) {
					// team must hold an entry for playerId, since its selfMode is read directly.
					attacks.Add(GetAllyAttack(allyModel, enemy, playerId, isSpeedy, team[playerId].selfMode));
				}
			} else {
				EnemyModel target = WarLogic.ChooseTarget(enemyList[enemyPlace], allyModel);
				if(target != null){
					attacks.Add(GetAllyAttack(allyModel, target, playerId, isSpeedy, team[playerId].selfMode));
				}
			}
		}
		return attacks;
	}
	
	private TagAttackModel GetAllyAttack(AllyModel allyModel, EnemyModel target, string playerId, bool isSpeedy, bool selfMode) {
		float damege = WarLogic.CaluculateAllyDamege(target, allyModel, isSpeedy);
		// Levels 2 to 7 scale damage from 1.1 to 1.6 and level 8 by 1.99. For example, base 100 at
		// level 3 with selfMode gives 100 * 1.2 * 1.2 = 144.
		switch (englishLevel) {
			case 1:
				break;
			case 2:
				damege *= 1.1f;
				break;
			case 3:
				damege *= 1.2f;
				break;
			case 4:
				damege *= 1.3f;
				break;
			case 5:
				damege *= 1.4f;
				break;
			case 6:
				damege *= 1.5f;
				break;
			case 7:
				damege *= 1.6f;
				break;
			case 8:
				damege *= 1.99f;
				break;
			default:
				Debug.Log("Error!" + englishLevel);
				break;
		}
		if (selfMode) {
			damege *= 1.2f;
		}
		int cardOnHandId = 0;
		// The test is strictly greater, so damage equal to nowHp takes the else branch: HP falls
		// to 0 with no drop roll.
		if (damege > target.nowHp) {
			target.nowHp = 0;
			// A drop is rolled on each kill until one succeeds on this wave; after that, kills on
			// the same wave give no drop.
			if (!getCardDicOfEnemyPlace [enemyPlace]) {
				cardOnHandId = GetDropCard (target);
				if (cardOnHandId != 0) {
					getCardDicOfEnemyPlace [enemyPlace] = true;
				}
			}
		} else {
			target.nowHp -= damege;
		}
		// enemyId is the target's index in the current wave, leftHp its HP after this hit, and
		// getCardId is 0 when nothing dropped.
		return new TagAttackModel(){
			playerId = playerId,
			enemyId = this.enemyList [enemyPlace].IndexOf (target),
			damage = damege,
			leftHp = target.nowHp,
			attribute = (int)allyModel.attribute,
			getCardId = cardOnHandId
		};
	}
	
	private int GetDropCard(EnemyModel target) {
		// A probability of -1 disables drops for that enemy.
		if (target.probability == -1) {
			return 0;
		}
		float probability = target.probability;
		// On success the card's id is returned, so 0 doubles as no drop.
		bool getSecretCard = IxdaLixUtil.Encount (probability);
		if (getSecretCard) {
			int getCardId = target.card.id;
			return getCardId;
		}
		return 0;
	}

	/// <summary>
	/// Each living enemy of the current wave counts down; only those reaching 0 act in this call,
	/// and RefreshCount restarts their counter.
	/// </summary>
	public List<TagAttackModel> AttackAlly() {
		List<TagAttackModel> attacks = new List<TagAttackModel>();
		AllyGroup allyGroup = new AllyGroup ();
		// Maps each active ally back to its owner so every record carries the player ID.
		Dictionary<AllyModel, string> allyPlayer = new Dictionary<AllyModel, string>();
		foreach (string playerId in allyGroupList.Keys) {
			AllyModel ally = allyGroupList[playerId].Get(allyPlaceDic[playerId]);
			allyGroup.list.Add(ally);
			allyPlayer.Add(ally, playerId);
		}
		foreach(EnemyModel enemy in enemyList[enemyPlace].list){
			if(!enemy.IsAlive()){
				continue;
			}
			enemy.count--;
			if (enemy.count > 0) {//次回行動カウント
				continue;
			}
			enemy.RefreshCount ();
			int type = enemy.card.attackType;
			bool isAll = false;
			int times = 1;
			// attackType 1 to 3 gives that many single hits and 9 hits every player once; any
			// other value logs an error and falls back to one single hit.
			switch(type){
			case 1:
			case 2:
			case 3:
				times = type;
				break;
			case 9:
				isAll = true;
				break;
			default:
				Debug.LogError("attacktype is not found :" + type);
				break;
			}
			
			// A nonzero id from SkillManager forces the enemy onto the active, living ally holding
			// that card; otherwise targeting is normal.
			int targetCardOnHandId = SkillManager.GetTargetCardOnHandId(enemy.attribute);
			AllyModel targetAlly = null;
			if (targetCardOnHandId != 0) {
				foreach (string playerId in allyGroupList.Keys) {
					if (allyGroupList[playerId].Get(allyPlaceDic[playerId]).cardOnHandId == targetCardOnHandId) {
						targetAlly = allyGroupList[playerId].Get(allyPlaceDic[playerId]);
						if (!targetAlly.IsAlive()) {
							targetAlly = null;
						}
					}
				}
			}
			
			for (int i = 0; i < times; i++) {
				if (isAll) {
					foreach (string playerId in allyGroupList.Keys) {
						AllyModel ally;
						// With a forced target, an all-attack hits that one ally once per player
						// instead of each player's ally.
						if (targetAlly != null) {
							ally = targetAlly;
						} else {
							ally = allyGroupList[playerId].Get(allyPlaceDic[playerId]);
						}
						if (ally.IsAlive()) {
							attacks.Add (this.GetEnemyAttack(enemy, ally, allyPlayer[ally]));
						}
					}
				} else {
					if (targetAlly != null) {
						if (targetAlly.IsAlive()) {
							attacks.Add (this.GetEnemyAttack(enemy, targetAlly, allyPlayer[targetAlly]));
						}
					} else {
						// ChooseTarget gets the combined group, and the cast back to AllyModel
						// lets allyPlayer find the owner.
						CharactorBaseModel target = WarLogic.ChooseTarget (allyGroup, enemy);
						if (target != null) {
							attacks.Add (this.GetEnemyAttack(enemy, (AllyModel)target, allyPlayer[(AllyModel)target]));
						}
					}
				}
			}
		}
		return attacks;
	}
	
	private TagAttackModel GetEnemyAttack(EnemyModel attacker, AllyModel target, string playerId) {
		TagAttackModel attack = new TagAttackModel ();
		attack.playerId = playerId;
		attack.enemyId = enemyList[enemyPlace].IndexOf (attacker);
		// Damage is cut to an int before it is applied, and HP is clamped at 0 as in ally attacks.
		int damage = (int)WarLogic.CaluculateAllyDamege (target, attacker, false);
		if (damage > target.nowHp) {
			target.nowHp = 0;
		} else {
			target.nowHp -= damage;
		}
		attack.damage = damage;
		attack.leftHp = target.nowHp;
		attack.attribute = (int)attacker.attribute;
		return attack;
	}
}
