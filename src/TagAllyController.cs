/*
 * Drives the on-screen panel for one ally in a multiplayer tag battle, covering the HP gauge,
 * damage and death effects, name messages, the answer-selection sprite and the skill indicator.
 * Show binds an AllyModel and registers this panel's callbacks on it, so later damage, death,
 * recovery and view updates on the model drive the panel. Select switches the ally's skill between
 * fire and remove by asking the server through MoTagClientController. It shows the waiting state
 * until the callback confirms or rolls back. Show must run first, because methods here read ally,
 * and the animator is only assigned there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using MiniJSON;

public class TagAllyController : MonoBehaviour
{
		/// <summary>
		/// X scale of the gauge at full HP. The gauge is scaled to the HP ratio times this value,
		/// so half HP gives 30.
		/// </summary>
		const int gageWidth = 60;
		public IxdaLixPart iconPart;
		public SpriteRenderer selectionSprite;
		/// <summary>
		/// ShowSelection picks from this list with selectionId - 1. WrongAnswer swaps each entry
		/// for the offSelection sprite at the same index, so the two lists must line up.
		/// </summary>
		public List<Sprite> onSelection;
		public List<Sprite> offSelection;
		public Sprite timeUpSprite;
		List<Skill> skillList = new List<Skill>();
		public GameObject effectAttacBeforeAnchor;
		public GameObject gage;
		public AllyModel ally;
		public GameObject damageAnchor;
		public GameObject getTargetAnchor;
		GameObject deathView;
		public SpriteRenderer countSprite;
		public PartTagAllySkillMarkController partSkillMark;
		public TextMesh messageText;
		public TextMesh leftText;
		public SelectableTargetTag targetController;
		public GameObject skillWaiting;
		public GameObject skillFire;
		public Sprite skillWakuSprite;
		/// <summary>
		/// Starts as REMOVE, the first enum member, until SkillFire, SkillWaiting or SkillRemove
		/// sets it.
		/// </summary>
		SkillState skillState;
		public string playerName;
		public string playerId;
		public GameObject youMark;
		public GameObject ghostMark;
		Animator animator;
		public GameObject ankObj;
		public GameObject denpaGood;
		public GameObject denpaBad;

		void Start ()
		{
				ankObj.SetActive (false);
				denpaGood.SetActive (false);
				denpaBad.SetActive (false);
		}

		public bool IsBad ()
		{
				return denpaBad.activeSelf;
		}

		public void SetDenpaBad ()
		{
				denpaBad.SetActive (true);
				denpaGood.SetActive (false);
		}

		public void SetDenpaGood ()
		{
				denpaBad.SetActive (false);
				denpaGood.SetActive (true);
		}

		/// <summary>
		/// Select is ignored while a request is pending, while nsCount is nonzero, or for a ghost
		/// ally (maxHp 0). From FIRE it shows the waiting state and asks the server to remove the
		/// skill; a true reply commits to REMOVE and false restores FIRE. REMOVE works the same way
		/// in reverse. A press in WATING does nothing, so only one request is in flight.
		/// </summary>
		public void Select ()
		{
				if (isSelecting) {
						return;
				}
				if (ally.nsCount != 0) {
						return;
				}
				if (ally.maxHp == 0) {
						return;
				} 
				switch (skillState) {
				case SkillState.WATING:
						break;
				case SkillState.FIRE:
						SkillWaiting ();
						isSelecting = true;
						MoTagClientController.Instance.SendSkillRemoveToS (playerId, (b) => {
								isSelecting = false;
								if (!b) {
										SkillFire ();
								} else {
										SkillRemove ();
								}
						});
						break;
				case SkillState.REMOVE:
						SkillWaiting ();
						isSelecting = true;
						MoTagClientController.Instance.SendSkillFireToS (playerId, (b) => {
								isSelecting = false;
								if (!b) {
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

		public void Raise ()
		{
				ally.raised = true;
				ankObj.SetActive (true);
				ankObj.transform.SetLocalScaleX (0);
				TweenFacade.ScaleXYTo (ankObj, 0.5f, 1, 1);
				iTween.RotateBy (ankObj, iTween.Hash ("y", 2, "time", 2));
		}

		/// <summary>
		/// The animator is only assigned in Show, so messages before that are dropped. Rebind
		/// resets the animation so a new message restarts it, and the sound plays 0.5 s later.
		/// </summary>
		public void ShowMessage (string message)
		{
				if (animator == null) {
						return;
				}
				messageText.text = message;
				animator.Rebind ();
				animator.Play ("AnimationMessage");
				CoroutineCommon.CallWaitForSeconds (0.5f, () => {
						SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxCommentMessage");
				});
		}

		public void ShowLeft (int left)
		{
				leftText.text = string.Format ("あと<color=red>{0}</color>", left);
		}

		public void SetAlly (AllyModel ally)
		{
				this.ally = ally;
		}

		/// <summary>
		/// True from sending a skill request until its server callback runs; while true, Select
		/// returns at once.
		/// </summary>
		bool isSelecting = false;

		public void Show (AllyModel ally, string playerId)
		{
				this.playerId = playerId;
				// Compares the string playerId with the local Photon player's numeric ID as text,
				// e.g. "2" matches player ID 2.
				bool isMine = playerId == PhotonNetwork.player.ID.ToString ();
				this.ally = ally;
				// The callbacks are positional: damage, death, recovery, target anchor, view
				// update. The last slot is left null for allies.
				ally.SetObserver (new CharactorBaseModel.ChacactorObserver (
						OnDamage,
						OnDie,
						OnRecovery,
						GetTargetAnchor,
						UpdateView,
						null
				));
				leftText.text = string.Empty;
				gameObject.SetActive (true);
				gameObject.SetAllChildRendererEnable (true);

				UpdateView ();

				// Stops any running gauge tween first, so it cannot overwrite the scale set just
				// below.
				iTween.Stop (gage);
				// An ally with maxHp 0 is treated as a ghost: its gauge is empty and the ghost
				// mark is shown further down.
				if (ally.maxHp != 0) {
						gage.transform.SetLocalScaleX (gageWidth);
				} else {
						gage.transform.SetLocalScaleX (0);
				}

				if (isMine) {
						targetController.SetIsMine (true);
				}

				if (isMine) {
						youMark.SetActive (true);
						iTween.FadeTo (youMark, iTween.Hash ("alpha", 0, "time", 1.0f, "loopType", "pingPong"));
						// The "you" mark blinks with a ping-pong fade and is hidden after 5
						// seconds.
						CoroutineCommon.CallWaitForSeconds (5.0f, () => {
								youMark.SetActive (false);
						});

				} else {
						youMark.SetActive (false);
				}
				if (ally.maxHp == 0) {
						ghostMark.SetActive (true);
				} else {
						ghostMark.SetActive (false);
				}
				animator = messageText.transform.parent.gameObject.GetComponent<Animator> ();
				animator.Rebind ();
		}

		/// <summary>
		/// Runs once per round: a sprite that is already set means the selection is shown, until
		/// ClearSelection nulls it. selectionId -1 means time up; otherwise it is 1-based, so 2
		/// shows onSelection[1]. In self mode, other players' choices are tinted black. The sprite
		/// starts at zero scale at y 60, then grows to full size while moving up 100.
		/// </summary>
		public void ShowSelection (int selectionId, bool isSelfMode)
		{
				if (selectionSprite.sprite != null) {
						return;
				}
				selectionSprite.transform.SetLocalScaleX (0);
				selectionSprite.transform.SetLocalScaleY (0);
				selectionSprite.transform.SetLocalPositionY (60);
				bool isMyCard = playerId == PhotonNetwork.player.ID.ToString ();
				if (isSelfMode && !isMyCard) {
						if (selectionId == -1) {
								selectionSprite.sprite = timeUpSprite;
								selectionSprite.color = Color.white;
						} else {
								SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxSell");
								selectionSprite.sprite = onSelection [selectionId - 1];
								selectionSprite.color = Color.black;
						}
				} else {
						if (selectionId == -1) {
								selectionSprite.sprite = timeUpSprite;
						} else {
								SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxSell");
								selectionSprite.sprite = onSelection [selectionId - 1];
						}
				}
				TweenFacade.ScaleXYTo (selectionSprite.gameObject, 0.5f, 1.0f, 1.0f);
				TweenFacade.MoveXYBy (selectionSprite.gameObject, 0.5f, 0, 100, iTween.EaseType.easeOutCubic);
		}

		public void SetName (string playerName)
		{
				this.playerName = playerName;
				// The placeholder name "unknown" is shown as a fixed Japanese label instead.
				if (playerName == "unknown") {
						ShowMessage ("名無し");
				} else {
						ShowMessage (playerName);
				}
		}

		/// <summary>
		/// REMOVE shows the count, WATING waits for a server reply, and FIRE shows the pulsing
		/// active skill.
		/// </summary>
		enum SkillState
		{
				REMOVE,
				WATING,
				FIRE
		}

		public void SkillFire ()
		{
				skillState = SkillState.FIRE;
				skillFire.SetAllChildRendererEnable (true);
				skillFire.SetActive (true);
				skillWaiting.SetActive (false);
				countSprite.gameObject.SetActive (false);
				// Loops a ping-pong pulse between normal scale and 1.3.
				iTween.ScaleTo (skillFire,
						iTween.Hash (
							"time", 0.5f,
							"x", 1.3,
							"y", 1.3,
							"looptype", iTween.LoopType.pingPong));
				iTween.Stop (skillWaiting);
		}

		public void SkillWaiting ()
		{
				skillState = SkillState.WATING;
				skillWaiting.SetAllChildRendererEnable (true);
				skillFire.SetActive (false);
				skillWaiting.SetActive (true);
				countSprite.gameObject.SetActive (false);
				iTween.RotateTo (skillFire,
						iTween.Hash (
							"time", 1f,
							"z", 360,
							"y", 1.3,
							"looptype", iTween.LoopType.loop));
				iTween.Stop (skillFire);

		}

		/// <summary>
		/// The count sprite is looked up by the number as text, so nsCount 3 asks for "3". It is
		/// only shown when nsCount is not negative.
		/// </summary>
		public void SkillRemove ()
		{
				skillState = SkillState.REMOVE;
				if (ally.nsCount >= 0) {
						countSprite.sprite = SpriteFactoryFacade.Instance.GetSpriteFromContainer (EnumSpriteType.CardCount, ally.nsCount + string.Empty);
						countSprite.gameObject.SetActive (true);
				}
				skillFire.SetActive (false);
				skillWaiting.SetActive (false);
				iTween.Stop (skillFire);
				iTween.Stop (skillWaiting);
		}

		public void WrongAnswer ()
		{
				if (selectionSprite == null) {
						selectionSprite.color = Color.white;
						return;
				}
				// Only sprites from onSelection have an off counterpart. Others, such as the
				// time-up sprite, keep their sprite and only get their color reset.
				int index = onSelection.IndexOf (selectionSprite.sprite);
				if (index < 0) {
						selectionSprite.color = Color.white;
						return;
				}
				try {
						selectionSprite.sprite = offSelection [onSelection.IndexOf (selectionSprite.sprite)];
						selectionSprite.color = Color.white;
				} catch (Exception ex) {
						selectionSprite.color = Color.white;
						Debug.LogError (ex.ToString ());
						selectionSprite.sprite = timeUpSprite;
				}
		}

		public void CorrectSpeedyAnswer ()
		{
				selectionSprite.color = Color.white;
				iTween.RotateBy (selectionSprite.gameObject, iTween.Hash ("y", 2, "time", 2));
		}

		public void CorrectAnswer ()
		{
				selectionSprite.color = Color.white;
				iTween.RotateBy (selectionSprite.gameObject, iTween.Hash ("y", 1, "time", 1));
		}

		public void TimeUpAnswer ()
		{
				selectionSprite.color = Color.white;
		}

		public void HideSelection ()
		{
				TweenFacade.ScaleXYTo (selectionSprite.gameObject, 0.5f, 0, 0);
				TweenFacade.MoveXYBy (selectionSprite.gameObject, 0.5f, 0, -100, iTween.EaseType.easeOutCubic);
		}

		public void ClearSelection ()
		{
				selectionSprite.sprite = null;
		}

		/// <summary>
		/// Plays the selection effect on this panel and makes the icon shine. When the effect
		/// finishes, the panel moves up 20, and the caller's onFinished runs at once, without
		/// waiting for that move.
		/// </summary>
		public void Go (Action onFinished)
		{
				GameObject effect = EffectManager.Instance.Show ("EffectAllySelected", gameObject);
				iconPart.part.GetComponent<PartIconController> ().ShaderShine ();
				effect.GetComponent<EffectAllySelectedController> ().onFinish = delegate {
						OnSelectedAnimationFinished ();
						onFinished ();
				};
		}

		Action onFinished;

		void OnSelectedAnimationFinished ()
		{
				TweenFacade.MoveXYBy (this.gameObject, 0.5f, 0, 20, this.gameObject, "OnGoAnimationFinished");
		}

		public void Back ()
		{
				// Moves the panel down 20, undoing the upward move made after Go.
				TweenFacade.MoveXYBy (this.gameObject, 0.5f, 0, -20, this.gameObject, "OnBackAnimationFinished");
		}

		public GameObject GetTargetAnchor ()
		{
				return getTargetAnchor;
		}

		/// <summary>
		/// Tweens the gauge toward nowHp / maxHp times gageWidth. The active flags of the three
		/// skill objects are recorded, set on while all child renderers are re-enabled, then
		/// restored. This brings renderers back without changing which skill indicator is visible.
		/// </summary>
		public void OnRecovery ()
		{
				iTween.ScaleTo (gage, new Vector3 (ally.nowHp / ally.maxHp * gageWidth, 1, 1), 1.0f);
				bool activeFire = skillFire.activeSelf;
				bool activeWaiting = skillWaiting.activeSelf;
				bool activeCount = countSprite.gameObject.activeSelf;

				skillFire.SetActive (true);
				skillWaiting.SetActive (true);
				countSprite.gameObject.SetActive (true);
				this.gameObject.SetAllChildRendererEnable (true);
				skillFire.SetActive (activeFire);
				skillWaiting.SetActive (activeWaiting);
				countSprite.gameObject.SetActive (activeCount);

		}

		/// <summary>
		/// Ghost allies (maxHp 0) are skipped, because the gauge ratio would divide by zero.
		/// </summary>
		public void OnDamage (float damage, EnumAttribute attribute)
		{
				if (ally.maxHp == 0) {
						Debug.Log ("why !!!");
						return;
				}
				iTween.ShakePosition (iconPart.gameObject, iTween.Hash (
						"x", 10,
						"y", 10,
						"time", 1,
						"islocal", true
				));
				// 60 equals gageWidth, e.g. nowDamageHp 250 of maxHp 1000 gives scale 15.
				// Attributes other than Fire, Water and Wind get only the damage number.
				iTween.ScaleTo (gage, new Vector3 (ally.nowDamageHp * 60 / ally.maxHp, 1, 1), 1.0f);
				GameObject effect = EffectManager.Instance.Show ("EffectDamageNo", damageAnchor);
				effect.GetComponent<DamageNoEffectController> ().Show ((int)damage);
				switch (attribute) {
				case EnumAttribute.Fire:
						EffectManager.Instance.Show ("EffectDamageFire", getTargetAnchor);
						break;
				case EnumAttribute.Water:
						EffectManager.Instance.Show ("EffectDamageWater", getTargetAnchor);
						break;
				case EnumAttribute.Wind:
						EffectManager.Instance.Show ("EffectDamageWind", getTargetAnchor);
						break;
				}
		}

		/// <summary>
		/// The death effect is placed under the parent at (60, 60) and the sprite renderers are
		/// hidden. The message box renderers are turned back on so names and messages still show.
		/// </summary>
		public void OnDie ()
		{
				deathView = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show ("EffectIconDie", gameObject.transform.parent.gameObject);
				deathView.transform.localPosition = new Vector3 (60, 60, 0);
				gameObject.SetAllChildSpriteRendererEnable (false);
				messageText.transform.parent.gameObject.SetAllChildRendererEnable (true);
		}

		public void UpdateCount ()
		{
				// The count sprite is refreshed for a living ally with a non-negative count, but
				// only made visible in REMOVE; otherwise it is hidden.
				if (ally.nsCount >= 0 && ally.nowHp > 0) {
						countSprite.sprite = SpriteFactoryFacade.Instance.GetSpriteFromContainer (EnumSpriteType.CardCount, ally.nsCount + string.Empty);
						if (skillState == SkillState.REMOVE) {
								countSprite.gameObject.SetActive (true);
						}
				} else {
						countSprite.gameObject.SetActive (false);
				}
		}

		public void UpdateView ()
		{
				UpdateCount ();
				iconPart.part.GetComponent<PartIconController> ().ShowCard (ally.card.id, (int)ally.attribute, ally.card.rare, ally.card.nowForm, ally.card.maxForm);
		}

		public void ShowCount ()
		{
				// The init and used sentinel counts hide the sprite. Any other count only swaps
				// the sprite and leaves its visibility alone.
				if (ally.nsCount == AllyModel.NSCOUNT_INIT || ally.nsCount == AllyModel.NSCOUNT_USED) {
						countSprite.gameObject.SetActive (false);
						return;
				}
				countSprite.sprite = SpriteFactoryFacade.Instance.GetSpriteFromContainer (EnumSpriteType.CardCount, ally.nsCount + string.Empty);
		}

		/// <summary>
		/// Skills are kept locally and mirrored to the skill mark part when one is assigned; Remove
		/// undoes both.
		/// </summary>
		public void AddSkill (Skill skill)
		{
				skillList.Add (skill);
				if (partSkillMark != null) {
						partSkillMark.AddSkill (skill);
				}
		}

		public void Remove (Skill skill)
		{
				skillList.Remove (skill);
				if (partSkillMark != null) {
						partSkillMark.Remove (skill);
				}
		}
	
		/// <summary>
		/// Only matters while a temporary attribute is in use. If TagSkillManager reports none
		/// left, the original attribute is restored and the icon redrawn; otherwise the current
		/// attribute is applied when it differs.
		/// </summary>
		public void CheckAttribute ()
		{
				if (ally.usingTmpAttribute) {
						if (!TagSkillManager.HasTmpAttribute (this)) {
								ally.usingTmpAttribute = false;
								ally.attribute = ally.originalAttribute;
								UpdateView ();
						} else {
								int attribute = TagSkillManager.GetNowAttribute (this);
								if ((int)ally.attribute != attribute) {
										ally.ChangeAttribute (attribute);
								}
						}
				}
		}
	
}
