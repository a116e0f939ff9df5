/*
 * Plays back one tag battle turn that the server has already resolved, as a single coroutine. Ally
 * attacks come first, then the allies that answered right step back, then any card gain is shown,
 * then enemy attacks and count updates follow. Deck changes come next, and then either the battle
 * ends or the next enemy group appears before the view tweens back to the quiz. Each attack wave
 * starts one EffectAttack per attack and raises attackCounter, and the coroutine waits for the
 * counter to fall back to zero before moving on. Every hp is set from the server's leftHp rather
 * than computed here.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The attack part of the tag battle: plays back one turn as the server worked it out
/// (TagResultModel), then returns to the quiz or ends the battle.
/// </summary>
public partial class ScreenTagPlayBattleController
{
    private IEnumerator AllyAtack(TagResultModel result)
    {
        // 味方の攻撃: the server already took the hp off, leftHp is what is left.
        int delayCount = 0;
        foreach (TagAttackModel attack in result.allyAttackList)
        {
            // The indexers throw if the server names a player or enemy not on the field, unlike
            // the count loops below, which check ContainsKey.
            TagAllyController attacker = this.playerIdDic[attack.playerId];
            TagEnemyController target = this.enemyIdDic[attack.enemyId];
            // The model already holds the final hp while the effect plays the damage.
            target.enemyModel.nowHp = attack.leftHp;
            // A getCardId of 0 means no card, and each nonzero id adds one entry to getCardList.
            if (attack.getCardId != 0)
            {
                this.didGetCard = true;
                this.getCardList.Add(new CardOnHand(attack.getCardId, 1, 0));
                target.OnCardGet();
            }
            this.attackCounter++;
            GameObject effect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectAttack", attacker.effectAttacBeforeAnchor);
            // delayCount is the attack's index in its wave, 0, 1, 2 and so on, passed to each
            // effect.
            StartCoroutine(effect.GetComponent<EffectAttackController>().Set((EnumAttribute)attack.attribute, target.enemyModel, OnAttackFinished, attack.damage, delayCount));
            delayCount++;
        }
        while (this.attackCounter > 0)
        {
            yield return null;
        }
        foreach (string playerId in result.answerResultDic.Keys)
        {
            // only the allies that went forward (a right answer) come back
            if (result.answerResultDic[playerId] == (int)EnumQuizeResult.DoubleCircle || result.answerResultDic[playerId] == (int)EnumQuizeResult.Correct)
            {
                // A right answer is DoubleCircle or Correct, and each such id must be in
                // playerIdDic.
                this.playerIdDic[playerId].Back();
            }
        }
        if (this.didGetCard)
        {
            // The flag is cleared so the counter appears only on turns that gained a card. The
            // text shows the whole getCardList, which is not emptied here, so one card this turn
            // after two earlier shows "3".
            this.didGetCard = false;
            this.getCardText.transform.parent.gameObject.SetActive(true);
            this.getCardText.text = this.getCardList.Count.ToString();
            foreach (TagEnemyController enemy in this.enemyIdDic.Values)
            {
                StartCoroutine(enemy.OnCardHide(this.getCardText.transform.parent.gameObject));
            }
        }
        yield return new WaitForSeconds(0.5f);

        // 敵の攻撃
        delayCount = 0;
        foreach (TagAttackModel attack in result.enemyAttackList)
        {
            TagEnemyController attacker = this.enemyIdDic[attack.enemyId];
            TagAllyController target = this.playerIdDic[attack.playerId];
            target.ally.nowHp = attack.leftHp;
            this.attackCounter++;
            GameObject effect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectAttack", attacker.effectAttacBeforeAnchor);
            StartCoroutine(effect.GetComponent<EffectAttackController>().Set((EnumAttribute)attack.attribute, target.ally, OnAttackFinished, attack.damage, delayCount));
            delayCount++;
        }
        while (this.attackCounter > 0)
        {
            yield return null;
        }

        // 攻撃カウント
        foreach (int enemyId in result.enemyCountDic.Keys)
        {
            // Unknown enemy ids and enemies without a model are skipped.
            if (this.enemyIdDic.ContainsKey(enemyId) && this.enemyIdDic[enemyId].enemyModel != null)
            {
                this.enemyIdDic[enemyId].enemyModel.count = result.enemyCountDic[enemyId];
                this.enemyIdDic[enemyId].UpdateCount();
            }
        }
        foreach (string playerId in result.allyAfterCountDic.Keys)
        {
            if (this.playerIdDic.ContainsKey(playerId))
            {
                this.playerIdDic[playerId].ally.nsCount = result.allyAfterCountDic[playerId];
                this.playerIdDic[playerId].UpdateCount();
            }
        }
        yield return new WaitForSeconds(1f);

        // 交代: the next card of the deck, or a ghost once the deck is used up
        foreach (string playerId in result.allyPlaceDic.Keys)
        {
            int place = result.allyPlaceDic[playerId];
            // Players not on the field and players whose place did not change are skipped.
            if (!this.playerIdDic.ContainsKey(playerId) || this.allyPlaceDic[playerId] == place)
            {
                continue;
            }
            // A place below the deck size selects that card, and a place at or past it brings a
            // ghost. With a deck of 3, place 3 gives a ghost.
            if (place < this.allyGroupDic[playerId].Count())
            {
                StartCoroutine(ChangeAlly(playerId, place));
            }
            else
            {
                StartCoroutine(ChangeGhost(playerId, place));
            }
        }

        // Any state other than ATTACK (0) ends the battle after 2 seconds, while the deck changes
        // started above keep running.
        if (result.battleState != BattleState.ATTACK)
        {
            yield return new WaitForSeconds(2f);
            BackToQuest();
            yield break;
        }

        // 次の敵
        if (result.enemyPlace != this.enemyPlace)
        {
            this.enemyPlace = result.enemyPlace;
            yield return new WaitForSeconds(1f);
            EffectEncountController encountEffect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectEncounter", 1).GetComponent<EffectEncountController>();
            encountEffect.Show(this.enemyPlace + 1, this.enemyGroupList.Count, TagPlayUtil.IsFirstAttack(this.stage.boss, this.enemyPlace));
            this.backObjContro.MoveAnim();
            yield return new WaitForSeconds(2f);
            ShowEnemy();
        }
        yield return new WaitForSeconds(1f);

        // クイズに戻る (as at the start of the battle)
        TweenFacade.ScaleXYTo(this.quizeGroupObj, 1f, 1f, 1f);
        TweenFacade.MoveXYBy(this.enemyGroupObj, 1f, 179f, 229f);
        TweenFacade.ScaleXYTo(this.enemyGroupObj, 1f, 0.5f, 0.5f);
        // The last tween passes this object and "ReadyQuize", named for when the ally group's move
        // ends.
        TweenFacade.MoveXYBy(this.allyGroupObj, 1f, 0f, 300f, this.gameObject, "ReadyQuize");
    }
}
