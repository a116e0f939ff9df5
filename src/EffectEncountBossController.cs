/*
 * Plays a boss-encounter cut-in: a label slides in from the right and pulses over a flashing red
 * backdrop as an alarm sounds. It then slides out to the left, and the effect dismisses itself
 * through EffectManager. Start parks the label off to the right and calls Show, which resets the
 * label and the backdrop to transparent and runs the timed coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectEncountBossController : MonoBehaviour
{
	public GameObject bossLabel;
    public SpriteRenderer back;

    // Use this for initialization
    void Start()
	{
		bossLabel.transform.SetLocalPositionX(720);

        Show();
	}

	public void Show()
	{
		TweenFacade.FadeTo(bossLabel,0, 0);

		back.color = new Color(0f, 0f, 0f, 0f);

        StartCoroutine(StartAnimation());
	}

    /// <summary>
    /// Called by name from the tweens; it keeps the backdrop red and changes only its alpha.
    /// </summary>
    private void ChangeColor(float alpha)
    {
        back.color = new Color(1f, 0f, 0f, alpha);
    }

    private IEnumerator StartAnimation()
	{
        

		bossLabel.transform.SetLocalPositionX(720);

        bossLabel.transform.SetLocalScaleY(0);

        // The red backdrop rises toward 0.3 alpha while the label moves 720 left to x 0 and grows
        // from zero height.
        TweenFacade.ValueTo(gameObject, 0, 0.3f, 0.3f, "ChangeColor");

		TweenFacade.MoveXYBy(bossLabel.gameObject, 0.3f, -720, 0);

		TweenFacade.ScaleXYTo(bossLabel.gameObject, 0.3f, 1, 1);

        yield return new WaitForSeconds(0.1f);

		TweenFacade.FadeTo(bossLabel.gameObject, 0.2f, 1);

        yield return new WaitForSeconds(0.2f);

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxBossAlerm");


        iTween.ScaleTo (bossLabel, iTween.Hash (
            "time", 0.3f,
            "x", 1.2f,
            "y", 1.2f,
            "looptype", iTween.LoopType.pingPong,
            "easeType", "easeOutBack"));

        iTween.ValueTo(bossLabel, iTween.Hash(
            "from", 0.3f,
            "to", 0.1f,
            "time", 0.3f,
            "onupdate", "ChangeColor",
            "looptype", iTween.LoopType.pingPong));
        

        // The pulse and the flash loop as ping-pong until this 1.2 s wait ends; then the label is
        // scaled back to 1 and the backdrop fades out.
        yield return new WaitForSeconds (1.2f);

		TweenFacade.ScaleXYTo(bossLabel.gameObject, 0.1f, 1, 1);

        TweenFacade.ValueTo(gameObject, 0.3f, 0f, 0.4f, "ChangeColor");

        yield return new WaitForSeconds(0.1f);
        
		// A second 720 shift carries the label past the left edge while it fades and flattens, and
		// the effect is dismissed once these 0.3 s tweens end.
		TweenFacade.MoveXYBy(bossLabel, 0.3f, -720, 0);

		TweenFacade.FadeTo(bossLabel, 0.2f, 0);

		TweenFacade.ScaleXYTo(bossLabel, 0.3f, 1, 0);

        yield return new WaitForSeconds(0.3f);

        SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(gameObject);
    }
}
