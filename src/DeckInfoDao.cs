/*
 * Holds the five card slots of one deck and writes every slot change straight to a preference key.
 * Each slot holds an owned-card id, and 0 means empty. The constructor reads those keys. For deck
 * 0, it falls back first to a serialized model of this class saved earlier, then to the latest
 * owned card, and Batch performs the same move into deck 0's keys. The rule checks walk slots 1 to
 * 5 in order and resolve each id through CardOnHandDao and CardDao to a card's cardId, rarity,
 * area or attribute. A slot whose owned card no longer exists is cleared to 0 during a check.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class DeckInfoDao
{
	/// <summary>
	/// Keys are built as prefix, deck id, underscore, slot number, so deck 2 slot 3 is "DECK_2_3".
	/// </summary>
	private const string PRE_KEY_DECK = "DECK_";

    /// <summary>
    /// Slots store CardOnHand ids, which are looked up through CardOnHandDao.Get, not card-table
    /// ids. A value of 0 marks an empty slot that the checks skip.
    /// </summary>
    public int first;
    public int second;
    public int third;
    public int fourth;
    public int fifth;
    /// <summary>
    /// Set uses this id to build its keys. The parameterless constructor leaves it at 0, so Set on
    /// such an instance writes to deck 0's keys.
    /// </summary>
    private int deckId;

    /// <summary>
    /// Leaves all slots at 0. It serves as the template that LoadModelFromPlayerPrefs fills.
    /// </summary>
    public DeckInfoDao()
    {
    }

    public DeckInfoDao(int deckId)
    {
        first = IxdaLixPlayerPrefs.GetInt(PRE_KEY_DECK + deckId + "_1");
        second = IxdaLixPlayerPrefs.GetInt(PRE_KEY_DECK + deckId + "_2");
        third = IxdaLixPlayerPrefs.GetInt(PRE_KEY_DECK + deckId + "_3");
        fourth = IxdaLixPlayerPrefs.GetInt(PRE_KEY_DECK + deckId + "_4");
        fifth = IxdaLixPlayerPrefs.GetInt(PRE_KEY_DECK + deckId + "_5");
        this.deckId = deckId;
        if (deckId == 0 && first == 0) {
            // For deck 0 with an empty first slot, the slots are copied from the whole-object
            // model saved earlier. All five are then written back through Set, so the next load
            // finds them under the per-slot keys.
            DeckInfoDao deckInfoDao = IxdaLixUtil.LoadModelFromPlayerPrefs<DeckInfoDao>(new DeckInfoDao());
            first = deckInfoDao.first;
            second = deckInfoDao.second;
            third = deckInfoDao.third;
            fourth = deckInfoDao.fourth;
            fifth = deckInfoDao.fifth;
            Set(1,first);
            Set(2,second);
            Set(3,third);
            Set(4,fourth);
            Set(5,fifth);
        }

		//未設定のときは最新のカードを登録
		if(deckId == 0 && first == 0){
			// If slot 1 is still 0 after the copy and no owned card exists, the deck stays empty
			// and nothing is written.
			CardOnHand card = CardOnHandDao.GetInst().GetLatest();
			if(card == null){
				return;
			}
			first = card.id;
			Set(1,first);

		}
    }


    /// <summary>
    /// An id of 0 returns true whenever any slot is empty, because empty slots hold 0.
    /// </summary>
    public bool isDeck(int id)
    {

        if (id == first || id == second || id == third || id == fourth || id == fifth)
        {
            return true;
        }

        return false;
    }

    //テーブルをバッチ処理
    public static void Batch()
    {

        // Moves the saved whole-object model into deck 0's per-slot keys, writing the keys
        // directly instead of through Set. If slot 1 is empty and no owned card exists, it returns
        // before writing anything.
        DeckInfoDao old = IxdaLixUtil.LoadModelFromPlayerPrefs<DeckInfoDao>(new DeckInfoDao());

		//未設定のときは最新のカードを登録
		if(old.first == 0){
			CardOnHand card = CardOnHandDao.GetInst().GetLatest();
			if(card == null){
				return;
			}
			old.first = card.id;

		}

        IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "0" + "_1", old.first);
        IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "0" + "_2", old.second);
        IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "0" + "_3", old.third);
        IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "0" + "_4", old.fourth);
        IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "0" + "_5", old.fifth);
    }

    /// <summary>
    /// Returns true as soon as two filled slots resolve to the same cardId. For example, if slots 1
    /// and 2 hold owned ids 11 and 12 and both map to cardId 7, it returns true at slot 2. If a
    /// slot's owned card is missing, that slot is cleared and false is returned at once, so later
    /// slots are not checked.
    /// </summary>
    public bool IsRedundancy()
    {
        List<int> iDList = new List<int>();
        for (int i = 1; i < 6; i++)
        {
            int id = Get(i);
            if (id == 0)
            {
                continue;
            }
            CardOnHand card = CardOnHandDao.GetInst().Get(id);
            if (card == null)
            {
                Set(i, 0);
                return false;
            }
            int cardId = card.cardId;
            if (iDList.Contains(cardId))
            {
                return true;
            }
            else
            {
                iDList.Add(cardId);
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true as soon as a filled slot's rarity differs from rare, and false when every
    /// filled slot matches or the deck is empty. A missing owned card clears its slot and returns
    /// false right away.
    /// </summary>
    public bool IsOnlyRare(int rare)
    {
        for (int i = 1; i < 6; i++)
        {
            int id = Get(i);
            if (id == 0)
            {
                continue;
            }
            CardOnHand card = CardOnHandDao.GetInst().Get(id);
            if (card == null)
            {
                Set(i, 0);
                return false;
            }
            int cardId = card.cardId;
            int r = CardDao.GetInst().GetAttributeAndRareAndForm(cardId).rare;
            if (r != rare)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Works like IsOnlyRare but compares each card's area id. It returns true on the first filled
    /// slot whose area differs from area.
    /// </summary>
    public bool IsOnlyArea(int area)
    {

        for (int i = 1; i < 6; i++)
        {
            int id = Get(i);
            if (id == 0)
            {
                continue;
            }
            CardOnHand card = CardOnHandDao.GetInst().Get(id);
            if (card == null)
            {
                Set(i, 0);
                return false;
            }
            int cardId = card.cardId;
            int s = CardDao.GetInst().GetAreaId(cardId);
            if (area != s)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when every filled slot matches needId; an empty deck gives true. A missing card
    /// clears its slot and is skipped.
    /// </summary>
    public bool IsNeedOnly(int needId)
    {

        for (int i = 1; i < 6; i++)
        {
            int id = Get(i);
            if (id == 0)
            {
                continue;
            }
            // A missing card here is skipped with continue after clearing, unlike the checks
            // above, which return on it.
            CardOnHand card = CardOnHandDao.GetInst().Get(id);
            if (card == null)
            {
                Set(i, 0);
                continue;
            }
            int cardId = card.cardId;
            int attribute = CardDao.GetInst().GetAttribute(cardId).attribute;
            if (!IsNeed(attribute, needId))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A single need such as Fire accepts any attribute that contains it. A pair need such as
    /// FireWater accepts anything sharing at least one element and rejects only the leftover
    /// single, here Wind. FireWaterWind accepts everything. For example, need Water with attribute
    /// WindFire gives false.
    /// </summary>
    private bool IsNeed(int attribute, int needId)
    {

        switch ((EnumAttribute)needId)
        {
            case EnumAttribute.Fire:
                {
                    switch ((EnumAttribute)attribute)
                    {

                        case EnumAttribute.Fire:
                        case EnumAttribute.FireWater:
                        case EnumAttribute.WindFire:
                        case EnumAttribute.FireWaterWind:
                            return true;
                        case EnumAttribute.Water:
                        case EnumAttribute.Wind:
                        case EnumAttribute.WaterWind:
                            // C# forbids falling into the next case. So an attribute value not
                            // listed in the inner switch breaks out here and reaches the final
                            // return false, as does a needId outside the listed cases.
                            return false;
                    }break;
                }
            case EnumAttribute.Water:
                {
                    switch ((EnumAttribute)attribute)
                    {

                        case EnumAttribute.Water:
                        case EnumAttribute.FireWater:
                        case EnumAttribute.WaterWind:
                        case EnumAttribute.FireWaterWind:
                            return true;
                        case EnumAttribute.Fire:
                        case EnumAttribute.Wind:
                        case EnumAttribute.WindFire:
                            return false;
                    }break;
                }
            case EnumAttribute.Wind:
                {
                    switch ((EnumAttribute)attribute)
                    {

                        case EnumAttribute.Wind:
                        case EnumAttribute.WaterWind:
                        case EnumAttribute.WindFire:
                        case EnumAttribute.FireWaterWind:
                            return true;
                        case EnumAttribute.Fire:
                        case EnumAttribute.Water:
                        case EnumAttribute.FireWater:
                            return false;
                    }break;
                }
            case EnumAttribute.FireWater:
                {
                    switch ((EnumAttribute)attribute)
                    {
                        case EnumAttribute.Fire:
                        case EnumAttribute.Water:
                        case EnumAttribute.FireWater:
                        case EnumAttribute.WaterWind:
                        case EnumAttribute.WindFire:
                        case EnumAttribute.FireWaterWind:
                            return true;
                        case EnumAttribute.Wind:
                            return false;
                    }break;
                }
            case EnumAttribute.WaterWind:
                {
                    switch ((EnumAttribute)attribute)
                    {

                        case EnumAttribute.Water:
                        case EnumAttribute.Wind:
                        case EnumAttribute.FireWater:
                        case EnumAttribute.WaterWind:
                        case EnumAttribute.WindFire:
                        case EnumAttribute.FireWaterWind:
                            return true;
                        case EnumAttribute.Fire:
                            return false;
                    }break;
                }
            case EnumAttribute.WindFire:
                {
                    switch ((EnumAttribute)attribute)
                    {

                        case EnumAttribute.Fire:
                        case EnumAttribute.Wind:
                        case EnumAttribute.FireWater:
                        case EnumAttribute.WaterWind:
                        case EnumAttribute.WindFire:
                        case EnumAttribute.FireWaterWind:
                            return true;
                        case EnumAttribute.Water:
                            return false;
                    }break;
                }
            case EnumAttribute.FireWaterWind:
                {
                    return true;
                }
        }
        return false;
    }

	//コストの集計
    public int GetCost()
    {

        // For each of the five slots, CardOnHandDao.Get receives the slot value, 0 included. Only
        // a non-null result adds its card's cost, and missing cards are not cleared here. For
        // example, slots whose cards cost 3 and 5 plus three empty slots give 8.
        int cost = 0;
        for (int i = 1; i <= 5; i++)
        {
            CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(Get(i));
            if (cardOnHand != null)
            {

                Card card = CardDao.GetInst().Get(cardOnHand.cardId);
                cost += card.cost;

            }
        }

        return cost;
    }

    /// <summary>
    /// Slots are numbered from 1 to 5. Any other index logs an error and returns 1.
    /// </summary>
    public int Get(int index)
    {
        switch (index)
        {
            case 1: return first;
            case 2: return second;
            case 3: return third;
            case 4: return fourth;
            case 5: return fifth;
            default:
                Debug.LogError("index should be 1~5 but:" + index);
                break;
        }

        //errro
        return 1;
    }

    /// <summary>
    /// Each write updates the field and its preference key together. An index outside 1 to 5 logs
    /// an error and changes nothing.
    /// </summary>
    public void Set(int index, int value)
    {
        switch (index)
        {
            case 1:
                first = value;
                IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "" +deckId + "_1",value);
                break;
            case 2:
                second = value;
                IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "" + deckId + "_2", value);
                break;
            case 3:
                third = value;
                IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "" + deckId + "_3", value);
                break;
            case 4:
                fourth = value;
                IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "" + deckId + "_4", value);
                break;
            case 5:
                fifth = value;
                IxdaLixPlayerPrefs.SetInt(PRE_KEY_DECK + "" + deckId + "_5", value);
                break;
            default:
                Debug.LogError("index should be 1~5 but:" + index);
                break;
        }
    }

}
