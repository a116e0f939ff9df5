/*
 * Row type for the CardLevel table: an ex value for each level, keyed by level.
 */
using UnityEngine;

public class CardLevel
{
	public CardLevel ()
	{
	}

	[EasySQLiteManager.PrimaryKey]
	public int level {
		get;
		set;
	}

	public int ex {
		get;
		set;
	}

}
