/*
 * Holds one row of the event ranking: a name, a card id, the four ranking scores, a user id, and
 * the rank no that SortList writes. One constructor reads a row from a deserialized server
 * dictionary; the other builds the local player's row from saved preferences and the deck's card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TGEventRankingModel {

    public int no;

	public string name;
	public int cardId;
    public int rank;
    public int rensho;
    public int shori;
    public int monzetsu;
	public string userId;


	/// <summary>
	/// Every key must be present and each numeric value must parse as an int, or this throws.
	/// </summary>
	public TGEventRankingModel(IDictionary dic)
	{

		name = dic["name"].ToString();
		cardId = int.Parse(dic["cardId"].ToString());
        rank = int.Parse(dic["rank"].ToString());
        rensho = int.Parse(dic["rensho"].ToString());
        shori = int.Parse(dic["shori"].ToString());
        monzetsu = int.Parse(dic["monzetsu"].ToString());
        userId = dic["userId"].ToString();

	}

	public TGEventRankingModel()
    {
		// Unset preferences fall back to "unknown" and zeros.
		name = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME","unknown");
		CardOnHand card = CardOnHandDao.GetInst ().Get(DeckInfoArrayDao.GetInst().Get(0,1));
		cardId = card.cardId;
        rank = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK", 0);
        rensho = IxdaLixPlayerPrefs.GetInt("PK_TGE_CWIN", 0);
        shori = IxdaLixPlayerPrefs.GetInt("PK_TGE_TWIN", 0);
        monzetsu = IxdaLixPlayerPrefs.GetInt("PK_TGE_MONZETSU", 0);
        userId = UserInfoDao.GetInst().userId;
    }


}
