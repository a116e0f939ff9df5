/*
 * Drives the phonetic stage popup: five pages, each tied to one phonetic province, with up to five
 * stage slots and an ura slot per province. Start restores or advances the saved page and sizes
 * the page navigator from which provinces are cleared. UpdateView redraws the page through
 * ShowStage, which hands each open stage to a PartPhoneticStageRecordController slot. Slots call
 * back into SelectStage, which routes to the unlock dialog, a card-limit warning, an AP shortage
 * dialog or the challenge confirm.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpStagePhoneticController : MonoBehaviour
{
    public TextMesh stageTitle;

    public GameObject uraBack;

    /// <summary>
    /// Province of the page now shown. ShowStage sets it; the intro, gacha and ura buttons read it.
    /// </summary>
    private EnumProvince province;

    public GameObject[] stage = new GameObject[5];

    public SimplePageNavi navi;

    /// <summary>
    /// Page n (1 to 5) shows provinceArray[n - 1].
    /// </summary>
    private EnumProvince[] provinceArray = new EnumProvince[] { EnumProvince.Phonetic1, EnumProvince.Phonetic2, EnumProvince.Phonetic3, EnumProvince.Phonetic4, EnumProvince.Phonetic5 };
    public GameObject uraUndoneLabel;

    private int nowPage = 1;

    public void ButtonClose()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
    }

    public void ButtonIntro()
    {
        Province provineData = ProvinceDao.GetInst().Get(province);
        int storyId = provineData.beforeStory;
        // A beforeStory of 0 means the province has no intro story.
        if (storyId == 0)
        {
            return;
        }
        // Save stores the popup stack so the story's finish callback can restore it with Pop.
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        GameObject popUpStory = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStory", 1, false, false);
        popUpStory.GetComponent<StoryController>().SetStory(storyId, () =>
        {
            SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Quest");
        });
    }

    // Use this for initialization
    void Start()
    {
        nowPage = IxdaLixPlayerPrefs.GetInt("PRE_KEY_PONE_PAGE", 1);
        // Only a saved page of 1 is moved. After province 48 is cleared, it jumps to the first
        // page whose listed stage is not yet cleared and stores that page; with all four cleared
        // it stays on 1.
        if (nowPage == 1 && ProvinceStateDao.GetInst().isClear(48))
        {
            if (!StageStateDao.GetInst().IsClear(247))
            {
                nowPage = 2;
                IxdaLixPlayerPrefs.SetInt("PRE_KEY_PONE_PAGE", 2);
            }
            else if (!StageStateDao.GetInst().IsClear(257))
            {
                nowPage = 3;
                IxdaLixPlayerPrefs.SetInt("PRE_KEY_PONE_PAGE", 3);
            }
            else if (!StageStateDao.GetInst().IsClear(262))
            {
                nowPage = 4;
                IxdaLixPlayerPrefs.SetInt("PRE_KEY_PONE_PAGE", 4);
            }
            else if (!StageStateDao.GetInst().IsClear(277))
            {
                nowPage = 5;
                IxdaLixPlayerPrefs.SetInt("PRE_KEY_PONE_PAGE", 5);
            }
        }

        // Page count is 1, plus 1 when province 48 is cleared, plus 1 for each of 49, 51 and 52
        // that is cleared; these count only after 48. Example: 48 and 51 cleared gives 3.
        int naviMax = 1;
        if (ProvinceStateDao.GetInst().isClear(48))
        {
            naviMax += 1;
            if (ProvinceStateDao.GetInst().isClear(49))
            {
                naviMax +=1;
            }
            if (ProvinceStateDao.GetInst().isClear(51))
            {
                naviMax+=1;
            }
            if (ProvinceStateDao.GetInst().isClear(52))
            {
                naviMax+=1;
            }
        }
        // Each page change is saved before redrawing, so reopening the popup returns to that page.
        navi.Init(nowPage, naviMax, (int pageNo) =>
        {
            nowPage = pageNo;
            IxdaLixPlayerPrefs.SetInt("PRE_KEY_PONE_PAGE", nowPage);
			UpdateView();
        });
        UpdateView();
    }



	public void UpdateView(){

        ShowStage(provinceArray[nowPage - 1]);
	}

    public void LocalGachaBack()
    {
        GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLocalGacha", true);
        // Saved so the close callback can dismiss every popup and then restore the stack.
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        confirm.GetComponent<ConfirmLocalGachaController>().close = ()=>{
            SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp ();
            SingletonMonoBehaviour<PopUpManager>.Instance.Pop ();
        };

        confirm.GetComponent<ConfirmLocalGachaController>().SetProvine(this.province);
    }


    public void UraBack()
    {
        // Ura needs every stamp of the province. At the card limit, the challenge goes ahead only
        // if the player continues past the warning.
        if (!StageStateDao.GetInst().IsClearAllStamp(province)){
            SingletonMonoBehaviour <ConfirmManager>.Instance.ShowConfirm ("ConfirmNeedClearAllStamp", true);
            return;
        }
        if (CardOnHandDao.GetInst ().HasMaxCard ()) {
            GameObject confirm = SingletonMonoBehaviour <ConfirmManager>.Instance.ShowConfirm ("ConfirmOverCardLimit", true);
            confirm.GetComponent<ConfirmOverCardLimitController>().onContinue = ()=>{
                TryUra (province);
            };
        }else{
            TryUra(province);
        }
    }
    private void TryUra (EnumProvince province){
        ConfirmChallengeUraController confirm = SingletonMonoBehaviour <ConfirmManager>.Instance.ShowConfirm ("ConfirmChallengeUra", true).GetComponent<ConfirmChallengeUraController>();
        confirm.Show(province);
    }
    public void ShowStage(EnumProvince province)
    {
        this.province = province;
        Province provinceProfile = ProvinceDao.GetInst().Get(province);

        stageTitle.text = provinceProfile.nameJp;
        // Three ura states: a province not yet cleared hides both objects; a cleared province
        // without an ura card shows the undone label; otherwise a stage built with id URASTAGE_NO
        // plus the province id is shown in the ura slot.
        if (!ProvinceStateDao.GetInst().isClear(provinceProfile.id))
        {
            uraBack.SetActive(false);
            uraUndoneLabel.SetActive(false);
        }
        else if (provinceProfile.uraCardId == 0)
        {
            uraBack.SetActive(false);
            uraUndoneLabel.SetActive(true);
        }
        else
        {
            uraBack.SetActive(true);
            uraUndoneLabel.SetActive(false);
            Stage stage = new Stage();
            stage.id = MyConst.URASTAGE_NO + provinceProfile.id;
            uraBack.GetComponent<PartStageRecordController>().ShowStage(stage, true);
        }

        List<Stage> stages = StageDao.GetInst().GetStages(province);
        List<Stage> viewStages = new List<Stage>();
        int stageCount = stages.Count;
        // Hides slots by list position for unopened stages and keeps open ones in order. The loop
        // below then sets the final visibility.
        for (int i = 0; i < stageCount; i++)
        {
            if (!StageStateDao.GetInst().IsOpen(stages[i]))
            {
                stage[i].SetActive(false);
            }
            else
            {
                viewStages.Add(stages[i]);
            }
        }

        // Open stages fill slots from the left and the remaining slots are hidden. Example: four
        // stages with the second unopened show stages 1, 3 and 4 in slots 0 to 2.
        for (int i = 0; i < 5; i++)
        {
            if (i < viewStages.Count)
            {
                stage[i].SetActive(true);
                stage[i].GetComponentInChildren<PartPhoneticStageRecordController>().ShowStage(viewStages[i]);
            }
            else
            {
                stage[i].SetActive(false);
            }
        }
    }

    public void SelectStage(Stage stage, bool isOpen)
    {
        // isOpen is the slot's needTimeCheck. A stage still counting down opens the unlock dialog
        // instead.
        if (!isOpen)
        {
            SingletonMonoBehaviour <ConfirmManager>.Instance.ShowConfirm ("ConfirmPhoneticProgress", true);
            return;
        }

        if (CardOnHandDao.GetInst().HasMaxCard())
        {
            GameObject confirm = SingletonMonoBehaviour <ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true);
            confirm.GetComponent<ConfirmOverCardLimitController>().onContinue = () =>
            {
                TryStage(stage);
            };
        }
        else
        {
            TryStage(stage);
        }
    }

    private void TryStage(Stage stage)
    {
        // AP is checked before the challenge confirm. The shortage dialog gets the stage id and
        // name joined by an underscore.
        if (UserInfoDao.GetInst().nowAp < stage.ap)
        {
            GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true);
            confirm.GetComponent<ConfirmLackOfApController>().targetName = stage.id + "_" + stage.nameJp;
            return;
        }

        // Province 10 uses the review challenge confirm. Both confirms receive the same arguments.
        if (stage.province == 10)
        {
            GameObject confirmComp = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallengeReview", true);
            ConfirmStageChallengeController confirm = confirmComp.GetComponent<ConfirmStageChallengeController>();
            confirm.Show(stage, 1f, 1f);
        }
        else
        {
            GameObject confirmComp = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallenge", true);
            ConfirmStageChallengeController confirm = confirmComp.GetComponent<ConfirmStageChallengeController>();
            confirm.Show(stage, 1f, 1f);
        }
    }
}
