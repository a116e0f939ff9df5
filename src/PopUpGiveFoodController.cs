/*
 * POPUP バイキン詳細
 */

using UnityEngine;
using System;

/// <summary>
/// Pop-up for feeding an enemy chocolate or cookies to raise its card drop chance. It shows the
/// drop percent and whether the card is already in the library or in hand.
/// </summary>
public class PopUpGiveFoodController : MonoBehaviour, IClosable
{
    private EnemyModel enemyModel;
    public IxdaLixPart partCard;
    public ParticleSystem effectHeart;
    public GameObject buttonGiveChocolate;
    public GameObject buttonGiveCookie;
    public GameObject buttonShrine;
    public TextMesh dropText;
    public GameObject bossLabel;

    private Card card;
    public TextMesh cardNameText;
    public TextMesh inLibraryText;
    public TextMesh inCardOnHandText;
    public GameObject inLibraryCheck;
    public GameObject inCardOnHandCheck;

    /// <summary>
    /// Refreshes on re-show once an enemy has been set; before SetEnemyModel there is nothing to
    /// show.
    /// </summary>
    void OnEnable()
    {
        if (this.enemyModel != null)
        {
            UpdateView();
        }
    }

    public void SetEnemyModel(EnemyModel enemyModel)
    {
        this.enemyModel = enemyModel;
        this.card = enemyModel.card;
        this.partCard.part.GetComponent<PartCardController>().Show(this.card);
        this.effectHeart.gameObject.SetActive(false);
        this.UpdateView();
    }

    public void ButtonGiveChocolate()
    {
        var c = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmGiveChocolate");
        // Cost doubles with each feeding: 2^eatChocolate, so 0 feedings cost 1, 1 costs 2 and 3
        // cost 8.
        int needChoco = 1 * (int)Mathf.Pow(2f, enemyModel.eatChocolate);
        c.GetComponent<ConfirmCommon>().SetTitle("チョコを" + needChoco + "個あげる？");
        c.GetComponent<ConfirmCommon>().onYes = () =>
        {
            // The enough-chocolate check runs when Yes is pressed, not when the dialog opens.
            if (!UserInfoDao.GetInst().HasEnoughChocolate(needChoco))
            {
                var o = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate");
                o.GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("GiveFood");
            }
            else
            {
                SingletonMonoBehaviour<EasySoundManager>.Instance.PlaySfx("SfxHeart");
                // The feed count rises before UpdateView, so the new drop chance and heart effect
                // show at once.
                this.enemyModel.eatChocolate++;
                this.UpdateView();
                AchievementStateDao.GetInst().CountUp(17, needChoco);
                UserInfoDao.GetInst().ConsumeChocolate(needChoco, "GiveFood");
                SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("GiveFood", enemyModel.card.id + "_" + this.card.name, -needChoco);
            }
        };
    }

    public void ButtonGaveCookie()
    {
        var c = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmGiveCookie");
        // Cookie cost also doubles: 1, 2, 4, 8 for eatCookie 0 to 3.
        int needCookie = 1 * (int)Mathf.Pow(2f, enemyModel.eatCookie);
        c.GetComponent<ConfirmCommon>().SetTitle("クッキーを" + needCookie + "個あげる？");
        c.GetComponent<ConfirmCommon>().onYes = () =>
        {
            if (!UserInfoDao.GetInst().HasEnoughCookie(needCookie))
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfCookie");
            }
            else
            {
                SingletonMonoBehaviour<EasySoundManager>.Instance.PlaySfx("SfxHeart");
                UserInfoDao.GetInst().ConsumeCookie(needCookie, "GiveFood");
                SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie("GiveFood", enemyModel.card.id + "_" + this.card.name, -needCookie);
                AchievementStateDao.GetInst().CountUp(16, needCookie);
                this.enemyModel.eatCookie++;
                this.UpdateView();
            }
        };
    }

    public void UpdateView()
    {
        this.card = this.enemyModel.card;
        this.cardNameText.text = this.card.name.ToString();
        // The probability is rounded to one decimal place, half away from zero, then capped at
        // 99.9. For example, 150 becomes 99.9 and 33.333 becomes 33.3.
        var percent = Math.Min(99.9f, (float)(System.Math.Round(GetCardLogic.GetProbability(this.enemyModel), 1, System.MidpointRounding.AwayFromZero)));
        this.dropText.text = percent + "%";

        // The boss label is shown for bosses, except in the special boss case.
        if (this.enemyModel.isBoss && !TestStateHolder.isSpecialBoss())
        {
            this.bossLabel.SetActive(true);
        }
        else
        {
            this.bossLabel.SetActive(false);
        }
        if (GetCardRecordDao.GetInst().Get(this.card.id) != null)
        {
            this.inLibraryText.text = "済";
            this.inLibraryCheck.SetActive(true);
        }
        else
        {
            this.inLibraryText.text = "まだ";
            this.inLibraryCheck.SetActive(false);
        }
        if (CardOnHandDao.GetInst().HasCard(this.card))
        {
            this.inCardOnHandText.text = "いる";
            this.inCardOnHandCheck.SetActive(true);
        }
        else
        {
            this.inCardOnHandText.text = "いない";
            this.inCardOnHandCheck.SetActive(false);
        }

        // 2.5.1.20 カードの所持上限機能
        // カード上限を超えている場合はボタンをディセーブルにする
        if (GetCardLogic.IsOverLimit())
        {
            bossLabel.SetActive(true);
            bossLabel.GetComponent<TextMesh>().text = "<color=RED><size=28>カード上限を超えているため、ゲットできません。</size></color>";
            buttonGiveChocolate.SetActive(false);
            buttonGiveCookie.SetActive(false);
            dropText.text = "0%";
        }
        else
        {
            bossLabel.GetComponent<TextMesh>().text = "ボス戦では第１進化形態がドロップします。";
            buttonGiveChocolate.SetActive(true);
            buttonGiveCookie.SetActive(true);
        }

        // Heart particles scale with feedings: 5 per cookie, then 15 per chocolate. So when both
        // counts are above zero, the chocolate value is the one kept.
        if (enemyModel.eatCookie > 0)
        {
            this.effectHeart.maxParticles = 5 * enemyModel.eatCookie;
            this.effectHeart.gameObject.SetActive(true);
        }
        if (enemyModel.eatChocolate > 0)
        {
            this.effectHeart.gameObject.SetActive(true);
            this.effectHeart.maxParticles = 15 * enemyModel.eatChocolate;
        }
        // Once one food has been given, the other food's button is hidden, so one enemy is fed
        // only one kind.
        if (enemyModel.eatCookie > 0)
        {
            buttonGiveChocolate.SetActive(false);
        }
        if (enemyModel.eatChocolate > 0)
        {
            buttonGiveCookie.SetActive(false);
        }

        // 2.5.1.50 特定エリアで特定モンスターのみ出現する機能
        // ドロップ率が0%および100%の時ボタンを非表示にする
        if (percent <= 0f || percent >= 99.9f)
        {
            buttonGiveChocolate.SetActive(false);
            buttonGiveCookie.SetActive(false);
            buttonShrine.SetActive(false);
        }
        // A value below -1 survives the cap, gets the no-drop message and shows as 0%.
        if (percent < -1f)
        {
            bossLabel.GetComponent<TextMesh>().text = "このキャラはここではドロップしません！";
            dropText.text = "0%";
        }
    }

    public void PartCardAnchord()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
    }

    public void Close()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
    }
}
