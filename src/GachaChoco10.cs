/*
 * Plays a multi-card reveal. ShowChoco10Anim fills one card view and one icon per card, keeps the
 * card and new-flag lists, and starts ShowShineEffect. That coroutine walks the cards from last to
 * first. For each card it sets the new label and rarity sprite, plays glitter, a shine for high
 * ranks and a rarity sound, and starts the label reveal. It then freezes the animation until Tap
 * clears needWait. StartShowRareLabel waits on the same flag, so one tap both resumes the
 * animation and fades out the current labels. StorySkip resumes and moves the animation forward,
 * stops the loop and clears the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaChoco10 : IxdaLixPartableBehaviour<MonoBehaviour>, IClosable
{
	public PartCardController[] cardView;
	public IxdaLixPart[] iconView;
	public GameObject anchorGlitter;
	public GameObject anchorShine;
	public GameObject clickable;
	
	/// <summary>
	/// When set, Close shows a confirmation after popping the screen and popup.
	/// </summary>
	public bool isInPresent;
	public Animation skipAnimo;
	
	public DelegateList.OnClose close;
		
	bool startShowRabel = false;
	public GameObject rareLabel;
	public GameObject newLabel;

	/// <summary>
	/// Read with the same index as newList, so both lists must have the same length.
	/// </summary>
	List<Card> cardList;
	List<bool> newList;
	
	/// <summary>
	/// Shared pause flag: ShowShineEffect sets it after each card, Tap or StorySkip clears it, and
	/// both coroutines poll it.
	/// </summary>
	bool needWait;
	

	public void Close()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(this.gameObject, true);
		
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop();

		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		
		if(isInPresent) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmPutPresent", true);
		}
		
		PerformanceManager.ChangeLowPerformance();
		
		if(close != null) close();
	}

	void Start()
	{
		clickable.SetActive(true);
		
		rareLabel.FadeTo(0.0f, 0.0f);
		newLabel.FadeTo(0.0f, 0.0f);
	}

	public void ShowChoco10Anim(List<int> cardOnHandList, List<Card> cardList, List<bool> newList)
	{
		// cardView, iconView and cardOnHandList must hold at least cardList.Count entries; with 10
		// cards, indices 0 to 9 are used.
		for(int i = 0; i < cardList.Count; i++)
		{
			cardView[i].Show(cardList[i], CardOnHandDao.GetInst().Get(cardOnHandList[i]));
			// Each icon gets the whole lists plus its own index, which its click handler passes to
			// the detail popup.
			iconView[i].part.GetComponent<PartIconGacha>().Show(i, cardOnHandList, cardList, newList);
		}
		
		this.cardList = cardList;
		this.newList = newList;
		
		StartCoroutine("ShowShineEffect");
	}

	IEnumerator ShowShineEffect()
	{
		// Waits 5 seconds before revealing the first card.
		yield return new WaitForSeconds(5.0f);

		for (int i = 0; i < cardList.Count; i++) {
			// Cards are revealed in reverse order: with 10 cards, i = 0 gives index 9 and i = 9
			// gives index 0.
			int index = cardList.Count - i - 1;
			if (cardList[index].rank >= 5) {
				SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
				"EffectShine", anchorShine);
			}
			if (newList[index]) {
				newLabel.SetActive(true);
			} else {
				newLabel.SetActive(false);
			}
			ShowGlitter();
			PlayRevealSfx(cardList[index].rare);
			
			rareLabel.GetComponent<SpriteRenderer>().sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.GachaRare, cardList[index].rare.ToString());				
			
			// The labels appear at once, and this coroutine fades them out after the tap below.
			StartCoroutine(StartShowRareLabel(0.0f));

			yield return new WaitForSeconds(0.55f);

			// Setting every state's speed to zero freezes the animation on the current card.
			foreach(AnimationState state in skipAnimo.GetComponent<Animation>()) {
				state.speed = 0.0f;
			}
			
			needWait = true;
			
			// Polls once per frame until Tap or StorySkip clears the flag.
			while (needWait) {
				yield return null;
			}
			
			foreach(AnimationState state in skipAnimo.GetComponent<Animation>()) {
				state.speed = 1.0f;
			}
			
			// Another 0.7 seconds pass before the next card.
			yield return new WaitForSeconds(0.7f);
			
		}
		
	}
	
	public void Tap()
	{
		needWait = false;
	}

	public void ShowGlitter()
	{
		SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("EffectShiningStars", anchorGlitter);
	}

	public void PlayGachaSfx()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaChoco5");
	}

	public void PlayRevealSfx(int rare)
	{
		switch (rare) {
		case 1:
		case 2:
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaN");
			break;
		case 3:
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaCR");
			break;
		case 4:
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaZR");
			break;
		case 5:
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaMZR");
			break;
		}
	}
	
	public void PlayPlaceGacha()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxPlaceGacha");
	}

	public void StorySkip()
	{
		// Speed is reset first because the loop may have left the clip frozen at zero.
		foreach(AnimationState state in skipAnimo.GetComponent<Animation>()) {
			state.speed = 1.0f;
		}
		
		// Moves the clip to 18 seconds. Clearing needWait afterward lets a waiting label coroutine
		// finish.
		skipAnimo.GetComponent<Animation>()["GachaChoco10"].time = 18.0f;
		clickable.SetActive(false);
		StopCoroutine("ShowShineEffect");
		needWait = false;
	}
	
	IEnumerator StartShowRareLabel(float waitTime = 0f)
	{
		// The flag is cleared after the fade-out, so the reveal can run again for each card in
		// turn.
		if (rareLabel.activeSelf && !startShowRabel) {
			yield return new WaitForSeconds(waitTime);
			startShowRabel = true;
			
			rareLabel.FadeTo(0.2f, 1.0f);
			if (newLabel.activeSelf) {
				newLabel.FadeTo(0.2f, 1.0f);
			}

			rareLabel.transform.localScale = Vector3.one;
			newLabel.transform.localScale = Vector3.one;
			
			iTween.ScaleTo(rareLabel, iTween.Hash("time", 0.8f, "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.pingPong, "easeType", "easeOutBack"));
			if (newLabel.activeSelf) {
				iTween.ScaleTo(newLabel, iTween.Hash("time", 0.8f, "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.pingPong, "easeType", "easeOutBack"));
			}

			yield return new WaitForSeconds(0.1f);
			
			// Sets the flash interval to 4 before the repeat starts.
			rareLabel.GetComponent<WinShineEffect>().interval = 4;
			rareLabel.GetComponent<WinShineEffect>().DoFlashRepeat(1.0f);
			if (newLabel.activeSelf) {
				newLabel.GetComponent<WinShineEffect>().interval = 4;
				newLabel.GetComponent<WinShineEffect>().DoFlashRepeat(1.0f);
			}

			yield return new WaitForSeconds(0.2f);

			yield return new WaitForSeconds(0.3f);
			
			// Keeps the labels on screen until the same tap that resumes ShowShineEffect.
			while (needWait) {
				yield return null;
			}

			newLabel.GetComponent<WinShineEffect>().StopAllCoroutines();

			rareLabel.FadeTo(0.3f, 0.0f);
			if (newLabel.activeSelf) {
				newLabel.FadeTo(0.3f, 0.0f);
			}

			startShowRabel = false;

			yield return new WaitForSeconds(0.3f);
			
			rareLabel.GetComponent<WinShineEffect>().StopAllCoroutines();
			rareLabel.Stop();
			newLabel.Stop();
			if (newLabel.activeSelf) {
				newLabel.GetComponent<WinShineEffect>().StopAllCoroutines();
				newLabel.Stop();
			}
		}
	}
}
