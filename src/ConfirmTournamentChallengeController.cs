/*
 * Confirm dialog for starting a tournament run. It shows the current deck's cost and the stamina
 * the run will take. On Yes it checks stamina and card capacity before handing off to
 * ChallengeUtil.GoTournament. UpdateView sets needAp, which ButtonYes relies on, so it has to run
 * first; Start calls it.
 */
using System;
using UnityEngine;

public class ConfirmTournamentChallengeController : MonoBehaviour, IClosable
{
    // デッキコスト
    public TextMesh deckCostText;

    // 体力
    public TextMesh apText;

    // コース名
    public TextMesh courseText;

    // 必要体力(0ならAP0に相当)
    private int needAp;

    public void Close()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
    }

    // Use this for initialization
    private void Start()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        int nowDeckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
        int cost = DeckInfoArrayDao.GetInst().GetCost(nowDeckId);

        this.deckCostText.text = cost + string.Empty;
        int countChallenge = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTCHALLENGE", 0);
        // A stored challenge count of 0 means the free run: it costs 0 stamina and the course is
        // shown as "?". Any other count costs the user's full maxAp.
        if (countChallenge == 0)
        {
            // 無料チャレンジ
            this.needAp = 0;
            this.courseText.text = "?";
        }
        else
        {
            // 通常の特攻
            this.needAp = UserInfoDao.GetInst().maxAp;
            this.courseText.text = TournamentLogic.GetProvince().nameJp;
        }

        this.apText.text = this.needAp + string.Empty;
    }

    public void ButtonYes()
    {
        // When needAp is 0 the lack-of-stamina dialog appears only for a negative nowAp.
        if (UserInfoDao.GetInst().nowAp < this.needAp)
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = "トーナメント" + this.courseText.text;
        }
        else
        {
            // A full card inventory shows a warning first; the run then starts only if that
            // dialog's onContinue runs, with the same needAp.
            if (CardOnHandDao.GetInst().HasMaxCard())
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true).GetComponent<ConfirmOverCardLimitController>().onContinue = (Action)delegate ()
                    {
                        ChallengeUtil.GoTournament(this.needAp);
                    };
            }
            else
            {
                ChallengeUtil.GoTournament(this.needAp);
            }
        }
    } // ButtonYes()

    public void ButtonNo()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
    }
}
