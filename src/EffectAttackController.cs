/*
 * Plays a ranged elemental attack: after a staggered delay it picks an attribute, shows a charge
 * effect at attackBeforeAnchor and a bullet effect at bulletAnchor, then moves bulletAnchor onto
 * the target's anchor and reports the hit. Set and SetTGEvent are two entry points that store the
 * same state and differ only in which completion callback they keep (SetTGEvent also stores
 * leftHp). The charge effect's finish callback is LunchBullet, which starts the per-frame tracking
 * done in Update and schedules OnFinishAttack after bulletTime. OnFinishAttack hands damage,
 * attribute and target to whichever callback is set, then dismisses this effect through its own
 * EffectController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectAttackController : MonoBehaviour
{
    /// <summary>
    /// Filled by Set or SetTGEvent and read back in OnFinishAttack, so a hit reports the values
    /// from the most recent call.
    /// </summary>
    private float damage;
    private EnumAttribute attribute;
    private CharactorBaseModel targetModel;
    private float leftHp;

    /// <summary>
    /// Taken from targetModel.GetTargetAnchor() on each call; its tag picks the charge prefab and
    /// its position is the bullet's goal.
    /// </summary>
    public GameObject target;

    /// <summary>
    /// Parent given to the charge-effect prefab; the "2" variants are used when the target is
    /// tagged "Enemy".
    /// </summary>
    public GameObject attackBeforeAnchor;
    private string attacBeforeFire = "EffectElementChargeFire";
    private string attacBeforeWater = "EffectElementChargeWater";
    private string attacBeforeWind = "EffectElementChargeWind";
    private string attacBeforeFire2 = "EffectElementChargeFire2";
    private string attacBeforeWater2 = "EffectElementChargeWater2";
    private string attacBeforeWind2 = "EffectElementChargeWind2";

    public GameObject bulletAnchor;
    /// <summary>
    /// Flight time used both for the tracking motion and for the Invoke delay of OnFinishAttack, so
    /// the hit is reported as the bullet arrives.
    /// </summary>
    public float bulletTime = 0.5f;
    private string bulletFire = "EffectBulletFire";
    private string bulletWater = "EffectBulletWater";
    private string bulletWind = "EffectBulletWind";
    public DelegateList.OnDamage2 onFinish;
    /// <summary>
    /// Used instead of onFinish by SetTGEvent and additionally receives leftHp.
    /// </summary>
    private System.Action<float, EnumAttribute, CharactorBaseModel, float> onTGFinish;

    /// <summary>
    /// Coroutine; the caller must run it with StartCoroutine, and nothing is shown until the delay
    /// has passed.
    /// </summary>
    public IEnumerator Set(EnumAttribute attackerAttribute, CharactorBaseModel targetModel, DelegateList.OnDamage2 onFinish, float damage, int delayCount)
    {
		// delayCount staggers several attacks: 0 waits one frame, otherwise 0.15 s each, e.g.
		// delayCount 3 waits 0.45 s.
		if( delayCount == 0){
			yield return null;
		}
		else{ 
			yield return new WaitForSeconds( delayCount * 0.15f );
		}
		attribute = WarLogic.ChooseAttribute(attackerAttribute, targetModel.attribute);
        this.damage = damage;
        target = targetModel.GetTargetAnchor();
        this.onFinish = onFinish;
        this.targetModel = targetModel;

		GameObject beforeAtkGo = null;
        // Charge effect chosen by attribute and by whether the target is tagged "Enemy"; any
        // attribute other than Fire or Water uses the wind prefabs.
        switch (attribute)
        {
            case EnumAttribute.Fire:
                if (target.tag == "Enemy")
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeFire2, attackBeforeAnchor);
                }
                else
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeFire, attackBeforeAnchor);
                }
                break;
            case EnumAttribute.Water:
                if (target.tag == "Enemy")
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWater2, attackBeforeAnchor);
                }
                else
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWater, attackBeforeAnchor);
                }
                break;
            case EnumAttribute.Wind:
                if (target.tag == "Enemy")
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWind2, attackBeforeAnchor);
                }
                else
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWind, attackBeforeAnchor);
                }
                break;
            default:
                if (target.tag == "Enemy")
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWind2, attackBeforeAnchor);
                }
                else
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWind, attackBeforeAnchor);
                }
                break;
        }

        // The charge prefab must carry an EffectController; its finish callback is what launches
        // the bullet, so the bullet flies only once the charge effect ends.
        beforeAtkGo.GetComponent<EffectController>().SetOnFinish(LunchBullet);

        // Unlike the charge switch, this one has no default branch, so an attribute other than
        // Fire, Water or Wind shows no bullet effect.
        switch (attribute)
        {
            case EnumAttribute.Fire:
                SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(bulletFire, bulletAnchor);
                break;
            case EnumAttribute.Water:
                SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(bulletWater, bulletAnchor);
                break;
            case EnumAttribute.Wind:
                SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(bulletWind, bulletAnchor);
                break;
        }
    }

    /// <summary>
    /// Same flow as Set, but keeps onTGFinish and leftHp so OnFinishAttack can report the remaining
    /// HP too.
    /// </summary>
    public IEnumerator SetTGEvent(EnumAttribute attackerAttribute, CharactorBaseModel targetModel, System.Action<float, EnumAttribute, CharactorBaseModel, float> onTGFinish, float damage, int delayCount, float leftHp)
    {
		if( delayCount == 0){
			yield return null;
		}
		else{ 
			yield return new WaitForSeconds( delayCount * 0.15f );
		}
		attribute = WarLogic.ChooseAttribute(attackerAttribute, targetModel.attribute);
        this.damage = damage;
        target = targetModel.GetTargetAnchor();
        this.onTGFinish = onTGFinish;
        this.targetModel = targetModel;
        this.leftHp  = leftHp;

        GameObject beforeAtkGo = null;
        switch (attribute)
        {
            case EnumAttribute.Fire:
                if (target.tag == "Enemy")
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeFire2, attackBeforeAnchor);
                }
                else
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeFire, attackBeforeAnchor);
                }
                break;
            case EnumAttribute.Water:
                if (target.tag == "Enemy")
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWater2, attackBeforeAnchor);
                }
                else
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWater, attackBeforeAnchor);
                }
                break;
            case EnumAttribute.Wind:
                if (target.tag == "Enemy")
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWind2, attackBeforeAnchor);
                }
                else
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWind, attackBeforeAnchor);
                }
                break;
            default:
                if (target.tag == "Enemy")
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWind2, attackBeforeAnchor);
                }
                else
                {
                    beforeAtkGo = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(attacBeforeWind, attackBeforeAnchor);
                }
                break;
        }

        beforeAtkGo.GetComponent<EffectController>().SetOnFinish(LunchBullet);
		switch (attribute)
        {
            case EnumAttribute.Fire:
                SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(bulletFire, bulletAnchor);
                break;
            case EnumAttribute.Water:
                SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(bulletWater, bulletAnchor);
                break;
            case EnumAttribute.Wind:
                SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(bulletWind, bulletAnchor);
                break;
        }
    }

    /// <summary>
    /// Sound first, then the move of bulletAnchor toward target; OnFinishAttack fires bulletTime
    /// seconds later, independent of where the tracking has got to.
    /// </summary>
    private void LunchBullet()
    {
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxBullet");
        Track(bulletAnchor, target, bulletTime);
        Invoke("OnFinishAttack", bulletTime);
    }

    /// <summary>
    /// Only stores the mover, goal and duration and raises the flag; the movement itself happens
    /// frame by frame in Update.
    /// </summary>
    private void Track(GameObject targetObj, GameObject goalObj, float time)
    {
        this.targetObj = targetObj;
        this.goalObj = goalObj;
        this.time = time;
        traking = true;
    }

    private GameObject targetObj;
    private GameObject goalObj;
    private float time;
    private bool traking;

    /// <summary>
    /// Each frame moves the mover by the fraction deltaTime/time of the remaining distance, then
    /// shortens time by deltaTime. With time 0.5 and a steady 0.1 s frame the fractions are 1/5,
    /// 1/4, 1/3, 1/2, 1, so it lands on the goal after 0.5 s while following a goal that moves.
    /// </summary>
    void Update()
    {
        lock (this)
        {
            if (!traking)
            {
                return;
            }
            float now = Time.deltaTime;
            Vector3 goTo = goalObj.transform.position - targetObj.transform.position;
            // A zero remaining time would divide by zero, so it is replaced with 0.3 s; this also
            // covers a bulletTime of 0.
            if (time == 0f)
            {
                time = 0.3f;
            }
            goTo = goTo * now / time;
            time -= now;
            targetObj.transform.position += goTo;
            // Once time has run out the mover is snapped onto the goal; traking stays true, so
            // each later frame ends with it set onto the goal again.
            if (time <= 0f)
            {
                targetObj.transform.position = goalObj.transform.position;
            }
        }
    }

    /// <summary>
    /// onFinish is checked first, so when both callbacks are set only onFinish runs; with neither
    /// set the effect is still dismissed.
    /// </summary>
    public void OnFinishAttack()
    {
        if (onFinish != null)
        {
            onFinish(damage, attribute, targetModel);
        }
        else if (onTGFinish != null)
        {
            onTGFinish(damage, attribute, targetModel, leftHp);
        }
        // Requires an EffectController on this same object; AutoDelete dismisses it through
        // EffectManager.
        GetComponent<EffectController>().AutoDelete();
    }
}
