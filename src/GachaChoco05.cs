/*
 * Plays a single-card reveal. ShowChoco05Anim fills the card view and keeps the rarity. It plays
 * the opening sound, sets the rarity sprite and shows the new label as given. For cards ranked
 * above 4 it also starts a timed shine. PlayRevealSfx reads only the stored rarity, so it must
 * come after ShowChoco05Anim. ShowCardCover and StorySkip both lead into StartShowRareLabel, which
 * is guarded by startShowRabel.
 */
using UnityEngine;
using System.Collections;

public class GachaChoco05 : MonoBehaviour, IClosable
{
	public GameObject cardView;
	public GameObject anchorShine;
	public GameObject anchorGlitter;
	public GameObject clickable;
	public GameObject cardCover;
		
	Card cardo;
	
	public GameObject rareLabel;
	public GameObject newLabel;
	bool startShowRabel = false;
	
	public Animation skipAnimo;
	public Animation skipAnimo2;
	
	public DelegateList.OnClose close;

	/// <summary>
	/// Copied from the card so that PlayRevealSfx can choose a sound without an argument.
	/// </summary>
	int rare;

	public void Close()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(this.gameObject, true);
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
		PerformanceManager.ChangeLowPerformance();
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		if(close != null) close();
	}

	void Start()
	{
		clickable.SetActive(true);
		// The cover starts hidden, and ShowCardCover turns it on.
		cardCover.SetActive(false);

		
		
		// Labels fade to zero only when the rare label is active, and their scale is left
		// unchanged.
		if (rareLabel.activeSelf) {
			rareLabel.FadeTo(0.0f, 0.0f);
			newLabel.FadeTo(0.0f, 0.0f);
		}

	}

	public void ShowChoco05Anim(Card card, int cardOnHandId, bool isNew)
	{
		rare = card.rare;

		var cardOnHand = CardOnHandDao.GetInst().Get(cardOnHandId);

		cardView.GetComponent<PartCardController>().Show(card, cardOnHand);

		// Integer ranks above 4 mean the shine is spawned only for rank 5 and higher.
		if (card.rank > 4) {
			StartCoroutine("ShowShineEffect");
		}

		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaChoco05");


		rareLabel.GetComponent<SpriteRenderer>().sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.GachaRare, card.rare.ToString());

		// This active state decides whether StartShowRareLabel fades and pulses the new label.
		newLabel.SetActive(isNew);
	}
	
	IEnumerator ShowShineEffect()
	{
		// The shine appears 7.2 seconds into the reveal, and StorySkip stops this coroutine by
		// name before that.
		yield return new WaitForSeconds(7.2f);
		
		SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("EffectShine", anchorShine);
	}

		
	public void ShowCardCover()
	{
		cardCover.SetActive(true);
		// The labels begin to appear 3 seconds after the cover is shown.
		StartCoroutine(StartShowRareLabel(3f));
	}
	
	public void PlayCardDown()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxTurningCard");
	}
	
	public void PlayRevealSfx()
	{
		// Rarities 1 and 2 share one sound, and a value outside 1 to 5 plays nothing; for example,
		// rare 4 plays SfxGachaZR.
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
	
	public void StorySkip()
	{
		// Moves the main clip to 8 seconds and the cover clip to 4. Then it stops the pending
		// shine and the playing effects, blocks taps and starts the labels with no delay.
		skipAnimo.GetComponent<Animation>()["GachaChoco05"].time = 8;
		skipAnimo2.GetComponent<Animation>()["CardCover"].time = 4;
		StopCoroutine("ShowShineEffect");
		SingletonMonoBehaviour<EasySoundManager>.Instance.StopSfx();
		clickable.SetActive(false);
		
		StartCoroutine(StartShowRareLabel());
	}
	
	IEnumerator StartShowRareLabel(float waitTime = 0f)
	{
		// Runs only while the rare label is active and no reveal has started. waitTime delays the
		// whole reveal: 3 seconds from ShowCardCover, 0 from StorySkip.
		if (rareLabel.activeSelf && !startShowRabel) {
			yield return new WaitForSeconds(waitTime);
			startShowRabel = true;

			if (newLabel.activeSelf) {
				newLabel.FadeTo(1.0f, 1.0f);
			}
			rareLabel.FadeTo(1.0f, 1.0f);
			
			iTween.ScaleTo(rareLabel, iTween.Hash("time", 0.5f, "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.pingPong, "easeType", "easeOutBack"));
			if (newLabel.activeSelf) {
				iTween.ScaleTo(newLabel, iTween.Hash("time", 0.5f, "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.pingPong, "easeType", "easeOutBack"));
			}

			// Flashing begins after one half-second scale leg.
			yield return new WaitForSeconds(0.5f);
			
			rareLabel.GetComponent<WinShineEffect>().DoFlashRepeat(0.6f);
			if (newLabel.activeSelf) {
				newLabel.GetComponent<WinShineEffect>().DoFlashRepeat(0.6f);
			}
		}
	}

}
