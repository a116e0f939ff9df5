/*
 * Row type recording an obtained card, keyed by cardId, with a shownNew flag.
 */
using UnityEngine;

public class GetCardRecord
{

    [EasySQLiteManager.PrimaryKey]
    public int cardId { get; set; }

    public bool shownNew{ get; set; }

}
