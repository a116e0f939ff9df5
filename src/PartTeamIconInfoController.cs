/*
 * Holds one card icon, a line of text below it and a dark overlay. Each sort writer overwrites
 * that single line, and Disable and Enable toggle the overlay together with its label.
 */
using UnityEngine;

public class PartTeamIconInfoController : MonoBehaviour
{

	public TextMesh levelText;

    public TextMesh iconInfoText;

	public GameObject objBlackBg;

    public IxdaLixPart partIconController;

    /// <summary>
    /// The dark background and the label are shown together here and cleared together by Enable.
    /// </summary>
    public void Disable(string name)
    {
        objBlackBg.GetComponent<SpriteRenderer>().enabled = true;
        iconInfoText.text = name;
    }

    public void Enable()
    {
        objBlackBg.GetComponent<SpriteRenderer>().enabled = false;
        iconInfoText.text = string.Empty;
    }
    public void SortText(string nameSort, int value)
    {
        levelText.text = nameSort + ": " + value;
    }
    public void SortTextStr(string value)
    {
        levelText.text = value;
    }
    public void SordExceedLimit(CardOnHand cardOnHand)
    {
        Card card = CardDao.GetInst().Get(cardOnHand.cardId);
        // An exceed count equal to the card's rank shows MAX; otherwise the count is shown, e.g. +
        // 2.
        if (cardOnHand.exceedLimit == card.rank)
        {
            levelText.text = "MAX";
        }
        else
        {
            levelText.text = "+ " + cardOnHand.exceedLimit;
        }
    }
    public void SortLevel(CardOnHand cardOnHand)
    {
        if (cardOnHand == null || cardOnHand.cardId == 0)
        {
            levelText.text = "Error";
            return;
        }
        // The cap is the level max times the exceed rate, truncated, e.g. 50 × 1.2 = 60. A card at
        // the cap gets its level number coloured.
        int maxLV = (int)(CardDao.GetInst().GetLevelMax(cardOnHand.cardId) * cardOnHand.GetExceedLimitRate());

        if (cardOnHand.level == maxLV)
        {
            // Caps of 100 or more wrap the numbers in a size 32 tag.
            if (maxLV >= 100)
            {
                levelText.text = "Lv: <size=32><color=#F4B4D0>" + cardOnHand.level + "</color>/" + maxLV + "</size>";
            }
            else
            {
                levelText.text = "Lv: <color=#F4B4D0>" + cardOnHand.level + "</color>/" + maxLV;
            }
        }
        else
        {
            if (maxLV >= 100)
            {
                levelText.text = "Lv: <size=32>" + cardOnHand.level + "/" + maxLV + "</size>";
            }
            else
            {
                levelText.text = "Lv: " + cardOnHand.level + "/" + maxLV;
            }
        }
    }

    public void Show(CardOnHand cardOnHand)
    {
        if (cardOnHand == null)
        {
            Debug.LogError("cardonhand should not be null");
            return;
        }

        partIconController.part.GetComponent<PartIconController>().ShowCardById(cardOnHand.cardId);

    }
}
