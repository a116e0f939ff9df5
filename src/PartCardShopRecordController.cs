/*
 * Fills one row of the card shop list with a card's icon, its price in chocolate or cookies, and
 * its name and level. A tap on the row opens the ConfirmBuyCard dialog with the same shop entry
 * and currency type. Show must be called before BackSprite, which reads the stored entry and type.
 */
using UnityEngine;

/// <summary>
/// カードショップページ部品コントローラ
/// </summary>
public class PartCardShopRecordController : MonoBehaviour
{
    public SpriteRenderer labelSpriteIconView;
    public TextMesh       textCardPriceView;
    public TextMesh       textCardTitleView;

    private EnumPresentType type;
    private CardShop          cardShop;

    public void Show(CardShop cardShop, EnumPresentType type)
    {
        this.cardShop    = cardShop;
        var iconId       = cardShop.cardIdList;
        // The icon loads asynchronously; if the callback gets a null sprite, the row keeps
        // whatever sprite it already had.
        SpriteFactoryFacade.Instance.LoadSprite(EnumSpriteType.Icon, "Icon" + iconId, sprite =>
        {
            if (sprite != null)
            {
                this.labelSpriteIconView.sprite = sprite;
            }
        });

        // Only Chocolate and Cookie have a price text. Any other type logs an error and leaves the
        // price text unchanged, but the type is still stored below.
        switch (type)
        {
            case EnumPresentType.Chocolate:
                this.textCardPriceView.text = "チョコ" + cardShop.chocolate + "こ";
                break;
            case EnumPresentType.Cookie:
                this.textCardPriceView.text = "クッキー" + cardShop.cookie + "こ";
                break;
            default:
                Debug.LogError("type shouldn't be " + type.ToString());
                break;
        }

        this.textCardTitleView.text = cardShop.GetName() + " lv." + cardShop.lv;
        this.type = type;
    }

    public void BackSprite()
    {
        var confirmBuyCard = ConfirmManager.Instance.ShowConfirm("ConfirmBuyCard", true);
        confirmBuyCard.GetComponent<ConfirmBuyCardController>().Set(cardShop, type);
    }
}
