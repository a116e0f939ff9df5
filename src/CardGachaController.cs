/*
 * Plays a single-card reveal. GachaCookieAnim fills the card view, starts the sound, starts a
 * timed glitter coroutine and sets the rarity sprite. The rarity and new labels then appear either
 * when that timer ends or when StorySkip moves the animations forward. Both paths lead into
 * StartShowRareLabel, whose startShowRabel flag lets the reveal run only once. Start hides the
 * labels first, so the later fades begin from zero. Close removes the screen, popup and sprites,
 * then calls the close delegate.
 */
using UnityEngine;
using System.Collections;

//ガチャくじ専用　カードガチャ
public class CardGachaController : MonoBehaviour, IClosable
{
	public GameObject cardView;
	public GameObject clickable;
	public GameObject anchorGlitter;
	public Animation[] skipAnim;
	
	public DelegateList.OnClose close;
	
	public GameObject rareLabel;
	public GameObject newLabel;
	/// <summary>
	/// Set when the label reveal begins, so the glitter timer and a skip cannot both run it.
	/// </summary>
	bool startShowRabel = false;
	
	/// <summary>
	/// Audio source returned by the effect call, kept so that a skip can seek it and Close can
	/// rewind it.
	/// </summary>
	AudioSource audioSourceCache = null;
	
	void Start()
	{
		clickable.SetActive(true);
		
		// Labels are faded out and scaled to zero only when the rare label is active, the same
		// condition StartShowRareLabel checks before restoring them.
		if (rareLabel.activeSelf) {
			rareLabel.FadeTo(0.0f, 0.0f);
			newLabel.FadeTo(0.0f, 0.0f);
			
			newLabel.transform.localScale = Vector3.zero;
			rareLabel.transform.localScale = Vector3.zero;
		}
	}
	
	public void GachaCookieAnim(Card card, int cardOnHandId, bool isNew)
	{
		var cardOnHand = CardOnHandDao.GetInst().Get(cardOnHandId);
		
		cardView.GetComponent<PartCardController>().Show(card, cardOnHand);
		
		audioSourceCache = SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("BgmGachaCookie");
		
		StartCoroutine("ShowGlitter");
		rareLabel.GetComponent<SpriteRenderer>().sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.GachaRare, card.rare.ToString());
		// The new label's active state is set one frame later, and StartShowRareLabel reads it to
		// decide whether to fade and pulse that label.
		CoroutineCommon.CallWaitForOneFrame(() => {
			newLabel.SetActive(isNew);
		});
	}
	
	public void Close()
	{
		SingletonMonoBehaviour<EasySoundManager>.Instance.StopSfx();
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(this.gameObject, true);
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop();		
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		PerformanceManager.ChangeLowPerformance();
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();
		
		if(close != null) {
			close();
		}
		
		if (audioSourceCache != null) {
			audioSourceCache.time = 0.0f;
			audioSourceCache = null;
		}
	}
	
	public void StorySkip()
	{
		clickable.SetActive(false);
		
		// Seeks the two clips forward, to 10 and 9 seconds.
		skipAnim[0].GetComponent<Animation>()["GachaCookieAnim1"].time = 10;
		skipAnim[1].GetComponent<Animation>()["GachaCookieAnim2"].time = 9;
		
		// Stopping by string name works because the coroutine was started with its name.
		StopCoroutine("ShowGlitter");
		
		StartCoroutine(StartShowRareLabel());
		
		if (audioSourceCache != null) {
			// The sound also moves forward, to 8.2 seconds.
			audioSourceCache.time = 8.2f;
		}
	}
	
	IEnumerator ShowGlitter()
	{
		// After 8.45 seconds of the normal reveal, the glitter spawns at anchorGlitter and taps
		// are blocked.
		yield return new WaitForSeconds(8.45f);
		SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("EffectShiningStars", anchorGlitter);
		
		clickable.SetActive(false);
		
		StartCoroutine(StartShowRareLabel());
	}
	
	IEnumerator StartShowRareLabel()
	{
		// The flag is never cleared, so this runs at most once per instance, and an inactive rare
		// label skips the whole reveal.
		if (rareLabel.activeSelf && !startShowRabel) {
			startShowRabel = true;
			newLabel.transform.localScale = Vector3.one;
			rareLabel.transform.localScale = Vector3.one;
			rareLabel.FadeTo(1.0f, 1.0f);
			if (newLabel.activeSelf) {
				newLabel.FadeTo(1.0f, 1.0f);
			}
			
			iTween.ScaleTo(rareLabel, iTween.Hash("time", 0.5f, "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.pingPong, "easeType", "easeOutBack"));
			if (newLabel.activeSelf) {
				iTween.ScaleTo(newLabel, iTween.Hash("time", 0.5f, "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.pingPong, "easeType", "easeOutBack"));
			}
			
			// Flashing starts after the first half-second scale leg.
			yield return new WaitForSeconds(0.5f);
			
			rareLabel.GetComponent<WinShineEffect>().DoFlashRepeat(0.6f);
			if (newLabel.activeSelf) {
				newLabel.GetComponent<WinShineEffect>().DoFlashRepeat(0.6f);
			}
		}
	}
}
