/*
 * Computes the experience a material card gives when strengthening and a gold amount for a leader
 * card, both from CardDao data and the card's level.
 */
using UnityEngine;

public static class StrengthenLogic {
	public static int CalculateExp(int LeaderElement, CardOnHand cardOnHand, Card card) {
		Card targetCard = CardDao.GetInst().Get(cardOnHand.cardId);

		float elementDifference;
		if (LeaderElement == targetCard.attribute) {
			elementDifference = 1;
		}
		else {
			elementDifference = 0.8f;
		}

		// レアリティごとの素材のEXP量
		float rarityDifference = 1;

		switch (targetCard.rank) {
			case 1:
				rarityDifference = 1;
				break;
			case 2:
				rarityDifference = 2;
				break;
			case 3:
				rarityDifference = 3;
				break;
			case 4:
				rarityDifference = 4;
				break;
			case 5:
				rarityDifference = 5;
				break;
			case 6:
                rarityDifference = 6;
                break;
			case 7:
				rarityDifference = 10;
				break;
			default:
				Debug.Log("there is no rank :" + card.rank);
				break;
		}

		// Example: level 10, enhanceValue 2, same attribute as the leader and rank 3 give (10 + 2)
		// × 2 × 1 × 3 = 72; a different attribute scales this by 0.8.
		return (int)((10f + (cardOnHand.level / 5f)) * targetCard.enhanceValue * elementDifference * rarityDifference);
	}

	public static int CalculateGold(CardOnHand leaderCardInfo) {
        float[] rarityDifference = { 1, 1, 1.5f, 2, 3, 5, 5 };
		Card leaderCard = CardDao.GetInst().Get(leaderCardInfo.cardId);

		// level / 5 is integer division: rank 4, level 12 and cost 20 give 2 × 12 × 50 = 1200.
		// Ranks outside 1 to 7 throw here.
		return (int)(rarityDifference[leaderCard.rank - 1] * (10 + (leaderCardInfo.level / 5)) * (leaderCard.cost + 30));
	}
}
