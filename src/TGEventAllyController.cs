/*
 * Drives the on-screen view of one ally slot: its card icon, HP gauge, skill badge,
 * answer-selection sprite, name message and death and raise effects. Show binds the ally model's
 * observer to OnDamage, OnDie, OnRecovery, GetTargetAnchor and UpdateView, so model changes
 * repaint the view. Select moves the skill between REMOVE and FIRE, passing through WATING while a
 * request to TGMoClientController is pending; the callback's result decides the final state. Show
 * must run before ShowMessage, because it caches the animator. ShowSelection only acts while the
 * selection sprite is empty, so ClearSelection has to run between rounds.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;

public class TGEventAllyController : MonoBehaviour
{
	/// <summary>
	/// X scale of the gauge at full HP; the HP ratio multiplies it, so half HP gives 30.
	/// </summary>
	private const int gageWidth = 60;

	public IxdaLixPart iconPart;
	public SpriteRenderer selectionSprite;
	public List<Sprite> onSelection;
	public List<Sprite> offSelection;
	public Sprite timeUpSprite;
	public GameObject effectAttacBeforeAnchor;
	public GameObject gage;
	public AllyModel ally;
	public GameObject damageAnchor;
	public GameObject getTargetAnchor;
	/// <summary>
	/// Created by OnDie under this object's parent, so hiding this object's sprite renderers leaves
	/// it visible.
	/// </summary>
	private GameObject deathView;
	public SpriteRenderer countSprite;
	public PartTGEventAllySkillMarkController partSkillMark;
	public TextMesh messageText;
	public TextMesh leftText;
	/// <summary>
	/// Kept in step with partSkillMark by AddSkill and Remove.
	/// </summary>
	private List<Skill> skillList = new List<Skill>();
	public TGEventAllyController.SkillState GetState()
	{
		return skillState;
	}   


	public SelectableTargetTGEvent targetController;
	public GameObject skillWaiting;
	public GameObject skillFire;
	public Sprite skillWakuSprite;
	/// <summary>
	/// Defaults to REMOVE, the first enum member, until one of the Skill* methods sets it.
	/// </summary>
	SkillState skillState;
	public string playerName;
	public string playerId;

	public GameObject youMark;

    public GameObject ghostMark;

    /// <summary>
    /// Cached by Show; while it is null, ShowMessage does nothing.
    /// </summary>
    Animator animator;

	public GameObject ankObj;
	public GameObject denpaGood;
	public GameObject denpaBad;
	// Use this for initialization
	void Start ()
	{
		ankObj.SetActive (false);
		denpaGood.SetActive (false);
		denpaBad.SetActive (false);
	}
	/// <summary>
	/// Reflects the last SetDenpaBad or SetDenpaGood call; it is false after Start hides both
	/// indicators.
	/// </summary>
	public bool IsBad()
	{
		return denpaBad.activeSelf;
	}
	public void SetDenpaBad(){
		denpaBad.SetActive (true);
		denpaGood.SetActive (false);
	}
	public void SetDenpaGood(){
		denpaBad.SetActive (false);
		denpaGood.SetActive (true);
	}
	/// <summary>
	/// Set while a skill request is in flight so a second tap sends nothing; the callbacks and
	/// UpdateCount clear it.
	/// </summary>
	[HideInInspector]
	public bool isSelecting;

	public void Select ()
	{
		if (isSelecting) { return; }
		// Select only proceeds when nsCount is zero or negative, is neither sentinel, and the ally
		// has a non-zero maxHp.
		if(ally.nsCount > 0){ return ;}
		if (ally.nsCount == AllyModel.NSCOUNT_INIT || ally.nsCount == AllyModel.NSCOUNT_USED) { return; }
		if (ally.maxHp == 0)
			return;
		
		switch (skillState) {
		case SkillState.WATING:
			return;
		// The badge switches to waiting before the request goes out, so a repeat Select hits the
		// WATING case and returns. A false result restores FIRE; a true result moves to REMOVE.
		case SkillState.FIRE: 
			SkillWaiting();
			isSelecting = true;
			SingletonMonoBehaviour<TGMoClientController>.Instance.SendSkillRemoveToS (playerId, (result) => {
				isSelecting = false;
				if (!result) {
					SkillFire ();
				} else {
					SkillRemove ();
				}
			});
			break;
		case SkillState.REMOVE:
			SkillWaiting();
			isSelecting = true;
			// Mirror of the FIRE case: a true result arms the skill, a false result restores
			// REMOVE.
			SingletonMonoBehaviour<TGMoClientController>.Instance.SendSkillFireToS (playerId, (result) => {
				isSelecting = false;
				if (!result) {
					SkillRemove ();
				} else {
					SkillFire ();
				}
			});
			break;
		default:
			Debug.Log ("error" + skillState.ToString ());
			break;
		}
	}
    /// <summary>
    /// Pops ankObj in from zero X scale to 1 over 0.5 s while iTween spins it two full turns about
    /// Y over 2 s.
    /// </summary>
    public void Raise()
    {
        ally.raised = true;
		ankObj.SetActive (true);
		ankObj.transform.SetLocalScaleX (0);
		TweenFacade.ScaleXYTo (ankObj, .5f, 1, 1, null, null);
		iTween.RotateBy(ankObj, iTween.Hash("y", 2f, "time", 2f));
    }

    public void ShowMessage(string message)
    {
		if (animator == null) { return; }
        messageText.text = message;
        // Rebind resets the animator, so the message clip restarts from its first frame even if it
        // is already playing.
        animator.Rebind();
        animator.Play("AnimationMessage");

		// The sound is delayed 0.5 s to follow the clip's start.
		CoroutineCommon.CallWaitForSeconds (0.5f, () => {
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxCommentMessage");
		});
    }

	public void ShowLeft(int left)
	{
		leftText.text = "あと<color=red>" + left + "</color>";
	}

	public void SetAlly(AllyModel ally)
	{
		this.ally = ally;
	}

	public void Show (AllyModel ally, string playerId)
    {
        this.playerId = playerId;
		// The ally belongs to the local player when the IDs match as strings, e.g. local ID 2
		// matches "2".
		bool isMine = playerId == PhotonNetwork.player.ID.ToString();

        this.ally = ally;
        ally.SetObserver(new CharactorBaseModel.ChacactorObserver(OnDamage, OnDie, OnRecovery, GetTargetAnchor, UpdateView, null));

		this.leftText.text = string.Empty;
        gameObject.SetActive(true);
        gameObject.SetAllChildRendererEnable(true);
        UpdateView();
        // Stops any running gauge tween before snapping the gauge to full width, or to zero for an
        // ally with maxHp 0.
        iTween.Stop(this.gage);
        if (ally.maxHp != 0)
            this.gage.transform.SetLocalScaleX(gageWidth);
        else
            this.gage.transform.SetLocalScaleX(0);

		if (isMine) {
			this.targetController.SetIsMine (true);
		}
		if (isMine) {
			this.youMark.SetActive (true);
			// The marker pulses its alpha between opaque and clear and is hidden again after 5
			// seconds.
			iTween.FadeTo (this.youMark, iTween.Hash (
				"alpha", 0,
				"time", 1f,
				"loopType", "pingPong"
			));
			CoroutineCommon.CallWaitForSeconds (5, () => { 
				this.youMark.SetActive (false);
			});
		} else {
			this.youMark.SetActive (false);
		}
        if (ally.maxHp == 0)
        {
            this.ghostMark.SetActive(true);
        }
        else
        {
            this.ghostMark.SetActive(false);
        }

        // The animator sits on messageText's parent; ShowMessage and OnDie both rely on that
        // object.
        animator = messageText.transform.parent.gameObject.GetComponent<Animator>();
        animator.Rebind();
    }

	public void ShowSelection(int selectionId, bool isSelfMode)
	{
        // Any sprite already set, including timeUpSprite, blocks a second selection until
        // ClearSelection empties it.
        if (selectionSprite.sprite != null)
            return;
        selectionSprite.transform.SetLocalScaleX(0);
        selectionSprite.transform.SetLocalScaleY(0);
        selectionSprite.transform.SetLocalPositionY(60);
		bool isMine = playerId == PhotonNetwork.player.ID.ToString ();
		// In self mode, another player's chosen answer is tinted black; CorrectAnswer, WrongAnswer
		// and TimeUpAnswer later reset it to white.
		if (isSelfMode && !isMine) {

            if (selectionId == -1)
            {
                selectionSprite.sprite = timeUpSprite;
                selectionSprite.color = UnityEngine.Color.white;
            }
            else
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSell");
                // selectionId is 1-based and must lie within onSelection, e.g. 3 picks
                // onSelection[2]; -1 means time-up.
                selectionSprite.sprite = onSelection[selectionId - 1];
                selectionSprite.color = UnityEngine.Color.black;
            }
		} else {
            if (selectionId == -1)
            {
                selectionSprite.sprite = timeUpSprite;
            }
            else
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSell");
                selectionSprite.sprite = onSelection[selectionId - 1];
            }
        }
        // The sprite grows from zero scale at Y 60 while rising 100 units over 0.5 s;
        // HideSelection shrinks it and moves it back down by the same amount.
        TweenFacade.ScaleXYTo (selectionSprite.gameObject, 0.5f, 1f, 1f, null, null);
        TweenFacade.MoveXYBy(selectionSprite.gameObject, 0.5f, 0, 100, iTween.EaseType.easeOutCubic, null, null);
    }

    public void SetName(string playerName)
    {
        this.playerName = playerName;
        if (playerName == "unknown")
        {
            ShowMessage("名無し");
        }
        else
        {
            ShowMessage(playerName);
        }
    }
	public void SkillFire()
	{
		skillState = SkillState.FIRE;
		skillFire.SetAllChildRendererEnable(true);
		skillFire.SetActive(true);
		skillWaiting.SetActive(false);
		countSprite.gameObject.SetActive(false);
		// The armed badge pulses to 1.3 scale and back, and the count sprite is hidden while
		// armed.
		iTween.ScaleTo (skillFire, iTween.Hash ("time", .5f, "x", 1.3, "y", 1.3, "looptype", iTween.LoopType.pingPong));
		iTween.Stop (skillWaiting);

	}
	public void SkillWaiting()
	{
		skillState = SkillState.WATING;
		skillWaiting.SetAllChildRendererEnable(true);
		skillFire.SetActive(false);
		skillWaiting.SetActive(true);
		countSprite.gameObject.SetActive(false);
		iTween.RotateTo (skillFire, iTween.Hash ("time", 1f, "z", 360, "y", 1.3, "looptype", iTween.LoopType.loop));
		iTween.Stop (skillFire);
	}
	public void SkillRemove ()
	{
		skillState = SkillState.REMOVE;
		// The count sprite is only shown when nsCount is neither sentinel; its key is the count as
		// text, e.g. 2 gives "2".
		if (ally.nsCount != AllyModel.NSCOUNT_INIT && ally.nsCount != AllyModel.NSCOUNT_USED)
		{
			countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, ally.nsCount + string.Empty);
			countSprite.gameObject.SetActive(true);
		}
		skillFire.SetActive(false);
		skillWaiting.SetActive(false);
		iTween.Stop (skillFire);
		iTween.Stop (skillWaiting);
	}

    public void WrongAnswer()
    {
        if (selectionSprite == null)
        {
            selectionSprite.color = Color.white;
            return;
        }
        // onSelection and offSelection are parallel lists; a sprite not found in onSelection, such
        // as timeUpSprite, only gets its tint reset.
        int i = this.onSelection.IndexOf(selectionSprite.sprite);
        if (i < 0)
        {
            selectionSprite.color = Color.white;
            return;
        }


        try
        {
            selectionSprite.sprite = this.offSelection[this.onSelection.IndexOf(selectionSprite.sprite)];
            selectionSprite.color = Color.white;
        }
        catch (Exception e)
        {
            selectionSprite.color = Color.white;
            Debug.LogError(e.ToString());
            selectionSprite.sprite = timeUpSprite;
        }
    }

    public void CorrectSpeedyAnswer()
    {
        selectionSprite.color = Color.white;
        // A speedy correct answer spins two turns over 2 s; CorrectAnswer spins one turn over 1 s.
        iTween.RotateBy(selectionSprite.gameObject, iTween.Hash("y", 2f, "time" , 2f));
    }

    public void CorrectAnswer()
    {
        selectionSprite.color = Color.white;
        iTween.RotateBy(selectionSprite.gameObject, iTween.Hash("y", 1f, "time", 1f));
    }

    public void TimeUpAnswer()
    {
        selectionSprite.color = Color.white;
    }

    public void HideSelection()
    {
        TweenFacade.ScaleXYTo(this.selectionSprite.gameObject, 0.5f, 0, 0, null, null);
        TweenFacade.MoveXYBy(this.selectionSprite.gameObject, 0.5f, 0, -100, iTween.EaseType.easeOutCubic, null, null);
    }

    public void ClearSelection()
    {
        selectionSprite.sprite = null;
    }

    /// <summary>
    /// Plays the selected effect on this object and shines the icon. When the effect reports
    /// completion, the slot lifts to Y 20 and then onFinished runs; Back lowers it from 20 to 0.
    /// </summary>
    public void Go(Action onFinished)
    {
        GameObject view = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectAllySelected", this.gameObject);
        this.iconPart.part.GetComponent<PartIconController>().ShaderShine();
        view.GetComponent<EffectAllySelectedController>().onFinish = () =>
        {
            OnSelectedAnimationFinished();
            onFinished();
        };
    }

    private void OnSelectedAnimationFinished()
    {
        this.gameObject.transform.SetLocalPositionY(0);
        this.gameObject.transform.DOLocalMoveY(20, .5f);
    }

    public void Back()
    {
        this.gameObject.transform.SetLocalPositionY(20);
        this.gameObject.transform.DOLocalMoveY(0, .5f);
    }

    public GameObject GetTargetAnchor()
    {
        return getTargetAnchor;
    }
    
    public void OnRecovery()
    {
        var now = ally.nowHp;
        // The gauge is scaled to nowHp / maxHp of gageWidth; allies with maxHp 0 keep their zero
        // gauge.
        if (ally.maxHp != 0)
            iTween.ScaleTo(this.gage, new Vector3((now / ally.maxHp) * gageWidth, 1, 1), 1f);

        // The three skill objects are activated around the renderer call and then set back to
        // their saved flags, so the call leaves which of them are shown unchanged.
        bool isActiveSkillFire = this.skillFire.activeSelf;
        bool isActiveSkillWaiting = this.skillWaiting.activeSelf;
        bool isActiveCountSprite = this.countSprite.gameObject.activeSelf;

        this.skillFire.SetActive(true);
        this.skillWaiting.SetActive(true);
        this.countSprite.gameObject.SetActive(true);
        this.gameObject.SetAllChildRendererEnable(true);

        this.skillFire.SetActive(isActiveSkillFire);
        this.skillWaiting.SetActive(isActiveSkillWaiting);
        this.countSprite.gameObject.SetActive(isActiveCountSprite);
    }

    public void OnDamage(float damage, EnumAttribute attribute)
    {
        // An ally with maxHp 0 takes no damage display at all.
        if (ally.maxHp == 0)
        {
            Debug.Log("why !!!");
            return;
        }
        iTween.ShakePosition(this.iconPart.gameObject, iTween.Hash("x", 10f, "y", 10f, "time", 1f, "islocal", true));
        // HPガージ
        var now = (ally.nowDamageHp);
        if (ally.maxHp != 0)
            iTween.ScaleTo(this.gage, new Vector3(now * 60f / ally.maxHp, 1, 1), 1f);
        // Damage Numの表示
        GameObject damageNoView = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamageNo", this.damageAnchor);
        var heroDamageNoView = damageNoView.GetComponent<DamageNoEffectController>();
        // The damage number is truncated to an int.
        heroDamageNoView.Show((int)damage);

        // エフェクトの表示
        switch (attribute)
        {
            case EnumAttribute.Fire:
                SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamageFire", this.getTargetAnchor);
                break;
            case EnumAttribute.Water:
                SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamageWater", this.getTargetAnchor);
                break;
            case EnumAttribute.Wind:
                SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamageWind", this.getTargetAnchor);
                break;
        }
        
    }

    public void OnDie()
    {
        // The death icon is placed at local (60, 60) under the parent.
        this.deathView = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("EffectIconDie", this.gameObject.transform.parent.gameObject);
        this.deathView.transform.localPosition = new UnityEngine.Vector3(60, 60);

        // Hides this object's sprites but re-enables the message area's renderers, so names and
        // messages stay readable after death.
        this.gameObject.SetAllChildSpriteRendererEnable(false);
        this.messageText.transform.parent.gameObject.SetAllChildRendererEnable(true);
        this.countSprite.gameObject.SetActive(false);

    }

    public void UpdateCount()
    {
        // Counts of zero or more, and negative counts other than the two sentinels, get a sprite
        // when HP is positive. The sprite is only shown in the REMOVE state; in every other case
        // it is hidden.
        if (ally.nsCount >= 0 && ally.nowHp > 0)
        {
            countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, ally.nsCount + string.Empty);
            if (this.skillState == SkillState.REMOVE)
            {
                countSprite.gameObject.SetActive(true);
            }
        }
        else if(ally.nsCount != AllyModel.NSCOUNT_INIT && ally.nsCount != AllyModel.NSCOUNT_USED &&ally.nsCount < 0 && ally.nowHp > 0)
        {
            countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, ally.nsCount + string.Empty);
            if (this.skillState == SkillState.REMOVE)
            {
                countSprite.gameObject.SetActive(true);
            }
        }
        else
        {
			countSprite.gameObject.SetActive (false);
        }
        // Clears the in-flight guard, so a model refresh also re-enables Select.
        isSelecting = false;
    }

	public void UpdateView()
	{
		// Refreshes the count first, then redraws the icon from the card's fields.
		UpdateCount();
		iconPart.part.GetComponent<PartIconController>().ShowCard(ally.card.id, (int)ally.attribute, ally.card.rare, ally.card.nowForm, ally.card.maxForm);
	}
    /// <summary>
    /// Changes the sprite but not its visibility, except that the sentinel counts hide it.
    /// </summary>
    public void ShowCount()
    {
        if (ally.nsCount == AllyModel.NSCOUNT_INIT || ally.nsCount == AllyModel.NSCOUNT_USED)
        {
            countSprite.gameObject.SetActive(false);
            return;
        }
        countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, ally.nsCount + string.Empty);
    }

    /// <summary>
    /// REMOVE shows the count, WATING means a server reply is pending, and FIRE means the skill is
    /// armed.
    /// </summary>
    public enum SkillState
    {
		REMOVE,
		WATING,
        FIRE,
    }
	/// <summary>
	/// partSkillMark is optional; the local list is updated whether or not it is present.
	/// </summary>
	public void AddSkill(Skill skill)
	{
		skillList.Add (skill);

		if (this.partSkillMark != null)
		{
			this.partSkillMark.AddSkill(skill);
		}
	}
	public void Remove(Skill skill)
	{
		skillList.Remove (skill);
		if (this.partSkillMark != null)
		{
			this.partSkillMark.Remove(skill);
		}
	}
}
