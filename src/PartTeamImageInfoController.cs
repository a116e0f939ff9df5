/*
 * Fills a team card display with the card image, cost, level, and HP and power interpolated for
 * the card's level, and returns the card's cost.
 */
using UnityEngine;

public class PartTeamImageInfoController : MonoBehaviour
{

    public TextMesh hpText;
	public TextMesh powText;
	public TextMesh levelText;
    public TextMesh costText;

    public IxdaLixPart partCardController;

    public int Show(CardOnHand cardOnHand)
    {
        if (cardOnHand == null)
        {
            return 0;
        }

        Card card = CardDao.GetInst().GetMini(cardOnHand.cardId);

        partCardController.part.GetComponent<PartCardController>().Show(card, cardOnHand);

        if (card.lvMax != 1)
        {
            // Linear from level 1 to lvMax, e.g. lvMax 50, level 25, HP 100 to 590: 24/49 of 490
            // is 240, giving 340. lvMax 1 takes the else branch, which avoids a division by zero.
            float percentage = (float)(cardOnHand.level - 1) / (float)(card.lvMax - 1);
            hpText.text = ((int)((float)(card.hpMax - card.hpBase) * percentage + card.hpBase)) + "";
            powText.text = ((int)((float)(card.strMax - card.strBase) * percentage + card.strBase)) + "";
        }
        else
        {
            hpText.text = card.hpMax + "";
            powText.text = card.strMax + "";
        }
        costText.text = card.cost.ToString();
        // A level at the exceed-adjusted cap shows MAX.
        if (cardOnHand.level == (int)(card.lvMax * cardOnHand.GetExceedLimitRate()))
        {
            levelText.text = "MAX";
        }
        else
        {
            levelText.text = "" + cardOnHand.level;
        }
        return card.cost;
    }
}
