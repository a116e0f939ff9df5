/*
 * Drives a lottery screen. On Start it picks a random topic banner, fills the HP, strength and
 * attribute labels together with their shadow copies, and shows the lucky label when a game flag
 * is set. ButtonBuy offers a ticket purchase behind a yes/no confirm. ButtonDraw checks the ticket
 * count before asking to confirm a draw.
 */
using System;
using UnityEngine;

public class ScreenLotteryController : MonoBehaviour
{
    GameObject partBlackOutHalf;

    Card picUpCard;

    public TextMesh hpText;

    public TextMesh strText;

    public TextMesh attributeText;

    public TextMesh hpTextShadow;

    public TextMesh strTextShadow;

    public TextMesh attributeTextShadow;

    public SpriteRenderer topicSpriteRenderer;

    public GameObject luckyLabel;

    void Start()
    {
        SetTopic();
        if (GameFlagDao.GetInst().boughtShrineLetteryLucky)
        {
            luckyLabel.SetActive(true);
        }
        else
        {
            luckyLabel.SetActive(false);
        }
    }

    public void ButtonBuy()
    {
        // The purchase popup opens only on yes, while the analytics event below is logged as soon
        // as the confirm is shown, whatever the answer.
        var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmYesNoWithTokusho", true).GetComponent<ConfirmCommon>();
        confirm.SetTitle("福引券1枚を買う？");
        confirm.SetNote("福引券はクエストを達成すれば\n無料で集めることもできるよ！");
        confirm.onYes = delegate
        {
            PurchaseManager.GetInst(this.gameObject).OpenPurchasePopUp("lottery_ticket", "ScreenLottery");
        };

        FirebaseAnalyticsWrapper101.EventViewItem(
        "lottery_ticket",
        "lottery",
        "lottery",
        "ScreenLottery");
    }

    //! @details UI上部に表示する文言を決める。
    void SetTopic()
    {
        // The int overload excludes the max, so num runs from -1 to Length − 1 and -1 selects a
        // generic topic; with 3 pickup cards each of the four outcomes has a 1 in 4 chance, and an
        // empty list always yields -1.
        var num = UnityEngine.Random.Range(-1, GachaProsess.lotteryPicUpCardList.Length);
        if (num == -1)
        {
            // Picks one of four generic banners, 0 to 3.
            int rand = UnityEngine.Random.Range(0, 4);
            switch (rand)
            {
                case 0:
                    SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Fukubiki, "FukubikiIkimono", (Sprite topicSprite) =>
                    {
                        // A null sprite leaves the current banner in place.
                        if (topicSprite != null) topicSpriteRenderer.sprite = topicSprite;
                    });
                    break;
                case 1:
                    SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Fukubiki, "FukubikiIkimono2", (Sprite topicSprite) =>
                    {
                        if (topicSprite != null) topicSpriteRenderer.sprite = topicSprite;
                    });
                    break;
                case 2:
                    SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Fukubiki, "FukubikiIkimono3", (Sprite topicSprite) =>
                    {
                        if (topicSprite != null) topicSpriteRenderer.sprite = topicSprite;
                    });
                    break;
                case 3:
                    SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Fukubiki, "FukubikiIkimono4", (Sprite topicSprite) =>
                    {
                        if (topicSprite != null) topicSpriteRenderer.sprite = topicSprite;
                    });
                    break;
            }

            // Stats are masked when no card is featured.
            hpText.text = hpTextShadow.text = "????";
            strText.text = strTextShadow.text = "????";
            attributeText.text = attributeTextShadow.text = "??";
        }
        else
        {
            var cardId = GachaProsess.lotteryPicUpCardList[num];
            picUpCard = CardDao.GetInst().Get(cardId);

            // The banner sprite name is built from the picked card's id.
            SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Fukubiki, "Fukubiki" + picUpCard.id, (Sprite topicSprite) =>
            {
                if (topicSprite != null) topicSpriteRenderer.sprite = topicSprite;
            });

            hpText.text = hpTextShadow.text = picUpCard.hpMax.ToString();
            strText.text = strTextShadow.text = picUpCard.strMax.ToString();
            // Attribute codes 1 to 7 map to single or combined element labels; any other value
            // leaves both labels as they were.
            switch (picUpCard.attribute)
            {
                case 1:
                    attributeText.text = attributeTextShadow.text = "火";
                    break;
                case 2:
                    attributeText.text = attributeTextShadow.text = "水";
                    break;
                case 3:
                    attributeText.text = attributeTextShadow.text = "風";
                    break;
                case 4:
                    attributeText.text = attributeTextShadow.text = "火水";
                    break;
                case 5:
                    attributeText.text = attributeTextShadow.text = "水風";
                    break;
                case 6:
                    attributeText.text = attributeTextShadow.text = "風火";
                    break;
                case 7:
                    attributeText.text = attributeTextShadow.text = "全";
                    break;
            }
        }
    }

    //! @brief 福引実行ボタンが押された
    public void ButtonDraw()
    {
        // A draw needs this many tickets, and the count is checked before any draw confirm is
        // shown.
        var useTicketNum = 5;

        if (!UserInfoDao.GetInst().HasEnoughLotteryTicket(useTicketNum))
        {
            var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
            confirm.SetTitle("福引券が足りません。");
            confirm.SetNote("毎日クエストをこなして集めよう！");
            return;
        }

        var confirmController = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLotteryDraw", true).GetComponent<ConfirmCommon>();
        // Only the note text depends on the lucky flag here.
        if (GameFlagDao.GetInst().boughtShrineLetteryLucky)
        {
            confirmController.SetNote("己の運力を信じて2%を引き当てろ！\n" + "(ジャンボ宝くじ１等の約5万倍の確率だよ)");
        }
        else
        {
            confirmController.SetNote("己の運力を信じて1%を引き当てろ！\n" + "(ジャンボ宝くじ１等の約10万倍の確率だよ)");
        }
        confirmController.onYes = () =>
        {
            // Screen state is saved before the draw runs.
            SingletonMonoBehaviour<ScreenManager>.Instance.Save();
            GachaProsess.DrawLottery();
        };

    }


}
