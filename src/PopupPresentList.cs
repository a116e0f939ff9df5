/*
 * One row of the present popup. Show stores the present, shows a new label until PresentDao marks
 * it as shown, and sets an icon and message for its type. ButtonGet hands the stored present back
 * to the PopupPresentController found on the object tagged PopUpPresents.
 */
using UnityEngine;

public class PopupPresentList : IxdaLixPartBase
{
    public TextMesh presentAmount;
    public SpriteRenderer presentImage;
    private Present present;
    public GameObject newLabel;

    public void ButtonGet()
    {
        // Needs an active object tagged PopUpPresents carrying the controller, and Show must have
        // run so that present is set.
        GameObject.FindGameObjectWithTag("PopUpPresents").GetComponent<PopupPresentController>().ButtonGet(present);
    }

    public void Show(Present present)
    {
        this.present = present;

        // The label is read before the controller calls PutPresentShowFlag, so it shows on a
        // present's first display.
        if (!PresentDao.GetInst().IsPresentShown(present.id))
        {
            newLabel.SetActive(true);
        }
        else
        {
            newLabel.SetActive(false);
        }
        
        // Types outside these four cases keep the sprite and text from the previous Show.
        switch ((EnumPresentType)present.presentType)
        {
            case EnumPresentType.Chocolate:
                presentImage.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.Other, "PopUpShopIcon01");
                presentAmount.text = string.Empty + present.presentAmount + "こ\nチョコレートが届いてるよ！";
                break;
            case EnumPresentType.Gold:
                presentImage.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.Other, "Money");
                presentAmount.text = string.Empty + present.presentAmount + "G" + "\nお金が届いてるよ！";
                break;
            case EnumPresentType.Cookie:
                presentImage.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.Other, "Cookie");
                presentAmount.text = string.Empty + present.presentAmount + "こ\nクッキーが届いてるよ！";
                break;
            case EnumPresentType.Card:
                presentImage.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.Other, "Card");
                // Here presentAmount is a card id looked up in CardDao. The text gives the card
                // name and level, for example a card name followed by (lv:3).
                presentAmount.text = CardDao.GetInst().Get(present.presentAmount).name + "(lv:" + present.lv+ ")" +"\nのカードが届いてるよ！";
                break;
        }
    }

}
