using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タグ戦転送ゲート 攻撃パート: plays back one turn as the server worked it out
/// (TGEventResultModel), then returns to the quiz or ends the battle.
/// </summary>
public partial class ScreenTGEventBattleController
{
	private IEnumerator AllyAtack(TGEventResultModel result)
	{
		inAnim = true;
		// 攻撃: attacker and target are player ids of either team; leftHp is what the server left.
		int delayCount = 0;
		foreach (TagAttackModel attack in result.attackList)
		{
			string targetId = attack.enemyId.ToString();
			GameObject attackerAnchor = playerIdDic.ContainsKey(attack.playerId) ? playerIdDic[attack.playerId].effectAttacBeforeAnchor : enemyIdDic[attack.playerId].effectAttacBeforeAnchor;
			AllyModel target = playerIdDic.ContainsKey(targetId) ? playerIdDic[targetId].ally : enemyIdDic[targetId].ally;
			target.nowHp = attack.leftHp;
			attackCounter++;
			GameObject effect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectAttack", attackerAnchor);
			StartCoroutine(effect.GetComponent<EffectAttackController>().SetTGEvent((EnumAttribute)attack.attribute, target, OnAttackFinished, attack.damage, delayCount, attack.leftHp));
			delayCount++;
		}
		while (attackCounter > 0)
		{
			yield return null;
		}
		foreach (string playerId in result.answerResultDic.Keys)
		{
			// only the cards that went forward (a right answer) come back
			if (result.answerResultDic[playerId] != (int)EnumQuizeResult.DoubleCircle && result.answerResultDic[playerId] != (int)EnumQuizeResult.Correct)
			{
				continue;
			}
			if (playerIdDic.ContainsKey(playerId))
			{
				playerIdDic[playerId].Back();
			}
			else if (enemyIdDic.ContainsKey(playerId))
			{
				enemyIdDic[playerId].Back();
			}
		}
		yield return new WaitForSeconds(1f);

		// 交代: the next card of the deck, or a ghost once the deck is used up
		Dictionary<string, int> allyPlace = isTeamA ? result.aPlaceDic : result.bPlaceDic;
		Dictionary<string, int> enemyPlace = isTeamA ? result.bPlaceDic : result.aPlaceDic;
		foreach (string playerId in allyPlace.Keys)
		{
			if (!allyPlaceDic.ContainsKey(playerId) || allyPlaceDic[playerId] == allyPlace[playerId])
			{
				continue;
			}
			if (allyPlace[playerId] < allyGroupDic[playerId].Count())
			{
				StartCoroutine(ChangeAlly(playerId, allyPlace[playerId]));
			}
			else
			{
				StartCoroutine(ChangeGhost(playerId, allyPlace[playerId]));
			}
		}
		foreach (string playerId in enemyPlace.Keys)
		{
			if (!enemyPlaceDic.ContainsKey(playerId) || enemyPlaceDic[playerId] == enemyPlace[playerId])
			{
				continue;
			}
			if (enemyPlace[playerId] < enemyGroupDic[playerId].Count())
			{
				StartCoroutine(ChangeAlly(playerId, enemyPlace[playerId]));
			}
			else
			{
				StartCoroutine(ChangeGhost(playerId, enemyPlace[playerId]));
			}
		}
		yield return new WaitForSeconds(1.5f);

		// 攻撃カウント
		Dictionary<string, int> allyCount = isTeamA ? result.aAfterCountDic : result.bAfterCountDic;
		Dictionary<string, int> enemyCount = isTeamA ? result.bAfterCountDic : result.aAfterCountDic;
		foreach (string playerId in allyCount.Keys)
		{
			if (playerIdDic.ContainsKey(playerId))
			{
				playerIdDic[playerId].ally.nsCount = allyCount[playerId];
				playerIdDic[playerId].UpdateCount();
			}
		}
		foreach (string playerId in enemyCount.Keys)
		{
			if (enemyIdDic.ContainsKey(playerId))
			{
				enemyIdDic[playerId].ally.nsCount = enemyCount[playerId];
				enemyIdDic[playerId].UpdateCount();
			}
		}
		inAnim = false;

		// ３：Ａさんが全弾撃破 ４：Ｂさんが全弾撃破 ５：引き分け
		switch (result.battleState)
		{
			case TGEventResultModel.BATTLE_STATE_A_WIN:
				BackToQuest(isTeamA ? RESULT_STATE.WIN : RESULT_STATE.LOSE);
				yield break;
			case TGEventResultModel.BATTLE_STATE_B_WIN:
				BackToQuest(isTeamA ? RESULT_STATE.LOSE : RESULT_STATE.WIN);
				yield break;
			case TGEventResultModel.BATTLE_STATE_DRAW:
				BackToQuest(RESULT_STATE.DRAE);
				yield break;
		}

		// クイズに戻る (as at the start of the battle)
		this.quizeGroupObj.ScaleXYTo(1f, 1f, 1f, null, null);
		this.enemyGroupObj.MoveXYBy(1f, 60f, 60f, null, null);
		this.enemyGroupObj.ScaleXYTo(1f, 0.8f, 0.8f, null, null);
		allyGroupObj.MoveXYBy(1f, 0f, 300f, base.gameObject, "ReadyQuize");
		yield break;
	}
}
