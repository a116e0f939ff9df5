/*
 * Runs one battle round between an enemy group and an ally group as a chain of WarState
 * transitions. Init binds the models to the anchors and lays out the enemies. GenreSelect tweens
 * the layouts upward and selects allies by attribute, and OnResult brings them back down. Tween
 * callbacks and coroutines then carry control through the ally attack, the enemy countdown and the
 * enemy attack, ending in OnBottomToCenterFinishedAnimation, which asks the owner for a win, a
 * game over or the next turn. Most steps begin with ChangeStateIfFailReturnTrue and return when it
 * yields true, but GenreSelect and OnResult carry on either way.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroupWarController : IxdaLixGroupableBehaviour<IWarResultRecievable>, IRecieveFromEnemy
{
    /// <summary>
    /// Both groups are assigned only in Init and read by every later phase, so calls made before a
    /// successful Init meet null groups.
    /// </summary>
    private EnemyGroup enemyGroup;
    private AllyGroup allyGroup;

    /// <summary>
    /// Index i of a group is bound to anchor i, so each array must be at least as long as its
    /// group.
    /// </summary>
    public GameObject[] enemyAnchorArray;
    public GameObject[] allyAnchorArray;

    /// <summary>
    /// Written by OnResult and read by OnTopToBotomFinished to choose the attack branch.
    /// </summary>
    public EnumQuizeResult result;

    public GameObject enemyGroupLayout;
    public GameObject allyGroupLayout;

    /// <summary>
    /// Cleared in Init. A non-null card lengthens the delay before the win effect in
    /// OnBottomToCenterFinishedAnimation.
    /// </summary>
    private CardOnHand recievedCard = null;
    /// <summary>
    /// Shared by both attack coroutines. It is reset once before each wait loop and keeps adding up
    /// across all anchors, so a whole attack phase waits about 5 seconds at most, not 5 seconds per
    /// anchor.
    /// </summary>
    private float safetyTime = 0;
    public enum WarState { 
        Init, Center, CenterToTop, Top, TopToBottom,
        AllyAttack, EnemyAttack, EnemyCountDown,
        BottomToCenter, Clear
    }
    public IxdaLixState<WarState> state = new IxdaLixState<WarState>(WarState.Init);

    public bool HasGetCard()
    {
        if (recievedCard == null)
        {
            return false;
        }
        return true;

    }
    public void RecieveCard(CardOnHand cardOnHand)
    {
        recievedCard = cardOnHand;
    }

    /// <summary>
    /// Returns a new CardOnHand with level, ex and cardId copied, so changing those fields on the
    /// result leaves the stored card as it was. Returns null when no card has been received.
    /// </summary>
    public CardOnHand GetRecievedCard()
    {
        if (recievedCard != null)
        {
            return new CardOnHand() { level = recievedCard.level, ex = recievedCard.ex, cardId = recievedCard.cardId };
        }
        else
        {
            return null;
        }
    }
    public void RecoveryAll()
    {
        allyGroup.RecoveryAll();
    }
    /// <summary>
    /// Touches every anchor in both arrays, whatever the current group sizes are.
    /// </summary>
    public void OnPoolInit()
    {
        for (int i = 0; i < enemyAnchorArray.Length; i++)
        {
            enemyAnchorArray[i].GetPartCompornent<PartEnemyController>().gameObject.SetAllChildRendererEnable(true);
        }
        for (int i = 0; i < allyAnchorArray.Length; i++)
        {
            allyAnchorArray[i].GetPartCompornent<PartAllyController>().gameObject.SetAllChildRendererEnable(true);
        }
    }
    public void Init(EnemyGroup enemyGroup, AllyGroup allyGroup,bool selectableAlly=false)
    {
        // Runs only from Init and moves to Center. Any other state makes the call do nothing.
        if (state.ChangeStateIfFailReturnTrue(WarState.Init, WarState.Center)){return;}
        this.enemyGroup = enemyGroup;
        this.allyGroup = allyGroup;

        recievedCard = null;
        //引数から敵モデルを設定
        for (int i = 0; i < enemyGroup.Count(); i++)
        {
            enemyAnchorArray[i].GetPartCompornent<PartEnemyController>().Set(enemyGroup.Get(i));
        }

        // The layout has three child slots, so the loop always runs three times and hides any slot
        // beyond the enemy count. The x positions are 245 for one enemy; 120 and 370 for two; and
        // 10, 245 and 480 for three.
        for (int i = 0; i < 3; i++)
        {
            if (i < enemyGroup.Count())
            {
                //最初は左に小さく見えないように
                var child = enemyGroupLayout.transform.GetChild(i).gameObject;
                // Y scale starts at 0 and is tweened to 1 with easeOutBack, so each enemy grows
                // vertically into its final place.
                child.transform.SetLocalScaleX(1);
                child.transform.SetLocalScaleY(0);
                if (enemyGroup.Count() == 1)
                {
                    child.transform.SetLocalPositionX(245);
                }
                if (enemyGroup.Count() == 2)
                {
                    child.transform.SetLocalPositionX(250 * i + 120);
                }
                if (enemyGroup.Count() == 3)
                {
                    child.transform.SetLocalPositionX(235 * i + 10);
                }
                //本来の位置に戻るアニメーション
                TweenFacade.ScaleXYTo(child, 0.5f, 1, 1, iTween.EaseType.easeOutBack);
                child.gameObject.SetActive(true);
            }
            else
            {
                enemyGroupLayout.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxComing");


        // Each bound ally also receives the selectableAlly flag; anchors beyond allyGroup.Count()
        // keep their previous data.
        for (int i = 0; i < allyGroup.Count(); i++)
        {
            allyAnchorArray[i].GetPartCompornent<PartAllyController>().Set(allyGroup.Get(i));
            allyAnchorArray[i].GetPartCompornent<PartAllyController>().selectable = selectableAlly;
        }
    }
    public void GenreSelect(EnumAttribute attribute)
    {
        // Accepted from Center or from BottomToCenter. When both transitions fail the block is
        // empty, so the tweens and attribute selection below still run.
        if (state.ChangeStateIfFailReturnTrue(WarState.Center, WarState.CenterToTop) &&
            state.ChangeStateIfFailReturnTrue(WarState.BottomToCenter, WarState.CenterToTop)) { }
        
        // The ally layout moves up 300 over one second and names OnTop as the method to run on
        // this object when the move finishes.
        TweenFacade.MoveXYBy(allyGroupLayout, 1, 0, 300f,this.gameObject,"OnTop");
        // The enemy layout moves by (275, 270) and shrinks to quarter scale; OnResult applies the
        // opposite offset and scale 1.
        TweenFacade.MoveXYBy(enemyGroupLayout, 1, 275, 270f);
        TweenFacade.ScaleXYTo(enemyGroupLayout, 1, 0.25f, 0.25f);
        // Every ally is asked to select the attribute. One or more matches plays the selection
        // sound after 0.5 seconds.
        bool isAnySelected = false;
        for (int i = 0; i < allyGroup.Count(); i++)
        {
            bool selected = allyAnchorArray[i].GetPartCompornent<PartAllyController>().SelectAttribute(attribute);
            if (selected)
            {
                isAnySelected = true;
            }
        }
        if (isAnySelected)
        {
            //選択された
            CoroutineCommon.CallWaitForSeconds(0.5f, () => 
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSelected");
            }
             );

        }
    }

    public void OnTop()
    {
        // Moves CenterToTop to Top; in any other state nothing changes.
        if (state.ChangeStateIfFailReturnTrue(WarState.CenterToTop, WarState.Top)) { return; }
    }
    public void OnResult(EnumQuizeResult result)
    {
        // Accepts Top, or CenterToTop when the result comes in before the upward tween has
        // finished. If both fail it logs an error and still runs the tweens and stores the result.
        if (state.ChangeStateIfFailReturnTrue(WarState.Top, WarState.TopToBottom) &&
            state.ChangeStateIfFailReturnTrue(WarState.CenterToTop, WarState.TopToBottom))
        {
            Debug.LogError("state is crazy"+state.nowState.ToString());
        }
        
        // Undoes the GenreSelect moves. Finishing the ally move calls OnTopToBotomFinished.
        TweenFacade.MoveXYBy(allyGroupLayout, 1, 0, -300f, this.gameObject, "OnTopToBotomFinished");
        TweenFacade.MoveXYBy(enemyGroupLayout, 1, -275, -270f);
        TweenFacade.ScaleXYTo(enemyGroupLayout, 1, 1, 1);
        this.result = result;
    }
    public void OnTopToBotomFinished()
    {
        if (state.ChangeStateIfFailReturnTrue(WarState.TopToBottom, WarState.AllyAttack)) { return; }

        // Walks every anchor, not only the bound ones. Each ally whose count is marked used is
        // reset, and its count sprite is shown again.
        for (int i = 0; i < allyAnchorArray.Length; i++)
        {
            var ally = allyAnchorArray[i].GetPartCompornent<PartAllyController>().ally;
            if (ally.nsCount == AllyModel.NSCOUNT_USED)
            {
                ally.InitCount();
                allyAnchorArray[i].GetPartCompornent<PartAllyController>().countSprite.gameObject.SetActive(true);
                allyAnchorArray[i].GetPartCompornent<PartAllyController>().UpdateCount();
            }
        }


        // DoubleCircle starts a speedy ally attack, and Correct starts a normal one. TimeOver and
        // Wrong play a failed attack on each bound ally, then go straight to the enemy phase. Any
        // other value starts nothing, so the state stays AllyAttack.
        switch (result)
        {
            case EnumQuizeResult.DoubleCircle:
                StartCoroutine(MakeAllyAttack(true));
                break;
            case EnumQuizeResult.Correct:
                StartCoroutine(MakeAllyAttack());
                break;
            case EnumQuizeResult.TimeOver:
                for (int i = 0; i < allyGroup.Count(); i++)
                {
                    allyAnchorArray[i].GetPartCompornent<PartAllyController>().AttackFail();
                }

                OnAllyAttackFinished();
                break;
            case EnumQuizeResult.Wrong:
                for (int i = 0; i < allyGroup.Count(); i++)
                {
                    allyAnchorArray[i].GetPartCompornent<PartAllyController>().AttackFail();
                }
                OnAllyAttackFinished();
                break;
        }

    }

    /// <summary>
    /// Counts down every ally anchor, then has each selected ally attack in turn, 0.5 seconds
    /// apart. It then waits frame by frame until no anchor is still attacking, or until the shared
    /// timeout runs out, and hands over to OnAllyAttackFinished.
    /// </summary>
    System.Collections.IEnumerator MakeAllyAttack(bool isSpeedy=false)
    {
        //現在のレベル
        var englishLevel = TestStateHolder.latestLevel;

        //アニメーション
        for (int i = 0; i < allyAnchorArray.Length; i++)
        {
            allyAnchorArray[i].GetPartCompornent<PartAllyController>().CountDown();
        }

        for (int i = 0; i < allyAnchorArray.Length; i++)
        {
            if (allyAnchorArray[i].GetPartCompornent<PartAllyController>().IsSelected())
            {
                allyAnchorArray[i].GetPartCompornent<PartAllyController>().Attack(enemyGroup, isSpeedy, englishLevel);
                yield return new WaitForSeconds(0.5f);
            }
        }

        // Once safetyTime reaches 5, each remaining while loop breaks on its first check, so the
        // coroutine moves on even if an attack never reports that it has finished.
        safetyTime = 0;
        for (int i = 0; i < allyAnchorArray.Length; i++)
        {
            while(allyAnchorArray[i].GetPartCompornent<PartAllyController>().IsAttacking())
            {
                safetyTime += Time.deltaTime;
                if (safetyTime<5)
                {
                    yield return null;
                }
                else
                {
                    break;
                }
            }
        }
        OnAllyAttackFinished();
    }
    public void OnAllyAttackFinished()
    {
        // Moves AllyAttack to EnemyCountDown. It counts down every enemy anchor before the
        // coroutine reads IsAttackTurn.
        if (state.ChangeStateIfFailReturnTrue(WarState.AllyAttack, WarState.EnemyCountDown)) { return; }

        for (int i = 0; i < enemyAnchorArray.Length; i++)
        {
            enemyAnchorArray[i].GetPartCompornent<PartEnemyController>().CountDown();
        }

        StartCoroutine(MakeEnemyAttack());
    }

    public System.Collections.IEnumerator MakeEnemyAttack()
    {
        // Waits two frames. If the state has moved away from EnemyCountDown by then, yield break
        // ends the coroutine without attacking.
        yield return null;
        yield return null;

        if (state.ChangeStateIfFailReturnTrue(WarState.EnemyCountDown, WarState.EnemyAttack)) { yield break; }

        for (int i = 0; i < enemyAnchorArray.Length; i++)
        {
            // Only enemies whose turn has come attack, 0.5 seconds apart. The wait loop after them
            // uses the same 5 second cap as the ally phase.
            if (enemyAnchorArray[i].GetPartCompornent<PartEnemyController>().IsAttackTurn())
            {
                enemyAnchorArray[i].GetPartCompornent<PartEnemyController>().Attack(allyGroup);
                yield return new WaitForSeconds(0.5f);
            }
        }

        safetyTime = 0;
        for (int i = 0; i < enemyAnchorArray.Length; i++)
        {
            while (enemyAnchorArray[i].GetPartCompornent<PartEnemyController>().IsAttacking())
            {
                safetyTime += Time.deltaTime;
                if (safetyTime < 5)
                {
                    yield return null;
                }
                else
                {
                    break;
                }
            }
        }
        OnEnemyAttackFinished();
    }

    public void OnEnemyAttackFinished()
    {
        // Moves EnemyAttack to BottomToCenter. The move has a zero offset, so it only delays
        // OnBottomToCenterFinishedAnimation by one second. SkillManager.NextTurn runs at once,
        // before that callback.
        if (state.ChangeStateIfFailReturnTrue(WarState.EnemyAttack, WarState.BottomToCenter)) { return; }
        //全戦攻撃後
        TweenFacade.MoveXYBy(allyGroupLayout, 1, 0, 0f, this.gameObject, "OnBottomToCenterFinishedAnimation");
        SkillManager.NextTurn();
    }

    public void OnBottomToCenterFinishedAnimation()
    {
        // Returns to Center. The enemy wipeout is checked first, so if both sides are wiped out
        // the round counts as a win.
        if (state.ChangeStateIfFailReturnTrue(WarState.BottomToCenter, WarState.Center)) { return; }
        if (enemyGroup.IsWipeout())
        {
            // The delay is 0 with no card, 0.5 seconds with a card, and 1.5 seconds with a card
            // while the tutorial flag is set.
            float animTime = 0;
            if (recievedCard != null && GameFlagDao.GetInst().needTutorial)
            {
                animTime = 1.5f;
            }
            else if (recievedCard != null)
            {
                animTime = 0.5f;
            }

            CoroutineCommon.CallWaitForSeconds(animTime, () =>
            {
                // When the win effect finishes, the owner's Next runs and then its Clear.
                var effect = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectWin");
                effect.GetComponent<EffectController>().SetOnFinish(
                    () => 
                    {
                        owner.Next();
                        owner.Clear();
                    }
                );

            }
            );

            // Moves Center to Init right away, before the delayed effect plays, so Init can accept
            // the next group.
            if (state.ChangeStateIfFailReturnTrue(WarState.Center, WarState.Init)) { return; }
        }
        else if (allyGroup.IsWipeout())
        {
            // On an ally wipeout the state stays Center, the owner's GameOver runs and clicks are
            // enabled on the effect manager.
            owner.GameOver();
            SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
        }
        else
        {
            // When neither side is wiped out, the state stays Center so that GenreSelect can start
            // the next turn.
            owner.Next();
        }
    }
}
