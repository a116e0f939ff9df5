/*
 * Shows the dialog for challenging a province's Ura stage. Show sets the AP cost to half of the
 * maximum AP, looks up the province, shows its name and a drop rate, and stores the province so
 * OnEnable can redraw it when the dialog is enabled again. ButtonYes either opens a lack-of-AP
 * confirm or starts the stage at that cost. LibraryButton saves the screen, pop-up and confirm
 * stacks before it opens the library, and pops all three when the library closes.
 */
using UnityEngine;

public class ConfirmChallengeUraController : MonoBehaviour, IClosable
{
    public TextMesh apText;
    public TextMesh provinceText;

    public TextMesh dropText;

    private Province province;
    private int needAp;
    private float dropRate;

    /// <summary>
    /// OnEnable redraws only when this differs from EnumProvince.All.
    /// </summary>
    private EnumProvince enumProvince;
    public void Close()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
    }

    public void OnEnable()
    {
        if(enumProvince != EnumProvince.All)   {
            Show(enumProvince);
        }
    }
	public void Show(EnumProvince enumProvince)
	{
        this.enumProvince = enumProvince; 
		// Integer division truncates, so a maxAp of 25 gives a cost of 12.
		needAp = UserInfoDao.GetInst ().maxAp / 2;
		apText.text = needAp + MyConst.apUnit;
		province = ProvinceDao.GetInst ().Get(enumProvince);
		provinceText.text = province.nameJp;

		dropRate = ProvinceDao.GetInst ().GetUraBossDropRate(enumProvince);
		// The leader skill comes from the card DeckInfoArrayDao returns for the saved deck id and
		// index 1. The helper skill is rebuilt only when a helper card id is stored, so the
		// adjustment below reflects both.
		CardOnHand cardOnHand = CardOnHandDao.GetInst ().Get(DeckInfoArrayDao.GetInst ().Get(IxdaLixPlayerPrefs.GetInt ("PREF_KEY_NOW_DECKID"), 1));
		SkillManager.leaderSkill = SkillManager.BuildLeaderSkill (CardDao.GetInst ().Get (cardOnHand.cardId), cardOnHand.id);
		int helperId = IxdaLixPlayerPrefs.GetInt ("PRF_KEY_HELPER_CARDID");
		if (helperId != 0) {
			SkillManager.helperSkill = SkillManager.BuildLeaderSkill (CardDao.GetInst ().Get (helperId), cardOnHand.id);
		}
		var multiple = SkillManager.GetCardGetAdjust ();

        // The adjustment is added before the shrine bonus multiplies: a base of 10 plus 2 gives
        // 12, and 18 with the bonus.
        dropRate += multiple;
        if(GameFlagDao.GetInst().boughtShrineDropRateAdd50) {
            dropRate = dropRate * 1.5f;
        }
		dropText.text = dropRate + "%";
		// When GetCardLogic.IsOverLimit returns true, the display shows 0% whatever the computed
		// rate.
		if (GetCardLogic.IsOverLimit ()) {
			dropText.text = "0%";
		}
    }
    public void ButtonYes()
    {
        if (UserInfoDao.GetInst().nowAp < needAp)
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp").GetComponent<ConfirmLackOfApController>().targetName = "裏" + province.nameJp;
        }
        else
        {
            ChallengeUtil.GoUraStage(province, needAp);
        }
    }

    public void ButtonNo()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
    }

    public void LibraryButton()
    {

        SingletonMonoBehaviour<ScreenManager>.Instance.Save();
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenLibrary", delegate(GameObject screen)
        {
            screen.GetComponent<ScreenLibraryController>().Show((EnumProvince)province.id, 1, false);
            screen.GetComponent<ScreenLibraryController>().onClose = delegate()
            {
            	SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
            	SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
            	SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
            };
        });
    }
}
