/*
 * Row type for the static CardShop table, holding chocolate and cookie amounts and a level, with
 * GetName giving its display label.
 */
using UnityEngine;

public class CardShop
{
	public CardShop ()
	{
	}

	[EasySQLiteManager.PrimaryKey]
	public int id {
		get;
		set;
	}
	
	public int cardIdList {
        get;
        set;
    }

	public int chocolate {
		get;
		set;
	}

	public int cookie {
		get;
		set;
	}

	public int lv {
		get;
		set;
	}

	public string GetName ()
	{
		// 9001 and 9002 get fixed labels with no Card lookup; any other value is used as a Card
		// id.
		switch (cardIdList) {
		case 9001:
			return "４種のニート達";
		case 9002:
			return "４種のネオニート達";
		default:
			return CardDao.GetInst ().Get (cardIdList).name;
		}
	}
}
