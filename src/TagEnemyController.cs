/*
 * Drives one enemy's panel. Show resets the EnemyModel and registers callbacks on it, so damage,
 * death, recovery, count changes and card drops update the gauge, effects and attack counter.
 * Death hides the panel a second later if the die effect is done by then. A dropped card icon is
 * shown by OnCardGet and flown away and released by the OnCardHide coroutine.
 */
using UnityEngine;
using System.Collections;

public class TagEnemyController : MonoBehaviour
{
		const int gageWidth = 90;
		public IxdaLixPart iconPart;
		string iconCard = "PartIconCard";
		public EnemyModel enemyModel;
		public GameObject targetAnchor;
		public GameObject gage;
		public GameObject damageAnchor;
		GameObject deathView;
		public SpriteRenderer attackCount;
		GameObject iconCardView;
		public GameObject effectAttacBeforeAnchor;
		public GameObject anchorLine;
		public int enemyId;
		public PartEnemySkillMarkController partEnemySkillMarkController;
		public GameObject countDownMark;

		/// <summary>
		/// Any icon left from a previous enemy's card drop is released first. The gauge is reset to
		/// full, and the attack type is read from CardDao by the card id.
		/// </summary>
		public void Show (EnemyModel enemy, int enemyId)
		{
				this.enemyId = enemyId;
				iconPart.part.GetComponent<PartCardController> ().Show (enemy.card, null);

				enemy.Init ();
				this.enemyModel = enemy;
				// Unlike allies, slot five updates the attack count and slot six shows a card
				// drop.
				enemyModel.SetObserver (new CharactorBaseModel.ChacactorObserver (
						OnDamage, OnDie, OnRecovery, GetTargetAnchor, AddCount, OnCardGet
				));
				UpdateCount ();
				enemy.doneDieEffect = false;
				iTween.Stop (gage);
				gage.transform.SetLocalScaleX (gageWidth);

				if (iconCardView != null) {
						SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release (iconCardView);
				}
				Card card = CardDao.GetInst ().Get (enemy.card.id);
				partEnemySkillMarkController.SetAttacType (card.attackType);
				gameObject.SetActive (true);
				gameObject.SetAllChildRendererEnable (true);
		}

		/// <summary>
		/// The panel shakes only while damage HP remains, and the gauge stops moving once the die
		/// effect is done. Damage picks a tier from 1 to 10 by band, e.g. 450 gives tier 3 and so
		/// "EffectDamage/EffectDamageFire_3"; 20000 or more gives 10.
		/// </summary>
		public void OnDamage (float damage, EnumAttribute attribute)
		{
				if (gage == null) {
						Debug.Log ("gage null");
				}
				if (enemyModel.nowDamageHp > 0) {
						iTween.ShakePosition (gameObject, iTween.Hash (
								"x", 10,
								"y", 10,
								"time", 1,
								"islocal", true
						));
				}
				if (!enemyModel.doneDieEffect) {
						iTween.ScaleTo (gage, new Vector3 (enemyModel.nowDamageHp * gageWidth / enemyModel.maxHp, 1, 1), 1.0f);
				}
				GameObject effect = EffectManager.Instance.Show ("EffectDamageNo", damageAnchor);
				effect.GetComponent<DamageNoEffectController> ().Show ((int)damage);
				int no = 0;
				if (damage < 100) {
						no = 1;
				} else if (damage < 300) {
						no = 2;
				} else if (damage < 600) {
						no = 3;
				} else if (damage < 1000) {
						no = 4;
				} else if (damage < 1500) {
						no = 5;
				} else if (damage < 3000) {
						no = 6;
				} else if (damage < 5000) {
						no = 7;
				} else if (damage < 10000) {
						no = 8;
				} else if (damage < 20000) {
						no = 9;
				} else {
						no = 10;
				}
				switch (attribute) {
				case EnumAttribute.Fire:
						EffectManager.Instance.Show ("EffectDamage/EffectDamageFire_" + no, targetAnchor);
						break;
				case EnumAttribute.Water:
						EffectManager.Instance.Show ("EffectDamage/EffectDamageWater_" + no, targetAnchor);
						break;
				case EnumAttribute.Wind:
						EffectManager.Instance.Show ("EffectDamage/EffectDamageWind_" + no, targetAnchor);
						break;
				}
		}

		public void OnDie ()
		{
				iTween.ScaleTo (gage, new Vector3 (0, 1, 1), 1.0f);
				deathView = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show ("EffectDeath", gameObject.transform.parent.gameObject);
				deathView.transform.localPosition = new Vector3 (115, 170);
				// Started by name. After one second, DisableEnemy hides the renderers only if
				// doneDieEffect has been set by then.
				StartCoroutine ("DisableEnemy");
		}

		IEnumerator DisableEnemy ()
		{
				yield return new WaitForSeconds (1.0f);
				if (enemyModel.doneDieEffect) {
						gameObject.SetAllChildRendererEnable (false);
				}
		}

		public GameObject GetTargetAnchor ()
		{
				return targetAnchor;
		}

		public void OnRecovery ()
		{
				if (gameObject != null) {
						gameObject.SetAllChildRendererEnable (true);
				} else {
						Debug.LogError ("OnRecovery.gameObject:" + gameObject + " is null");
				}
				if (gage != null) {
						// Tweens the gauge back to the nowHp / maxHp share of gageWidth.
						iTween.ScaleTo (gage, new Vector3 (enemyModel.nowHp / enemyModel.maxHp * gageWidth, 1, 1), 1.0f);
				}
		}

		public void AddCount ()
		{
				UpdateCount ();
		}

		/// <summary>
		/// The counter sprite is looked up by the count as text. The countdown mark shows only
		/// while a countdown is running and the enemy is alive.
		/// </summary>
		public void UpdateCount ()
		{
				attackCount.sprite = SpriteFactoryFacade.Instance.GetSpriteFromContainer (EnumSpriteType.CardCount, enemyModel.count + string.Empty);
				if (enemyModel.inCountDown) {
						if (enemyModel.IsAlive ()) {
								countDownMark.SetActive (true);
						} else {
								countDownMark.SetActive (false);
						}
				} else {
						countDownMark.SetActive (false);
				}
		}

		public void OnCardGet ()
		{
				iconCardView = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show (iconCard, gameObject.transform.parent.gameObject);
				iconCardView.transform.localPosition = new Vector3 (73, 124, 0);
				iconCardView.transform.localScale = new Vector3 (1.5f, 1.5f);
				iconCardView.GetComponent<IconShineRepeat> ().DoFlashRepeat ();
		}

		/// <summary>
		/// Moves the icon to z -100 and up one level in the hierarchy, then pops it up 50,50 over
		/// 0.3 s. Over the next 0.3 s it shrinks and moves to the target's world position, then it
		/// is released and nulled, so a second call exits at once.
		/// </summary>
		public IEnumerator OnCardHide (GameObject getCardTartget)
		{
				if (iconCardView == null) {
						yield break;
				}
				iconCardView.transform.SetLocalPositionZ (-100);
				iconCardView.transform.parent = iconCardView.transform.parent.parent;
				TweenFacade.ScaleXYTo (iconCardView, 0.3f, 1.5f, 1.5f, iTween.EaseType.easeOutCubic);
				TweenFacade.MoveXYBy (iconCardView, 0.3f, 50, 50, iTween.EaseType.easeOutCubic);
				yield return new WaitForSeconds (0.3f);
				TweenFacade.ScaleXYTo (iconCardView, 0.3f, 0, 0, iTween.EaseType.easeInCubic);
				iTween.MoveTo (iconCardView, iTween.Hash (
						"x", getCardTartget.transform.position.x,
						"y", getCardTartget.transform.position.y,
						"time", 0.3f,
						"easetype", iTween.EaseType.easeInCubic
				));
			
				yield return new WaitForSeconds (0.3f);
				SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release (iconCardView);
				iconCardView = null;
		}

		/// <summary>
		/// Ignored during a countdown or once the enemy is dead. Only a skill with id 9 and nonzero
		/// time starts a countdown, adding its amount to the count, e.g. count 2 plus amount 3
		/// gives 5.
		/// </summary>
		public void ShowSkillEffect (Skill skill)
		{
				if (enemyModel.inCountDown) {
						return;
				}
				if (!enemyModel.IsAlive ()) {
						return;
				}
				if (skill.time != 0 && skill.id == 9) {
						enemyModel.inCountDown = true;
						enemyModel.count += skill.amount;
						EffectManager.Instance.Show ("EffectCountDown", targetAnchor);
						UpdateCount ();
				}

		}
}
