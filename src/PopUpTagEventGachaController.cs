/*
 * Shows the tag event gacha pop-up, with the card id and title read from player prefs. UpdateView
 * redraws the odds and the pull-cycle progress from T_GACHACOUNT, and it is also passed to the
 * gacha process as the callback, so the display follows the new count. Every tenth pull
 * (gachaFixed) is marked as the sure one.
 */
using UnityEngine;

public class PopUpTagEventGachaController : MonoBehaviour {
	
	public TextMesh eventCardRatio;
	public TextMesh untilFixedGachaText;
	
	private const int gachaFixed = 10;
	private const float defMiddleBar = 376f;
	
	private int tagCardId;
	private int gachaCount;
	private const int DEF_RATE = 5;
	public IxdaLixPart anchorCard;
	public TextMesh titleText;
	public WinShineEffect winBar;
	public SpriteMask maskGacha;
	
	void Start() {									
		tagCardId = IxdaLixPlayerPrefs.GetInt("T_CARDID", 0);
		titleText.text = IxdaLixPlayerPrefs.GetString("T_EV_NAME", string.Empty);		
		anchorCard.part.GetComponent<PartCardController>().Show(CardDao.GetInst().Get(tagCardId), null);		
		UpdateView();
	}
	
	public void ButtonShrine() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		
		// Opens the shrine on page 3 when the deck-add purchase is owned, and on page 2 otherwise.
		if(GameFlagDao.GetInst().boughtShrineDeckAdd5) {
			SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShrine", 1, false, true).GetComponent<PopUpShrineController>().SetPage(3);
		} else {
			SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShrine", 1, false, true).GetComponent<PopUpShrineController>().SetPage(2);
		}
	}
	
	public void ButtonClose() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
	}
	
	public void UpdateView() {	
		gachaCount = IxdaLixPlayerPrefs.GetInt("T_GACHACOUNT", 0);
		
		// The next pull is the sure one when count+1 is a multiple of 10, for example a count of 9
		// or 19; then the ratio reads 100, otherwise 10 with the lucky flag or 5 without it.
		if((gachaCount + 1) % gachaFixed == 0) {
			eventCardRatio.text = "<size=24>100</size>\n%";
		} else {
			if(GameFlagDao.GetInst().boughtShrineLetteryLucky) {
				eventCardRatio.text = gachaFixed + "\n%";
			} else {
				eventCardRatio.text = DEF_RATE + "\n%";
			}
		}
		
		if(gachaFixed - (gachaCount % gachaFixed) == 1){
			if(!winBar.IsFlashed()) {
				winBar.DoFlashRepeat(1f);
			}
			
			untilFixedGachaText.text = "次のガチャが本限定キャラ確定！";		
		} else {
			winBar.StopAllCoroutines();
			
			untilFixedGachaText.text = "本限定キャラ確定ガチャまで…  <size=50>"+ (gachaFixed - (gachaCount % gachaFixed)) + "</size>回";		
		}
		
		// The width is 376 times (pulls left minus one) over 10: a count of 3 leaves 7 pulls and
		// gives 376*6/10.
		maskGacha.size = new Vector2(defMiddleBar * (gachaFixed - (gachaCount % gachaFixed) - 1) / 10, maskGacha.size.y);	
	}
	
	public void ButtonGacha() {
		ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTagGacha", true).GetComponent<ConfirmCommon>();
		confirm.SetNote("協力イベント限定キャラ出やすいよ！");
		confirm.SetTitle("チョコ５枚で\n協力ガチャを１回まわす？");
		bool isSure = false;
		// isSure is fixed when the dialog opens, using the count read at the last UpdateView.
		if((gachaCount + 1) % gachaFixed == 0) {
			isSure = true;
		}
		confirm.onYes = () => {
			GachaProsess.TagGacha(tagCardId, isSure, UpdateView , DEF_RATE);
		};
	}
	
	public void ButtonStage() {
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithLoadingSoon("PopUpTagStage", 1, false, true);
	}
	
	public void ButtonChokcoShop() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShop", 1, false, true);
	}
	
}
