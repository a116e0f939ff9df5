/*
 * Holds one tag-play participant's profile and deck. It is built from local save data, from a
 * dictionary for quests, or from a Photon Hashtable for another player. ToJson writes every field,
 * which the dictionary constructor reads back once deserialized. ToHashTable leaves out playerId,
 * fastest and racio and sends the two lists as JSON strings, which the Hashtable constructor
 * parses, taking playerId from its id argument. deckArray and cardArray stay paired by position,
 * and CreateAllyGroup relies on that pairing to build an AllyGroup.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using ExitGames.Client.Photon;
using MiniJSON;

public class TagPlayerModel
{
    public string playerName;
    public List<IDictionary> deckArray;
    public List<IDictionary> cardArray;
    public int englishLevel;
    public string playerId;
    public int playerLevel;
    public string serverId;
    /// <summary>
    /// fastest and racio are set only by the dictionary constructor; the other constructors leave
    /// them at 0.
    /// </summary>
    public int fastest;
    public int racio;
    public bool selfMode;

    //最初に選択しているキャラになる予定
    public int leaderIcon;

    /// <summary>
    /// Builds the local player from saved data. index picks the deck, but the leader icon always
    /// comes from slot 1 of deck 0, with 9999 when that slot has no card.
    /// </summary>
    public TagPlayerModel(int index = 0)
    {
        var name = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME", "unknown");
        playerName = name;
        playerLevel = UserInfoDao.GetInst().lv;

        var onHand = CardOnHandDao.GetInst().Get(DeckInfoArrayDao.GetInst().Get(0, 1));
        if (onHand == null)
        {
            leaderIcon = 9999;
        }
        else
        {
            leaderIcon = onHand.cardId;
        }


        serverId = UserInfoDao.GetInst().userId;
        deckArray = new List<IDictionary>();
        cardArray = new List<IDictionary>();

        // Deck slots are numbered 1 to 5 and 0 means empty. A slot is added only when its card
        // resolves, so each deckArray entry has its card data at the same position in cardArray.
        for (int i = 0; i < 5; i++)
        {
            var hand = DeckInfoArrayDao.GetInst().Get(index, i + 1);

            if (hand != 0)
            {
                // HACK: 存在しない cardId が渡ってくるのを防ぐ
                var model = CardOnHandDao.GetInst().Get(hand);
                if (model != null)
                {
                    deckArray.Add(model.ToDictionary());
                    cardArray.Add(CardDao.GetInst().Get(model.cardId).ToDictionary());
                }
            }
        }

        // The stored setting is 0-based; for example, the default 0 becomes level 1.
        englishLevel = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) + 1;
    }

    /// <summary>
    /// クエスト用
    /// </summary>
    /// <param name="dic"></param>
    public TagPlayerModel(IDictionary dic)
    {
        playerName = dic["playerName"].ToString();

        playerLevel = int.Parse(dic["playerLevel"].ToString());
        serverId = dic["serverId"].ToString();

        if (dic.Contains("leaderIcon"))
        {
            this.leaderIcon = int.Parse(dic["leaderIcon"].ToString());
        }

        deckArray = new List<IDictionary>();
        foreach (IDictionary dic2 in (IList)dic["deckArray"])
        {
            deckArray.Add(dic2);
        }

        englishLevel = int.Parse(dic["englishLevel"].ToString());
        playerId = dic["playerId"].ToString();

        fastest = int.Parse(dic["fastest"].ToString());
        racio = int.Parse(dic["racio"].ToString());

        cardArray = new List<IDictionary>();
        foreach (IDictionary dic2 in (IList)dic["cardArray"])
        {
            cardArray.Add(dic2);
        }
    }

    /// <summary>
    /// 敵キャラ用
    /// </summary>
    public TagPlayerModel(int id, ExitGames.Client.Photon.Hashtable table, bool selfMode = false)
    {
        this.selfMode = selfMode;

        playerId = id.ToString();

        if (table == null)
        {
            UnityEngine.Debug.Log("null");
        }

        playerName = table["playerName"].ToString();
        IList val = (IList)MiniJSON.Json.Deserialize(table["deckArray"].ToString());
        deckArray = new List<IDictionary>();
        foreach (IDictionary dic in val)
        {
            deckArray.Add(dic);
        }
        IList val2 = (IList)MiniJSON.Json.Deserialize(table["cardArray"].ToString());
        cardArray = new List<IDictionary>();
        foreach (IDictionary dic in val2)
        {
            cardArray.Add(dic);
        }

        englishLevel = int.Parse(table["englishLevel"].ToString());

        playerLevel = int.Parse(table["playerLevel"].ToString());
        serverId = table["serverId"].ToString();

        //最初に選択しているキャラ
        if (table.ContainsKey("leaderIcon"))
        {
            this.leaderIcon = int.Parse(table["leaderIcon"].ToString());
        }
    }

    /// <summary>
    /// The key names match what the dictionary constructor reads, so its output can be fed back
    /// after deserializing.
    /// </summary>
    public string ToJson()
    {
        Dictionary<string, System.Object> json = new Dictionary<string, System.Object>();
        json.Add("playerName", playerName);
        json.Add("deckArray", deckArray);
        json.Add("englishLevel", englishLevel);
        json.Add("playerId", playerId);
        json.Add("fastest", fastest);
        json.Add("racio", racio);
        json.Add("cardArray", cardArray);

        json.Add("playerLevel", playerLevel);
        json.Add("serverId", serverId);
        //最初に選択しているキャラ
        json.Add("leaderIcon", leaderIcon);

        return MiniJSON.Json.Serialize(json);
    }

    /// <summary>
    /// The lists are serialized to strings for transport. playerId, fastest and racio are not
    /// included.
    /// </summary>
    public ExitGames.Client.Photon.Hashtable ToHashTable()
    {
        ExitGames.Client.Photon.Hashtable hashTable = new ExitGames.Client.Photon.Hashtable();
        hashTable.Add("playerName", playerName);
        hashTable.Add("deckArray", Json.Serialize(deckArray));
        hashTable.Add("cardArray", Json.Serialize(cardArray));
        hashTable.Add("englishLevel", englishLevel);

        hashTable.Add("playerLevel", playerLevel);
        hashTable.Add("serverId", serverId);

        //最初に選択しているキャラ
        hashTable.Add("leaderIcon", leaderIcon);

        return hashTable;
    }

    /// <summary>
    /// Rebuilds CardOnHand and Card objects in list order and passes the two lists together, so
    /// their pairing is kept.
    /// </summary>
    public AllyGroup CreateAllyGroup()
    {
        AllyGroup ret = new AllyGroup();

        List<CardOnHand> cards = new List<CardOnHand>();

        foreach (var dic in deckArray)
        {
            cards.Add(new CardOnHand(dic));
        }

        List<Card> cards2 = new List<Card>();
        foreach (var dic in cardArray)
        {
            cards2.Add(new Card(dic));
        }

        ret.InitForTag(this.playerId, cards, cards2);

        ret.SetTagFlag();

        return ret;
    }

    /// <summary>
    /// Same as CreateAllyGroup but initializes the group for the event given by eventId.
    /// </summary>
    public AllyGroup CreateAllyGroupForEvent(int eventId)
    {
        AllyGroup ret = new AllyGroup();

        List<CardOnHand> cards = new List<CardOnHand>();

        foreach (var dic in deckArray)
        {
            cards.Add(new CardOnHand(dic));
        }

        List<Card> cards2 = new List<Card>();
        foreach (var dic in cardArray)
        {
            cards2.Add(new Card(dic));
        }

        ret.InitForTGEvent(this.playerId, cards, cards2, eventId);

        ret.SetTagFlag();

        return ret;

    }
}
