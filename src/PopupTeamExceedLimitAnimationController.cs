/*
 * Runs the result popup shown after a limit break. SetSacrificeIconInfo fills the sacrificed-card
 * icons, the leader's card art and the before/after max-level and limit-break labels, and records
 * whether the leader has reached its cap. The remaining public methods replace the sacrifice icons
 * with effect prefabs, reveal the card, or skip ahead through the effect controller. OkButton
 * saves which card to preselect, reopens the exceed-limit screen with the same onFinish callback
 * and dismisses the popup. Start switches to high performance mode and OkButton switches back to
 * low.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopupTeamExceedLimitAnimationController : MonoBehaviour
{
	public TextMesh labelMaxBeforeText;
	public TextMesh labelMaxAfterText;
	public GameObject labelMaxPanel;
	public TextMesh exceedLimitBeforeText;
	public TextMesh exceedLimitAfterText;
	public GameObject exceedLimitPanel;
	public GameObject[] objIconAnimation = new GameObject[Max_Card_Sacrifice];
	public IxdaLixPart[] partIconSacrifice = new IxdaLixPart[Max_Card_Sacrifice];
	public IxdaLixPart objImageToEvolve;
	private int animationCounter = 0;
	private int maxSacrificeCard = 0;
	private Card cardEvolve;
 	/// <summary>
 	/// SetSacrificeIconInfo indexes partIconSacrifice by list position, so the sacrifice list must
 	/// hold no more than this many cards.
 	/// </summary>
 	private const int Max_Card_Sacrifice = 8;
	private bool isMax;
	private int nowCardOnHandId;
	private CardOnHand cardOnHand;
        private Action onFinish;
	
	void Start()
	{
        	gameObject.transform.SetLocalPositionZ (-3f);
            PerformanceManager.ChangeHighPerformance();
	}
	
	public void SetSacrificeIconInfo(List<CardOnHand> sacrificeCardOnHandArray, 
		CardOnHand leaderCardOnHandInfo, 
		int imageToEvolve,
		int beforeExceedLimit,
                Action onFinish)
	{
        	  this.onFinish = onFinish;
		// Last valid index rather than a count; PartIconExceedLimit loops up to and including it,
		// so an empty list gives -1 and no icon is touched.
		maxSacrificeCard = sacrificeCardOnHandArray.Count - 1;
		this.cardOnHand = leaderCardOnHandInfo;
		for(int i = 0; i < sacrificeCardOnHandArray.Count; ++i)
		{
			partIconSacrifice[i].part.GetComponent<PartIconController>().ShowCardById(sacrificeCardOnHandArray[i].cardId);
			partIconSacrifice[i].part.gameObject.transform.SetLocalPositionZ (-5f);
		}
		cardEvolve = CardDao.GetInst().Get(leaderCardOnHandInfo.cardId);
		objImageToEvolve.part.GetComponent<PartCardController> ().Show (CardDao.GetInst().Get(imageToEvolve),leaderCardOnHandInfo);
		int nowExceedLimit = beforeExceedLimit; 
		int nextExceedLimit = leaderCardOnHandInfo.exceedLimit;
		// The max-level labels are lvMax scaled by the old and new rates, truncated by the int
		// cast; for example lvMax 99 at rate 1.2 gives 118.8, shown as 118.
		labelMaxBeforeText.text =  string.Empty + (int)(cardEvolve.lvMax * leaderCardOnHandInfo.GetBeforeExceedLimitRate(beforeExceedLimit));
		labelMaxAfterText.text = string.Empty + (int)(cardEvolve.lvMax * leaderCardOnHandInfo.GetExceedLimitRate());
		exceedLimitBeforeText.text = "+" + nowExceedLimit;
		// A leader whose exceedLimit equals its card rank is at the cap: the label reads Max and
		// isMax makes OkButton store 0, so the reopened screen starts with no leader instead of
		// reselecting this one.
		if(cardEvolve.rank == leaderCardOnHandInfo.exceedLimit)
		{
			exceedLimitAfterText.text = ("Max");
			isMax = true;
		}
		else
		{
			exceedLimitAfterText.text = "+" + nextExceedLimit.ToString();
			isMax = false;
			nowCardOnHandId = leaderCardOnHandInfo.id;
		}
	}
	
	public void PlaySfx(string name)
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect(name);
	}
	
	public void ShowCard()
	{
		objImageToEvolve.part.gameObject.SetActive(true);
		objImageToEvolve.part.GetComponent<PartCardController>().Show(cardEvolve,cardOnHand);
	}
	
	public void PartIconExceedLimit ()
	{
		// animationCounter is never reset, so once every icon is processed a further call does
		// nothing.
		while(animationCounter <= maxSacrificeCard)
		{
		 	objIconAnimation[animationCounter] = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PartIconExceedLimit", objIconAnimation[animationCounter]);
			partIconSacrifice[animationCounter].part.gameObject.SetActive(false);	 
		 	++animationCounter;
		}
	}
	
	public void OkButton()
	{
		// ScreenTeamExceedLimitController.Start reads this key one frame after opening and passes
		// the card to PutSwapTeamCard to select it again.
		if(!isMax)
            IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_TARGET_CARD", nowCardOnHandId);
		else
            IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_TARGET_CARD", 0);
		
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxButtonClick");
        // The callback gives the new screen this popup's onFinish, so its Back still reaches the
        // caller's callback.
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamExceedLimit", delegate(GameObject screen)
            {
                screen.GetComponent<ScreenTeamExceedLimitController>().onFinish = this.onFinish;
            }, false);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Quest");
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		PerformanceManager.ChangeLowPerformance();
		
	}
	 public void StorySkip()
	{
		EffControllerScript effController = GetComponent<EffControllerScript>();
		// After telling the effect controller to skip, the evolved card is shown directly, the
		// same way ShowCard shows it.
		effController.SkipStart (6f);
		objImageToEvolve.part.gameObject.SetActive(true);
		objImageToEvolve.part.GetComponent<PartCardController>().Show(cardEvolve,cardOnHand);
	}
}
