/*
 * Reveals a single drawn card with a timed skip sequence. ShowGachaOther fills the card view,
 * restarts EffControllerScript at 0 and calls SkipAnimation. SkipAnimation uses the stored rare
 * value to pick one ball object and a coroutine, which after four seconds moves the effect to a
 * later SkipStart position. StorySkip and SkipEndAnimation stop those coroutines and jump straight
 * to the end positions. Close hands control back through ScreenManager and then the close
 * callback.
 */
using UnityEngine;
using System.Collections;

public class GachaLottery : MonoBehaviour, IClosable {
    public GameObject cardView;
    public GameObject clickable;
    public GameObject[] balls;
    public GameObject uRareTextObject;
    public Animator skipAnimo;

    private int rare;

    [SerializeField]
    private float SkipButtonFlame = 0f;

    public System.Action close;

    public GameObject luckyLabel;

    /// <summary>
    /// The callback runs only after the screen has been dismissed and popped and performance
    /// lowered; a null close is skipped.
    /// </summary>
    public void Close() {
        SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(this.gameObject, true);
        SingletonMonoBehaviour<ScreenManager>.Instance.Pop();

        PerformanceManager.ChangeLowPerformance();

        if (close != null) {
            close.Invoke();
        }
    }

    void Start() {
        if (GameFlagDao.GetInst().boughtShrineLetteryLucky) {
            luckyLabel.SetActive(true);
        }
        else {
            luckyLabel.SetActive(false);
        }

    }

    public void ShowGachaOther(Card card, int rare, int cardOnHandId) {
        CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(cardOnHandId);
        this.rare = rare;

        this.cardView.GetComponent<PartCardController>().Show(card, cardOnHand);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrCardSlam");

        skipAnimo.Play("rear123");
        // Clears any coroutine left from an earlier reveal, so only the one SkipAnimation starts
        // is pending.
        StopAllCoroutines();
        this.gameObject.GetComponent<EffControllerScript>().SkipStart(0f);
        SkipAnimation();

    }

    public void PlaySfx(string sfxName) {
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect(sfxName);
    }

    /// <summary>
    /// Jumps to position 17, one past the 16 used by SkipEndAnimation, then silences sound and
    /// hides the tap target; uRareTextObject is shown only for rare 1.
    /// </summary>
    public void StorySkip() {
        StopAllCoroutines();
        if (rare == 1) {
            uRareTextObject.SetActive(true);
        }
        else {
            uRareTextObject.SetActive(false);
        }
        this.gameObject.GetComponent<EffControllerScript>().SkipStart(17f);
        SingletonMonoBehaviour<EasySoundManager>.Instance.StopSfx();
        clickable.SetActive(false);
    }

    /// <summary>
    /// Maps rare to a ball and a follow-up. 4 lights balls[3] and ends at 16 after four seconds. 3
    /// and 2 light balls[2] or balls[1] and move to 4. 1 lights balls[0] with the uRare text and
    /// moves to 10. Any other value starts nothing.
    /// </summary>
    private void SkipAnimation() {
        switch (rare) {
            case 4:
                balls[3].SetActive(true);
                StartCoroutine("SkipAnimationRank1");
                break;
            case 3:
                balls[2].SetActive(true);
                StartCoroutine("SkipAnimationRank2");
                break;
            case 2:
                balls[1].SetActive(true);
                StartCoroutine("SkipAnimationRank2");
                break;
            case 1:
                balls[0].SetActive(true);
                uRareTextObject.SetActive(true);
                StartCoroutine("SkipAnimationRank3");
                break;
        }
    }

    private IEnumerator SkipAnimationRank1() {
        yield return new WaitForSeconds(4f);
        SkipEndAnimation();
    }
    private IEnumerator SkipAnimationRank2() {
        yield return new WaitForSeconds(4f);
        StopAllCoroutines();
        skipAnimo.Play("rear45");
        this.gameObject.GetComponent<EffControllerScript>().SkipStart(4f);
    }

    private IEnumerator SkipAnimationRank3() {
        yield return new WaitForSeconds(4f);
        skipAnimo.Play("rear67");
        this.gameObject.GetComponent<EffControllerScript>().SkipStart(10f);
    }

    public void SkipEndAnimation() {
        StopAllCoroutines();
        if (rare == 1) {
            uRareTextObject.SetActive(true);
        }
        else {
            uRareTextObject.SetActive(false);
        }
        this.gameObject.GetComponent<EffControllerScript>().SkipStart(16f);
    }
}
