/*
 * Runs a province's stage-list popup. ShowStage fills the title, the intro button, the ura entry
 * and one slot per open stage, and the other methods handle taps. A stage tap goes through
 * SelectStage to TryStage, and an ura tap goes through UraBack to TryUra. Each step either stops
 * at a confirm dialog (missing stamps, full card hand, too little AP, uncleared prerequisite) or
 * opens a challenge confirm. The province stored by ShowStage is the state every handler reads, so
 * ShowStage must run before any button handler.
 */
using DG.Tweening;
using UnityEngine;

public class PopUpStageController : MonoBehaviour, IClosable, IStageSelectable
{
    public TextMesh stageTitle;
    /// <summary>
    /// Made visible only when the province is cleared and has a non-zero uraCardId; it then shows a
    /// record for the ura stage.
    /// </summary>
    public GameObject uraBack;
    /// <summary>
    /// Set by ShowStage and read by ButtonIntro, LocalGachaBack and UraBack; until ShowStage runs
    /// it holds the enum's default value.
    /// </summary>
    private EnumProvince province;
    /// <summary>
    /// Shown only when the province is cleared but its uraCardId is 0.
    /// </summary>
    public GameObject uraUndoneLabel;
    public GameObject newLabel;

    /// <summary>
    /// Slots filled in order by ShowStage with the open stages; slot k receives the k-th open
    /// stage.
    /// </summary>
    [SerializeField]
    public GameObject[] stage = new GameObject[5];

    public void Close()
    {
        // Asks the shared PopUpManager to remove this popup's own GameObject.
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
    }

    public void ButtonIntro()
    {
        Province province = ProvinceDao.GetInst().Get(this.province);
        int beforeStory = province.beforeStory;
        // A beforeStory of 0 means the province has no intro story, so the tap does nothing.
        if (beforeStory == 0)
        {
            return;
        }
        // Save is paired with the Pop in the story's completion callback, which also switches the
        // background music back to "Quest".
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        GameObject gameObject = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStory", 1, false, false);
        gameObject.GetComponent<StoryController>().SetStory(beforeStory, delegate
        {
            SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Quest");
        });
    }

    private void Awake()
    {
    }

    public void LocalGachaBack()
    {
        // The confirm is shown before Save, and its close callback dismisses every popup and then
        // calls the Pop that matches this Save.
        GameObject go = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLocalGacha", true);
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        go.GetComponent<ConfirmLocalGachaController>().close = delegate
        {
            SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
            SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
        };
        go.GetComponent<ConfirmLocalGachaController>().SetProvine(this.province);
    }

    public void UraBack()
    {
        // The ura stage is offered only after the all-stamp check for this province passes.
        if (!StageStateDao.GetInst().IsClearAllStamp(this.province))
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNeedClearAllStamp", true);
            return;
        }
        // With a full card hand, TryUra is deferred to the dialog's onContinue; only onContinue is
        // set here, while SelectStage also sets onFinish.
        if (CardOnHandDao.GetInst().HasMaxCard())
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true).GetComponent<ConfirmOverCardLimitController>().onContinue = delegate
            {
                this.TryUra(this.province);
            };
            return;
        }
        this.TryUra(this.province);
    }

    /// <summary>
    /// Five provinces have a hard-coded ura stage id and a prerequisite stage; any other province
    /// goes to the ConfirmChallengeUra dialog, which takes the province itself. Each hard-coded
    /// branch checks three things in order: prerequisite cleared, else a ConfirmCommon message;
    /// enough AP, else the lack-of-AP dialog; otherwise the challenge confirm with both factors at
    /// 1.
    /// </summary>
    private void TryUra(EnumProvince province)
    {
        if (province == EnumProvince.Nankyokusei)
        {
            if (!StageStateDao.GetInst().IsClear(304))
            {
                ConfirmCommon component = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                component.SetTitle("裏ステージはまだ早い！");
                component.SetNote("北海道の紫微宮をクリアしてね！");
            }
            else
            {
                Stage stage = StageDao.GetInst().Get(30058);
                if (UserInfoDao.GetInst().nowAp < stage.ap)
                {
                    // The target name is "id_name", for example "30058_" followed by the stage's
                    // nameJp.
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = stage.id + "_" + stage.nameJp;
                }
                else
                {
                    GameObject gameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallenge", true);
                    gameObject.GetComponent<ConfirmStageChallengeController>().Show(stage, 1f, 1f);
                }
            }
        }
        else if (province == EnumProvince.ShinjukuGyoen)
        {
            if (!StageStateDao.GetInst().IsClear(304))
            {
                ConfirmCommon component2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                component2.SetTitle("裏ステージはまだ早い！");
                component2.SetNote("北海道の紫微宮をクリアしてね！");
            }
            else
            {
                Stage stage2 = StageDao.GetInst().Get(30008);
                if (UserInfoDao.GetInst().nowAp < stage2.ap)
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = stage2.id + "_" + stage2.nameJp;
                }
                else
                {
                    GameObject gameObject2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallenge", true);
                    gameObject2.GetComponent<ConfirmStageChallengeController>().Show(stage2, 1f, 1f);
                    // This is the only branch that adds a cost limit (165) after Show.
                    gameObject2.GetComponent<ConfirmStageChallengeController>().SetCostLimit(165);
                }
            }
        }
        else if (province == EnumProvince.Hokkyokusei)
        {
            // The prerequisite here is stage 30058, the stage the Nankyokusei branch offers, so
            // the two ura stages must be cleared in that order.
            if (!StageStateDao.GetInst().IsClear(30058))
            {
                ConfirmCommon component3 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                component3.SetTitle("裏ステージはまだ早い！");
                component3.SetNote("沖縄の裏南極星をクリアしてね！");
            }
            else
            {
                Stage stage3 = StageDao.GetInst().Get(30060);
                if (UserInfoDao.GetInst().nowAp < stage3.ap)
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = stage3.id + "_" + stage3.nameJp;
                }
                else
                {
                    GameObject gameObject3 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallenge", true);
                    gameObject3.GetComponent<ConfirmStageChallengeController>().Show(stage3, 1f, 1f);
                }
            }
        }
        else if (province == EnumProvince.Titi)
        {
            if (!StageStateDao.GetInst().IsClear(304))
            {
                ConfirmCommon component4 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                component4.SetTitle("裏ステージはまだ早い！");
                component4.SetNote("北海道の紫微宮をクリアしてね！");
            }
            else
            {
                Stage stage4 = StageDao.GetInst().Get(30010);
                if (UserInfoDao.GetInst().nowAp < stage4.ap)
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = stage4.id + "_" + stage4.nameJp;
                }
                else
                {
                    GameObject gameObject4 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallenge", true);
                    gameObject4.GetComponent<ConfirmStageChallengeController>().Show(stage4, 1f, 1f);
                }
            }
        }
        else if (province == EnumProvince.Yumenoshima)
        {
            if (!StageStateDao.GetInst().IsClear(304))
            {
                ConfirmCommon component5 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                component5.SetTitle("裏ステージはまだ早い！");
                component5.SetNote("北海道の紫微宮をクリアしてね！");
            }
            else
            {
                Stage stage5 = StageDao.GetInst().Get(30009);
                if (UserInfoDao.GetInst().nowAp < stage5.ap)
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = stage5.id + "_" + stage5.nameJp;
                }
                else
                {
                    GameObject gameObject5 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallenge", true);
                    gameObject5.GetComponent<ConfirmStageChallengeController>().Show(stage5, 1f, 1f);
                }
            }
        }
        else
        {
            ConfirmChallengeUraController component6 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallengeUra", true).GetComponent<ConfirmChallengeUraController>();
            component6.Show(province);
        }
    }

    public void ShowStage(EnumProvince province)
    {
        // Store the province first, because the button handlers read this field later.
        this.province = province;
        Province province2 = ProvinceDao.GetInst().Get(province);
        // The intro button is hidden when the province is not cleared, or when it is cleared but
        // has no beforeStory. Otherwise the button is left in whatever state the prefab has.
        if (!ProvinceStateDao.GetInst().isClear((int)province))
        {
            base.gameObject.transform.FindChild("ButtonIntro").gameObject.SetActive(false);
        }
        else
        {
            Province province3 = ProvinceDao.GetInst().Get(province);
            int beforeStory = province3.beforeStory;
            if (beforeStory == 0)
            {
                base.gameObject.transform.FindChild("ButtonIntro").gameObject.SetActive(false);
            }
        }
        this.stageTitle.text = province2.nameJp;
        // There are three ura states: not cleared hides both objects; cleared with uraCardId 0
        // shows only the undone label; otherwise shows uraBack.
        if (!ProvinceStateDao.GetInst().isClear(province2.id))
        {
            this.uraBack.SetActive(false);
            this.uraUndoneLabel.SetActive(false);
        }
        else if (province2.uraCardId == 0)
        {
            this.uraBack.SetActive(false);
            this.uraUndoneLabel.SetActive(true);
        }
        else
        {
            this.uraBack.SetActive(true);
            this.uraUndoneLabel.SetActive(false);
            // A stub Stage with only its id set, computed as MyConst.URASTAGE_NO plus the province
            // id, is passed with the flag true.
            Stage stage = new Stage();
            stage.id = MyConst.URASTAGE_NO + province2.id;
            this.uraBack.GetComponent<PartStageRecordController>().ShowStage(stage, true);
        }
        // Keeps the DAO's stage order and filters it to the stages StageStateDao reports as open.
        System.Collections.Generic.List<Stage> stages = StageDao.GetInst().GetStages(province);
        System.Collections.Generic.List<Stage> list = new System.Collections.Generic.List<Stage>();
        int i = stages.Count;
        int j = 0;
        while (j < i)
        {
            if (StageStateDao.GetInst().IsOpen(stages[j]))
            {
                list.Add(stages[j]);
            }
            j++;
        }
        // Open stage k goes into slot k. Slots past the open count are not touched here, and the
        // open count must not exceed the length of stage.
        for (int k = 0; k < list.Count; k++)
        {
            this.stage[k].SetActive(true);
            this.stage[k].GetComponentInChildren<PartStageRecordController>().ShowStage(list[k], false);
        }
    }

    public void SelectStage(Stage stage)
    {
        // With a full hand, onContinue proceeds to TryStage anyway. onFinish calls SelectStage
        // again, so the hand check reruns and shows the dialog again if the hand is still full.
        if (CardOnHandDao.GetInst().HasMaxCard())
        {
            ConfirmOverCardLimitController controller = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true).GetComponent<ConfirmOverCardLimitController>();
            controller.onContinue = delegate
            {
                this.TryStage(stage);
            };
            controller.onFinish = delegate
            {
                this.SelectStage(stage);
            };
            return;
        }
        this.TryStage(stage);
    }

    private void TryStage(Stage stage)
    {
        // The AP check runs first, so a stage the player cannot afford never reaches a challenge
        // dialog.
        if (UserInfoDao.GetInst().nowAp < stage.ap)
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = stage.id + "_" + stage.nameJp;
        }
        else if (stage.province == 10)
        {
            GameObject gameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallengeReview", true);
            gameObject.GetComponent<ConfirmStageChallengeController>().Show(stage, 1f, 1f);
        }
        else
        {
            GameObject gameObject2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallenge", true);
            gameObject2.GetComponent<ConfirmStageChallengeController>().Show(stage, 1f, 1f);
        }
    }
}
