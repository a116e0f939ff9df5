/*
 * Presents one drawn card and then its rarity and new-card labels. Start has already faded both
 * labels to zero alpha and scale. ShowGachaOther stores the card and its rare value, loads the
 * rare label sprite keyed by that value and switches the new label one frame later. Either
 * ShowShineAnimEffect or StorySkip then starts StartShowRareLabel, which reveals and animates the
 * labels once and sets the flag IsFinish reports. StorySkip also jumps the effect to
 * SkipButtonFlame, hides scene objects and plays the reveal sound for the rare value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaOther : MonoBehaviour, IClosable {
    public GameObject cardView;
    public GameObject anchorShine;
    public GameObject clickable;
    [SerializeField]
    private float SkipButtonFlame = 0f;
    public GameObject rareLabel;
    public GameObject magicRoot;
    public GameObject newLabel;

    private Card card;
    private bool startShowRabel = false;
    public DelegateList.OnClose close;
    private int rare;

    /// <summary>
    /// Besides dismissing the screen, this pops a popup and unloads all sprites from
    /// SpriteFactoryFacade before running close.
    /// </summary>
    public void Close() {
        SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(this.gameObject, true);
        SingletonMonoBehaviour<ScreenManager>.Instance.Pop();

        SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
        PerformanceManager.ChangeLowPerformance();
        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();

        if (close != null) {
            close.Invoke();
        }
    }

    void Start() {
        // Hides both labels only when rareLabel starts active; StartShowRareLabel brings them back
        // to full scale and alpha.
        if (rareLabel.activeSelf) {
            TweenFacade.FadeTo(rareLabel, 0f, 0f);
            TweenFacade.FadeTo(newLabel, 0f, 0f);
            newLabel.transform.localScale = Vector3.zero;
            rareLabel.transform.localScale = Vector3.zero;
        }

    }

    public void ShowGachaOther(Card card, int cardOnhandId, bool isNew) {
        this.rare = card.rare;
        CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(cardOnhandId);
        this.card = card;

        this.cardView.GetComponent<PartCardController>().Show(card, cardOnHand);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaChoco05");

        rareLabel.GetComponent<SpriteRenderer>().sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.GachaRare, card.rare.ToString());

        // newLabel is switched one frame later, so the activeSelf checks in StartShowRareLabel see
        // the isNew value only from the next frame onward.
        CoroutineCommon.CallWaitForOneFrame(delegate() { newLabel.SetActive(isNew); });

    }

    public void ShowShineAnimEffect() {
        // Only ranks above 4 get the shine prefab under anchorShine; every rank then starts the
        // label reveal.
        if (card.rank > 4) {
            SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("EffectShine", anchorShine);

        }
        else if (card.rank > 2) {

        }

        StartCoroutine(StartShowRareLabel());
    }

    public void PlayCardDown() {

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxTurningCard");
    }


    public void StorySkip() {
        this.gameObject.GetComponent<EffControllerScript>().SkipStart(SkipButtonFlame);
        SingletonMonoBehaviour<EasySoundManager>.Instance.StopSfx();
        clickable.SetActive(false);
        StartCoroutine(StartShowRareLabel());

        if (magicRoot != null) {
            magicRoot.SetActive(false);
        }

        // Objects named "6161" and "oko01" are searched for across the whole scene and hidden only
        // if found.
        GameObject head = GameObject.Find("6161");
        if (head != null) {
            head.SetActive(false);
        }
        GameObject oko = GameObject.Find("oko01");
        if (oko != null) {
            oko.SetActive(false);
        }

        PlayRevealSfx();
    }

    /// <summary>
    /// Runs its body once per instance: the guard needs rareLabel active and startShowRabel false,
    /// and the flag is set only after waitTime, which is when IsFinish turns true. The labels are
    /// scaled to 1, faded to full alpha and pulsed between 1 and 1.1 in a ping-pong loop. After
    /// half a second they get a repeating flash; newLabel gets each step only while it is active.
    /// </summary>
    private IEnumerator StartShowRareLabel(float waitTime = 0f) {
        if (rareLabel.activeSelf && startShowRabel == false) {
            yield return new WaitForSeconds(waitTime);
            startShowRabel = true;
            newLabel.transform.localScale = Vector3.one;
            rareLabel.transform.localScale = Vector3.one;
            TweenFacade.FadeTo(rareLabel, 1f, 1f);
            if (newLabel.activeSelf) {
                TweenFacade.FadeTo(newLabel, 1f, 1f);
            }
            iTween.ScaleTo(rareLabel, iTween.Hash("time", 0.5f, "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.pingPong, "easeType", "easeOutBack"));
            if (newLabel.activeSelf) {
                iTween.ScaleTo(newLabel, iTween.Hash("time", 0.5f, "x", 1.1f, "y", 1.1f, "looptype", iTween.LoopType.pingPong, "easeType", "easeOutBack"));
            }
            yield return new WaitForSeconds(0.5f);
            rareLabel.GetComponent<WinShineEffect>().DoFlashRepeat(0.6f);
            if (newLabel.activeSelf) {
                newLabel.GetComponent<WinShineEffect>().DoFlashRepeat(0.6f);
            }
            
        }
    }

    public void PlayRevealSfx() {
        // Rare 1 and 2 share the same sound; values outside 1 to 5 play nothing.
        switch (rare) {
            case 1:
            case 2:
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaN"); break;
            case 3:
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaCR"); break;
            case 4:
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaZR"); break;
            case 5:
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGachaMZR"); break;
        }
    }


    public bool IsFinish() {
        return startShowRabel;
    }

}
