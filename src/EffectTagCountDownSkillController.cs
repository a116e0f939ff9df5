/*
 * Plays a count-down skill cut-in for one card with its art, name, skill text, a sound and an
 * animator trigger, then passes the card to the caller's callback after 2 s. Three Show overloads
 * accept TagAllyController, TGEventEnemyController or TGEventAllyController and run the same
 * coroutine, each reading ally.card. Unlike the character-skill cut-in, it sets no gradient and
 * does no line breaking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class EffectTagCountDownSkillController : MonoBehaviour
{

    public TextMesh nameText;
    public TextMesh skillText;
    public SpriteRenderer partCard;

    public Animator anim;

    // Use this for initialization
    void Start()
    {

    }


    public void Show(TagAllyController tagAllyController, Action<Card> callBack)
    {
        StartCoroutine(StartEffect(tagAllyController, callBack));
    }

    IEnumerator StartEffect(TagAllyController tagAllyController, Action<Card> callBack)
    {
        Card card = tagAllyController.ally.card;

        // The art loads asynchronously and is applied only if a sprite arrived and partCard still
        // exists.
        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Card, "Card" + card.id, (sprite) =>
        {
            if (sprite != null && partCard != null)
            {
                partCard.sprite = sprite;
            }
        });
        nameText.text = card.nsName;
        // The skill text is set as it is, with no auto breaker run on it.
        skillText.text = card.GetNsSkillDetail();

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSkill");

        anim.SetTrigger("cutinanim");

        // A longer hold than the character-skill cut-in: the callback runs 2 s after the trigger,
        // and only when a callback was given.
        yield return new WaitForSeconds(2.0f);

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
    /// Same steps for an enemy controller, which still exposes its card through ally.
    /// </summary>
    IEnumerator StartEffect(TGEventEnemyController tagAllyController, Action<Card> callBack)
    {
        Card card = tagAllyController.ally.card;

        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Card, "Card" + card.id, (sprite) =>
        {
            if (sprite != null && partCard != null)
            {
                partCard.sprite = sprite;
            }
        });
        nameText.text = card.nsName;
        skillText.text = card.GetNsSkillDetail();

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSkill");

        anim.SetTrigger("cutinanim");

        yield return new WaitForSeconds(2.0f);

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
    /// Same steps for a TGEventAllyController.
    /// </summary>
    IEnumerator StartEffect(TGEventAllyController tagAllyController, Action<Card> callBack)
    {
        Card card = tagAllyController.ally.card;

        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Card, "Card" + card.id, (sprite) =>
        {
            if (sprite != null && partCard != null)
            {
                partCard.sprite = sprite;
            }
        });
        nameText.text = card.nsName;
        skillText.text = card.GetNsSkillDetail();

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSkill");

        anim.SetTrigger("cutinanim");

        yield return new WaitForSeconds(2.0f);

        if (callBack != null)
        {
            callBack(card);
        }
    }
}
