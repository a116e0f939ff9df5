/*
 * Shows one stage entry on the stage select screen: three stars for the stamps earned, the
 * Japanese stage name, and an open or closed look. A tap marks the stage's new flag as seen and
 * passes the stage to the owning IStageSelectable. ShowStage must run before BackSprite, which
 * reads the stored stage.
 */
using UnityEngine;

/// <summary>
///   ステージセレクトシーンのステージ部品コントローラ
/// </summary>
public class PartStageMonthlyRecordController : IxdaLixPartableBehaviour<IStageSelectable>
{

    private Stage stage;
    public GameObject labelOpen;

    public SpriteRenderer backSprite;
    public TextMesh timeText;

    public GameObject stageTitleText;
    public GameObject star1Label;
    public GameObject star2Label;
    public GameObject star3Label;

    /// <summary>
    ///   ステージを表示
    /// </summary>
    public void ShowStage(Stage stage, bool isOpen)
    {
        this.stage = stage;

        // Each of the three stamps in the stored clear state turns on one star.
        var stageState = StageStateDao.GetInst().GetClearState(stage);
        if(stageState.stamp1)
        { 
            this.star1Label.SetActive(true);
        }
        else
        {
            this.star1Label.SetActive(false);
        }

        if (stageState.stamp2)
        {
            this.star2Label.SetActive(true);
        }
        else
        {
            this.star2Label.SetActive(false);
        }

        if (stageState.stamp3)
        {
            this.star3Label.SetActive(true);
        }
        else
        {
            this.star3Label.SetActive(false);
        }

        this.stageTitleText.GetComponent<TextMesh>().text = stage.nameJp;

        // The open look needs both isOpen and a nonzero id. Stage id 0 is always shown gray, with
        // the open label and the time text hidden.
        if (isOpen && stage.id != 0)
        {
            this.labelOpen.SetActive(true);
            this.timeText.gameObject.SetActive(true);

            this.backSprite.color = Color.white;
        }
        else
        {
            this.labelOpen.SetActive(false);
            this.timeText.gameObject.SetActive(false);

            this.backSprite.color = Color.gray;
        }
    }

    public void ShowTime(string timeTextStr)
    {
        // Only sets the text; the time text is visible only when ShowStage chose the open look.
        this.timeText.text = timeTextStr;
    }

    public void BackSprite()
    {
        // A tap on stage id 0 does nothing.
        if (this.stage.id == 0)
        {
            return;
        }

        // The flag key is the prefix plus the id, for example id 205 gives
        // "PRE_KEY_STAGENEWFLAG205". PartStageRecordController reads the same key to decide its
        // New label.
        GameFlagDao.GetInst().SetFlag("PRE_KEY_STAGENEWFLAG" + this.stage.id, true);
        this.owner.SelectStage(this.stage);
    }

    /// <summary>
    ///   ステージを見えなくする
    /// </summary>
    public void HideStage()
    {
        this.gameObject.SetActive(false);
    }
}
