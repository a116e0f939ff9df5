/*
 * Drives one player's ally card in an answer-based multiplayer event. Show binds an AllyModel
 * through an observer, so damage, death, recovery and refresh events from the model drive the HP
 * gauge, effects and icon. Show must run before ShowMessage does anything, because Show fetches
 * the Animator that ShowMessage checks for null. The answer sprite follows ShowSelection, then one
 * of the answer reactions, then HideSelection and ClearSelection. ShowSelection stays blocked
 * until ClearSelection empties the sprite. SkillRemove, SkillWaiting and SkillFire set a three-way
 * skill state, and UpdateCount only reveals the count sprite while that state is REMOVE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TGEventEnemyController : MonoBehaviour {
	/// <summary>
	/// Gauge x scale at full HP. Show, OnRecovery and OnDamage multiply HP ratios by 60 to get the
	/// gauge width.
	/// </summary>
	private const int gageWidth = 60;
	public IxdaLixPart iconPart;
	public SpriteRenderer selectionSprite;
	/// <summary>
	/// Parallel to offSelection: ShowSelection picks index selectionId-1 here, and WrongAnswer maps
	/// that same index to offSelection, so both lists need the same order.
	/// </summary>
	public List<Sprite> onSelection;
	public List<Sprite> offSelection;
	public Sprite timeUpSprite;
	public GameObject effectAttacBeforeAnchor;
	public GameObject gage;
	public AllyModel ally;
	public GameObject damageAnchor;
	public GameObject getTargetAnchor;
	private GameObject deathView;
	public SpriteRenderer countSprite;
	public PartTGEventEnemySkillMarkController partSkillMark;
	public TextMesh messageText;
	public TextMesh leftText;
	public SelectableEnemyTargetTGEvent targetController;
	public GameObject skillWaiting;
	public GameObject skillFire;
	public Sprite skillWakuSprite;
	/// <summary>
	/// Starts as REMOVE, the enum's first value, so UpdateCount can show the count before any skill
	/// call.
	/// </summary>
	private TGEventEnemyController.SkillState skillState;
	public string playerName;
	public string playerId;
	public GameObject youMark;
	public GameObject ghostMark;
	private Animator animator;
	public GameObject ankObj;
	/// <summary>
	/// Kept in step with partSkillMark by AddSkill and Remove.
	/// </summary>
	private List<Skill> skillList = new List<Skill>();
	private bool isSelecting;
	private Action onFinished;

	/// <summary>
	/// Scales ankObj in x from 0 to 1 over 0.5 s while iTween spins it two full turns about y over
	/// 2 s.
	/// </summary>
	public void Raise() {
		this.ally.raised = true;
		this.ankObj.SetActive(true);
		TransformExtention.SetLocalScaleX(this.ankObj.transform, 0f);
		TweenFacade.ScaleXYTo(this.ankObj, 0.5f, 1f, 1f, null, null);
		iTween.RotateBy(this.ankObj, iTween.Hash(new object[] {
			"y",
			2f,
			"time",
			2f
		}));
	}

	private void Start() {
		// Keeps ankObj hidden until Raise reveals it.
		this.ankObj.SetActive(false);
	}

	public void ShowMessage(string message) {
		// The animator is only assigned at the end of Show, so messages sent earlier are dropped.
		if(this.animator == null) {
			return;
		}
		this.messageText.text = message;
		// Rebind resets the animator so the message animation restarts from its first frame even
		// if one is playing.
		this.animator.Rebind();
		this.animator.Play("AnimationMessage");
		CoroutineCommon.CallWaitForSeconds(0.5f, delegate() {
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxCommentMessage");
		});
	}

	public void ShowLeft(int left) {
		// The count is wrapped in a rich-text colour tag, so for left = 3 only the digit 3 renders
		// red after the prefix.
		this.leftText.text = "あと<color=red>" + left + "</color>";
	}

	public void SetAlly(AllyModel ally) {
		this.ally = ally;
	}

	public void Show(AllyModel ally, string playerId) {
		this.playerId = playerId;
		// Compares against the local Photon player's numeric ID in string form, so playerId must
		// use the same format.
		bool isMe = playerId == PhotonNetwork.player.ID.ToString();
		this.ally = ally;
		// Routes the model's damage, death, recovery, anchor lookups and view-refresh callbacks to
		// this controller.
		ally.SetObserver(new CharactorBaseModel.ChacactorObserver(new DelegateList.OnDamage(this.OnDamage), new DelegateList.OnDie(this.OnDie), new DelegateList.OnRecovery(this.OnRecovery), new DelegateList.GetTargetAnchor(this.GetTargetAnchor), () => {
			this.UpdateView();
		}, null));
		this.leftText.text = string.Empty;
		base.gameObject.SetActive(true);
		GameObjectExtention.SetAllChildRendererEnable(base.gameObject, true);
		this.UpdateView();
		// Cancels any running gauge tween, which would otherwise overwrite the scale set below.
		iTween.Stop(this.gage);
		// A maxHp of 0 gives an empty gauge and the ghost mark, and OnDamage ignores such entries.
		if(ally.maxHp != 0f) {
			TransformExtention.SetLocalScaleX(this.gage.transform, 60f);
		} else {
			TransformExtention.SetLocalScaleX(this.gage.transform, 0f);
		}
		if(isMe) {
			this.youMark.SetActive(true);
			// Pulses the local player's mark between full alpha and 0 with 1 s ping-pong; the mark
			// is hidden after 5 s.
			iTween.FadeTo(this.youMark, new Hashtable {
				{
					"alpha",
					0
				},
				{
					"time",
					1f
				},
				{
					"loopType",
					"pingPong"
				}
			});
			CoroutineCommon.CallWaitForSeconds(5f, delegate() {
				this.youMark.SetActive(false);
			});
		} else {
			this.youMark.SetActive(false);
		}
		if(ally.maxHp == 0f) {
			this.ghostMark.SetActive(true);
		} else {
			this.ghostMark.SetActive(false);
		}
		// The Animator sits on the message text's parent. Rebind resets it to its default state.
		this.animator = this.messageText.transform.parent.gameObject.GetComponent<Animator>();
		this.animator.Rebind();
	}

	public void ShowSelection(int selectionId) {
		// Ignores new selections while one is shown; ClearSelection must run first.
		if(this.selectionSprite.sprite != null) {
			return;
		}
		TransformExtention.SetLocalScaleX(this.selectionSprite.transform, 0f);
		TransformExtention.SetLocalScaleY(this.selectionSprite.transform, 0f);
		TransformExtention.SetLocalPositionY(this.selectionSprite.transform, 60f);
		// -1 is time-up and uses the white time-up sprite. Other ids are 1-based, so id 2 shows
		// onSelection[1], tinted black until an answer reaction whitens it.
		if(selectionId == -1) {
			this.selectionSprite.sprite = this.timeUpSprite;
			this.selectionSprite.color = Color.white;
		} else {
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSell");
			this.selectionSprite.sprite = this.onSelection[selectionId - 1];
			this.selectionSprite.color = Color.black;
		}
		TweenFacade.ScaleXYTo(this.selectionSprite.gameObject, 0.5f, 1f, 1f, null, null);
		// The sprite grows from scale 0 to 1 while moving from y 60 by -100 to y -40 over 0.5 s.
		TweenFacade.MoveXYBy(this.selectionSprite.gameObject, 0.5f, 0f, -100f, iTween.EaseType.easeOutCubic, null, null);
	}

	public void SetName(string playerName) {
		this.playerName = playerName;
		// The literal "unknown" is replaced by a placeholder label in the bubble.
		if(playerName == "unknown") {
			this.ShowMessage("名無し");
		} else {
			this.ShowMessage(playerName);
		}
	}

	public void SkillFire() {
		this.skillState = TGEventEnemyController.SkillState.FIRE;
		GameObjectExtention.SetAllChildRendererEnable(this.skillFire, true);
		this.skillFire.SetActive(true);
		this.skillWaiting.SetActive(false);
		this.countSprite.gameObject.SetActive(false);
		// Pulses between the current scale and 1.3 in x and y every 0.5 s. The waiting tween is
		// stopped because that object is now hidden.
		iTween.ScaleTo(this.skillFire, iTween.Hash(new object[] {
			"time",
			0.5f,
			"x",
			1.3,
			"y",
			1.3,
			"looptype",
			iTween.LoopType.pingPong
		}));
		iTween.Stop(this.skillWaiting);
	}

	public void SkillWaiting() {
		this.skillState = TGEventEnemyController.SkillState.WATING;
		GameObjectExtention.SetAllChildRendererEnable(this.skillWaiting, true);
		this.skillFire.SetActive(false);
		this.skillWaiting.SetActive(true);
		this.countSprite.gameObject.SetActive(false);
		// Spins the waiting mark a full turn about z each second in a loop.
		iTween.RotateTo(this.skillWaiting, iTween.Hash(new object[] {
			"time",
			1f,
			"z",
			360,
			"y",
			1.3,
			"looptype",
			iTween.LoopType.loop
		}));
		iTween.Stop(this.skillFire);
	}

	public void SkillRemove() {
		this.skillState = TGEventEnemyController.SkillState.REMOVE;
		// The count sprite is keyed by nsCount as a string, and is skipped for the two sentinel
		// values.
		if(this.ally.nsCount != AllyModel.NSCOUNT_INIT && this.ally.nsCount != AllyModel.NSCOUNT_USED) {
			this.countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, this.ally.nsCount + string.Empty);
			this.countSprite.gameObject.SetActive(true);
		}
		this.skillFire.SetActive(false);
		this.skillWaiting.SetActive(false);
		iTween.Stop(this.skillFire);
		iTween.Stop(this.skillWaiting);
	}

	public void WrongAnswer() {
		// Maps the shown answer to its "off" variant by index. If the sprite isn't in onSelection,
		// for example the time-up sprite, it falls back to timeUpSprite and logs state.
		int spriteIndex = this.onSelection.IndexOf(this.selectionSprite.sprite);
		if(spriteIndex != -1) {
			this.selectionSprite.sprite = this.offSelection[spriteIndex];
			this.selectionSprite.color = Color.white;
		} else {
			this.selectionSprite.sprite = this.timeUpSprite;
			Debug.Log("selectionSprite.sprite" + this.selectionSprite.sprite.name);
			Debug.Log("spriteIndex:" + spriteIndex);
			if(this.offSelection == null) {
				Debug.Log("offSelection: null");
			}
			if(this.onSelection == null) {
				Debug.Log("onSelection: null");
			}
			if(this.selectionSprite == null) {
				Debug.Log("selectionSprite: null");
			}
			if(this.selectionSprite == null) {
				Debug.Log("selectionSprite: null");
			}
		}
	}

	public void CorrectSpeedyAnswer() {
		// The speedy variant spins two turns in 2 s; CorrectAnswer spins one turn in 1 s.
		iTween.RotateBy(this.selectionSprite.gameObject, iTween.Hash(new object[] {
			"y",
			2f,
			"time",
			2f
		}));
		this.selectionSprite.color = Color.white;
	}

	public void CorrectAnswer() {
		iTween.RotateBy(this.selectionSprite.gameObject, iTween.Hash(new object[] {
			"y",
			1f,
			"time",
			1f
		}));
		this.selectionSprite.color = Color.white;
	}

	public void TimeUpAnswer() {
	}

	public void HideSelection() {
		// Reverses ShowSelection: the sprite shrinks to 0 and moves up 100 over 0.5 s. The sprite
		// stays assigned, so ShowSelection stays blocked until ClearSelection.
		TweenFacade.ScaleXYTo(this.selectionSprite.gameObject, 0.5f, 0f, 0f, null, null);
		TweenFacade.MoveXYBy(this.selectionSprite.gameObject, 0.5f, 0f, 100f, iTween.EaseType.easeOutCubic, null, null);
	}

	public void ClearSelection() {
		this.selectionSprite.sprite = null;
	}

	/// <summary>
	/// Plays the selection effect on this card and makes the icon shine. When the effect reports
	/// finished, the card dips, then the caller's onFinished runs; it is invoked directly, so it
	/// must not be null.
	/// </summary>
	public void Go(Action onFinished) {
		GameObject effect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectAllySelected", base.gameObject);
		this.iconPart.part.GetComponent<PartIconController>().ShaderShine();
		effect.GetComponent<EffectAllySelectedController>().onFinish = delegate() {
			this.OnSelectedAnimationFinished();
			onFinished();
		};
	}

	private void OnSelectedAnimationFinished() {
		// Snaps to y 0, then tweens to y -20 over 0.5 s; Back runs the reverse.
		TransformExtention.SetLocalPositionY(base.gameObject.transform, 0f);
		ShortcutExtensions.DOLocalMoveY(base.gameObject.transform, -20f, 0.5f, false);
	}

	public void Back() {
		TransformExtention.SetLocalPositionY(base.gameObject.transform, -20f);
		ShortcutExtensions.DOLocalMoveY(base.gameObject.transform, 0f, 0.5f, false);
	}

	public GameObject GetTargetAnchor() {
		return this.getTargetAnchor;
	}

	public void OnRecovery() {
		if(this.ally.maxHp != 0f) {
			// For nowHp 30 and maxHp 120, the gauge tweens to x scale 15 over 1 s.
			iTween.ScaleTo(this.gage, new Vector3(this.ally.nowHp / this.ally.maxHp * 60f, 1f, 1f), 1f);
		}
		// The three indicators are activated around the renderer re-enable and then returned to
		// their saved active states, so the call can't leave a hidden indicator showing.
		bool fire = this.skillFire.activeSelf;
		bool waiting = this.skillWaiting.activeSelf;
		bool count = this.countSprite.gameObject.activeSelf;
		this.skillFire.SetActive(true);
		this.skillWaiting.SetActive(true);
		this.countSprite.gameObject.SetActive(true);
		GameObjectExtention.SetAllChildRendererEnable(base.gameObject, true);
		this.skillFire.SetActive(fire);
		this.skillWaiting.SetActive(waiting);
		this.countSprite.gameObject.SetActive(count);
	}

	public void OnDamage(float damage, EnumAttribute attribute) {
		// Entries with no HP never show damage.
		if(this.ally.maxHp == 0f) {
			UnityEngine.Debug.Log("why !!!");
			return;
		}
		iTween.ShakePosition(this.iconPart.gameObject, iTween.Hash(new object[] {
			"x",
			10f,
			"y",
			10f,
			"time",
			1f,
			"islocal",
			true
		}));
		if(this.ally.maxHp != 0f) {
			// Uses nowDamageHp: with 90 and maxHp 120, the gauge tweens to 45. The damage number
			// is truncated to an int.
			iTween.ScaleTo(this.gage, new Vector3(this.ally.nowDamageHp * 60f / this.ally.maxHp, 1f, 1f), 1f);
		}
		GameObject dano = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamageNo", this.damageAnchor);
		dano.GetComponent<DamageNoEffectController>().Show((int)damage);
		// Only Fire, Water and Wind get an extra hit effect; other attributes show just the
		// number.
		switch(attribute) {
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

	public void OnDie() {
		// Places the death icon under the parent at local (60, 60) and hides this card's sprites.
		// OnRecovery's renderer re-enable brings them back.
		this.deathView = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("EffectIconDie", this.gameObject.transform.parent.gameObject);
		this.deathView.transform.localPosition = new Vector3(60f, 60f);
		GameObjectExtention.SetAllChildSpriteRendererEnable(base.gameObject, false);
	}

	public void UpdateCount() {
		// A live ally with any nsCount other than the two sentinels gets its count sprite updated.
		// The sprite only becomes visible in the REMOVE state; dead allies or sentinel counts hide
		// it.
		if(this.ally.nsCount >= 0 && this.ally.nowHp > 0f) {
			this.countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, this.ally.nsCount + string.Empty);
			if(this.skillState == TGEventEnemyController.SkillState.REMOVE) {
				this.countSprite.gameObject.SetActive(true);
			}
		} else if(this.ally.nsCount != AllyModel.NSCOUNT_INIT && this.ally.nsCount != AllyModel.NSCOUNT_USED && this.ally.nsCount < 0 && this.ally.nowHp > 0f) {
			this.countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, this.ally.nsCount + string.Empty);
			if(this.skillState == TGEventEnemyController.SkillState.REMOVE) {
				this.countSprite.gameObject.SetActive(true);
			}
		} else {
			this.countSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refreshes the count first, then redraws the icon from the ally's current card and attribute.
	/// </summary>
	public void UpdateView() {
		this.UpdateCount();
		this.iconPart.part.GetComponent<PartIconController>().ShowCard(this.ally.card.id, (int)this.ally.attribute, this.ally.card.rare, this.ally.card.nowForm, this.ally.card.maxForm);
	}

	public void ShowCount() {
		// Sentinel counts hide the sprite. Otherwise only the image is replaced and its active
		// state is left as is.
		if(this.ally.nsCount == AllyModel.NSCOUNT_INIT || this.ally.nsCount == AllyModel.NSCOUNT_USED) {
			this.countSprite.gameObject.SetActive(false);
			return;
		}
		this.countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, this.ally.nsCount + string.Empty);
	}

	public void AddSkill(Skill skill) {
		this.skillList.Add(skill);
		// partSkillMark is optional; the local list is updated either way.
		if(this.partSkillMark != null) {
			this.partSkillMark.AddSkill(skill);
		}
	}

	public void Remove(Skill skill) {
		this.skillList.Remove(skill);
		if(this.partSkillMark != null) {
			this.partSkillMark.Remove(skill);
		}
	}

	public void CheckAttribute() {
		// A temporary attribute is dropped and the original restored once the skill manager
		// reports none for this card. Otherwise the attribute the manager computes for this ally
		// and player is applied, but only when it differs.
		if(this.ally.usingTmpAttribute) {
			if(!TGEventSkillManager.HasTmpAttribute(this)) {
				this.ally.usingTmpAttribute = false;
				this.ally.attribute = this.ally.originalAttribute;
				this.UpdateView();
			}
		} else {
			int attribute = TGEventSkillManager.GetAttribute(this.ally, this.playerId);
			if((int)this.ally.attribute != attribute) {
				this.ally.ChangeAttribute(attribute);
			}
		}
	}

	private enum SkillState {
		REMOVE,
		WATING,
		FIRE
	}
}
