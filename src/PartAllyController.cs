/*
 * Displays one ally slot in battle (icon, HP gauge, skill countdown sprite and skill marks) and
 * drives its selection and attack movement. Set binds an AllyModel and registers callbacks as the
 * model's observer, so damage, death, recovery and redraws come back here. A small state machine
 * cycles WaitGo, Go, WaitBack, Back: a matching attribute choice starts Go, the finished go tween
 * leads to WaitBack, an attack or failed attack starts Back, and the back tween returns to WaitGo.
 * Tapping the slot either offers the ready special skill or opens the character detail pop-up.
 */
using System;
using UnityEngine;

public class PartAllyController : IxdaLixPartBase
{
    /// <summary>
    /// Matches the 60f used for the HP gauge scale: the x scale is the HP fraction times 60, so 300
    /// of 600 HP gives 30.
    /// </summary>
    private const int gageWidth = 60;

    public GameObject gage;

    public GameObject partIconAnchor;

    public AllyModel ally;

    public bool isSelected;

    public GameObject damageAnchor;

    public GameObject effectAttacBeforeAnchor;

    public GameObject getTargetAnchor;

    private bool isAttacking;

    private GameObject deathView;

    public SpriteRenderer countSprite;

    public PartAllySkillMarkController partSkillMark;

    public bool selectable;

    public GameObject gageFrame;

    /// <summary>
    /// Starts in WaitGo, the state SelectAttribute moves from into Go.
    /// </summary>
    private IxdaLixState<PartAllyController.AllyState> state = new IxdaLixState<PartAllyController.AllyState>(PartAllyController.AllyState.WaitGo);

    public enum AllyState
    {
        WaitBack,
        Go,
        WaitGo,
        Back
    }

    private void Awake()
    {
        // Hidden until Set activates it.
        base.gameObject.SetActive(false);
    }

    public void Select()
    {
        if (this.ally == null)
        {
            return;
        }
        if (!this.selectable)
        {
            return;
        }
        if (!this.ally.IsAlive())
        {
            return;
        }
        // The skill is offered only when the count is 0 or below and the card has a special skill.
        // The sentinel checks exclude -9999 and -9998, which are also at or below 0.
        if (this.ally.nsCount <= 0 && this.ally.card.nsId != 0 && this.ally.nsCount != AllyModel.NSCOUNT_INIT && this.ally.nsCount != AllyModel.NSCOUNT_USED)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxButtonClick");
            ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmUseSkill", true).GetComponent<ConfirmCommon>();
            Card _skillCard = this.ally.card;
            confirmCommon.onYes = delegate
            {
                DelegateList.OnFinish onFinish = delegate
                {
                    // Marking the count used stops further countdowns, and the count sprite is
                    // hidden once the skill is added. This runs at once when skill animation is
                    // off, otherwise after the character skill effect.
                    this.ally.nsCount = AllyModel.NSCOUNT_USED;
                    SkillManager.AddNormalSkill(_skillCard, this.ally.cardOnHandId);
                    this.countSprite.gameObject.SetActive(false);
                };
                if (GameFlagDao.GetInst().GetFlag("SkillAnimationSetting", false))
                {
                    onFinish();
                }
                else
                {
                    SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectCharactorSkill", null).GetComponent<EffectCharactorSkillController>().Show(_skillCard, onFinish);
                }
            };
            confirmCommon.SetNote(_skillCard.GetNsSkillDetail());
        }
        else
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxButtonClick");
            // Screen state is saved before the pop-up opens and popped again when it closes.
            SingletonMonoBehaviour<ScreenManager>.Instance.Save();
            PopUpCharactorDetailController popUpCharactorDetailController = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCharactorDetail", 1, false, true).GetComponent<PopUpCharactorDetailController>();
            popUpCharactorDetailController.SetCardOnHand(CardOnHandDao.GetInst().Get(this.ally.cardOnHandId));
            popUpCharactorDetailController.onClose = delegate(int nowIndex)
            {
                SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
            };
        }
    }

    public void CountDown()
    {
        if (this.ally.nsCount == AllyModel.NSCOUNT_INIT)
        {
            return;
        }
        // Decrements by one (the model clamps at 0) and redraws the count.
        this.ally.SkillCountDown(1);
        this.UpdateCount();
    }

    public void UpdateCount()
    {
        // The sprite is looked up by the count as text, so 3 selects entry "3".
        this.countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, this.ally.nsCount + string.Empty);
    }

    public void Set(AllyModel ally)
    {
        base.gameObject.SetActive(true);
        base.gameObject.SetAllChildRendererEnable(true);
        this.ally = ally;
        ally.SetPartSkillMark(this.partSkillMark);
        this.UpdateView();
        // The gauge starts full at 60, then tweens over one second to the HP fraction.
        TransformExtention.SetLocalScaleX(this.gage.transform, 60f);
        // The model calls back into this slot for damage, death, recovery, target anchor and
        // redraw. The last callback slot is null.
        ally.SetObserver(new CharactorBaseModel.ChacactorObserver(new DelegateList.OnDamage(this.OnDamage), new DelegateList.OnDie(this.OnDie), new DelegateList.OnRecovery(this.OnRecovery), new DelegateList.GetTargetAnchor(this.GetTargetAnchor), new Action(this.UpdateView), null));
        // A dead ally keeps its slot active, but its renderers are hidden.
        if (!ally.IsAlive())
        {
            this.HideCharactor();
        }
        iTween.ScaleTo(this.gage, new Vector3(ally.nowHp / ally.maxHp * 60f, 1f, 1f), 1f);
    }

    private void HideCharactor()
    {
        this.partIconAnchor.SetAllChildRendererEnable(false);
        this.countSprite.gameObject.SetAllChildRendererEnable(false);
        this.partSkillMark.gameObject.SetAllChildRendererEnable(false);
        this.gageFrame.SetAllChildRendererEnable(false);
        this.gage.SetAllChildRendererEnable(false);
    }

    public void UpdateView()
    {
        // Negative counts, including both sentinels, hide the count sprite, while 0 shows the
        // ready value.
        if (this.ally.nsCount >= 0)
        {
            this.countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, this.ally.nsCount + string.Empty);
        }
        else
        {
            this.countSprite.gameObject.SetActive(false);
        }
        this.partIconAnchor.GetPartCompornent<PartIconController>().ShowCard(this.ally.card.id, (int)this.ally.attribute, this.ally.card.rare, this.ally.card.nowForm, this.ally.card.maxForm);
    }

    public void ShowCount()
    {
        // Unlike UpdateView, only -9999 hides the sprite here. Any other value, including -9998,
        // is looked up as a sprite.
        if (this.ally.nsCount == AllyModel.NSCOUNT_INIT)
        {
            this.countSprite.gameObject.SetActive(false);
            return;
        }
        this.countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, this.ally.nsCount + string.Empty);
    }

    public GameObject GetTargetAnchor()
    {
        return this.getTargetAnchor;
    }

    public void OnRecovery()
    {
        // Recovery rescales the gauge to nowHp and re-enables every renderer, undoing
        // HideCharactor.
        iTween.ScaleTo(this.gage, new Vector3(this.ally.nowHp / this.ally.maxHp * 60f, 1f, 1f), 1f);
        base.gameObject.SetAllChildRendererEnable(true);
    }

    public void OnDamage(float damage, EnumAttribute attribute)
    {
        iTween.ShakePosition(this.partIconAnchor.GetPart(), iTween.Hash(new object[]
        {
            "x",
            10f,
            "y",
            10f,
            "time",
            1f,
            "islocal",
            true
        }));
        // Damage scales the gauge by nowDamageHp rather than nowHp, so nowDamageHp 150 of 600
        // gives 15.
        iTween.ScaleTo(this.gage, new Vector3(this.ally.nowDamageHp * 60f / this.ally.maxHp, 1f, 1f), 1f);
        SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectDamageNo", this.damageAnchor).GetComponent<DamageNoEffectController>().Show((int)damage);
        // Only the three single attributes have a hit effect. Combined attributes show just the
        // damage number.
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
        // The death icon is placed under the parent at a fixed local offset. The slot's renderers
        // are then hidden and ChainHolder is told a death occurred.
        this.deathView = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("EffectIconDie", base.gameObject.transform.parent.gameObject);
        this.deathView.transform.localPosition = new Vector3(60f, 60f);
        this.HideCharactor();
        ChainHolder.SetDied();
    }

    public bool SelectAttribute(EnumAttribute attribute)
    {
        if (!this.ally.IsAlive())
        {
            return false;
        }
        // Checks whether the chosen attribute shares any element with this ally's attribute.
        if (!this.IsSelected(attribute))
        {
            return false;
        }
        // Selection and the go animation run only when the ally was waiting; otherwise the
        // current selection stands.
        if (this.state.ChangeStateIfFailReturnTrue(PartAllyController.AllyState.WaitGo, PartAllyController.AllyState.Go))
        {
            return this.isSelected;
        }
        this.isSelected = true;
        this.Go();
        return true;
    }

    public bool IsSelected()
    {
        // A selected ally that has since died counts as not selected.
        return this.isSelected && this.ally.IsAlive();
    }

    public void Attack(EnemyGroup enemyGroup, bool isSpeedy, int englishLevel)
    {
        if (!this.isSelected)
        {
            return;
        }
        // As in SelectAttribute, the attack goes ahead only through the WaitBack to Back state
        // change.
        if (this.state.ChangeStateIfFailReturnTrue(PartAllyController.AllyState.WaitBack, PartAllyController.AllyState.Back))
        {
            return;
        }
        // isAttacking is set and cleared within this one call, because OnAttackFinish runs right
        // after Attack and Back return.
        this.isAttacking = true;
        this.ally.Attack<EnemyModel>(enemyGroup, this.effectAttacBeforeAnchor, isSpeedy, englishLevel);
        this.Back();
        this.OnAttackFinish();
    }

    public void OnAttackFinish()
    {
        this.isAttacking = false;
    }

    public bool IsAttacking()
    {
        return this.isAttacking;
    }

    public void AttackFail()
    {
        if (!this.isSelected)
        {
            return;
        }
        if (this.state.ChangeStateIfFailReturnTrue(PartAllyController.AllyState.WaitBack, PartAllyController.AllyState.Back))
        {
            return;
        }
        this.isSelected = false;
        this.Back();
    }

    private void Back()
    {
        this.isSelected = false;
        // Moves down 20 over 0.5 s, undoing the 20 up of the go tween. OnBackAnimationFinished is
        // the tween's callback.
        TweenFacade.MoveXYBy(base.gameObject, 0.5f, 0f, -20f, base.gameObject, "OnBackAnimationFinished");
    }

    public void OnBackAnimationFinished()
    {
        // Returns the state to WaitGo so the ally can be selected again.
        if (this.state.ChangeStateIfFailReturnTrue(PartAllyController.AllyState.Back, PartAllyController.AllyState.WaitGo))
        {
            return;
        }
    }

    private void Go()
    {
        // The selected effect and icon shine play first. Only when the effect finishes does the
        // slot move up 20, and that tween's finish leads to WaitBack.
        GameObject effect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectAllySelected", base.gameObject);
        this.partIconAnchor.GetPartCompornent<PartIconController>().ShaderShine();
        effect.GetComponent<EffectAllySelectedController>().onFinish = delegate
        {
            this.OnSelectedAnimationFinished();
        };
    }

    private void OnSelectedAnimationFinished()
    {
        TweenFacade.MoveXYBy(base.gameObject, 0.5f, 0f, 20f, base.gameObject, "OnGoAnimationFinished");
    }

    public void OnGoAnimationFinished()
    {
        if (this.state.ChangeStateIfFailReturnTrue(PartAllyController.AllyState.Go, PartAllyController.AllyState.WaitBack))
        {
            return;
        }
    }

    /// <summary>
    /// A single chosen element matches any ally attribute containing it. A chosen pair matches any
    /// attribute sharing an element with it, which leaves out only the single element not in the
    /// pair. All three matches everything. For example, a WaterWind choice rejects only a pure Fire
    /// ally.
    /// </summary>
    private bool IsSelected(EnumAttribute attribute)
    {
        switch (attribute)
        {
            case EnumAttribute.Fire:
                switch (this.ally.attribute)
                {
                    case EnumAttribute.Fire:
                    case EnumAttribute.FireWater:
                    case EnumAttribute.WindFire:
                    case EnumAttribute.FireWaterWind:
                        return true;
                    default:
                        return false;
                }
            case EnumAttribute.Water:
                switch (this.ally.attribute)
                {
                    case EnumAttribute.Water:
                    case EnumAttribute.FireWater:
                    case EnumAttribute.WaterWind:
                    case EnumAttribute.FireWaterWind:
                        return true;
                    default:
                        return false;
                }
            case EnumAttribute.Wind:
                switch (this.ally.attribute)
                {
                    case EnumAttribute.Wind:
                    case EnumAttribute.WaterWind:
                    case EnumAttribute.WindFire:
                    case EnumAttribute.FireWaterWind:
                        return true;
                    default:
                        return false;
                }
            case EnumAttribute.FireWater:
                switch (this.ally.attribute)
                {
                    case EnumAttribute.Fire:
                    case EnumAttribute.Water:
                    case EnumAttribute.FireWater:
                    case EnumAttribute.WaterWind:
                    case EnumAttribute.WindFire:
                    case EnumAttribute.FireWaterWind:
                        return true;
                    default:
                        return false;
                }
            case EnumAttribute.WaterWind:
                switch (this.ally.attribute)
                {
                    case EnumAttribute.Water:
                    case EnumAttribute.Wind:
                    case EnumAttribute.FireWater:
                    case EnumAttribute.WaterWind:
                    case EnumAttribute.WindFire:
                    case EnumAttribute.FireWaterWind:
                        return true;
                    default:
                        return false;
                }
            case EnumAttribute.WindFire:
                switch (this.ally.attribute)
                {
                    case EnumAttribute.Fire:
                    case EnumAttribute.Wind:
                    case EnumAttribute.FireWater:
                    case EnumAttribute.WaterWind:
                    case EnumAttribute.WindFire:
                    case EnumAttribute.FireWaterWind:
                        return true;
                    default:
                        return false;
                }
            case EnumAttribute.FireWaterWind:
                return true;
            default:
                // An unknown chosen attribute is logged and treated as no match.
                Debug.LogError("no attribute like " + attribute.ToString());
                break;
        }
        return false;
    }
}
