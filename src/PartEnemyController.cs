/*
 * Drives the on-screen view of one enemy in battle. Set binds an EnemyModel, shows its card,
 * resets the count and HP gauge, and registers this component's callbacks as the model's observer,
 * so later damage, death, recovery, count changes and card drops come back as calls to OnDamage,
 * OnDie, OnRecovery, AddCount and OnCardGet. Attack acts only when the model is alive and its
 * count is zero, then resets the count. The gauge is a horizontal scale whose full width is
 * gageWidth, and UpdateCount redraws the count sprite and countdown mark whenever the count
 * changes. Set must run before the other members, since nearly all of them read enemy.
 */
using UnityEngine;

public class PartEnemyController : IxdaLixPartableBehaviour<IRecieveFromEnemy> {
	// インスペクタで設定
	public GameObject gage;
	public GameObject partCardAnchor;
	public GameObject damageAnchor;
	public SpriteRenderer attackCount;

	public EnemyModel enemy;

	public GameObject getTargetAnchor;
	public GameObject effectAttacBeforeAnchor;
	/// <summary>
	/// Set to true just before the model's attack call and cleared by OnAttackFinish at the end of
	/// Attack, so IsAttacking reads true only while enemy.Attack is running.
	/// </summary>
	private bool isAttacking;

	// ゲージの元の幅
	private const int gageWidth = 90;
	
	/// <summary>
	/// Prefab name for the dropped-card icon; iconCardView holds the instance spawned by OnCardGet
	/// so that the next Set can release it.
	/// </summary>
	private string iconCard = "PartIconCard";
	private GameObject iconCardView;
	private GameObject deathView;
	public PartEnemySkillMarkController partEnemySkillMarkController;
	public GameObject countDownMark;

	/// <summary>
	/// Resets the attack count on the model, then redraws the count sprite to match.
	/// </summary>
	public void RefleshCount() {
		enemy.RefreshCount();
		UpdateCount();
	}

	/// <summary>
	/// An attack turn is when a living enemy's count has reached zero; otherwise the call does
	/// nothing. After attacking, the count is reset through RefleshCount so the next turn starts a
	/// fresh countdown.
	/// </summary>
	public void Attack<T> (CharactorGroup<T> allyGroup) where T: CharactorBaseModel {
		if(!enemy.IsAlive()) {
			Debug.Log("the enemy id die" + gameObject.name);
			return;
		}
		if(!IsAttackTurn()) {
			return;
		}
		isAttacking = true;
		
		enemy.Attack(allyGroup, effectAttacBeforeAnchor);
		
		RefleshCount();
		OnAttackFinish();
	}

	public void OnAttackFinish() {
		isAttacking = false;
	}

	public bool IsAttacking() {
		return isAttacking;
	}

	/// <summary>
	/// Example: a living enemy with count 2 returns false; after two CountDown calls the count is 0
	/// and it returns true. A dead enemy returns false at any count.
	/// </summary>
	public bool IsAttackTurn() {
		if(! enemy.IsAlive()) {
			return false;
		}
		if(enemy.count == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Order matters here: the count and die-effect flag are reset on the model before UpdateCount
	/// draws them, and the gauge tween is stopped before the scale is set back to full width, so an
	/// unfinished tween from the previous enemy cannot shrink the gauge again.
	/// </summary>
	public void Set(EnemyModel enemy) {
		this.enemy = enemy;
		Card card = enemy.card;

		partCardAnchor.GetPartCompornent<PartCardController>().Show(card, null);

		enemy.RefreshCount();
		enemy.doneDieEffect = false;
		
		UpdateCount();

		iTween.Stop(gage);
		gage.transform.SetLocalScaleX(gageWidth);

		// The handlers are passed by position, so their order must match the ChacactorObserver
		// constructor's parameters.
		enemy.SetObserver(new CharactorBaseModel.ChacactorObserver(
			OnDamage,
			OnDie,
			OnRecovery,
			GetTargetAnchor,
			AddCount,
			OnCardGet));
		enemy.SetShowSkillEffect(ShowSkillEffect);

		// Renderers may have been hidden by DisableEnemy after an earlier death; turning them back
		// on lets a reused view show the new enemy.
		gameObject.SetAllChildRendererEnable(true);		

		// Returns the card-drop icon left from the previous enemy to the prefab factory.
		if(iconCardView != null) {
			SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(iconCardView);
		}
		
		partEnemySkillMarkController.SetAttacType(
			card.attackType);
	}

	/// <summary>
	/// Only a skill with a nonzero time and id 9 has a visual here: it plays the countdown effect
	/// at the target anchor and redraws the count. Every other skill is ignored.
	/// </summary>
	public void ShowSkillEffect(Skill skill) {
		if(skill.time != 0) {
			if(skill.id == 9) {
				SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectCountDown", getTargetAnchor);
				UpdateCount();
			}
		}
	}

	public GameObject GetTargetAnchor() {
		return getTargetAnchor;
	}

	/// <summary>
	/// Shows the renderers again in case the enemy was hidden after dying, then tweens the gauge
	/// over one second to nowHp / maxHp of the full width.
	/// </summary>
	public void OnRecovery() {

		if(gameObject != null) {
			gameObject.SetAllChildRendererEnable(true);
		} else {
			Debug.LogError ("OnRecovery.gameObject:" + gameObject + " is null");
		}

		if(gage != null) {
			iTween.ScaleTo(gage, new Vector3(enemy.nowHp / enemy.maxHp * gageWidth, 1, 1), 1);
		}
	}
	/// <summary>
	/// Runs only when the enemy is down (nowHp not above zero) and the owner has not already
	/// received a card; GetCardLogic.CanGet then decides whether a card drops.
	/// </summary>
	public void OnCardGet() {
		if(enemy.nowHp > 0) {
			return;
		}

		if(owner.HasGetCard ()) {
			return;
		}

		if(GetCardLogic.CanGet(enemy)) {
			CardOnHand onHand = CardOnHandDao.GetInst().CreateNewOne();
			// A boss outside the special-boss state drops the card id that CardDao returns as its
			// original; any other enemy drops its own card id. The new card starts at ex 0 with
			// the enemy's level.
			if(enemy.isBoss && !TestStateHolder.isSpecialBoss()) {
				onHand.cardId = CardDao.GetInst().GetOriginalCardId(enemy.card.id);
			} else {
				onHand.cardId = enemy.card.id;
			}
			onHand.ex = 0;
			onHand.level = enemy.level;
			
			owner.RecieveCard(onHand);
			
			// The icon is parented to this object's parent, not to this object, so hiding this
			// enemy's child renderers later leaves the icon visible.
			iconCardView = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(iconCard, gameObject.transform.parent.gameObject);
			iconCardView.transform.localPosition = new Vector3(73,124);
			iconCardView.transform.localScale = new Vector3(1.5f, 1.5f);			
			
			iconCardView.GetComponent<IconShineRepeat>().DoFlashRepeat();
		}
	}

	/// <summary>
	/// Shakes the enemy only while nowDamageHp is above zero. Unless doneDieEffect is set, the
	/// gauge shrinks toward nowDamageHp / maxHp of full width.
	/// </summary>
	public void OnDamage(float damage, EnumAttribute attribute) {
		if(gage == null)
			Debug.Log("gage null");

		if(enemy.nowDamageHp > 0)
			iTween.ShakePosition(gameObject, iTween.Hash("x", 10.0f, "y", 10.0f, "time", 1.0f, "islocal", true));
		if(!enemy.doneDieEffect)
			iTween.ScaleTo(gage, new Vector3(enemy.nowDamageHp / enemy.maxHp * gageWidth, 1, 1), 1);

		GameObject noEffectView = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamageNo", damageAnchor);
		DamageNoEffectController noController = noEffectView.GetComponent<DamageNoEffectController>();
		noController.Show((int)damage);

		// Damage is bucketed into levels 1 to 10, which pick the effect prefab's suffix. For
		// example, 250 is below 300 and gives level 2, so a Fire hit plays EffectDamageFire_2. Any
		// value at or above 20000 gives 10.
		int level = 0;
		if(damage < 100) {
			level = 1;
		} else if(damage < 300) {
			level = 2;
		} else if(damage < 600) {
			level = 3;
		} else if(damage < 1000) {
			level = 4;
		} else if(damage < 1500) {
			level = 5;
		} else if(damage < 3000) {
			level = 6;
		} else if(damage < 5000) {
			level = 7;
		} else if(damage < 10000) {
			level = 8;
		} else if(damage < 20000) {
			level = 9;
		} else {
			level = 10;
		}

		// Only Fire, Water and Wind have hit effects; any other attribute shows just the damage
		// number.
		switch (attribute) {
			case EnumAttribute.Fire:
				SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamage/EffectDamageFire_" + level, getTargetAnchor);
				break;
			case EnumAttribute.Water:
				SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamage/EffectDamageWater_" + level, getTargetAnchor);
				break;
			case EnumAttribute.Wind:
				SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamage/EffectDamageWind_" + level, getTargetAnchor);
				break;
		}
	}

	/// <summary>
	/// Empties the gauge over one second, spawns the death effect on the parent, and has
	/// DisableEnemy hide this enemy's renderers a second later.
	/// </summary>
	public void OnDie() {
		iTween.ScaleTo(gage, new Vector3(0, 1, 1), 1);
		
		deathView = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("EffectDeath", gameObject.transform.parent.gameObject);
		deathView.transform.localPosition = new Vector3(115,170);		

		// The coroutine is started by its name as a string, so renaming DisableEnemy would stop
		// the hide from running.
		StartCoroutine("DisableEnemy");
	}

	private System.Collections.IEnumerator DisableEnemy() {
		yield return new WaitForSeconds(1);

		gameObject.SetAllChildRendererEnable(false);
	}

	/// <summary>
	/// Observer callback for count changes made on the model; the model already holds the new
	/// value, so only the display is redrawn.
	/// </summary>
	public void AddCount () {
		UpdateCount();
	}

	/// <summary>攻撃回数をカウントを減らす</summary>
	public void CountDown () {
		// A dead enemy's count is left untouched.
		if(enemy.IsAlive()) {
			enemy.count--;
			UpdateCount();
		}
	}

	/// <summary>攻撃回数をカウント</summary>
	public void UpdateCount() {
		// The count sprite is looked up by the count's decimal text, so a count of 3 uses the key
		// "3". The container needs an entry for every value the count can reach.
		attackCount.sprite = 
			SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, enemy.count + string.Empty);
		if(enemy.inCountDown) {
			countDownMark.SetActive(true);
		}else{
			countDownMark.SetActive(false);
		}
	}

	public void AnchorLineTarget() {
		// Available only once stage 1 is cleared, and only for a living enemy; the popup is given
		// this model to act on.
		if(!StageStateDao.GetInst().IsClear(1)) return;
		
		if(enemy.IsAlive()) {
			GameObject popUpObj = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpGiveFood");
			var controller = popUpObj.GetComponent<PopUpGiveFoodController>();
			controller.SetEnemyModel(enemy);
		}
	}
}
