/*
 * Fills one pooled stage entry on the stage select screen, or releases it back to the
 * PrefabFactoryFacade when the stage is not open or costs more AP than the user's maximum. Shown
 * entries get stars for the stamps earned, a clear label, a New label, the stage name and its AP
 * cost. A tap marks the stage's new flag as seen and passes the stage to the owning
 * IStageSelectable.
 */
using UnityEngine;

/// <summary>
///   ステージセレクトシーンのステージ部品コントローラ
/// </summary>
public class PartStageRecordController : IxdaLixPartableBehaviour<IStageSelectable>
{

    private Stage stage;
    public GameObject labelClearSprite;
    public GameObject needApText;
    public GameObject stageTitleText;
    public GameObject newLabel;
    public GameObject star1Label;
    public GameObject star2Label;
    public GameObject star3Label;

    /// <summary>
    ///   ステージを表示
    /// </summary>
    public void ShowStage(Stage stage, bool needOpenCheck = true)
    {
        // The open check can be skipped with needOpenCheck false, but the AP check below always
        // runs. Either failure releases the object and returns before any field, including the
        // stage, is set.
        if (needOpenCheck && !StageStateDao.GetInst().IsOpen(stage))
        {
            SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(this.gameObject);
            return;
        }

        if (stage.ap > UserInfoDao.GetInst().maxAp)
        {
            SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(this.gameObject);
            return;
        }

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

        // The clear state decides both the New label and the clear label further down.
        bool isClear = StageStateDao.GetInst().IsClear(stage.id);

        // 特定の地方、もしくはゲーム概要のときはNewフラグで処理 それ以外はクリアで消える
        if (stage.province == 13 || stage.province == 10 || stage.province == 0)
            {
            // In provinces 13, 10 and 0, New is shown until the stage is tapped, which sets this
            // flag in BackSprite, or until it is cleared.
            if (!GameFlagDao.GetInst().GetFlag("PRE_KEY_STAGENEWFLAG" + stage.id, false) && !isClear)
            {
                // The New label is created as a child of this entry and placed at (30, 60, -5), in
                // front of the entry on the z axis.
                this.newLabel = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("LabelNew", this.gameObject);
                this.newLabel.GetComponent<Renderer>().enabled = true;
                TweenFacade.FadeTo(this.newLabel, 1f, 1f, null, null);
                this.newLabel.transform.SetLocalPositionX(30f);
                this.newLabel.transform.SetLocalPositionY(60f);
                this.newLabel.transform.SetLocalPositionZ(-5f);
            }
        }
        else
        {
            // In other provinces, New is shown until the stage is cleared, except for ids from
            // 10000 to 19999, whose id / 10000 is 1 and which never get it.
            if (!isClear && stage.id / 10000 != 1)
            {
                this.newLabel = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("LabelNew", this.gameObject);
                this.newLabel.GetComponent<Renderer>().enabled = true;
                TweenFacade.FadeTo(this.newLabel, 1f, 1f, null, null);
                this.newLabel.transform.SetLocalPositionX(30f);
                this.newLabel.transform.SetLocalPositionY(60f);
                this.newLabel.transform.SetLocalPositionZ(-5f);
            }
        }

        // The entry becomes active only after both checks have passed.
        this.gameObject.SetActive(true);

        this.stage = stage;

        if (isClear)
        {
            this.labelClearSprite.SetActive(true);
        }
        else
        {
            this.labelClearSprite.SetActive(false);
        }

        // The title and AP text fields are optional, and a null field is skipped.
        if (this.stageTitleText != null)
        {
            this.stageTitleText.GetComponent<TextMesh>().text = stage.nameJp;
        }
        if (this.needApText != null)
        {
            this.needApText.GetComponent<TextMesh>().text = stage.ap + string.Empty;
        }
    }

    public void BackSprite()
    {
        // Setting this flag stops the New label in provinces 13, 10 and 0 the next time ShowStage
        // runs for this stage.
        GameFlagDao.GetInst().SetFlag("PRE_KEY_STAGENEWFLAG" + this.stage.id, true);
        this.owner.SelectStage(this.stage);
    }

    /// <summary>
    ///   ステージを見えなくする
    /// </summary>
    public void HideStage()
    {
        // An error is logged on every call, but the entry is still hidden.
        Debug.LogError("dont use it");
        this.gameObject.SetActive(false);
    }
}
