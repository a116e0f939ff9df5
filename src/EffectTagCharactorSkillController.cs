/*
 * Plays a skill cut-in for one card: a colored gradient chosen by the card, the card art, its name
 * and skill text, a sound and an animator trigger. After 1.3 s it hands the card to the caller's
 * callback. Show has three overloads, for TagAllyController, TGEventAllyController and
 * TGEventEnemyController, and each runs an identical coroutine that reads only ally.card from its
 * argument. Finish stops this object's iTweens and dismisses the effect through EffectManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class EffectTagCharactorSkillController : MonoBehaviour
{
    public TextMesh nameText;
    public TextMesh skillText;
    public SpriteRenderer partCard;
    public SpriteRenderer gradient;
    /// <summary>
    /// Gradient sprites indexed by the card's nsAllyRange, which must fall within this array's
    /// bounds.
    /// </summary>
    public Sprite[] color;

    public Animator anim;

    public GameObject skillBack;

    public void Finish()
    {
        iTween.Stop (this.gameObject);
        SingletonMonoBehaviour<EffectManager>.Instance.Dismiss (this.gameObject);

    }


    public void Show(TagAllyController tagAllyController, Action<Card> callBack)
    {
        StartCoroutine(StartEffect(tagAllyController, callBack));
    }

    IEnumerator StartEffect(TagAllyController tagAllyController, Action<Card> callBack)
    {
        Card card = tagAllyController.ally.card;

        // nsAllyRange picks the gradient, so a value of 2 uses color[2]; an index outside the
        // array throws before anything else is shown.
        gradient.sprite = color[card.nsAllyRange];

        // The art arrives asynchronously and may come after the effect is gone, so it is applied
        // only when both the sprite and partCard are still non-null.
        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Card, "Card" + card.id, (sprite) =>
        {
            if (sprite != null && partCard != null)
            {
                partCard.sprite = sprite;
            }
        });
        nameText.text = card.nsName;
        skillText.text = card.GetNsSkillDetail();

        // Wrapping is optional: the skill text is broken into lines only when it carries an
        // EasyTextMeshAutoBreaker.
        EasyTextMeshAutoBreaker breaker = skillText.GetComponent<EasyTextMeshAutoBreaker>();

        if (breaker != null)
        {
            breaker.AutoBreak();
        }
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSkill");

        anim.SetTrigger("cutinanim");

        // The callback fires 1.3 s after the trigger, if one was given; the effect is not
        // dismissed here, so closing it is left to Finish.
        yield return new WaitForSeconds(1.3f);

        if (callBack != null)
        {
            callBack(card);
        }
    }


    public void Show(TGEventAllyController tagAllyController, Action<Card> callBack)
    {
        StartCoroutine(StartEffect(tagAllyController, callBack));
    }

    /// <summary>
    /// Same steps as the TagAllyController version.
    /// </summary>
    IEnumerator StartEffect(TGEventAllyController tagAllyController, Action<Card> callBack)
    {
        Card card = tagAllyController.ally.card;

        gradient.sprite = color[card.nsAllyRange];

        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Card, "Card" + card.id, (sprite) =>
        {
            if (sprite != null && partCard != null)
            {
                partCard.sprite = sprite;
            }
        });
        nameText.text = card.nsName;
        skillText.text = card.GetNsSkillDetail();

        EasyTextMeshAutoBreaker breaker = skillText.GetComponent<EasyTextMeshAutoBreaker>();

        if (breaker != null)
        {
            breaker.AutoBreak();
        }
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSkill");

        anim.SetTrigger("cutinanim");

        yield return new WaitForSeconds(1.3f);

        if (callBack != null)
        {
            callBack(card);
        }
    }


    public void Show(TGEventEnemyController tagAllyController, Action<Card> callBack)
    {
        StartCoroutine(StartEffect(tagAllyController, callBack));
    }

    /// <summary>
    /// Same steps again for an enemy controller, which still exposes its card through ally.
    /// </summary>
    IEnumerator StartEffect(TGEventEnemyController tagAllyController, Action<Card> callBack)
    {
        Card card = tagAllyController.ally.card;

        gradient.sprite = color[card.nsAllyRange];

        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Card, "Card" + card.id, (sprite) =>
        {
            if (sprite != null && partCard != null)
            {
                partCard.sprite = sprite;
            }
        });
        nameText.text = card.nsName;
        skillText.text = card.GetNsSkillDetail();

        EasyTextMeshAutoBreaker breaker = skillText.GetComponent<EasyTextMeshAutoBreaker>();

        if (breaker != null)
        {
            breaker.AutoBreak();
        }
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSkill");

        anim.SetTrigger("cutinanim");

        yield return new WaitForSeconds(1.3f);

        if (callBack != null)
        {
            callBack(card);
        }
    }
    
}
