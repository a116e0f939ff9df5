/*
 * Fills one row of a tournament ranking, either for deck cost (SetDcRecord) or for answer count
 * (SetTurnRecord). Both set the unit, rank label and value, then call Show for the shared name,
 * reward mark and leader icon. When showResult is false the value is hidden as "?".
 */
using UnityEngine;

public class PartTournamentRankRecordController : MonoBehaviour
{
    // 順位表示
    public TextMesh rankText;

    // ユーザー名表示
    public TextMesh userNameText;

    // 値表示
    public TextMesh valueText;

    // 単位
    public TextMesh unitText;

    // リーダーのアイコン
    public SpriteRenderer iconImage;

    public void SetDcRecord(TournamentRecordModel record, bool showResult)
    {
        this.unitText.text = "dc";

        this.rankText.text = record.rank + "位";
        // Rank 10 gets character size 11 and every other rank gets 13, giving the two-digit label
        // a smaller size.
        if (record.rank == 10)
        {
            rankText.characterSize = 11;
        }
        else
        {
            rankText.characterSize = 13;
        }

        if (showResult)
        {
            this.valueText.text = record.deckCost + string.Empty;
        }
        else
        {
            this.valueText.text = "?";
        }

        this.Show(record);
    }

    public void SetTurnRecord(TournamentRecordModel record, bool showResult)
    {
        this.unitText.text = "問";

        this.rankText.text = record.rank + "着";
        if (record.rank == 10)
        {
            rankText.characterSize = 11;
        }
        else
        {
            rankText.characterSize = 13;
        }

        if (showResult)
        {
            this.valueText.text = record.turn + string.Empty;
        }
        else
        {
            this.valueText.text = "?";
        }

        this.Show(record);
    }

    private void Show(TournamentRecordModel record)
    {
        this.userNameText.text = record.name;

        // The reward mark is shown only for rank 1 and hidden for other ranks; a row without a
        // chocoLabel skips this step.
        if (record.rank == 1 && chocoLabel != null)
        {
            chocoLabel.SetActive(true);
        }
        else if (chocoLabel != null)
        {
            chocoLabel.SetActive(false);
        }

        // The leader icon is looked up by "Icon" plus leaderCardId and assigned only when
        // LoadSprite calls back, so the old sprite stays until then.
        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Icon, "Icon" + record.leaderCardId, (Sprite sprite) =>
                {
                    this.iconImage.sprite = sprite;
                });
    }

    // 報酬獲得した場合チョコ
    public GameObject chocoLabel;
}
