/*
 * Draws one card per call for each gacha kind. Most methods roll a rank from a weight array,
 * sometimes switched by a tutorial or shrine flag read from GameFlagDao, then ask CardDao for a
 * card of that rank. The province draw instead shuffles that province's card ids from the static
 * database and prefers cards with no record in GetCardRecordDao.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Card draws for each gacha kind. IxdaLixUtil.EncountArray picks an index from a weight array, and
/// +1 turns it into a 1-based rank, so weight index 0 is rank 1.
/// </summary>
public static class GachaLogic {
	#region クリアスペシャルガチャ

	public static Card GetClearSpecialGacha() {
	    int selectedRank;
	    // While the tutorial flag is set, all weight sits on index 6, so the draw is always rank 7
	    // and comes from the first-time lookup.
	    if (GameFlagDao.GetInst().needTutorial) {
	        selectedRank = IxdaLixUtil.EncountArray(new float[] { 0, 0, 0, 0, 0, 0, 100 }) + 1;
	        return CardDao.GetInst().GetCardByRankForFirst(selectedRank);
	    }

		// Only ranks 4 to 7 carry weight here: 10, 20, 30 and 40 out of 100.
		selectedRank = IxdaLixUtil.EncountArray(new float[] { 0, 0, 0, 10, 20, 30, 40 }) + 1;
		return CardDao.GetInst().GetCardByRankForGacha(selectedRank);
	}

    #endregion

    #region TG筆不祭

    public static Card GetTGEventFix(int eventId)
    {
        int selectedRank;
        // The flag set by ShrineLogic.Pray(11) moves weight from rank 4 to rank 5, giving 80/20
        // instead of 90/10.
        if (GameFlagDao.GetInst().boughtShrineLetteryLucky)
        {
            selectedRank = IxdaLixUtil.EncountArray(new float[] { 0, 0, 0, 80, 20 }) + 1;
        }
        else {
            selectedRank = IxdaLixUtil.EncountArray(new float[] { 0, 0, 0, 90, 10 }) + 1;
        }

        Card card;
        // Range(0, 2) on ints never returns 2, so the event's own pool and the common pool each
        // get half the draws.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            card = CardDao.GetInst().GetCardForEvent(selectedRank, eventId);
        }
        else {
            card = CardDao.GetInst().GetCardForEventCommon(selectedRank);
        }

        // カードが存在しなかったら別のイベントから探す
        if (card == null) {
            // A null result rerolls both rank and pool with the same eventId, so the call returns
            // only once some roll yields a card.
            return GetTGEventFix(eventId);

        }
        return card;
    }

    #endregion

    #region TG記念品

    public static Card GetTGEventLimitCard(int eventId)
    {
        int selectedRank;
        if (GameFlagDao.GetInst().boughtShrineLetteryLucky)
        {
            selectedRank = IxdaLixUtil.EncountArray(new float[] { 50, 30, 10, 8, 2 }) + 1;
        }
        else{
            selectedRank = IxdaLixUtil.EncountArray(new float[] { 50, 30, 10, 9, 1 }) + 1;
        }

        Card card = CardDao.GetInst().GetCardForEvent(selectedRank, eventId);

        // カードが存在しなかったら別のイベントから探す
        if (card == null)
        {
            return GetTGEventLimitCard(eventId);

        }
        return card;
    }

    #endregion

    #region TG一般

    public static Card GetTGEventCommonCard(int eventId)
    {
        int selectedRank;
        if (GameFlagDao.GetInst().boughtShrineLetteryLucky)
        {
            selectedRank = IxdaLixUtil.EncountArray(new float[] { 10, 10, 70, 8, 2 }) + 1;
        }
        else {
            selectedRank = IxdaLixUtil.EncountArray(new float[] { 10, 10, 70, 9, 1 }) + 1;
        }

        // Unlike the two draws above, a null card is returned to the caller without a retry.
        Card card = CardDao.GetInst().GetCardForEventCommon(selectedRank);
        return card;
    }

    #endregion

    #region 県や国のゲット

    public static Card GetLocalGacha(EnumProvince province)
    {
		var staticStorageManager = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB;

		// ORDER BY RANDOM() shuffles the ids, so the element 0 taken at the end varies between
		// calls.
		List<int> cardIdList = staticStorageManager.ExecuteSelectInt("Select Card.id From Card Left Outer Join Stage On Card.stageId = Stage.id Where Stage.province = " + (int)province + " ORDER BY RANDOM();");

        List<int> restCardId = new List<int>();
        foreach (int cardId in cardIdList)
        {
            // Keeps cards with no record; if every card of the province has one, the whole
            // shuffled list is used instead.
            if (GetCardRecordDao.GetInst().Get(cardId) == null)
            {
                restCardId.Add(cardId);
            }
        }

        List<Card> restCard = new List<Card>();

        if (restCardId.Count == 0)
        {
            foreach (int cardId in cardIdList)
            {
                restCard.Add(CardDao.GetInst().Get(cardId));
            }
        }
        else{
            foreach (int cardId in restCardId)
            {
                restCard.Add(CardDao.GetInst().Get(cardId));
            }
            // Among new cards the lowest nowForm wins; List.Sort is not stable, so cards with
            // equal nowForm need not keep their shuffled order.
            restCard.Sort((x, y) => x.nowForm - y.nowForm);
        }

		// A province with no cards leaves restCard empty, and this index throws.
		return restCard[0];
    }

    #endregion

    #region チョコ
    
    public static Card GetChocolateGacha(Card picUpCard = null)
    {
        if (picUpCard != null && IxdaLixUtil.Encount(8f)){
            return picUpCard;
        }

		// Weights 36, 32, 24 and 8 spread the roll over ranks 4 to 7.
		var selectedRank = IxdaLixUtil.EncountArray(new float[] { 0, 0, 0, 36, 32, 24, 8 }) + 1;
		
        // ★７だったらモンゼツの可能性を入れてみる
        if (selectedRank == 7) {
            // タカミは10%で出る
            if (IxdaLixUtil.Encount(10f))
            {
                return CardDao.GetInst().GetCardByRankRareForGachaMonzetsu();
            }
            return CardDao.GetInst().GetCardByRankRareForGacha(selectedRank, 2);
        }

		return CardDao.GetInst().GetCardByRankRareForGacha(selectedRank, 2);
	}
    
    public static Card GetChocolate10Gacha(Card picUpCard)
    {
        if (picUpCard != null && IxdaLixUtil.Encount(50f))
        {
            return picUpCard;
        }

        // When the pick-up check fails, all weight on index 6 makes this rank 7, drawn through
        // GetCardByRank rather than the gacha lookup.
        int selectedRank = IxdaLixUtil.EncountArray(new float[] { 0, 0, 0, 0, 0, 0, 100 }) + 1;
        return CardDao.GetInst().GetCardByRank(selectedRank);
    }

    #endregion

    #region クッキー抽選

    public static Card GetCookieGacha()
    {
        int selectedRank = IxdaLixUtil.EncountArray(new float[] { 60, 40, 0, 0, 0, 0, 0 }) + 1;
        return CardDao.GetInst().GetCardByRankForGacha(selectedRank);
    }

    #endregion

    #region カードから出るクッキー抽選

    public static Card GetCookieSuperGacha()
    {
        return CardDao.GetInst().GetSuperCookieCard();
    }

    #endregion
}
