/*
 * Builds and manages the player's party of AllyModel entries held in the inherited list. Init
 * fills it from the saved deck, reading up to five slots of the deck id stored in preferences.
 * InitForTag and InitForTGEvent instead take parallel lists of hand cards and card data, and stamp
 * each ally with a numeric player id. The other methods pass one call to every member: HP refresh
 * through SkillManager, tag flags, and skill countdown steps.
 */
using System.Collections.Generic;

public class AllyGroup : CharactorGroup<AllyModel>
{
    public List<string> idList = new List<string>();

    public void Init()
    {
        int nowDeckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
        for (int i = 0; i < 5; i++)
        {
            // Deck slots are 1-based, so i + 1 maps loop index 0..4 to slots 1..5. A slot with no
            // hand card yields null and is skipped, so the list can end up shorter than five.
            int id = DeckInfoArrayDao.GetInst().Get(nowDeckId, i + 1);
            CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(id);
            if (cardOnHand != null)
            {
                AllyModel ally = new AllyModel(cardOnHand);
                // Only slot 1 becomes leader, so if that slot is empty no member is flagged.
                if (i == 0)
                {
                    ally.isLeader = true;
                }
                this.list.Add(ally);
            }
        }
    }

    public void UpdateHp()
    {
        for (int i = 0; i < this.list.Count; i++)
        {
            SkillManager.UpdateHp(this.list[i]);
        }
    }

    public void InitForTag(string playerId, List<CardOnHand> cardOnHandArray, List<Card> cardArray)
    {
        for (int i = 0; i < cardOnHandArray.Count; i++)
        {
            CardOnHand cardOnHand = cardOnHandArray[i];
            // cardArray is indexed in step with cardOnHandArray and must be at least as long. A
            // null in either list skips that index.
            Card card = cardArray[i];
            if (cardOnHand != null)
            {
                if (card != null)
                {
                    AllyModel ally = new AllyModel(cardOnHand, card);
                    // cardOnHandId is overwritten with the parsed player id, so int.Parse throws
                    // if playerId is not numeric.
                    ally.cardOnHandId = int.Parse(playerId);
                    this.list.Add(ally);
                }
            }
        }
    }

    public void InitForTGEvent(string playerId, List<CardOnHand> cardOnHandArray, List<Card> cardArray, int eventId)
    {
        for (int i = 0; i < cardOnHandArray.Count; i++)
        {
            CardOnHand cardOnHand = cardOnHandArray[i];
            Card card = cardArray[i];
            if (cardOnHand != null)
            {
                if (card != null)
                {
                    if (card.stageId == eventId)
                    {
                        // Cards from the matching stage get 1.5x stats, truncated, so hpMax 101
                        // becomes 151. The Card objects are changed in place, so the caller's list
                        // sees the boost, and calling this again would scale them again.
                        card.hpMax = (int)((float)card.hpMax * 1.5f);
                        card.hpBase = (int)((float)card.hpBase * 1.5f);
                        card.strMax = (int)((float)card.strMax * 1.5f);
                        card.strBase = (int)((float)card.strBase * 1.5f);
                    }
                    AllyModel ally = new AllyModel(cardOnHand, card);
                    ally.cardOnHandId = int.Parse(playerId);
                    this.list.Add(ally);
                }
            }
        }
    }

    public void SetTagFlag()
    {
        foreach (AllyModel current in this.list)
        {
            current.isTag = true;
            current.raised = false;
        }
    }

    public void CoundDownAll(int amount)
    {
        foreach (AllyModel current in this.list)
        {
            current.SkillCountDown(amount);
        }
    }

    public void CoundDownAllForEvent(int amount)
    {
        foreach (AllyModel current in this.list)
        {
            current.SkillCountDownForEvent(amount);
        }
    }
}
