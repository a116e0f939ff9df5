/*
 * ガシャ画面
 */

using UnityEngine;
using System;

/// <summary>
/// Gacha screen: picks a featured card from regional id arrays by date and time, shows its stats
/// and image, and passes it to the chocolate gacha dialogs.
/// </summary>
public class ScreenGachaController : MonoBehaviour
{
    private GameObject partBlackOutHalf;
    private Card picUpCard;
    public TextMesh hpText;
    public TextMesh strText;
    public TextMesh attributeText;
    public TextMesh hpTextShadow;
    public TextMesh strTextShadow;
    public TextMesh attributeTextShadow;
    public SpriteRenderer topicSpriteRenderer;
    public GameObject promoLabel;

    /* 関東 */
    private int[] kanto = { 149, 150, 348, 411, 412, 454, 455, 506, 507 };
    /* 近畿 */
    private int[] kinki = { 311, 508, 529, 530, 533, 534, 535, 536 };
    /* 九州 */
    private int[] kyushu = { 476, 558, 559, 560, 561, 562, 563, 564 };
    /* 東北 */
    private int[] tohoku = { 625, 626, 627, 628, 629, 630, 631 };
    /* 中国 */
    private int[] chugoku = { 737, 738, 739, 740, 741, 742 };
    /* 中部 */
    private int[] chubu = { 980, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009 };
    /* その他 */
    private int[] other = { 1139, 1140, 1141, 1142, 1186, 1187 };

    /// <summary>
    /// The featured card is chosen once, at Start, and stays until the screen object is created
    /// again.
    /// </summary>
    void Start()
    {
        SetTopic();
    }

    void OnEnable()
    {
        // The promo label is hidden once the purchase flag is set; the flag defaults to false.
        if (GameFlagDao.GetInst().GetFlag("tengachabuy", false))
        {
            this.promoLabel.SetActive(false);
        }
        else
        {
            this.promoLabel.SetActive(true);
        }
    }

    public void TopicSprite()
    {
        var p = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCharactorDetail", 1, false, true);
        p.GetComponent<PopUpCharactorDetailController>().ShowCard(this.picUpCard);
    }

    private void SetTopic()
    {
        int[] topicArray;
        int todaysTopicId;

        // Day of year mod 7, not the calendar weekday, so the region changes daily and the order
        // restarts each year.
        int weekday = DateTime.Now.DayOfYear % 7;

        switch (weekday)
        {
            case 0: topicArray = this.kanto; break;
            case 1: topicArray = this.kinki; break;
            case 2: topicArray = this.kyushu; break;
            case 3: topicArray = this.tohoku; break;
            case 4: topicArray = this.chugoku; break;
            case 5: topicArray = this.chubu; break;
            case 6: topicArray = this.other; break;
            default: topicArray = this.kanto; break;
        }

        // The slot advances every 10 minutes of the day and wraps over the array. At 13:25,
        // (13*60+25)/10 = 80, and 80 % 9 = 8, which picks id 507 from the 9-entry array.
        todaysTopicId = topicArray[((DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 10) % (topicArray.Length)];
        this.picUpCard = CardDao.GetInst().Get(todaysTopicId);

        // The sprite loads asynchronously; if it comes back null, the renderer keeps its current
        // sprite.
        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Gacha, "Gacha" + todaysTopicId, (topicSprite) =>
        {
            if (topicSprite != null)
            {
                this.topicSpriteRenderer.sprite = topicSprite;
            }
        });

        // The chained assignment gives the shadow text the same value as the main text.
        this.hpTextShadow.text = this.hpText.text = this.picUpCard.hpMax.ToString();
        this.strTextShadow.text = this.strText.text = this.picUpCard.strMax.ToString();
        // Attribute values not listed here leave both attribute labels as they were.
        switch (this.picUpCard.attribute)
        {
            case (int)EnumAttribute.Fire:
                this.attributeTextShadow.text = this.attributeText.text = "火";
                break;
            case (int)EnumAttribute.Water:
                this.attributeTextShadow.text = this.attributeText.text = "水";
                break;
            case (int)EnumAttribute.Wind:
                this.attributeTextShadow.text = this.attributeText.text = "風";
                break;
            case (int)EnumAttribute.FireWater:
                this.attributeTextShadow.text = this.attributeText.text = "火水";
                break;
            case (int)EnumAttribute.WaterWind:
                this.attributeTextShadow.text = this.attributeText.text = "水風";
                break;
            case (int)EnumAttribute.WindFire:
                this.attributeTextShadow.text = this.attributeText.text = "風火";
                break;
            case (int)EnumAttribute.FireWaterWind:
                this.attributeTextShadow.text = this.attributeText.text = "全";
                break;
        }

    }

    public void ButtonChocolateGacha()
    {
        var s = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChocolateGacha");
        // The chocolate gacha dialogs are handed the featured card; the cookie gachas below get
        // none.
        s.GetComponent<ConfirmChocolateGachaController>().picUp = this.picUpCard;
    }

    public void ButtonChocolateGacha10()
    {
        var s = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChocolate10Gacha");
        s.GetComponent<ConfirmChocolate10GachaController>().picUp = this.picUpCard;
    }

    public void ButtonCookieGacha()
    {
        // チュートリアル中で内蔵挙動変あり
        SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCookieGacha");
    }

    public void ButtonSuperCookieGacha()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCookieGachaSuper");
    }
}
