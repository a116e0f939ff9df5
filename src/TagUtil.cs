/// <summary>
/// Ranking kinds and ranges of the tag event ranking screen. The kinds 1 to 4 pick the lists
/// all1 to all4 of the server reply and index the button sprites, whose slot 0 is the unselected look.
/// </summary>
public class TagUtil
{
    /// <summary>連勝数 (all1)</summary>
    public const int RANKING_TYPE_RENSHO = 1;
    /// <summary>ランク (all2)</summary>
    public const int RANKING_TYPE_RANK = 2;
    /// <summary>勝利数 (all3)</summary>
    public const int RANKING_TYPE_SHORI = 3;
    /// <summary>悶絶数 (all4)</summary>
    public const int RANKING_TYPE_MONZETSU = 4;

    /// <summary>全体 (PartTGEventRankingRecordController compares range with 0)</summary>
    public const int RANKING_RANGE_ALL = 0;
    /// <summary>フレンド</summary>
    public const int RANKING_RANGE_FRIEND = 1;
}
