/*
 * Plays the strengthen result popup. It shows the leader card and its sacrifice icons, then times
 * sounds, icon movement and a shine effect with coroutines and iTween tweens. It also fills three
 * stat rows comparing the leader's stats against an earlier level. SetSacrificeIconInfo must be
 * called first, because it sets the leader, the icon count and the callback that the other members
 * read. The popup ends through AnchorOkButton, which opens the strengthen screen, or StorySkip
 * jumps straight to the final layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupStrAnimationNewController : MonoBehaviour {
	/// <summary>
	/// Number of sacrifice slots; the sacrifice list passed in must not be longer than
	/// partIconSacrifice.
	/// </summary>
	private const int Max_Icon_Sacrifice = 8;
	private const int Max_Stat = 4;

	/// <summary>
	/// ShowImageStat scales all Max_Stat entries, so every slot must be assigned.
	/// </summary>
	public GameObject[]	infoText = new GameObject[Max_Stat];
	public GameObject[] anchorBeforeShootPos = new GameObject[Max_Icon_Sacrifice];
    public GameObject   objOkButton;
    public GameObject   objEffectRotate;
    public GameObject   objShootAnchor;
    public GameObject   objShineAnchor;
    public GameObject   objAllIcon;
    public GameObject   objImage;
	public GameObject	objSkipButton;
	public GameObject	objImageMoveAnchor;
	public IxdaLixPart[] partStrStat = new IxdaLixPart[3];
    public IxdaLixPart[] partIconSacrifice = new IxdaLixPart[Max_Icon_Sacrifice];
    public IxdaLixPart   partCardInfo;
	public TextMesh		nextStatText;

    private CardOnHand	leaderCardInfo;
    /// <summary>
    /// Indexes into partStrStat: row 0 for level (levelPosition's default), 1 for HP, 2 for power.
    /// </summary>
    private int			hpPosition = 1;
	private	int			powPosition = 2;
	/// <summary>
	/// Shared loop counter for StartTheAnimation's three phases, reset to 0 before each phase.
	/// </summary>
	private int			holder;
    private int			maxSacrificeIcon;
    private int			levelPosition;
	/// <summary>
	/// Set by SetLevelPowHpNext; decides whether AnchorOkButton stores nowCardOnHandId or 0.
	/// </summary>
	private	bool		isMax = false;
	private int			nowCardOnHandId;

	private System.Action onFinish;


	/// <summary>
	/// leaderCardInfo is assigned before SetLevelPowHpNext reads it. holder is reset before
	/// StartTheAnimation, which runs up to its first 2-second wait as soon as it is started.
	/// </summary>
	public void SetSacrificeIconInfo(List<CardOnHand> sacrificeCardOnHandArray, CardOnHand leaderCardOnHandInfo,int exp, int level, System.Action onFinish) {
		this.onFinish = onFinish;
		Card card = CardDao.GetInst().Get (leaderCardOnHandInfo.cardId);

		partCardInfo.part.GetComponent<PartCardController> ().Show (card,leaderCardOnHandInfo);
		for (int i = 0;i < sacrificeCardOnHandArray.Count;i++) {
			partIconSacrifice [i].part.GetComponent<PartStrAnimIconTransformController> ().partIcon.part.GetComponent<PartIconController> ().ShowCardById (sacrificeCardOnHandArray [i].cardId);
		}
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxStrCardSlam");
        StartCoroutine("StartAnimSound");
        StartCoroutine("RotateAnimation");
        maxSacrificeIcon = sacrificeCardOnHandArray.Count;
        leaderCardInfo = leaderCardOnHandInfo;
        SetLevelPowHpNext (level);
        holder = 0;
        StartCoroutine("StartTheAnimation");
		// Paired with ChangeLowPerformance in AnchorOkButton.
		PerformanceManager.ChangeHighPerformance();
		// OK stays hidden until StartTheAnimation finishes or StorySkip runs.
		objOkButton.SetActive (false);
    }

	public void StorySkip() {
		// Moves the StartCardAnim clip's playhead to 10 seconds instead of letting it play on.
		gameObject.GetComponent<Animation>()["StartCardAnim"].time = 10;
		// The sound, rotate, main and shine coroutines were started by name, which lets the string
		// overload of StopCoroutine find them.
		StopCoroutine("StartAnimSound");
		StopCoroutine("RotateAnimation");
		StopCoroutine("StartTheAnimation");
		StopCoroutine("ShootAnimation");
		StopCoroutine("PositionAnimation");
		StopCoroutine("StartShineEffect");
		ShowImageStat();
		// Only the first maxSacrificeIcon slots are touched, matching the count set in
		// SetSacrificeIconInfo.
		for (int i = 0;i < maxSacrificeIcon;i++) {
			partIconSacrifice[i].part.gameObject.GetComponent<Animator>().enabled = false;
			partIconSacrifice[i].gameObject.SetActive(false);
		}
		objEffectRotate.SetActive (false);
		objSkipButton.SetActive (false);
		objOkButton.SetActive (true);
	}


    /// <summary>
    /// Stores the leader's id for the next screen, or 0 when the leader is at its level cap. It
    /// then opens the strengthen screen with the same onFinish callback and closes this popup.
    /// </summary>
    public void AnchorOkButton() {
		if (!isMax) {
			IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_TARGET_CARD", nowCardOnHandId);
		} else {
			IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_TARGET_CARD", 0);
		}
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxButtonClick");

		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamStrengthen", (screen) => {
			screen.GetComponent<ScreenTeamStrengthenController> ().onFinish = onFinish;
		});

		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		PerformanceManager.ChangeLowPerformance ();
    }

    /// <summary>
    /// Grows the rotating effect to full scale over 1 second after a 0.8-second delay;
    /// StartTheAnimation shrinks it back to 0 at the end.
    /// </summary>
    private IEnumerator RotateAnimation() {
        yield return new WaitForSeconds(0.8f);
        iTween.ScaleTo(objEffectRotate,iTween.Hash("x",1,"y",1,"time",1.0f));
    }
    
	/// <summary>
	/// After 0.3 seconds, flies one icon to the shared shoot anchor in 0.2 seconds; all icons are
	/// launched in the same frame.
	/// </summary>
	private IEnumerator ShootAnimation(int pos) {
		yield return new WaitForSeconds(0.3f);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxStrShoot2");
		iTween.MoveTo(partIconSacrifice[pos].part.gameObject,iTween.Hash("x",objShootAnchor.transform.position.x,"y",objShootAnchor.transform.position.y,"time",0.2));
	}

	/// <summary>
	/// After 0.3 seconds, moves icon pos to its own staging anchor anchorBeforeShootPos[pos] in 0.2
	/// seconds.
	/// </summary>
	private IEnumerator PositionAnimation(int pos) {
		yield return new WaitForSeconds(0.3f);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxStrShoot");
		iTween.MoveTo(partIconSacrifice[pos].part.gameObject,iTween.Hash("x",anchorBeforeShootPos[pos].transform.position.x,"y",anchorBeforeShootPos[pos].transform.position.y,"time",0.2));
	}

    /// <summary>
    /// Spawns the shine prefab at its anchor, then hides the whole icon group 0.2 seconds later.
    /// </summary>
    private IEnumerator StartShineEffect() {
		SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show ("PartStrShineEffect", objShineAnchor);
		yield return new WaitForSeconds(0.2f);
        objAllIcon.SetActive(false);
    }

    /// <summary>
    /// Sound cues measured from the start: slide at 0.65 s, appear at 1.25 s, transform at 1.95 s.
    /// </summary>
    private IEnumerator StartAnimSound() {
        yield return new WaitForSeconds(0.65f);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxStrSlide");
        yield return new WaitForSeconds(0.6f);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxStrCardApear");
        yield return new WaitForSeconds(0.7f);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxStrCardTransform");
    }

    /// <summary>
    /// Example with 3 icons: the animators are enabled at 2.0 s and staging starts at 2.3, 2.5 and
    /// 2.7 s. The shoot phase starts at 3.4 s, the icons move at 3.7 s, and the shine, stats and OK
    /// button appear at 3.9 s.
    /// </summary>
    private IEnumerator StartTheAnimation() {
        yield return new WaitForSeconds(2f);
		while (holder < maxSacrificeIcon) {
			partIconSacrifice[holder].part.gameObject.GetComponent<Animator>().enabled = true;
			holder += 1;
		}
		yield return new WaitForSeconds(0.3f);
		holder = 0;
		
		while (holder < maxSacrificeIcon) {
			StartCoroutine(PositionAnimation(holder));
			holder++;
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(0.5f);
		holder = 0;
		
		while (holder < maxSacrificeIcon) {
			partIconSacrifice[holder].part.gameObject.GetComponent<Animator>().enabled = true;
			StartCoroutine(ShootAnimation(holder));
			holder += 1;
		}
        yield return new WaitForSeconds(0.5f);
        StartCoroutine("StartShineEffect");
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxStrExpCard");
        // Leaves the same final state as StorySkip: stats shown, OK visible, skip hidden.
        ShowImageStat();
        objOkButton.SetActive(true);
        iTween.ScaleTo(objEffectRotate,iTween.Hash ("x",0, "y",0, "time",2.0f));
		objSkipButton.SetActive (false);
    }

    /// <summary>
    /// Now texts use the leader's current level and prev texts use lvlImage, each interpolated
    /// linearly between base and max. Example: lvMax 50 and level 26 give 25/49 ≈ 0.51, so hpBase
    /// 100 and hpMax 1000 give 100 + 900 × 0.51, truncated to 559.
    /// </summary>
    private void SetLevelPowHpNext(int lvlImage) {
        Card card = CardDao.GetInst().Get(leaderCardInfo.cardId);
        float coefficient = (float)(leaderCardInfo.level - 1) / (float)(card.lvMax - 1);
		int hp = (int)(card.hpBase + (card.hpMax - card.hpBase) * coefficient);
		int pow = (int)(card.strBase + (card.strMax - card.strBase) * coefficient);
        partStrStat[levelPosition].part.GetComponent<PartStrStatTextController>().nowStatText.text = string.Empty + leaderCardInfo.level;
		partStrStat[hpPosition].part.GetComponent<PartStrStatTextController>().nowStatText.text = string.Empty + hp;
		partStrStat[powPosition].part.GetComponent<PartStrStatTextController>().nowStatText.text = string.Empty + pow;
        
        coefficient = (float)(lvlImage - 1) / (float)(card.lvMax - 1);
		hp = (int)(card.hpBase + (card.hpMax - card.hpBase) * coefficient);
		pow = (int)(card.strBase + (card.strMax - card.strBase) * coefficient);
       
        // New markers show only when the leader is above lvlImage.
        if (leaderCardInfo.level > lvlImage) {
            SetNewObject(true);
        }else {
            SetNewObject(false);
        }
		partStrStat [levelPosition].part.GetComponent <PartStrStatTextController> ().prevStatText.text = lvlImage + string.Empty;
		partStrStat [hpPosition].part.GetComponent <PartStrStatTextController> ().prevStatText.text = hp + string.Empty;
		partStrStat [powPosition].part.GetComponent <PartStrStatTextController> ().prevStatText.text = pow + string.Empty;
		// The level cap is lvMax scaled by the exceed-limit rate and truncated, e.g. 50 × 1.2 =
		// 60.
		if (leaderCardInfo.level == (int)(card.lvMax * leaderCardInfo.GetExceedLimitRate())) {
			nextStatText.text = "Next: -";
			isMax = true;
		} else {
			// Experience still needed: the threshold for the next level minus the leader's current
			// ex.
			nextStatText.text = "Next: " + (CardLevelDao.GetInst ().GetEx (leaderCardInfo.level + 1) - leaderCardInfo.ex);
			isMax = false;
			nowCardOnHandId = leaderCardInfo.id;
		}
		partStrStat [levelPosition].part.GetComponent <PartStrStatTextController> ().startNameText.text = "Lv.";
		partStrStat [hpPosition].part.GetComponent <PartStrStatTextController> ().startNameText.text = "HP";
		partStrStat [powPosition].part.GetComponent <PartStrStatTextController> ().startNameText.text = "Pw";
    }

    /// <summary>
    /// Toggles the new marker on all three rows; the arrows flash in both cases.
    /// </summary>
    private void SetNewObject(bool setActive) {
        for (int i = 0; i < 3; i++) {
			partStrStat[i].part.GetComponent<PartStrStatTextController>().objNew.SetActive(setActive);
			partStrStat[i].part.GetComponent<PartStrStatTextController>().objArrow.GetComponent<ArrowShade>().FlashSprite(true);
        }
    }

	/// <summary>
	/// Slides and shrinks the card image to 0.8 at its anchor over 2 seconds and stretches every
	/// info text to full height.
	/// </summary>
	private void ShowImageStat () {
		iTween.MoveTo(objImage,iTween.Hash("x",objImageMoveAnchor.transform.position.x,"y",objImageMoveAnchor.transform.position.y,"time",2.0f));
		iTween.ScaleTo(objImage,iTween.Hash ("x",0.8f, "y",0.8f, "time",2.0f));
		for (int i = 0;i < Max_Stat;i++) {
			iTween.ScaleTo(infoText[i],iTween.Hash("y",1, "time",2.0f));
		}
	}
}
