/*
 * Shows a "Battle n/m" banner that slides in from the right, holds, and slides out to the left,
 * with an optional same-attack notice fading in and out alongside it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectEncountController : MonoBehaviour
{
    public TextMesh encountText;
    public GameObject sameAttackText;

	// Use this for initialization
	void Start()
	{
		encountText.transform.SetLocalPositionX(720);
	}

    public void Show(int nowBattle, int maxBattle, bool isSameAttack = false)
    {
        // For example, Show(2, 5) displays "Battle 2/5".
        encountText.text = string.Format("Battle {0}/{1}", nowBattle, maxBattle);

        // The whole effect starts fully transparent, and the coroutine fades its parts back in.
        TweenFacade.FadeTo(gameObject, 0, 0);

        sameAttackText.SetActive(isSameAttack);

        StartCoroutine(StartAnimation());
    }

	IEnumerator StartAnimation()
	{
		encountText.transform.SetLocalPositionX(720);

        encountText.transform.SetLocalScaleY(0);


        sameAttackText.FadeZelo();


        TweenFacade.MoveXYBy(encountText.gameObject, 0.3f, -720, 0);

		TweenFacade.ScaleXYTo(encountText.gameObject, 0.3f, 1, 1);

        TweenFacade.FadeTo(sameAttackText, 0.1f, 1f);

        yield return new WaitForSeconds(0.1f);

		TweenFacade.FadeTo(encountText.gameObject, 0.2f, 1);

        yield return new WaitForSeconds(0.2f);

        // Together with the 0.2 s wait above, the banner stays in place for 1.1 s before it
        // leaves.
        yield return new WaitForSeconds (0.9f);

		TweenFacade.MoveXYBy(encountText.gameObject, 0.3f, -720, 0);

		TweenFacade.FadeTo(encountText.gameObject, 0.2f, 0);

		TweenFacade.ScaleXYTo(encountText.gameObject, 0.3f, 1, 0);

        TweenFacade.FadeTo(sameAttackText, 0.3f, 0);

        yield return new WaitForSeconds(0.3f);
    }
}
