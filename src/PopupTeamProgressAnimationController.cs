/*
 * Runs the result popup shown after a team progress step. SetSacrificeIconInfo fills the sacrifice
 * icons and the starting stat labels (level 1, base HP and power, experience to level 2, form
 * stage), then starts the StartCountDown coroutine. The coroutine ticks every 0.1 seconds for
 * about six seconds. Tick counts and elapsed time trigger staged effects: icons turn into effect
 * prefabs, the form label fades in, the stat rows slide to their anchors and the evolved card
 * appears. StorySkip stops the coroutine and moves everything to its end state, and both paths
 * finish by enabling the OK button. OkButton reopens the team progress screen with the same
 * onFinish and dismisses the popup.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupTeamProgressAnimationController : MonoBehaviour
{
	public GameObject AnchorTextLevel;
	public GameObject AnchorTextHp;
	public GameObject AnchorTextNext;
	public GameObject AnchorTextPow;

	public TextMesh labelHP;
	public TextMesh labelPow;
	public TextMesh labelLevel;
	public TextMesh labelNext;
	public TextMesh labelForm;
	public GameObject objectHP;
	public GameObject objectLevel;
	public GameObject objectNext;
	public GameObject objectPow;
	public GameObject objOkButton;
	public Animator progressAnimationPlay;
	public GameObject cardSacrificeBG;
	public IxdaLixPart objImageToEvolve;
	public GameObject[] objIconAnimation = new GameObject[Max_Card_Sacrifice];
	public IxdaLixPart[] partIconSacrifice = new IxdaLixPart[Max_Card_Sacrifice];
	public GameObject effectCardTurn;
	public GameObject objSkipButton;
	public Animation animCardShine;
	/// <summary>
	/// sec grows by 0.1 and countCounter by 1 on every tick. Both drive the timeline and neither is
	/// reset, so the sequence plays once per popup.
	/// </summary>
	private float sec = 0;
	private int countCounter = 0;
	private int animationCounter = 0;
	private int maxSacrificeCard = 0;
	private Card cardEvolve;
	private GameObject objAnimationEvolve;
	private const int Max_Card_Sacrifice = 8;
	private CardOnHand cardOnHand;
        private Action onFinish;
	
	
	// Use this for initialization
	void Start ()
	{
		gameObject.transform.SetLocalPositionZ (-3f);
            PerformanceManager.ChangeHighPerformance();
	}
	
	public void SetSacrificeIconInfo(List<CardOnHand> sacrificeCardOnHandArray, 
		CardOnHand leaderCardOnHandInfo, 
		int imageToEvolve,
                Action onFinish)
	{
		
        	  this.onFinish = onFinish;
		// Last valid index; the loops in StartCountDown and StorySkip include it, so an empty list
		// skips every icon step.
		maxSacrificeCard = sacrificeCardOnHandArray.Count - 1;
		this.cardOnHand = leaderCardOnHandInfo;
		for(int i = 0; i < sacrificeCardOnHandArray.Count; ++i)
		{
			partIconSacrifice[i].part.GetComponent<PartIconController>().ShowCardById(sacrificeCardOnHandArray[i].cardId);
			partIconSacrifice[i].part.gameObject.transform.SetLocalPositionZ (-5f);
		}
		
		
		cardEvolve = CardDao.GetInst().Get(leaderCardOnHandInfo.cardId);
		
		objImageToEvolve.part.GetComponent<PartCardController> ().Show (CardDao.GetInst().Get(imageToEvolve),leaderCardOnHandInfo);
		labelLevel.text = "1";
		labelHP.text = "" + cardEvolve.hpBase;
		labelPow.text = "" + cardEvolve.strBase;
		// The next-level label is the difference between the GetEx values for levels 2 and 1,
		// matching the level label's value of 1.
		labelNext.text = (CardLevelDao.GetInst().GetEx(2) - CardLevelDao.GetInst().GetEx(1)) + string.Empty;
		// The form text is built now, but its renderer stays hidden until tick 43 (or StorySkip)
		// turns it on and fades it in.
		this.labelForm.gameObject.GetComponent<MeshRenderer>().enabled = false;
		this.labelForm.text = "進化段階： ";
		// When evolutionId is 0, the stage count is wrapped in a red rich-text color tag;
		// otherwise it is plain.
		if (cardEvolve.evolutionId == 0) 
			this.labelForm.text += "<color=red>" + cardEvolve.nowForm + "/" + cardEvolve.maxForm + "</color>";
		else
			this.labelForm.text += cardEvolve.nowForm + "/" + cardEvolve.maxForm;
		// Started by name so that StorySkip can stop it with StopCoroutine using the same string.
		StartCoroutine ("StartCountDown");
	}
	private IEnumerator StartCountDown()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxShine");
		// sec is about 0.1 × (countCounter + 1) after the increment, so the loop runs roughly 60
		// ticks. WaitForSeconds can only lengthen each tick, so real time is at least about six
		// seconds.
		while(sec <= 6f)
		{
			sec += 0.1f;
			// Each tick number matches exactly once, because countCounter rises by one per pass.
			// The form label fades in around 4.3 s, and the stat rows start moving about 0.5 s
			// apart.
			if(countCounter == 43)
			{
				this.labelForm.gameObject.GetComponent<MeshRenderer>().enabled = true;
				iTween.FadeFrom(this.labelForm.gameObject, 0f, 0.5f);
			}
			if(countCounter == 45)
			{
				objImageToEvolve.part.gameObject.SetActive(false);
				iTween.MoveTo(objectLevel, iTween.Hash("x", AnchorTextLevel.transform.position.x, "y", AnchorTextLevel.transform.position.y, "time", .5f));
			}
			if(countCounter == 50)
			{
				iTween.MoveTo(objectNext, iTween.Hash("x", AnchorTextNext.transform.position.x, "y",  AnchorTextNext.transform.position.y, "time", .5f));
			}
			if(countCounter == 55)
			{
				iTween.MoveTo(objectHP, iTween.Hash("x", AnchorTextHp.transform.position.x, "y",  AnchorTextHp.transform.position.y, "time", .5f));
			}
			if(countCounter == 60)
			{
				iTween.MoveTo(objectPow, iTween.Hash("x", AnchorTextPow.transform.position.x, "y",  AnchorTextPow.transform.position.y, "time", .5f));
			}
			// This half-second window spans several ticks, around ticks 44 to 48, so Show runs on
			// each of them, including right after the tick-45 hide above.
			if(sec >= 4.5f && sec < 5)
			{
				objImageToEvolve.part.gameObject.SetActive(true);
				objImageToEvolve.part.GetComponent<PartCardController>().Show(cardEvolve,cardOnHand);              


			}
			// From about 2.3 s the inner loop converts every icon within a single tick.
			// animationCounter passing maxSacrificeCard keeps later ticks from repeating it. Index
			// 0 also spawns the card-turn effect and hides the card image, and that effect is kept
			// in objAnimationEvolve for StorySkip.
			if(sec >= 2.3f)
			{
				while(animationCounter <= maxSacrificeCard)
				{
				 	if(animationCounter == 0)
				 	{
					 	objAnimationEvolve = SingletonMonoBehaviour<PrefabFactoryFacade>.
							Instance.Show("PartEvolveAnimationTurn",effectCardTurn);
						objImageToEvolve.part.gameObject.SetActive(false);
				 	}
				 	objIconAnimation[animationCounter] = SingletonMonoBehaviour<PrefabFactoryFacade>.
						Instance.Show("PartIconEnhanceAnimationNew",  objIconAnimation[animationCounter]);
				 	partIconSacrifice[animationCounter].part.gameObject.SetActive(false);
				 
				 	++animationCounter;
				}
			}
			++countCounter;
			yield return new WaitForSeconds(.1f);
		}
		objSkipButton.SetActive(false);
		ActivateOkButton();
	}
	
	public void OkButton()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxButtonClick");
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamProgress", delegate(GameObject screen) 
            {
                screen.GetComponent<ScreenTeamProgressController>().onFinish = this.onFinish;
            }, false);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Quest");
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		PerformanceManager.ChangeLowPerformance();
	}
	
	public void StorySkip()
	{
		objSkipButton.SetActive (false);
		// Stopping the coroutine first keeps it from later re-hiding the card or replaying moves
		// that the lines below finish at once.
		StopCoroutine ("StartCountDown");
		// Setting each animation's time near or past its end pushes the shine, icon and card-turn
		// animations to their final frames.
		animCardShine.GetComponent<Animation> () ["EvolveAnimation"].time = 5f;
		for(int i=0; i <= maxSacrificeCard; i++)
		{
			partIconSacrifice[i].part.gameObject.SetActive (false);
			// An entry may have no Animation component, so it is checked before the clip's time is
			// set.
			if(objIconAnimation[i].GetComponent<Animation> () != null)
				objIconAnimation [i].GetComponent<Animation> () ["IconEnhanceAnimation"].time = 5;
		}
		// objAnimationEvolve stays null if skipping happens before the 2.3 s step, or if there
		// were no sacrifice icons.
		if(objAnimationEvolve != null && objAnimationEvolve.GetComponent<Animation> () != null)
			objAnimationEvolve.GetComponent<Animation> () ["EvolveTurnAnimation"].time = 6;
		objImageToEvolve.part.gameObject.SetActive(true);
		objImageToEvolve.part.GetComponent<PartCardController>().Show(cardEvolve,cardOnHand);
		this.labelForm.gameObject.GetComponent<MeshRenderer>().enabled = true;
		iTween.FadeFrom(this.labelForm.gameObject, 0f, 0.5f);
		// These moves take 0.01 s instead of 0.5 s, so the rows snap to their anchors.
		iTween.MoveTo(objectLevel, iTween.Hash("x", AnchorTextLevel.transform.position.x, "y", AnchorTextLevel.transform.position.y, "time", .01f));
		iTween.MoveTo(objectNext, iTween.Hash("x", AnchorTextNext.transform.position.x, "y",  AnchorTextNext.transform.position.y, "time", .01f));
		iTween.MoveTo(objectHP, iTween.Hash("x", AnchorTextHp.transform.position.x, "y",  AnchorTextHp.transform.position.y, "time", .01f));
		iTween.MoveTo(objectPow, iTween.Hash("x", AnchorTextPow.transform.position.x, "y",  AnchorTextPow.transform.position.y, "time", .01f));
		ActivateOkButton();
	}
	
	private void ActivateOkButton()
	{
		objOkButton.SetActive(true);
		// The collider is enabled along with the object so that the button accepts taps.
		objOkButton.GetComponent<BoxCollider>().enabled = true;
	}
}
