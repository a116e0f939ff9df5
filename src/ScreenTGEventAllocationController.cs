/*
 * Shows the team allocation screen before a battle. SetStage hides up to five player views per
 * side, moves them off position, and requests the team lists for the stage. On a successful,
 * equal-sized reply it fills the views and starts BattleStartCoroutine. The coroutine charges the
 * stage start and AP, animates the title and the views, counts down five seconds, and opens the
 * battle screen. RecieveMessage routes chat to the view whose player ID matches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ScreenTGEventAllocationController : MonoBehaviour, ITagMessageRecievable
{

    /// <summary>
    /// Both arrays are indexed by slot. SetStage touches slots 0 to 4, so each array needs at least
    /// five entries, and the coroutine indexes team B by team A's length.
    /// </summary>
    public IxdaLixPart[] playerViewTeamAArray, playerViewTeamBArray;
    public TextMesh noteText;

    List<TagPlayerModel> teamA, teamB;
    Stage stage;

    public GameObject titleSprite;
    /// <summary>
    /// Passed unchanged to the battle screen's Show.
    /// </summary>
    bool beforeDevide = false;

    public void SetStage(Stage stage, bool beforeDevide)
    {
        this.beforeDevide = beforeDevide;
        this.stage = stage;

        // Every view starts hidden until the team list arrives.
        for (int i = 0; i < 5; i++)
        {
            playerViewTeamAArray[i].gameObject.SetActive(false);
            playerViewTeamBArray[i].gameObject.SetActive(false);
        }

        foreach (var part in playerViewTeamAArray)
        {
            // A zero-duration tween places the view at once. A starts at -360 and B at 720, each
            // 360 away from its final x of 0 or 360.
            part.gameObject.transform.DOLocalMoveX(-360f, 0);
        }

        foreach (var part in playerViewTeamBArray)
        {
            part.gameObject.transform.DOLocalMoveX(720f, 0);
        }
        // The title is parked above the screen and dropped to 1200 by the coroutine.
        titleSprite.transform.SetLocalPositionY(1500f);

        SingletonMonoBehaviour<TGMoClientController>.Instance.GetPlayerList((result, teamA, teamB) =>
        {
            // A failed request and unequal team sizes end tag play with the same reason. The
            // coroutine never starts, so no AP is consumed.
            if (!result)
            {
                TGEventUtil.FinishTagPlay("GetPlayerList false");
                return;
            }

            if (teamA.Count != teamB.Count)
            {
                TGEventUtil.FinishTagPlay("GetPlayerList false");
                return;
            }
            this.teamA = teamA;
            this.teamB = teamB;

            // With 3 players per team, slots 0 to 2 are shown and slots 3 and 4 stay hidden.
            for (int i = 0; i < 5; i++)
            {
                if (i < teamA.Count)
                {
                    playerViewTeamAArray[i].gameObject.SetActive(true);
                    playerViewTeamBArray[i].gameObject.SetActive(true);
                    playerViewTeamAArray[i].part.GetComponent<PartTGEventPlayerWaitViewController>().ShowTGAllocation(teamA[i], 0, false);
                    playerViewTeamBArray[i].part.GetComponent<PartTGEventPlayerWaitViewController>().ShowTGAllocation(teamB[i], 0, false);
                }
                else
                {
                    playerViewTeamAArray[i].gameObject.SetActive(false);
                    playerViewTeamBArray[i].gameObject.SetActive(false);
                }
            }

            StartCoroutine(BattleStartCoroutine());
        }, stage.id);
    }

    IEnumerator BattleStartCoroutine()
    {
        // The stage start and AP charge happen as soon as the coroutine begins, before any
        // animation.
        UserInfoDao.GetInst().StartStage();
        UserInfoDao.GetInst().ConsumeAp(stage.ap);
        TGEventUtil.RankDownBefore();
        SingletonMonoBehaviour<EasySoundManager>.Instance.StopBgm();
        titleSprite.transform.DOLocalMoveY(1200f, 1f).SetEase(DG.Tweening.Ease.OutBounce);

		SoundManagerFacede.Instance.PlayEffect("SfxEve_maching");

        // The 1.5-second wait lets the 1-second bounce drop finish before the views slide in.
        yield return new WaitForSeconds(1.5f);

		SoundManagerFacede.Instance.PlayEffect("SfxEve_mached");

        // Every slot slides in, hidden ones included, 0.15 seconds apart, so five slots take 0.75
        // seconds.
        for (int i = 0; i < playerViewTeamAArray.Length; i++)
        {
            playerViewTeamAArray[i].gameObject.transform.DOLocalMoveX(0, 0.5f);
            playerViewTeamBArray[i].gameObject.transform.DOLocalMoveX(360f, 0.5f);
            yield return new WaitForSeconds(0.15f);
        }

		SoundManagerFacede.Instance.PlayEffect("SfxNextBackpage");
		// Five one-second steps, each with a page sound, make the 5-second countdown.
		noteText.text = "開始まで後５秒";
        yield return new WaitForSeconds(1f);
		SoundManagerFacede.Instance.PlayEffect("SfxNextBackpage");
        noteText.text = "開始まで後４秒";
        yield return new WaitForSeconds(1f);
		SoundManagerFacede.Instance.PlayEffect("SfxNextBackpage");
        noteText.text = "開始まで後３秒";
        yield return new WaitForSeconds(1f);
		SoundManagerFacede.Instance.PlayEffect("SfxNextBackpage");
        noteText.text = "開始まで後２秒";
        yield return new WaitForSeconds(1f);
		SoundManagerFacede.Instance.PlayEffect("SfxNextBackpage");
		noteText.text = "開始まで後１秒";
        yield return new WaitForSeconds(1f);

        SoundManagerFacede.Instance.PlayEffect("SfxTagQuestion");
        // Matching callbacks are cleared before the screen changes.
        SingletonMonoBehaviour<TGMoMatchingController>.Instance.ClearCallBack();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTGEventBattle",
            delegate (GameObject screen)
            {
                // The loading lock is released only after the battle screen has loaded.
                SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
                SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();

                // チームAの人の中に自分がいるかどうか
                bool isNotContainTeamA = true;
                foreach (var player in teamA)
                {
                    // IDs are compared as strings against the local Photon player ID.
                    if (player.playerId == PhotonNetwork.player.ID.ToString())
                    {
                        isNotContainTeamA = false;
                        break;
                    }
                }

                // Battle Show takes the own team first and the opponents second, so the player
                // always sits on their own side; the flag is true when the player is not in team A,
                // so team B is the own team.
                if (isNotContainTeamA)
                {
                    screen.GetComponent<ScreenTGEventBattleController>().Show(stage, teamB, teamA, false, beforeDevide);
                }
                else
                {
                    screen.GetComponent<ScreenTGEventBattleController>().Show(stage, teamA, teamB, true, beforeDevide);
                }
                // Counts each entry into battle.
                IxdaLixUtil.CountUpPref("PK_TGE_BATTLE");

            }, true);
    }

    #region implemented abstract members of ITagMessageRecievable

    public void RecieveMessage(string message, string playerId)
    {
        // Both teams are scanned, and every view whose ID matches shows the message.
        for (int i = 0; i < playerViewTeamAArray.Length; i++)
        {
			var controller = playerViewTeamAArray[i].part.GetComponent<PartTGEventPlayerWaitViewController>();
            if (controller.IsSameID(playerId))
            {
                controller.ShowMessage(message);
            }
        }
        for (int i = 0; i < playerViewTeamBArray.Length; i++)
        {
			var controller = playerViewTeamBArray[i].part.GetComponent<PartTGEventPlayerWaitViewController>();
            if (controller.IsSameID(playerId))
            {
                controller.ShowMessage(message);
            }
        }
    }

    #endregion
}
